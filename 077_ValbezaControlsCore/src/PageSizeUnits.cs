namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Units are used for page size and for custom margins.
    /// </summary>
    public enum PageSizeUnits
    {
        /// <summary>
        /// To simplify data storage and data manipulation, all dimensions are in localized CM.
        /// </summary>
        Centimeters,
        /// <summary>
        /// Display unit only; stored sizes stay in centimeters and are converted for display.
        /// </summary>
        Inches,
    }
}
