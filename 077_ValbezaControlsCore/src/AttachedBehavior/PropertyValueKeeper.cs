/*
 * Binds its PropertyValue one way to PropertyPath on a given object, so finders can read the
 * current value; the path can be set only once.
 */
using System.Windows;
using System.Windows.Data;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class PropertyValueKeeper : PropertyValueBase, IOneTimePropertyOwner
    {
        private string _propertyPath;
        public string PropertyPath
        {
            get { return _propertyPath; }
            set
            {
                this.OneTimeSetExt(ref _propertyPath, value, "PropertyPath");
            }
        }

        public void SetBinding(DependencyObject sourceObj)
        {
            BindingOperations.SetBinding(this, PropertyValueBase.PropertyValueProperty, new Binding(PropertyPath) { Source = sourceObj, Mode = BindingMode.OneWay });
        }

        public void RemoveBinding(DependencyObject sourceObj)
        {
            // The argument is ignored; whatever binding is on PropertyValue is cleared.
            BindingOperations.ClearBinding(this, PropertyValueBase.PropertyValueProperty);
        }
    }
}
