namespace Spirit
{
    /// <summary>
    /// The margin set the page-margins selector of the main window shows as chosen.
    /// </summary>
    public enum PageMarginSelectorType
    {
        Narrow,
        Standard,
        Wide,
        Legacy,
        Custom
    }
}
