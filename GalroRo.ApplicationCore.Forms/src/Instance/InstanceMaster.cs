/*
 * Publishes the running instance as a WCF service on a local named pipe whose address comes from
 * SingleInstance.UniqueIdentifier, so later launches can reach it through IRunningInstance. The
 * constructor opens the host and Close shuts it down.
 */
using System;
using System.ServiceModel;

using GalroRo.ApplicationCore.Common;
using GalroRo.ApplicationCore.Forms.Instance;

namespace GalroRo.ApplicationCore.Forms.Instance
{
    class InstanceMaster
    {
        private ServiceHost m_shMaster;

        public InstanceMaster(IRunningInstance iriMaster) {
            Uri uriIdentity = new Uri("net.pipe://localhost/" + SingleInstance.UniqueIdentifier);
            m_shMaster = new ServiceHost(iriMaster, uriIdentity);
            NetNamedPipeBinding bindLocal = new NetNamedPipeBinding();
            m_shMaster.AddServiceEndpoint(typeof(IRunningInstance),bindLocal,uriIdentity);
            m_shMaster.Open();
        }

        public void Close()
        {
            m_shMaster.Close();
            m_shMaster = null;
        }
    }
}
