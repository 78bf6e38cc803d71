using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GalroRo.Interior.Forms.Controls
{
    // The designerserializationvisibility attribute allows the 
    // contained control to be edited in the Visual Studio designer.
    // The designer will generate code for the contained control.

    [ToolStripItemDesignerAvailability((ToolStripItemDesignerAvailability.All))]
    public class LoadingCircleToolStripMenuItem : ToolStripControlHost
    {
        // Call the base constructor passing in a LoadingCircle instance.
        public LoadingCircleToolStripMenuItem()
            : base(new LoadingCircle())
        {

        }

        // Expose the contained loading circle as a property.
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public LoadingCircle LoadingCircleControl
        {
            get
            {
                // This is the LoadingCircle passed to the base constructor. The cast yields null
                // only if the hosted control is of another type.
                return Control as LoadingCircle;
            }
        }

        /// <summary>
        /// The item asks the hosted circle for its size, so the strip lays the item out to fit the
        /// circle.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return LoadingCircleControl.GetPreferredSize(constrainingSize);
        }

        // Subscribe and unsubscribe events. 
        // You can add handlers to events in the protected
        // OnSubscribeControlEvents method.
        protected override void OnSubscribeControlEvents(Control control)
        {
            // Call the base so the base events are connected.
            base.OnSubscribeControlEvents(control);
        }
        /// <summary>
        /// Both overrides only call the base. Any handler added in the subscribe override must be
        /// removed here.
        /// </summary>
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            // Call the base method so the basic events are unsubscribed.
            base.OnUnsubscribeControlEvents(control);
        }
    }
}
