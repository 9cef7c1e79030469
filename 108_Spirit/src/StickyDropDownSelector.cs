using System;
using System.Windows;
using DevComponents.WpfRibbon;
using System.Windows.Data;

namespace Spirit
{
    /// <summary>
    /// A StickyDropDownSelector forces the original value bound to at load to be 'bolded'.
    /// StickyDropDownSelector also updates its Checked value based on its CurrentValue binding when the DropDown is opened.
    /// </summary>
    internal class StickyDropDownSelector : DropDownSelector
    {
        public static readonly DependencyProperty StickyValueProperty =
            DependencyProperty.Register("StickyValue", typeof(object), typeof(StickyDropDownSelector));

        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public object StickyValue
        {
            get { return GetValue(StickyValueProperty); }
            set { SetValue(StickyValueProperty, value); }
        }

        public override void EndInit()
        {
            base.EndInit();
            // Role is set after base.EndInit so the base initialization does not override it.
            Role = eButtonRole.None; // Don't Auto-Update Checked value.
            // This section is basically a copy-paste of a few functions in DropDownSelector.cs
            foreach (DropDownSelectorItem item in Items)
            {
                // The header shows the item whose Value equals StickyValue. Nothing changes when
                // StickyValue is null or no item matches.
                if (StickyValue != null && StickyValue.Equals(item.Value))
                {
                    // The base method is called directly because this class's override does
                    // nothing.
                    base.UpdateHeaderFromChildItem(item);
                    break;
                }
            }
        }

        /// <summary>
        /// The header changes only through the direct base calls in EndInit and SelectionChanged.
        /// </summary>
        protected override void UpdateHeaderFromChildItem(IDropDownSelectorItem item)
        {
            // Do not setting.
            // Setting this will cause problems while editing 'text', but switching between objects/drawings
            // that don't have any 'text' for example.
        }

        protected override void SelectionChanged(object sender, RoutedEventArgs e)
        {
            var selectedItem = sender as IDropDownSelectorItem;
            if (selectedItem != null)
            {
                CheckedValue = selectedItem.Value;
                Binding currentValueBinding = BindingOperations.GetBinding(this, CurrentValueProperty);
                // CurrentValue is written back only for a TwoWay binding, set or by default. Setting a
                // local value over a OneWay binding would remove that binding.
                if (currentValueBinding != null && (currentValueBinding.Mode == BindingMode.TwoWay || currentValueBinding.Mode == BindingMode.Default))
                {
                    CurrentValue = CheckedValue;
                }
                // The new selection becomes the sticky value, so clicking the main button repeats
                // it.
                StickyValue = selectedItem.Value;
                base.UpdateHeaderFromChildItem(selectedItem);
                UpdateChildrenToValue(CurrentValue);
            }
        }

        protected override void OnClick()
        {
            // When a Command is set the base OnClick handles the click.
            if (Command != null)
            {
                base.OnClick();
                return;
            }
            foreach (IDropDownSelectorItem element in DropDownItems)
            {
                if (MatchValueToItem(element, StickyValue))
                {
                    // Passing null for the event args works because this class's SelectionChanged
                    // reads only sender.
                    SelectionChanged(element, null);
                    break;
                }
            }
        } 
    }
}
