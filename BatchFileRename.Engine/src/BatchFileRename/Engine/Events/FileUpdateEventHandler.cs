namespace BatchFileRename.Engine.Events
{
    /// <summary>
    /// Event handler for renames being performed.
    /// </summary>
    /// <param name="sender">the FileSet which raised the event.</param>
    /// <param name="e">file details being altered.</param>
    public delegate void FileUpdateEventHandler(object sender, FileUpdateEventArgs e);
}
