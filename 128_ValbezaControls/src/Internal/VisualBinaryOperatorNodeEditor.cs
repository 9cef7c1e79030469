using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.Wpf;
using System.Drawing;
using Valbeza.EquationEditor.View;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using Brush = System.Windows.Media.Brush;
using Color = System.Drawing.Color;
using Valbeza;

namespace Valbeza.Controls.Internal;

/// <summary>
/// Editor for binary operator node <see cref="VisualBinaryOperatorNode"/>
/// </summary>
internal class VisualBinaryOperatorNodeEditor : VisualMathNodeEditor<VisualBinaryOperatorNode>, IVisualVariantLineBinaryOperatorNodeEditor
{
    /// <summary>
    /// Dependency property <see cref="OperatorSelected"/>
    /// </summary>
    public static DependencyProperty OperatorSelectedProperty;

    /// <summary>
    /// <see langword="true"/> if the operator should be highlighted
    /// </summary>
    protected bool _showOperatorHighlight;

    /// <summary>
    /// Color solid brush for operator highlighting
    /// </summary>
    protected Brush _caretBrush;

    /// <summary>
    /// Geometry of operator visual element
    /// </summary>
    protected Geometry _operatorGeometry;

    /// <summary>
    /// Static initializer for VisualBinaryOperatorNodeEditor
    /// </summary>
    static VisualBinaryOperatorNodeEditor()
    {
        // AffectsRender makes every change of OperatorSelected redraw this editor, and the
        // callback below then updates operator and highlighter visibility.
        FrameworkPropertyMetadata fpm = new FrameworkPropertyMetadata();
        fpm.AffectsRender = true;
        fpm.PropertyChangedCallback += OnOperatorSelectedPropertyChanged;

        OperatorSelectedProperty = DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualBinaryOperatorNodeEditor), fpm);
    }
    
    /// <summary>
    /// Handler for <see cref="OperatorSelectedProperty"/> changed event
    /// </summary>
    /// <param name="d"></param>
    /// <param name="e"></param>
    private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // cast sender parameter to class type
        VisualBinaryOperatorNodeEditor editor = (VisualBinaryOperatorNodeEditor)d;
        // The callback is static, so it forwards to the instance method, which subclasses may
        // override.
        editor.OnOperatorSelectedChanged((bool)e.NewValue);
    }

    /// <summary>
    /// The collection of Highlighters 
    /// </summary>
    private readonly List<RubberBandHighlighter> _highlighters = new List<RubberBandHighlighter>();

    /// <summary>
    /// Creates a new instance of the <see cref="VisualBinaryOperatorNodeEditor"/> class.
    /// </summary>
    public VisualBinaryOperatorNodeEditor(VisualBinaryOperatorNode editNode, VisualMathRegionNode region, bool isReadonly, bool addornOperator = false)
        : base(editNode, addornOperator? editNode : editNode.OperatorElement, region)
    {
        BindToSettings(isReadonly);

        // The operator glyph starts hidden so only the highlight geometry drawn in OnRender shows
        // where it is.
        editNode.OperatorElement.Visibility = Visibility.Hidden;
      
        // Blink makes UpdateCaretBlinking use the caret blink period instead of zero.
        Blink = true;
    }

    public VisualBinaryOperatorNodeEditor(VisualBinaryOperatorNode editNode, VisualMathRegionNode region)
        : this(editNode, region, false)
    {
    }

    private bool OperatorSelected
    {
        get => (bool)GetValue(OperatorSelectedProperty);
        set => SetValue(OperatorSelectedProperty, value);
    }

    /// <summary>
    /// Select operator and dim other nodes
    /// </summary>
    public void SelectOperator(bool selected)
    {
        OperatorSelected = selected;
    }
  
    /// <summary>
    /// Sets the highlighted group of nodes. <see langword="null"/> value shows no highlighted nodes.
    /// </summary>
    /// <param name="nodes">Nodes to highlight <see cref="VisualMathNode"/></param>
    public void SetNodeHighlights(params IVisualMathNode[] nodes)
    {
        // Remove earlier added highlighting
        RemoveNodeHighlights();
        // Each node gets its own rounded highlighter, framed on that node alone. A null array
        // throws here, after the old highlights were already removed.
        foreach (IVisualMathNode node in nodes)
            _highlighters.Add(CreateNodeHighlighter(((VisualMathNode)node), HighlightCornerStyle.Rounded, ((VisualMathNode)node)));
    }

    public void AddNodesHighlight(params IVisualMathNode[] nodes)
    {
        // Unlike SetNodeHighlights, this adds one highlighter spanning all given nodes and keeps
        // the existing ones.
        _highlighters.Add(CreateNodeHighlighter(Region.RootNode as VisualMathNode, HighlightCornerStyle.Rounded, nodes));
    }

    public void AddNodesHighlightOnlyCoreElements(List<List<IVisualMathNode>> linesOfnodes)
    {
        _highlighters.Add(CreateNodeHighlighter(Region.RootNode as VisualMathNode, HighlightCornerStyle.Rounded,
            ConvertToCoreElements(linesOfnodes, false)));
    }

    /// <summary>
    /// Clears node highlighting.
    /// </summary>
    public void RemoveNodeHighlights()
    {
        // Highlighters are removed from view but stay in the list, so a later OperatorSelected
        // change still toggles their visibility.
        foreach (var highlighter in _highlighters)
        {
            highlighter.Remove();
        }
    }

    /// <summary>
    /// Shows or hides operator highlight
    /// </summary>
    /// <param name="show">When <see langowrd="true"/>, the operator should be highlighted. Otherwise not.</param>
    public virtual void ShowOperatorHighlight(bool show)
    {
        // While highlighted, the glyph is hidden because OnRender paints its geometry in the caret
        // brush. Otherwise a node with custom visibility decides, and any other node falls back to
        // Visible.
        var visibility = show
            ? Visibility.Hidden
            : (EditNode as IVisualBinaryOperatorNodeWithCustomVisibility)?.CustomOperatorVisibility
              ?? Visibility.Visible;
      
        EditNode.OperatorElement.Visibility = visibility;
      
        _showOperatorHighlight = show;
        InvalidateVisual();
    }

    /// <summary>
    /// Remove editing highlighting visuals
    /// </summary>
    public override void Remove()
    {
        // Highlights go first, then the base editor, and only then is the operator glyph restored
        // by ShowOperatorHighlight(false).
        RemoveNodeHighlights();
        base.Remove();
        ShowOperatorHighlight(false);
    }

    /// <summary>
    /// Bind property to MathcadSettings.
    /// </summary>
    protected void BindToSettings(bool isReadonly)
    {
        BindToSettings();

        if (isReadonly)
        {
            // Read-only editors bind the caret color to a separate setting, which sets the
            // highlight brush through OnCaretColorChanged.
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretColorProperty, nameof(MathcadSettings.ReadOnlyCaretColor));
        }
    }

    protected override Size MeasureOverride(Size constraint)
    {
        // The geometry is cloned during measure so OnRender draws a copy of the operator shape.
        // Without a geometry provider, the previous geometry is kept.
        if (EditNode.OperatorElement is IGeometryProvider geometryProvider)
            _operatorGeometry = geometryProvider.Geometry.Clone();
        
        // The editor takes the size of the whole edited node.
        return EditNode.DesiredSize;
    }

    /// <summary>
    /// Render operator highlight.
    /// </summary>
    /// <param name="drawingContext"><see cref="DrawingContext"/></param>
    protected override void OnRender(DrawingContext drawingContext)
    {
        if (_showOperatorHighlight)
        {
            // If the caret color or the geometry was never set, the brush or geometry passed here
            // is null.
            drawingContext.DrawGeometry(_caretBrush, null, _operatorGeometry);
        }
    }

    protected virtual void OnOperatorSelectedChanged(bool selected)
    {
        // Must prevent the operator from showing
        EditNode.OperatorElement.Visibility = selected ? Visibility.Hidden : Visibility.Visible;

        foreach (var highlighter in _highlighters)
        {
            highlighter.Visibility = selected ? Visibility.Visible : Visibility.Hidden;
        }
    }
    
    /// <summary>
    /// Handles <see cref="VisualMathNodeEditor.CaretColorProperty"/> changed event
    /// </summary>
    /// <param name="color">Caret color</param>
    protected override void OnCaretColorChanged(Color color)
    {
        _caretBrush = WpfUtils.CreateSolidWpfBrush(color);
    }

    protected override void UpdateCaretBlinking()
    {
        // A period of zero is passed when Blink is false.
        int period = 0;

        if (Blink)
        {
            period = GetCaretBlinkPeriod();
        }

        WpfUtils.Blink(this, period);
    }
}
