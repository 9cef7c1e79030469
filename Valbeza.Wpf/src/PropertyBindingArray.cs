using System.Windows;
using System.Windows.Data;

namespace Valbeza.Wpf
{
    /// <summary>
    /// A binding to set on a property of whatever object it is later applied to.
    /// </summary>
    public class PropertyBinding
    {
        public DependencyProperty TargetProperty { get; set; }
        public BindingBase Binding { get; set; }
    }

    /// <summary>
    /// A set of property bindings applied to, and cleared from, one target object at a time.
    /// </summary>
    public class PropertyBindingArray
    {
        private readonly PropertyBinding[] _bindings;

        public PropertyBindingArray(params PropertyBinding[] bindings)
        {
            _bindings = bindings;
        }

        public void Set(DependencyObject target)
        {
            foreach (var binding in _bindings)
                BindingOperations.SetBinding(target, binding.TargetProperty, binding.Binding);
        }

        public void Clear(DependencyObject target)
        {
            foreach (var binding in _bindings)
                BindingOperations.ClearBinding(target, binding.TargetProperty);
        }
    }
}
