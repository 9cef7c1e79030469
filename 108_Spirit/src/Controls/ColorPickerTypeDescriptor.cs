using System.ComponentModel;
using System.Windows.Controls;

namespace Spirit.Controls
{
    /// <summary>
    /// Supplies a custom type descriptor for the <see cref="ColorPicker"/>.
    /// </summary>
    /// <remarks>
    /// This provides support for environments that can configure objects but
    /// may not be aware of the <see cref="ColorPicker"/> component.
    /// </remarks>
    internal sealed class ColorPickerTypeDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPickerTypeDescriptionProvider"/> class.
        /// </summary>
        public ColorPickerTypeDescriptionProvider()
            : base(_defaultProvider)
        {
        }

        /// <summary>
        /// Gets a custom type descriptor for the specified type and object.
        /// </summary>
        /// <param name="objectType">The type of object for which to retrieve the type descriptor.</param>
        /// <param name="instance">An instance of the type. Can be <b>null</b> if no instance was passed to the <see cref="TypeDescriptor"/> object.</param>
        /// <returns>An <see cref="ICustomTypeDescriptor"/> object that can provide type information about the object.</returns>
        public override ICustomTypeDescriptor GetTypeDescriptor(System.Type objectType, object instance)
        {
            // Wraps the UserControl provider's descriptor, so attributes, events and converters
            // still come from the default. Only the property lists are replaced.
            return new ColorPickerTypeDescriptor(base.GetTypeDescriptor(objectType, instance));
        }

        /// <summary>
        /// Store the default type descriptor provider.
        /// </summary>
        private static readonly TypeDescriptionProvider _defaultProvider = TypeDescriptor.GetProvider(typeof(UserControl));
    }

    /// <summary>
    /// Custom type descriptor that exposes no properties of the <see cref="ColorPicker"/>.
    /// </summary>
    internal sealed class ColorPickerTypeDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPickerTypeDescriptor"/> class.
        /// </summary>
        /// <param name="parent">The custom type descriptor's parent.</param>
        public ColorPickerTypeDescriptor(ICustomTypeDescriptor parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets a collection of property descriptors for the object represented by this type descriptor.
        /// </summary>
        /// <returns>A <see cref="PropertyDescriptorCollection"/> containing the property descriptions for the object represented by this object.</returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            // An empty collection hides every ColorPicker property from tools that enumerate
            // properties through TypeDescriptor, such as property grids.
            return PropertyDescriptorCollection.Empty;
        }

        /// <summary>
        /// Gets a collection of property descriptors for the object represented by this type descriptor using the specified array of attributes as a filter.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="System.Attribute"/> to use as a filter.</param>
        /// <returns>A <see cref="PropertyDescriptorCollection"/> containing the property descriptions for the object represented by this object.</returns>
        public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            // The attribute filter is ignored. The result is empty whatever attributes are passed,
            // matching the unfiltered overload.
            return PropertyDescriptorCollection.Empty;
        }
    }
}
