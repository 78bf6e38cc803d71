/*
 * Stores property values in a hashtable keyed by property name, and the string indexer and the
 * PropertyBag get and set hooks share that table. A value put in through the indexer is what the
 * bag later reads, and values written through the bag can be read back through the indexer.
 */
using System.Collections;

namespace GalroRo.Interior.Forms.Windows
{
    public class PropertyTable : PropertyBag
    {
        private Hashtable propValues;

        public PropertyTable()
            : base()
        {
            propValues = new Hashtable();
        }

        public object this[string key]
        {
            get
            {
                return propValues[key];
            }

            set
            {
                propValues[key] = value;
            }

        }

        protected override void OnGetValue(PropertySpecEventArgs e)
        {
            // A name with no stored value yields null because Hashtable returns null for missing
            // keys; e.NewValue is filled in before the base call runs.
            e.NewValue = propValues[e.Property.Name];
            base.OnGetValue(e);
        }

        protected override void OnSetValue(PropertySpecEventArgs e)
        {
            propValues[e.Property.Name] = e.NewValue;
            base.OnSetValue(e);
        }
    }
}
