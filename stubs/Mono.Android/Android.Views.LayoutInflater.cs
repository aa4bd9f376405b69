// Stand-in for Android's layout and menu inflation: reads the app's layout/NAME.xml and
// menu/NAME.xml and builds the views (element name = stand-in widget by simple name, or the class
// of that full name, matched without regard to case) and the menu items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] frameworkNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the views of layout/NAME.xml; with attachToRoot they go into root and root is returned.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = ResourceTable.FileOf("layout", resource);
            var view = Create(XDocument.Load(file).Root, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement element, ViewGroup parent)
        {
            var attributes = new XmlAttributeSet(element);
            string name = element.Name.LocalName;
            // Element names are matched without regard to case and, failing a full name, by simple
            // class name alone. Android looks up the exact class name. Tags that Android handles
            // itself, such as include or merge, are looked up here as view classes.
            var type = FindViewType(name) ?? throw new InflateException($"Error inflating class {name}: no such view class");
            var created = Construct(type, attributes);
            created.LayoutParameters = parent != null ? parent.GenerateLayoutParams(attributes) : ViewGroup.LayoutParamsFrom(attributes);
            // Attributes are applied only after the constructor returns, so a view's own (Context,
            // IAttributeSet) constructor still sees the default id and visibility. In Android the
            // base View constructor has already read them.
            created.ApplyAttributes(attributes);
            if (created is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Create(child, group));
                }
            }
            return created;
        }

        View Construct(Type type, XmlAttributeSet attributes)
        {
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null)
                ?? throw new InflateException($"Error inflating class {type.FullName}: no constructor (Context, IAttributeSet)");
            try
            {
                return (View)constructor.Invoke(new object[] { Context, attributes });
            }
            catch (TargetInvocationException e)
            {
                // The constructor's exception is rethrown as it was, where Android wraps it in an
                // InflateException naming the class.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The view class for an element name: a framework widget by simple name, else the class of that full name.</summary>
        static Type FindViewType(string name)
        {
            if (!name.Contains('.'))
            {
                foreach (var ns in frameworkNamespaces)
                {
                    var type = FindType(ns + "." + name);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return FindType(name) ?? FindType(name.Substring(name.LastIndexOf('.') + 1), bySimpleName: true);
        }

        static Type FindType(string name, bool bySimpleName = false)
        {
            if (name == null)
            {
                return null;
            }
            string key = (bySimpleName ? "*" : "") + name;
            lock (types)
            {
                if (types.TryGetValue(key, out var found))
                {
                    return found;
                }
                var assemblies = new[] { typeof(View).Assembly, ResourceTable.AppAssembly }.Where(a => a != null).Distinct();
                var candidates = assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract &&
                    string.Equals(bySimpleName ? t.Name : t.FullName, name, StringComparison.OrdinalIgnoreCase));
                found = candidates.FirstOrDefault(t => typeof(View).IsAssignableFrom(t));
                types[key] = found;
                return found;
            }
        }
    }

    public partial class InflateException : Java.Lang.Throwable
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public partial class View
    {
        internal static ViewStates ParseVisibility(string value) => value switch
        {
            "gone" => ViewStates.Gone,
            "invisible" => ViewStates.Invisible,
            _ => ViewStates.Visible,
        };

        /// <summary>Takes what the layout element says: id, visibility, enabled, clickable (widgets add theirs).</summary>
        protected internal virtual void ApplyAttributes(XmlAttributeSet attributes)
        {
            int id = ResourceTable.Resolve(attributes.Get("id"));
            if (id != 0)
            {
                Id = id;
            }
            if (attributes.Get("visibility") != null)
            {
                Visibility = ParseVisibility(attributes.Get("visibility"));
            }
            if (ResourceTable.Bool(attributes.Get("enabled")) == false)
            {
                Enabled = false;
            }
            if (attributes.Get("clickable") != null)
            {
                Clickable = ResourceTable.Bool(attributes.Get("clickable")) == true;
            }
            if (attributes.Get("tag") != null)
            {
                Tag = new Java.Lang.String(attributes.Get("tag"));
            }
        }

    }

    public partial class ViewGroup
    {
        /// <summary>
        /// A missing layout_width or layout_height gives wrap_content here, where Android throws.
        /// </summary>
        internal static int ParseSize(string value) => value switch
        {
            null => LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => LayoutParams.MatchParent,
            "wrap_content" => LayoutParams.WrapContent,
            _ => (int)ResourceTable.Dimension(value),
        };

        internal static MarginLayoutParams LayoutParamsFrom(XmlAttributeSet attributes)
        {
            // Only the size is read. Margin attributes leave the margins at zero, unlike Android's
            // MarginLayoutParams.
            var layoutParams = new MarginLayoutParams(ParseSize(attributes.Get("layout_width")), ParseSize(attributes.Get("layout_height")));
            return layoutParams;
        }

        /// <summary>The layout params a child of this group gets from its layout element.</summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => LayoutParamsFrom((XmlAttributeSet)attrs);
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        /// <summary>Adds the items of menu/NAME.xml (groups and sub-menus flattened) to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var root = XDocument.Load(ResourceTable.FileOf("menu", menuRes)).Root;
            AddItems(root, menu, 0);
        }

        static void AddItems(XElement parent, IMenu menu, int groupId)
        {
            foreach (var element in parent.Elements())
            {
                var attributes = new XmlAttributeSet(element);
                if (element.Name.LocalName == "group")
                {
                    AddItems(element, menu, ResourceTable.Resolve(attributes.Get("id")));
                    continue;
                }
                if (element.Name.LocalName != "item")
                {
                    continue;
                }
                int order = int.TryParse(attributes.Get("orderInCategory"), out var o) ? o : 0;
                var item = menu.Add(groupId, ResourceTable.Resolve(attributes.Get("id")), order, ResourceTable.Text(attributes.Get("title")) ?? "");
                if (ResourceTable.Bool(attributes.Get("visible")) == false)
                {
                    item.SetVisible(false);
                }
                if (ResourceTable.Bool(attributes.Get("enabled")) == false)
                {
                    item.SetEnabled(false);
                }
                if (ResourceTable.Bool(attributes.Get("checkable")) == true || parent.Name.LocalName == "group" && parent.Attributes().Any(a => a.Name.LocalName == "checkableBehavior" && a.Value != "none"))
                {
                    item.SetCheckable(true);
                }
                if (ResourceTable.Bool(attributes.Get("checked")) == true)
                {
                    item.SetChecked(true);
                }
                if (attributes.Get("icon") != null)
                {
                    item.SetIcon(ResourceTable.Resolve(attributes.Get("icon")));
                }
                foreach (var submenu in element.Elements().Where(e => e.Name.LocalName == "menu"))
                {
                    AddItems(submenu, menu, groupId);
                }
            }
        }
    }
}
