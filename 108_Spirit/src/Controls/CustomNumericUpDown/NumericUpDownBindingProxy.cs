/*
 * Holds any object in its Data dependency property; deriving from Freezable lets an instance
 * placed in resources take part in WPF bindings even though it is not in the visual tree.
 */
using System.Windows;

namespace Spirit.Controls.CustomNumericUpDown
{
    public class NumericUpDownBindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override to create blank instances when the proxy is cloned or
        /// frozen.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new NumericUpDownBindingProxy();
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(NumericUpDownBindingProxy), new PropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
