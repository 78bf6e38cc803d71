using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalroRo.Interior.Forms.Windows
{
    /// <summary>
    /// Describes one property a PropertyBag shows.
    /// </summary>
    public class PropertySpec
    {
        public PropertySpec(string strName, Type typValue)
        {
            Name = strName;
            Type = typValue;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
    }

    /// <summary>
    /// An object whose properties are the PropertySpecs in Properties, as a PropertyGrid sees it.
    /// Values are asked for and handed over through OnGetValue / OnSetValue (NewValue carries the value).
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        private readonly List<PropertySpec> m_lstProperties = new List<PropertySpec>();

        public List<PropertySpec> Properties { get { return m_lstProperties; } }

        public event PropertySpecEventHandler GetValue;
        public event PropertySpecEventHandler SetValue;

        protected virtual void OnGetValue(PropertySpecEventArgs e)
        {
            if (GetValue != null) GetValue(this, e);
        }

        protected virtual void OnSetValue(PropertySpecEventArgs e)
        {
            if (SetValue != null) SetValue(this, e);
        }

        #region ICustomTypeDescriptor Members

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> lstDescriptors = new List<PropertyDescriptor>();
            foreach (PropertySpec psProperty in m_lstProperties) lstDescriptors.Add(new PropertySpecDescriptor(this, psProperty, attributes));
            return new PropertyDescriptorCollection(lstDescriptors.ToArray());
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(new Attribute[0]); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return m_lstProperties.Count > 0 ? GetProperties()[0] : null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion

        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag m_pbOwner;
            private readonly PropertySpec m_psProperty;

            public PropertySpecDescriptor(PropertyBag pbOwner, PropertySpec psProperty, Attribute[] attributes)
                : base(psProperty.Name, attributes)
            {
                m_pbOwner = pbOwner;
                m_psProperty = psProperty;
            }

            public override Type ComponentType { get { return m_pbOwner.GetType(); } }
            public override bool IsReadOnly { get { return false; } }
            public override Type PropertyType { get { return m_psProperty.Type; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(m_psProperty, null, null);
                m_pbOwner.OnGetValue(e);
                return e.NewValue;
            }

            public override void SetValue(object component, object value)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(m_psProperty, GetValue(component), value);
                m_pbOwner.OnSetValue(e);
                OnValueChanged(component, EventArgs.Empty);
            }
        }
    }
}
