/*
 * Maps the dialog's page-numbering fields onto the worksheet view model and drives the total-pages
 * control's validation, default value and watermark. The worksheet stores the total only as an
 * offset from the default, so TotalPagesNumber is derived from that offset, the page count and the
 * starting page, and assigning it stores a new offset. HandlePageNumberChanged computes the
 * default once, then validates, follows the default and updates the watermark in that order.
 */
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public class HeaderFooterOptionsViewModel : ViewModelBase
    {
        private readonly IWorksheetViewModel _worksheetViewModel;
        private bool _isUsingDefaultTotalPagesValue;

        public HeaderFooterOptionsViewModel(IWorksheetViewModel worksheetViewModel)
        {
            _worksheetViewModel = worksheetViewModel;
            // An offset of zero means the total equals the default, so the total starts out
            // following the starting page.
            _isUsingDefaultTotalPagesValue = worksheetViewModel.TotalPagesOffset == 0;
        }

        public bool IsFirstPageHeaderFooterDifferent
        {
            get { return _worksheetViewModel.IsFirstPageHeaderFooterDifferent; }
            set { _worksheetViewModel.IsFirstPageHeaderFooterDifferent = value; }
        }

        public string InvalidTotalPagesMessage { get; set; }

        public int StartingPageNumber
        {
            get { return _worksheetViewModel.StartingPageNumber; }
            set { _worksheetViewModel.StartingPageNumber = value; }
        }

        public int TotalPagesNumber
        {
            get
            {
                // With offset 0, 5 pages and starting page 3, the total is 0 + 5 + 3 - 1 = 7. The
                // setter inverts this, so setting 9 stores an offset of 2.
                return
                    _worksheetViewModel.TotalPagesOffset +
                    _worksheetViewModel.PageCount +
                    StartingPageNumber -
                    1;
            }
            set
            {
                // The setter reads StartingPageNumber, so the starting page must be assigned
                // first, as the dialog's OK handler does.
                _worksheetViewModel.TotalPagesOffset =
                    value -
                    _worksheetViewModel.PageCount -
                    StartingPageNumber +
                    1;
            }
        }

        public void HandlePageNumberChanged(
            object sender,
            NumericUpDown pageNumberControl,
            NumericUpDownWatermark totalPagesControl)
        {
            int calculatedDefaultTotalPages = 
                CalculateDefaultTotalPages(pageNumberControl.NumberValue);

            UpdateTotalPagesValidationMessage(totalPagesControl, calculatedDefaultTotalPages);
            UpdateTotalPagesByStartingPage(sender, pageNumberControl, totalPagesControl, calculatedDefaultTotalPages);
            UpdateWatermark(sender, pageNumberControl, totalPagesControl, calculatedDefaultTotalPages);
        }

        public void UpdateTotalPagesValidationMessage(
            NumericUpDown totalPagesControl,
            int calculatedDefaultTotalPages)
        {
            int totalPages = totalPagesControl.NumberValue;
            // A total below the default marks the control invalid. For example, 6 is rejected when
            // pages 3 to 7 are needed, and the message is followed by the default.
            if (totalPages < calculatedDefaultTotalPages)
            {
                totalPagesControl.IsInputValid = false;
                totalPagesControl.ValidationMessage =
                    $"{InvalidTotalPagesMessage} {calculatedDefaultTotalPages}";
            }
            // Validity is restored only when the current error is this method's own message, so
            // errors set elsewhere stay in place.
            if (!totalPagesControl.IsInputValid
                && hasInvalidTotalPageAsMessage(totalPagesControl)
                && totalPages >= calculatedDefaultTotalPages)
            {
                totalPagesControl.IsInputValid = true;
            }
        }

        private bool hasInvalidTotalPageAsMessage(NumericUpDown totalPagesControl)
        {
            return totalPagesControl.ValidationMessage.StartsWith(InvalidTotalPagesMessage);
        }

        public void UpdateTotalPagesByStartingPage(
            object sender,
            NumericUpDown pageNumberControl,
            NumericUpDown totalPagesControl,
            int calculatedDefaultTotalPages)
        {
            // The total follows a starting-page edit only while it still equals the default. The
            // flag is recomputed after every edit, so typing a custom total stops the following
            // until the total matches the default again.
            if (sender == pageNumberControl && _isUsingDefaultTotalPagesValue)
            {
                totalPagesControl.NumberValue = calculatedDefaultTotalPages;
            }
            _isUsingDefaultTotalPagesValue =
                totalPagesControl.NumberValue == calculatedDefaultTotalPages;
        }

        public void UpdateWatermark(
            object sender,
            NumericUpDown pageNumberControl,
            NumericUpDownWatermark totalPagesControl,
            int calculatedDefaultTotalPages)
        {
            if (sender == pageNumberControl)
            {
                totalPagesControl.WatermarkValue = calculatedDefaultTotalPages.ToString();
            }
        }

        public int CalculateDefaultTotalPages(int startingPage)
        {
            return startingPage + _worksheetViewModel.PageCount - 1;
        }

        public void UpdateTotalPagesValue(NumericUpDown totalPagesControl, int value)
        {
            // Values outside 0 to 1999 are ignored, and the control keeps its current number.
            int lowerLimit = 0;
            int upperLimit = 1999;

            if (value >= lowerLimit && value <= upperLimit)
            {
                totalPagesControl.NumberValue = value;
            }
        }
    }
}
