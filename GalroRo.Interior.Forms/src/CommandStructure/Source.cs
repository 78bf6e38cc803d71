/*
 * Binds a control to the command type it invokes and to an optional initializer for each new
 * command. Derived classes attach and detach the control's events in Bind and UnBind. A click
 * passes this source to the parent collection's broker. When the control is disposed, the source
 * is unbound and removed from its collection. Enabled writes straight through to the control,
 * which is how SourceCollection.UpdateControls greys out commands no target can run.
 */
using System;
using System.Windows.Forms;

using GalroRo.Interior.Forms.CommandStructure.Interfaces;

namespace GalroRo.Interior.Forms.CommandStructure
{
    /// <summary>
    /// Base of the controls that invoke a command type: a derived class binds the control's event
    /// to ClickHandler.
    /// </summary>
    public abstract class Source<T> : ISource<T> where T : Control
    {
        private readonly SourceCollection _scParent;
        private readonly T _tControl;
        private readonly Type _typCommand;
        private readonly InitializeCommandDelegate _delInitialize;

        protected Source(SourceCollection scParent, T tControl, Type typCommand, InitializeCommandDelegate delInitialize)
        {
            _scParent = scParent;
            _tControl = tControl;
            _typCommand = typCommand;
            _delInitialize = delInitialize;
        }

        public T Control { get { return _tControl; } }
        object ISource.Control { get { return _tControl; } }
        public Type CommandType { get { return _typCommand; } }
        public object[] Params { get; set; }

        public virtual bool Enabled
        {
            get { return _tControl.Enabled; }
            set { _tControl.Enabled = value; }
        }

        public abstract void Bind();
        public abstract void UnBind();

        public void InitializeCommand(ICommand cmdInit)
        {
            // A null delegate leaves the command as the broker created it.
            if (_delInitialize != null) _delInitialize(cmdInit);
        }

        protected void ClickHandler(object sender, EventArgs e) { _scParent.Broker.Execute(this); }

        /// <summary>
        /// SourceCollection.Remove calls UnBind before dropping the source, so the control's
        /// handlers are detached first.
        /// </summary>
        protected void Control_Disposed(object sender, EventArgs e) { _scParent.Remove(this); }
    }
}
