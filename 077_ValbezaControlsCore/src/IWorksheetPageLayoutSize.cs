namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides access to the page layout properties.
    /// </summary>
    public interface IWorksheetPageLayoutSize
    {
        /// <summary>
        /// Gets the page layout.
        /// </summary>
        WorksheetPageLayout PageLayout { get; }
        
        /// <summary>
        /// Gets the worksheet <see cref="PageLayoutMode"/>.
        /// </summary>
        PageLayoutMode WorksheetPageLayoutMode { get; }
    }
}
