/*
 * Holds integer lower and upper bounds as dependency properties. A plain ValidationRule is not a
 * DependencyObject and so cannot be a binding target. This object can be, so the bounds can be
 * bound and then read by whatever performs the validation.
 */
using System.Windows;

namespace Spirit.Controls.CustomNumericUpDown
{
    public class NumericUpDownValidationRuleWrapper : DependencyObject
    {
        /// <summary>
        /// The default is the smallest int, so an unset minimum excludes no value.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(int), typeof(NumericUpDownValidationRuleWrapper), new FrameworkPropertyMetadata(int.MinValue));

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// The default is the largest int, so an unset maximum excludes no value and the default
        /// pair covers the full int range.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(int), typeof(NumericUpDownValidationRuleWrapper), new FrameworkPropertyMetadata(int.MaxValue));

        public int MaxValue
        {
            get { return (int) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
    }
}
