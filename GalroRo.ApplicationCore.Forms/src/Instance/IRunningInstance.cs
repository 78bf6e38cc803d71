using System.ServiceModel;

namespace GalroRo.ApplicationCore.Forms.Instance
{
    /// <summary>
    /// Contract used by later instances to notify the running instance.
    /// </summary>
    [ServiceContract]
    internal interface IRunningInstance
    {
        /// <summary>
        /// Later launches pass their full command line through this single call.
        /// </summary>
        [OperationContract]
        void StartNewInstance(string[] args);
    }
}
