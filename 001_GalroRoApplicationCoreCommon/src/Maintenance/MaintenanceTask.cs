using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Specialised;

namespace GalroRo.ApplicationCore.Common.Maintenance
	{
	/// <summary>Abstract class representing a maintenance task</summary>
	public abstract class MaintenanceTask : TaskSimple
		{
		}
	}
