namespace Valbeza.Controls.Core
{
    public static class PageLayoutConstants
    {
        /// <summary>
        /// The units a page size is given in: inches for the US paper sizes, centimeters for the
        /// others.
        /// </summary>
        public static PageSizeUnits GetPageSizeUnitsByPageSize(PageSize pageSize)
        {
            switch (pageSize)
            {
                case PageSize.Letter:
                case PageSize.Legal:
                case PageSize.Ledger:
                    return PageSizeUnits.Inches;
                default:
                    return PageSizeUnits.Centimeters;
            }
        }
    }
}
