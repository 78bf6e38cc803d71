namespace BatchFileRename.Engine.Events
{
    /// <summary>
    /// Event handler for a change made to the rule set.
    /// </summary>
    /// <param name="sender">the FileSet which raised the event.</param>
    /// <param name="e">rule details.</param>
    public delegate void RuleSetChangedEventHandler(object sender, RuleSetChangedEventArgs e);
}
