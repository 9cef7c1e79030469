namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Page break marker placed in the worksheet when it is laid out in pages.
    /// </summary>
    public interface IWorksheetPageBreak
    {
        /// <summary>
        /// Write-only; the layout pass pushes the break's vertical position.
        /// </summary>
        double VerticalPosition { set; }
        /// <summary>
        /// Index of the page that starts after this break.
        /// </summary>
        int NextPage { get; set; }
        /// <summary>
        /// Where the break stands in the worksheet.
        /// </summary>
        System.Windows.Point Location { get; }
    }
}
