namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Page layout mode of the Mathcad document.
    /// </summary>
    public enum PageLayoutMode
    {
        /// <summary>
        /// Page mode lays the worksheet out on pages; draft mode shows one continuous sheet.
        /// </summary>
        PageMode,
        DraftMode
    }
}
