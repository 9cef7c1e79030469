// Stand-in for the PropertyBag of the Flobbster.Windows.Forms library, which no package registry
// serves. It holds only what the program uses: a bag of property specs that a property grid shows
// as the properties of one object, whose values the owner supplies and takes through the GetValue
// and SetValue events.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Flobbster.Windows.Forms
{
    /// <summary>
    /// One property of a bag: its name, type and the grid category it is shown in.
    /// </summary>
    public class PropertySpec
    {
        public PropertySpec(string name, Type type)
        {
            Name = name;
            TypeName = type.AssemblyQualifiedName;
            Type = type;
        }

        public string Name { get; set; }

        public Type Type { get; }

        public string TypeName { get; }

        public string Category { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// The property a value is read or written for, and the value.
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; }

        public object Value { get; set; }
    }

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    /// <summary>
    /// An object whose properties are the specs in <see cref="Properties"/>: a property grid that
    /// shows the bag reads each value through GetValue and writes it through SetValue.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        public Collection<PropertySpec> Properties { get; } = new Collection<PropertySpec>();

        public event PropertySpecEventHandler GetValue;

        public event PropertySpecEventHandler SetValue;

        protected internal virtual void OnGetValue(PropertySpecEventArgs e)
        {
            GetValue?.Invoke(this, e);
        }

        protected internal virtual void OnSetValue(PropertySpecEventArgs e)
        {
            SetValue?.Invoke(this, e);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(Properties.Select(p => (PropertyDescriptor)new PropertySpecDescriptor(p, this)).ToArray());
        }

        public PropertyDescriptorCollection GetProperties() => GetProperties(null);

        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        public string GetClassName() => TypeDescriptor.GetClassName(this, true);

        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);

        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        public PropertyDescriptor GetDefaultProperty() => Properties.Count > 0 ? GetProperties()[0] : null;

        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);

        public object GetPropertyOwner(PropertyDescriptor pd) => this;

        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertySpec _spec;
            private readonly PropertyBag _bag;

            public PropertySpecDescriptor(PropertySpec spec, PropertyBag bag)
                : base(spec.Name, spec.Category == null ? null : new Attribute[] { new CategoryAttribute(spec.Category) })
            {
                _spec = spec;
                _bag = bag;
            }

            public override Type ComponentType => _bag.GetType();

            public override bool IsReadOnly => false;

            public override Type PropertyType => _spec.Type;

            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component)
            {
                var e = new PropertySpecEventArgs(_spec, null);
                _bag.OnGetValue(e);
                return e.Value;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                _bag.OnSetValue(new PropertySpecEventArgs(_spec, value));
            }

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
