using System.ComponentModel;

namespace GalroRo.Interior.Forms.Windows
{
    /// <summary>
    /// Provides information for one of the events related to <see cref="PropertySpec"/>.
    /// </summary>
    public class PropertySpecEventArgs : CancelEventArgs
    {
	    /// <summary>
	    /// Inherits from CancelEventArgs, so a handler can set Cancel. Both values have setters, so
	    /// a handler can also replace NewValue before it is applied.
	    /// </summary>
	    public PropertySpecEventArgs(PropertySpec ps, object oldValue, object newValue)
	    {
		    Property = ps;
		    OldValue = oldValue;
		    NewValue = newValue;
	    }

	    object oldValue;
	    object newValue;

	    public PropertySpec Property { get; set; }

	    public object NewValue
	    {
		    get { return this.newValue; }
		    set { this.newValue = value; }
	    }

	    public object OldValue
	    {
		    get { return this.oldValue; }
		    set { this.oldValue = value; }
	    }
    }

    /// <summary>
    /// Represents a method that will handle one of the events related to <see cref="PropertySpec"/>.
    /// </summary>
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
