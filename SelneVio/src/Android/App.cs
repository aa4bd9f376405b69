/*
 * Sets up the Android application process. The constructor runs before OnCreate: it starts the
 * fault code text and signal log databases, blocks until the fault code texts are loaded, then
 * touches the SingletonFactory singleton and initialises the debug logger. OnCreate then records
 * whether the device is a tablet and stores the application context for the static accessors. It
 * also clears the saved page id, so each start opens the default page, and starts the location
 * service.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Android;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.Parameters;
using SignalLogsDatabase = SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android
{
    [Application]
    public class App : Application
    {
        /// <summary>
        /// Set only in OnCreate, so GetContext and GetLocalizedString have no context before it has
        /// run.
        /// </summary>
        private static Context _mContext;

        public static bool IsTablet { get; private set; }
        private BLECommunication BLECommunicationInstance;
        private FaultCodeTextsDatabase FaultCodeTextsDatabaseInstance;
        private SignalLogsDatabase.DatabaseController SignalLogsDatabaseInstance;
        private ParameterHandler ParameterHandlerInstance;

        public App(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            Localization.Init(this);

            // The database version is part of the file name, formatted with D as plain digits, so
            // a new version opens a new file rather than the previous one.
            Task faultCodeTextsDatabase = Task.Run(() => Singleton<FaultCodeTextsDatabase>.Instance.Init(FileHelper.GetLocalTempFilePath($"fault_code_texts_{FaultCodeTextsDatabase.DatabaseVersion:D}.db3")));
            Task signalsLogDatabase = Singleton<SignalLogsDatabase.DatabaseController>.Instance.Init(FileHelper.GetLocalBackupableFilePath($"signal_logs_{SignalLogsDatabase.DatabaseController.DatabaseVersion:D}.db3"));

            // Every FaultCode looks up its texts, so they are loaded before anything builds one (the
            // handlers created below, the mock-up dongle, the stored codes); off this thread, which waits.
            Task.Run(() => FaultCodeTextsLoader.LoadAsync(faultCodeTextsDatabase)).Wait();

            // Reading Instance forces the factory singleton to be built here, after the fault code
            // texts have finished loading.
            var singletons = Singleton<SingletonFactory>.Instance;

            DebugLogger.Init();
        }

        public static string GetLocalizedString(int id)
        {
            return _mContext.GetString(id);
        }

        public static Context GetContext()
        {
            return _mContext;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            IsTablet = Resources.GetBoolean(Resource.Boolean.isTablet);

            _mContext = this;

            PersistentStoreHelper.ForgetSavedFragmentId(this);
            AndroidLocationManager.StartLocationService();
        }  
    }
}
