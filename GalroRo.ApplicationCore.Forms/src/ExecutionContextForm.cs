using System;
using System.Threading;
using System.Windows.Forms;
using System.ServiceModel;

using GalroRo.ApplicationCore.Forms.Instance;
using GalroRo.ApplicationCore.Forms.Tasks;

using GalroRo.ApplicationCore.Common;
using GalroRo.ApplicationCore.Common.Maintenance;
using GalroRo.ApplicationCore.Common.ErrorHandling;
using GalroRo.ApplicationCore.Common.Product;

using GalroRo.Interior.Logging;
using GalroRo.Interior.Settings;

namespace GalroRo.ApplicationCore.Forms
{
    /// <summary>
    /// InstanceMode - The instance mode of the application please check the help for
    /// more details.
    /// </summary>
    public enum InstanceMode
    {
        /// <summary>
        /// MultiInstance - Applications can be started multiple times.
        /// </summary>
        MultiInstance,
        /// <summary>
        /// SingleInstance - Only one instance per user can be run at a time.  All subsequent
        /// attempts to run the application will be throw-away, however the main instance
        /// can be notify about the attempt   
        /// </summary>
        SingleInstance
    };

    /// <summary>
    /// ExecutionContextForm - Derived execution context for windows forms applications.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ExecutionContextForm : ExecutionContextCommon, IRunningInstance
    {
        /// <summary>
        /// Marshalled onto the UI thread when a later launch's arguments arrive over the pipe, so
        /// ApplicationStartInstance always runs on the first form's thread.
        /// </summary>
        private delegate void _AppInstanceStart(string[] args);
        private delegate void _ProcessOnlineVersion(string strVersion);
        private LocalContext _acForms = null;

        /// <summary>
        /// ExecutionContextForm - Base costructor that set up the default command factories
        /// </summary>
        protected ExecutionContextForm() : base(true) { }

        /// <summary>
        /// Get the executions Forms container
        /// </summary>
        public LocalContext Forms {
            get {
                // Created on first access, so a derived class must touch Forms before
                // Embedded_Main calls _AppExecute, or the run throws.
                if (_acForms == null) {
                    _acForms = new LocalContext();
                }
                return _acForms;
            }
        }

        /// <summary>
        /// CallOnFormsThread - Allows for marchalling code onto the UI thread
        /// when running in the context of background threads for example. 
        /// </summary>
        public object CallOnFormsThread(Delegate method, params object[] args) {
            // Only the first form is used for marshalling; with no forms there is no UI thread
            // handle and the call throws instead of running on the caller's thread.
            if (this.Forms.Count>0)
            {
                return this.Forms[0].Invoke(method,args);
            }
            else throw new ArgumentNullException("There is no form to invoke on.");
        }

        /// <summary>
        /// Runs a routine to check to see if it is time to check for a new version and if so
        /// do it asynchronously.
        /// </summary>
        public void NewVersionRunCheck()
        {
            Setting osetOnline = AppSettings.AddPath(@"Application\Online");
            if (osetOnline.GetValue<bool>("VersionCheckEnabled",true))
            {
                TimeSpan spanGap;
                // A missing last-check date is recorded as now, so a fresh install does not check
                // until the gap has passed since its first run.
                DateTime dtmLastCheck = osetOnline.GetValue<DateTime>("LastVersionCheck", DateTime.Now);
                osetOnline["LastVersionCheck"] = dtmLastCheck;
                int intDays = osetOnline.GetValue<int>("VersionCheckGap", 1);

                // A date in the future is pulled back to now so a wrong clock cannot suppress
                // checks indefinitely.
                if (dtmLastCheck > DateTime.Now)
                {
                    dtmLastCheck = DateTime.Now;
                }
                // Truncating to midnight makes the gap count calendar days, e.g. last check at
                // 23:00 yesterday with a gap of 1 day is due from 00:00 today plus a day.
                dtmLastCheck = dtmLastCheck.Date;
                // The gap is clamped to 0 to 14 days; 0 means every run is past the window.
                intDays = Math.Max(0, intDays);
                intDays = Math.Min(14, intDays);
                spanGap = TimeSpan.FromDays(intDays);
                if ((DateTime.Now - dtmLastCheck) > spanGap)
                {
                    // Only one download task is queued at a time, however often this is called.
                    if (!Maintenance.IsTaskRunning<GetOnlineVersion>())
                    {
                        OnlineLocation authorLocation = GetOnlineLocation();
                        if (authorLocation.IsValid())
                        {
                            GetOnlineVersion getVer = new GetOnlineVersion($"{authorLocation.ProductAPIURL}/Version.txt");
                            Maintenance.QueueTask(getVer);
                        }
                    }

                    // Any custom gap set by NewVersionScheduleCheck applies to one check only and
                    // is reset to a single day afterwards.
                    osetOnline["VersionCheckGap"] = 1;
                }
                else
                {
                    // The time shown is now plus the gap, not last check plus the gap, so it is a
                    // rough figure.
                    Logging.WriteWarning($"Inside the check window - next check at '{DateTime.Now + spanGap}'", "Online Version Check");
                }
            }
            else
            {
                Logging.WriteWarning("Check disabled","Online Version Check");
            }
        }

        /// <summary>
        /// Sets the scheduler for the version check to a set number of days.
        /// </summary>
        /// <param name="intDays"></param>
        public void NewVersionScheduleCheck(int intDays)
        {
            Setting osetOnline = AppSettings.AddPath(@"Application\Online");
            // The value is stored unclamped; NewVersionRunCheck clamps it to 0 to 14 when it is
            // read.
            osetOnline["VersionCheckGap"] = intDays;
            Logging.WriteWarning($"Check scheduled for '{intDays}' days", "Online Version Check");
        }

        /// <summary>
        /// Initialises the user and common data paths using full version
        /// </summary>
        protected override void InitialisePaths()
        {
            // Shared data goes under the machine-wide folder and per-user data under the roaming
            // folder, both as company then product.
            AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + System.IO.Path.DirectorySeparatorChar + CompanyName + System.IO.Path.DirectorySeparatorChar + ProductName;
            UserDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.IO.Path.DirectorySeparatorChar + CompanyName + System.IO.Path.DirectorySeparatorChar + ProductName;
        }

        /// <summary>
        /// Called before the application executing with all the services initialised.
        /// Register command handlers event command classes here.
        /// </summary>
        protected virtual void ApplicationInitialise() {
        }

        /// <summary>
        /// Called when a new instance of the application has been started.  The instance's
        /// command line is passed in.
        /// </summary>
        /// <param name="args"></param>
        public virtual void ApplicationStartInstance(string[] args) {
            if (Forms.Count>0)
            {
                Forms[0].Activate();
            }
        }

        /// <summary>
        /// Called to notify the UI that a new version of the application is available.
        /// </summary>
        public virtual void NewVersionAvailable(string strVersion) {
        }

        /// <summary>
        /// Called just before the application is closing for cleanup of resources.
        /// When overriding call this first.
        /// </summary>
        protected override void ApplicationClosing()
        {
            base.ApplicationClosing();
        }

        /// <summary>
        /// Runs on the UI thread via ProcessOnlineVersion, so overrides of NewVersionAvailable can
        /// touch forms directly.
        /// </summary>
        private void Sync_ProcessOnlineVersion(string strVersion)
        {
            try
            {
                // Both strings must parse as System.Version; a malformed reply throws and is only
                // logged, and the last-check date is then not updated, so the next run tries
                // again.
                Version verOriginal = new Version(ProductVersion);
                Version verOnline = new Version(strVersion);

                // An online version older than the running one is not recorded, so the check
                // repeats on the next run.
                if (verOnline >= verOriginal)
                {
                    Setting osetState = AppSettings.AddPath(@"Application\Online");

                    osetState["LastVersionCheck"] = DateTime.Now;
                    osetState["OnlineVersion"] = strVersion;
                }

                // Equal versions update the check date but raise no notification.
                if (verOnline>verOriginal)
                {
                    Logging.WriteWarning($"Online version detected '{verOnline}' newer than '{verOriginal}'","Online Version Check");
                    NewVersionAvailable(strVersion);
                }
            }
            catch (Exception error)
            {
                Logging.WriteError("Online version check", "Online Version Check", error);
            }
        }

        /// <summary>
        /// Called from the background version task; without a form the result is dropped and the
        /// date is not saved.
        /// </summary>
        internal void ProcessOnlineVersion(string strVersion)
        {
            if (Forms.Count > 0)
            {
                _ProcessOnlineVersion ui = Sync_ProcessOnlineVersion;
                CallOnFormsThread(ui, new object[] { strVersion });
            }
            else
            {
                Logging.WriteWarning($"Cannot notify of new version - form unavailable", "Online Version Check");
            }
        }

        /// <summary>
        /// Get the currently executing context.
        /// </summary>
        public static new ExecutionContextForm Current { get { return (ExecutionContextForm)ExecutionContextCommon.Current; } }

        /// <summary>
        /// Invoked over the named pipe by a later launch; with no forms open the arguments are
        /// silently ignored.
        /// </summary>
        void IRunningInstance.StartNewInstance(string[] args)
        {
            if (Forms.Count > 0)
            {
                _AppInstanceStart ais = ApplicationStartInstance;
                Forms[0].Invoke(ais, new object[] { args });
            }
        }

        /// <summary>
        /// Embeds classes assist in instance management
        /// </summary>
        public static void Embedded_Main(InstanceMode imInstance, string[] args)
        {
            InstanceMaster imMaster = null;

            if (imInstance == InstanceMode.SingleInstance)
            {
                SingleInstance sinTester = new SingleInstance();
                // A later launch passes its arguments to the running copy and exits before any
                // handlers or forms are set up.
                if (sinTester.IsOrigionalRunning)
                {
                    InstanceSlave.NotifyOrigionalInstance(args);
                    return;
                }
            }

            // You need to run Windows Forms apps in an STA thread     
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                throw new ApplicationException(
                    "The main thread need to be running in STA.");

            // Generic application context
            Application.ApplicationExit += _ApplicationExit;
            // ThreadException is only raised because the mode is set to CatchException on the next
            // line; the handlers are removed again once the loop ends.
            Application.ThreadException += _ThreadException;
            // Must be set before any window is created, or it throws.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += _UnhandledException;

            // Windows forms look and feel
            Application.EnableVisualStyles();
            // Must be called before the first window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            // Create the application
            ExecutionContextForm ecfExe = CreateDerivedObject<ExecutionContextForm>();

            // Register instance master if single
            if (imInstance==InstanceMode.SingleInstance)
            {
                // The pipe host opens only after the context exists, so a launch in the gap
                // between the mutex check and this line finds no listener.
                imMaster = new InstanceMaster(ecfExe);
            }

            ecfExe.ApplicationInitialise();
            ecfExe._AppExecute();
            // ApplicationExit also calls ApplicationClosing, so overrides may run twice and should
            // tolerate it.
            ecfExe.ApplicationClosing();

            if (imMaster!=null)
            {
                imMaster.Close();
            }

            Application.ApplicationExit -= _ApplicationExit;
            Application.ThreadException -= _ThreadException;
            AppDomain.CurrentDomain.UnhandledException -= _UnhandledException;
        }

        // Needed for the app thread
        private void _AppExecute()
        {
            if (_acForms != null)
            {
                /* Run app with local context */
                Application.Run(_acForms);
            }
            else
            {
                throw new ArgumentException("Cannot run a Forms application without a form.");
            }
        }
        // Needed just in case the app exit abruptly
        static private void _ApplicationExit(object sender, EventArgs e)
        {
            // Current must still be set here; this runs during Application.Run shutdown.
            Current.ApplicationClosing();
        }
        // Needed if there is an exception on the app thread
        static private void _ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Any UI-thread exception ends the application after the error handlers run.
            Current.ProcessErrorHandlers(e.Exception);
            Application.Exit();
        }
        // Needed just in case the some other thread explodes
        static private void _UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not derive from Exception; the cast then throws inside the
            // handler.
            Exception exError = (Exception)e.ExceptionObject;
            Current.ProcessErrorHandlers(exError);
            Application.Exit();
        }
    }
}
