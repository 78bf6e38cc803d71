using System;

namespace BatchFileRename.WinGUI.Events
{
	/// <summary>
	/// Raised by a dialog's Help button; the sender is the dialog Form.
	/// </summary>
	public class HelpRequiredEventArgs<T> : EventArgs
	{
		private T m_tHelpKey;

		public HelpRequiredEventArgs(T tHelpKey)
		{
			m_tHelpKey = tHelpKey;
		}

		/// <summary>
		/// The help topic the dialog asks for.
		/// </summary>
		public T HelpKey
		{
			get
			{
				return m_tHelpKey;
			}
		}
	}
}
