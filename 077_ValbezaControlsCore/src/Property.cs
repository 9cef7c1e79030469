using System;
using System.ComponentModel;
using System.Reflection;

namespace Valbeza.Controls.Core
{ 
	/// <summary>
	/// Encapsulates a .NET property providing a unified interface
	/// for manipulating the property.
	/// </summary>
	public class Property
	{		
		/// <summary>
		/// Creates a new Property.
		/// </summary>
		/// <param name="o">The source object for the property.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="converter">Types the value to a specific format.</param>
		protected internal Property(object o, string propertyName, TypeConverter converter)
		{
			component = o;
			_propertyName = propertyName;

			// With a null component, Descriptor and Converter stay null, and any later value
			// access throws.
			if(component != null) {
				// Cache the PropertyDescriptor to speed access.					
				Descriptor = TypeDescriptor.GetProperties(component)[_propertyName];

				Converter = converter;
			}
		}

		/// <summary>
		/// Creates a new Property.
		/// </summary>
		/// <param name="o">The source object for the property.</param>
		/// <param name="propertyName">The name of the property.</param>
		protected internal Property(object o, string propertyName)
		{
			component = o;
			_propertyName = propertyName;

			if(component != null) {
				// Cache the PropertyDescriptor to speed access.					
				Descriptor = TypeDescriptor.GetProperties(component)[_propertyName];

				// propertyName must name a property of the component. Otherwise Descriptor is null
				// and this line throws.
				Converter = Descriptor.Converter;
			}
		}

		/// <summary>
		/// Gets or sets the underlying PropertyDescriptor.
		/// </summary>
		protected internal PropertyDescriptor Descriptor { get; set; }

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		protected internal object PropertyValue
		{
			get { return Descriptor.GetValue(component); }
			set 
			{
				var descriptor = Descriptor;
				// Read-only properties throw here rather than letting the descriptor decide.
				if(descriptor.IsReadOnly)
					throw new System.Data.ReadOnlyException(string.Format("Property \"{0}\" is read only.", _propertyName));

				descriptor.SetValue(component, value); 
			}
		}

		/// <summary>
		/// Gets or sets the TypeConverter this Property uses.
		/// </summary>
		protected internal System.ComponentModel.TypeConverter Converter { get; set; }

		/// <summary>
		/// Gets or sets the string value of the Property using the 
		/// invariant culture TypeConverter.
		/// </summary>
		protected internal string StringPropertyValue
		{
			get { return Converter.ConvertToInvariantString(PropertyValue); }
			set { 
				// A value type cannot hold null, so a null string resets the property instead of
				// converting.
				if(value == null && Descriptor.PropertyType.IsValueType) {
					ResetValue();
					return;
				}

				PropertyValue = Converter.ConvertFromInvariantString(value); 
			}
		}

		protected internal bool AttemptToGetDefaultValue(out object defVal)
		{
			defVal = null;

			// Only DefaultValueAttribute is consulted, not dependency-property metadata.
			var defAttr = (DefaultValueAttribute)Descriptor.Attributes[typeof(DefaultValueAttribute)];
			if(defAttr != null) {
				defVal = defAttr.Value;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries in order: the dependency-property default, then the descriptor's own reset, then a
		/// new instance from a parameterless constructor. If none applies, the value is left as it
		/// was.
		/// </summary>
		protected void ResetValue()
		{
			if(DontResetValue)
				return;

			if(UseDependencyPropertyDefaultValue) {
				// Returns null when the property is not backed by a dependency property.
				var pd = DependencyPropertyDescriptor.FromProperty(Descriptor);
				if(pd != null)
					PropertyValue = pd.Metadata.DefaultValue;
				else
					DebugTools.DevAssert(false, "Can't retrieve default DependencyProperty value for a non Dependency Property" +
											Environment.NewLine + "Object type: " + component.GetType() +
											", Property name: " + Descriptor.Name);
				// Returns even when the lookup failed, so a flagged non-dependency property is
				// never reset by the later steps.
				return;
			}

			if(Descriptor.CanResetValue(component)) {
				Descriptor.ResetValue(component);
				return;
			}

			// Reflection reports no implicit struct constructor, so value types without a declared
			// parameterless constructor stay unchanged.
			if(Descriptor.PropertyType.GetConstructor(Type.EmptyTypes) != null) {
				var defVal = Activator.CreateInstance(Descriptor.PropertyType);
				PropertyValue = defVal;
			}
		}

		public bool UseDependencyPropertyDefaultValue { get; set; }
		public bool DontResetValue { get; set; }

		protected internal object component;
		protected internal string _propertyName;
	}
}
