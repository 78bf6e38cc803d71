using System;
using System.ServiceModel;

namespace GalroRo.ApplicationCore.Forms.Instance
{
    /// <summary>
    /// Client side of InstanceMaster: a later launch hands its command line to the running instance.
    /// </summary>
    static class InstanceSlave
    {
        public static void NotifyOrigionalInstance(string[] args)
        {
            // Same address and binding as the host InstanceMaster opens.
            Uri uriIdentity = new Uri("net.pipe://localhost/" + SingleInstance.UniqueIdentifier);
            ChannelFactory<IRunningInstance> cfMaster = new ChannelFactory<IRunningInstance>(new NetNamedPipeBinding(), new EndpointAddress(uriIdentity));

            try
            {
                IRunningInstance iriMaster = cfMaster.CreateChannel();
                iriMaster.StartNewInstance(args);
                ((ICommunicationObject)iriMaster).Close();
                cfMaster.Close();
            }
            finally
            {
                // After a failure the factory is faulted; Abort releases it (after Close it does
                // nothing) and the error goes on to the caller.
                cfMaster.Abort();
            }
        }
    }
}
