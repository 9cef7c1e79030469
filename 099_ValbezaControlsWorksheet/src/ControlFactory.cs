/*
 * Builds the worksheet's controls and hands each one back through its interface type. Most methods
 * construct a concrete control directly or delegate to a static creator on that control's type.
 * Container-like controls (paragraph, text box, solve block, spreadsheet and chart components,
 * collapsible area, include) get the shared RegionFactory.Instance. Text-based controls apply an
 * optional TextFormat only when one is given. The two rich text creators share
 * InitializeTextRegion, which loads the content, formats it, and then optionally moves the caret
 * and shows a border.
 */
using System;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  /// <summary>
  /// Creates the worksheet controls.
  /// </summary>
  internal class ControlFactory : IControlFactory, Valbeza.Services.IService
  {
    /// <summary>Rich text format data name.</summary>
    private const string DataFormatRichText = "Rich Text Format";

    #region IControlFactory Members

    /// <summary>
    /// The expression, which may be null by default, goes straight to the constructor, and no
    /// region factory or format is set here.
    /// </summary>
    public Core.IEquationControl CreateEquationControl(string sExpression = null)
    {
      return new EquationControl(sExpression);
    }

    /// <summary>
    /// Goes through the control's static creator instead of the constructor, so how the text is
    /// read is decided there.
    /// </summary>
    public Core.IEquationControl CreateEquationControlWithTextInput(string text)
    {
      return EquationControl.CreateWithTextInput(text);
    }

    /// <summary>
    /// The flag defaults to true and is passed through unchanged to the static creator.
    /// </summary>
    public Core.IImageControl CreateImageControl(bool isNewImageControl = true)
    {
      return Core.ImageControl.CreateImageControl(isNewImageControl);
    }

    /// <summary>
    /// Builds a paragraph and runs the shared initializer with caret placement and border both off;
    /// only the text box creator below exposes those options.
    /// </summary>
    public Text.IParagraphControl CreateTextBlockControl(
      TextFormat textFormat, System.Windows.Markup.XmlLanguage proofingLanguage,
      string content, string dataFormat,
      ITextStyleChangedHandler textStyleChangedHandler = null)
    {
      // Region factory and style handler are assigned in the initializer, before the content is
      // loaded.
      Text.Paragraph control = new Text.Paragraph
      {
        RegionFactory = RegionFactory.Instance,
        TextStyleChangedHandler = textStyleChangedHandler,
      };

      // The literal false keeps the caret where content loading leaves it, and the border argument
      // falls back to its default of false.
      InitializeTextRegion(control, textFormat, proofingLanguage, content, dataFormat, false);

      return control;
    }

    /// <summary>
    /// Same flow as the paragraph creator, but with a TextRegion, and the caret and border choices
    /// are forwarded from the caller.
    /// </summary>
    public Core.IRichTextBase CreateTextboxControl(TextFormat textFormat, System.Windows.Markup.XmlLanguage proofingLanguage, string content,
                                                    string dataFormat, bool caretPositionAtTheEnd = false,
                                                     ITextStyleChangedHandler textStyleChangedHandler = null, bool isBorder = false)
    {
      Text.TextRegion control = new TextRegion
      {
        RegionFactory = RegionFactory.Instance,
        TextStyleChangedHandler = textStyleChangedHandler
      };

      InitializeTextRegion(control, textFormat, proofingLanguage, content, dataFormat, caretPositionAtTheEnd, isBorder);

      return control;
    }

    /// <summary>
    /// Initializes the text region.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="textFormat">The text format.</param>
    /// <param name="proofingLanguage">The proofing language.</param>
    /// <param name="content">The content.</param>
    /// <param name="dataFormat">The data format.</param>
    static void InitializeTextRegion(
      Core.IRichTextBase control, TextFormat textFormat, System.Windows.Markup.XmlLanguage proofingLanguage,
      string content, string dataFormat,
      bool caretPositionAtTheEnd = false, bool isBorder = false)
    {
      // Content is loaded first so that the formatting step below works on the populated document,
      // including its first block.
      control.SetFormattedContent(content, dataFormat, proofingLanguage, textFormat);
      // With no format nothing is applied. Only an exact, case-sensitive match of dataFormat with
      // "Rich Text Format" passes the document's first block as the second argument; any other
      // data format passes null.
      textFormat?.ApplyAllTextFormatValuesToControl((DependencyObject)control,
        dataFormat == DataFormatRichText ? control.Document.Blocks.FirstBlock : null);
      // Runs after formatting, so the caret ends up after the finished content.
      if (caretPositionAtTheEnd)
        control.SetCaretOffsetAtContentEnd();
      // A false flag leaves the border property untouched rather than clearing it.
      if (isBorder)
        WhiteboardDependencyProperties.SetIsRegionBorderVisible((DependencyObject)control, true);
    }

    /// <summary>
    /// Field controls like this one get no region factory; a null format leaves the new control
    /// with its own defaults.
    /// </summary>
    public IFileNameControl CreateFileNameControl(TextFormat textFormat)
    {
      var simpleTextRegion = new FileNameControl();
      textFormat?.ApplyAllTextFormatValuesToControl(simpleTextRegion);
      return simpleTextRegion;
    }

    public IFilePathControl CreateFilePathControl(TextFormat textFormat)
    {
      var simpleTextRegion = new FilePathControl();
      textFormat?.ApplyAllTextFormatValuesToControl(simpleTextRegion);
      return simpleTextRegion;
    }

    /// <summary>
    /// The template is assigned before formatting, and a null template is stored as given.
    /// </summary>
    public IPageNumberControl CreatePageNumberControl(string template, TextFormat textFormat)
    {
      var simpleTextRegion = new PageNumberControl {TemplateFormat = template};
      textFormat?.ApplyAllTextFormatValuesToControl(simpleTextRegion);
      return simpleTextRegion;
    }

    /// <summary>
    /// Same pattern as the page number control, with the template kept on the control.
    /// </summary>
    public ISavedDateControl CreateSavedDateControl(string template, TextFormat textFormat)
    {
      var simpleTextRegion = new SavedDateControl {TemplateFormat = template};
      textFormat?.ApplyAllTextFormatValuesToControl(simpleTextRegion);
      return simpleTextRegion;
    }

    /// <summary>
    /// The single converted value is used for both width and height, so the XY plot always starts
    /// square.
    /// </summary>
    public Plots.IPlotControl CreateXYPlotControl(TextFormat textFormat = null)
    {
      var size = WpfUtils.InchesToDips(2.4);
      var plotControl = new Plots.XYPlotControl(new Size(size, size));
      // InitialTextFormat is only overwritten when a format is supplied, so the control's own
      // initial format stays otherwise.
      if (textFormat != null)
        plotControl.InitialTextFormat = textFormat;
      return plotControl;
    }

    /// <summary>
    /// Unlike the XY plot, no initial size is passed to the polar plot.
    /// </summary>
    public Plots.IPlotControl CreatePolarPlotControl(TextFormat textFormat = null)
    {
      var plotControl = new Plots.PolarPlotControl();
      if (textFormat != null)
        plotControl.InitialTextFormat = textFormat;
      return plotControl;
    }

    /// <summary>
    /// Contour and 3D plots take no text format and get no further setup.
    /// </summary>
    public Plots.IPlotControl<Plots.XyzEquation> CreateContourPlotControl()
    {
      return new Plots.Contour.View.ContourPlotControl();
    }

    public Plots.IPlotControl<Plots.XyzEquation> Create3DPlotControl()
    {
      return new Plots.Plot3D.View.PlotControl3D();
    }

    /// <summary>
    /// With dimensions, the row and column counts size the table; with null, the parameterless
    /// constructor decides the layout.
    /// </summary>
    public ISpecTableControl CreateSpecTableControl(TableCoordinate? dimensions)
    {
      return (dimensions != null)
        ? new SpecTableControl(dimensions.Value.Row, dimensions.Value.Column)
        : new SpecTableControl();
    }
    /// <summary>
    /// Data must be a two-dimensional string array; any other array type makes the cast throw
    /// InvalidCastException, while a null reference passes the cast as null.
    /// </summary>
    public ISpecTableControl CreateSpecTableControl(Array data)
    {
      return new SpecTableControl((string[,])data);
    }

    /// <summary>
    /// The optional cell size goes to the constructor unchanged; this and the aggregate controls
    /// below all share the singleton region factory.
    /// </summary>
    public Mathboard.IAggregateMathboardControl CreateSolveBlockControl(Size? gridCellSize)
    {
      return new SolveBlockControl(gridCellSize)
      {
        RegionFactory = RegionFactory.Instance
      };
    }

    public Mathboard.IAggregateMathboardControl CreateExcelComponentControl(Size? gridCellSize)
    {
      return new ExcelComponent.ExcelComponentControl(gridCellSize)
      {
        RegionFactory = RegionFactory.Instance
      };
    }

    /// <summary>
    /// Options and container path are handed to the static creator, which builds the control.
    /// </summary>
    public ExcelComponent.IOleObjectControl CreateOleObjectControl(
      ExcelComponent.OleObjectControlCreationOptions creationOptions,
      string oleContainerPath)
    {
      return ExcelComponent.OleObjectControl.Create(creationOptions, oleContainerPath);
    }

    public Mathboard.IAggregateMathboardControl CreateChartComponentControl(Size? gridCellSize)
    {
      return new ExcelComponent.View.ChartComponentControl(gridCellSize)
      {
        RegionFactory = RegionFactory.Instance
      };
    }

    public ICollapsibleAreaControl CreateCollapsibleAreaControl(Size? gridCellSize)
    {
      return new CollapsibleArea.CollapsibleAreaControl(gridCellSize)
      {
        RegionFactory = RegionFactory.Instance
      };
    }

    /// <summary>
    /// The region factory is set through the IRegionFactoryOwner interface after construction
    /// rather than in an initializer.
    /// </summary>
    public Include.IIncludeWorksheetControl CreateIncludeControl()
    {
      var includeControl = new Include.IncludeWorksheetControl();
      ((IRegionFactoryOwner)includeControl).RegionFactory = RegionFactory.Instance;
      return includeControl;
    }

    /// <summary>
    /// Parameterless overload; the overload below passes a grid cell size instead.
    /// </summary>
    public IWorksheetPage CreateWorksheetPageControl() => new WorksheetPageControl();

    /// <summary>
    /// Creates the worksheet page view.
    /// </summary>
    /// <param name="gridCellSize">Size of the grid cell.</param>
    /// <returns>Page view.</returns>
    public IWorksheetPage CreateWorksheetPageControl(Size? gridCellSize) =>
      new WorksheetPageControl(gridCellSize);

    /// <summary>
    /// Creates the selection dragger.
    /// </summary>
    /// <param name="draggingOn">The dragging source.</param>
    /// <param name="startLocation">Starting location in coordinates relative to draggingOn.</param>
    public ISelectionDragger CreateSelectionDragger(object draggingOn,
      Point startLocation)
      => new SelectionDragger(draggingOn as UIElement, startLocation);

    /// <summary>
    /// Creates the header footer control.
    /// </summary>
    /// <param name="gridCellSize">Size of the grid cell.</param>
    /// <param name="role">Header footer role.</param>
    /// <returns>
    /// A control instance.
    /// </returns>
    public IHeaderFooterControl CreateHeaderFooterControl(Size? gridCellSize, HeaderFooterRole role)
      => new HeaderFooterControl(gridCellSize, role);

    /// <summary>
    /// Creates a header/footer zombie.
    /// </summary>
    /// <param name="headerFooter">The header/footer to be zombified.</param>
    /// <returns>
    /// A zombie instance.
    /// </returns>
    public IHeaderFooterZombie CreateHeaderFooterZombieControl(IHeaderFooterControl headerFooter) =>
      new HeaderFooterZombie(headerFooter);

    /// <summary>
    /// Creates a page break control.
    /// </summary>
    /// <returns>
    /// Page break control instance.</returns>
    public IWorksheetPageBreak CreatePageBreakControl() => new WorksheetPageBreak();

    /// <summary>
    /// Wraps the given item, mirroring the header/footer zombie creator above.
    /// </summary>
    public IWhiteboardItemZombie CreateWhiteboardItemZombie(IWhiteboardItem item) =>
      new WhiteboardItemZombie(item);
    #endregion
    #region IService Members

    /// <summary>
    /// Only stored and read back; nothing in this class consults the flag.
    /// </summary>
    public bool IsConnected { get; set; }
    #endregion
  }
}
