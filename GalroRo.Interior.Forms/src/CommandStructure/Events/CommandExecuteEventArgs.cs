using System;

namespace GalroRo.Interior.Forms.CommandStructure.Events
{
    /// <summary>
    /// This class provides the arguments for a command execution.
    /// </summary>
    public class CommandExecuteEventArgs
    {
        /// <summary>
        /// Command associated with the event.
        /// </summary>
        private readonly Interfaces.ICommand _icCommand;
        /// <summary>
        /// Parameters associated with the event
        /// </summary>
        private readonly Object[] _aobjParams;

        /// <summary>
        /// Constructs an object with a Command and no Parameters.
        /// </summary>
        internal CommandExecuteEventArgs(Interfaces.ICommand icCommand) : this(icCommand, null) { }

        /// <summary>
        /// Constructs an object with a Command and Parameters
        /// </summary>
        internal CommandExecuteEventArgs(Interfaces.ICommand icCommand, Object[] aobjParams)
        {
            _icCommand = icCommand;
            _aobjParams = aobjParams;
        }

        /// <summary>
        /// The command associated with the event
        /// </summary>
        public Interfaces.ICommand Command { get { return _icCommand; } }
        /// <summary>
        /// The parameters associated with the event.
        /// </summary>
        public Object[] Parameters { get { return _aobjParams; } }
    }

    /// <summary>
    /// The sender is typed as the CommandBroker that raised the event.
    /// </summary>
    public delegate void CommandExecuteEventHandler(CommandBroker sender, CommandExecuteEventArgs e);
}
