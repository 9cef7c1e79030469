/*
 * Stores an attribute name alongside an object's property, which the base class handles,
 * optionally passing that base class a type converter.
 */
using System.ComponentModel;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
	public class PropertyToAttribute : Property
	{
		/// <summary>
		/// Set once in either constructor; readable by subclasses and code in the same assembly.
		/// </summary>
		protected internal readonly string attributeName;

		public PropertyToAttribute(object o, string propertyName,
			string attributeName) : base(o, propertyName)
		{
			this.attributeName = attributeName;
		}
		public PropertyToAttribute(object o, string propertyName,
			string attributeName, TypeConverter typeConverter)
				: base(o, propertyName, typeConverter)
		{
			this.attributeName = attributeName;
		}
	}
}
