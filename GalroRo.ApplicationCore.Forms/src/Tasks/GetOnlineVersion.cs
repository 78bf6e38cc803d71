using System;
using System.Net;

using GalroRo.Interior.Logging;
using GalroRo.Interior.Threading;

using GalroRo.ApplicationCore.Common.Maintenance;

namespace GalroRo.ApplicationCore.Forms.Tasks
{
    /// <summary>
    /// Maintenance task that downloads the published version (Version.txt) and hands it to the
    /// forms context.
    /// </summary>
    public class GetOnlineVersion : MaintenanceTask
    {
        private string m_strURL;

        public GetOnlineVersion(string strURL)
        {
            m_strURL = strURL;
        }

        public override void Execute(ITaskManager tmOwner, ITaskExecutor teExecutor)
        {
            Dispatcher dsOwner = (Dispatcher)tmOwner;

            UpdateStarted();

            try
            {
                try
                {
                    string strVersion;

                    Logging.WriteActivity($"Version check started - '{m_strURL}'", "Online Version Check");
                    using (WebClient wcOnline = new WebClient())
                    {
                        strVersion = wcOnline.DownloadString(m_strURL).Trim();
                    }

                    // Compared, recorded and notified on the UI thread
                    ((ExecutionContextForm)dsOwner.Owner).ProcessOnlineVersion(strVersion);

                    UpdateComplete();
                }
                catch (Exception expError)
                {
                    // An unreachable site only costs this check; the date stays, so the next run
                    // tries again.
                    Logging.WriteError("Online version download", "Online Version Check", expError);

                    UpdateComplete(expError);
                }
            }
            finally
            {
                lock (SyncObject) { }
            }
        }

        public override void Abandon()
        {
            lock (SyncObject) { }
        }
    }
}
