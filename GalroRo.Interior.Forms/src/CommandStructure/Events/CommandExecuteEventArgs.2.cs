/*
 * Event data for a command run, passed with the CommandBroker that raised it. It carries the
 * target, whether the command executed, and optionally the command type and parameters, which
 * default to null when omitted.
 */
using System;

namespace GalroRo.Interior.Forms.CommandStructure.Events
{
    public class CommandExecuteEventArgs : EventArgs
    {
        public CommandExecuteEventArgs(
		    Target tgtExecuted, bool bExecuted, Type typeCommand = null, object[] aParameters = null)
	    {
            Target = tgtExecuted;
            Executed = bExecuted;

            CommandType = typeCommand;
            Parameters = aParameters;
	    }

	    public Target Target { get; set; }
        public bool Executed { get; set; }
	    public Type CommandType { get; set; }
	    public object[] Parameters { get; set; }
    }

    public delegate void CommandExecuteEventHandler(CommandBroker sender, CommandExecuteEventArgs e);
}
