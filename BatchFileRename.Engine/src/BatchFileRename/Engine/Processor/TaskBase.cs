using GalroRo.Interior.Threading.Managment;

namespace BatchFileRename.Engine.Processor
{
	/// <summary>
	/// Summary description for TaskBase.
	/// </summary>
	public abstract class TaskBase : TaskMonitored
	{
		/// <summary>Default ctor</summary>
		protected TaskBase()
		{
		}
	}
}
