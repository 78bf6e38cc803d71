using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace GalroRo.Interior.Forms.CommandStructure
{
    /// <summary>
    /// Represents the collection of target entries.
    /// </summary>
    public class TargetCollection
    {
        /// <summary>
        /// Event which is fired whenever the collection changes.
        /// </summary>
        public event EventHandler TargetChanged;

        /// <summary>
        /// Event which is fired when the target's status changes.  This should be fired whenever a target with this 
        /// collection's parent broker changes status in order to make the ui reflect the current status.
        /// </summary>
        public event EventHandler TargetStatusChanged;

        /// <summary>
        /// Entries are kept in order so that a child control comes before its parents; command
        /// lookup scans from the front, so the innermost control's target wins.
        /// </summary>
        private CommandBroker _cbParent = null;
        private readonly List<_Entry> _lstTargets = new List<_Entry>();
        private bool _bHoldUpdates = false;
        private int _intChangeCount = 0;

        /// <summary>
        /// Constructs a target collection object.
        /// </summary>
        internal TargetCollection(CommandBroker cbParent) { _cbParent = cbParent; }

        /// <summary>
        /// Gets the parent broker.
        /// </summary>
        internal CommandBroker Broker { get { return _cbParent; } }

        /// <summary>
        /// Gets or sets a value indicating if the TargetCollection should hold any TargetChanged
        /// event notifications.
        /// </summary>
        public Boolean HoldUpdates
        {
            get { return _bHoldUpdates; }
            // Turning holds off fires one TargetChanged only if any change was held back.
            set
            {
                if (_bHoldUpdates != value)
                {
                    _bHoldUpdates = value;
                    if (!_bHoldUpdates)
                    {
                        if (_intChangeCount > 0) FireChangeEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a control as an ascociated tag, without a command target.
        /// </summary>
        public void AddMarker(System.Windows.Forms.Control cntrParent)
        {
            // A marker records a control's place in the order with no target; it never handles
            // commands.
            if (!Contains(cntrParent)) _lstTargets.Insert(FindLocation(cntrParent), new _Entry(cntrParent));
        }
        /// <summary>
        ///     Adds the specified target to the collection. If the target's Control exists in the collection,
        ///     the previous target is replaced.  Otherwise, a new target is added to the control.
        /// </summary>
        /// <param name="ceAdd">The Command Target object to add.</param>
        public void AddTarget(Target ceAdd)
        {
            // A control has at most one entry; adding again replaces it in place without moving
            // it.
            int intPos = IndexOf(ceAdd.Control);
            //Find the existing location of the control. Also checks if the object already exists.
            if (intPos > -1) _lstTargets[intPos] = new _Entry(ceAdd.Control, ceAdd); //Replace the existing target and control association.
            //If the control was not found, insert it in its proper position based off its parent.
            else _lstTargets.Insert(FindLocation(ceAdd.Control), new _Entry(ceAdd.Control, ceAdd));
            //Add the target.
            ceAdd.SetParent(this);
            FireChangeEvent();
        }
        /// <summary>
        ///     Removes the ascociated target for a specified control from the collection, if it exists.
        /// </summary>
        public void Remove(System.Windows.Forms.Control cntrAscociated)
        {
            int intPos = IndexOf(cntrAscociated); //Find the existing location of the control.
            if (intPos > -1) { _lstTargets.RemoveAt(intPos); FireChangeEvent(); } //If the control exists, remove it.
        }
        /// <summary>
        /// Replaces all the children of the specified parent control with the target specified (the ceAdd.Control object).
        /// </summary>
        /// <param name="cntrParent">The ascociated parent control whose children should be removed.</param>
        /// <param name="ceAdd">The target whose ascociated control will be a child of the cntrParent object.</param>
        public void ReplaceChildren(System.Windows.Forms.Control cntrParent, Target ceAdd)
        {
            //Removes the child controls
            int intParentPos = IndexOf(cntrParent) - 1;
            // Entries before the parent are searched for its children, relying on children sitting
            // ahead of parents; those whose control descends from the parent are
            // removed, and nothing is removed when the parent is first or absent.
            for (int i = intParentPos; i > -1; i--) if (IsChildOf(cntrParent, _lstTargets[i].Ascociated)) _lstTargets.RemoveAt(i);

            _lstTargets.Insert(FindLocation(ceAdd.Control), new _Entry(ceAdd.Control, ceAdd));
            ceAdd.SetParent(this);
            FireChangeEvent();
        }

        /// <summary>
        /// Removes the children of the specified parent control from the collection.
        /// </summary>
        /// <param name="cntrParent">The ascociated parent control whose children should be removed.</param>
        public void RemoveChildren(System.Windows.Forms.Control cntrParent)
        {
            int intParentPos = IndexOf(cntrParent) - 1;
            if (intParentPos > -1) { for (int i = intParentPos; i > -1; i--) if (IsChildOf(cntrParent, _lstTargets[i].Ascociated)) _lstTargets.RemoveAt(i); FireChangeEvent(); }
        }
        /// <summary>
        /// Removes all the targets with the ascociated control types from the collection.
        /// </summary>
        /// <param name="typTarget">The type of control, specifically one derived from Control, to remove.</param>
        public void RemoveType(Type typTarget)
        {
            // Removes entries whose control is the given type or derives from it.
            int i = 0;
            while (i < _lstTargets.Count)
            {
                _Entry cetRemove = _lstTargets[i];
                if (typTarget.IsAssignableFrom(cetRemove.Ascociated.GetType())) _lstTargets.RemoveAt(i);
                else i++;
            }
        }
        /// <summary>
        /// Attempts to find a Target's execute method which resolves the specified command.
        /// </summary>
        /// <param name="typCommand">The command to resolve.</param>
        /// <returns>Returns the specific Target.CommandEntry method which handles the command, or <code>null</code>.</returns>
        internal Target.TargetEntry FindCommandTarget(Type typCommand)
        {
            // The first entry in order that handles the command is returned, so nested controls
            // take priority over containers.
            Target.TargetEntry cteTest = null;
            int i = 0;
            while (i < _lstTargets.Count)
            {
                cteTest = _lstTargets[i].HandlesCommand(typCommand);
                if (cteTest != null) return cteTest;
                i++;
            }
            return null;
        }
        /// <summary>
        /// Notifies the targets that their status should be updated throughout the UI.
        /// </summary>
        public void NotifyTargetStatusChanged()
        {
            if (TargetStatusChanged != null) TargetStatusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Displays all the targets in the collection as a formatted string, used in debugging.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stbRet = new StringBuilder();
            int i = 0;
            stbRet.AppendLine("Targets");
            while (i < _lstTargets.Count)
            {
                var entCurr = _lstTargets[i];
                stbRet.Append("\t");
                stbRet.Append(i);
                stbRet.Append(": ");
                stbRet.Append(entCurr.Ascociated.ToString());
                if (entCurr.Target != null)
                {
                    stbRet.Append(" > ");
                    stbRet.AppendLine(entCurr.Target.ToString());
                }
                else stbRet.AppendLine(" > #-Marker-#");
                i++;
            }
            return stbRet.ToString();
        }

        /// <summary>
        /// If not held, fires the target changed event.
        /// </summary>
        private void FireChangeEvent()
        {
            // While held, changes are only counted; the event fires later when holds are lifted.
            if (_bHoldUpdates) _intChangeCount++;
            else
            {
                if (TargetChanged != null) TargetChanged(this, EventArgs.Empty);
                _intChangeCount = 0;
            }
        }
        /// <summary>
        /// Finds the position of the control in the collection.
        /// </summary>
        private int IndexOf(System.Windows.Forms.Control cntrAscociated)
        {
            int i = 0;
            while (i < _lstTargets.Count)
            {
                if (Object.Equals(_lstTargets[i].Ascociated, cntrAscociated)) return i;
                i++;
            }
            return -1;
        }
        /// <summary>
        /// Finds the position of the control specified, relative to the other targets. This method inserts controls closer to their parent 
        /// controls, e.g., children should always be before their parent controls. If a suitable position cannot
        /// be found, then the current count, e.g., the end, is returned.
        /// </summary>
        private int FindLocation(System.Windows.Forms.Control cntrAscociated)
        {
            // Returns the index of the first entry whose control is an ancestor of the new
            // control, so the new one is inserted just before it; with no such entry it goes at
            // the end.
            int i = 0;
            while (i < _lstTargets.Count)
            {
                if (IsChildOf(_lstTargets[i].Ascociated, cntrAscociated)) return i;
                i++;
            }
            return i;
        }

        /// <summary>
        /// True when cntrParent is anywhere in cntrAscociated's parent chain, not only its direct
        /// parent.
        /// </summary>
        private bool IsChildOf(System.Windows.Forms.Control cntrParent, System.Windows.Forms.Control cntrAscociated)
        {
            System.Windows.Forms.Control cntrTest = cntrAscociated;
            while (cntrTest != null)
            {
                if (cntrTest.Parent == cntrParent) return true;
                else cntrTest = cntrTest.Parent;
            }
            return false;
        }
        /// <summary>
        /// Checks if the specified control exists in the collection.
        /// </summary>
        private bool Contains(System.Windows.Forms.Control cntrAscociated) { return IndexOf(cntrAscociated) != -1; }

        /// <summary>
        /// An entry in the command entry collection.
        /// </summary>
        private struct _Entry
        {
            /// <summary>
            /// Gets or sets the ascociated control instance for the command target.
            /// </summary>
            public System.Windows.Forms.Control Ascociated;
            /// <summary>
            /// Gets or sets the target for the command. If the value of this variable is null, then the entry
            /// is used as a marker, rather than a command target.
            /// </summary>
            public Target Target;

            public _Entry(System.Windows.Forms.Control cntrAscociated) { Ascociated = cntrAscociated; Target = null; }

            public _Entry(System.Windows.Forms.Control cntrAscociated, Target ieTarget) { Ascociated = cntrAscociated; Target = ieTarget; }

            /// <summary>
            /// Returns the command target entry (Target.TargetEntry) which handles the type of command, if the
            /// Target object is set. If the Target object is <code>null</code>, <code>null</code> is returned.
            /// </summary>
            public GalroRo.Interior.Forms.CommandStructure.Target.TargetEntry HandlesCommand(System.Type typCommand)
            {
                if (Target != null) return Target.HandlesCommand(typCommand); else return null;
            }
            /// <summary>
            /// Compares the associated control with obj itself, not with another entry's control.
            /// </summary>
            public override bool Equals(object obj) { return Equals(Ascociated, obj); }
            public override int GetHashCode() { return Ascociated.GetHashCode(); }
        }
    }
}
