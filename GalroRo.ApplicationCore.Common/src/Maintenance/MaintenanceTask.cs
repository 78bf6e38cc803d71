using GalroRo.Interior.Threading;

namespace GalroRo.ApplicationCore.Common.Maintenance
	{
	/// <summary>Abstract class representing a maintenance task</summary>
	public abstract class MaintenanceTask : TaskSimple
		{
		}
	}
