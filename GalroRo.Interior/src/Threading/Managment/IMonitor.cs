namespace GalroRo.Interior.Threading.Managment
{
	/// <summary>
	/// What a running job reports its progress to, and asks whether it should go on.
	/// </summary>
	public interface IMonitor
	{
		/// <summary>Reports what the job is doing.</summary>
		void UpdateProgress(string strMessage);

		/// <summary>Reports how far the job is (intSize -1 when unknown).</summary>
		void UpdateProgress(int intPosition, int intSize);

		/// <summary>False once the job should stop.</summary>
		bool IsExecuting();
	}

	/// <summary>
	/// A task watched from another thread (e.g. a progress dialog).
	/// </summary>
	public interface IMonitored
	{
		/// <summary>True while the task waits to run or runs.</summary>
		bool IsExecuting();

		/// <summary>Asks the task to stop.</summary>
		void Abandon();

		/// <summary>The position reached.</summary>
		int TaskPosition { get; }

		/// <summary>The size of the task, -1 when unknown.</summary>
		int TaskSize { get; }

		/// <summary>What the task is doing.</summary>
		string Message { get; }
	}

	/// <summary>
	/// The state of a TaskMonitored.
	/// </summary>
	public enum TaskStatus
	{
		/// <summary>Queued, not yet started.</summary>
		Waiting,
		/// <summary>Running.</summary>
		Executing,
		/// <summary>Finished.</summary>
		Completed,
		/// <summary>Stopped before finishing.</summary>
		Abandoned
	}
}
