/*
 * Reads and writes properties by name as untyped objects, with property-change notification.
 */
#region Using directives

using System.ComponentModel;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IPropertyAggregate : INotifyPropertyChanged
    {
        object GetValueByName(string propertyName);

        void SetValueByName(string propertyName, object value);
    }
}
