/*
 * Writes a text style combo box's SelectedValue to its binding source only at commit points: on
 * Enter, on losing keyboard focus, or on a selection made while the drop-down is open. Opening and
 * closing the drop-down set and clear a flag, so selections changed while it is closed are not
 * written back. Gaining focus and each commit record the value in _lastValidTextStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Valbeza;

namespace Spirit
{
    public class TextStyleComboBox : ComboBox
    {
		/// <summary>
		/// Static, so one flag is shared by every instance of this combo box.
		/// </summary>
		private static bool _handleSelection;
		private object _lastValidTextStyle;

        public override void EndInit()
        {
            base.EndInit();
        }

		private void TextStylePreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (sender is TextStyleComboBox textStyleComboBox)
			{
                _lastValidTextStyle = textStyleComboBox.SelectedValue;
			}
		}

		private void TextStylePreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (sender is TextStyleComboBox textStyleComboBox)
			{
				UpdateTextStyleDataSource(textStyleComboBox);
			}
		}

		private void TextStylePreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextStyleComboBox { } textStyleComboBox && e != null)
			{
				if (e.Key == Key.Enter)
				{
					UpdateTextStyleDataSource(textStyleComboBox);

					// move keyboard focus out of control
					Keyboard.Focus(null);
					// Marking Enter handled stops it from reaching the ComboBox itself or its
					// parents.
					e.Handled = true;
				}
			}
		}

		private void TextStyleComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is TextStyleComboBox { } textStyleComboBox && e != null)
			{
				if (_handleSelection && e.AddedItems != null && e.AddedItems.Count > 0)
				{
					UpdateTextStyleDataSource(textStyleComboBox);
				}
			}
		}

		private static void TextStyleComboBoxDropDownOpened(object sender, System.EventArgs e)
		{
			_handleSelection = true;
		}

		private static void TextStyleComboBoxDropDownClosed(object sender, System.EventArgs e)
		{
			_handleSelection = false;
			Keyboard.Focus(null);
		}

		private void UpdateTextStyleDataSource(TextStyleComboBox textStyleComboBox)
		{
			// A null selection is neither written nor recorded, leaving the last valid style in
			// place.
			if (textStyleComboBox.SelectedValue != null)
			{
				// update binding
				var textStyleDataBindingExpression = textStyleComboBox.GetBindingExpression(Selector.SelectedValueProperty);
				// The null-conditional skips the update when SelectedValue has no binding.
				textStyleDataBindingExpression?.UpdateSource();

				// set valid text style
				_lastValidTextStyle = textStyleComboBox.SelectedValue;
			}
		}
	}
}
