// Stand-in for Android starting the app (the start): it loads the app assembly, registers its
// declared broadcast receivers, creates the [Application] class and starts the MainLauncher
// activity, then reads the user's commands from standard input, one a line, and prints the screen
// after each.
// Usage: dotnet run --project stubs/Host -- [--data DIR] [--tablet] < commands
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    static class Program
    {
        static Application application;
        static Assembly app;
        static int exitCode;

        static int Main(string[] args)
        {
            string data = null;
            bool tablet = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--tablet")
                {
                    tablet = true;
                }
                else
                {
                    Console.Error.WriteLine($"usage: SelneVio.Host [--data DIR] [--tablet]  (unknown argument {args[i]})");
                    return 2;
                }
            }
            data = Path.GetFullPath(data ?? Path.Combine(Path.GetTempPath(), "selnevio-data"));
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                Console.Out.Flush();
                Console.WriteLine($"error: {e.ExceptionObject}");
                Console.Out.Flush();
                System.Environment.Exit(1);
            };
            try
            {
                Start(data, tablet);
                Pump(200);
                return Commands();
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e}");
                return 1;
            }
        }

        /// <summary>The device: data folder, screen, resources; then the app as Android starts it.</summary>
        static void Start(string data, bool tablet)
        {
            // HOME is DATA/files; .NET's personal folder is HOME/Documents (it must exist, or
            // .NET answers ""), so the app's files, its ../Library and the settings land in DATA.
            Directory.CreateDirectory(Path.Combine(data, "files", "Documents"));
            System.Environment.SetEnvironmentVariable("HOME", Path.Combine(data, "files"));
            Context.DataDirectory = data;

            // Screen size and density are fixed for each mode rather than read from a device: a
            // phone is 1080 by 1920 at density 3, and a tablet is 1600 by 2560 at density 2.
            View.ScreenWidth = tablet ? 1600 : 1080;
            View.ScreenHeight = tablet ? 2560 : 1920;
            Resources.Current.DisplayMetrics.Density = tablet ? 2f : 3f;

            var project = FindProject();
            app = Assembly.Load("SelneVio");
            PackageManager.ManifestFile = Path.Combine(project, "Properties", "AndroidManifest.xml");
            ResourceTable.Configure(app, Path.Combine(project, "Resources"), tablet);
            ResourceTable.AssetsDirectory = Path.Combine(project, "Assets");

            Looper.MainLooper.AttachCurrentThread();

            var types = app.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            application = (Application)Activity.CreateComponent(applicationType);
            foreach (var receiverType in types.Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Enabled == true))
            {
                foreach (var filterAttribute in receiverType.GetCustomAttributes<IntentFilterAttribute>())
                {
                    var filter = new IntentFilter { Priority = filterAttribute.Priority };
                    foreach (var action in filterAttribute.Actions)
                    {
                        filter.AddAction(action);
                    }
                    // One receiver object is made for each intent filter and stays registered for
                    // the whole run. Android instead makes a new object for every broadcast it
                    // hands to a receiver declared in the manifest, so a field set in one
                    // OnReceive here is still set in the next.
                    application.RegisterReceiver((BroadcastReceiver)Activity.CreateComponent(receiverType), filter);
                }
            }
            application.OnCreate();

            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // The launch intent here names only the class and carries no action or category.
            // Android's launcher sends the MAIN action with the LAUNCHER category, so code that
            // reads the intent's action sees something different here.
            Activity.Launch(new Intent(application, launcher));
        }

        /// <summary>The app's project folder (SelneVio), found above the host's own folder or the current one.</summary>
        static string FindProject()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var project = Path.Combine(dir.FullName, "SelneVio");
                    if (Directory.Exists(Path.Combine(project, "Resources")))
                    {
                        return project;
                    }
                }
            }
            throw new DirectoryNotFoundException("SelneVio/Resources not found above " + AppContext.BaseDirectory);
        }

        /// <summary>Runs the UI queue for a while, then until it is empty.</summary>
        static void Pump(int millis)
        {
            Looper.MainLooper.RunFor(millis);
            while (Looper.MainLooper.RunPending() > 0)
            {
            }
        }

        static int Commands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine($"> {line}");
                var parts = line.Split(' ', 2);
                var rest = parts.Length > 1 ? parts[1].Trim() : "";
                if (parts[0] == "quit")
                {
                    Console.Out.Flush();
                    return exitCode;
                }
                try
                {
                    Run(parts[0], rest);
                }
                catch (CommandException e)
                {
                    Console.WriteLine($"host: {e.Message}");
                    exitCode = 2;
                }
                Pump(parts[0] == "wait" ? 0 : 100);
                Console.Write(Screen.Print());
                Console.Out.Flush();
            }
            return exitCode;
        }

        static void Run(string command, string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "screen":
                    break;
                case "tap":
                    Input.Tap(FindView(rest));
                    break;
                case "longtap":
                    Input.LongTap(FindView(rest));
                    break;
                case "type":
                    {
                        var field = FindView(words.FirstOrDefault()) as TextView ?? throw new CommandException($"{words.FirstOrDefault()} is not a text field");
                        Input.Type(field, rest.Length > words[0].Length ? rest.Substring(words[0].Length + 1) : "");
                        break;
                    }
                case "row":
                case "longrow":
                    Row(words.FirstOrDefault(), words.Length > 1 ? Number(words[1]) : -1, command == "longrow");
                    break;
                case "swipe":
                    if (!Input.Swipe(FindView(words.FirstOrDefault()), words.Length > 1 ? words[1] : ""))
                    {
                        throw new CommandException("swipe ID down (a refresh layout) or left/right (a pager)");
                    }
                    break;
                case "menu":
                    Menu(rest);
                    break;
                case "dialog":
                    {
                        var overlay = Enumerable.Reverse(Overlays.Over(Activity.Top)).FirstOrDefault(o => o.Press(rest));
                        if (overlay == null)
                        {
                            throw new CommandException($"no dialog or popup shows \"{rest}\"");
                        }
                        break;
                    }
                case "back":
                    Activity.PressBack();
                    break;
                case "wait":
                    Looper.MainLooper.RunFor((int)Number(rest));
                    break;
                case "location":
                    if (words.Length < 2)
                    {
                        throw new CommandException("location LAT LON [BEARING]");
                    }
                    LocationManager.Feed(Number(words[0]), Number(words[1]), words.Length > 2 ? (float)Number(words[2]) : null);
                    break;
                case "heading":
                    SensorManager.FeedHeading(Number(rest));
                    break;
                case "pick":
                    if (!SystemIntents.Pick(rest))
                    {
                        throw new CommandException("no image picker is open");
                    }
                    break;
                case "start":
                    {
                        var type = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == rest || t.FullName == rest))
                            ?? throw new CommandException($"no activity {rest}");
                        // The named activity is opened at once with a class-only intent, whatever
                        // the manifest declares about it.
                        Activity.Launch(new Intent(application, type));
                        break;
                    }
                case "pair":
                    Pair(rest);
                    break;
                case "dongles":
                    Plugin.BLE.CrossBluetoothLE.SetDonglesInRange(rest);
                    break;
                case "bluetooth":
                    if (rest != "on" && rest != "off")
                    {
                        throw new CommandException("bluetooth on or off");
                    }
                    Plugin.BLE.CrossBluetoothLE.SetOn(rest == "on");
                    break;
                default:
                    throw new CommandException($"unknown command {command}");
            }
        }

        static double Number(string text) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : throw new CommandException($"not a number: {text}");

        /// <summary>The shown view with that id name (dialogs and popups first).</summary>
        static View FindView(string name)
        {
            int id = ResourceTable.IdOf("id", name ?? "");
            if (id == 0)
            {
                throw new CommandException($"no id {name}");
            }
            return Screen.Roots().SelectMany(Screen.Shown).FirstOrDefault(v => v.Id == id)
                ?? throw new CommandException($"{name} does not show");
        }

        static void Row(string name, double number, bool longPress)
        {
            int position = (int)number;
            var list = FindView(name);
            switch (list)
            {
                case AbsListView listView:
                    if (position < 0 || position >= listView.ChildCount)
                    {
                        throw new CommandException($"{name} has no row {number}");
                    }
                    var row = listView.GetChildAt(position);
                    long itemId = listView.Adapter?.GetItemId(position) ?? position;
                    if (longPress)
                    {
                        listView.PerformItemLongClick(row, position, itemId);
                    }
                    else
                    {
                        Input.Tap(row);
                    }
                    break;
                case RecyclerView recycler:
                    if (position < 0 || position >= recycler.Holders.Count)
                    {
                        throw new CommandException($"{name} has no row {number}");
                    }
                    var itemView = recycler.Holders[position].ItemView;
                    if (longPress)
                    {
                        Input.LongTap(itemView);
                    }
                    else
                    {
                        Input.Tap(itemView);
                    }
                    break;
                default:
                    throw new CommandException($"{name} is not a list");
            }
        }

        /// <summary>
        /// Chooses the item: of a popup menu or action mode, else of the options menu (or its up
        /// button, "home"), else of the drawer (opened first) or a bottom bar.
        /// </summary>
        static void Menu(string name)
        {
            int id = name == "home" ? Android.Resource.Id.Home : ResourceTable.IdOf("id", name);
            if (id == 0)
            {
                throw new CommandException($"no id {name}");
            }
            var activity = Activity.Top ?? throw new CommandException("no activity");
            foreach (var overlay in Enumerable.Reverse(Overlays.Over(activity)))
            {
                var item = overlay.Menu?.FindItem(id);
                if (item != null && item.IsVisible)
                {
                    overlay.Select(item);
                    return;
                }
            }
            if (id == Android.Resource.Id.Home)
            {
                var home = new Android.Views.Menu(activity).Add(0, id, 0, "home");
                if (!activity.SelectOptionsItem(home) && activity.Window.DecorView.AllViews().OfType<Android.Support.V7.Widget.Toolbar>().FirstOrDefault() is Android.Support.V7.Widget.Toolbar toolbar)
                {
                    toolbar.PressNavigation();
                }
                return;
            }
            var option = activity.OptionsMenu.FindItem(id);
            if (option != null && option.IsVisible)
            {
                if (option.IsEnabled)
                {
                    activity.SelectOptionsItem(option);
                }
                return;
            }
            foreach (var view in activity.Window.DecorView.AllViews().ToList())
            {
                if (view is NavigationView navigation && navigation.Menu.FindItem(id) is IMenuItem navigationItem && navigationItem.IsVisible)
                {
                    (navigation.Parent as DrawerLayout)?.OpenDrawer(navigation);
                    navigation.Select(navigationItem);
                    return;
                }
                if (view is BottomNavigationView bar && Screen.Shown(activity.Window.DecorView).Contains(bar) && bar.Menu.FindItem(id) is IMenuItem barItem && barItem.IsVisible)
                {
                    bar.Select(barItem);
                    return;
                }
            }
            throw new CommandException($"no menu item {name} shows");
        }

        /// <summary>The system's pairing request for the device, ordered, to the receivers; then what the device was given.</summary>
        static void Pair(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new CommandException("pair ADDRESS");
            }
            var device = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(address);
            var intent = new Intent(BluetoothDevice.ActionPairingRequest);
            intent.PutExtra(BluetoothDevice.ExtraDevice, device);
            intent.PutExtra(BluetoothDevice.ExtraPairingVariant, BluetoothDevice.PairingVariantPin);
            // Android also sends the pairing request as an ordered broadcast, but its
            // SendOrderedBroadcast returns nothing. Here the returned flag is read as whether a
            // receiver aborted the broadcast.
            bool aborted = application.SendOrderedBroadcast(intent, null);
            Console.WriteLine($"pair: {device.Address} pin {device.GivenPin ?? "(none)"}{(aborted ? ", system dialog aborted" : "")}");
        }
    }

    class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
