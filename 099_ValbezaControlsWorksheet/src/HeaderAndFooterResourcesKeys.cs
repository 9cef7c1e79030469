namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Keys of the header and footer resources (HeaderAndFooterResources.xaml): the page number
    /// templates ('#' stands for a number) and the date formats of saved-date fields ('#' stands
    /// for the culture's date separator).
    /// </summary>
    public static class HeaderAndFooterResourcesKeys
    {
        public const string PageNumberTemplateNumber = "PageNumberTemplate.Number";
        public const string PageNumberTemplateNumberOfTotal = "PageNumberTemplate.NumberOfTotal";
        public const string PageNumberTemplatePageNumber = "PageNumberTemplate.PageNumber";
        public const string PageNumberTemplatePageNumberOfTotal = "PageNumberTemplate.PageNumberOfTotal";

        public const string DateFormatMonthDayYear = "mm_dd_yyyy";
        public const string DateFormatMonthDayShortYear = "mm_dd_yy";
        public const string DateFormatDayMonthYear = "dd_mm_yyyy";
        public const string DateFormatDayMonthShortYear = "dd_mm_yy";
        public const string DateFormatYearMonthDay = "yyyy_mm_dd";
    }
}
