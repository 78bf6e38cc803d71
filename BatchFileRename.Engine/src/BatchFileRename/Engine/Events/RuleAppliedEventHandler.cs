namespace BatchFileRename.Engine.Events
{
    /// <summary>
    /// Event handler for the fileset completing rule execution.
    /// </summary>
    /// <param name="sender">the FileSet which raised the event.</param>
    /// <param name="e">file processing details.</param>
    public delegate void RuleAppliedEventHandler(object sender, RuleAppliedEventArgs e);
}
