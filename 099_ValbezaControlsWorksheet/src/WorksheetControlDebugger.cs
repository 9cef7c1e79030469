/*
 * Provides two debug-only diagnostics for the worksheet in the active document, toggled through
 * OnModeChanged on a lazily created singleton. One is a grid window that tabulates layout,
 * insertion point, page and scroll values across several coordinate systems. The other is a status
 * bar counter, coloured adorners and a live preview window that show which pages and items count
 * as visible. Both derive from DebuggedObject, whose constructor resolves the WorksheetControl,
 * its WorksheetViewModel and its ScrollViewer from the main window's active document property,
 * then watches that property to rebind when the tab changes. The order of calls is: the base
 * constructor fills references, the derived constructor builds its UI, InitializeUI calls
 * SubscribeEvents, and Dispose reverses this by unsubscribing, dropping the tab watch and
 * destroying the UI.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;
using Binding = System.Windows.Data.Binding;
using MessageBox = System.Windows.MessageBox;

namespace Valbeza.Controls.Worksheet
{
    public partial class WorksheetControlDebugger : IWorksheetControlDebugger
    {
        #region Predefined Commands

        /// <summary>
        /// The Visible Objects Debugging UI Command
        /// </summary>
        public const string VisibleObjectsCommand = "Visible Objects Debugging Command";

        /// <summary>
        /// The WorksheetControl UI Debugging Command
        /// </summary>
        public const string WorksheetControlUICommand = "WorksheetControl UI Debugging Command";

        #endregion


        #region Nested Classe:Abstact Class - Represents Common Debugged Object

        /// <summary>
        /// Shared base for both debuggers: resolves the worksheet objects once, follows active-tab
        /// changes, and defines the subscribe/unsubscribe/destruct hooks that its constructor, tab
        /// handler and Dispose call in a fixed order.
        /// </summary>
        private abstract class DebuggedObject : IDisposable
        {
            #region Nested Type: Delegates

            /// <summary>
            /// Signature of AskedCloseInstance. It takes no arguments because the owner subscribes
            /// a separate handler to each debugger instance and so already knows which one raised
            /// it.
            /// </summary>
            public delegate void CloseInstance();

            #endregion


            #region Fields

            /// <summary>
            /// Set to true in the constructor and back to false at the end of Dispose.
            /// HandlerOnActiveTabChanged rebinds only while it is true.
            /// </summary>
            private bool _isDebuggingEnabled;

            /// <summary>
            /// Filled by FillDataForDebugging and replaced on each tab switch. Derived classes read
            /// these in SubscribeEvents and in their handlers, which all run after the base
            /// constructor has set them.
            /// </summary>
            protected WorksheetControl WorksheetControlInst;
            protected WorksheetViewModel WorksheetViewModelInst;
            protected ScrollViewer ScrollViewerInst;

            /// <summary>
            /// Kept so that Dispose can pass the same property and window to
            /// RemovePropertyChangedHandler that were used for the subscription.
            /// </summary>
            private DependencyProperty _activeDocumentProperty;
            private DependencyObject _spiritMainWindowDependencyObject;

            #endregion


            #region Constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="DebuggedObject"/> class.
            /// </summary>
            /// <param name="spiritMainWindow">The spirit main window.</param>
            /// <param name="activeDocumentProperty">The active document property.</param>
            protected DebuggedObject(object spiritMainWindow, DependencyProperty activeDocumentProperty)
            {
                DebugTools.DevAssert(_isDebuggingEnabled == false, "Debugging already enabled.");
                // The flag is set before the tab watch is attached, so the first tab change after
                // construction is already allowed to rebind.
                _isDebuggingEnabled = true;

                // The main window arrives as object. The as-cast gives null for anything that is
                // not a DependencyObject, and the GetValue call below needs it to be non-null.
                DependencyObject spiritMainWindowDO = spiritMainWindow as DependencyObject;

                DebugTools.DevAssert(spiritMainWindowDO != null, "SpiritMainWindow should be DependencyObject.");

                // Reads the current value of the caller-supplied property. The value must be an
                // IEngineeringDocument that is also a ContentControl, because FillDataForDebugging
                // casts it to ContentControl.
                IEngineeringDocument engineeringDocument = spiritMainWindowDO.GetValue(activeDocumentProperty) as IEngineeringDocument;

                DebugTools.DevAssert(engineeringDocument != null, "IEngineeringDocument should not be null.");

                // References are filled before the tab watch exists, so the tab handler always
                // finds populated fields to unsubscribe from.
                FillDataForDebugging(engineeringDocument);

                // The derived constructor body runs after this returns, so SubscribeEvents has not
                // been called yet; InitializeUI does that later.
                SubscribeOnActiveTabChangedEvent(activeDocumentProperty, spiritMainWindowDO);
            }

            #endregion


            #region Private Methods

            /// <summary>
            /// Fill the Data For Debugged objects.
            /// </summary>
            /// <param name="engineeringDocument">The IEngineeringDocument object.</param>
            private void FillDataForDebugging(IEngineeringDocument engineeringDocument)
            {
                // The direct cast throws if the document is not a ContentControl. The as-cast
                // leaves the field null when the Content is not a WorksheetControl.
                WorksheetControlInst = ((ContentControl)engineeringDocument).Content as WorksheetControl;

                DebugTools.DevAssert(WorksheetControlInst != null, "WorksheetControl should not be null.");

                WpfUtils.DoEvents();

                // The view model is taken from the control's DataContext, not from the document,
                // so it follows whatever the control is bound to.
                WorksheetViewModelInst = WorksheetControlInst.DataContext as WorksheetViewModel;

                DebugTools.DevAssert(WorksheetViewModelInst != null, "WorksheetViewModel should not be null.");

                WorksheetVisualHelper worksheetVisualHelper = new WorksheetVisualHelper();

                Rect scrollViewerRect;
                // Only the returned IScrollInfo is used; the rectangle from the out parameter is
                // discarded.
                IScrollInfo scrollViewerInfo = worksheetVisualHelper.GetScrollViewerRect(WorksheetControlInst, out scrollViewerRect);

                DebugTools.DevAssert(scrollViewerInfo != null, "IScrollInfo should not be null.");

                // The ScrollViewer is reached through the scrolling panel's ScrollOwner, not by a
                // visual-tree search.
                ScrollViewerInst = scrollViewerInfo.ScrollOwner;

                DebugTools.DevAssert(ScrollViewerInst != null, "ScrollViewer should not be null.");
            }

            /// <summary>
            /// Subscribe on active tab changed event
            /// </summary>
            /// <param name="activeDocumentProperty">The active document property.</param>
            /// <param name="spiritMainWindowDependencyObject">The spirt main window dependency object.</param>
            private void SubscribeOnActiveTabChangedEvent(DependencyProperty activeDocumentProperty, DependencyObject spiritMainWindowDependencyObject)
            {
                _activeDocumentProperty = activeDocumentProperty;
                _spiritMainWindowDependencyObject = spiritMainWindowDependencyObject;

                // The same method group is passed to RemovePropertyChangedHandler later, so the
                // removal matches this registration.
                DependencyPropertyChangeManager.AddPropertyChangedHandler(_activeDocumentProperty, _spiritMainWindowDependencyObject, HandlerOnActiveTabChanged);
            }

            /// <summary>
            /// UnSubscribe On Active Tab Changed Event.
            /// </summary>
            private void UnSubscribeOnActiveTabChangedEvent()
            {
                // Uses the property and window stored at subscription time, even if the active
                // document has changed since then.
                DependencyPropertyChangeManager.RemovePropertyChangedHandler(_activeDocumentProperty, _spiritMainWindowDependencyObject, HandlerOnActiveTabChanged);
            }

            /// <summary>
            /// Handler On Active Tab Changed event.
            /// </summary>
            /// <param name="sender">The sender</param>
            /// <param name="e">The DependencyPropertyChangedEventArgs instance containing the event data.</param>
            private void HandlerOnActiveTabChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                // Rebinds only while debugging is enabled and the new document hosts a
                // WorksheetControl. Otherwise the previous document stays bound.
                ContentControl newDocument = e.NewValue as ContentControl;
                if (_isDebuggingEnabled && e.NewValue is IEngineeringDocument && newDocument != null && newDocument.Content is WorksheetControl)
                {
                    // Handlers are detached while the fields still point at the old document's
                    // objects. If the fields were refilled first, the old view model and scroll
                    // viewer would keep the handlers and the new ones would get a second set.
                    UnSubscribeEvents();

                    FillDataForDebugging(e.NewValue as IEngineeringDocument);

                    // In both derived classes SubscribeEvents also pushes the new document's
                    // current values into the debugger UI, so no separate refresh is needed after
                    // a switch.
                    SubscribeEvents();
                }
            }

            #endregion


            #region Private Methods:Abstract

            /// <summary>
            /// Destructs UI instances...
            /// </summary>
            protected abstract void DestructUI();

            /// <summary>
            /// Subscribes events.
            /// </summary>
            protected abstract void SubscribeEvents();

            /// <summary>
            /// UnSubscribes events.
            /// </summary>
            protected abstract void UnSubscribeEvents();

            #endregion


            #region IDisposable Implementation

            /// <summary>
            /// Disposes the DebuggedObjects class.
            /// </summary>
            public virtual void Dispose()
            {
                DebugTools.DevAssert(_isDebuggingEnabled, "Debugging already disabled.");

                // Events are removed first, while the fields still reference the objects they were
                // attached to.
                UnSubscribeEvents();

                UnSubscribeOnActiveTabChangedEvent();

                // The UI is destroyed only after every handler is detached, so no event arriving
                // during teardown can write into a window that is being closed.
                DestructUI();

                // The flag is cleared last, which stops any later tab-change notification from
                // rebinding a disposed debugger.
                _isDebuggingEnabled = false;
            }

            #endregion
            

            #region Private/Protected Methods

            /// <summary>
            /// Asks close parent instance (closes child instances).
            /// </summary>
            protected virtual void AskCloseInstance()
            {
                // Does not dispose anything itself. The owning WorksheetControlDebugger handles
                // the event by calling Dispose and releasing its reference.
                InvokeAskedCloseInstance();
            }

            /// <summary>
            /// Initializes the UI instances...
            /// </summary>
            protected virtual void InitializeUI()
            {
                // Derived constructors call this after building their windows, because
                // SubscribeEvents immediately writes current values into that UI.
                SubscribeEvents();
            }

            #endregion


            #region Events

            /// <summary>
            /// Defines AskedCloseInstance event.
            /// </summary>
            public event CloseInstance AskedCloseInstance;

            /// <summary>
            /// Invokes AskedCloseInstance event.
            /// </summary>
            private void InvokeAskedCloseInstance()
            {
                // Copying the delegate to a local keeps the null test and the call on the same
                // delegate, even if a handler is removed in between.
                CloseInstance handler = AskedCloseInstance;
                if (handler != null)
                {
                    handler();
                }
            }

            #endregion
        }

        #endregion


        #region Nested Class:Sealed Class - WorksheetControl UI Debugger

        /// <summary>
        /// Grid-window debugger. Each handler recomputes a group of values from the worksheet
        /// objects and writes them as text into the cell addressed by a PropertyName row and a
        /// CoordinateSystemName column.
        /// </summary>
        private sealed class WorksheetControlUI : DebuggedObject
        {
            #region Nested Enum: PropertyName

            /// <summary>
            /// Each member's numeric value is its grid row. Only None has an explicit value, so
            /// rows run contiguously from 0 to 41 as declared, and inserting a member shifts every
            /// later row. Members tagged with Description act as category rows, and no handler
            /// writes to them.
            /// </summary>
            private enum PropertyName
            {
                /// <summary>
                /// Row 0 is the header row that holds the coordinate-system names.
                /// UpdateDebugWindowCell ignores writes to it.
                /// </summary>
                [Description("Category")]
                None = 0,

                [Description("Category")]
                WorksheetControlData,
                WorksheetHeight,
                VisiblePagesPadding,

                [Description("Category")]
                PageLayoutData,
                DisplayHeight,
                PageWidthHeight,
                PageBodyWidthHeight,
                PageBodyContentWidth,
                PageMargin,
                GridCellSize,
                LinesPerPage,
                HeaderMargin,
                FooterMargin,

                [Description("Category")]
                InsertioPointHeader,
                InsertionPointHeaderX,
                InsertionPointHeaderY,

                [Description("Category")]
                InsertioPoint,
                InsertionPointX,
                InsertionPointY,
                InsertionPointOnPageNumber,

                [Description("Category")]
                InsertioPointFooter,
                InsertionPointFooterX,
                InsertionPointFooterY,
                
                [Description("Category")]
                Pages,
                PagesCount,
                ActivePageNumber,
                VisiblePagesCount,
                VisiblePagesNumbers,

                [Description("Category")]
                ScrollViewer,
                ViewportHeight,
                ViewportHeightChange,
                ViewportWidth,
                ViewportWidthChange,
                ExtentHeight,
                ExtentHeightChange,
                ExtentWidth,
                ExtentWidthChange,
                VerticalOffset,
                VerticalChange,
                HorizontalOffset,
                HorizontalChange
            };
            #endregion

            #region Nested Enum: CoordinateSystemName

            /// <summary>
            /// Each value is a grid column. None (0) is the label column, so the five named systems
            /// occupy columns 1 to 5, and the member count of 6 is the stride used to find a cell.
            /// </summary>
            private enum CoordinateSystemName
            {
                [Description("Category")]
                None = 0,
                WorksheetItems,
                Worksheet,
                Page,
                HeaderFooter,
                ScrollViewer
            };
            #endregion



            #region Fields

            /// <summary>
            /// Both are created by InitializeDebugWindow and nulled by DestroyDebugWindow. The
            /// order of _grid's children is what UpdateDebugWindowCell indexes into.
            /// </summary>
            private Window _win;
            private Grid _grid;
            /// <summary>
            /// Counted from the member names. With contiguous values these counts equal the largest
            /// value plus one: 42 rows and 6 columns as declared.
            /// </summary>
            private readonly int _propertyNameEnumCount = Enum.GetNames(typeof(PropertyName)).Count();
            private readonly int _coordinateSystemNameEnumCount = Enum.GetNames(typeof(CoordinateSystemName)).Count();

            #endregion


            #region Constructor

            /// <summary>
            /// Initializes the DebuggedObject class.
            /// </summary>
            /// <param name="spiritMainWindow">The SpiritMainWindow instance.</param>
            /// <param name="activeDocumentProperty">The active document property.</param>
            public WorksheetControlUI(object spiritMainWindow, DependencyProperty activeDocumentProperty)
                : base(spiritMainWindow, activeDocumentProperty)
            {
                // The window is built before InitializeUI, because SubscribeEvents calls every
                // handler and each handler writes into the grid.
                InitializeDebugWindow();

                InitializeUI();
            }

            #endregion


            #region DebuggedObject overrided methods

            /// <summary>
            /// Destructs management instances...
            /// </summary>
            protected override void DestructUI()
            {
                // Only the window needs tearing down; Dispose has already detached every handler
                // before this runs.
                DestroyDebugWindow();
            }

            /// <summary>
            /// Subscribes events.
            /// </summary>
            protected override void SubscribeEvents()
            {
                // Each source is checked separately, so a missing page manager or scroll viewer
                // skips only its own subscription.
                if (WorksheetControlInst.PageManager != null)
                {
                    WorksheetControlInst.PageManager.VisiblePages.RangeChanged += OnVisiblePagesCollectionChanged;
                }

                if (WorksheetViewModelInst != null)
                {
                    // The PropertyChanged handler ignores which property changed, so any view
                    // model change refreshes the worksheet height, active page and page count
                    // together.
                    WorksheetViewModelInst.PropertyChanged += OnWorksheetViewModelPropertyChanged;
                    WorksheetViewModelInst.WorksheetContent.InsertionPointSet += OnWorksheetContentInsertionPointSet;
                    WorksheetViewModelInst.Header.Activated += OnHeaderActivated;
                    WorksheetViewModelInst.Footer.Activated += OnFooterActivated;
                    WorksheetViewModelInst.PageLayout.PropertyChanged += OnPageLayoutPropertyChanged;
                }

                if (ScrollViewerInst != null)
                {
                    ScrollViewerInst.ScrollChanged += OnScrollViewerChanged;
                }

                // Each handler is called once with null arguments to fill every cell from the
                // current state, both at start-up and after a tab switch. Most handlers read the
                // instances directly and ignore their arguments; OnScrollViewerChanged falls back
                // to the ScrollViewer when its args are null.
                OnHeaderActivated();
                OnFooterActivated();
                OnVisiblePagesCollectionChanged(null, null);
                OnWorksheetViewModelPropertyChanged(null, null);
                OnWorksheetContentInsertionPointSet();
                OnScrollViewerChanged(null, null);
                OnPageLayoutPropertyChanged(null, null);
            }

            /// <summary>
            /// UnSubscribes events.
            /// </summary>
            protected override void UnSubscribeEvents()
            {
                // Mirrors SubscribeEvents but does no refresh, so cells keep their last text until
                // the next subscription.
                if (WorksheetControlInst.PageManager != null)
                {
                    WorksheetControlInst.PageManager.VisiblePages.RangeChanged -= OnVisiblePagesCollectionChanged;
                }

                if (WorksheetViewModelInst != null)
                {
                    WorksheetViewModelInst.PropertyChanged -= OnWorksheetViewModelPropertyChanged;
                    WorksheetViewModelInst.WorksheetContent.InsertionPointSet -= OnWorksheetContentInsertionPointSet;
                    WorksheetViewModelInst.Header.Activated -= OnHeaderActivated;
                    WorksheetViewModelInst.Footer.Activated -= OnFooterActivated;
                    WorksheetViewModelInst.PageLayout.PropertyChanged -= OnPageLayoutPropertyChanged;
                }

                if (ScrollViewerInst != null)
                {
                    ScrollViewerInst.ScrollChanged -= OnScrollViewerChanged;
                }
            }

            #endregion


            #region Private Methods

            /// <summary>
            /// Initialize DebugWindow.
            /// </summary>
            private void InitializeDebugWindow()
            {
                // The guard makes a second call a no-op while a window exists.
                if (_win == null)
                {
                    _grid = new Grid();

                    // Cells are added row by row, column by column, so the cell for row i and
                    // column j lands at child index i * 6 + j. UpdateDebugWindowCell relies on
                    // this order.
                    for (int i = 0; i < _propertyNameEnumCount; i++)
                    {
                        _grid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = GridLength.Auto
                        });

                        for (int j = 0; j < _coordinateSystemNameEnumCount; j++)
                        {
                            _grid.ColumnDefinitions.Add(new ColumnDefinition()
                            {
                                Width = GridLength.Auto
                            });

                            // Rows alternate in colour (even rows sky blue, odd rows gray). Row 0
                            // and column 0 are bold as headers, and hit testing is off so the
                            // boxes only display text.
                            TextBox txtBox = new TextBox()
                            {
                                Background = i % 2 == 0 ? Brushes.LightSkyBlue : Brushes.LightGray,
                                FontWeight = j == 0 || i == 0 ? FontWeights.Bold : FontWeights.Normal,
                                VerticalAlignment = VerticalAlignment.Stretch,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                IsHitTestVisible = false
                            };

                            // Cell (0,0) holds the corner title, row 0 holds the coordinate-system
                            // names, and column 0 holds property names. All other cells start
                            // without text until a handler writes them.
                            if (i == 0 && j == 0)
                            {
                                txtBox.Text = "Property / Coordinate System";
                            }
                            else if (i == 0)
                            {
                                txtBox.Text = Enum.GetName(typeof(CoordinateSystemName), j);
                            }
                            else if (j == 0)
                            {
                                // Looks up the DescriptionAttribute on the enum field for this
                                // member. A member with no attribute, or whose attribute equals
                                // the type's default instance, is labelled with its name. The
                                // Description("Category") members carry a non-default attribute,
                                // so this branch leaves their label cell without text.
                                Attribute attribute = Attribute.GetCustomAttribute(
                                    ((PropertyName)i).GetType().GetField(((PropertyName)i).ToString()),
                                    typeof(DescriptionAttribute));

                                if (attribute == null || attribute.IsDefaultAttribute())
                                {
                                    txtBox.Text = Enum.GetName(typeof(PropertyName), i);
                                }
                            }

                            // The attached row and column match the insertion-order index, so the
                            // visual position and the child index stay consistent.
                            txtBox.SetValue(Grid.ColumnProperty, j);
                            txtBox.SetValue(Grid.RowProperty, i);

                            _grid.Children.Add(txtBox);
                        }
                    }

                    // The grid is wrapped in an auto-scrolling ScrollViewer so that all 42 rows
                    // stay reachable when the window is shorter than the grid.
                    ScrollViewer scrollViewer = new ScrollViewer()
                    {
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                        Content = _grid
                    };

                    FrameworkElement content = scrollViewer;

                    // Topmost keeps the window above the main window, and ShowActivated false
                    // shows it without taking focus from the worksheet.
                    _win = new Window()
                    {
                        Content = content,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        Title = "WorksheetCotrol UI Debugger",
                        Topmost = true,
                        ShowActivated = false,
                        ResizeMode = ResizeMode.CanResizeWithGrip,
                        Height = 731
                    };

                    // A user closing this window ends the debugger: the Closed handler asks the
                    // owner to dispose it.
                    _win.Closed += WorksheetControlUIDebugClosed;

                    _win.Show();
                }
            }

            /// <summary>
            /// Worksheet control UI debug closed.
            /// </summary>
            private void WorksheetControlUIDebugClosed(object sender, EventArgs e)
            {
                // Forwards the close to the owner through AskedCloseInstance instead of disposing
                // here.
                AskCloseInstance();
            }

            /// <summary>
            /// Destroy DebugWindow.
            /// </summary>
            private void DestroyDebugWindow()
            {
                // The Closed handler is removed before Close, so this close from code does not
                // raise AskCloseInstance again while Dispose is running.
                if (_win != null)
                {
                    _win.Closed -= WorksheetControlUIDebugClosed;

                    _grid = null;
                    _win.Close();
                    _win = null;
                }
            }

            /// <summary>
            /// Updates debug window cell.
            /// </summary>
            /// <param name="propertyName">The listed property name.</param>
            /// <param name="coordinateSystemName">The coordinate system name.</param>
            /// <param name="text">The text for updating.</param>
            private void UpdateDebugWindowCell(PropertyName propertyName, CoordinateSystemName coordinateSystemName, string text)
            {
                // The enum values serve directly as row and column. For example, InsertionPointX
                // (18) in the Page column (3) maps to child 18 * 6 + 3 = 111.
                int yPos = (int)propertyName;
                int xPos = (int)coordinateSystemName;

                // Row 0 and column 0 hold the headers, so writes to them are ignored and the
                // labels cannot be overwritten.
                if (yPos == 0 || xPos == 0)
                {
                    return;
                }

                DebugTools.DevAssert(_grid != null, "Grid still is not initialized.");

                // The index must fall within the 252 children. If the child is not a TextBox, the
                // as-cast gives null and the next line throws.
                TextBox textBox =
                    _grid.Children[
                        yPos * _coordinateSystemNameEnumCount + xPos] as TextBox;

                textBox.Text = text;
            }

            /// <summary>
            /// Updates debug window cell for item relative to coordinate system: WorksheetItems
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateWindowCellWorksheetItemsCanvas(PropertyName propertyName, string text)
            {
                // Column 1: values placed on the worksheet items canvas, which in virtual page
                // mode include the page margins.
                UpdateDebugWindowCell(propertyName, CoordinateSystemName.WorksheetItems, text);
            }

            /// <summary>
            /// Updates debug window cell for item relative to coordinate system: Worksheet
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateWindowCellWorksheet(PropertyName propertyName, string text)
            {
                // Column 2: raw worksheet coordinates as reported by the view model.
                UpdateDebugWindowCell(propertyName, CoordinateSystemName.Worksheet, text);
            }

            /// <summary>
            /// Updates debug window cell for item relative to coordinate system: Page
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateDebugWindowCellPage(PropertyName propertyName, string text)
            {
                // Column 3: values relative to a single page, or values that describe the page
                // layout itself.
                UpdateDebugWindowCell(propertyName, CoordinateSystemName.Page, text);
            }

            /// <summary>
            /// Updates debug window cell for item relative to coordinate system: ScrollViewer
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateDebugWindowCellScrollViewer(PropertyName propertyName, string text)
            {
                // Column 5: values that come straight from the ScrollViewer.
                UpdateDebugWindowCell(propertyName, CoordinateSystemName.ScrollViewer, text);
            }

            /// <summary>
            /// Updates debug window cell for item relative to coordinate system: HeadreFooter
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateDebugWindowCellHeaderFooter(PropertyName propertyName, string text)
            {
                // Column 4: values relative to the header or footer.
                UpdateDebugWindowCell(propertyName, CoordinateSystemName.HeaderFooter, text);
            }

            /// <summary>
            /// Updates debug window cells for item relative to ALL coordinate systems.
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="text">The text for indication.</param>
            private void UpdateDebugWindowCellsAll(PropertyName propertyName, string text)
            {
                // Starts at 1 to skip the label column, writing the same text into columns 1 to 5.
                // It is used for values that do not depend on a coordinate system, such as counts
                // and page numbers.
                for (int j = 1; j < _coordinateSystemNameEnumCount; j++)
                {
                    UpdateDebugWindowCell(propertyName, (CoordinateSystemName)j, text);
                }
            }

            /// <summary>
            /// Faster way to translate points relative to the different coordinate systems. 
            /// </summary>
            /// <param name="point">The point to translate.</param>
            /// <param name="source">The source element.</param>
            /// <param name="target">The target element.</param>
            /// <returns>Translated point.</returns>
            private Point TranslatePoint(Point point, object source, object target)
            {
                // The delegated call takes source, target, then point, which differs from this
                // wrapper's point-first parameter order.
                Point translatedPoint = WhiteboardViewModel.WhiteboardItemMgr.TranslatePoint(source, target, point);

                return translatedPoint;
            }
            #endregion


            #region Event Handling

            #region Event Handlers: WorksheetViewModel

            /// <summary>
            /// Called when WorksheetViewModel properties changed.
            /// </summary>
            private void OnWorksheetViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // The worksheet height goes only to the Worksheet column. Page number and page
                // count are the same in every system, so they fill the whole row; the count comes
                // from the control's page manager, not from the view model.
                UpdateWindowCellWorksheet(PropertyName.WorksheetHeight, WorksheetViewModelInst.WorksheetHeight.ToString("0.00"));
                UpdateDebugWindowCellsAll(PropertyName.ActivePageNumber, WorksheetViewModelInst.CurrentPageNumber.ToString());
                UpdateDebugWindowCellsAll(PropertyName.PagesCount, WorksheetControlInst.PageManager.Pages.Count.ToString());
            }

            /// <summary>
            /// Called when WorksheetViewModel.InsertionPoint set.
            /// </summary>
            private void OnWorksheetContentInsertionPointSet()
            {
                // The raw insertion point is already in worksheet coordinates, so it goes to the
                // Worksheet column unchanged.
                UpdateWindowCellWorksheet(PropertyName.InsertionPointX, WorksheetViewModelInst.InsertionPoint.X.ToString("0.00"));
                UpdateWindowCellWorksheet(PropertyName.InsertionPointY, WorksheetViewModelInst.InsertionPoint.Y.ToString("0.00"));

                Point insertionPointOnPage = WorksheetViewModelInst.InsertionPoint;

                // The page index comes from the worksheet Y, and subtracting that many page body
                // heights gives the Y within the page body. For example, body height 1000, Y 2350
                // and index 2 give 2350 - 2000 = 350.
                int pageIndex = WorksheetViewModelInst.PageManager.GetPageIndex(insertionPointOnPage.Y);
                double yPosOnPage = insertionPointOnPage.Y - WorksheetViewModelInst.PageLayout.PageBodyHeight * pageIndex;
                insertionPointOnPage = new Point(insertionPointOnPage.X, yPosOnPage);

                UpdateDebugWindowCellPage(PropertyName.InsertionPointX, insertionPointOnPage.X.ToString("0.00"));
                UpdateDebugWindowCellPage(PropertyName.InsertionPointY, insertionPointOnPage.Y.ToString("0.00"));
                
                // In SheetPagesVirtual mode the page's left margin is added; in every other mode
                // the canvas X equals the worksheet X.
                double xPosOffset = (WorksheetViewModelInst.WorksheetPageLayoutMode == PageLayoutMode.SheetPagesVirtual
                    ? WorksheetViewModelInst.PageLayout.PageMargin.Left
                    : 0) + WorksheetViewModelInst.InsertionPoint.X;

                // In virtual mode, Y gains the gap between display height and body height for each
                // preceding page, plus the top margin. For example, display 1100, body 1000, top
                // margin 50, index 2 and Y 2350 give 100 * 2 + 50 + 2350 = 2600. In other modes
                // the worksheet Y is used unchanged.
                double yPosOffset = (WorksheetViewModelInst.WorksheetPageLayoutMode == PageLayoutMode.SheetPagesVirtual
                    ? (WorksheetViewModelInst.PageLayout.DisplayHeight - WorksheetViewModelInst.PageLayout.PageBodyHeight) * pageIndex
                    : 0) + (WorksheetViewModelInst.WorksheetPageLayoutMode == PageLayoutMode.SheetPagesVirtual
                    ? WorksheetViewModelInst.PageLayout.PageMargin.Top
                    : 0) + WorksheetViewModelInst.InsertionPoint.Y;

                Point insertionPointOnCanvas = new Point(xPosOffset, yPosOffset);

                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointX,
                                                 insertionPointOnCanvas.X.ToString("0.00"));
                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointY,
                                                 insertionPointOnCanvas.Y.ToString("0.00"));

                // The page is shown 1-based in every column, so index 2 is displayed as 3.
                UpdateDebugWindowCellsAll(PropertyName.InsertionPointOnPageNumber, (pageIndex + 1).ToString());
            }
            #endregion


            #region Event Handlers: Header/Footer
            /// <summary>
            /// Called when [header activated].
            /// </summary>
            private void OnHeaderActivated()
            {
                // The header insertion point is relative to the header itself and goes to the
                // HeaderFooter column as it is.
                UpdateDebugWindowCellHeaderFooter(PropertyName.InsertionPointHeaderX,
                    WorksheetViewModelInst.Header.InsertionPoint.X.ToString("0.00"));
                UpdateDebugWindowCellHeaderFooter(PropertyName.InsertionPointHeaderY,
                    WorksheetViewModelInst.Header.InsertionPoint.Y.ToString("0.00"));

                // X adds the header's left margin. For Y the code assumes the header sits on the
                // current page: one display height per preceding page, plus the header's top
                // margin.
                double xPos = WorksheetViewModelInst.PageLayout.HeaderMargin.Left + WorksheetViewModelInst.Header.InsertionPoint.X;
                // CurrentPageNumber is 1-based, so page 1 gives index 0.
                int pageIndex = WorksheetViewModelInst.CurrentPageNumber - 1;
                // For example, page 3 with display height 1100, header top margin 20 and header Y
                // 5 gives 1100 * 2 + 20 + 5 = 2225.
                double yPos = WorksheetViewModelInst.PageLayout.DisplayHeight * pageIndex + WorksheetViewModelInst.PageLayout.HeaderMargin.Top + WorksheetViewModelInst.Header.InsertionPoint.Y;

                Point insertionPointHeaderOnCanvas = new Point(xPos, yPos);

                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointHeaderX, insertionPointHeaderOnCanvas.X.ToString("0.00"));
                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointHeaderY, insertionPointHeaderOnCanvas.Y.ToString("0.00"));
            }

            /// <summary>
            /// Called when [footer activated].
            /// </summary>
            private void OnFooterActivated()
            {
                // The footer insertion point is relative to the footer and goes to the
                // HeaderFooter column unchanged.
                UpdateDebugWindowCellHeaderFooter(PropertyName.InsertionPointFooterX,
                    WorksheetViewModelInst.Footer.InsertionPoint.X.ToString("0.00"));
                UpdateDebugWindowCellHeaderFooter(PropertyName.InsertionPointFooterY,
                    WorksheetViewModelInst.Footer.InsertionPoint.Y.ToString("0.00"));

                double xPos = WorksheetViewModelInst.PageLayout.FooterMargin.Left + WorksheetViewModelInst.Footer.InsertionPoint.X;
                int pageIndex = WorksheetViewModelInst.CurrentPageNumber - 1;
                // Y stacks the preceding pages, the page top margin, the body height, the footer
                // top margin and the footer Y. For example, page 1 with top margin 50, body 1000,
                // footer top 10 and Y 4 gives 0 + 50 + 1000 + 10 + 4 = 1064.
                double yPos = WorksheetViewModelInst.PageLayout.DisplayHeight * pageIndex + WorksheetViewModelInst.PageLayout.PageMargin.Top + WorksheetViewModelInst.PageLayout.PageBodyHeight + WorksheetViewModelInst.PageLayout.FooterMargin.Top + WorksheetViewModelInst.Footer.InsertionPoint.Y;

                Point insertionPointFooterOnCanvas = new Point(xPos, yPos);

                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointFooterX, insertionPointFooterOnCanvas.X.ToString("0.00"));
                UpdateWindowCellWorksheetItemsCanvas(PropertyName.InsertionPointFooterY, insertionPointFooterOnCanvas.Y.ToString("0.00"));
            }

            #endregion


            #region Event Handlers: ScrollViewer
            /// <summary>
            /// Called when [scroll viewer changed].
            /// </summary>
            private void OnScrollViewerChanged(object sender, ScrollChangedEventArgs args)
            {
                // With null args (the initial refresh) each value is read from the ScrollViewer
                // itself; with a real event it is taken from the args.
                UpdateDebugWindowCellScrollViewer(PropertyName.ViewportHeight, ((args == null) ? ScrollViewerInst.ViewportHeight : args.ViewportHeight).ToString("0.00"));
                UpdateDebugWindowCellScrollViewer(PropertyName.ViewportWidth, ((args == null) ? ScrollViewerInst.ViewportWidth : args.ViewportWidth).ToString("0.00"));
                UpdateDebugWindowCellScrollViewer(PropertyName.ExtentHeight, ((args == null) ? ScrollViewerInst.ExtentHeight : args.ExtentHeight).ToString("0.00"));
                UpdateDebugWindowCellScrollViewer(PropertyName.ExtentWidth, ((args == null) ? ScrollViewerInst.ExtentWidth : args.ExtentWidth).ToString("0.00"));
                UpdateDebugWindowCellScrollViewer(PropertyName.VerticalOffset, ((args == null) ? ScrollViewerInst.VerticalOffset : args.VerticalOffset).ToString("0.00"));
                UpdateDebugWindowCellScrollViewer(PropertyName.HorizontalOffset, ((args == null) ? ScrollViewerInst.HorizontalOffset : args.HorizontalOffset).ToString("0.00"));

                // Change values exist only in a real ScrollChanged event, so during the initial
                // refresh those rows keep whatever text they had before.
                if (args != null)
                {
                    UpdateDebugWindowCellScrollViewer(PropertyName.ViewportHeightChange, args.ViewportHeightChange.ToString("0.00"));
                    UpdateDebugWindowCellScrollViewer(PropertyName.ViewportWidthChange, args.ViewportWidthChange.ToString("0.00"));
                    UpdateDebugWindowCellScrollViewer(PropertyName.ExtentHeightChange, args.ExtentHeightChange.ToString("0.00"));
                    UpdateDebugWindowCellScrollViewer(PropertyName.ExtentWidthChange, args.ExtentWidthChange.ToString("0.00"));
                    UpdateDebugWindowCellScrollViewer(PropertyName.VerticalChange, args.VerticalChange.ToString("0.00"));
                    UpdateDebugWindowCellScrollViewer(PropertyName.HorizontalChange, args.HorizontalChange.ToString("0.00"));
                }

                // Viewport height and vertical offset are also expressed in WorksheetControl
                // coordinates by translating the point (0, value) from the ScrollViewer's content
                // to the control. Only the Y of the result is shown.
                UpdateWindowCellWorksheet(PropertyName.ViewportHeight, TranslatePoint(new Point(0, (args == null) ? ScrollViewerInst.ViewportHeight : args.ViewportHeight), ScrollViewerInst.Content, WorksheetControlInst).Y.ToString("0.00"));
                UpdateWindowCellWorksheet(PropertyName.VerticalOffset, TranslatePoint(new Point(0, (args == null) ? ScrollViewerInst.VerticalOffset : args.VerticalOffset), ScrollViewerInst.Content, WorksheetControlInst).Y.ToString("0.00"));

                // The padding of the visible pages control is read here, so a change to it shows
                // only on the next scroll event or subscription.
                UpdateWindowCellWorksheet(PropertyName.VisiblePagesPadding, WorksheetControlInst.VisiblePagesControl.Padding.ToString());
            }
            #endregion


            #region Event Handlers: WorksheetControl
            /// <summary>
            /// Called when VisiblePages Collection Changed.
            /// </summary>
            private void OnVisiblePagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // The count fills every column. The numbers row shows the first and last visible
                // page as 1-based positions in the full Pages list, such as "3,...,5". With no
                // visible pages the numbers row is left unchanged.
                UpdateDebugWindowCellsAll(PropertyName.VisiblePagesCount, WorksheetControlInst.PageManager.VisiblePages.Count.ToString());

                if (WorksheetControlInst.PageManager.VisiblePages.Count > 0)
                {
                    IWorksheetPage firstVisiblePage = WorksheetControlInst.PageManager.VisiblePages.First();
                    IWorksheetPage lastVisiblePage = WorksheetControlInst.PageManager.VisiblePages.Last();

                    UpdateDebugWindowCellsAll(PropertyName.VisiblePagesNumbers, string.Format("{0},...,{1}", WorksheetControlInst.PageManager.Pages.IndexOf(firstVisiblePage) + 1, WorksheetControlInst.PageManager.Pages.IndexOf(lastVisiblePage) + 1));
                }
            }
            #endregion

            #region Event Handlers: PageLayout
            /// <summary>
            /// Layout values go to the Page column, except the header and footer margins, which go
            /// to HeaderFooter. Width and height pairs are joined with a comma and use default
            /// number formatting instead of "0.00".
            /// </summary>
            private void OnPageLayoutPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                UpdateDebugWindowCellPage(PropertyName.DisplayHeight, WorksheetViewModelInst.PageLayout.DisplayHeight.ToString("0.00"));
                UpdateDebugWindowCellPage(PropertyName.PageWidthHeight, WorksheetViewModelInst.PageLayout.PageWidth + "," + WorksheetViewModelInst.PageLayout.PageHeight);
                UpdateDebugWindowCellPage(PropertyName.PageBodyWidthHeight, WorksheetViewModelInst.PageLayout.PageBodyWidth + "," + WorksheetViewModelInst.PageLayout.PageBodyHeight);
                UpdateDebugWindowCellPage(PropertyName.PageMargin, WorksheetViewModelInst.PageLayout.PageMargin.ToString());
                UpdateDebugWindowCellPage(PropertyName.GridCellSize, WorksheetViewModelInst.PageLayout.GridCellSize.ToString());
                UpdateDebugWindowCellPage(PropertyName.LinesPerPage, WorksheetViewModelInst.PageLayout.LinesPerPage.ToString());
                UpdateDebugWindowCellPage(PropertyName.PageBodyContentWidth, WorksheetViewModelInst.PageLayout.PageBodyContentWidth.ToString());

                UpdateDebugWindowCellHeaderFooter(PropertyName.HeaderMargin, WorksheetViewModelInst.PageLayout.HeaderMargin.ToString());
                UpdateDebugWindowCellHeaderFooter(PropertyName.FooterMargin, WorksheetViewModelInst.PageLayout.FooterMargin.ToString());
            }
            #endregion

            #endregion
        }
        #endregion


        #region Nested Class:Sealed Class - Visible Objects

        private sealed partial class VisibleObjects : DebuggedObject
        {
            #region Nested Class: Pripvate Sealed Class IndicationVisibilityAdorner

            /// <summary>
            /// Renders one child over the adorned element; UpdateWorksheetItemsVisibilityAdorner
            /// always supplies a Border. In clipped mode it also draws a dotted outline of the
            /// element's clipped part and redraws it on each scroll.
            /// </summary>
            private class IndicationVisibilityAdorner : Adorner
            {
                #region Nested Data Members

                /// <summary>
                /// Fixed at construction. Clipped drawing happens only when this is true and the
                /// adorned element has a Clip at the moment of the check.
                /// </summary>
                private readonly bool _toBeClipped;
                private UIElement _child;

                #endregion

                #region Constructor

                /// <summary>
                /// The setter adds the value as a visual child so it is rendered and arranged. Here
                /// only the object initializer sets it.
                /// </summary>
                public UIElement Child
                {
                    get { return _child; }

                    set
                    {
                        base.AddVisualChild(value);
                        _child = value;
                    }
                }

                /// <summary>
                /// Every instance gets the same Name. ScrollChanged is subscribed only when
                /// clipping is requested and the element is clipped at construction time; a clip
                /// added later gets no scroll subscription.
                /// </summary>
                public IndicationVisibilityAdorner(UIElement adornedElement, ScrollViewer scrollViewerInst, bool toBeClipped)
                    : base(adornedElement)
                {
                    _toBeClipped = toBeClipped;
                    Name = "ItemsVisibilityAddorner";

                    if (_toBeClipped && AdornedElement.Clip != null)
                    {
                        scrollViewerInst.ScrollChanged += UpdateOnScrollViewerChanged;
                    }
                }
                #endregion

                #region Override Methods

                /// <summary>
                /// The child is arranged over the full adorner size, so the border covers the whole
                /// adorned element.
                /// </summary>
                protected override Size ArrangeOverride(Size finalSize)
                {
                    if (_child != null)
                    {
                        _child.Arrange(new Rect(finalSize));
                    }

                    return finalSize;
                }

                /// <summary>
                /// Index 0 returns the child when one is set; any other index goes to the base
                /// implementation.
                /// </summary>
                protected override Visual GetVisualChild(int index)
                {
                    if (index == 0 && _child != null)
                    {
                        return _child;
                    }

                    return base.GetVisualChild(index);
                }


                /// <summary>
                /// Reports one child only when one is set, matching GetVisualChild.
                /// </summary>
                protected override int VisualChildrenCount
                {
                    get { return _child != null ? 1 : 0; }
                }

                protected override void OnRender(DrawingContext drawingContext)
                {
                    base.OnRender(drawingContext);

                    // The rectangle starts at the clip's left and top edges and runs to the
                    // element's right edge over its full height. For example, width 800 and clip
                    // left 120 give a 680-wide rectangle; a clip left of 800 or more draws
                    // nothing. The pen uses the child Border's brush, so Child must be a Border
                    // here.
                    if (_toBeClipped && AdornedElement.Clip != null)
                    {
                        double width = ((FrameworkElement)AdornedElement).ActualWidth - AdornedElement.Clip.Bounds.Left;

                        if (width > 0)
                        {
                            drawingContext.DrawRectangle(Brushes.Transparent, new Pen(((Border)Child).BorderBrush, 3) { DashStyle = DashStyles.Dot },
                                                         new Rect(AdornedElement.Clip.Bounds.Left, AdornedElement.Clip.Bounds.Top, width, ((FrameworkElement)AdornedElement).ActualHeight));
                        }
                    }
                }

                #endregion

                #region Private Methods

                /// <summary>
                /// Requests a new render pass on every scroll change, so the dotted rectangle is
                /// recomputed from the current clip bounds.
                /// </summary>
                private void UpdateOnScrollViewerChanged(object sender, EventArgs e)
                {
                    if (_toBeClipped && AdornedElement.Clip != null)
                    {
                        InvalidateVisual();
                    }
                }
                #endregion

            }
            #endregion


            #region Fields

            /// <summary>
            /// Found once in the constructor by searching the main window's visual tree, then used
            /// for both insertion and removal.
            /// </summary>
            private readonly StatusBar _statusBar;

            /// <summary>
            /// Created by AddStatusBarItemToStatusBar and cleared on removal.
            /// UpdateIndicationInStatusBar writes only while the text block exists.
            /// </summary>
            private TextBlock _indicationTextBlock;
            private StatusBarItem _indicationStatusBarItem;

            /// <summary>
            /// Preview window and its layout. A null _win2 means the preview is closed, and
            /// UpdatePreviewVisual then returns early.
            /// </summary>
            private Window _win2;
            private Grid _grid2;
            private Viewbox _viewbox;

            /// <summary>
            /// The three segments of the status bar text. Each handler rebuilds its own segment,
            /// and UpdateIndicationInStatusBar joins all three.
            /// </summary>
            private string _textPages;
            private string _textVisiblePages;
            private string _textItemsPart;

            /// <summary>
            /// Initial size of the preview window. The width of the preview picture is later
            /// derived from the window width minus 40.
            /// </summary>
            private const int InitialWinWidth = 200;
            private const int InitialWinHeight = 731;

            #endregion


            #region Constructor

            public VisibleObjects(object spiritMainWindow, DependencyProperty activeDocumentProperty)
                : base(spiritMainWindow, activeDocumentProperty)
            {
                _textPages = string.Empty;
                _textVisiblePages = string.Empty;
                _textItemsPart = string.Empty;

                // Returns the first StatusBar found by a depth-first search of the main window's
                // visual tree.
                _statusBar = TryFindVisualChild<StatusBar>(spiritMainWindow as DependencyObject);

                DebugTools.DevAssert(_statusBar != null, "StatusBar was not found");

                // The indicator and the preview are created before InitializeUI, because
                // SubscribeEvents writes the counter text and redraws the preview.
                AddStatusBarItemToStatusBar();
                InitializePreviewWindow();

                InitializeUI();
            }
            #endregion


            #region Private Methods

            /// <summary>
            /// Pre-order depth-first search: each child is tested before its own descendants, and
            /// the first match is returned. A null parent, or a tree with no match, gives null.
            /// </summary>
            private T TryFindVisualChild<T>(DependencyObject parent)
                where T : class
            {
                if (parent == null)
                {
                    return null;
                }

                int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

                for (int i = 0; i < childrenCount; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                    var foundInDependencyObject = child as T;

                    if (foundInDependencyObject != null)
                    {
                        return foundInDependencyObject;
                    }

                    var foundInChildren = TryFindVisualChild<T>(child);

                    if (foundInChildren != null)
                    {
                        return foundInChildren;
                    }
                }

                return null;
            }

            /// <summary>
            /// Adds a status bar item to status bar.
            /// </summary>
            private void AddStatusBarItemToStatusBar()
            {
                // The text block and the item are created only when missing, so calling this again
                // after a removal builds fresh ones.
                if (_indicationTextBlock == null)
                {
                    _indicationTextBlock = new TextBlock
                    {
                        Foreground = Brushes.DarkRed,
                        FontWeight = FontWeights.Bold,
                        VerticalAlignment = VerticalAlignment.Center,
                        Visibility = Visibility.Visible
                    };
                }

                if (_indicationStatusBarItem == null)
                {
                    // The tooltip explains the three segments of the indicator: page count,
                    // visible page count with first and last number, and visible/total item counts
                    // with their embedded counts.
                    string strToolTip = string.Format("{0}\n{1}\n{2}\n{3}", "Counter of Pages and Items:", "Pages: [t]                   -> (t) - number of pages",
                        "Visible Pages: (t) [#f - #l] -> (t) - number of visible pages, (f) - the first visible page number, (l) - the last visible page number",
                        "Items: [v(+ve)/t(+te)]       -> (v) - number of visible items, (+ve) - number of visible embedded items, (t) - number of items, (+te) - number of embedded items");

                    _indicationStatusBarItem = new StatusBarItem { Content = _indicationTextBlock, ToolTip = strToolTip };
                }

                // The item is inserted at position 4 among the bar's existing items. Insert throws
                // if the bar holds fewer than four items.
                _statusBar.Items.Insert(4, _indicationStatusBarItem);

            }

            /// <summary>
            /// Removes the status bar item from status bar.
            /// </summary>
            private void RemoveStatusBarItemFromStatusBar()
            {
                // The item is removed only if it is still present, and then both references are
                // dropped.
                if (_indicationStatusBarItem != null && _statusBar.Items.Contains(_indicationStatusBarItem))
                {
                    _statusBar.Items.Remove(_indicationStatusBarItem);
                }

                _indicationTextBlock = null;
                _indicationStatusBarItem = null;
            }

            /// <summary>
            /// Updates the indication in status bar.
            /// </summary>
            private void UpdateIndicationInStatusBar()
            {
                if (_indicationTextBlock != null)
                {
                    // Produces text such as "Pages: [12] | Visible Pages: (2) [#3 - #4] | Items:
                    // [3(+4e)/5(+6e)]".
                    _indicationTextBlock.Text = string.Format("{0} | {1} | {2}", _textPages, _textVisiblePages, _textItemsPart);
                }
            }
            #endregion


            #region DebuggedObject overrided methods

            /// <summary>
            /// Removes the indicator and closes the preview. The adorners are already gone, because
            /// Dispose calls UnSubscribeEvents first.
            /// </summary>
            protected override void DestructUI()
            {
                RemoveStatusBarItemFromStatusBar();
                DestroyPreviewWindow();
            }

            /// <summary>
            /// Order: page handlers and zombie adorners first, then the item counter, then the
            /// per-item adorners on the pages.
            /// </summary>
            protected override void SubscribeEvents()
            {
                SubscribePagesEvents();
                SubscribeWorksheetItemsEvents();
                EnableAdornerUpdates();
            }

            protected override void UnSubscribeEvents()
            {
                UnsSubscribePagesEvents();
                UnSubscribeWorksheetItemsEvents();
                DisableAdornerUpdates();
            }
            #endregion


            #region Event Handling

            #region Event Handlers: WorksheetControl
            /// <summary>
            /// Any resize of the worksheet control redraws the preview, so its scale tracks the
            /// control's bounds.
            /// </summary>
            private void WorksheetControlSizeChanged(object sender, SizeChangedEventArgs e)
            {
                UpdatePreviewVisual();
            }
            #endregion

            #region Event Handlers: Pages
            /// <summary>
            /// Worksheet pages collecton changed.
            /// </summary>
            private void WorksheetPagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Only stores the text. The indicator shows it the next time
                // UpdateIndicationInStatusBar runs, which SubscribePagesEvents triggers right
                // afterwards through the visible-pages handler.
                _textPages = string.Format("Pages: [{0}]", WorksheetControlInst.PageManager.Pages.Count);
            }

            /// <summary>
            /// Worksheet visible pages collecton changed.
            /// </summary>
            private void WorksheetVisiblePagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // With no visible pages both numbers stay 0, giving "Visible Pages: (0) [#0 -
                // #0]". Otherwise the numbers come from each page's own PageNumber.
                int firstVisiblePageNumber = 0;
                int lastVisiblePageNumber = 0;

                int visiblePagesCount = WorksheetViewModelInst.VisiblePages.Count;

                if (visiblePagesCount > 0)
                {
                    firstVisiblePageNumber = WorksheetViewModelInst.VisiblePages.First().PageNumber;
                    lastVisiblePageNumber = WorksheetViewModelInst.VisiblePages.Last().PageNumber;
                }

                _textVisiblePages = string.Format("Visible Pages: ({0}) [#{1} - #{2}]", visiblePagesCount, firstVisiblePageNumber, lastVisiblePageNumber);
                UpdateIndicationInStatusBar();

                // Null args mean an initial refresh, so only the text is updated.
                if (e != null)
                {
                    if (e.NewItems != null)
                    {
                        foreach (IWorksheetPage page in e.NewItems)
                        {
                            // The true argument becomes isItemOnVisiblePage, so newly visible
                            // pages get zombie outlines. The preview redraw is passed to
                            // WpfUtils.ExecuteOnLoad for the page.
                            UpdatePageZombiesVisibility(page, true);
                            WpfUtils.ExecuteOnLoad(page as FrameworkElement, UpdatePreviewVisual, false);
                        }
                    }

                    if (e.OldItems != null)
                    {
                        foreach (IWorksheetPage page in e.OldItems)
                        {
                            // The default false removes the zombie outlines of pages that leave
                            // the visible range, and the preview is redrawn once for each such
                            // page.
                            UpdatePageZombiesVisibility(page);
                            UpdatePreviewVisual();
                        }
                    }
                }
            }

            /// <summary>
            /// Called when page manager content activated.
            /// </summary>
            private void OnPageManagerContentActivated()
            {
                // Zombie outlines are cleared on every page and then added back only for visible
                // pages, so pages that are no longer visible lose their outline.
                foreach (IWorksheetPage page in WorksheetViewModelInst.Pages)
                {
                    UpdatePageZombiesVisibility(page);
                }

                foreach (IWorksheetPage page in WorksheetViewModelInst.VisiblePages)
                {
                    UpdatePageZombiesVisibility(page, true);
                }
            }
            #endregion

            #region Event Handlers: WorksheetItems

            private void WorksheetItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // This same handler is attached to the nested WhiteboardItems of each container
                // that arrives, so items added inside containers also get visibility handlers.
                // Removal detaches the same way.
                IList addedItems = e.NewItems;
                IList removedItems = e.OldItems;

                if (removedItems != null)
                {
                    foreach (IWhiteboardItem removedItem in removedItems)
                    {
                        // The detached handler must be the same method that
                        // AddItemIsOnVisiblePageChangedHandler attached.
                        RemoveItemIsOnVisiblePageChangedHandler(removedItem, OnWhiteboardItemVisibilityChange);

                        if (removedItem is IWhiteboardControl)
                        {
                            (removedItem as IWhiteboardControl).WhiteboardItems.RangeChanged -= WorksheetItemsCollectionChanged;
                        }
                    }
                }

                if (addedItems != null)
                {
                    foreach (IWhiteboardItem addedItem in addedItems)
                    {
                        AddItemIsOnVisiblePageChangedHandler(addedItem, OnWhiteboardItemVisibilityChange);

                        if (addedItem is IWhiteboardControl)
                        {
                            (addedItem as IWhiteboardControl).WhiteboardItems.RangeChanged += WorksheetItemsCollectionChanged;
                        }
                    }
                }

                // The counter is recomputed over all items after each change, not adjusted by the
                // delta.
                UpdateVisibleItemsCounter();
                DebugTools.DevAssert(removedItems != null || addedItems != null, null);
            }

            /// <summary>
            /// On whiteboard visibility change.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="args">The PropertyValueChangedEventArgs instance containing the event data.</param>
            private void OnWhiteboardItemVisibilityChange(object sender, DependencyPropertyChangedEventArgs args)
            {
                // Any visibility change of a tracked item triggers a full recount.
                UpdateVisibleItemsCounter();
            }
            #endregion

            #endregion


            /// <summary>
            /// Updates the visible items counter.
            /// </summary>
            private void UpdateVisibleItemsCounter()
            {
                // Visible top-level items are counted first. Then only the direct children of
                // containers are summed, once for all containers and once for visible containers,
                // counting all children of a visible container regardless of their own visibility.
                // For example, 5 items with 3 visible, plus containers of 4 children (visible) and
                // 2 children (not visible), give "Items: [3(+4e)/5(+6e)]".
                int visibleItemsOnPagesCount = WorksheetControlInst.WorksheetItems.Sum(whiteboardItem => WorksheetViewModel.ItemManager.GetItemIsOnVisiblePage(whiteboardItem) ? 1 : 0);
                int embeddedItemsInContainersCount = 0;
                int embeddedVisibleItemsInContainersCount = 0;
                int topLevelItemsCount;

                foreach (IWhiteboardItem container in WorksheetControlInst.WorksheetItems)
                {
                    if (container is IWhiteboardControl)
                    {
                        var whiteboardControl = container as IWhiteboardControl;
                        embeddedItemsInContainersCount += whiteboardControl.WhiteboardItems.Count;

                        if (WorksheetViewModel.ItemManager.GetItemIsOnVisiblePage(container))
                        {
                            embeddedVisibleItemsInContainersCount += whiteboardControl.WhiteboardItems.Count;
                        }
                    }
                }

                topLevelItemsCount = WorksheetControlInst.WorksheetItems.Count;

                _textItemsPart = string.Format("Items: [{0}(+{1}e)/{2}(+{3}e)]", visibleItemsOnPagesCount, embeddedVisibleItemsInContainersCount, topLevelItemsCount, embeddedItemsInContainersCount);
                UpdateIndicationInStatusBar();
            }

            #region Subscribtion


            #region Subscribe/Unsubscribe Handlers: Pages
            /// <summary>
            /// Subscribes the pages events.
            /// </summary>
            private void SubscribePagesEvents()
            {
                // Watches the page lists, content activation and control size, then fills the
                // initial state.
                WorksheetViewModelInst.Pages.RangeChanged += WorksheetPagesCollectionChanged;

                WorksheetViewModelInst.VisiblePages.RangeChanged += WorksheetVisiblePagesCollectionChanged;
                WorksheetViewModelInst.PageManager.ContentActivated += OnPageManagerContentActivated;

                WorksheetControlInst.SizeChanged += WorksheetControlSizeChanged;

                // Calling both handlers with null args fills the page text and the visible-page
                // text immediately.
                WorksheetPagesCollectionChanged(null, null);
                WorksheetVisiblePagesCollectionChanged(null, null);

                // The handlers see only future changes, so pages that are already visible get
                // their zombie outlines here.
                foreach (IWorksheetPage page in WorksheetViewModelInst.VisiblePages)
                {
                    UpdatePageZombiesVisibility(page, true);
                }

                // The header and footer are outlined directly. Either is ignored unless it is a
                // FrameworkElement.
                UpdateWorksheetItemsVisibilityAdorner(WorksheetViewModelInst.Header, true);
                UpdateWorksheetItemsVisibilityAdorner(WorksheetViewModelInst.Footer, true);
                // The second child of the ScrollViewer's parent is outlined in clipped mode. This
                // requires that parent to be a Grid with at least two children.
                UpdateWorksheetItemsVisibilityAdorner(((Grid)ScrollViewerInst.Parent).Children[1], true, true);

                // Draws the preview once so the window shows the worksheet without waiting for a
                // resize.
                UpdatePreviewVisual();
            }

            /// <summary>
            /// Unsubscribes the pages events.
            /// </summary>
            private void UnsSubscribePagesEvents()
            {
                // Mirrors SubscribePagesEvents but does no refresh.
                WorksheetViewModelInst.Pages.RangeChanged -= WorksheetPagesCollectionChanged;

                WorksheetViewModelInst.VisiblePages.RangeChanged -= WorksheetVisiblePagesCollectionChanged;
                WorksheetViewModelInst.PageManager.ContentActivated -= OnPageManagerContentActivated;

                WorksheetControlInst.SizeChanged -= WorksheetControlSizeChanged;

                // Removes zombie outlines only from the currently visible pages, which are the
                // ones outlined through the visible-page paths.
                foreach (IWorksheetPage page in WorksheetViewModelInst.VisiblePages)
                {
                    UpdatePageZombiesVisibility(page);
                }

                UpdateWorksheetItemsVisibilityAdorner(WorksheetViewModelInst.Header, false);
                UpdateWorksheetItemsVisibilityAdorner(WorksheetViewModelInst.Footer, false);
                // Passing false removes the outline, so no clipping flag is needed.
                UpdateWorksheetItemsVisibilityAdorner(((Grid)ScrollViewerInst.Parent).Children[1], false);
            }
            #endregion


            #region Subscribe/Unsubscribe Handlers: WorksheetItems
            /// <summary>
            /// Subscribes the worksheet item events.
            /// </summary>
            private void SubscribeWorksheetItemsEvents()
            {
                // Does nothing when the control or its item collection is missing.
                if (WorksheetControlInst != null && WorksheetControlInst.WorksheetItems != null)
                {
                    WorksheetControlInst.WorksheetItems.RangeChanged += WorksheetItemsCollectionChanged;

                    foreach (IWhiteboardItem whiteboardItem in WorksheetControlInst.WorksheetItems)
                    {
                        // Only top-level items are hooked here. Nested collections are hooked when
                        // a container arrives through WorksheetItemsCollectionChanged.
                        AddItemIsOnVisiblePageChangedHandler(whiteboardItem, OnWhiteboardItemVisibilityChange);
                    }

                    // Fills the items segment of the indicator right after subscribing.
                    UpdateVisibleItemsCounter();
                }
            }

            /// <summary>
            /// Unsubscribes the worksheet item events.
            /// </summary>
            private void UnSubscribeWorksheetItemsEvents()
            {
                if (WorksheetControlInst != null && WorksheetControlInst.WorksheetItems != null)
                {
                    // Mirrors the subscription over the current top-level items.
                    WorksheetControlInst.WorksheetItems.RangeChanged -= WorksheetItemsCollectionChanged;

                    foreach (IWhiteboardItem whiteboardItem in WorksheetControlInst.WorksheetItems)
                    {
                        RemoveItemIsOnVisiblePageChangedHandler(whiteboardItem, OnWhiteboardItemVisibilityChange);
                    }
                }
            }
            #endregion


            #region Private Methods: AddItemIsOnVisiblePageChangedHandler/RemoveItemIsOnVisiblePageChangedHandler

            /// <summary>
            /// Adds item visibility changed handler.
            /// </summary>
            private void AddItemIsOnVisiblePageChangedHandler(IWhiteboardItem whiteboardItem, DependencyPropertyChangedEventHandler handler)
            {
                // Delegates to the static WorksheetViewModel.ItemManager; the same handler must be
                // passed to the matching remove call.
                WorksheetViewModel.ItemManager.AddItemIsOnVisiblePageChangedHandler(whiteboardItem, handler);
            }

            /// <summary>
            /// Removes item visibility changed handler.
            /// </summary>
            private void RemoveItemIsOnVisiblePageChangedHandler(IWhiteboardItem item, DependencyPropertyChangedEventHandler handler)
            {
                // Removal counterpart of the method above, going through the same static
                // ItemManager.
                WorksheetViewModel.ItemManager.RemoveItemIsOnVisiblePageChangedHandler(item, handler);
            }
            #endregion


            #region Enabling/Disabling for Updates
            /// <summary>
            /// Enables adorner updates.
            /// </summary>
            private void EnableAdornerUpdates()
            {
                // Covers the items stored on pages, which is a separate path from the top-level
                // worksheet items. Each page's collection is watched, and each of its items gets a
                // visibility handler plus an outline matching its current visibility.
                WorksheetControlInst.PageManager.Pages.RangeChanged += PagesCollectionChanged;

                foreach (IWorksheetPage page in WorksheetControlInst.PageManager.Pages)
                {
                    page.WhiteboardItems.RangeChanged += PageWhiteboardItemsCollectionChanged;

                    foreach (IWhiteboardItem item in page.WhiteboardItems)
                    {
                        AddItemIsOnVisiblePageChangedHandler(item, OnPageWhiteboardItemVisibilityChange);
                        UpdateWorksheetItemsVisibilityAdorner(item, WorksheetViewModel.ItemManager.GetItemIsOnVisiblePage(item));
                    }
                }
            }

            /// <summary>
            /// Disables adorner updates.
            /// </summary>
            private void DisableAdornerUpdates()
            {
                // Each outline is removed before its handler is detached, so no visibility event
                // can re-add an outline during teardown.
                WorksheetControlInst.PageManager.Pages.RangeChanged -= PagesCollectionChanged;

                foreach (IWorksheetPage page in WorksheetControlInst.PageManager.Pages)
                {
                    page.WhiteboardItems.RangeChanged -= PageWhiteboardItemsCollectionChanged;

                    foreach (IWhiteboardItem item in page.WhiteboardItems)
                    {
                        UpdateWorksheetItemsVisibilityAdorner(item, false);
                        RemoveItemIsOnVisiblePageChangedHandler(item, OnPageWhiteboardItemVisibilityChange);
                    }
                }
            }
            #endregion


            #region Event Handling

            #region Event Handlers: WorksheetPages
            /// <summary>
            /// Keeps page-level subscriptions in step with the page list: removed pages lose their
            /// handlers and outlines, and added pages gain them.
            /// </summary>
            private void PagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                IList addedItems = e.NewItems;
                IList removedItems = e.OldItems;

                if (removedItems != null)
                {
                    foreach (IWorksheetPage removedItem in removedItems)
                    {
                        removedItem.WhiteboardItems.RangeChanged -= PageWhiteboardItemsCollectionChanged;
                        foreach (IWhiteboardItem item in removedItem.WhiteboardItems)
                        {
                            UpdateWorksheetItemsVisibilityAdorner(item, false);
                            RemoveItemIsOnVisiblePageChangedHandler(item, OnPageWhiteboardItemVisibilityChange);
                        }
                    }
                }

                if (addedItems != null)
                {
                    foreach (IWorksheetPage addedItem in addedItems)
                    {
                        addedItem.WhiteboardItems.RangeChanged += PageWhiteboardItemsCollectionChanged;
                        foreach (IWhiteboardItem item in addedItem.WhiteboardItems)
                        {
                            AddItemIsOnVisiblePageChangedHandler(item, OnPageWhiteboardItemVisibilityChange);
                            UpdateWorksheetItemsVisibilityAdorner(item, WorksheetViewModel.ItemManager.GetItemIsOnVisiblePage(item));
                        }
                    }
                }

                DebugTools.DevAssert(removedItems != null || addedItems != null, null);
            }
            #endregion

            #region Event Handlers: PageWhiteboardItems
            /// <summary>
            /// Applies the same subscription rules to items added to or removed from a single page.
            /// </summary>
            private void PageWhiteboardItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                IList addedItems = e.NewItems;
                IList removedItems = e.OldItems;

                if (removedItems != null)
                {
                    foreach (IWhiteboardItem removedItem in removedItems)
                    {
                        UpdateWorksheetItemsVisibilityAdorner(removedItem, false);
                        RemoveItemIsOnVisiblePageChangedHandler(removedItem, OnPageWhiteboardItemVisibilityChange);
                    }
                }

                if (addedItems != null)
                {
                    foreach (IWhiteboardItem addedItem in addedItems)
                    {
                        AddItemIsOnVisiblePageChangedHandler(addedItem, OnPageWhiteboardItemVisibilityChange);
                        UpdateWorksheetItemsVisibilityAdorner(addedItem, WorksheetViewModel.ItemManager.GetItemIsOnVisiblePage(addedItem));
                    }
                }

                DebugTools.DevAssert(removedItems != null || addedItems != null, null);
            }

            /// <summary>
            /// On whiteboard visibility change.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="args">The PropertyValueChangedEventArgs instance containing the event data.</param>
            private void OnPageWhiteboardItemVisibilityChange(object sender, DependencyPropertyChangedEventArgs args)
            {
                // The sender is the item, and NewValue is unboxed to bool, so the watched property
                // must carry a boolean. True adds the outline and false removes it.
                UpdateWorksheetItemsVisibilityAdorner(sender as IWhiteboardItem, (bool)args.NewValue);
            }
            #endregion

            #endregion

            /// <summary>
            /// Updates the visibility of the worksheet items.
            /// </summary>
            private void UpdateWorksheetItemsVisibilityAdorner(object uiElement, bool isItemOnVisiblePage, bool toBeClipped = false)
            {
                // Anything that is not a FrameworkElement, including null, is ignored.
                FrameworkElement frameworkElement = uiElement as FrameworkElement;

                if (frameworkElement == null)
                {
                    return;
                }

                Brush brush;

                if (isItemOnVisiblePage)
                {
                    // The attach work is handed to WpfUtils.ExecuteOnLoad for the element. If the
                    // element has no AdornerLayer, nothing is attached.
                    WpfUtils.ExecuteOnLoad(frameworkElement, () =>
                    {
                        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(frameworkElement);

                        if (adornerLayer != null)
                        {
                            IndicationVisibilityAdorner indicationVisibilityAdorner = null;
                            // An existing indication adorner is removed first, so repeated calls
                            // replace the outline instead of stacking it. Only the first one found
                            // is removed.
                            Adorner[] adorners = adornerLayer.GetAdorners(frameworkElement);

                            if (adorners != null)
                            {
                                foreach (Adorner adorner in adorners)
                                {
                                    if (adorner != null && adorner is IndicationVisibilityAdorner)
                                    {
                                        indicationVisibilityAdorner = adorner as IndicationVisibilityAdorner;
                                        break;
                                    }
                                }
                            }

                            if (indicationVisibilityAdorner != null)
                            {
                                adornerLayer.Remove(indicationVisibilityAdorner);
                            }

                            // The type checks run in this order, and the first match picks the
                            // colour: item zombies dark orange, items deep sky blue, header/footer
                            // zombies light green, header/footer controls green, anything else
                            // violet.
                            if (uiElement is IWhiteboardItemZombie)
                            {
                                brush = Brushes.DarkOrange;
                            }
                            else if (uiElement is IWhiteboardItem)
                            {
                                brush = Brushes.DeepSkyBlue;
                            }
                            else if (uiElement is HeaderFooterZombie)
                            {
                                brush = Brushes.LightGreen;
                            }
                            else if (uiElement is HeaderFooterControl)
                            {
                                brush = Brushes.Green;
                            }
                            else
                            {
                                brush = Brushes.Violet;
                            }

                            // ScrollViewerInst is passed now. The adorner subscribes to its
                            // ScrollChanged only when toBeClipped is true and the element is
                            // clipped at that moment.
                            adornerLayer.Add(new IndicationVisibilityAdorner(frameworkElement, ScrollViewerInst, toBeClipped)
                            {
                                Child = new Border
                                {
                                    BorderThickness = new Thickness(2),
                                    BorderBrush = brush,
                                    IsHitTestVisible = false
                                }
                            });
                        }
                    }, false);
                }
                else
                {
                    // Removal runs immediately, without going through ExecuteOnLoad, and does
                    // nothing when the element has no adorner layer.
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(frameworkElement);

                    if (adornerLayer != null)
                    {
                        IndicationVisibilityAdorner indicationVisibilityAdorner = null;
                        Adorner[] adorners = adornerLayer.GetAdorners(frameworkElement);

                        if (adorners != null)
                        {
                            foreach (Adorner adorner in adorners)
                            {
                                if (adorner != null && adorner is IndicationVisibilityAdorner)
                                {
                                    indicationVisibilityAdorner = adorner as IndicationVisibilityAdorner;
                                    break;
                                }
                            }
                        }

                        if (indicationVisibilityAdorner != null)
                        {
                            adornerLayer.Remove(indicationVisibilityAdorner);
                        }
                    }
                }
            }

            /// <summary>
            /// Updates the page zombies visibility.
            /// </summary>
            /// <param name="page">The IWorksheetPage instance.</param>
            /// <param name="toBeClipped">if set to true [to be clipped].</param>
            private void UpdatePageZombiesVisibility(IWorksheetPage page, bool toBeClipped = false)
            {
                // A null page is skipped.
                if (page == null)
                {
                    return;
                }

                // The flag is passed on as isItemOnVisiblePage: true outlines the page's header
                // and footer zombies, and false removes their outlines. Clipping is never
                // requested for them.
                UpdateWorksheetItemsVisibilityAdorner(page.HeaderZombie, toBeClipped);
                UpdateWorksheetItemsVisibilityAdorner(page.FooterZombie, toBeClipped);

                // The first-page zombies are checked for null here. The regular zombies are passed
                // unchecked, and the callee ignores them if they are null.
                if (page.FirstPageHeaderZombie != null)
                {
                    UpdateWorksheetItemsVisibilityAdorner(page.FirstPageHeaderZombie, toBeClipped);
                }

                if (page.FirstPageFooterZombie != null)
                {
                    UpdateWorksheetItemsVisibilityAdorner(page.FirstPageFooterZombie, toBeClipped);
                }
            }

            /// <summary>
            /// Updates the preview visual.
            /// </summary>
            private void UpdatePreviewVisual()
            {
                // Nothing to draw once the preview window is closed.
                if (_win2 == null)
                {
                    return;
                }

                // The VisualBrush paints the worksheet control itself, and its descendant bounds
                // supply the size to scale from.
                VisualBrush visualBrush = new VisualBrush(WorksheetControlInst) { Stretch = Stretch.Fill };

                Rect childRect = VisualTreeHelper.GetDescendantBounds(visualBrush.Visual);

                // The picture is scaled to the window width minus 40. For example, width 200 gives
                // w = 160, and bounds of 800 x 4000 give a ratio of 5 and h = 800.
                double w = _win2.Width - 40;
                double ratio = childRect.Width / w;
                double h = childRect.Height / ratio;

                // The grid's contents are rebuilt from scratch on every call.
                _grid2.Children.RemoveAll();

                _viewbox = new Viewbox
                {
                    Child = new Rectangle
                    {
                        Fill = visualBrush,
                        Width = w,
                        Height = h
                    }
                };

                // A positive top offset of the bounds is scaled the same way into row 0's height;
                // for example, Y 50 with ratio 5 gives 10. Otherwise row 0 keeps its last height.
                if (childRect.Y > 0)
                {
                    double yPos = childRect.Y / ratio;
                    _grid2.RowDefinitions[0].Height = new GridLength(yPos);
                }


                // Transparent borders fill the two rows; the one in row 0 has no bottom edge and
                // the one in row 1 has neither top nor bottom edge.
                Border border1 = new Border
                {
                    BorderBrush = Brushes.Transparent,
                    BorderThickness = new Thickness(2, 2, 2, 0)
                };

                _grid2.Children.Add(border1);
                Grid.SetRow(border1, 0);

                Border border2 = new Border
                {
                    BorderBrush = Brushes.Transparent,
                    BorderThickness = new Thickness(2, 0, 2, 0)
                };

                _grid2.Children.Add(border2);
                Grid.SetRow(border2, 1);

                // The scaled picture sits in row 1, above border2, so it appears below the row 0
                // offset.
                _grid2.Children.Add(_viewbox);
                Grid.SetRow(_viewbox, 1);
            }

            /// <summary>
            /// Called when Window2 size has changed.
            /// </summary>
            private void OnWin2SizeChanged(object sender, SizeChangedEventArgs e)
            {
                // A resize of the preview window changes the base width, so the picture is rebuilt
                // at the new scale.
                UpdatePreviewVisual();
            }

            #endregion


            #region Initializing/Destructing
            /// <summary>
            /// Opens the preview window: a grid whose row 0 is the offset above the worksheet and
            /// row 1 the scaled picture of it (see UpdatePreviewVisual).
            /// </summary>
            private void InitializePreviewWindow()
            {
                // Row 0 starts with zero height and row 1 takes the remaining space.
                _grid2 = new Grid();
                _grid2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
                _grid2.RowDefinitions.Add(new RowDefinition());
                _win2 = new Window
                {
                    Title = "Worksheet preview",
                    Width = InitialWinWidth,
                    Height = InitialWinHeight,
                    Content = _grid2
                };
                // Closed only clears the preview references, and SizeChanged redraws the picture.
                _win2.Closed += WorksheetPreviewClosed;
                _win2.SizeChanged += OnWin2SizeChanged;
                _win2.Show();
            }

            /// <summary>
            /// Destroys the preview window.
            /// </summary>
            private void DestroyPreviewWindow()
            {
                if (_win2 != null)
                {
                    // Handlers are removed before Close, so closing the window from code does not
                    // run WorksheetPreviewClosed.
                    _win2.Closed -= WorksheetPreviewClosed;
                    _win2.SizeChanged -= OnWin2SizeChanged;
                    _grid2 = null;
                    _viewbox = null;
                    _win2.Close();
                    _win2 = null;
                }
            }

            /// <summary>
            /// Worksheet preview closed.
            /// </summary>
            private void WorksheetPreviewClosed(object sender, EventArgs e)
            {
                // A user closing the preview clears its references but does not raise
                // AskedCloseInstance. The status bar counter and the outlines remain until the
                // command is toggled again or the main window closes, and UpdatePreviewVisual
                // returns early in the meantime.
                _win2.Closed -= WorksheetPreviewClosed;
                _win2.SizeChanged -= OnWin2SizeChanged;
                _grid2 = null;
                _win2 = null;
            }

            #endregion
        }
        #endregion


        #region Nested Variables: Nested Class - Singleton

        /// <summary>
        /// Created by Instance and cleared by DestroyInstance when the main window closes.
        /// </summary>
        private static WorksheetControlDebugger _instance;

        #endregion


        #region Fields

        /// <summary>
        /// Read once per instance. When false, the debugger never hooks the main window and
        /// OnModeChanged ignores every command.
        /// </summary>
        private readonly bool _isDebugMode = DebugTools.IsDebug;

        /// <summary>
        /// Null while that debugger is off. A non-null value means it is active and subscribed to
        /// its document.
        /// </summary>
        private WorksheetControlUI _worksheetControlUI;
        private VisibleObjects _visibleObjects;

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetControlDebugger"/> class.
        /// </summary>
        private WorksheetControlDebugger()
        {
            if (!_isDebugMode)
            {
                return;
            }

            // Hooks whichever window is Application.Current.MainWindow at the time Instance is
            // first accessed.
            Application.Current.MainWindow.Closing += OnSpiritMainWindowClosing;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static WorksheetControlDebugger Instance
        {
            // Created on first access, and created again after DestroyInstance has cleared it.
            get { return _instance ?? (_instance = new WorksheetControlDebugger()); }
        }

        #endregion


        #region Private methods
        /// <summary>
        /// Destroy singleton instance.
        /// </summary>
        private void DestroyInstance()
        {
            // Only drops the static reference. The debuggers have already been disposed by the
            // closing handler.
            _instance = null;
        }
        #endregion


        #region IWorksheetControlDebugger implementation
        /// <summary>
        /// Mode Changed.
        /// </summary>
        /// <param name="spiritMainWindow">The SpiritMainWindow instance.</param>
        /// <param name="activeDocumentProperty">The active document property.</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        public void OnModeChanged(object spiritMainWindow, DependencyProperty activeDocumentProperty, ExecutedRoutedEventArgs e)
        {

            if (!_isDebugMode)
            {
                return;
            }

            // The command's Text selects the debugger, so the RoutedUICommand texts must match
            // these constants exactly; any other text is ignored. The cast requires e.Command to
            // be a RoutedUICommand.
            switch (((RoutedUICommand)e.Command).Text)
            {
                case VisibleObjectsCommand:
                    {
                        // Each command toggles its debugger: the first call creates and subscribes
                        // it, the next call unhooks, disposes and releases it.
                        if (_visibleObjects == null)
                        {
                            _visibleObjects = new VisibleObjects(spiritMainWindow, activeDocumentProperty);
                            _visibleObjects.AskedCloseInstance += OnAskedCloseInstanceOfVisibleObjectsDebuggedObjects;
                        }
                        else
                        {
                            // Unhooking before Dispose leaves no owner subscription on the
                            // discarded instance.
                            _visibleObjects.AskedCloseInstance -= OnAskedCloseInstanceOfVisibleObjectsDebuggedObjects;
                            _visibleObjects.Dispose();
                            _visibleObjects = null;
                        }
                    }
                    break;

                case WorksheetControlUICommand:
                    {
                        if (_worksheetControlUI == null)
                        {
                            _worksheetControlUI = new WorksheetControlUI(spiritMainWindow, activeDocumentProperty);
                            _worksheetControlUI.AskedCloseInstance += OnAskedCloseInstanceOfWorksheetControlUIDebuggedObjects;
                        }
                        else
                        {
                            _worksheetControlUI.AskedCloseInstance -= OnAskedCloseInstanceOfWorksheetControlUIDebuggedObjects;
                            _worksheetControlUI.Dispose();
                            _worksheetControlUI = null;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Receives notification of UI instance closing from child instance.
        /// </summary>
        private void OnAskedCloseInstanceOfWorksheetControlUIDebuggedObjects()
        {
            // Runs when the user closes the grid window. Dispose detaches the events and the tab
            // watch, and clearing the field lets the command create a new instance next time.
            _worksheetControlUI.Dispose();
            _worksheetControlUI = null;
        }

        /// <summary>
        /// Receives notification of UI instance closing from child instance.
        /// </summary>
        private void OnAskedCloseInstanceOfVisibleObjectsDebuggedObjects()
        {
            // Same path for the visible-objects debugger. Only code that raises AskCloseInstance
            // on that instance reaches this handler.
            _visibleObjects.Dispose();
            _visibleObjects = null;
        }

        #endregion


        #region Event Handling

        /// <summary>
        /// Called when [spirit main window closing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void OnSpiritMainWindowClosing(object sender, CancelEventArgs e)
        {
            // Both debuggers are torn down the same way as when their commands are toggled off, so
            // no handler remains on the worksheet objects after the main window closes.
            if (_visibleObjects != null)
            {
                _visibleObjects.AskedCloseInstance -= OnAskedCloseInstanceOfVisibleObjectsDebuggedObjects;
                _visibleObjects.Dispose();
                _visibleObjects = null;
            }

            if (_worksheetControlUI != null)
            {
                _worksheetControlUI.AskedCloseInstance -= OnAskedCloseInstanceOfWorksheetControlUIDebuggedObjects;
                _worksheetControlUI.Dispose();
                _worksheetControlUI = null;
            }

            // Unhooks itself and drops the singleton, so a later Instance access builds a new
            // debugger that hooks the main window again.
            Application.Current.MainWindow.Closing -= OnSpiritMainWindowClosing;

            DestroyInstance();
        }

        #endregion
    }
}
