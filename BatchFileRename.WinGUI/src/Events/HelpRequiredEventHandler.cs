namespace BatchFileRename.WinGUI.Events
{
	/// <summary>
	/// Handler for a dialog asking for help.
	/// </summary>
	/// <param name="sender">the dialog Form which raised the event.</param>
	/// <param name="e">the help topic asked for.</param>
	public delegate void HelpRequiredEventHandler<T>(object sender, HelpRequiredEventArgs<T> e);
}
