using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots;

public partial class PlotLegend : PlotItem, IPlotLegend
{
    #region Fields

    private const string DefaultTraceLabelFormat = "Trace {0}";

    public static readonly DependencyProperty PlotTypeProperty =
        DependencyProperty.Register(nameof(PlotType), typeof(PlotType), typeof(PlotLegend),
            new FrameworkPropertyMetadata(PlotType.XY));

    private Action<double> _legendWidthChanged;

    /// <summary>
    ///     In case a layout can not be determined by the time we need it to be (when it's added to the plot container),
    ///     then the width will be determined later on, this field is here to keep track of the pending layout calculation.
    /// </summary>
    private double? _pendingLegendWidth;

    #endregion Fields

    #region Properties

    /// <summary>
    ///     View model of the legend, used as its data context.
    /// </summary>
    public PlotLegendViewModel ViewModel { get; }

    /// <inheritdoc />
    public ITextStyleChangedHandler TextStyleChangedHandler { get; set; }

    /// <inheritdoc />
    public TextFormat InitialTextFormat { get; set; }

    public PlotType PlotType
    {
        get => (PlotType) GetValue(PlotTypeProperty); set => SetValue(PlotTypeProperty, value);
    }

    /// <inheritdoc cref="IVisualTableContents.Columns"/>
    internal int Columns
    {
        get => PlotLegendGrid.Columns;
        set
        {
            if (PlotLegendGrid.Columns == value)
            {
                return;
            }

            PlotLegendGrid.Columns = value;
            PlotLegendGrid.InvalidateMeasure();
        }
    }

    /// <inheritdoc cref="IPlotLegendLabel.MaxItemWidth"/>
    internal double MaxItemWidth { get; set; }

    public IEnumerable<IPlotLegendItem> PlotLegendListEnumerable => PlotLegendGrid.Children.Cast<IPlotLegendItem>();

    public int PlotLegendItemsCount => PlotLegendGrid.Children.Count;

    #endregion Properties

    #region Constructors

    public PlotLegend(PlotType plotType, PlotLegendViewModel plotLegendViewModel)
    {
        InitializeComponent();
        PlotType = plotType;
        ViewModel = plotLegendViewModel;
        DataContext = ViewModel;
        SizeChanged += PlotLegendSizeChanged;
    }

    static PlotLegend()
    {
        // We need:
        // - to be able to view more than 1 item at once (so the ItemsControl must adapt to width)
        // - for wpf to handle the width given by the parent (since we need to adapt to it), hence the 'NaN'
        WidthProperty.OverrideMetadata(
            typeof(PlotLegend),
            new FrameworkPropertyMetadata(double.NaN, PlotLegendWidthChanged));
    }

    #endregion Constructors

    #region LegendWidthChanged

    event Action<double> IPlotLegend.LegendWidthChanged
    {
        add => _legendWidthChanged += value; remove => _legendWidthChanged -= value;
    }

    double IPlotLegend.LegendWidth
    {
        get => ActualWidth;
        set
        {
            // A zero width is ignored, which keeps the pending value and any scheduled deferral
            // unchanged.
            if (value == 0)
            {
                return;
            }

            // Only the first call in a burst schedules the deferred work; later calls just
            // overwrite the pending width, so the last value wins once layout is ready.
            var previousDeferred = _pendingLegendWidth;
            _pendingLegendWidth = value;
            if (previousDeferred.HasValue)
            {
                return;
            }

            void OnLoadDeferred()
            {
                // The pending width may already have been applied and cleared by the time the
                // control loads, in which case nothing is scheduled.
                if (_pendingLegendWidth is not null)
                {
                    // this allows a Layout to be available. Layout needs to be available before setting the Width for the number of columns to be adapted.
                    // (the number of columns variable depends on a Layout variable).
                    WpfUtils.ExecuteOnLayoutUpdated(this, SetLegendWidthWhenLayoutReady);
                }
            }

            // defer until Layout is available
            WpfUtils.ExecuteOnLoad(this, OnLoadDeferred);
        }
    }

    /// <summary>
    ///     This method sets the pending width for the PlotLegend. This width depends on the layout manager
    ///     to determine how many columns fit the given width, so this method should be called only when a
    ///     Layout is available, for example after WpfUtils.ExecuteOnLoad followed by WpfUtils.ExecuteOnLayoutUpdated.
    ///     The pending width is kept in the _pendingLegendWidth field, which is null when there is nothing to set.
    /// </summary>
    internal void SetLegendWidthWhenLayoutReady()
    {
        if (_pendingLegendWidth == null)
        {
            return;
        }

        // The field is cleared before Width is set, because setting Width re-enters layout and the
        // column adjustment, and a later LegendWidth call must be able to schedule again.
        var width = (double) _pendingLegendWidth!;
        _pendingLegendWidth = null;
        if (width != 0)
        {
            Width = width;
        }
    }

    #endregion LegendWidthChanged

    #region MaxItemWidth&Columns

    private void PlotLegendSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        if (e.PreviousSize.Width.Equals(e.NewSize.Width))
        {
            return;
        }

        _legendWidthChanged?.Invoke(e.NewSize.Width);
    }

    private static void PlotLegendWidthChanged(
        DependencyObject dObj, DependencyPropertyChangedEventArgs eArgs)
    {
        if (dObj is not PlotLegend legend)
        {
            return;
        }

        // Column fitting needs a measured item width; until SetMinMaxWidth has run on at least one
        // item, MaxItemWidth is 0 and width changes do not touch the column count.
        if (!(legend.MaxItemWidth > 0))
        {
            return;
        }

        var actualWidth = (double) eArgs.NewValue;
        legend.Columns = legend.PlotLegendGrid.AdjustNumberOfColumnsToWidth(actualWidth);
        legend.SetMinMaxWidth();
    }

    private void PlotLegendItemSizeChanged(object sender, SizeChangedEventArgs e)
    {
        SetMinMaxWidth(e.PreviousSize.Width, e.NewSize.Width);
    }

    #endregion MaxItemWidth&Columns

    #region Method

    /// <summary>
    ///     Sets the min/max dimensions of the Plot Legend from the widest legend item.
    /// </summary>
    private void SetMinMaxWidth()
    {
        SetMinMaxWidth(MaxItemWidth, 0);
    }

    /// <summary>
    ///     Sets the min/max properties of the VISUAL of <see cref="IPlotLegend" />.
    /// </summary>
    private void SetMinMaxWidth(double previousWidth, double newWidth)
    {
        if (PlotLegendListEnumerable.IsNullOrEmpty())
        {
            return;
        }

        // A full rescan is needed when the widest item has just shrunk (its previous width
        // equalled the max), or when no max is known yet. Growth is handled more cheaply below.
        if (previousWidth == MaxItemWidth && (newWidth < MaxItemWidth) ||
            MaxItemWidth == 0)
        {
            MaxItemWidth = PlotLegendGrid.Children.OfType<PlotLegendItem>().Max(item => item.ActualWidth);
            // At most three columns are allowed, each item plus 10 of spacing. For example, five
            // items with a widest item of 90 give MaxWidth = 3 * 100 = 300, and two items give
            // 200.
            MaxWidth = Math.Min(PlotLegendItemsCount, 3) * (MaxItemWidth + 10);
            PlotLegendGrid.MaxWidth = MaxWidth;
            // An explicit Width is left alone; only an unset (NaN) width is derived from the
            // column count.
            if (double.IsNaN(Width))
            {
                Width = Columns * (MaxItemWidth + 10);
            }

            // The legend can never be narrower than one column, the widest item plus 10.
            MinWidth = MaxItemWidth + 10;
        }

        if (newWidth > MaxItemWidth)
        {
            MaxItemWidth = newWidth;
            if (double.IsNaN(Width))
            {
                Width = Columns * (MaxItemWidth + 10);
            }

            MaxWidth = Math.Min(PlotLegendItemsCount, 3) * (MaxItemWidth + 10);
            PlotLegendGrid.MaxWidth = MaxWidth;
            MinWidth = MaxItemWidth + 10;
        }

        // The height follows the grid's last arranged height, so it lags one layout pass behind a
        // content change.
        MinHeight = PlotLegendGrid.ActualHeight;
    }

    /// <summary>
    ///     Creates a legend item with a default label for the trace and inserts it at the given index.
    /// </summary>
    public IPlotLegendItem AddNewItemToPlotLegend(int index, IPlotTrace trace)
    {
        // The default label is 1-based: index 0 shows "Trace 1".
        var legendLabel = new RichTextTitle(string.Format(DefaultTraceLabelFormat, index + 1))
        {
            BorderThickness = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        if (TextStyleChangedHandler != null)
        {
            legendLabel.TextStyleChangedHandler = TextStyleChangedHandler;
        }

        if (InitialTextFormat != null)
        {
            legendLabel.ApplyInitialTextFormat(InitialTextFormat);
        }

        var legendItem = new PlotLegendItem(trace) {LegendLabel = legendLabel};
        // The handler is detached again in RemoveTraceFromPlotLegend; without that, a removed item
        // would keep the legend alive and feed stale widths into SetMinMaxWidth.
        legendItem.SizeChanged += PlotLegendItemSizeChanged;
        legendItem.AddTrace();
        PlotLegendGrid.Children.Insert(index, legendItem);
        // Inserting shifts every later item down by one, so their default labels are renumbered to
        // match their new positions.
        UpdateDefaultLegendLabelsAfterIndex(index);
        SetMinMaxWidth();
        return legendItem;
    }

    /// <summary>
    ///     Removes the legend item of the trace and renumbers the default labels after it.
    /// </summary>
    public IPlotLegendItem RemoveTraceFromPlotLegend(IPlotTrace trace)
    {
        DebugTools.AssertNotNullDoNotThrow(trace, "Can not remove PlotLegendItem due to null value");
        var legendItem = FindByTrace(trace) as PlotLegendItem;
        DebugTools.AssertNotNullDoNotThrow(legendItem, "Trace does not exist in PlotLegend");
        var index = PlotLegendGrid.Children.IndexOf(legendItem);
        if (legendItem == null)
        {
            return legendItem;
        }

        legendItem.SizeChanged -= PlotLegendItemSizeChanged;

        if (legendItem.LegendLabel != null)
        {
            legendItem.LegendLabel.TextStyleChangedHandler = null;
        }

        PlotLegendGrid.Children.Remove(legendItem);
        PlotLegendGrid.UpdateLayout();
        // After removal, the item that was at index now sits at index. Starting from index - 1
        // makes the loop begin exactly there, so it is renumbered too.
        UpdateDefaultLegendLabelsAfterIndex(index - 1);
        SetMinMaxWidth();
        return legendItem;
    }

    private IPlotLegendItem? FindByTrace(IPlotTrace trace)
    {
        return PlotLegendListEnumerable.FirstOrDefault(legendItem => legendItem.SourceTrace == trace);
    }

    /// <summary>
    ///     Renumbers the labels after the given index that still show their default text.
    /// </summary>
    private void UpdateDefaultLegendLabelsAfterIndex(int startIndex)
    {
        var legendItems = PlotLegendListEnumerable.ToList();
        for (var i = startIndex + 1; i < PlotLegendItemsCount; i++)
        {
            // Only labels still showing their initial default text are renumbered; labels edited
            // by the user are kept as they are.
            if (legendItems[i] is not PlotLegendItem {LegendLabel: { } legendLabel} ||
                legendLabel.GetText() != legendLabel.InitialTitleText)
            {
                continue;
            }

            var defaultText = string.Format(DefaultTraceLabelFormat, i + 1);
            if (legendLabel.GetText() != defaultText)
            {
                legendLabel.SetText(defaultText);
                // InitialTitleText is updated together with the text, so the label still counts as
                // default at the next renumbering.
                legendLabel.InitialTitleText = defaultText;
            }
        }
    }
    #endregion Methods
}
