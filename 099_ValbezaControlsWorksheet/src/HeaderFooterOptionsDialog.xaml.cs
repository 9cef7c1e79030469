/*
 * A modal dialog for header and footer page numbering. It builds a HeaderFooterOptionsViewModel
 * over the worksheet view model and sends every change in either numeric up-down through that view
 * model's validation and default-total logic. On OK it writes the starting page, the total pages
 * and the first-page flag back. The constructor is private, so the static Show method is the way
 * to open the dialog.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public partial class HeaderFooterOptionsDialog : ControlsWindow
    {
        public HeaderFooterOptionsViewModel ViewModel { get; set; }

        private HeaderFooterOptionsDialog(IWorksheetViewModel worksheetViewModel)
        {
            InitializeComponent();

            // The message is set before any number-change callback can run, because validation
            // builds its text from this message and later recognises it by its prefix.
            var headerFooterOptionsViewModel = new HeaderFooterOptionsViewModel(worksheetViewModel)
            {
                InvalidTotalPagesMessage 
                    = (string)TryFindResource("InvalidTotalPagesNumber")
            };
            DataContext = ViewModel = headerFooterOptionsViewModel;
            BindNumericUpDownActions();
        }

        private void BindNumericUpDownActions()
        {
            // Each control passes itself as the sender. This lets the view model tell a
            // starting-page edit, which can move the default total and the watermark, from a
            // total-pages edit, which only revalidates.
            PageNumberNumericUpDown.NumberChangedAction =
                value => ViewModel.HandlePageNumberChanged(
                    PageNumberNumericUpDown, 
                    PageNumberNumericUpDown, 
                    TotalPagesNumericUpDown);
            TotalPagesNumericUpDown.NumberChangedAction =
                value => ViewModel.HandlePageNumberChanged(
                    TotalPagesNumericUpDown, 
                    PageNumberNumericUpDown, 
                    TotalPagesNumericUpDown);
        }

        public static bool ShowHeaderFooterOptionsDialog(Window owner, IWorksheetViewModel worksheetViewModel)
        {
            var headerFooterOptionsDialog = new HeaderFooterOptionsDialog(worksheetViewModel);
            if (owner != null)
            {
                headerFooterOptionsDialog.Owner = owner;
            }

            // A dialog closed without a result returns null, which counts as cancelled.
            return headerFooterOptionsDialog.ShowDialog().GetValueOrDefault();
        }

        protected void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            base.OnOkButtonClick(sender, e);
            ViewModel.StartingPageNumber = PageNumberNumericUpDown.NumberValue;
            ViewModel.TotalPagesNumber = TotalPagesNumericUpDown.NumberValue;
            ViewModel.IsFirstPageHeaderFooterDifferent = DifferentFirstPageCheckBox.IsChecked.GetValueOrDefault();
        }

        private void TotalPagesNumericUpDown_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // when the watermark shows, and you press [tab],
            // the focus moves to the previous focusable element
            // so we update the value when this happens
            if (TotalPagesNumericUpDown.IsTextBoxEmpty())
            {
                // An emptied total box is refilled with the default for the current starting page.
                int calculatedDefaultTotalPages = ViewModel.CalculateDefaultTotalPages(PageNumberNumericUpDown.NumberValue);
                ViewModel.UpdateTotalPagesValue(TotalPagesNumericUpDown, calculatedDefaultTotalPages);
            }
        }
    }
}
