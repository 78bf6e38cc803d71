using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GalroRo.Interior.Forms.CommandStructure.Interfaces;
using GalroRo.Interior.Forms.CommandStructure.Sources;

namespace GalroRo.Interior.Forms.CommandStructure
{
    /// <summary>
    /// The controls that invoke commands through the broker.
    /// </summary>
    public class SourceCollection
    {
        private readonly CommandBroker _cbParent;
        private readonly List<ISource> _lstSources = new List<ISource>();

        internal SourceCollection(CommandBroker cbParent) { _cbParent = cbParent; }

        internal CommandBroker Broker { get { return _cbParent; } }

        /// <summary>
        /// Makes the button run the command type when clicked; delInitialize, if given, prepares
        /// each command before it runs.
        /// </summary>
        public void Add(Button btnControl, Type typCommand, InitializeCommandDelegate delInitialize)
        {
            ISource srcAdd = new ButtonSource(this, btnControl, typCommand, delInitialize);
            _lstSources.Add(srcAdd);
            srcAdd.Bind();
        }

        /// <summary>
        /// Unbinds the source and drops it, e.g. when its control is disposed.
        /// </summary>
        internal void Remove(ISource srcRemove)
        {
            srcRemove.UnBind();
            _lstSources.Remove(srcRemove);
        }

        /// <summary>
        /// Enables each source whose command some target can execute now, and disables the rest.
        /// </summary>
        internal void UpdateControls(TargetCollection tcTargets)
        {
            foreach (ISource srcUpdate in _lstSources)
                srcUpdate.Enabled = tcTargets.FindCommandTarget(srcUpdate.CommandType) != null;
        }
    }
}
