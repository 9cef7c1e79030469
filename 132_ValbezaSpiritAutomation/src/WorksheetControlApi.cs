using System;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Whiteboard;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Test facade over the worksheet of one engineering document: regions are inserted by the
    /// worksheet commands a user runs (at the insertion point), and each Create... returns the API
    /// of the region the worksheet made active. Keys, text and equation commands go to the focused
    /// element of the worksheet, or to the worksheet itself.
    /// </summary>
    public class WorksheetControlApi : EquationCommandsApi
    {
        /// <summary>
        /// Read on every use, so an API built on a getter follows the document it gives now.
        /// </summary>
        private readonly Func<EngineeringDocument> _documentGetter;

        public WorksheetControlApi(EngineeringDocument document) : this(() => document)
        {
        }

        public WorksheetControlApi(Func<EngineeringDocument> documentGetter) : base(() => documentGetter()?.Worksheet)
        {
            _documentGetter = documentGetter;
        }

        private EngineeringDocument Document => _documentGetter();

        private WorksheetControl Worksheet => Document.Worksheet;

        /// <summary>
        /// When set, relative file names are taken from the current directory (the test folder),
        /// else from the working directory of the settings (<see cref="ApiHelper.GetFileNameAndPath"/>).
        /// </summary>
        public bool TestFolderAsDefault { get; private set; }

        public void SetTestFolderAsDefault(bool testFolderAsDefault)
        {
            TestFolderAsDefault = testFolderAsDefault;
        }

        public virtual string WindowTitle => Document.DisplayWindowTitle;

        /// <summary>
        /// The name the document's tab shows.
        /// </summary>
        public virtual string TabName => Document.DisplayDocumentName;

        /// <summary>
        /// The icon the document's tab shows, or null.
        /// </summary>
        public virtual string TabIconName => Document.DocumentTabIcon;

        public WorksheetPageLayoutApi PageLayout => new WorksheetPageLayoutApi(Worksheet.PageLayout);

        public void SetCustomPageMarginInDips(Thickness? margin)
        {
            ExecuteCommand(WorksheetCommands.SetCustomPageMarginInDipsCommand, margin, FocusedElement);
        }

        #region Files

        public virtual void OpenWorksheet(string fileName)
        {
            var result = Document.OpenFileAndUpdateCWDState(ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault));
            if (result.LoadException != null)
            {
                throw result.LoadException;
            }
        }

        /// <summary>
        /// Without a name the document is saved to its own file.
        /// </summary>
        public virtual void SaveWorksheet(string fileName)
        {
            var path = string.IsNullOrEmpty(fileName)
                ? Document.FilePath
                : ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault);
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException("The worksheet has no file yet; give a file name.");
            }

            var exception = Document.SaveFileAndUpdateCWDState(path, null, out _);
            if (exception != null)
            {
                throw exception;
            }
        }

        public virtual void SaveWorksheetAs(string fileName)
        {
            SaveWorksheet(ApiHelper.GetFileNameAndPath(fileName, TestFolderAsDefault));
        }

        #endregion

        #region Insertion point and navigation

        public Point InsertionPoint => Worksheet.InsertionPoint;

        public void SetInsertionPoint(Point point)
        {
            Worksheet.InsertionPoint = point;
        }

        public override void Activate()
        {
            Worksheet.Activate();
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Moves to the next region as the Tab key does.
        /// </summary>
        public void MoveToNextRegion()
        {
            ViewModel.HandleTab(FocusNavigationDirection.Next);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Moves to the previous region as Shift+Tab does.
        /// </summary>
        public void MoveToPreviousRegion()
        {
            ViewModel.HandleTab(FocusNavigationDirection.Previous);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Commits (calculates) the active or selected regions, or the whole worksheet when none is.
        /// </summary>
        public void Evaluate()
        {
            ExecuteCommand(EquationCommands.Commit, null, Worksheet);
        }

        public void RemoveActiveRegion()
        {
            ExecuteCommand(WhiteboardCommands.DeleteActiveItem, null, Worksheet);
        }

        #endregion

        #region Active region

        /// <summary>
        /// The API of the active region; inside a region that holds regions (a solve block, a
        /// component) the API of the region active there, down to the innermost one.
        /// </summary>
        public object GetActiveDescendantApi()
        {
            IWhiteboardItemContainer parentContainer = null;
            object item = Worksheet.ActiveItem;
            while (item is IWhiteboardControl whiteboard && whiteboard.ActiveItem != null)
            {
                parentContainer = whiteboard;
                item = whiteboard.ActiveItem;
            }

            return ApiHelper.GetApiWrapper(item as UIElement, parentContainer);
        }

        /// <summary>
        /// The control of the innermost active region (see <see cref="GetActiveDescendantApi"/>),
        /// or null when no region is active.
        /// </summary>
        public FrameworkElement GetUnwrappedActiveRegion()
        {
            object item = Worksheet.ActiveItem;
            while (item is IWhiteboardControl whiteboard && whiteboard.ActiveItem != null)
            {
                item = whiteboard.ActiveItem;
            }

            return item as FrameworkElement;
        }

        #endregion

        #region Inserting regions

        public EquationControlApi CreateEquationControl(string sExpression)
        {
            return Insert(WorksheetCommands.NewMathRegion, sExpression) as EquationControlApi;
        }

        public TextRegionApi CreateTextboxControl(string text)
        {
            return Insert(WorksheetCommands.NewTextRegion, text) as TextRegionApi;
        }

        public ParagraphApi CreateTextBlockControl(string text)
        {
            return Insert(WorksheetCommands.NewParagraph, text) as ParagraphApi;
        }

        public ImageControlApi CreateImageControl()
        {
            return Insert(WorksheetCommands.NewImageRegion, null) as ImageControlApi;
        }

        /// <param name="equation">An XyEquation with the axis expressions, or null for an empty plot.</param>
        public PlotControlApi CreateXYPlotControl(object equation)
        {
            return Insert(WorksheetCommands.NewPlot, equation) as PlotControlApi;
        }

        /// <param name="equation">An XyEquation with the axis expressions, or null for an empty plot.</param>
        public PlotControlApi CreatePolarPlotControl(object equation)
        {
            return Insert(WorksheetCommands.NewPolarPlot, equation) as PlotControlApi;
        }

        /// <param name="equation">An XyzEquation with the expressions, or null for an empty plot.</param>
        public ContourPlotControlApi CreateContourPlotControl(object equation)
        {
            return Insert(WorksheetCommands.NewContourPlot, equation) as ContourPlotControlApi;
        }

        /// <param name="equation">An XyzEquation with the expressions, or null for an empty plot.</param>
        public PlotControl3DApi Create3DPlotControl(object equation)
        {
            return Insert(WorksheetCommands.New3DPlot, equation) as PlotControl3DApi;
        }

        /// <param name="size">Rows and columns, or null for one row and one column.</param>
        public SpecTableControlApi CreateSpecTableControl(TableCoordinate? size)
        {
            return Insert(WorksheetCommands.NewSpecTable, size) as SpecTableControlApi;
        }

        public SolveBlockApi CreateSolveBlockControl()
        {
            return Insert(WorksheetCommands.NewSolveBlock, null) as SolveBlockApi;
        }

        public ExcelComponentApi CreateExcelComponentControl()
        {
            return Insert(WorksheetCommands.NewExcelComponent, null) as ExcelComponentApi;
        }

        public ChartComponentApi CreateChartComponentControl()
        {
            return Insert(WorksheetCommands.NewChartComponent, null) as ChartComponentApi;
        }

        /// <summary>
        /// Inserts a new object of the server registered under the ProgId.
        /// </summary>
        public OleObjectControlApi CreateOleObjectControl(string progId)
        {
            return Insert(WorksheetCommands.InsertOleObject, new OleObjectControl.CreationMethodWithProgId(progId)) as OleObjectControlApi;
        }

        /// <summary>
        /// Inserts the file as an object, embedded or, with <paramref name="link"/>, linked.
        /// </summary>
        public OleObjectControlApi CreateOleObjectControlFromFile(string filePath, bool link)
        {
            var path = ApiHelper.GetFileNameAndPath(filePath, TestFolderAsDefault);
            return Insert(WorksheetCommands.InsertOleObject, new OleObjectControl.CreationMethodFromFile(path, link)) as OleObjectControlApi;
        }

        public IncludeWorksheetControlApi CreateIncludeControl(string filePath)
        {
            var path = ApiHelper.GetFileNameAndPath(filePath, TestFolderAsDefault);
            return Insert(WorksheetCommands.NewIncludeRegion, path) as IncludeWorksheetControlApi;
        }

        public RegionApi CreatePageNumberControl(string template)
        {
            return Insert(WorksheetCommands.NewPageNumberRegion, template) as RegionApi;
        }

        public RegionApi CreateSavedDateControl(string format)
        {
            return Insert(WorksheetCommands.NewSavedDateRegion, format) as RegionApi;
        }

        public RegionApi CreateFileNameControl()
        {
            return Insert(WorksheetCommands.NewFileNameRegion, null) as RegionApi;
        }

        public RegionApi CreateFilePathControl()
        {
            return Insert(WorksheetCommands.NewFilePathRegion, null) as RegionApi;
        }

        /// <summary>
        /// Runs the insert command where the user's input is, then returns the API of the region
        /// the worksheet activated.
        /// </summary>
        private object Insert(RoutedCommand command, object parameter)
        {
            ExecuteCommand(command, parameter, FocusedElement);
            return GetActiveDescendantApi();
        }

        #endregion

        private IWorksheetViewModel ViewModel => (IWorksheetViewModel)Worksheet.DataContext;

        /// <summary>
        /// A command the target cannot run raises a development assertion (an exception under
        /// test), so a refused insert does not pass silently.
        /// </summary>
        private static void ExecuteCommand(RoutedCommand command, object parameter, IInputElement target)
        {
            RegionCommands.ExecuteCommandWithAssertion(command, parameter, target);
            WpfUtils.DoEvents();
        }
    }
}
