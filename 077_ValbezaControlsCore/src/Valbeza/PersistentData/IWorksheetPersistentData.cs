using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// An interface for classes that hold serializable/deserializable info stored in
    /// .xpessionWorksheets.
    /// </summary>
    public interface IWorksheetPersistentData
    {
        /// <summary>
        /// Layout, grid, orientation and margin type are stored as strings holding enum names, such
        /// as a WorksheetPageSize name for the layout. Parse them on read and expect that an
        /// unknown name may fail to parse.
        /// </summary>
        string LayoutSize { set; get; }

        // The values here are the enum names defined in WorksheetDocument.
        // I wanted this code to be common with WorkspaceSettings, whch knows 
        // nothing about WorksheetDocument.
        string GridSize { set; get; }

        /// <summary>
        /// Orientation name as a string, using the same enum name convention as GridSize.
        /// </summary>
        string PageOrientation { set; get; }

        /// <summary>
        /// Margin type name as a string, using the same enum name convention as GridSize.
        /// </summary>
        string MarginType { set; get; }

        /// <summary>
        /// Nullable: null means no explicit margin was saved.
        /// </summary>
        Thickness? PageMargin { set; get; }

        /// <summary>
        /// Whether the worksheet grid is displayed.
        /// </summary>
        bool DisplayGrid { set; get; }

        bool IsSolveBlockLabelVisible { set; get; }

        /// <summary>
        /// "HF" flags apply to the header and footer areas, separately from the main worksheet grid
        /// and frame flags.
        /// </summary>
        bool DisplayHFGrid { set; get; }

        bool DisplayFrame { set; get; }

        bool DisplayHeaderFrame { set; get; }

        bool DisplayFooterFrame { set; get; }

        bool UseMajorGridLines { set; get; }

        bool UseHFMajorGridLines { set; get; }

        /// <summary>
        /// Number printed on the first page.
        /// </summary>
        int StartingPageNumber { set; get; }

        /// <summary>
        /// Value added to the total page count when it is shown.
        /// </summary>
        int TotalPagesOffset { set; get; }

        BackgroundTypeE PlotBackgroundType { set; get; }

        Color PageBackgroundColor { set; get; }

        /// <summary>
        /// Gets the header content
        /// </summary>
        IWorksheetSectionPersistentData Header { get; }

        /// <summary>
        /// Gets the worksheet content
        /// </summary>
        IWorksheetSectionPersistentData WorksheetContent { get; }

        /// <summary>
        /// Text styles keyed by name. The setter replaces the whole dictionary.
        /// </summary>
        Dictionary<string, ITextStyleObject> TextStyles { set; get; }

        /// <summary>
        /// Gets the footer content
        /// </summary>
        IWorksheetSectionPersistentData Footer { get; }

        /// <summary>
        /// Gets the first page header content.
        /// </summary>
        IWorksheetSectionPersistentData FirstPageHeader { get; }

        /// <summary>
        /// Gets the first page footer content.
        /// </summary>
        IWorksheetSectionPersistentData FirstPageFooter { get; }

        /// <summary>
        /// When true, the FirstPageHeader and FirstPageFooter sections are used on the first page
        /// instead of Header and Footer.
        /// </summary>
        bool IsFirstPageHeaderFooterDifferent { set; get; }


        /// <summary>
        /// Whether input and output tags are shown.
        /// </summary>
        bool ShowIOTags { set; get; }

        bool OleObjectAutoResize { set; get; }

        bool SpellCheckEnabled { set; get; }

        /// <summary>
        /// Language used for proofing when SpellCheckEnabled is true.
        /// </summary>
        XmlLanguage ProofingLanguage { set; get; }
    }
}
