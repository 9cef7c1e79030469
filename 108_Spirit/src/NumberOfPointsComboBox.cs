using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Valbeza.Controls.Plots.View;

namespace Spirit
{
    /// <summary>
    /// Class that extended the Combo Box control.
    ///
    /// The check of the validity of the text the user can be tricky, as we need to check
    /// certain events and set the focus on the proper element after we made sure the entry is valid.
    /// This is why we don't use the default combo box validation and implement IDataErrorInfo instead.
    /// 
    /// Also some key strokes like Enter are handled in PreviewKeyDown event, so that the default validation doesn't
    /// jump in.  We could actually do all the validation here but as Text entry may have come from literally anywhere
    /// we actually need to do all the text validation first, and make sure the dialog gets closed if needed, etc...
    /// Another way to think about this is that IDataErrorInfo implement a filter that tells us whether the combo box entry is set.
    /// </summary>
    public class NumberOfPointsComboBox : ComboBox, IDataErrorInfo
    {
        #region SelectedTracesNumOfPoints

        /// <summary>
        /// Identifies the SelectedTracesNumOfPoints dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedTracesNumOfPointsProperty =
            PlotControlBase.SelectedTracesNumOfPointsProperty.AddOwner(typeof(NumberOfPointsComboBox),
                new PropertyMetadata(PlotControlBase.SelectedTracesNumOfPointsProperty.DefaultMetadata.DefaultValue,
                    HandleSelectedTracesNumOfPointsChanged)
            );

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public int SelectedTracesNumOfPoints
        {
            get => (int)GetValue(SelectedTracesNumOfPointsProperty);

            set => SetValue(SelectedTracesNumOfPointsProperty, value);
        }

        //  Handler for when the value changes
        private static void HandleSelectedTracesNumOfPointsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberOfPointsComboBox numOfPoints)
            {
                // The Tag holds the editable text, and a value of -1 shows as an empty box.
                numOfPoints.Tag = ConvertIntToStringForTag((int) e.NewValue);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tie up the various event handlers for the combobox.
        /// </summary>
        public override void EndInit()
        {
            // Handlers and the binding are wired after base.EndInit, so they are attached once
            // XAML initialisation is complete.
            base.EndInit();

            PreviewKeyDown += NumberOfPointsComboBoxKeyDown;
            SelectionChanged += NumberOfPointsComboBoxSelectionChanged;
            PreviewLostKeyboardFocus += NumberOfPointsComboBoxPreviewLostFocus;
            DropDownOpened += NumberOfPointsComboBoxDropDownOpened;
            DropDownClosed += NumberOfPointsComboBoxDropDownClosed;

            //as logics depends on the binding, set it here
            var binding = new Binding
            {
                Source = this,
                Path = new PropertyPath(TagProperty),
                Mode = BindingMode.TwoWay,
                ValidatesOnDataErrors = true,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };

            // Text is bound two-way to Tag with data-error validation, so typed text reaches Tag
            // at once and IDataErrorInfo judges it under the Tag name.
            SetBinding(TextProperty, binding);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var tb = Template.FindName("PART_EditableTextBox", this) as TextBox;
            if (tb != null)
            {
                // Four characters cap what can be typed at 9999.
                tb.MaxLength = 4;
            }
        }

        // Change or restore the number of points for selected traces.
        // Pass in a boolean to determine if the change should be activated
        private static void ChangeOrRestoreNumberOfPoints(NumberOfPointsComboBox numberOfPointsComboBox, bool activate = true)
        {
            // Valid input is applied, and invalid input is replaced by the current point count.
            bool validValue = ((IDataErrorInfo)numberOfPointsComboBox)[TagProperty.Name] == null;

            if (validValue)
            {
                int numPoints;

                // No command is sent when the value is unchanged, which avoids needless
                // recalculation.
                if (int.TryParse(numberOfPointsComboBox.Tag?.ToString(), out numPoints) &&
                    numPoints != numberOfPointsComboBox.SelectedTracesNumOfPoints)
                {
                    PlotControlBase.ChangeNumOfPointsCommand.Execute(new Valbeza.Pair<int, bool>(numPoints, activate), null);
                }
            }
            else
            {
                numberOfPointsComboBox.Tag = ConvertIntToStringForTag(numberOfPointsComboBox.SelectedTracesNumOfPoints);
            }
        }

        /// <summary>
        /// Keys down handling for key handled in preview events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        protected static void NumberOfPointsComboBoxKeyDown(object sender, KeyEventArgs args)
        {
            if (sender is NumberOfPointsComboBox numberOfPointsComboBox && args != null)
            {
                if (args.Key == Key.Enter)
                {
                    // Hit enter
                    ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox);
                    args.Handled = true; // Consume key so there isnt duplicate events, that could cause focus issues
                }
            }
        }

        // Use LostFocus on a preview event because we can restore the value before the focus change takes effect.
        private static void NumberOfPointsComboBoxPreviewLostFocus(object sender, RoutedEventArgs args)
        {
            if (sender is NumberOfPointsComboBox numberOfPointsComboBox)
            {
                // Losing focus applies the value with activate set to false, unlike Enter and list
                // selection.
                ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox, false);
            }
        }

        // flag set when drop down is open to true
        private static bool _handleSelection;

        private static void NumberOfPointsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (sender is NumberOfPointsComboBox numberOfPointsComboBox)
            {
                // only handle if dropdown opened
                if (_handleSelection && args != null
                                     && args.AddedItems != null && args.AddedItems.Count > 0)
                {
                    // Text will be updated on Enter by key down event.
                    numberOfPointsComboBox.Tag = args.AddedItems[0].ToString();
                    ChangeOrRestoreNumberOfPoints(numberOfPointsComboBox);
                    args.Handled = true;
                }
            }
        }

        private static void NumberOfPointsComboBoxDropDownOpened(object sender, EventArgs e)
        {
            _handleSelection = true;
        }

        private static void NumberOfPointsComboBoxDropDownClosed(object sender, EventArgs e)
        {
            _handleSelection = false;
        }

        private static string ConvertIntToStringForTag(int intValue)
        {
            return intValue != -1 ? intValue.ToString() : string.Empty;
        }

        private int _minimumValidValue;
        private int _maximumValidValue;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // Items must be numeric strings in ascending order: the first is taken as the minimum
            // and the last as the maximum, e.g. "10"…"1000" allows 10 to 1000. An empty list makes
            // ElementAt throw.
            if (ItemsSource != null)
            {
                var items = ItemsSource.Cast<string>();
                _minimumValidValue = int.Parse(items.ElementAt(0));
                _maximumValidValue = int.Parse(items.ElementAt(items.Count() - 1));
            }
        }

        #endregion

        #region IDataErrorInfo Implementation

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                //Only validate for the Tag (text entry is coming from edit)
                if (columnName == TagProperty.Name)
                {
                    // Text binding is not used, so text box text may be nonexistent (supply as default, which should be string.empty).
                    if (Tag == null)
                    {
                        return null;
                    }


                    int intValue;

                    // Text that does not parse becomes -1, which passes only when the current
                    // value is also -1.
                    if (!int.TryParse(Tag.ToString(), out intValue))
                    {
                        intValue = -1;
                    }

                    //we added this case because the first key "ENTER" will trigger the invalid value
                    if ((SelectedTracesNumOfPoints == intValue) || ((intValue >= _minimumValidValue) && (intValue <= _maximumValidValue)))
                    {
                        return null;
                    }
                    
                    // default error
                    return columnName;
                }

                // ok
                return null;
            }
        }

        string IDataErrorInfo.Error
        {
            get
            {
                // special tooltip for combo's ok
                return null;
            }
        }

        #endregion
    }
}
