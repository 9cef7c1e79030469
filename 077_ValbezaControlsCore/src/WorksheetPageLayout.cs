/*
 * Keeps a worksheet page's geometry as a set of properties whose setters recompute one another and
 * raise change notifications. This geometry covers page size and orientation, margins, grid cell
 * sizes, and the page body, header and footer bands. A static table, filled once by the static
 * constructor, holds for each built-in page size its dimensions, margin presets, grid cells,
 * header and footer margins and major grid spacing. Setting the page size pulls all of these
 * values from that table. The public Set methods sort requested margins into a preset or a coerced
 * custom margin, and raise WorksheetRecreateSuggested only when the effective value differs
 * afterwards. Changes that must also refit custom margins are made on a clone, copied back field
 * by field, and the clone's recorded notifications are then replayed on this instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using Valbeza.Wpf;
using System.ComponentModel;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using Size = System.Windows.Size;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Clone and CloneFrom copy backing fields directly, so copying state this way runs no setter
    /// cascades and raises no events on the target, apart from PageSizeUnits.
    /// </summary>
    public class WorksheetPageLayout : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Each constant's value is its own name, which is the same string the outer class passes
        /// to PropertyChanged for the property of that name, so listeners can compare against these
        /// instead of literals.
        /// </summary>
        public static class PropertyNames
        {
            public const string DisplayHeight = nameof(DisplayHeight);

            public const string HeaderWidth = nameof(HeaderWidth);
            public const string HeaderHeight = nameof(HeaderHeight);
            public const string HeaderBodyWidth = nameof(HeaderBodyWidth);
            public const string HeaderBodyHeight = nameof(HeaderBodyHeight);
            public const string HeaderMargin = nameof(HeaderMargin);

            public const string FooterWidth = nameof(FooterWidth);
            public const string FooterHeight = nameof(FooterHeight);
            public const string FooterBodyWidth = nameof(FooterBodyWidth);
            public const string FooterBodyHeight = nameof(FooterBodyHeight);
            public const string FooterMargin = nameof(FooterMargin);

            public const string PageBodyWidth = nameof(PageBodyWidth);
            public const string PageBodyHeight = nameof(PageBodyHeight);
            public const string PageBodyContentWidth = nameof(PageBodyContentWidth);
            public const string PageWidth = nameof(PageWidth);
            public const string PageHeight = nameof(PageHeight);

            public const string PageBackgroundColor = nameof(PageBackgroundColor);

            public const string PageOrientation = nameof(PageOrientation);
            public const string GridSize = nameof(GridSize);
            public const string PageSize = nameof(PageSize);
            public const string PageSizeUnits = nameof(PageSizeUnits);
            public const string MarginType = nameof(MarginType);
            public const string HeaderFooterGridCellSize = nameof(HeaderFooterGridCellSize);
            public const string MajorGridLines = nameof(MajorGridLines);
            public const string PageMargin = nameof(PageMargin);
            public const string GridCellSize = nameof(GridCellSize);
        }

        /// <summary>
        /// Both size events start with an empty handler, so OnSizeChanged can call Invoke without a
        /// null check. Handlers receive the old size first and then the new size.
        /// </summary>
        public event Action<Size, Size> GridCellSizeChanged = (d, e) => { };
        public event Action<Size, Size> HeaderFooterGridCellSizeChanged = (d, e) => { };
        /// <summary>
        /// Has no default handler and is raised with a null-conditional call. The Set methods raise
        /// it after comparing the value before and after the change, and the GridSize setter raises
        /// it whenever the grid size changes.
        /// </summary>
        public event Action WorksheetRecreateSuggested;

        #region members
        private PageOrientation _pageOrientation;
        private Thickness _pageMargin;
        private Thickness _headerMargin;
        private Thickness _footerMargin;
        private PageMarginType _marginType;
        private Size _gridCellSize;
        private Size _headerFooterGridCellSize;
        private PageSize _pageSize;
        private PageSizeUnits _pageSizeUnits;
        /// <summary>
        /// Page width and height are stored already oriented: in landscape the width holds the
        /// table entry's height and the height holds its width.
        /// </summary>
        private double _pageWidth;
        private double _pageHeight;
        private double _pageBodyWidth;
        /// <summary>
        /// Kept as a whole multiple of the current grid cell height by the PageBodyHeight setter.
        /// </summary>
        private double _pageBodyHeight;
        private double _majorGridLines;
        /// <summary>
        /// Always the page height plus one grid cell height; only the PageHeight and GridCellSize
        /// setters write it.
        /// </summary>
        private double _displayHeight;
        private GridSize _gridSize;
        private double _pageBodyContentWidth;

        private double _headerWidth;
        private double _headerHeight;
        private double _headerBodyWidth;
        private double _headerBodyHeight;

        private double _footerWidth;
        private double _footerHeight;
        private double _footerBodyWidth;
        private double _footerBodyHeight;

        public static readonly double DraftModeGutterWidthInDips = 19.2;
        /// <summary>
        /// CloneFrom does not copy this field, so a clone keeps this default and a CloneFrom target
        /// keeps its own color.
        /// </summary>
        private Color _pageBackgroundColor = BackgroundTypeColors.Paper;

        #endregion members

        #region static variables

        /// <summary>
        /// Holds eight entries after the static constructor runs: A1 to A5, Letter, Legal and
        /// Ledger. Every lookup uses the indexer, so a PageSize value outside these eight throws
        /// KeyNotFoundException. The dictionary is public, static and shared by all instances.
        /// </summary>
        public static Dictionary<PageSize, PageSizeInformation> BuiltInPageSizes = new Dictionary<PageSize, PageSizeInformation>();
        /// <summary>
        /// Tolerance passed to IsEqualTo when GetMarginTypeOfMarginByPageSize compares a margin
        /// with the built-in presets.
        /// </summary>
        public static double MarginEpsilon = 0.96;

        // allow a bit of leeway when comparing thicknesses
        // We used to have legacy margins that have some weird fractions
        // This will make sure that we don't report that user uses custom margins if their margin is really close
        // (but might not be exactly within floating round-off errors) to one of the standard ones

        #endregion static variables

        static WorksheetPageLayout()
        {
            // The table must be filled before any instance is built, because the instance
            // constructor and most setters index into it.
            SetupDefaultPageSizeInformation();
        }

        /// <summary>
        /// Reads the UI culture of the calling thread, not its formatting culture. Any LCID outside
        /// the listed cases gets A4.
        /// </summary>
        public static PageSize GetDefaultPageSizeForLocale()
        {
            var pageSizeForLocale = PageSize.A4;
            switch (Thread.CurrentThread.CurrentUICulture.LCID)
            {
                case 1033: //en-US
                case 2058: //es-MX
                case 3084: //fr-CA
                case 4105: //en-CA
                case 8202: //es-VE
                case 9226: //es-CO
                case 11274: //es-AR
                case 13321: //en-PH
                case 13322: //es-CL
                    pageSizeForLocale = PageSize.Letter;
                    break;
            }

            return pageSizeForLocale;
        }

        /// <summary>
        /// MarginType is set to Standard before PageSize, so that the PageSize setter's check sees
        /// a non-custom type and loads the Standard preset. The margins are then taken from the
        /// locale's table entry. Setting PageSize last runs the full recompute of grid cells, major
        /// grid spacing, page dimensions and units.
        /// </summary>
        public WorksheetPageLayout()
        {
            var pageSizeForLocale = GetDefaultPageSizeForLocale();
            var pageSizeInfo = BuiltInPageSizes[pageSizeForLocale];
            MarginType = PageMarginType.Standard;

            PageMargin = pageSizeInfo.PageMargins[MarginType];
            HeaderMargin = pageSizeInfo.HeaderMargin;
            FooterMargin = pageSizeInfo.FooterMargin;
            PageSize = pageSizeForLocale;
        }

        #region properties

        /// <summary>
        /// The setter is private; outside callers change orientation through SetPageOrientation. It
        /// swaps the current width and height instead of reloading them from the table. For
        /// example, 800 wide by 1100 high becomes 1100 wide by 800 high. Both assignments go
        /// through setters, so body, header, footer and display sizes follow the swap.
        /// </summary>
        public PageOrientation PageOrientation
        {
            get { return _pageOrientation; }
            private set
            {
                if (_pageOrientation != value)
                {
                    _pageOrientation = value;
                    // The swap assigns PageHeight first; each assignment recomputes its own
                    // dependent values with the other dimension still at its old value until the
                    // second assignment runs.
                    var temp = PageHeight;
                    PageHeight = PageWidth;
                    PageWidth = temp;
                    OnPropertyChanged(nameof(PageOrientation));
                }
            }
        }

        /// <summary>
        /// PageBodyContentWidth is the amount of available text space on the worksheet. This is used to calculate
        /// how long a row of text will be on the worksheet.
        /// </summary>
        public double PageBodyContentWidth
        {
            get { return _pageBodyContentWidth; }
            set
            {
                _pageBodyContentWidth = value;
                OnPropertyChanged("PageBodyContentWidth");
            }
        }

        /// <summary>
        /// Unlike the body height, the body width is not rounded to the grid. The PageWidth and
        /// PageMargin setters assign it as page width minus the left and right margins.
        /// </summary>
        public double PageBodyWidth
        {
            get { return _pageBodyWidth; }
            internal set
            {
                _pageBodyWidth = value;
                OnPropertyChanged("PageBodyWidth");
            }
        }

        public double PageBodyHeight
        {
            get { return _pageBodyHeight; }
            internal set
            {
                // Rounds to the nearest whole number of grid cells. Example: a value of 1000 with
                // a cell height of 18.9 gives 1000 / 18.9 ≈ 52.9, which rounds to 53, giving 53 ×
                // 18.9 = 1001.7. AreSame then suppresses the event when the rounded result equals
                // the stored value.
                var rounded = Math.Round(value / GridCellSize.Height) * GridCellSize.Height;
                if (!rounded.AreSame(_pageBodyHeight))
                {
                    _pageBodyHeight = rounded;
                    OnPropertyChanged(nameof(PageBodyHeight));
                }
            }
        }

        public double PageHeight
        {
            get { return _pageHeight; }
            // Has no equality check, so every assignment recomputes the body and display heights
            // and raises PropertyChanged, even when the value is unchanged.
            internal set
            {
                _pageHeight = value;
                PageBodyHeight = PageHeight - (PageMargin.Top + PageMargin.Bottom);
                DisplayHeight = PageHeight + GridCellSize.Height;
                OnPropertyChanged(nameof(PageHeight));
            }
        }

        /// <summary>
        /// The background color of the page. This is not the same as the sheet background color.
        /// </summary>
        public Color PageBackgroundColor
        {
            get { return _pageBackgroundColor; }
            set
            {
                _pageBackgroundColor = value;
                OnPropertyChanged(nameof(PageBackgroundColor));
            }
        }


        /// <summary>
        /// This value is used for determine how tall the sheet viewport is in pixels.
        /// </summary>
        public double DisplayHeight
        {
            get { return _displayHeight; }
            // Private; it changes only as a side effect of PageHeight or GridCellSize.
            private set
            {
                if (DisplayHeight == value) return;
                _displayHeight = value;
                OnPropertyChanged(nameof(DisplayHeight));
            }
        }

        public double PageWidth
        {
            get { return _pageWidth; }
            // Besides the body width, it sets the header and footer widths, whose setters in turn
            // recompute the header and footer body widths.
            internal set
            {
                _pageWidth = value;
                PageBodyWidth = PageWidth - (PageMargin.Left + PageMargin.Right);
                HeaderWidth = PageWidth;
                FooterWidth = PageWidth;
                OnPropertyChanged(nameof(PageWidth));
            }
        }

        public Thickness PageMargin
        {
            get { return _pageMargin; }
            // Internal; outside callers go through SetCustomMargin, SetMarginType or the margin
            // Set methods. The header band's height is the top page margin and the footer band's
            // height is the bottom page margin, so a margin change resizes both bands and their
            // bodies along with the page body.
            internal set
            {
                if (_pageMargin != value)
                {
                    _pageMargin = value;
                    PageBodyWidth = PageWidth - (PageMargin.Left + PageMargin.Right);
                    PageBodyHeight = PageHeight - (PageMargin.Top + PageMargin.Bottom);
                    HeaderHeight = PageMargin.Top;
                    FooterHeight = PageMargin.Bottom;
                    OnPropertyChanged(nameof(PageMargin));
                }
            }
        }

        public Thickness HeaderMargin
        {
            get { return _headerMargin; }
            // Header margins are inner padding inside the header band. The header body is the band
            // minus this padding, recomputed here with the band's current width and height.
            private set
            {
                if (_headerMargin != value)
                {
                    _headerMargin = value;
                    HeaderBodyWidth = HeaderWidth - (HeaderMargin.Left + HeaderMargin.Right);
                    HeaderBodyHeight = HeaderHeight - (HeaderMargin.Top + HeaderMargin.Bottom);
                    OnPropertyChanged(nameof(HeaderMargin));
                }
            }
        }

        public Thickness FooterMargin
        {
            get { return _footerMargin; }
            private set
            {
                if (_footerMargin != value)
                {
                    _footerMargin = value;
                    FooterBodyWidth = FooterWidth - (FooterMargin.Left + FooterMargin.Right);
                    FooterBodyHeight = FooterHeight - (FooterMargin.Top + FooterMargin.Bottom);
                    OnPropertyChanged(nameof(FooterMargin));
                }
            }
        }

        public double HeaderWidth
        {
            get { return _headerWidth; }
            // Each header and footer band setter returns early on an unchanged value. Otherwise it
            // stores the value and recomputes the matching body dimension from its own margin
            // before notifying.
            private set
            {
                if (_headerWidth == value) return;
                _headerWidth = value;
                HeaderBodyWidth = HeaderWidth - (HeaderMargin.Left + HeaderMargin.Right);
                OnPropertyChanged(nameof(HeaderWidth));
            }
        }

        public double HeaderHeight
        {
            get { return _headerHeight; }
            private set
            {
                if (_headerHeight == value) return;
                _headerHeight = value;
                HeaderBodyHeight = HeaderHeight - (HeaderMargin.Top + HeaderMargin.Bottom);
                OnPropertyChanged(nameof(HeaderHeight));
            }
        }

        public double FooterWidth
        {
            get { return _footerWidth; }
            private set
            {
                if (_footerWidth == value) return;
                _footerWidth = value;
                FooterBodyWidth = FooterWidth - (FooterMargin.Left + FooterMargin.Right);
                OnPropertyChanged(nameof(FooterWidth));
            }
        }

        public double FooterHeight
        {
            get { return _footerHeight; }
            private set
            {
                if (_footerHeight == value) return;
                _footerHeight = value;
                FooterBodyHeight = FooterHeight - (FooterMargin.Top + FooterMargin.Bottom);
                OnPropertyChanged(nameof(FooterHeight));
            }
        }

        public double HeaderBodyWidth
        {
            get { return _headerBodyWidth; }
            // The four header and footer body sizes are only ever assigned by the cascades above.
            // Their equality checks avoid raising events when a recompute yields the same value.
            private set
            {
                if (_headerBodyWidth == value) return;
                _headerBodyWidth = value;
                OnPropertyChanged(nameof(HeaderBodyWidth));
            }
        }

        public double HeaderBodyHeight
        {
            get { return _headerBodyHeight; }
            private set
            {
                if (_headerBodyHeight == value) return;
                _headerBodyHeight = value;
                OnPropertyChanged(nameof(HeaderBodyHeight));
            }
        }

        public double FooterBodyWidth
        {
            get { return _footerBodyWidth; }
            private set
            {
                if (_footerBodyWidth == value) return;
                _footerBodyWidth = value;
                OnPropertyChanged(nameof(FooterBodyWidth));
            }
        }

        public double FooterBodyHeight
        {
            get { return _footerBodyHeight; }
            private set
            {
                if (_footerBodyHeight == value) return;
                _footerBodyHeight = value;
                OnPropertyChanged(nameof(FooterBodyHeight));
            }
        }

        public PageMarginType MarginType
        {
            get { return _marginType; }
            // Choosing any non-custom type overwrites PageMargin with that preset from the current
            // page size's table entry. Choosing Custom keeps whatever margins are in place, which
            // is why the table is never indexed with Custom.
            private set
            {
                if (_marginType != value)
                {
                    _marginType = value;
                    if (_marginType != PageMarginType.Custom)
                    {
                        PageMargin = BuiltInPageSizes[PageSize].PageMargins[_marginType];
                    }
                    OnPropertyChanged(nameof(MarginType));
                }
            }
        }
        
        public PageSizeUnits PageSizeUnits
        {
            get { return _pageSizeUnits; }
            // The PageSize setter derives this from the page size, and CloneFrom copies it through
            // this setter. It decides whether margin input and minimum margins are measured in
            // inches or centimetres.
            internal set
            {
                if (value == _pageSizeUnits) return;
                _pageSizeUnits = value;
                OnPropertyChanged(nameof(PageSizeUnits));
            }
        }

        public PageSize PageSize
        {
            get { return _pageSize; }
            // The setter is private and only does work when the size actually changes. The page
            // margin is set first, so that later steps see the new page body. The grid cell is set
            // before the page width and height, so that PageHeight rounds the body height with the
            // new cell height. Page units are set last, and the PageSize notification follows
            // every dependent notification.
            private set
            {
                if (_pageSize != value)
                {
                    _pageSize = value;
                    PageSizeInformation pageSize = BuiltInPageSizes[PageSize];
                    // A custom margin is left untouched here, even if it no longer fits the new
                    // page. SetPageSize with updateCustomMargins refits it afterwards.
                    if (MarginType != PageMarginType.Custom)
                    {
                        PageMargin = pageSize.PageMargins[MarginType];
                    }

                    // The GridSize choice survives page size changes: a Fine grid maps to the new
                    // page's fine cell, and anything else maps to its normal cell.
                    GridCellSize = GridSize == GridSize.Fine ? pageSize.FineGridCellSize : pageSize.GridCellSize;
                    HeaderMargin = pageSize.HeaderMargin;
                    FooterMargin = pageSize.FooterMargin;
                    HeaderFooterGridCellSize = pageSize.HeaderFooterGridCellSize;
                    MajorGridLines = pageSize.MajorGridLines;
                    // The current orientation is preserved. In landscape, the table entry's height
                    // becomes the page width and its width becomes the page height.
                    if (PageOrientation == PageOrientation.Portrait)
                    {
                        PageWidth = pageSize.Size.Width;
                        PageHeight = pageSize.Size.Height;
                    }
                    else
                    {
                        PageWidth = pageSize.Size.Height;
                        PageHeight = pageSize.Size.Width;
                    }
                    PageSizeUnits = PageLayoutConstants.GetPageSizeUnitsByPageSize(_pageSize);
                    OnPropertyChanged(nameof(PageSize));
                }
            }
        }

        public Size GridCellSize
        {
            get
            {
                return _gridCellSize;
            }
            internal set
            {
                // Returns before doing anything when the size is unchanged, so no size event
                // fires. Otherwise the body height is re-rounded to the new cell height and the
                // display height is recomputed before listeners are told. The old size is captured
                // first so that OnSizeChanged can report both the old and the new value.
                if (_gridCellSize == value)
                    return;
                var oldSize = GridCellSize;
                _gridCellSize = value;
                PageBodyHeight = PageHeight - (PageMargin.Top + PageMargin.Bottom);
                DisplayHeight = PageHeight + GridCellSize.Height;
                OnSizeChanged("GridCellSize", oldSize, _gridCellSize);
            }
        }

        public Size HeaderFooterGridCellSize
        {
            get { return _headerFooterGridCellSize; }
            internal set
            {
                // Unlike GridCellSize, this setter recomputes nothing else. It only stores the
                // value and reports the old and new sizes.
                if (_headerFooterGridCellSize == value)
                    return;
                var oldSize = HeaderFooterGridCellSize;
                _headerFooterGridCellSize = value;
                OnSizeChanged("HeaderFooterGridCellSize", oldSize, _headerFooterGridCellSize);
            }
        }

        public double MajorGridLines
        {
            get { return _majorGridLines; }
            private set
            {
                // Stores the spacing between major grid lines from the page size's table entry.
                // The value is only assigned by the PageSize setter.
                if (_majorGridLines == value)
                    return;
                _majorGridLines = value;
                OnPropertyChanged(nameof(MajorGridLines));
            }
        }

        /// <summary>
        /// Read from the table on every access. Its X is 0 and its Y is one normal grid cell
        /// height, whatever the current GridSize is.
        /// </summary>
        public Point InitialInsertionPoint => BuiltInPageSizes[PageSize].InitialInsertionPoint;

        public GridSize GridSize
        {
            get { return _gridSize; }
            // Public and, unlike the other Set paths, raises WorksheetRecreateSuggested on every
            // change, not only on a change of effective geometry. The event order is
            // GridCellSizeChanged, PropertyChanged for GridCellSize, WorksheetRecreateSuggested,
            // then PropertyChanged for GridSize.
            set
            {
                if (_gridSize != value)
                {
                    _gridSize = value;
                    PageSizeInformation pageSize = BuiltInPageSizes[PageSize];
                    GridCellSize = GridSize == GridSize.Fine ? pageSize.FineGridCellSize : pageSize.GridCellSize;
                    WorksheetRecreateSuggested?.Invoke();
                    OnPropertyChanged(nameof(GridSize));
                }
            }
        }

        public int LinesPerPage
        {
            // Because the body height is kept a multiple of the cell height, this division is
            // normally a whole number. Round only absorbs floating-point error, so 53 cells of
            // 18.9 give 53.
            get { return (int)Math.Round(this.PageBodyHeight / GridCellSize.Height); }
        }

        /// <summary>
        /// Applies updateAction to a clone, so that only the clone raises intermediate
        /// notifications. The monitor wraps the clone and hands its recorded properties to the
        /// callback below, which re-raises them on this instance. Events raised by the clone,
        /// including WorksheetRecreateSuggested, reach no subscriber of this instance, because
        /// Clone does not carry handlers over.
        /// </summary>
        void UpdatePropertyAndDelayNotification(Action<WorksheetPageLayout> updateAction)
        {
            // Avoid firing property changed events for each change
            // and relaying on the worksheet kit to update layout accordingly
            // Wait until all properties are set and then fire events and ask windows
            // to update as needed

            var shadowPageLayout = Clone();

            using (var monitor = new PropertyChangeUpdateMonitor(shadowPageLayout, (props) =>
            {
                foreach (var property in props)
                {
                    // Replay rules: an entry whose old and new values are both null becomes a
                    // plain PropertyChanged. An entry with two Size values goes through
                    // OnSizeChanged, so that the grid cell events fire with real old and new
                    // sizes. Anything else asserts and still raises a plain PropertyChanged.
                    if (property.Value.Item1 == null && property.Value.Item2 == null)
                        OnPropertyChanged(property.Key);
                    else if (property.Value.Item1 is Size oldSize && property.Value.Item2 is Size newSize)
                        OnSizeChanged(property.Key, oldSize, newSize);
                    else
                    {
                        // Reports the runtime type of the old value in the assertion message, or
                        // "None" when the old value is null.
                        var actualType = property.Value.Item1 == null ? "None" : property.Value.Item1.GetType().Name;
                        DebugTools.FailAssertion($"Value of property {property.Key} is of unexpected type: {actualType}");
                        OnPropertyChanged(property.Key);
                    }
                }
            }))
            {
                // The action runs against the shadow inside the using block. CloneFrom then writes
                // the shadow's fields into this instance, so the final values are already in place
                // before the block ends.
                updateAction(shadowPageLayout);
                CloneFrom(shadowPageLayout);
            }
        }


        public bool IsPageSizeAllowed(PageSize pageSize)
        {
            // Letter and A2 are refused whenever the ChangePageSizeTo__A4__ functionality is
            // disabled. Every other size is always allowed.
            if (!FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.ChangePageSizeTo__A4__)
                && (pageSize == PageSize.Letter || pageSize == PageSize.A2))
                return false;
            return true;
        }

        public void SetPageSize(PageSize pageSize, bool updateCustomMargins)
        {
            // A refused size is replaced by A3 instead of being rejected, so the caller cannot
            // tell from the return value that a substitution happened.
            if (!IsPageSizeAllowed(pageSize))
                pageSize = PageSize.A3;

            var originalPageSize = PageSize;
            // With updateCustomMargins set, the size change and the refitting of custom margins
            // happen on a clone and are published together. Without it, the PageSize setter runs
            // directly and a custom margin stays as it was.
            if (updateCustomMargins)
            {
                UpdatePropertyAndDelayNotification((objectToUpdate) =>
                {
                    objectToUpdate.PageSize = pageSize;
                    // if custom mode, make sure that new margins are valid with respect to the new page size
                    if (objectToUpdate.MarginType == PageMarginType.Custom)
                        objectToUpdate.SetPageMarginInDipsInternal(objectToUpdate.PageMargin);
                });
            }
            else
                PageSize = pageSize;

            // The comparison is with the size before the call, not with the argument. Passing the
            // current size, or one that falls back to the current A3, therefore raises nothing.
            if (originalPageSize != PageSize)
                WorksheetRecreateSuggested?.Invoke();
        }

        public void SetPageOrientation(PageOrientation pageOrientation, bool updateCustomMargins)
        {
            var originalPageOrientation = PageOrientation;
            // Mirrors SetPageSize. The orientation is swapped on the shadow, and custom margins
            // are turned along with the page and then classified and coerced against the new
            // orientation.
            if (updateCustomMargins)
            {
                UpdatePropertyAndDelayNotification((objectToUpdate) =>
                {
                    objectToUpdate.PageOrientation = pageOrientation;
                    // if custom mode, make sure that new margins are valid with respect to the new page orientation
                    if (objectToUpdate.MarginType == PageMarginType.Custom)
                    {
                        // The margins are read from this instance, which still holds the old
                        // orientation. Going to landscape moves each side one step around the
                        // page: left, top, right, bottom of 1, 2, 3, 4 become 4, 1, 2, 3. The
                        // portrait branch applies the inverse, so 4, 1, 2, 3 becomes 1, 2, 3, 4.
                        var margins = pageOrientation == PageOrientation.Landscape
                        ? new Thickness(PageMargin.Bottom, PageMargin.Left, PageMargin.Top, PageMargin.Right)
                        : new Thickness(PageMargin.Top, PageMargin.Right, PageMargin.Bottom, PageMargin.Left);
                        objectToUpdate.SetPageMarginInDipsInternal(margins);
                    }
                });
            }
            else
                PageOrientation = pageOrientation;

            if (originalPageOrientation != PageOrientation)
                WorksheetRecreateSuggested?.Invoke();
        }

        public void SetMarginType(PageMarginType marginType)
        {
            var originalMarginType = MarginType;
            // A non-custom type loads its preset margins. Custom keeps the current margins, so the
            // event fires only because the type itself changed.
            MarginType = marginType;
            if (originalMarginType != MarginType)
                WorksheetRecreateSuggested?.Invoke();
        }

        public void SetCustomMargin(Thickness customMargins)
        {
            // The margins are applied exactly as given, with no coercion and no
            // WorksheetRecreateSuggested. Setting MarginType to Custom afterwards does not reload
            // a preset, so PageMargin still equals the argument, which the assertion checks.
            PageMargin = customMargins;
            MarginType = PageMarginType.Custom;
            DebugTools.DevAssert(PageMargin == customMargins);
        }

        public void SetPageMarginInPageSizeUnits(Thickness marginInPageSizeUnits)
        {
            // When the PageMargins functionality is disabled, the call returns silently and leaves
            // the margins unchanged.
            if (!FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.PageMargins))
                return;
            Thickness originalMargins = PageMargin;
            SetPageMarginInDipsInternal(PageSizeUnitsToDipsMargins(marginInPageSizeUnits));
            if (originalMargins != PageMargin)
                WorksheetRecreateSuggested?.Invoke();
        }

        private void SetPageMarginInDipsInternal(Thickness marginInDips)
        {
            // Classifies the margin against the current page size and orientation. A margin close
            // to a preset is snapped to that preset's exact value and applied through MarginType.
            // Any other margin is coerced into page limits and applied as custom.
            PageMarginType marginType = GetMarginTypeOfMarginByPageSize(PageSize, this.PageOrientation, marginInDips, out Thickness marginToApply);
            if (marginType == PageMarginType.Custom)
                SetCustomMargin(marginToApply);
            else
                MarginType = marginType;
        }

        public void SetPageMarginInDips(Thickness marginInDips)
        {
            // Same as the page-size-unit variant, but takes DIPs directly and has no functionality
            // check. The recreate event fires only if the applied margin differs, after snapping
            // or coercion, from the one before.
            Thickness originalMargins = PageMargin;
            SetPageMarginInDipsInternal(marginInDips);
            if (originalMargins != PageMargin)
                WorksheetRecreateSuggested?.Invoke();
        }

        public Thickness PageSizeUnitsToDipsMargins(Thickness marginsInPageSizeUnits)
        {
            // Converts each side separately with the layout's current PageSizeUnits.
            return new Thickness
            {
                Left = PageSizeUnitsToDips(marginsInPageSizeUnits.Left),
                Top = PageSizeUnitsToDips(marginsInPageSizeUnits.Top),
                Right = PageSizeUnitsToDips(marginsInPageSizeUnits.Right),
                Bottom = PageSizeUnitsToDips(marginsInPageSizeUnits.Bottom)
            };
        }

        private double PageSizeUnitsToDips(double numInPageSizeUnits)
        {
            // Any unit other than Inches is treated as centimetres.
            return PageSizeUnits == PageSizeUnits.Inches
                ? WpfUtils.InchesToDips(numInPageSizeUnits)
                : WpfUtils.CmToDips(numInPageSizeUnits);
        }

        public Size ContentAreaSize()
        {
            // The instance counterpart of the static ContentAreaSize. It returns the stored body
            // size, whose height is grid-rounded, instead of subtracting margins from a page size.
            return new Size(PageBodyWidth, PageBodyHeight);
        }

        #endregion properties

        private static Dictionary<PageMarginType, Thickness> SetupMarginMap(Thickness narrowMargin, Thickness standardMargin, Thickness wideMargin, Thickness legacyMargin)
        {
            // The map has no Custom key, so indexing it with Custom throws. Every caller checks
            // for Custom before looking up a preset.
            return new Dictionary<PageMarginType, Thickness>
            {
                [PageMarginType.Narrow] = narrowMargin,
                [PageMarginType.Standard] = standardMargin,
                [PageMarginType.Wide] = wideMargin,
                [PageMarginType.Legacy] = legacyMargin
            };
        }

        #region fixed sizes

        #region metric

        /// <summary>
        /// Metric cells are 0.5 cm squares. The fine grid and the header and footer grid use half
        /// that in each direction.
        /// </summary>
        private static Size MetricGridCellSize => new Size(WpfUtils.CmToDips(0.5), WpfUtils.CmToDips(0.5));
        private static Size MetricFineGridCellSize => ScaledSize(MetricGridCellSize, 0.5, 0.5);
        private static Size MetricHeaderFooterGridCellSize => ScaledSize(MetricGridCellSize, 0.5, 0.5);

        #endregion

        #region us

        /// <summary>
        /// US cells are 0.2 inch squares, with fine and header and footer cells at half that size.
        /// </summary>
        private static Size USGridCellSize => new Size(WpfUtils.InchesToDips(0.2), WpfUtils.InchesToDips(0.2));
        private static Size USFineGridCellSize => ScaledSize(USGridCellSize, 0.5, 0.5);
        private static Size USHeaderFooterGridCellSize => ScaledSize(USGridCellSize, 0.5, 0.5);

        #endregion

        /// <summary>
        /// The spacing between major grid lines is 2 cm for metric pages and 1 inch for US pages.
        /// </summary>
        private static double MetricMajorGridLines => WpfUtils.CmToDips(2);
        private static double USMajorGridLines => WpfUtils.InchesToDips(1);

        #endregion fixed sizes

        #region margins

        /// <summary>
        /// Standard margins are uniform on all four sides: 2.5 cm on metric pages and 1 inch on US
        /// pages. The legacy margin is 1.2 inch for every page size, metric ones included.
        /// </summary>
        private static Thickness StandardMetricMargin => new Thickness(WpfUtils.CmToDips(2.5));

        private static Thickness StandardUSMargin => new Thickness(WpfUtils.InchesToDips(1));

        private static Thickness LegacyMargin => new Thickness(WpfUtils.InchesToDips(1.2));

        /// <summary>
        /// Header and footer padding is 0.25 inch on the left and right and 0.125 inch on the top
        /// and bottom. The metric version uses 0.5 cm and 0.25 cm, and each footer reuses its
        /// header values.
        /// </summary>
        private static Thickness USHeaderMargin
        {
            get
            {
                var horizontalMargin = WpfUtils.InchesToDips(0.25);
                var verticalMargin = WpfUtils.InchesToDips(0.125);
                return new Thickness(horizontalMargin, verticalMargin, horizontalMargin, verticalMargin);
            }
        }

        private static Thickness USFooterMargin => USHeaderMargin;

        private static Thickness MetricHeaderMargin
        {
            get
            {
                var horizontalMargin = WpfUtils.CmToDips(0.5);
                var verticalMargin = WpfUtils.CmToDips(0.25);
                return new Thickness(horizontalMargin, verticalMargin, horizontalMargin, verticalMargin);
            }
        }

        private static Thickness MetricFooterMargin => MetricHeaderMargin;

        #endregion margins

        #region helper methods

        private static Thickness WideMargin(Thickness startingMargin)
        {
            // Wide margins double every side of the starting margin, and narrow margins halve it.
            // For example, a 1 inch standard gives 2 inch wide and 0.5 inch narrow.
            return ScaledMargin(startingMargin, 2.0, 2.0);
        }

        private static Thickness NarrowMargin(Thickness startingMargin)
        {
            return ScaledMargin(startingMargin, 0.5, 0.5);
        }

        private static Thickness ScaledMargin(Thickness startingMargin, double widthScale, double heightScale)
        {
            // Left and right use the width scale and top and bottom use the height scale. Every
            // current caller passes the same factor for both.
            var leftMargin = startingMargin.Left * widthScale;
            var rightMargin = startingMargin.Right * widthScale;
            var topMargin = startingMargin.Top * heightScale;
            var bottomMargin = startingMargin.Bottom * heightScale;

            return new Thickness(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        private static Size ScaledSize(Size size, double widthScale, double heightScale)
        {
            return new Size(size.Width * widthScale, size.Height * heightScale);
        }

        #endregion helper methods

        /// <summary>
        /// The insertion point starts at the left edge, one normal grid cell down.
        /// </summary>
        private static Point MetricInitialInsertionPoint => new Point(0, MetricGridCellSize.Height);

        private static Point USInitialInsertionPoint => new Point(0, USGridCellSize.Height);

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Plain notification with just the property name; used for every property except the
            // two grid cell sizes.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        private void OnSizeChanged(string propertyName, Size oldSize, Size newSize)
        {
            // Raises the dedicated event for the grid cell size or the header and footer grid cell
            // size. An unknown name only asserts and still falls through to PropertyChanged. The
            // PropertyChanged call uses a Size-typed argument carrying both the old and the new
            // size.
            switch (propertyName)
            {
                case nameof(GridCellSize):
                    this.GridCellSizeChanged.Invoke(oldSize, newSize);
                    break;
                case nameof(HeaderFooterGridCellSize):
                    this.HeaderFooterGridCellSizeChanged.Invoke(oldSize, newSize);
                    break;
                default:
                    DebugTools.FailAssertion($"Unexpected property name: {propertyName}");
                    break;
            }

            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs<Size>(propertyName, oldSize, newSize));
        }

        #endregion INotifyPropertyChanged

        #region sizes helpers

        /// <summary>
        /// Every entry's size has width smaller than height, so table sizes are portrait and
        /// landscape is produced by swapping. All A-series entries share the metric margins, grids
        /// and insertion point, and Letter, Legal and Ledger share the US ones.
        /// </summary>
        private static void SetupDefaultPageSizeInformation()
        {
            // https://en.wikipedia.org/wiki/Paper_size#International
            BuiltInPageSizes.Add(PageSize.A1, new PageSizeInformation
            {
                Size = new Size(WpfUtils.CmToDips(59.4), WpfUtils.CmToDips(84.1)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardMetricMargin), StandardMetricMargin, WideMargin(StandardMetricMargin), LegacyMargin),
                HeaderMargin = MetricHeaderMargin,
                FooterMargin = MetricFooterMargin,
                GridCellSize = MetricGridCellSize,
                FineGridCellSize = MetricFineGridCellSize,
                HeaderFooterGridCellSize = MetricHeaderFooterGridCellSize,
                MajorGridLines = MetricMajorGridLines,
                InitialInsertionPoint = MetricInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.A2, new PageSizeInformation
            {
                Size = new Size(WpfUtils.CmToDips(42), WpfUtils.CmToDips(59.4)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardMetricMargin), StandardMetricMargin, WideMargin(StandardMetricMargin), LegacyMargin),
                HeaderMargin = MetricHeaderMargin,
                FooterMargin = MetricFooterMargin,
                GridCellSize = MetricGridCellSize,
                FineGridCellSize = MetricFineGridCellSize,
                HeaderFooterGridCellSize = MetricHeaderFooterGridCellSize,
                MajorGridLines = MetricMajorGridLines,
                InitialInsertionPoint = MetricInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.A3, new PageSizeInformation
            {
                Size = new Size(WpfUtils.CmToDips(29.7), WpfUtils.CmToDips(42)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardMetricMargin), StandardMetricMargin, WideMargin(StandardMetricMargin), LegacyMargin),
                HeaderMargin = MetricHeaderMargin,
                FooterMargin = MetricFooterMargin,
                GridCellSize = MetricGridCellSize,
                FineGridCellSize = MetricFineGridCellSize,
                HeaderFooterGridCellSize = MetricHeaderFooterGridCellSize,
                MajorGridLines = MetricMajorGridLines,
                InitialInsertionPoint = MetricInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.A4, new PageSizeInformation
            {
                Size = new Size(WpfUtils.CmToDips(21), WpfUtils.CmToDips(29.7)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardMetricMargin), StandardMetricMargin, WideMargin(StandardMetricMargin), LegacyMargin),
                HeaderMargin = MetricHeaderMargin,
                FooterMargin = MetricFooterMargin,
                GridCellSize = MetricGridCellSize,
                FineGridCellSize = MetricFineGridCellSize,
                HeaderFooterGridCellSize = MetricHeaderFooterGridCellSize,
                MajorGridLines = MetricMajorGridLines,
                InitialInsertionPoint = MetricInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.A5, new PageSizeInformation
            {
                Size = new Size(WpfUtils.CmToDips(14.8), WpfUtils.CmToDips(21)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardMetricMargin), StandardMetricMargin, WideMargin(StandardMetricMargin), LegacyMargin),
                HeaderMargin = MetricHeaderMargin,
                FooterMargin = MetricFooterMargin,
                GridCellSize = MetricGridCellSize,
                FineGridCellSize = MetricFineGridCellSize,
                HeaderFooterGridCellSize = MetricHeaderFooterGridCellSize,
                MajorGridLines = MetricMajorGridLines,
                InitialInsertionPoint = MetricInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.Letter, new PageSizeInformation
            {
                Size = new Size(WpfUtils.InchesToDips(8.5), WpfUtils.InchesToDips(11)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardUSMargin), StandardUSMargin, WideMargin(StandardUSMargin), LegacyMargin),
                HeaderMargin = USHeaderMargin,
                FooterMargin = USFooterMargin,
                GridCellSize = USGridCellSize,
                FineGridCellSize = USFineGridCellSize,
                HeaderFooterGridCellSize = USHeaderFooterGridCellSize,
                MajorGridLines = USMajorGridLines,
                InitialInsertionPoint = USInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.Legal, new PageSizeInformation
            {
                Size = new Size(WpfUtils.InchesToDips(8.5), WpfUtils.InchesToDips(14)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardUSMargin), StandardUSMargin, WideMargin(StandardUSMargin), LegacyMargin),
                HeaderMargin = USHeaderMargin,
                FooterMargin = USFooterMargin,
                GridCellSize = USGridCellSize,
                FineGridCellSize = USFineGridCellSize,
                HeaderFooterGridCellSize = USHeaderFooterGridCellSize,
                MajorGridLines = USMajorGridLines,
                InitialInsertionPoint = USInitialInsertionPoint
            });

            BuiltInPageSizes.Add(PageSize.Ledger, new PageSizeInformation
            {
                Size = new Size(WpfUtils.InchesToDips(11), WpfUtils.InchesToDips(17)),
                PageMargins = SetupMarginMap(NarrowMargin(StandardUSMargin), StandardUSMargin, WideMargin(StandardUSMargin), LegacyMargin),
                HeaderMargin = USHeaderMargin,
                FooterMargin = USFooterMargin,
                GridCellSize = USGridCellSize,
                FineGridCellSize = USFineGridCellSize,
                HeaderFooterGridCellSize = USHeaderFooterGridCellSize,
                MajorGridLines = USMajorGridLines,
                InitialInsertionPoint = USInitialInsertionPoint
            });
        }

        public static Size ContentAreaSize(Size pageSize, Thickness pageMargin)
        {
            // Page size minus margins on each axis, with no grid rounding. Margins larger than the
            // page give negative sizes.
            return new Size(pageSize.Width - pageMargin.Left - pageMargin.Right, pageSize.Height - pageMargin.Top - pageMargin.Bottom);
        }

        public static Rect ContentArea(Size pageSize, Thickness pageMargin)
        {
            // The rectangle's origin is offset by the left and top margins, so it marks where the
            // body sits within the page.
            return new Rect(new Point(pageMargin.Left, pageMargin.Top), ContentAreaSize(pageSize, pageMargin));
        }

        /// <summary>
        /// This gets whether or not a given set of margins is custom or not given an orientation and page size.
        /// If the margins don't correspond to the page sizes and orientation - we need to coerce requested margins to match page limits.
        /// </summary>
        /// <param name="pagesize">The current page size.</param>
        /// <param name="orientation">The current page orientation.</param>
        /// <param name="margin">The margin to check if it is Standard, Wide, Narrow, Legacy or Custom.</param>
        /// <param name="actualMargin">If this margin is custom, this gives back the actual margin If not, it ignores it and returns a standard margin</param>
        public static PageMarginType GetMarginTypeOfMarginByPageSize(PageSize pagesize, PageOrientation orientation, Thickness margin, out Thickness actualMargin)
        {
            // These are in the order that we want to return for the margin types.

            foreach (var marginType in new[] { PageMarginType.Standard, PageMarginType.Wide, PageMarginType.Narrow, PageMarginType.Legacy })
            {
                // Presets are tried in the order Standard, Wide, Narrow, Legacy, and the first one
                // within the tolerance wins. When a match is found, the preset's exact thickness
                // is returned, so small differences from the request are dropped.
                var otherMargin = BuiltInPageSizes[pagesize].PageMargins[marginType];
                if (margin.IsEqualTo(otherMargin, MarginEpsilon))
                {
                    actualMargin = otherMargin;
                    return marginType;
                }
            }

            // Orientation only matters here: preset matching ignores it, but the coerced limits
            // depend on the oriented page width and height.
            actualMargin = CoercePageMargin(pagesize, orientation, margin);

            return PageMarginType.Custom;
        }

        public static Size GetMaxPageMarginsRestriction(WorksheetPageLayout pageLayout)
        {
            // Uses the table's normal grid cell even when the layout uses the fine grid. At least
            // three normal cells of page must remain on each axis.
            var gridSize = BuiltInPageSizes[pageLayout.PageSize].GridCellSize;
            return new Size
            {
                Width = pageLayout.PageWidth - 3 * gridSize.Width,
                Height = pageLayout.PageHeight - 3 * gridSize.Height,
            };
        }

        public static Thickness GetMinPageMarginsRestriction(WorksheetPageLayout pageLayout)
        {
            double topBottomMargin, leftRightMargin;

            // Minimums depend on the layout's units: 0.25 inch left and right and 0.3 inch top and
            // bottom for inches, and 0.5 cm and 0.6 cm for centimetres.
            if (pageLayout.PageSizeUnits == PageSizeUnits.Inches)
            {
                topBottomMargin = WpfUtils.InchesToDips(0.3);
                leftRightMargin = WpfUtils.InchesToDips(0.25);
            }
            else
            {
                topBottomMargin = WpfUtils.CmToDips(0.6);
                leftRightMargin = WpfUtils.CmToDips(0.5);
            }

            return new Thickness(leftRightMargin, topBottomMargin, leftRightMargin, topBottomMargin);
        }

        private static Thickness CoercePageMargin(PageSize pageSize, PageOrientation orientation, Thickness marginsToCoerce)
        {
            // A temporary layout gives the oriented page dimensions and units for the requested
            // size. Its constructor first builds the locale default, and the initializer then sets
            // the size and orientation through the private setters.
            var wpl = new WorksheetPageLayout
            {
                PageSize = pageSize,
                PageOrientation = orientation,
            };

            var minMargins = GetMinPageMarginsRestriction(wpl);
            var left = Math.Max(marginsToCoerce.Left, minMargins.Left);
            var right = Math.Max(marginsToCoerce.Right, minMargins.Right);
            var top = Math.Max(marginsToCoerce.Top, minMargins.Top);
            var bottom = Math.Max(marginsToCoerce.Bottom, minMargins.Bottom);

            var maxMargins = GetMaxPageMarginsRestriction(wpl);
            // Each side is first raised to its minimum. If left plus right still exceeds the
            // maximum width, each side is capped at half that maximum. Example: a maximum width of
            // 740 with left 500 and right 300 gives left min(500, 370) = 370 and right 300, for
            // 670 in total. The vertical axis is handled the same way.
            if (maxMargins.Width.IsLessThan(left + right))
            {
                left = Math.Min(left, maxMargins.Width / 2);
                right = Math.Min(right, maxMargins.Width / 2);
            }
            if (maxMargins.Height.IsLessThan(top + bottom))
            {
                top = Math.Min(top, maxMargins.Height / 2);
                bottom = Math.Min(bottom, maxMargins.Height / 2);
            }

            return new Thickness(left, top, right, bottom);
        }

        #endregion sizes helpers

        #region ICloneable Members

        /// <summary>
        /// Explicit ICloneable implementation that returns the strongly typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public WorksheetPageLayout Clone()
        {
            // The new instance runs the normal constructor first, with no subscribers, and
            // CloneFrom then overwrites its state. Event handlers are not copied, so subscribers
            // stay with the original.
            return new WorksheetPageLayout().CloneFrom(this);
        }

        /// <summary>
        /// Fields are assigned directly so that copying raises no setter cascades and no rounding.
        /// Afterwards the target holds exactly the source's values, derived fields included.
        /// </summary>
        private WorksheetPageLayout CloneFrom(WorksheetPageLayout from)
        {
            //copy only those properties that are changed externally through 
            //properties or public methods of this class
            _pageOrientation = from._pageOrientation;
            _pageMargin = from._pageMargin;
            _headerMargin = from._headerMargin;
            _footerMargin = from._footerMargin;
            _marginType = from._marginType;
            _gridCellSize = from._gridCellSize;
            _headerFooterGridCellSize = from._headerFooterGridCellSize;
            _pageSize = from._pageSize;
            _pageWidth = from._pageWidth;
            _pageHeight = from._pageHeight;
            _pageBodyWidth = from._pageBodyWidth;
            _pageBodyHeight = from._pageBodyHeight;
            _majorGridLines = from._majorGridLines;
            _displayHeight = from._displayHeight;
            _gridSize = from._gridSize;
            _pageBodyContentWidth = from._pageBodyContentWidth;
            _headerWidth = from._headerWidth;
            _headerHeight = from._headerHeight;
            _headerBodyWidth = from._headerBodyWidth;
            _headerBodyHeight = from._headerBodyHeight;
            _footerWidth = from._footerWidth;
            _footerHeight = from._footerHeight;
            _footerBodyWidth = from._footerBodyWidth;
            _footerBodyHeight = from._footerBodyHeight;
            
            //some methods also compute following properties so they also needs to be cloned
            this.PageSizeUnits = from.PageSizeUnits;

            // Returns the target so Clone can build and fill a copy in one expression.
            return this;
        }
        #endregion

    }

}
