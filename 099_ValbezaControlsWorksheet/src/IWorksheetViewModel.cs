/*
 * Defines the view model for a whole worksheet: pages and visible pages, plus the content, header
 * and footer sections with their text formats and display options. It also covers the active and
 * selected items, factories for each kind of control, and keyboard, mouse and text-input handlers.
 * Calculation switches, search, navigation and the application of persisted data complete it. It
 * raises Changed, StartingPageNumberChanged, CurrentElementChanged and DictionaryUpdated, exposes
 * a PageManager for page work, and must be disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using DevComponents.WpfRibbon;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Include;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Worksheet.Printing;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using Valbeza.Wpf.Printing;
using Valbeza.Wpf.Text;
using IWhiteboardItem = Valbeza.Controls.Core.IWhiteboardItem;
namespace Valbeza.Controls.Worksheet;

public interface IWorksheetViewModel : INotifyPropertyChanged, IDisposable {
    Point InsertionPoint { get; set; }
    /// <summary>
    /// Shows the message chosen by messageId and returns an int result to the caller.
    /// </summary>
    int DisplayMessageId(worksheetMessageIdType messageId);
    ObservableRangeCollection<IWorksheetPage> VisiblePages { get; }
    ObservableRangeCollection<IWorksheetPage> Pages { get; }
    int PageCount { get; }
    /// <summary>
    /// StartingPageNumber and TotalPagesOffset can be set, while PageCount is read-only.
    /// </summary>
    int StartingPageNumber { get; set; }
    event Action StartingPageNumberChanged;
    int TotalPagesOffset { get; set; }
    double WorksheetHeight { get; }
    double HeaderTop { get; }
    double FooterTop { get; }
    PageLayoutMode WorksheetPageLayoutMode { get; set; }
    WorksheetPageLayout PageLayout { get; }
    double WorksheetPageLayoutDisplayHeight { get; }
    IWorksheetPageManager PageManager { get; }
    TextFormat GetCurrentTextFormatClone(TextFormat inputTextFormat);
    event EventHandler Changed;
    IWhiteboardItem ActiveItem { get; }
    /// <summary>
    /// ActiveDescendant and SelectedDescendants sit beside ActiveItem and SelectedItems, with their
    /// own getters.
    /// </summary>
    IWhiteboardItem ActiveDescendant { get; }
    IList<IWhiteboardItem> SelectedDescendants { get; }
    ObservableRangeCollection<IWhiteboardItem> WorksheetItems { get; }
    /// <summary>
    /// Exposed only as INotifyCollectionRangeChanged, so listeners can follow selection changes but
    /// cannot replace the collection.
    /// </summary>
    INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems { get; }
    IEnumerable<IWhiteboardItem> ActiveOrSelectedItems { get; }
    DragMode CurrentDragMode { get; set; }
    IWorksheetSection ActiveSection { get; }
    int CurrentPageNumber { get; }
    bool EnableEditCurrentPageNumber { get; set; }
    bool IsContentActive { get; }
    bool IsHeaderActive { get; }
    bool IsFooterActive { get; }
    bool IsFirstPageHeaderActive { get; }
    bool IsFirstPageFooterActive { get; }
    Thickness NonprintableSpaceButtonPosition { get; }
    double NonprintableSpaceButtonHeight { get; }
    TextFormat ContentTextFormat { get; set; }
    TextFormat HeaderTextFormat { get; set; }
    TextFormat FooterTextFormat { get; set; }
    TextFormat FirstPageHeaderTextFormat { get; set; }
    TextFormat FirstPageFooterTextFormat { get; set; }
    bool IsFirstPageHeaderFooterDifferent { get; set; }
    bool DisplayGrid { get; set; }
    bool IsSolveBlockLabelVisible { get; set; }
    bool DisplayHFGrid { get; set; }
    bool DisplayFrame { get; set; }
    bool DisplayHeaderFrame { get; set; }
    bool DisplayFooterFrame { get; set; }
    bool UseMajorGridLines { get; set; }
    bool UseHFMajorGridLines { get; set; }
    NumberFormat DisplayNumberFormat { get; set; }
    MatrixFormat ResultMatrixFormat { get; set; }
    IDictionary<IdLabels, ExtendedFont> LabeledIdFormat { get; set; }
    IWorksheetContent WorksheetContent { get; }
    IHeaderFooterControl Header { get; }
    IHeaderFooterControl Footer { get; }
    IHeaderFooterControl FirstPageHeader { get; }
    IHeaderFooterControl FirstPageFooter { get; }
    /// <summary>
    /// Set-only, so callers can push the saved state in but cannot read it back through this
    /// interface.
    /// </summary>
    bool IsSavedWorksheet { set; }
    void AddItemAtLocation ( IWhiteboardItem item, Point location );
    IEquationControl CreateNewEquation(String sExpression);
    void SetStyleValues(TextFormat textFormat, ITextStyle style);
    IImageControl CreateImageControl();
    /// <summary>
    /// text defaults to null, as does the text parameter of CreateTextBlockControl.
    /// </summary>
    IRichTextBase CreateTextboxControl(String text = null);
    IFileNameControl CreateFileNameControl();
    IFilePathControl CreateFilePathControl();
    IPageNumberControl CreatePageNumberControl(string template);
    ISavedDateControl CreateSavedDateControl(string template);
    IPlotControl CreateXYPlotControl();
    IPlotControl CreatePolarPlotControl();
    /// <summary>
    /// Unlike the XY and polar factories, the contour factory returns a plot control typed to
    /// XyzEquation.
    /// </summary>
    IPlotControl<XyzEquation> CreateContourPlotControl();
    /// <summary>
    /// dimensions is nullable, so a table can be requested without a size.
    /// </summary>
    ISpecTableControl CreateSpecTableControl ( TableCoordinate? dimensions ) ;
    /// <summary>
    /// The solve block factory and the two component factories that follow all return
    /// IAggregateMathboardControl.
    /// </summary>
    IAggregateMathboardControl CreateSolveBlockControl();
    IAggregateMathboardControl CreateExcelComponentControl();
    IAggregateMathboardControl CreateChartComponentControl();
    IParagraphControl CreateTextBlockControl(string text = null);
    IIncludeWorksheetControl CreateIncludeControl ( string filePath );
    IWorksheetPageBreak CreatePageBreakControl ();
    /// <summary>
    /// creationMethod selects how the embedded object control is created.
    /// </summary>
    IOleObjectControl CreateOleObjectControl ( OleObjectControlCreationMethod creationMethod );
    /// <summary>
    /// The get and set pair both work in worksheet coordinates, as the worksheetLocation parameter
    /// shows.
    /// </summary>
    Point GetWorksheetSectionItemLocation(IWhiteboardItem item);
    void SetWorksheetSectionItemLocation(IWhiteboardItem item, Point worksheetLocation);
    /// <summary>
    /// HandleTextInput and HandleKeyDown return a bool, while HandleDelete and the other key
    /// handlers that follow return nothing.
    /// </summary>
    bool HandleTextInput(string text);
    bool HandleKeyDown(KeyEventArgs args);
    void HandleDelete();
    void HandleBackspace();
    void HandleEnter();
    void HandleTab(FocusNavigationDirection direction);
    void HandleControlEnter();
    void HandleSelectAll();
    void HandleBlockedPreviewMouseButton(object originalSource);
    bool CanDeleteVerticalSpace(Direction direction);
    void DeleteActiveItem();
    /// <summary>
    /// includeActiveItem tells the toggle whether to take the active item into account as well.
    /// </summary>
    void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem);
    void SelectContiguous ( IWhiteboardItem item );
    void SelectItem(IWhiteboardItem item);
    void SelectItems(IEnumerable<IWhiteboardItem> items);
    void ClearSelection();
    /// <summary>
    /// The two points give opposite corners of the area whose items are selected in the given
    /// worksheet control.
    /// </summary>
    void SelectItemsInBounds(IWorksheetControl worksheet, Point start, Point end);
    void OnRequestMoveAndResize(IWorksheetControl worksheetControl, ResizeEventMouseArgs args);
    void HandleCaretLeavesTextArea(IWorksheetControl worksheetControl, CommonRoutedEvents.CaretLeavesTextRegionEventArgs args);
    /// <summary>
    /// Both preview handlers and both plain mouse handlers return a bool. HandleMouseDown also
    /// receives alreadyHandled, so it knows whether the event was handled earlier.
    /// </summary>
    bool HandlePreviewMouseDown(object originalSource, Point position, bool activateSection, bool rightButton);
    bool HandleMouseDown ( object originalSource, bool alreadyHandled );
    bool HandlePreviewMouseUp(object originalSource);
    bool HandleMouseUp(object originalSource, Point position, bool rightButton);
    bool GetItemIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item);
    /// <summary>
    /// Each of the header, footer and content sections has an activation overload without a point
    /// and one that takes an insertion point.
    /// </summary>
    void ActivateHeader ( ) ;
    void ActivateFooter ( ) ;
    void ActivateContent ( ) ;
    void ActivateHeader ( Point insertionPoint ) ;
    void ActivateFooter ( Point insertionPoint ) ;
    void ActivateContent ( Point insertionPoint ) ;
    void InsertPageBreak() ;
    void ExpandToIncludePoint ( Point pointToInclude ) ;
    double WidthWithNonprintableSpace { get; }
    void PopulateZombies();
    void ScrollToActiveArea() ;
    void Activate(IWorksheetControl worksheetControl);
    void MoveItem(IWhiteboardItem item, Point point);
    void MoveItemsBy(IEnumerable<IWhiteboardItem> items, Vector offset);
    bool HideFromCalculationButtonChecked{ get; set; }
    bool HideFromCalculationButtonEnabled{ get; set; }
    bool IsCalculationsEnabled{ get; set; }
    bool IsCalculating { get; }
    bool IsAutoCalcOn{ get; set; }
    /// <summary>
    /// IsAutoCalcChecked, IsCalculating and PreRecalculateAll are read-only, while IsAutoCalcOn and
    /// IsCalculationsEnabled can be set.
    /// </summary>
    bool IsAutoCalcChecked{ get; }
    bool PreRecalculateAll{ get; }
    StaticMathFormat ContentMathFormat{ get; set; }
    bool OleObjectAutoResize { get; set; }
    string DisplayFilePath{ get; set; }
    IRestrictedAreaAlignmentGrid WorksheetGrid { get; }
    XmlLanguage CurrentProofingLanguage { get; }
    IWorksheetVisualHelper VisualHelper { get; }
    IWorksheetPage ActivePage { get; }
    /// <summary>
    /// Takes pageNumber as object, so callers can pass it without a prior conversion.
    /// </summary>
    void HandleGoToPage(object pageNumber);
    IPageSnapshot GetPageSnapshot(int pageIndex);
    PageIndexRange GetPagesContaining(IWhiteboardItem item);
    event Action CurrentElementChanged;
    int GetItemWorksheetPageIndex(IWhiteboardItem item);
    IList<IWhiteboardItem> GetWorksheetItemParts(IWhiteboardItem item);
    /// <summary>
    /// Runs one search step from the caret or not, in the given LogicalDirection, with FindOptions.
    /// It returns a bool and takes a list of int pairs for subscript positions.
    /// </summary>
    bool FindOnce ( string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions ) ;
    void ToggleInputRegions();
    void ToggleOutputRegions();
    bool CanToggleRegionsAsInput();
    bool CanToggleRegionsAsOutput();
    void ImportData(string fileName);
    bool CanImportData();
    bool HandleRequestBringIntoView(DependencyObject intoViewObject, Rect bringIntoViewRect);
    IDictionary<IdLabels, ExtendedFont> GetDefaultLabeledIdFormat();
    /// <summary>
    /// Receives the routine that copies items, as a delegate that takes the items and returns a
    /// bool.
    /// </summary>
    void SetCopyWhiteboardItemsDelegate(Func<IEnumerable<IWhiteboardItem>, bool> copyWhiteboardItems);
    void HandleTabOutOfText(CustomRoutedEventArgs<FocusNavigationDirection> eventArgs);
    /// <summary>
    /// The callback gets each item and a bool and returns a bool. isWorksheetContentItems marks
    /// whether the given collection comes from the worksheet content, and the shorter overload
    /// takes only the callback.
    /// </summary>
    void TraverseWhiteboardItems(IEnumerable<IWhiteboardItem> wbiCollection, Func<IWhiteboardItem, bool, bool> function, bool isWorksheetContentItems);
    void TraverseWhiteboardItems(Func<IWhiteboardItem, bool, bool> function);
    bool IsValidInsertionPoint(Point point);
    void ApplyWorksheetData(IWorksheetPersistentData worksheetData);
    void RefreshDictionary();
    event Action DictionaryUpdated;
    /// <summary>
    /// Takes a CultureInfo, while CurrentProofingLanguage is exposed as an XmlLanguage.
    /// </summary>
    void HandleSetCurrentProofingLanguage ( CultureInfo argsParameter ) ;
    void OnRequestRestoreInsertionPoint ( IWorksheetControl worksheetControl, RoutedEventArgs eventArgs ) ;
    void RequestNavigateHandler(IWorksheetControl worksheetControl, System.Windows.Navigation.RequestNavigateEventArgs eventArgs);
    bool HasScriptableControls { get; set; }
    bool IsRegionBorderShown { get; set; }
    /// <summary>
    /// A separate call from the IsRegionBorderShown setter above.
    /// </summary>
    void UpdateIsRegionBorderShownState();
    void ToggleIsSolveBlockLabelVisible();
}
