/*
 * An editable combo box that pushes its SelectedValue to the binding source itself on focus loss,
 * on Enter or Return, and on selections made while the drop-down is open. Gaining focus records
 * SelectedValue as the last valid font. When the text resolves to no item, the text is reset to
 * that value and the source is not updated. _handleSelection is static, so all instances share it:
 * opening any drop-down turns selection handling on and closing one turns it off. Handlers are
 * attached only in EndInit.
 */
namespace Spirit
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    ///   Defines an editable combobox for font selection
    /// </summary>
    public class FontFamilyComboBox : ComboBox
    {
        // doing these to reduce control flow
        private static bool _handleSelection;

        /// <summary>
        /// The last SelectedValue known to be good, restored as text when typed input resolves to
        /// nothing; null until the box first gets focus or updates.
        /// </summary>
        private object _lastValidFontFamily;

        public override void EndInit()
        {
            base.EndInit();

            this.PreviewGotKeyboardFocus += this.FontFamilyPreviewGotKeyboardFocus;
            this.PreviewLostKeyboardFocus += this.FontFamilyPreviewLostKeyboardFocus;
            this.PreviewKeyDown += this.FontFamilyPreviewKeyDown;
            this.SelectionChanged += this.FontFamilyComboBoxSelectionChanged;
            this.DropDownOpened += FontFamilyComboBoxDropDownOpened;
            this.DropDownClosed += FontFamilyComboBoxDropDownClosed;
        }

        private void FontFamilyPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var comboBox = sender as FontFamilyComboBox;
            if (comboBox != null)
            {
                this._lastValidFontFamily = comboBox.SelectedValue;
            }
        }

        private void FontFamilyPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var comboBox = sender as FontFamilyComboBox;
            if (comboBox != null)
            {
                this.UpdateFontFamilyDataSource(comboBox);
            }
        }

        private void FontFamilyPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = sender as FontFamilyComboBox;
            if ((comboBox != null) && (e != null))
            {
                if ((e.Key == Key.Return) ||
                    (e.Key == Key.Enter))
                {
                    this.UpdateFontFamilyDataSource(comboBox);
                    // Clears keyboard focus, and Handled keeps the key from the combo box's own
                    // handling.
                    Keyboard.Focus(null);
                    e.Handled = true;                    
                }
            }
        }

        private void FontFamilyComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as FontFamilyComboBox;
            // Selections made by typing or arrow keys while the drop-down is closed are ignored
            // here and left to focus loss or Enter.
            if ((comboBox != null)
                && (e != null)
                && _handleSelection
                && e.AddedItems != null
                && e.AddedItems.Count > 0)
            {
                this.UpdateFontFamilyDataSource(comboBox);
            }
        }

        private static void FontFamilyComboBoxDropDownOpened(object sender, EventArgs e)
        {
            _handleSelection = true;
        }

        private static void FontFamilyComboBoxDropDownClosed(object sender, EventArgs e)
        {
            _handleSelection = false;

            // Closing the drop-down drops keyboard focus, which ends editing.
            Keyboard.Focus(null);
        }

        // This is a work around for problems in the control.
        // In order for the Mathcad datasource binding to get the correct value, we need
        // to perform our own update on the bindging source in response to certain UI events.
        private void UpdateFontFamilyDataSource(FontFamilyComboBox fontFamilyComboBox)
        {
            // A null SelectedValue means the text matched no item. For example, with "Arial" last
            // valid and "Arail" typed, Text goes back to "Arial" and the source stays unchanged.
            if (fontFamilyComboBox.SelectedValue != null)
            {
                var bindingExpression =
                    fontFamilyComboBox.GetBindingExpression(Selector.SelectedValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }

                this._lastValidFontFamily = fontFamilyComboBox.SelectedValue;
            }
            else
            {
                fontFamilyComboBox.Text =
                    this._lastValidFontFamily != null
                        ? this._lastValidFontFamily.ToString()
                        : string.Empty;
            }
        }
    }
}
