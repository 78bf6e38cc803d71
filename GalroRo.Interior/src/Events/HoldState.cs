namespace GalroRo.Interior.Events
{
	/// <summary>
	/// Holds back an event while one or more holds are taken (holds nest). An event tested
	/// during a hold is remembered and reported once by the release that ends the hold.
	/// </summary>
	public class HoldState
	{
		private readonly object m_objLock = new object();
		private int m_intHolds = 0;
		private bool m_bPending = false;

		/// <summary>Takes a hold.</summary>
		public void Hold()
		{
			lock (m_objLock)
			{
				m_intHolds++;
			}
		}

		/// <summary>True when the event may fire now; while held, records it as pending and returns false.</summary>
		public bool EventTest()
		{
			lock (m_objLock)
			{
				if (m_intHolds == 0)
					return true;

				m_bPending = true;
				return false;
			}
		}

		/// <summary>Releases a hold; true when this ends the hold and an event is pending.</summary>
		public bool Release()
		{
			lock (m_objLock)
			{
				if (m_intHolds == 0)
					return false;

				m_intHolds--;
				if (m_intHolds > 0 || !m_bPending)
					return false;

				m_bPending = false;
				return true;
			}
		}
	}
}
