/*
 * Builds one legend entry from a RichTextTitle label shown in a placeholder and a small sample
 * line whose look follows a source trace. A left click runs the activate command, which focuses
 * the label. AddTrace reads SourceTrace and MiniTraceWidth when it builds the sample line, so both
 * should be set before it is called. The label's content is saved and restored in two ways: as a
 * textType data object, and as a legend-label-item XML element through the paired GetRegionXmlNode
 * and SetRegionXmlNode.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Text;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots;

public partial class PlotLegendItem : IPlotLegendItem
{
    #region Properties and Fields Private

    /// <summary>
    /// Backing field for LegendLabel. Assign through the property, because only the setter also
    /// puts the label into the placeholder.
    /// </summary>
    private RichTextTitle _legendLabel;

    #endregion Properties and Fields Private

    #region Fields Public

    /// <summary>
    /// AddTrace copies this value into the mini trace's Width instead of binding it, so changing it
    /// later leaves an already built mini trace unchanged.
    /// </summary>
    public static readonly DependencyProperty MiniTraceWidthProperty =
        DependencyProperty.Register(nameof(MiniTraceWidth), typeof(double), typeof(PlotLegendItem),
            new PropertyMetadata(DefaultMiniTraceWidth));

    private const double DefaultMiniTraceWidth = 36.7;
    private const double MiniTraceDefaultHeight = 10;

    /// <summary>
    /// Top and bottom margins of -2.3 shrink the vertical room the 10-unit-high mini trace takes up
    /// in layout.
    /// </summary>
    private static readonly Thickness MiniTraceDefaultMargin = new(0.7, -2.3, 0.7, -2.3);

    /// <summary>
    /// Three points on y = 0, from x = -10 to x = 10, draw a flat sample line. This one static
    /// collection is shared by the mini trace of every item.
    /// </summary>
    private static readonly PointCollection MiniTraceDefaultPoints = new()
    {
        new Point(-10, 0), new Point(0, 0), new Point(10, 0)
    };

    #endregion Fields Public

    #region Properties Public

    /// <inheritdoc cref="IPlotLegendItem.SourceTrace"/>
    public IPlotTrace SourceTrace { get; set; }

    /// <inheritdoc cref="IPlotLegendItem.LegendLabel"/>
    public RichTextTitle LegendLabel
    {
        get => _legendLabel;
        set
        {
            _legendLabel = value;
            // Setting the placeholder content makes the label visible, and a null value empties
            // the placeholder.
            LegendItemLabelPlaceholder.Content = _legendLabel;
        }
    }

    /// <summary>
    ///     Width of the mini trace.
    /// </summary>
    public double MiniTraceWidth
    {
        get => (double) GetValue(MiniTraceWidthProperty); set => SetValue(MiniTraceWidthProperty, value);
    }

    #endregion Properties Public

    #region Constructor Public

    public PlotLegendItem(IPlotTrace trace)
    {
        InitializeComponent();
        // Activate the legend contents when the mouse is down over the area
        InputBindings.Add(new MouseBinding(PlotControlBase.ActivateCommand,
            new MouseGesture(MouseAction.LeftClick)));
        // The handler focuses the label through WpfUtils.ExecuteOnLoad and marks the command
        // handled. If there is no label, it does nothing.
        CommandBindings.Add(new CommandBinding(PlotControlBase.ActivateCommand, OnActivateExecute));
        SourceTrace = trace;
        // Hook the label's key and focus handlers on first load.
        WpfUtils.ExecuteOnLoad(this, () =>
        {
            if (LegendLabel == null)
            {
                return;
            }

            LegendLabel.PreviewKeyDown += (s3, e3) =>
            {
                // Handling Enter in the preview stage stops the key from reaching the label's own
                // key handling.
                if (e3.Key == Key.Enter)
                {
                    e3.Handled = true;
                }
            };
            LegendLabel.LostFocus += OnLegendLabelLostFocus;
        });
    }

    #endregion Constructor Public

    private void OnActivateExecute(object sender, ExecutedRoutedEventArgs e)
    {
        if (LegendLabel == null)
        {
            return;
        }

        // Marking the event handled stops the activate command from routing further once this item
        // has taken it.
        WpfUtils.ExecuteOnLoad(LegendLabel, () => LegendLabel.Focus());
        e.Handled = true;
    }

    private void OnLegendLabelLostFocus(object sender, RoutedEventArgs e)
    {
        if (LegendLabel == null)
        {
            return;
        }

        // If the label is empty or whitespace when it loses focus, ResetText is called instead of
        // keeping the blank text.
        if (string.IsNullOrWhiteSpace(LegendLabel.GetText()))
        {
            LegendLabel.ResetText();
        }
    }

    /// <inheritdoc/>
    public void AddTrace()
    {
        // The bindings below capture the trace read here, so reassigning SourceTrace later does
        // not rebind an existing mini trace.
        var sourceTrace = SourceTrace;
        var plotTrace = new PlotTrace
        {
            PlottingPoints = MiniTraceDefaultPoints,
            Height = MiniTraceDefaultHeight,
            Width = MiniTraceWidth,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = MiniTraceDefaultMargin
        };
        // Clicking the mini trace focuses the label, but only when a label exists and is enabled.
        plotTrace.TraceClicked += t =>
        {
            if (LegendLabel is {IsEnabled: true})
            {
                LegendLabel.Focus();
            }
        };

        // Each binding reads the same dependency property from the source trace and sets it on the
        // mini trace, so colour, symbol and style changes on the trace appear in the legend.
        BindingOperations.SetBinding(plotTrace, PlotTrace.RenderColorProperty,
            new Binding {Path = new PropertyPath(PlotTrace.RenderColorProperty), Source = sourceTrace});
        BindingOperations.SetBinding(plotTrace, PlotTrace.SymbolProperty,
            new Binding {Path = new PropertyPath(PlotTrace.SymbolProperty), Source = sourceTrace});

        // Line weight is not copied directly. It is computed by TraceLineWeightConverter from both
        // the source trace's image renderer and its line weight.
        var lineWeightMultiBinding = new MultiBinding {Converter = TraceLineWeightConverter.Instance};
        lineWeightMultiBinding.Bindings.Add(new Binding
            {Path = new PropertyPath(PlotTrace.ImageRendererProperty), Source = sourceTrace});
        lineWeightMultiBinding.Bindings.Add(new Binding
            {Path = new PropertyPath(PlotTrace.LineWeightProperty), Source = sourceTrace});
        BindingOperations.SetBinding(plotTrace, PlotTrace.LineWeightProperty, lineWeightMultiBinding);

        BindingOperations.SetBinding(plotTrace, PlotTrace.LineStyleProperty,
            new Binding
                {Path = new PropertyPath(PlotTrace.LineStyleProperty), Source = sourceTrace});
        BindingOperations.SetBinding(plotTrace, PlotTrace.SymbolWeightProperty,
            new Binding
                {Path = new PropertyPath(PlotTrace.SymbolWeightProperty), Source = sourceTrace});
        BindingOperations.SetBinding(plotTrace, PlotTrace.SymbolFrequencyProperty,
            new Binding
                {Path = new PropertyPath(PlotTrace.SymbolFrequencyProperty), Source = sourceTrace});
        // We don't want to pass the point selection to the Legend
        BindingOperations.SetBinding(plotTrace, PlotTrace.IsSelectedProperty,
            new Binding
                {Path = new PropertyPath(PlotTrace.IsSelectedProperty), Source = sourceTrace});

        // If the MiniTraceLegend part is missing, the mini trace built above is not shown
        // anywhere.
        if (MiniTraceLegend != null)
        {
            MiniTraceLegend.Content = plotTrace;
        }
    }

    #region IPlotLegendItem Members

    public textType? GetDataObject(IS11NProvider s11NProvider)
    {
        // Returns null when there is no label or when the label's data is not a textType.
        return LegendLabel?.GetRegionPersistentData(s11NProvider) as textType;
    }

    public void SetDataObject(IDeS11NProvider d11NProvider, textType label)
    {
        // Requires LegendLabel to be set, because it is used here without a null check.
        LegendLabel.SetRegionPersistentData(d11NProvider, label);
    }

    #endregion

    public XmlNode? GetRegionXmlNode(IS11NProvider s11NProvider)
    {
        var xmlDocument = new XmlDocument();
        var nespace = Xml.XmlWorksheetData.McdxNameSpaceManager.LookupNamespace(string.Empty);
        var legendLabelItem = xmlDocument.CreateElement("legend-label-item", nespace);

        // An unchanged label still produces an empty legend-label-item element, so callers always
        // get an element back.
        if (LegendLabel is not {IsDirty: true})
        {
            return legendLabelItem;
        }

        if (s11NProvider is IRegionType regionType)
        {
            // When the provider is also an IRegionType, the label is given the next region id, and
            // that id is stored in the provider's regionid.
            s11NProvider.Helper.AssignNextRegionId(LegendLabel);
            regionType.regionid = s11NProvider.Helper.GetRegionId(LegendLabel).ToString();
        }

        if (LegendLabel.GetRegionPersistentData(s11NProvider) is textType dataObj)
        {
            if (dataObj.Any != null)
            {
                // ImportNode with deep copy brings the label's content node and all its children
                // into this document, since a node that belongs to another document cannot be
                // appended directly.
                var importedNode = xmlDocument.ImportNode(dataObj.Any, true);
                legendLabelItem.AppendChild(importedNode);
            }

            // is-text-block is written only when it is true, and item-idref only when it is
            // non-empty. SetRegionXmlNode leaves the textType default for any attribute that is
            // missing.
            if (dataObj.istextblock)
            {
                legendLabelItem.SetAttribute("is-text-block", XmlConvert.ToString(dataObj.istextblock));
            }

            if (!string.IsNullOrEmpty(dataObj.itemidref))
            {
                legendLabelItem.SetAttribute("item-idref", dataObj.itemidref);
            }

            dataObj.PreSerialize();
        }

        return legendLabelItem;
    }

    public void SetRegionXmlNode(IDeS11NProvider d11NProvider, XmlNode? legendLabelItemNode)
    {
        if (LegendLabel == null || legendLabelItemNode == null)
        {
            return;
        }

        // Rebuilds a textType from the element that GetRegionXmlNode writes: the first child
        // element becomes Any, and the two attributes map back to istextblock and itemidref.
        var dataObj = new textType();
        if (legendLabelItemNode.FirstChild is XmlElement element)
        {
            dataObj.Any = element;
        }

        var isTextBlock = legendLabelItemNode.Attributes?["is-text-block"];
        if (isTextBlock != null)
        {
            dataObj.istextblock = XmlConvert.ToBoolean(isTextBlock.Value);
        }

        var itemIdRef = legendLabelItemNode.Attributes?["item-idref"];
        if (itemIdRef != null)
        {
            dataObj.itemidref = itemIdRef.Value;
        }

        // An element with no child element, such as the one written for an unchanged label, leaves
        // the label's content as it is.
        if (dataObj.Any != null)
        {
            LegendLabel.SetRegionPersistentData(d11NProvider, dataObj);
        }
    }
}
