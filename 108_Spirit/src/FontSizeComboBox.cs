/*
 * An editable font-size combo box that routes the chosen or typed size through its Tag property
 * and updates the Tag binding by hand. Focus loss and Enter or Return copy Text into Tag, while a
 * selection made with the drop-down open copies SelectedValue; each then calls
 * UpdateTagFontSizeDataSource, which validates the binding and either writes the source or
 * restores the last valid size. The static _handleSelection flag is shared by all instances.
 * Handlers are attached only in EndInit, and the text box is capped at four characters once the
 * template applies.
 */
namespace Spirit
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Valbeza;

    using static Valbeza.DebugTools;

    /// <summary>
    ///   Defines an editable combobox for font size selection
    /// </summary>
    public class FontSizeComboBox : ComboBox
    {
        // doing these to reduce control flow
        private static bool _handleSelection;

        /// <summary>
        /// The Text captured on focus entry or the last Tag the binding accepted; Tag is reset to
        /// it when validation fails.
        /// </summary>
        private object _lastValidFontSize;

        /// <summary>
        /// Four characters allow values such as "72.5" or "1000"; a fifth keystroke is refused.
        /// </summary>
        private const int TextMaxLength = 4;

        public override void EndInit()
        {
            base.EndInit();

            this.PreviewGotKeyboardFocus += this.FontSizeComboBoxPreviewGotKeyboardFocus;
            this.PreviewLostKeyboardFocus += this.FontSizePreviewLostKeyboardFocus;
            this.PreviewKeyDown += this.FontSizeComboBoxPreviewKeyDown;

            this.SelectionChanged += this.FontSizeComboBoxSelectionChanged;
            this.DropDownOpened += FontSizeComboBoxDropDownOpened;
            this.DropDownClosed += FontSizeComboBoxDropDownClosed;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Applies only when the template supplies PART_EditableTextBox; otherwise there is no
            // cap.
            if (this.GetTemplateChild("PART_EditableTextBox") is TextBox textBox)
            {
                textBox.MaxLength = TextMaxLength;
            }
        }

        private void FontSizeComboBoxPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is FontSizeComboBox)
            {
                this._lastValidFontSize = this.Text;
            }
        }

        private void FontSizePreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is FontSizeComboBox c)
            {
                // Tag receives the raw text string, so the Tag binding decides whether it is
                // valid.
                c.Tag = c.Text;
                this.UpdateTagFontSizeDataSource();
            }
        }

        private void FontSizeComboBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = sender as FontSizeComboBox;
            if ((comboBox != null) && (e != null))
            {
                if ((e.Key == Key.Return) ||
                    (e.Key == Key.Enter))
                {
                    comboBox.Tag = comboBox.Text;
                    this.UpdateTagFontSizeDataSource();

                    Keyboard.Focus(null);
                    e.Handled = true;
                }
            }
        }

        private void FontSizeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as FontSizeComboBox;
            if ((comboBox != null)
                && e != null
                && _handleSelection
                && e.AddedItems != null
                && e.AddedItems.Count > 0)
            {
                // While the update runs, any SelectionChanged it raises is ignored; the flag is
                // turned back on afterwards.
                _handleSelection = false;
                // Uses the picked item's SelectedValue rather than the typed Text.
                comboBox.Tag = comboBox.SelectedValue;
                this.UpdateTagFontSizeDataSource();
                _handleSelection = true;
            }
        }

        private static void FontSizeComboBoxDropDownOpened(object sender, EventArgs e)
        {
            _handleSelection = true;
        }

        private static void FontSizeComboBoxDropDownClosed(object sender, EventArgs e)
        {
            _handleSelection = false;
            Keyboard.Focus(null);
        }

        // This is a work around for problems in the control.
        // In order for the Mathcad datasource binding to get the correct value, we need
        // to perform our own update on the bindging source in response to certain UI events.
        public void UpdateTagFontSizeDataSource()
        {
            // Only a binding on Tag is updated; with no binding nothing happens.
            var bindingExpression = this.GetBindingExpression(Control.TagProperty);

            if (bindingExpression != null)
            {
                var status = bindingExpression.Status;

                // Detached, Inactive, Unattached and PathError are refused; Active,
                // UpdateTargetError and UpdateSourceError go on.
                if (status != BindingStatus.Detached
                    && status != BindingStatus.Inactive
                    && status != BindingStatus.Unattached
                    && status != BindingStatus.PathError)
                {
                    try
                    {
                        // I'm seeing the ConverBack error because the binding holds a value of 0
                        if (bindingExpression.ValidateWithoutUpdate())
                        {
                            bindingExpression.UpdateSource();
                            this._lastValidFontSize = this.Tag;
                        }
                        else
                        {
                            // For example, with "12" last valid and "abc" typed, Tag becomes "12"
                            // and is validated again so the binding reflects the restored value.
                            this.Tag = this._lastValidFontSize != null
                                ? this._lastValidFontSize.ToString()
                                : string.Empty;
                            bindingExpression.ValidateWithoutUpdate();
                        }
                    }
                    catch (Exception exception)
                    {
                        // Exceptions from validation or update are reported through FailAssertion
                        // and not rethrown, and Tag keeps its value.
                        DebugTools.FailAssertion(
                            "Got an exception: {0}, for status: {1}, exception message: {2}", exception.GetType().Name, status, exception.Message);
                    }
                }
                else if (this.IsEnabled)
                {
                    FailAssertion(
                        "Need an active binding! Are you sure the target even supports FontSize?");
                }
            }
        }
    }
}
