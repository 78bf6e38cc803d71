using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GalroRo.Interior.Forms.CommandStructure.Interfaces;

namespace GalroRo.Interior.Forms.CommandStructure
{
    /// <summary>
    /// A control that commands act on, with the command types it handles.
    /// </summary>
    public class Target
    {
        private readonly Control _cntrControl;
        private readonly List<Type> _lstCommands;
        private TargetCollection _tcParent = null;

        /// <summary>
        /// Constructs a target for the control handling the command types given.
        /// </summary>
        public Target(Control cntrControl, params Type[] atypCommands)
        {
            _cntrControl = cntrControl;
            _lstCommands = new List<Type>(atypCommands);
        }

        /// <summary>
        /// Gets the control the commands act on.
        /// </summary>
        public Control Control { get { return _cntrControl; } }

        internal void SetParent(TargetCollection tcParent) { _tcParent = tcParent; }

        /// <summary>
        /// Returns the entry that runs the command on this target, or null when the target does not
        /// handle the type or the command's static CanExecute refuses it.
        /// </summary>
        internal TargetEntry HandlesCommand(Type typCommand)
        {
            if (!_lstCommands.Contains(typCommand)) return null;

            CommandCache.CacheEntry ceCommand = _tcParent.Broker.Commands.Add(typCommand);
            return ceCommand.CanExecute(this) ? new TargetEntry(this, ceCommand) : null;
        }

        public override string ToString() { return _cntrControl.Name; }

        /// <summary>
        /// A command type resolved on a target.
        /// </summary>
        public class TargetEntry
        {
            private readonly Target _tgtTarget;
            private readonly CommandCache.CacheEntry _ceCommand;

            internal TargetEntry(Target tgtTarget, CommandCache.CacheEntry ceCommand)
            {
                _tgtTarget = tgtTarget;
                _ceCommand = ceCommand;
            }

            public Target Target { get { return _tgtTarget; } }

            /// <summary>
            /// Creates a new instance of the command.
            /// </summary>
            public ICommand PrepareCommand() { return _ceCommand.CreateCommand(); }
        }
    }
}
