/*
 * Declares the factory that the worksheet uses to build each kind of control it inserts. These are
 * math and text regions, header and footer fields, plots and tables, mathboard-based blocks, OLE
 * objects, includes, pages and page breaks, and the drag and zombie helpers. It derives from
 * IService, so it is obtained as a service. Several methods take an optional grid cell size, used
 * to align the content of the new control.
 */
using System;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.Services;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Creates the controls the worksheet inserts (a service: <see cref="ControlFactory"/>).
    /// </summary>
    public interface IControlFactory : IService
    {
        /// <summary>
        /// sExpression may be left out and then defaults to null.
        /// CreateEquationControlWithTextInput is the variant that starts from typed text instead.
        /// </summary>
        Core.IEquationControl CreateEquationControl(string sExpression = null);
        Core.IEquationControl CreateEquationControlWithTextInput(string text);
        Core.IImageControl CreateImageControl(bool isNewImageControl = true);
        Text.IParagraphControl CreateTextBlockControl(
            TextFormat textFormat, System.Windows.Markup.XmlLanguage proofingLanguage,
            string content, string dataFormat,
            ITextStyleChangedHandler textStyleChangedHandler = null);
        Core.IRichTextBase CreateTextboxControl(TextFormat textFormat, System.Windows.Markup.XmlLanguage proofingLanguage, string content,
            string dataFormat, bool caretPositionAtTheEnd = false,
            ITextStyleChangedHandler textStyleChangedHandler = null, bool isBorder = false);
        IFileNameControl CreateFileNameControl(TextFormat textFormat);
        IFilePathControl CreateFilePathControl(TextFormat textFormat);
        /// <summary>
        /// template is a page number template string; HeaderAndFooterResourcesKeys lists the keys
        /// of the templates the resources provide.
        /// </summary>
        IPageNumberControl CreatePageNumberControl(string template, TextFormat textFormat);
        ISavedDateControl CreateSavedDateControl(string template, TextFormat textFormat);
        Plots.IPlotControl CreateXYPlotControl(TextFormat textFormat = null);
        Plots.IPlotControl CreatePolarPlotControl(TextFormat textFormat = null);
        Plots.IPlotControl<Plots.XyzEquation> CreateContourPlotControl();
        Plots.IPlotControl<Plots.XyzEquation> Create3DPlotControl();
        /// <summary>
        /// The first overload sizes the table from dimensions, which are nullable, so the size may
        /// be left open. The second fills the table from an existing array.
        /// </summary>
        ISpecTableControl CreateSpecTableControl(TableCoordinate? dimensions);
        ISpecTableControl CreateSpecTableControl(Array data);
        /// <summary>
        /// SolveBlockViewModel builds an AlignmentGrid from this cell size, so null gives a grid
        /// with no cell size.
        /// </summary>
        Mathboard.IAggregateMathboardControl CreateSolveBlockControl(Size? gridCellSize);
        Mathboard.IAggregateMathboardControl CreateExcelComponentControl(Size? gridCellSize);
        ExcelComponent.IOleObjectControl CreateOleObjectControl(
            ExcelComponent.OleObjectControlCreationOptions creationOptions,
            string oleContainerPath);
        Mathboard.IAggregateMathboardControl CreateChartComponentControl(Size? gridCellSize);
        ICollapsibleAreaControl CreateCollapsibleAreaControl(Size? gridCellSize);
        Include.IIncludeWorksheetControl CreateIncludeControl();
        IWorksheetPage CreateWorksheetPageControl();
        IWorksheetPage CreateWorksheetPageControl(Size? gridCellSize);
        ISelectionDragger CreateSelectionDragger(object draggingOn, Point startLocation);
        IHeaderFooterControl CreateHeaderFooterControl(Size? gridCellSize, HeaderFooterRole role);
        /// <summary>
        /// The zombie pictures an existing header or footer control, so that control has to be
        /// created first.
        /// </summary>
        IHeaderFooterZombie CreateHeaderFooterZombieControl(IHeaderFooterControl headerFooter);
        IWorksheetPageBreak CreatePageBreakControl();
        IWhiteboardItemZombie CreateWhiteboardItemZombie(IWhiteboardItem item);
    }
}
