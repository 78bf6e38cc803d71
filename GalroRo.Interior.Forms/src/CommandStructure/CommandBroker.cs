/*
 * Runs commands against the target registered for their type and records the undoable ones. The
 * broker owns the source, target, command-cache and undo collections, and hands each one a
 * reference back to itself. The public type and instance paths and the internal source path all do
 * the same steps. Each looks up a target entry by command type and raises CommandExecuting. It
 * then executes the command against that entry's target, pushes the command onto UndoStack when
 * Execute returns true, and raises CommandExecuted. When no target entry is found, no command runs
 * and no event fires.
 */
using System;

using GalroRo.Interior.Forms.CommandStructure.Events;
using GalroRo.Interior.Forms.CommandStructure.Interfaces;

namespace GalroRo.Interior.Forms.CommandStructure
{
	public class CommandBroker
	{
		private readonly SourceCollection _scSources = null;
		private readonly TargetCollection _tcTargets = null;
		private readonly CommandCache _ccCommands = null;
		private readonly CommandList _clUndoStack = null;

		//	class constructor
			//
		public CommandBroker() 
		{
			// Each collection gets this broker so it can call back into it; the readonly fields
			// are assigned only here.
			_scSources = new SourceCollection(this);
			_tcTargets = new TargetCollection(this);
			_ccCommands = new CommandCache(this);
			_clUndoStack = new CommandList(this);
		}


		//	class methods
			//
		public SourceCollection Sources 
		{
			get { return _scSources; }
		}

		public TargetCollection Targets 
		{
			get { return _tcTargets; }
		}

		public CommandList UndoStack 
		{
			get { return _clUndoStack; }
		}

		internal CommandCache Commands 
		{
			get { return _ccCommands; }
		}

		public void UpdateControls()
		{
			_scSources.UpdateControls(_tcTargets);
		}

			//	invoke type-mode execute
		public ICommand Execute(Type typCommand)
		{
			return Execute(typCommand, null);
		}

			//	invoke type-mode execute
		public ICommand Execute(Type typCommand, object[] aobjParams)
		{
			// Stays null only when no target handles typCommand; a prepared command is returned
			// even when its Execute returns false.
			ICommand cmdExec = null;

			Target.TargetEntry teExec = _tcTargets.FindCommandTarget(typCommand);
			if (teExec != null)
			{
				cmdExec = teExec.PrepareCommand();

				OnCommandExecuting(cmdExec, aobjParams);
				if (cmdExec.Execute(teExec.Target, aobjParams))
					ProcessUndoCommand(cmdExec);
				OnCommandExecuted(cmdExec, null);
			}

			return cmdExec;
		}

			//	invoke instance-mode execute
		public bool Execute(ICommand cmdExec)
		{
			return Execute(cmdExec, null);
		}

			//	invoke instance-mode execute
		public bool Execute(ICommand cmdExec, object[] aobjParams)
		{
			bool bSuccess = false;

			// The lookup uses the runtime type of the given instance, and that same instance runs,
			// so PrepareCommand is not called on this path.
			Target.TargetEntry teExec = _tcTargets.FindCommandTarget(cmdExec.GetType());
			if (teExec != null)
			{
				OnCommandExecuting(cmdExec, aobjParams);
				if (cmdExec.Execute(teExec.Target, aobjParams))
				{
					ProcessUndoCommand(cmdExec);
					// True only when a target was found and the command's Execute reported
					// success.
					bSuccess = true;
				}
				OnCommandExecuted(cmdExec, null);
			}

			return bSuccess;
		}


		//	class events
			//
		private event CommandExecuteEventHandler _evtCommandExecuting;
		protected internal virtual void OnCommandExecuting(ICommand icCommand, object[] aobjParams)
		{
			if (_evtCommandExecuting != null)
				_evtCommandExecuting(this, new CommandExecuteEventArgs(icCommand, aobjParams));
		}
		public event CommandExecuteEventHandler CommandExecuting 
		{
			add { _evtCommandExecuting += value; }
			remove { _evtCommandExecuting -= value; }
		}


		private event CommandExecuteEventHandler _evtCommandExecuted;
		protected internal virtual void OnCommandExecuted(ICommand icCommand, object[] aobjParams)
		{
			if (_evtCommandExecuted != null)
				_evtCommandExecuted(this, new CommandExecuteEventArgs(icCommand, aobjParams));
		}
		public event CommandExecuteEventHandler CommandExecuted 
		{
			add { _evtCommandExecuted += value; }
			remove { _evtCommandExecuted -= value; }
		}


		//	internal methods
			//
		internal ICommand Execute(ISource srcCaller)
		{
			ICommand cmdExec = null;

			Target.TargetEntry teExec = _tcTargets.FindCommandTarget(srcCaller.CommandType);
			if (teExec != null)
			{
				cmdExec = teExec.PrepareCommand();
				// The source fills in the freshly prepared command before it runs, and
				// srcCaller.Params supplies the execution parameters.
				srcCaller.InitializeCommand(cmdExec);

				OnCommandExecuting(cmdExec, null);
				if (cmdExec.Execute(teExec.Target, srcCaller.Params))
					ProcessUndoCommand(cmdExec);
				OnCommandExecuted(cmdExec, null);
			}

			return cmdExec;
		}


		//	private methods
			//
		private void ProcessUndoCommand(ICommand cmdExec) 
		{
			// A successful command that does not implement ICommandUndo leaves the undo stack
			// unchanged.
			ICommandUndo cmdUndoCaller = cmdExec as ICommandUndo;
			if (cmdUndoCaller != null)
				_clUndoStack.Push(cmdUndoCaller);
		}
	}
}
