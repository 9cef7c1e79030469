/*
 * Wraps a worksheet page layout for automation. It reads the page, header and footer margins, page
 * size and orientation, grid settings and lines per page, and forwards setters to the layout. Grid
 * cell sizes appear as one number because the setters always write square sizes and the getters
 * read only the width. Custom margins go through internal unit-specific methods. These check the
 * layout's page size units first, and the millimeter method converts to centimeters before the
 * shared setter applies the margin.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using Valbeza.SpiritAutomation;

namespace Valbeza.SpiritAutomation
{
    public class WorksheetPageLayoutApi : IPrimeApi
    {
        /// <summary>
        /// Every member reads or writes this layout, and WrappedObject returns it unchanged.
        /// </summary>
        private WorksheetPageLayout _pageLayout;

        public WorksheetPageLayoutApi(WorksheetPageLayout pageLayout)
        {
            _pageLayout = pageLayout;
        }

        [SerializableMember]
        public double MarginTop
        {
            get { return _pageLayout.PageMargin.Top; }
        }

        [SerializableMember]
        public double MarginBottom
        {
            get { return _pageLayout.PageMargin.Bottom; }
        }

        [SerializableMember]
        public double MarginLeft
        {
            get { return _pageLayout.PageMargin.Left; }
        }

        [SerializableMember]
        public double MarginRight
        {
            get { return _pageLayout.PageMargin.Right; }
        }

        /// <summary>
        /// The whole margin as a Thickness; the four Margin properties above read its sides.
        /// </summary>
        public Thickness PageMargin
        {
            get { return _pageLayout.PageMargin; }
        }

        public double HeaderMarginTop
        {
            get { return _pageLayout.HeaderMargin.Top; }
        }

        public double HeaderMarginBottom
        {
            get { return _pageLayout.HeaderMargin.Bottom; }
        }

        public double HeaderMarginLeft
        {
            get { return _pageLayout.HeaderMargin.Left; }
        }

        public double HeaderMarginRight
        {
            get { return _pageLayout.HeaderMargin.Right; }
        }

        public double FooterMarginTop
        {
            get { return _pageLayout.FooterMargin.Top; }
        }

        public double FooterMarginBottom
        {
            get { return _pageLayout.FooterMargin.Bottom; }
        }

        public double FooterMarginLeft
        {
            get { return _pageLayout.FooterMargin.Left; }
        }

        public double FooterMarginRight
        {
            get { return _pageLayout.FooterMargin.Right; }
        }

        public double PageWidth
        {
            get { return _pageLayout.PageWidth; }
        }

        public double PageHeight
        {
            get { return _pageLayout.PageHeight; }
        }

        [SerializableMember]
        public PageOrientation Orientation
        {
            get { return _pageLayout.PageOrientation; }
        }

        [SerializableMember]
        public PageMarginType MarginType
        {
            get { return _pageLayout.MarginType; }
        }

        public double GridCellSize
        {
            // For now around, size is always square so there is no need for `Size`.
            get { return _pageLayout.GridCellSize.Width; }
            set
            {
                // Writes the same value as width and height, so 4 gives a 4 by 4 cell.
                _pageLayout.GridCellSize = new Size(value, value); 
            }
        }

        public double HeaderFooterGridCellSize
        {
            // For now around, size is always square so there is no need for `Size`.
            get { return _pageLayout.HeaderFooterGridCellSize.Width; }
            set
            {
                // Same square rule as GridCellSize, applied to the header and footer grid.
                _pageLayout.HeaderFooterGridCellSize = new Size(value, value);
            }
        }

        [SerializableMember]
        public PageSize PageSize
        {
            get { return _pageLayout.PageSize; }
        }

        public double MajorGridLines
        {
            get { return _pageLayout.MajorGridLines; }
        }

        [SerializableMember]
        public GridSize GridSize
        {
            get { return _pageLayout.GridSize; }
        }

        public int LinesPerPage
        {
            get { return _pageLayout.LinesPerPage; }
        }

        public void SetPageSize(PageSize size)
        {
            // Passes true as the layout method's second argument, as SetOrientation also does.
            _pageLayout.SetPageSize(size, true);
        }

        public void SetMarginType(PageMarginType marginType)
        {
            _pageLayout.SetMarginType(marginType);
        }

        public void SetOrientation(PageOrientation orientation)
        {
            _pageLayout.SetPageOrientation(orientation, true);
        }

        public void SetGridSize(GridSize gridSize)
        {
            // Assigns the layout property directly, whereas the other setters call layout methods.
            _pageLayout.GridSize = gridSize;
        }

        /// <summary>
        /// Internal because this throws an exception in a dialog when called on the wrong page size, so doesn't
        /// adhere to the UI model.
        /// </summary>
        internal void SetCustomMarginInInches(double left, double top, double right, double bottom)
        {
            // Goes ahead only for inch-based page sizes. With any other unit the debug assertion
            // fails and the method returns without changing the margins.
            if (DebugTools.DevAssert(_pageLayout.PageSizeUnits == PageSizeUnits.Inches, "SetCustomMarginsInMillimeters should be used for this page size").Failed)
            {
                return;
            }

            SetCustomMargin(left, top, right, bottom);
        }

        /// <summary>
        /// Internal because this throws an exception in a dialog when called on the wrong page size, so doesn't
        /// adhere to the UI model.
        /// </summary>
        internal void SetCustomMarginInMillimeters(double left, double top, double right, double bottom)
        {
            // Goes ahead only for centimeter-based page sizes. With any other unit the assertion
            // fails and the margins stay as they are.
            if (DebugTools.DevAssert(_pageLayout.PageSizeUnits == PageSizeUnits.Centimeters, "SetCustomMarginsInInches should be used for this page size").Failed)
            {
                return;
            }
            
            // Millimeters become the layout's centimeters through the factor 0.1, so 25.4 mm
            // becomes 2.54.
            SetCustomMargin(left*0.1, top*0.1, right*0.1, bottom*0.1);
        }

        private void SetCustomMargin(double left, double top, double right, double bottom)
        {
            // Values are in the layout's page size units and go in the order left, top, right,
            // bottom.
            _pageLayout.SetPageMarginInPageSizeUnits(new Thickness(left, top, right, bottom));
        }

        public object WrappedObject
        {
            // Satisfies IPrimeApi by returning the layout itself.
            get { return _pageLayout; }
        }
    }
}
