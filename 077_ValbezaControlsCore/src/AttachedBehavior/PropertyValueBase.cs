/*
 * Base holding one untyped PropertyValue dependency property. Keepers bind it to a path on a
 * parent element, and finders read it from a keeper.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class PropertyValueBase : DependencyObject
    {
        private static readonly Type _typeOfThis = typeof(PropertyValueBase);

        public static readonly DependencyProperty PropertyValueProperty = DependencyProperty.Register("PropertyValue", typeof(object), _typeOfThis, new PropertyMetadata(null));
        public object PropertyValue
        {
            get
            {
                return this.GetValue(PropertyValueProperty);
            }
            set
            {
                this.SetValue(PropertyValueProperty, value);
            }
        }
    }
}
