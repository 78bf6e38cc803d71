namespace GalroRo.Interior.Threading.Managment
{
	/// <summary>
	/// The monitor for a job run directly on the calling thread: nobody watches the progress and
	/// nobody can stop the job, so it always executes.
	/// </summary>
	public class MonitorInline : IMonitor
	{
		public void UpdateProgress(string strMessage)
		{
		}

		public void UpdateProgress(int intPosition, int intSize)
		{
		}

		public bool IsExecuting()
		{
			return true;
		}
	}
}
