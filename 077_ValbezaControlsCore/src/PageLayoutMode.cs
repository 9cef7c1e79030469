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
        DraftMode,
        /// <summary>
        /// The names the worksheet uses for the same two modes.
        /// </summary>
        Pages = PageMode,
        Paged = PageMode,
        PageView = PageMode,
        Continuous = DraftMode,
        /// <summary>
        /// No mode given (a command parameter that selects none).
        /// </summary>
        None,
        /// <summary>
        /// Keep the mode that is active.
        /// </summary>
        Active,
        /// <summary>
        /// Free placement: no page boundaries move items.
        /// </summary>
        FreeMode,
        /// <summary>
        /// One page at a time, side by side.
        /// </summary>
        HorizontalOnePage,
        /// <summary>
        /// Pages created as they come into view.
        /// </summary>
        SheetPagesVirtual,
        PrintPreview
    }
}
