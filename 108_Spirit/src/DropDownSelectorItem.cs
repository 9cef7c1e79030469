/*
 * A ribbon button used as a selectable entry of DropDownSelector: it carries an arbitrary Value
 * and exposes its Header and IsChecked through IDropDownSelectorItem.
 */
namespace Spirit
{
    using System.Windows;
    using System.Windows.Controls;

    using DevComponents.WpfRibbon;

    public partial class DropDownSelectorItem : ButtonEx, IDropDownSelectorItem
    {
        /// <summary>
        /// Registered without metadata, so Value is null unless set; DropDownSelector compares it
        /// to CurrentValue by text, or by null.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(object),
                typeof(DropDownSelectorItem));

        public DropDownSelectorItem()
        {
            this.InitializeComponent();
        }

        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public object Value
        {
            get => this.GetValue(ValueProperty);
            set => this.SetValue(ValueProperty, value);
        }

        // DevComponents.WpfRibbon.ButtonEx has an IsChecked that sets the correct DependencyObject, making it the same as the CheckBox.IsChecked.
        // Same with Header.

        object IDropDownSelectorItem.Header
            => this.Header;

        /// <summary>
        /// Forwards to ButtonEx's IsChecked, so the checks set by DropDownSelector show as the
        /// button's checked state.
        /// </summary>
        bool IDropDownSelectorItem.IsChecked
        {
            get => this.IsChecked;
            set => this.IsChecked = value;
        }
    }
}
