// Stand-in for Android's resources: the app's Resource class (found by reflection) gives names and
// ids; the values are read from the app's Resources folder (values/*.xml, and values-sw600dp/*.xml
// first when the host runs as a tablet); layouts and menus are found as layout/NAME.xml and
// menu/NAME.xml. The package's name and version come from its AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>The app's resource ids and names, and the folder its resource files are in.</summary>
    public static partial class ResourceTable
    {
        static readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        static Dictionary<string, Dictionary<string, XElement>> values;

        /// <summary>The app's Resources folder (layout/, menu/, values/...).</summary>
        public static string Directory { get; private set; }

        /// <summary>The app's Assets folder (file:///android_asset/ URLs).</summary>
        public static string AssetsDirectory { get; set; }

        /// <summary>Whether values-sw600dp/ applies (the host runs as a tablet).</summary>
        public static bool Tablet { get; private set; }

        /// <summary>The app's assembly (where custom views and the Resource class are).</summary>
        public static Assembly AppAssembly { get; private set; }

        /// <summary>Reads the ids of the app's Resource class (the class with a nested Layout class).</summary>
        public static void Configure(Assembly app, string resourceDirectory, bool tablet)
        {
            AppAssembly = app;
            Directory = resourceDirectory;
            Tablet = tablet;
            values = null;
            ids.Clear();
            names.Clear();
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            if (resource == null)
            {
                return;
            }
            foreach (var kind in resource.GetNestedTypes())
            {
                var byName = new Dictionary<string, int>();
                var byId = new Dictionary<int, string>();
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)field.GetValue(null);
                    byName[field.Name] = value;
                    byId.TryAdd(value, field.Name);
                }
                ids[kind.Name] = byName;
                names[kind.Name] = byId;
            }
        }

        /// <summary>The Resource class name for an Android resource type (string → String, dimen → Dimension...).</summary>
        public static string KindOf(string type) => type switch
        {
            "string" => "String",
            "id" => "Id",
            "layout" => "Layout",
            "menu" => "Menu",
            "drawable" => "Drawable",
            "mipmap" => "Mipmap",
            "bool" => "Boolean",
            "color" => "Color",
            "dimen" => "Dimension",
            "integer" => "Integer",
            "style" => "Style",
            "xml" => "Xml",
            "raw" => "Raw",
            "font" => "Font",
            "array" => "Array",
            "anim" => "Animation",
            _ => type,
        };

        /// <summary>The id of a resource by type and name ("string", "ok"), or 0.</summary>
        public static int IdOf(string type, string name) =>
            ids.TryGetValue(KindOf(type), out var byName) && byName.TryGetValue(name, out var id) ? id : 0;

        /// <summary>The name of a resource by type and id, or null.</summary>
        public static string NameOf(string type, int id) =>
            names.TryGetValue(KindOf(type), out var byId) && byId.TryGetValue(id, out var name) ? name : null;

        /// <summary>The name of a view id: the app's, or the framework's, or the number.</summary>
        public static string IdName(int id) => NameOf("id", id) ?? (id == Android.Resource.Id.Home ? "home" : null);

        /// <summary>Resolves "@type/name" (or "@+id/name", "@android:id/name") to its id; 0 when unknown.</summary>
        public static int Resolve(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@' && reference[0] != '?')
            {
                return 0;
            }
            var match = Regex.Match(reference, @"^[@?]\+?(?:(\w+):)?(\w+)/(.+)$");
            if (!match.Success)
            {
                return 0;
            }
            if (match.Groups[1].Value == "android")
            {
                var field = typeof(Android.Resource).GetNestedType(KindOf(match.Groups[2].Value))?.GetFields()
                    .FirstOrDefault(f => string.Equals(f.Name, match.Groups[3].Value.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
                return field == null ? 0 : (int)field.GetValue(null);
            }
            return IdOf(match.Groups[2].Value, match.Groups[3].Value);
        }

        /// <summary>The file of a layout, menu or xml resource (layout/NAME.xml).</summary>
        public static string FileOf(string type, int id)
        {
            var name = NameOf(type, id) ?? throw new Resources.NotFoundException($"Resource ID #0x{id:x} is not a {type}");
            foreach (var folder in Folders(type))
            {
                var file = System.IO.Path.Combine(folder, name + ".xml");
                if (File.Exists(file))
                {
                    return file;
                }
            }
            throw new Resources.NotFoundException($"{type}/{name}: no file {type}/{name}.xml in {Directory}");
        }

        /// <summary>The folders of one type, the qualified one (sw600dp) first on a tablet.</summary>
        static IEnumerable<string> Folders(string type)
        {
            if (Directory == null)
            {
                yield break;
            }
            if (Tablet)
            {
                yield return System.IO.Path.Combine(Directory, type + "-sw600dp");
            }
            yield return System.IO.Path.Combine(Directory, type);
        }

        /// <summary>The element of a value (&lt;string name="..."&gt;, &lt;bool&gt;...) by its type and name.</summary>
        public static XElement Value(string type, string name)
        {
            if (values == null)
            {
                var read = new Dictionary<string, Dictionary<string, XElement>>();
                foreach (var folder in Folders("values").Reverse())
                {
                    if (!System.IO.Directory.Exists(folder))
                    {
                        continue;
                    }
                    foreach (var file in System.IO.Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                    {
                        foreach (var element in XDocument.Load(file).Root.Elements())
                        {
                            string elementType = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                            string elementName = (string)element.Attribute("name");
                            if (elementType == null || elementName == null)
                            {
                                continue;
                            }
                            if (!read.TryGetValue(elementType, out var ofType))
                            {
                                read[elementType] = ofType = new Dictionary<string, XElement>();
                            }
                            ofType[elementName] = element;
                        }
                    }
                }
                values = read;
            }
            return values.TryGetValue(type, out var named) && named.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>The text of a value, following @type/name references.</summary>
        public static string ValueText(string type, int id)
        {
            var name = NameOf(type, id) ?? throw new Resources.NotFoundException($"String resource ID #0x{id:x}");
            var element = Value(type, name) ?? throw new Resources.NotFoundException($"{type}/{name}: not in {Directory}/values");
            return Follow(element.Value.Trim());
        }

        static string Follow(string text)
        {
            for (int depth = 0; depth < 10 && text.StartsWith("@") && text.Contains('/'); depth++)
            {
                var parts = text.Substring(1).Split('/');
                var element = Value(parts[0], parts[1]);
                if (element == null)
                {
                    break;
                }
                text = element.Value.Trim();
            }
            return text;
        }

        /// <summary>A string value as Android reads it: quotes and escapes resolved.</summary>
        public static string StringValue(string raw)
        {
            raw = Follow(raw ?? "");
            if (raw.Length >= 2 && raw[0] == '"' && raw[raw.Length - 1] == '"')
            {
                raw = raw.Substring(1, raw.Length - 2);
            }
            var text = new StringBuilder();
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] == '\\' && i + 1 < raw.Length)
                {
                    i++;
                    text.Append(raw[i] switch { 'n' => '\n', 't' => '\t', _ => raw[i] });
                }
                else
                {
                    text.Append(raw[i]);
                }
            }
            return text.ToString();
        }

        /// <summary>A text attribute of a layout or menu: "@string/name" or a literal.</summary>
        public static string Text(string attribute)
        {
            if (attribute == null)
            {
                return null;
            }
            if (attribute.StartsWith("@string/"))
            {
                var element = Value("string", attribute.Substring(8));
                return element == null ? attribute : StringValue(element.Value);
            }
            return StringValue(attribute);
        }

        /// <summary>A boolean attribute: "true", "false" or "@bool/name"; null when absent.</summary>
        public static bool? Bool(string attribute) => attribute == null ? null : Follow(attribute.Trim()) == "true";

        /// <summary>A dimension ("16dp", "12sp", "3px", "@dimen/x") in pixels.</summary>
        public static float Dimension(string text)
        {
            text = Follow(text?.Trim() ?? "0");
            var match = Regex.Match(text, @"^(-?[\d.]+)\s*(dp|dip|sp|px|pt|in|mm)?$");
            if (!match.Success)
            {
                return 0;
            }
            float number = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            var metrics = Resources.Current.DisplayMetrics;
            return match.Groups[2].Value switch
            {
                "dp" or "dip" => number * metrics.Density,
                "sp" => number * metrics.ScaledDensity,
                _ => number,
            };
        }

        /// <summary>A color ("#RGB", "#RRGGBB", "#AARRGGBB", "@color/x").</summary>
        public static Color Color(string text)
        {
            text = Follow(text?.Trim() ?? "");
            if (text.StartsWith("#"))
            {
                var hex = text.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    hex = string.Concat(hex.Select(c => $"{c}{c}"));
                }
                if (hex.Length == 6)
                {
                    hex = "FF" + hex;
                }
                return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
            }
            return Android.Graphics.Color.Transparent;
        }
    }

    public partial class Resources : Java.Lang.Object
    {
        /// <summary>The one Resources object of the app.</summary>
        public static Resources Current { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) => ResourceTable.StringValue(ResourceTable.ValueText("string", id));

        public string GetString(int id, params Java.Lang.Object[] formatArgs) =>
            JavaFormat(GetString(id), formatArgs.Select(a => (object)a?.ToString()).ToArray());

        public bool GetBoolean(int id) => bool.Parse(ResourceTable.ValueText("bool", id));

        public float GetDimension(int id) => ResourceTable.Dimension(ResourceTable.ValueText("dimen", id));

        public Color GetColor(int id) => ResourceTable.Color(ResourceTable.ValueText("color", id));

        public Drawable GetDrawable(int id) => new ResourceDrawable(id);

        /// <summary>The id of a resource by name, type and package; 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.IdOf(defType, name);

        /// <summary>Java's String.format for %s, %d, %f and %n$s as resources use them.</summary>
        public static string JavaFormat(string format, object[] args)
        {
            int next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*\d*(?:\.\d+)?)([sdfx%])", m =>
            {
                if (m.Groups[3].Value == "%")
                {
                    return "%";
                }
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                return index < args.Length ? Convert.ToString(args[index], CultureInfo.CurrentCulture) : m.Value;
            });
        }

        public partial class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string name) : base(name)
            {
            }
        }
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Color color)
        {
            DefaultColor = color;
        }

        public Color DefaultColor { get; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(color);
    }

}

namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => Android.Views.View.ScreenWidth;
        public float Density { get; set; } = 2f;
        public float ScaledDensity => Density;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value,
        };
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    public partial class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly Dictionary<string, string> attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToDictionary(a => a.Name.LocalName, a => a.Value);
        }

        public XElement Element { get; }

        /// <summary>An attribute by its name without prefix (id, text, visibility...), or null.</summary>
        public string Get(string name) => attributes.TryGetValue(name, out var value) ? value : null;

        public int GetAttributeIntValue(string namespaceUri, string name, int defaultValue) =>
            int.TryParse(Get(name), out var value) ? value : defaultValue;

    }

}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    /// <summary>Knows the one installed package: the app, as its AndroidManifest.xml describes it.</summary>
    public partial class PackageManager : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        /// <summary>The app's AndroidManifest.xml (the host sets it).</summary>
        public static string ManifestFile { get; set; }

        static XElement Manifest => ManifestFile != null && File.Exists(ManifestFile) ? XDocument.Load(ManifestFile).Root : null;

        /// <summary>The app's package name, from its manifest.</summary>
        public static string Package => (string)Manifest?.Attribute("package") ?? "";

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Manifest;
            if (manifest == null || (string)manifest.Attribute("package") != packageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)manifest.Attribute(android + "versionName"),
                VersionCode = int.TryParse((string)manifest.Attribute(android + "versionCode"), out var code) ? code : 0,
            };
        }

        public partial class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Util
{
    public partial class AndroidException : Java.Lang.Throwable
    {
        public AndroidException(string message) : base(message)
        {
        }
    }
}
