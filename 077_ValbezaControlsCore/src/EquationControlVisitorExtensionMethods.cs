/*
 * Declares a callback that takes a property name and its new value.
 */
namespace Valbeza.Controls.Core
{
    public delegate void ActionByPropertyNameAndValue(string propertyName, object newValue);
}
