using System.Collections.Generic;

using GalroRo.Interior.Forms.CommandStructure.Interfaces;

namespace GalroRo.Interior.Forms.CommandStructure
{
    /// <summary>
    /// The undo stack: commands that ran successfully, the latest on top.
    /// </summary>
    public class CommandList : Stack<ICommandUndo>
    {
        private CommandBroker _cbParent = null;

        internal CommandList(CommandBroker cbParent) { _cbParent = cbParent; }
    }
}
