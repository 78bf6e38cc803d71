namespace GalroRo.BatchFileRename.WinGUI
{
	/// <summary>
	/// How the files to rename are marked in the file list
	/// </summary>
	public enum FileMarkMode
	{
		/// <summary>The user ticks the files</summary>
		Manual,
		/// <summary>The files whose name would change are marked</summary>
		Changed,
		/// <summary>The files selected in the list are marked</summary>
		Selected
	}
}
