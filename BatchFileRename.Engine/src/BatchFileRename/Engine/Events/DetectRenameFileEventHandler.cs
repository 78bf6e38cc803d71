namespace BatchFileRename.Engine.Events
{
    /// <summary>
    /// The method that will handle the DetectRenameFile event raised by an object implementing IDetectRenameFile. 
    /// </summary>
    /// <param name="sender">the FileSet which raised the event.</param>
    /// <param name="e">file being processed.</param>
    public delegate void DetectRenameFileEventHandler(object sender, DetectRenameFileEventArgs e);
}
