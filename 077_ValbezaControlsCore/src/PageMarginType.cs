namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Define margin size.
    /// Units are in inches.
    /// </summary>
    public enum PageMarginType
    {
        /// <summary>
        /// Preset margin sets, plus Custom for margins entered by the user.
        /// </summary>
        Narrow,
        Standard,
        Wide,
        Legacy,
        Custom
    }
}
