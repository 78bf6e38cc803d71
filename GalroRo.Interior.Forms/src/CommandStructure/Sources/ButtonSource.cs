/*
 * Connects a Button to a command type through the Source base. Enabled reads and writes the
 * button's own Enabled state, and Bind hooks the button's Click and Disposed events to the base
 * handlers.
 */
using System;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.CommandStructure.Sources
{
    internal class ButtonSource : Source<Button>
    {
        public ButtonSource(SourceCollection scParent, Button btnControl, Type typCommand, InitializeCommandDelegate delInitialize) :
            base(scParent, btnControl, typCommand, delInitialize){ }

        public override bool Enabled
        {
            get { return Control.Enabled; }
            set { Control.Enabled = value; }
        }

        #region Interface Members

        /// <summary>
        /// Bind and UnBind must be paired, because a second Bind adds the handlers again and each
        /// click would then invoke ClickHandler twice.
        /// </summary>
        public override void Bind()
        {
            Control.Click += ClickHandler;
            Control.Disposed += Control_Disposed;
        }

        public override void UnBind()
        {
            Control.Click -= ClickHandler;
            Control.Disposed -= Control_Disposed;
        }

        #endregion //CommandSource Members
    }
}
