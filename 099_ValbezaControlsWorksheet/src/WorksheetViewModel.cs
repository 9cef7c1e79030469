using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Include;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The view model of the worksheet.
    /// </summary>
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel, IDisposable
    {
        #region Private Fields

        private TextFormat _contentTextFormat;
        private readonly IWorksheetModel _model;
        private const string SpaceKeyCode = " ";
        private readonly WorksheetMouseDownHandler _worksheetMouseDownHandler;
        private readonly IWorksheetPageManager _pageManager;
        private readonly IWorksheetPasteHandler _pasteHandler;
        private int _pageCount;
        private readonly IRestrictedAreaAlignmentGrid _worksheetGrid;
        private PageLayoutMode _viewMode;
        private IWorksheetSection _activeSection;
        private bool _isContentActive;
        private IWorksheetPage _activePage;
        private double _widthWithNonprintableSpace;
        private Thickness _nonprintableSpaceButtonPosition;
        private double _nonprintableSpaceButtonHeight;
        private bool _displayGrid;
        private bool _displayHFGrid;
        private bool _displayFrame;
        private bool _displayHeaderFrame;
        private bool _displayFooterFrame;
        private bool _useMajorGrid;
        private bool _useHFMajorGridLines;
        private bool _hasSelection;
        private bool _isInLimbo;
        private int _currentPageNumber;
        private bool _enableEditCurrentPageNumber;
        private bool _hideFromCalculationButtonEnabled;
        private bool _hideFromCalculationButtonChecked;
        private bool _oleObjectAutoResize;
        private string _displayFilePath;
        private bool _isSolveBlockLabelVisible;
        private DisposeStatus _disposeStatus;
        private bool _isRegionBorderShown;

        /// <summary>
        /// This map maintains the disallowed control types for each whiteboard that is not the worksheet
        /// </summary>
        /// <remarks>
        /// It's not as nice as hard-coding the values, but this allows us to maintain the DI without a test-bed. Eventually
        /// we would probably move this to some other behavior or similar low-weight class but for now this is ok. As more
        /// restrictions are added this may need to be revisited (and made more stand-alone). Also some of these may be 
        /// dependent on the version or other variables (and we'd need to move this to SM or some service
        /// </remarks>
        private static readonly IDictionary<Type, IEnumerable<Type>> _whiteboardExclusionMap = new Dictionary<Type, IEnumerable<Type>>
        {
            {
                // Content excludes this list
                typeof (IWorksheetContent),
                new[]
                {
                    typeof (ITemplatedTextBox),
                }
            },
            {
                //Footer / Header / Cover / Title Page Excludes
                typeof(IHeaderFooterControl),
                new[]
                {
                    // Plot control has its own restrictions beyond what we are cataloging now, so not-specifying it here.
                    typeof(IPlotControl),
                    typeof(IPlotControl<XyzEquation>),
                    typeof(IParagraphControl),
                    typeof(IIncludeWorksheetControl),
                    typeof(IWorksheetPageBreak),
                    typeof(ISolveBlockControl),
                    typeof(ICollapsibleAreaControl),
                    typeof(IChartComponentControl)
                }
            },
            {
                // Mathboard excludes controls - this was taken from the list of all controls that derive from WorksheetWhiteboardItemBase (PLUS those)
                // that derive from only IWhiteboardItem (in particular IScriptable + IMathboard controls)
                typeof(IAggregateMathboardControl),
                new[]
                {
                    typeof(IParagraphControl),
                    typeof(IWorksheetPageBreak),
                    typeof(IAggregateMathboardControl),
                    typeof(ITemplatedTextBox),
                    typeof(ICollapsibleAreaControl)
                }
            },
            {
                // OlE Control excludes this list
                typeof(IOleBaseComponentControl),
                new[] {
                    typeof(IPlotControl),
                    typeof(IPlotControl<XyzEquation>),
                    typeof(ISpecTableControl),
                    typeof(IIncludeWorksheetControl),
                    typeof(IImageControl),
                    typeof(IRichTextBase),
                    typeof(IOleObjectControl)   
                }
            },
            {
                // Collapsible Area
                typeof(ICollapsibleAreaControl),
                // Collapsible Area - which is actually restricted by the class itself, but 
                // specifying here since we have other whiteboard restriction here. 
                new[] {
                    typeof(IWorksheetPageBreak),
                    typeof(ITemplatedTextBox),
                    typeof(ICollapsibleAreaControl),
                }
            }
        };

        /// <summary>
        /// This map maintains the operators not exposed for the control if they exist
        /// </summary>
        /// <remarks>
        /// It's not as nice as hard-coding the values, but this allows us to maintain the DI without a test-bed. Eventually
        /// we would probably move this to some other behavior or similar low-weight class but for now this is ok. As more
        /// restrictions are added this may need to be revisited (and made more stand-alone). Also some of these may be 
        /// dependent on the version or other variables (and we'd need to move this to SM or some service
        /// </remarks>
        private static readonly IDictionary<Type, IEnumerable<string>> _operatorExclusionMap =
            new Dictionary<Type, IEnumerable<string>>()
            {
                {
                    // Solveblock excludes showing global definition operator
                    typeof (ISolveBlockControl), new[] {"GLOBAL_DEFINITION"}
                }
            };

        /// <summary>
        /// This holds a list of the types that are not allowed to be dragged outside of the bounds of the restricted
        /// grid.  This list is going to be used for a quick check to determine if something should restrict 
        /// downsizing.
        /// </summary>
        private static readonly IEnumerable<Type> _gridRestrictionTypes = new[]
        {
            typeof (ICollapsibleAreaControl)
        };

        private static IWorksheetItemManager _itemManager;
        private ITextStylesManager _textStylesManager;

        private static IControlFactory _controlCreator;
        private static IMouseFacade _mouseFacadeService;

        private int _offset;
        private bool _isDifferentFirstPage;

        private double _worksheetHeight;
        private double _headerTop;
        private double _footerTop;

        private WorksheetDragger _worksheetDragHandler;
        private bool _preRecalculateAll;
        private ResourceDictionary Resources;
        private bool _headerFooterZombiesReady;

        private XmlLanguage _currentProofingLanguage = XmlLanguageHelper.FallbackXmlLanguage;

        private readonly IDictionary<IWhiteboardItem, IList<WhiteboardItemSizeChangedEventHandler>> _itemSizeChangedHandlerMap =
            new Dictionary<IWhiteboardItem, IList<WhiteboardItemSizeChangedEventHandler>>();

        private string _textCache = string.Empty;

        #endregion

        public event Action CurrentElementChanged = () => { };

        #region Constructor, Destructor

        internal static IWorksheetItemManager ItemManager
        {
            get
            {
                // The cached service is fetched again whenever it is missing or reports
                // IsConnected as false, so a service that has been replaced in the registry is
                // picked up on the next access. ControlCreator and MouseFacadeService follow the
                // same rule.
                return _itemManager == null || !_itemManager.IsConnected
                        ? _itemManager = AppServiceRegistry.GetService<IWorksheetItemManager>()
                        : _itemManager;
            }
        }

        internal static IControlFactory ControlCreator
        {
            get
            {
                return _controlCreator == null || !_controlCreator.IsConnected
                        ? _controlCreator = AppServiceRegistry.GetService<IControlFactory>()
                        : _controlCreator;
            }
        } 

        public bool HasScriptableControls { get; set; }

        internal static IMouseFacade MouseFacadeService
        {
            get
            {
                if ((_mouseFacadeService == null) || !_mouseFacadeService.IsConnected)
                {
                    _mouseFacadeService = AppServiceRegistry.GetService<IMouseFacade>();
                }

                return _mouseFacadeService;
            }
        }

        static WorksheetViewModel()
        {
            // _gridRestrictionTypes is used to decide which items may restrict downsizing, so
            // every type listed there must implement IPageWideSizable. This assertion checks that
            // once per type load.
            DebugTools.DevAssert(_gridRestrictionTypes.All(type => typeof(IPageWideSizable).IsAssignableFrom(type)), null);
        }

        #endregion Constructor, Destructor

        #region Properties
        /// <summary>
        /// Gets the currently active page. 
        /// Previous active page is deactivated.
        /// New active page is activated.
        /// CurrentPageNumber is set to the new active page's PageNumber.
        /// Not data bound.
        /// </summary>
        public IWorksheetPage ActivePage
        {
            get { return _activePage; }
            private set
            {
                // Null is ignored rather than clearing the active page, so once a page is active
                // there is always an active page. Setting the same page again does nothing, so
                // none of the zombie or brush work below repeats.
                if (ReferenceEquals(_activePage, value) || value == null)
                {
                    return;
                }

                var previousActivePage = _activePage;
                _activePage = value;

                CollapseIfPresent(_activePage.HeaderZombie);
                CollapseIfPresent(_activePage.FooterZombie);
                CollapseIfPresent(_activePage.FirstPageHeaderZombie);
                CollapseIfPresent(_activePage.FirstPageFooterZombie);

                // This must run before the header and footer are assigned below, because
                // CurrentPageNumber drives other state that depends on which page is current.
                CurrentPageNumber = _activePage.PageNumber;

                // Every zombie brush on every page is reset before the live controls move to the
                // new page. RestoreVisualBrushForAllPages then rebuilds the brushes once those
                // controls have loaded.
                Pages.Each(page =>
                {
                    ResetVisualBrushIfPresent(page.HeaderZombie);
                    ResetVisualBrushIfPresent(page.FooterZombie);
                    ResetVisualBrushIfPresent(page.FirstPageHeaderZombie);
                    ResetVisualBrushIfPresent(page.FirstPageFooterZombie);
                });

                // Only page number 1 can carry the distinct first-page header and footer, and only
                // while that option is on. Every other page shares the single Header and Footer
                // instances.
                if (_activePage.PageNumber == 1 && IsFirstPageHeaderFooterDifferent)
                {
                    _activePage.Header = FirstPageHeader;
                    _activePage.Footer = FirstPageFooter;
                }
                else
                {
                    _activePage.Header = Header;
                    _activePage.Footer = Footer;
                }

                RestoreVisualBrushForAllPages();

                // The previous page is handled after the new page has its live controls. It is
                // deactivated, its zombies are hidden, and then only the pair that matches its
                // role is shown again, either the first-page pair or the regular pair.
                if (previousActivePage != null)
                {
                    previousActivePage.Activate(false);

                    var diffFirstPage = (previousActivePage.PageNumber == 1 && IsFirstPageHeaderFooterDifferent);
                    
                    ShowZombiesOnPage(previousActivePage, false);
                    if (diffFirstPage)
                    {
                        ShowIfPresent(previousActivePage.FirstPageHeaderZombie);
                        ShowIfPresent(previousActivePage.FirstPageFooterZombie);
                    }
                    else
                    {
                        ShowIfPresent(previousActivePage.HeaderZombie);
                        ShowIfPresent(previousActivePage.FooterZombie);
                    }
                }
            }
        }

        /// <summary>
        /// Collapses the zombie if it's not null.
        /// </summary>
        /// <param name="zombie"></param>
        private void CollapseIfPresent(IHeaderFooterZombie zombie)
        {
            if (zombie != null)
            {
                zombie.Collapse();
            }
        }

        /// <summary>
        /// Shows the zombie if it is not null.
        /// </summary>
        /// <param name="zombie"></param>
        private void ShowIfPresent(IHeaderFooterZombie zombie)
        {
            if (zombie != null)
            {
                zombie.Show();
            }
        }

        private void ResetVisualBrushIfPresent(IHeaderFooterZombie zombie)
        {
            if (zombie != null)
            {
                zombie.ResetVisualBrush();
            }
        }

        /// <summary>
        /// Ensures all the visual brushes are properly added.
        /// </summary>
        private void RestoreVisualBrushForAllPages()
        {
            // Each restore is deferred until its source control has loaded, because a visual brush
            // built from a control that has not been laid out would render empty. The four
            // sections are handled independently, so one section that loads late does not hold up
            // the others.
            ItemManager.ExecuteOnLoad(Header, () =>
            {
                Pages.Each(page =>
                {
                    if (page.HeaderZombie != null)
                    {
                        page.HeaderZombie.RestoreVisualBrush();
                    }
                });
            });

            ItemManager.ExecuteOnLoad(Footer, () =>
            {
                Pages.Each(page =>
                {
                    if (page.FooterZombie != null)
                    {
                        page.FooterZombie.RestoreVisualBrush();
                    }
                });
            });

            ItemManager.ExecuteOnLoad(FirstPageHeader, () =>
            {
                Pages.Each(page =>
                {
                    if (page.FirstPageHeaderZombie != null)
                    {
                        page.FirstPageHeaderZombie.RestoreVisualBrush();
                    }
                });
            });

            ItemManager.ExecuteOnLoad(FirstPageFooter, () =>
            {
                Pages.Each(page =>
                    {
                        if (page.FirstPageFooterZombie != null)
                        {
                            page.FirstPageFooterZombie.RestoreVisualBrush();
                        }
                    });
            });
        }

        /// <summary>
        /// This method finds out how many lines total are available per page in the current page layout view mode.
        /// </summary>
        private int LinesPerPage
        {
            get { return PageLayout.LinesPerPage; }
        }

        private EngineError CurrentError
        {
            get
            {
                var errorOwner = ActiveItem as ICalculationErrorOwner;
                // Only items that implement ICalculationErrorOwner can report an error. Any other
                // item, or no active item, gives null.
                return errorOwner == null ? null : errorOwner.CurrentError;
            }
        }

        private EngineError CurrentErrorChain { get; set; }

        #endregion Properties

        /// <summary>
        /// This method brings together all of the helper behaviors of the worksheet in order to create the view model.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public WorksheetViewModel(IWorksheetModel model, IRestrictedAreaAlignmentGrid grid, IWorksheetContent content, IWorksheetPageManager pageManager, IWorksheetPasteHandler pasteHandler)
        {
            #region Whiteboard
            
            _worksheetMouseDownHandler = new WorksheetMouseDownHandler(this);
            _model = model;
            _worksheetGrid = grid;
            _pageManager = pageManager;
            _pasteHandler = pasteHandler;
            _textStylesManager = new TextStylesCollectionManager();

            // The injected constructor takes ready-made collaborators and skips the style-event
            // wiring and page-break linking that the other constructor performs.
            WorksheetContent = content;
            Initialize();

            #endregion
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanCreateControlOfType<T>()
        {
            // A null container is passed, so the check runs without any particular container as
            // context.
            return CanCreateControlOfType<T>(null);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanCreatePageNumberControl()
        {
            return CanCreatePageNumberControl();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanCreateParagraphControl()
        {
            return CanCreateParagraphControl();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanCreateFileSpecificRegion<T>()
        {
            return CanCreateFileSpecificRegion<T>();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void UNITTEST_Evaluate()
        {
            Evaluate();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void UNITTEST_DirectionalMoveHandler(Direction direction)
        {
            DirectionalMoveHandler(direction);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanMoveInDirection(Direction direction)
        {
            return CanMoveInDirection(direction);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UNITTEST_CanPaste()
        {
            return CanPaste();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void UNITTEST_Paste()
        {
            Paste();
        }

        /// <summary>
        /// This method brings together all of the helper behaviors of the worksheet in order to create the view model.
        /// </summary>
        public WorksheetViewModel(IWorksheetModel model, ResourceDictionary resourceDictionary, ITextStylesManager textStylesManager)
        {
            #region Whiteboard

            _worksheetMouseDownHandler = new WorksheetMouseDownHandler(this);
            _model = model;
            _textStylesManager = textStylesManager;
            // This constructor owns its text styles wiring. It subscribes to style changes so that
            // the default content format follows the "Normal" style.
            _textStylesManager.TextStyleChangedHandler.StyleChanged +=
                TextStyleChanged;

            //This handles and processes the paste events from the WhiteBoardControl
            _pasteHandler = new WorksheetPasteHandler(resourceDictionary, _textStylesManager.TextStyleChangedHandler);
            textStylesManager.StyleCollectionChanged +=
                OnStyleCollectionChanged;
            _worksheetGrid = new RestrictedAreaAlignmentGrid();
            _pageManager = new WorksheetPageManager();
            // The grid cell size is set from PageLayout before WorksheetContent is built, because
            // the content is constructed around this grid.
            _worksheetGrid.GridCellSize = PageLayout.GridCellSize;

            WorksheetContent = new WorksheetControlContent(
                _model,
                _worksheetGrid,
                _pageManager.GetCustomSplitItemRenderSize);
            // PageBreaks reads WorksheetContent, so this must come after the content is created.
            _pageManager.Pagebreaks = PageBreaks;
            Initialize();
            // Resources is assigned after Initialize, so nothing that runs during Initialize can
            // rely on it being set.
            Resources = resourceDictionary;

            #endregion
        }

        /// <summary>
        /// Displays the message for the given id and returns the option chosen by the user.
        /// </summary>
        public int DisplayMessageId(worksheetMessageIdType messageId)
        {
            string[] captions;
            var message = string.Empty;
            CheckBoxData[] checkBoxDataOption = null;
            var yes = string.Empty;
            var no = string.Empty;
            // ContainsScriptableObjects is the only message id handled here. Any other id returns
            // -1 without showing a dialog, so callers must treat -1 as "no answer".
            if (messageId == worksheetMessageIdType.ContainsScriptableObjects)
            {
                message = (string)_pasteHandler.WorksheetMessages[
                 "WorksheetMessages.ContainsScriptableObjects"];
                // The resource text stores line breaks as the literal two characters backslash and
                // n, so they are turned into real newlines before display.
                message = message.Replace("\\n","\n");
                captions = new[] { "Yes", "No" };
                yes = "Yes";
                no = "No";
            }
            else
            {
                //return -1 for illegal messageId
                return -1;
            }
            return VisualHelper.DisplayMessage(message, MessageBoxImage.Warning,
                checkBoxDataOption, captions, yes, no);
        }

        /// <summary>
        /// Getting message resource from the messageDictionary
        /// </summary>
        private string GetMessageResource(worksheetMessageIdType id)
        {
            var messageResource = string.Empty;
            if (id == worksheetMessageIdType.ContainsScriptableObjects)
            {
                messageResource = "WorksheetMessages.ContainsScriptableObjects";
            }
            return ((string)_pasteHandler.WorksheetMessages[messageResource]).
                Replace("\\n", "\n");
        }

        /// <summary>
        /// Applies the normal style to the content text format
        /// </summary>
        /// <param name="arg"></param>
        private void TextStyleChanged(ICollection<TextStyleData> arg)
        {
            foreach(TextStyleData style in arg)
            {
                // Only the "Normal" style feeds the content text format. The loop stops at the
                // first match and ignores any other styles in the batch.
                if(style.StyleKey == "Normal")
                {
                    var textStyle = new TextStyle(style, true);
                    SetStyleValues(ContentTextFormat, textStyle);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets style values from textStyle
        /// </summary>
        /// <param name="textFormat"></param>
        /// <param name="style"></param>
        public void SetStyleValues(TextFormat textFormat, ITextStyle style)
        {
            // Nullable values are read with .Value, so FontSize, FontStyle and FontWeight must all
            // be set on the style, or an exception is thrown.
            textFormat.FontSize = (double)style.FontSize.Value;
            textFormat.FontFamily = style.FontFamily;
            textFormat.Foreground = style.Foreground;
            textFormat.Background = style.Background;
            textFormat.FontStyle = style.FontStyle.Value;
            textFormat.FontWeight = style.FontWeight.Value;
            textFormat.TextDecorations = style.TextDecorations;
        }

        private void OnStyleCollectionChanged()
        {
            FireChanged();
        }

        public IWorksheetVisualHelper VisualHelper
        {
            get { return _pageManager.VisualHelper; }
        }

        /// <summary>
        /// Does final preparation before the ViewModel is fully usable.
        /// </summary>
        private void Initialize()
        {
            _model.ItemMoved += HandleItemMoved;

            // forward changes to header or footer description
            _model.PropertyChanged += HandleModelPropertyChanged;

            // The lambda reads WorksheetContent.InsertionPoint when the event fires, not when the
            // handler is attached, so the page is chosen from the latest point.
            WorksheetContent.InsertionPointSet += () => SetInsertionPointOnAppropriatePage(WorksheetContent.InsertionPoint);
            WorksheetContent.ActiveItemChanged += HandleActiveItemChanged;
            WorksheetContent.ActiveDescendantChanged += HandleActiveDescendantChanged;
            WorksheetContent.SelectedDescendantsChanged += HandleSelectedDescendantsChanged;
            // Both activation paths make the content the active section, so the content can become
            // active either from inside the content or through the page manager.
            WorksheetContent.Activated += () => ActiveSection = WorksheetContent;
            _pageManager.ContentActivated += () => ActiveSection = WorksheetContent;

            WorksheetContent.NonprintableSpaceWidthIncrease += (newWidth) =>
                {
                    // The nonprintable width gets one grid cell of padding on each side. For
                    // example, with a cell width of 10 and a new width of 500, the result is 520.
                    WidthWithNonprintableSpace = newWidth + 2 * _worksheetGrid.GridCellSize.Width;
                };

            // Collection handlers are hooked up before SetupHeaderFooter and the page layout
            // setup, which presumably create pages and sections that those handlers need to
            // observe.
            HookupCollectionChangedHandlers();

            OleObjectAutoResize = true;

            SetupHeaderFooter();

            SetupDefaultPageLayout();
            SetupCommandBindings();
            SetupDisplayFormats();

            HookupDraggerHandlers();
        }

        /// <summary>
        /// Handles any property change of the model.
        /// </summary>
        private void HandleModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }


        public event EventHandler Changed;

        public IHeaderFooterControl Header { get; private set; }

        public IHeaderFooterControl Footer { get; private set; }

        public IHeaderFooterControl FirstPageHeader { get; private set; }

        public IHeaderFooterControl FirstPageFooter { get; private set; }

        public bool IsSavedWorksheet { private get; set; }

        public IWorksheetContent WorksheetContent { get; private set; }

        /// <summary>
        /// Indicates whether the worksheet content is active.
        /// </summary>
        public bool IsContentActive
        {
            get { return _isContentActive; }
            set
            {
                if (_isContentActive != value)
                {
                    _isContentActive = value;
                    OnPropertyChanged("IsContentActive");
                }
            }
        }

        /// <summary>
        /// Indicates whether the first page header is the active section.
        /// </summary>
        public bool IsFirstPageHeaderActive
        {
            // Sections are compared by reference, because the header and footer controls are
            // single shared instances that are moved between pages.
            get { return ReferenceEquals(ActiveSection, FirstPageHeader); }
        }

        /// <summary>
        /// Indicates whether the first page footer is the active section.
        /// </summary>
        public bool IsFirstPageFooterActive
        {
            get { return ReferenceEquals(ActiveSection, FirstPageFooter); }
        }

        /// <summary>
        /// Indicates whether a header is the active section.
        /// </summary>
        public bool IsHeaderActive
        {
            // IsHeaderActive is true for either header, regular or first-page. Use
            // IsFirstPageHeaderActive to tell the two apart.
            get { return ReferenceEquals(ActiveSection, Header) || ReferenceEquals(ActiveSection, FirstPageHeader); }
        }

        /// <summary>
        /// Indicates whether a footer is the active section.
        /// </summary>
        public bool IsFooterActive
        {
            get { return ReferenceEquals(ActiveSection, Footer) || ReferenceEquals(ActiveSection, FirstPageFooter); }
        }

        public Point InsertionPoint
        {
            // This requires an active section, because no null check is made here, unlike in
            // ActiveItem.
            get { return ActiveSection.InsertionPoint; }
            set { ActiveSection.InsertionPoint = value; }
        }

        public IRestrictedAreaAlignmentGrid WorksheetGrid
        {
            get { return _worksheetGrid; }
        }

        /// <summary>
        /// Gets and sets the proofing language of the worksheet.
        /// </summary>
        public XmlLanguage CurrentProofingLanguage
        {
            get { return _currentProofingLanguage; }
            private set
            {
                if (!object.Equals(_currentProofingLanguage, value))
                {
                    // Null and XmlLanguage.Empty are rejected: the value is left unchanged and no
                    // change notification is raised. A value equal to the current one is also
                    // ignored.
                    if (DebugTools.DevAssert(value != null && value != XmlLanguage.Empty, null).Passed)
                    {
                        _currentProofingLanguage = value;
                        OnPropertyChanged("CurrentProofingLanguage");

                        // A proofing language change marks the worksheet as changed, so it is
                        // treated as document state rather than view state.
                        FireChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ActiveItem of the Whiteboard.
        /// </summary>
        public IWhiteboardItem ActiveItem
        {
            get
            {
                return ActiveSection == null ? null : ActiveSection.ActiveItem;
            }
        }

        public IWhiteboardItem ActiveDescendant
        {
            get { return ActiveSection == null ? null : ActiveSection.ActiveDescendant; }
        }

        public IList<IWhiteboardItem> SelectedDescendants
        {
            get { return ActiveSection == null ? null : ActiveSection.SelectedDescendants; }
        }

        /// <summary>
        /// Gets the visible pages present in this worksheet view model.
        /// </summary>
        public ObservableRangeCollection<IWorksheetPage> VisiblePages
        {
            get { return _pageManager.VisiblePages; }
        }

        /// <summary>
        /// Gets all pages present in this worksheet view model.
        /// </summary>
        public ObservableRangeCollection<IWorksheetPage> Pages
        {
            get { return _pageManager.Pages; }
        }

        /// <summary>
        /// Gets the total number of pages in this worksheet.
        /// </summary>
        /// 
        public int PageCount
        {
            get { return _pageCount; }
            private set
            {
                // The change notification is raised on every set, even when the count has not
                // changed.
                _pageCount = value;
                OnPropertyChanged("PageCount");
            }
        }

        private int _startingPageNumber = 1;
        /// <summary>
        /// Gets and sets the first page number to use, e.g., this can be set to "3" so that '3' is shown on the first page rather than '1'.
        /// </summary>
        public int StartingPageNumber
        {
            get { return _startingPageNumber; }
            set
            {
                // No range check is made here. Any int, including zero or a negative number, is
                // stored, and listeners are always notified even when the value is unchanged.
                _startingPageNumber = value;
                
                OnPropertyChanged("StartingPageNumber");

                FireStartingPageNumberChanged();
                FireChanged();
            }
        }

        public event Action StartingPageNumberChanged;

        private void FireStartingPageNumberChanged()
        {
            // The delegate is copied to a local before the null check, so an unsubscribe from
            // another thread cannot null it out between the check and the call.
            var bus = StartingPageNumberChanged;
            if (bus != null)
            {
                bus();
            }
        }

        /// <summary>
        /// Gets and sets the total pages offset.
        /// </summary>
        public int TotalPagesOffset
        {
            get { return _offset; }
            set
            {
                // Unlike StartingPageNumber, this setter does not call FireChanged, so changing
                // the offset on its own does not mark the worksheet as changed.
                _offset = value;
                OnPropertyChanged("TotalPagesOffset");
            }
        }

        /// <summary>
        /// Gets and set the IsFirstPageHeaderFooterDifferent
        /// </summary>
        /// 
        public bool IsFirstPageHeaderFooterDifferent
        {
            get { return _isDifferentFirstPage; }
            set
            {
                if (_isDifferentFirstPage != value)
                {
                    _isDifferentFirstPage = value;
                    OnPropertyChanged("IsFirstPageHeaderFooterDifferent");
                     
                    UpdateFirstPageHeaderFooter();
                    UpdateActiveSectionForDifferentFirstPage();


                    FireChanged();
                }
            }
        }

        /// <summary>
        /// It sets the first page header footer based on IsFirstPageHeaderFooterDifferent.
        /// </summary>
        private void UpdateFirstPageHeaderFooter()
        {
            // With no pages there is no first page to update. The new flag value stays stored and
            // is applied the next time a page becomes active.
            if (Pages.IsEmpty())
            {
                return;
            }

            IWorksheetPage firstPage = Pages[0];

            if (IsFirstPageHeaderFooterDifferent)
            {
                // The first-page zombies are created lazily, only once the option is turned on,
                // because pages that never use a distinct first page have no need for them.
                createFirstPageZombiesIfNeeded(firstPage);
                if (ReferenceEquals(ActivePage, firstPage))
                {
                    firstPage.Header = FirstPageHeader;
                    firstPage.Footer = FirstPageFooter;
                }
                else
                {
                    ApplyFirstPageHeaderFooterToInactive(firstPage);
                }
            }
            else
            {
                if (ReferenceEquals(ActivePage, firstPage))
                {
                    firstPage.Header = Header;
                    firstPage.Footer = Footer;
                }
                else
                {
                    ApplyRegularHeaderFooterToInactive(firstPage);
                }
            }
        }

        /// <summary>
        /// Creates the first page zombies if null.
        /// </summary>
        /// <param name="page"></param>
        private void createFirstPageZombiesIfNeeded(IWorksheetPage page)
        {
            if (page.FirstPageHeaderZombie == null)
            {
                page.FirstPageHeaderZombie = ControlCreator.CreateHeaderFooterZombieControl(FirstPageHeader);
            }

            if (page.FirstPageFooterZombie == null)
            {
                page.FirstPageFooterZombie = ControlCreator.CreateHeaderFooterZombieControl(FirstPageFooter);
            }
        }

        private void ApplyFirstPageHeaderFooterToInactive(IWorksheetPage page)
        {
            // On an inactive first page the zombies take the place of the live header and footer,
            // and the regular zombies are collapsed so that they do not show through.
            page.Header = page.FirstPageHeaderZombie;
            page.Footer = page.FirstPageFooterZombie;
            ShowIfPresent(page.FirstPageHeaderZombie);
            ShowIfPresent(page.FirstPageFooterZombie);

            // remove the regular stuff here if it is present since we don't want that to get in the way any longer.
            CollapseIfPresent(page.HeaderZombie);
            CollapseIfPresent(page.FooterZombie);
        }

        private void ApplyRegularHeaderFooterToInactive(IWorksheetPage page)
        {
            // This is the reverse of ApplyFirstPageHeaderFooterToInactive: the regular zombies are
            // shown and the first-page zombies are collapsed.
            page.Header = page.HeaderZombie;
            page.Footer = page.FooterZombie;
            
            // remove the first page stuff since it is removed. (i.e. we set it to be different
            // before but now we don't want it different on the page we are currently on).
            CollapseIfPresent(page.FirstPageHeaderZombie);
            CollapseIfPresent(page.FirstPageFooterZombie);

            ShowIfPresent(page.HeaderZombie);
            ShowIfPresent(page.FooterZombie);
        }

        /// <summary>
        /// In the event if first page is active and the user changes between use different first page / not
        /// we need to first swap the sections in use AND change the 'case' we got by making it different since
        /// we are replacing the 'first page' sections and normal sections - simply change to the appropriate
        /// first/non-first page section if we are on the first page.
        /// </summary>
        private void UpdateActiveSectionForDifferentFirstPage()
        {
            if (Pages.IsEmpty())
            {
                return;
            }

            IWorksheetPage firstPage = Pages[0];
            // This only matters while the first page is active, because only there does the option
            // change which section instance is being edited. Re-activating at the current
            // InsertionPoint moves editing to the header or footer that now applies.
            if (ReferenceEquals(ActivePage, firstPage))
            {
                // make sure that they are presenting a screen - if not we don't want to do this stuff at all.
                // (as we don't force the user to keep a section being active - e.g. escape)
                if (IsHeaderActive)
                {
                    ActivateHeader(InsertionPoint);
                }
                else if (IsFooterActive)
                {
                    ActivateFooter(InsertionPoint);
                }
            }
        }

        /// <summary>
        /// Ensures the TotalPagesOffset is up to date when pages are removed or added by the user.
        /// </summary>
        /// <param name="updatedPageNumberDifference">The amount of difference in relation to the change in page count. I.e. (new number - old number)</param>
        public void UpdateTotalPagesOffsetOnPageChange(int updatedPageNumberDifference)
        {
            // An offset of zero stays at zero whatever the page change is. A nonzero offset is
            // reduced by the page-count difference and clamped at zero. For example, an offset of
            // 3 after adding 2 pages becomes 1, after adding 5 pages becomes 0, and after removing
            // 2 pages (a difference of -2) becomes 5.
            if (TotalPagesOffset != 0)
            {
                TotalPagesOffset = Math.Max(0, TotalPagesOffset - updatedPageNumberDifference);
            }
        }

        /// <summary>
        /// Gets the height of the whiteboard (assuming the pages are shown).
        /// </summary>
        /// <remarks>
        /// This is a binding source for the whiteboards height
        /// </remarks>
        public double WorksheetHeight
        {
            get { return _worksheetHeight; }
            private set
            {
                if (_worksheetHeight != value)
                {
                    _worksheetHeight = value;
                    OnPropertyChanged("WorksheetHeight");
                }
            }
        }

        /// <summary>
        /// This does the calculation for the worksheet height.
        /// </summary>
        private void UpdateWorksheetHeight()
        {
            // This assumes every page has the same display height. For example, 4 pages at 1100
            // each give a height of 4400.
            WorksheetHeight = WorksheetPageLayoutDisplayHeight * Pages.Count;
        }

        /// <summary>
        /// Gets the top position where the header should be placed.
        /// </summary>
        /// <remarks>
        /// This is a binding source for the header position
        /// </remarks>
        public double HeaderTop
        {
            get { return _headerTop; }
            private set
            {
                if (_headerTop != value)
                {
                    _headerTop = value;
                    OnPropertyChanged("HeaderTop");
                }
            }
        }

        /// <summary>
        /// Gets the top position where the footer should be placed.
        /// </summary>
        /// <remarks>
        /// This is a binding source for the footer position
        /// </remarks>
        public double FooterTop
        {
            get { return _footerTop; }
            private set
            {
                if (_footerTop != value)
                {
                    _footerTop = value;
                    OnPropertyChanged("FooterTop");
                }

            }
        }

        /// <summary>
        /// Based on the current page number, this recalculates the tops on the header/footer
        /// </summary>
        private void UpdateHeaderFooterTops()
        {
            // according to the current page number
            double currentHeight = (CurrentPageNumber - 1) * PageLayout.DisplayHeight;
            // put the header at the top of this current page
            HeaderTop = currentHeight;
            // put the footer at the top of the page, plus all of its margins, plus the page body where the footer hangs below
            FooterTop = currentHeight + PageLayout.PageMargin.Top + PageLayout.PageBodyHeight;
        }

        #region IWorksheetContext

        public ObservableRangeCollection<IWorksheetPageBreak> PageBreaks
        {
            get { return WorksheetContent.PageBreaks; }
        }

        public void SetCopyWhiteboardItemsDelegate(Func<IEnumerable<IWhiteboardItem>, bool> copyWhiteboardItems)
        {
            WorksheetContent.SetCopyWhiteboardItemsDelegate(copyWhiteboardItems);
        }

        #endregion

        /// <summary>
        /// Handles a 'tab' event from the text content that is out of scope.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void HandleTabOutOfText(CustomRoutedEventArgs<FocusNavigationDirection> eventArgs)
        {
            eventArgs.Handled = true;
            HandleTab(eventArgs.Parameter);
        }

    /// <summary>
    /// Traverse the full whiteboardItems
    /// </summary>
        /// <param name="function">function applied to the whiteboardItems where its logic is passed in</param>
        public void TraverseWhiteboardItems(Func<IWhiteboardItem, bool, bool> function)
        {
            // Only the worksheet body is traversed with the flag set to true. All four header and
            // footer sections are traversed with it set to false, which lets the callback tell
            // content items from header and footer items.
            this.TraverseWhiteboardItems(_model.WhiteboardItems, function, true);
            this.TraverseWhiteboardItems(Footer.WhiteboardItems, function, false);
            this.TraverseWhiteboardItems(Header.WhiteboardItems, function, false);
            this.TraverseWhiteboardItems(FirstPageFooter.WhiteboardItems, function, false);
            this.TraverseWhiteboardItems(FirstPageHeader.WhiteboardItems, function, false);
        }


        public bool IsValidInsertionPoint(Point point)
        {
            return WorksheetContent.IsValidInsertionPoint(point);
        }

    }
}
