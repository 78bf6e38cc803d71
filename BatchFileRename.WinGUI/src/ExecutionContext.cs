using System;
using System.IO;
using System.Windows.Forms;
using GalroRo.ApplicationCore.Common.ErrorHandlers;
using GalroRo.ApplicationCore.Forms;
using GalroRo.ApplicationCore.Forms.ErrorHandlers;

namespace GalroRo.BatchFileRename.WinGUI
{
    /// <summary>
    /// The GUI program's context: its data paths, its error handlers and its main window.
    /// </summary>
    public class ExecutionContext : ExecutionContextForm
    {
        public ExecutionContext() { }

        /// <summary>
        /// Get the currently executing context.
        /// </summary>
        public static new ExecutionContext Current { get { return (ExecutionContext)ExecutionContextForm.Current; } }

        /// <summary>
        /// The folder the rule sets are kept in.
        /// </summary>
        public string RuleSetPath
        {
            get { return UserDataPath + Path.DirectorySeparatorChar + "RuleSets"; }
        }

        /// <summary>
        /// Both paths are the user's own: the program writes its settings as it runs. The rule set
        /// folder is made with them, before the main window upgrades and lists its rule sets.
        /// </summary>
        protected override void InitialisePaths()
        {
            string strProduct = Path.DirectorySeparatorChar + CompanyName + Path.DirectorySeparatorChar + ProductName;

            AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + strProduct;
            UserDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + strProduct;
            Directory.CreateDirectory(RuleSetPath);
        }

        /// <summary>
        /// Registers the error handlers and opens the main window, at the folder the command line
        /// names if there is one.
        /// </summary>
        protected override void ApplicationInitialise()
        {
            ErrorHandlers.Add(new EnvironmentCapture());
            ErrorHandlers.Add(new ScreenCapture());
            ErrorHandlers.Add(new ErrorDialog());

            OpenLocation(CommandLine.Entries.Count > 0 ? CommandLine.Entries[0] : string.Empty);
        }

        /// <summary>
        /// A later launch's folder is shown by the window already at it, else by a new window.
        /// </summary>
        public override void ApplicationStartInstance(string[] args)
        {
            if (args.Length > 0 && Directory.Exists(args[0]))
            {
                for (int intForm = 0; intForm < Forms.Count; intForm++)
                {
                    Form_Main frmMain = Forms[intForm] as Form_Main;

                    if (frmMain != null && frmMain.IsCurrentLocation(args[0]))
                    {
                        frmMain.Activate();
                        return;
                    }
                }

                OpenLocation(args[0]);
            }
            else
            {
                base.ApplicationStartInstance(args);
            }
        }

        /// <summary>
        /// Tells the user, over the main window, of the newer version and of the product page.
        /// </summary>
        public override void NewVersionAvailable(string strVersion)
        {
            MessageBox.Show(Forms[0], $"Version {strVersion} is available from:\n\n{GetOnlineLocation().ProductURL}",
                "New Version", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Opens a main window; a location that is no folder gives way to the saved one on load.
        /// </summary>
        private void OpenLocation(string strLocation)
        {
            Form_Main frmMain = new Form_Main();

            frmMain.CurrentLocation = strLocation;
            Forms.Add(frmMain);
        }

        [STAThread]
        static void Main(string[] args)
        {
            Embedded_Main(InstanceMode.SingleInstance, args);
        }
    }
}
