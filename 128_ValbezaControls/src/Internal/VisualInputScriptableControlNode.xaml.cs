/*
 * Three WPF pieces of a math editor work together here. The first is a scriptable input control
 * node that hosts an input control and its view model. The second is an integral operator node
 * that lays out a lower limit, upper limit, integrand and variable around a stretched integral
 * sign and a 'd' prefix. The third is an editor overlay for that node: it clones the sign and
 * prefix, places the clones where the node put its originals, and while the caret is on one side
 * shows the clones in caret color and hides the originals. The node's MeasureStaticLayout must run
 * before arrange, hit testing or the overlay's arrange, since those read the IntegralLayoutManager
 * it rebuilds on each measure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
  /// <summary>
  /// Interaction logic for VisualInputScriptableControlNode.xaml
  /// </summary>
  internal partial class VisualInputScriptableControlNode : VisualInputScriptableControlNodeBase,
                                               IVisualInputScriptableControlNodeAutomation
                                             , IVisualResizableScriptableControlNode
  {

    public static readonly System.Type TypeOfThis = typeof( VisualInputScriptableControlNode );

    static VisualInputScriptableControlNode()
    {
      // AddOwner reuses the common ContentChangedEvent identity for this type instead of
      // registering a new routed event, so handlers of the common event also receive it from here.
      ContentChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner( TypeOfThis );
    }

    public VisualInputScriptableControlNode()
    {
      InitializeComponent();
    }

    public VisualInputScriptableControlNode( string mathNodeName, MathNode mathNode, VisualMathRegionNode region )
    {
      // Runs before ViewModel is read for DataContext and before its Model is cast to
      // IInputScriptableControlModelWithInputs; that explicit cast throws InvalidCastException if
      // the model does not implement the interface.
      _inputControl         = InitInputControl( mathNodeName, mathNode );
      DataContext           = ViewModel;
      ((IInputScriptableControlModelWithInputs)ViewModel.Model).CommitNeeded += HandleCommitNeeded;
      ((IInputScriptableControlModelWithInputs)ViewModel.Model)
        .PropertyChanged
        += HandleModelPropertyChanged;
      BindCommands();
      InitializeComponent();
      // The named XAML elements exist only after InitializeComponent, so they are cached here,
      // before init runs.
      _scrollViewer   = xamlScrollViewer;
      _grid           = xamlGrid;
      _toggle         = xamlToggle;
      _border         = xamlBorder;

      init( mathNodeName, mathNode, region );
      // Passing true as handledEventsToo makes these handlers run even after a descendant has
      // marked the mouse or focus event handled.
      AddHandler( MouseDownEvent, new MouseButtonEventHandler( HandleMouseDown ), true );
      AddHandler( GotFocusEvent,  new RoutedEventHandler( HandleGotFocus ),       true );
      AddHandler( LostFocusEvent, new RoutedEventHandler( HandleLostFocus ),      true );
    }
  }

  /// <summary>
  /// Overlay for a VisualIntegralOperatorNode that owns clones of the node's integral sign and 'd'
  /// prefix as its own visual children; NodeSide says which one the caret is against, Left for the
  /// sign, Right for the prefix, None for neither.
  /// </summary>
  class VisualIntegralNodeEditor : VisualMathNodeEditor<VisualIntegralOperatorNode>,
                                   IVisualOutfixNodeEditor
  {
    /// <summary>
    /// A change re-arranges the overlay and, through OnNodeSideChanged, recolors the clones and
    /// builds or drops the operand highlighters.
    /// </summary>
    public static readonly DependencyProperty NodeSideProperty =
      DependencyProperty.Register( "NodeSide", typeof(Direction), typeof(VisualIntegralNodeEditor),
                                   new FrameworkPropertyMetadata
                                     {
                                       DefaultValue = Direction.None,
                                       AffectsArrange = true,
                                       PropertyChangedCallback = OnNodeSidePropertyChanged
                                     } );

    /// <summary>
    /// Opacity given to the clone on the side away from the caret; its value comes from the
    /// CaretHighlightOpacity setting bound in BindToSettings.
    /// </summary>
    public static readonly DependencyProperty CaretOpacityProperty =
      DependencyProperty.Register( "CaretOpacity", typeof(double), typeof(VisualIntegralNodeEditor),
                                   new FrameworkPropertyMetadata
                                     {
                                       AffectsRender = true,
                                       PropertyChangedCallback = OnCaretOpacityPropertyChanged
                                     } );

    /// <summary>
    /// One highlighter per math child of the edited node, created together and removed together.
    /// </summary>
    private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
    private readonly Fence _integralSymbol;
    private readonly VisualSymbolNode _variableOfIntegrationPrefix;

    private static void OnCaretOpacityPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ((VisualIntegralNodeEditor)d).OnCaretOpacityChanged( (double)e.NewValue );
    }

    private static void OnNodeSidePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ((VisualIntegralNodeEditor)d).OnNodeSideChanged( (Direction)e.NewValue );
    }

    public VisualIntegralNodeEditor( VisualIntegralOperatorNode editNode, VisualMathRegionNode region )
      : base( editNode, region )
    {
      // From here on the overlay draws these clones; the as cast yields null if Clone does not
      // return a Fence.
      _integralSymbol = editNode.IntegralSymbol.Clone() as Fence;
      AddVisualChild( _integralSymbol );
      _variableOfIntegrationPrefix = editNode.VariableOfIntegrationPrefix.Clone();
      AddVisualChild( _variableOfIntegrationPrefix );

      BindToSettings();
    }

    public Direction NodeSide
    {
      get { return (Direction)GetValue( NodeSideProperty ); }
      set { SetValue( NodeSideProperty, value );  }
    }

    private double CaretOpacity => (double)GetValue(CaretOpacityProperty);

    private void OnNodeSideChanged( Direction direction )
    {
      UpdateOperatorSymbols();
    }

    protected override void OnCaretColorChanged( System.Drawing.Color color )
    {
      UpdateOperatorSymbols();
    }

    private void OnCaretOpacityChanged( double d )
    {
      UpdateOperatorSymbols();
    }

    /// <summary>
    /// Focus shows the clones whatever NodeSide is; a later UpdateOperatorSymbols collapses them
    /// again when NodeSide is neither Left nor Right.
    /// </summary>
    public override void GetFocus()
    {
      base.GetFocus();
      SetVisibilityOfEditorSymbols( Visibility.Visible );
    }

    /// <summary>
    /// Gives the node back its own sign and prefix before the overlay and its highlighters go away,
    /// so the integral keeps its symbols after editing.
    /// </summary>
    public override void Remove()
    {
      EditNode.SetVisibilityOfOperatorSymbol( Visibility.Visible );
      RemoveHighlighters();
      base.Remove();
    }

    protected override Size MeasureOverride( Size constraint )
    {
      // The overlay takes the adorned node's size; it only copies the original sign's ContentSize
      // to the clone so both stretch to the same height, then measures the clones unconstrained.
      Size sz = AdornedElement.DesiredSize;
      var opNode = AdornedElement as VisualIntegralOperatorNode;
      if (opNode == null) return sz;
      
      _integralSymbol.ContentSize = opNode.IntegralSymbol.ContentSize;
      _integralSymbol.Measure(WpfUtils.SizeInfinity);
      _variableOfIntegrationPrefix.Measure(WpfUtils.SizeInfinity);
      
      return sz;
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      var opNode = AdornedElement as VisualIntegralOperatorNode;
      if (opNode == null) return finalSize;
      // Each clone goes to the top-left the node's layout gave its original, so it covers that
      // symbol exactly; this reads the node's layout and needs the node to have been measured.
      _integralSymbol.Arrange(new Rect(opNode.IntegralSymbolTopLeft, _integralSymbol.DesiredSize));
      _variableOfIntegrationPrefix.Arrange(new Rect(opNode.VariablePrefixTopLeft, _variableOfIntegrationPrefix.DesiredSize));
      return finalSize;
    }

    private void BindToSettings()
    {
      base.BindToSettings();
      // The callback on CaretOpacityProperty then refreshes the symbols whenever this setting
      // changes.
      WpfUtils.BindToSetting( MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity" );
    }

    /// <summary>
    /// Rebuilds highlighters, visibility, color, opacity and blinking from NodeSide, caret color
    /// and CaretOpacity. Highlighters are built only while the list is empty, so repeated calls
    /// with a side set do not stack duplicates.
    /// </summary>
    private void UpdateOperatorSymbols()
    {
      Color clrDesiredNodeColor;

      if (NodeSide == Direction.None)
      {
        RemoveHighlighters();
      }
      else if (_operandHighlighters.Count == 0)
      {
        foreach ( var child in ((VisualIntegralOperatorNode)AdornedElement).NodeChildren )
        {
          _operandHighlighters.Add( CreateNodeHighlighter( child,
                                                      HighlightCornerStyle.Rounded,
                                                      new IVisualMathNode[]{child}) );
        }
      }

      SetVisibilityOfEditorSymbols( Visibility.Visible );
      // Both clones get the caret color; only opacity tells the caret side apart.
      clrDesiredNodeColor  = WpfUtils.GdiToWpf( GetCaretColor() );
      switch ( NodeSide )
      {
        // The symbol on the caret side is drawn at full opacity and the other at CaretOpacity;
        // Left marks the integral sign, Right the 'd' prefix.
        case Direction.Left:
          _integralSymbol.MathFormat.FontColor   = clrDesiredNodeColor;
          _integralSymbol.Opacity                = 1.0;
          _variableOfIntegrationPrefix.MathFormat.FontColor   = clrDesiredNodeColor;
          _variableOfIntegrationPrefix.Opacity                = CaretOpacity;
          break;
        case Direction.Right:
          _integralSymbol.MathFormat.FontColor   = clrDesiredNodeColor;
          _integralSymbol.Opacity                = CaretOpacity;
          _variableOfIntegrationPrefix.MathFormat.FontColor   = clrDesiredNodeColor;
          _variableOfIntegrationPrefix.Opacity = 1.0;
          break;
        default:
          // Any other side collapses the clones, which makes the node's own symbols visible again.
          SetVisibilityOfEditorSymbols( Visibility.Collapsed );
          break;
      }
      if (IsCaretBlinkEnabled())
      {
        UpdateCaretBlinking();
      }
    }

    private void RemoveHighlighters()
    {
      foreach ( var highlighter in _operandHighlighters )
      {
        highlighter.Remove();
      }
      _operandHighlighters.Clear();
    }

    /// <summary>
    /// Clone on the caret side: the integral sign for Left, the 'd' prefix for Right, null for any
    /// other side.
    /// </summary>
    private VisualMathNode GetMathNode()
    {
      VisualMathNode operatorSymbol = null;
      switch ( NodeSide )
      {
      case Direction.Left:
        operatorSymbol = _integralSymbol;
        break;
      case Direction.Right:
        operatorSymbol = _variableOfIntegrationPrefix;
        break;
      default:
        break;
      }
      return operatorSymbol;
    }

    protected override void UpdateCaretBlinking()
    {
      var operatorSymbol = GetMathNode();
      if (operatorSymbol != null)
      {
        // Only the caret-side clone blinks; when Blink is false a period of 0 is passed instead of
        // the configured caret period.
        int blinkPeriod = 0;
        if (Blink)
        {
          blinkPeriod = GetCaretBlinkPeriod();
        }
        WpfUtils.Blink(operatorSymbol, blinkPeriod);
      }
    }

    private void SetVisibilityOfEditorSymbols( Visibility visibility )
    {
      // The originals get the opposite state: Visible for the clones collapses the originals, and
      // any other value shows them, so this never displays both sets.
      EditNode.SetVisibilityOfOperatorSymbol( visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible );
      _integralSymbol.Visibility                 = visibility;
      _variableOfIntegrationPrefix.Visibility    = visibility;
    }
  }

  /// <summary>
  /// Math children by index are lower limit (0), upper limit (1), integrand (2) and variable of
  /// integration (3), as ArrangeStaticLayout places them; navigable parts are the integral sign (0)
  /// and the 'd' prefix (1).
  /// </summary>
  class VisualIntegralOperatorNode : VisualMathNode
  {
    private static readonly MathNodeDescriptor _integralDescriptor =
      DefaultDescriptorTable.Default["INTEGRAL"];

    private readonly Fence _integralSymbol;
    private readonly VisualSymbolNode _variableOfIntegrationPrefix;
    private IntegralLayoutManager _layout;

    private readonly VisualMathNode[] _nodeChildren = new VisualMathNode[_integralDescriptor.ChildCount];

    /// <summary>
    /// Set only when the integrand is itself an integral, to the tallest limit heights down that
    /// chain of nested integrals; otherwise they keep their last value, 0 at start.
    /// </summary>
    private double AdjacentUpperLimitHeight { get; set; }
    private double AdjacentLowerLimitHeight { get; set; }

    public VisualIntegralOperatorNode() : base()
    {
      _integralSymbol = VerticalFence.CreateIntegralSymbol();
      _variableOfIntegrationPrefix = new VisualSymbolNode( 'd' );
      // The two parts take the first Children slots; the indexer stores math children after them.
      Children.Add( _integralSymbol );
      Children.Add( _variableOfIntegrationPrefix );
    }

    public override void ModifyChildMathFormat( int childIndex, MathFormatValues childMathFormat )
    {
      if (childIndex == 0 || childIndex == 1) // Upper or lower limit
      {
        // Limits get the script font size scaled from this node's format; the indexer's debug
        // assertion checks limit nodes arrive with this size.
        childMathFormat.FontSize = FontManager.GetScaledFontSize( MathFormat, FontConstants.ScriptFontSizeRatio );
      }
    }

    public override IVisualMathNode this[int index]
    {
      get { return _nodeChildren[index]; }
      set
      {
        // Only indexes 0 to 3 pass; a negative index fails at the array access below.
        if (index > 3)
        {
          throw new InvalidOperationException(
            string.Format( "Index cannot be greater than {0} when adding childnodes to an Integral.", 3 ) );
        }

        var node = value as VisualMathNode;
        _nodeChildren[index] = node;
        if (node != null)
        {
          if ( index == 0 || index == 1 ) // Upper or lower limit
          {
            // Catch places where internal MathFormatValues have been improperly initialized
            // when FontSize is expected to be configured for a script position
            DebugTools.DevAssert( node.MathFormat.FontSize ==  
                            FontManager.GetScaledFontSize( MathFormat, FontConstants.ScriptFontSizeRatio ) );
          } // if
        }

        // Math child k sits at Children[k + NavigablePartCount]; an index past the current end is
        // appended instead, so slots line up only when children are first set in ascending order.
        int partNumber = _integralDescriptor.NavigablePartCount;
        if (Children.Count > index + partNumber)
        {
          Children[index + partNumber] = node;
        }
        else
        {
          Children.Add( node );
        }

        if (index == 0 || index == 1)
        {
          // Limits show their operator only while active once both are placeholders; this check
          // never sets the flag back to false.
          UpdateIntegralBoundsInactiveVisibility();
        }
      }
    }

    private void UpdateIntegralBoundsInactiveVisibility()
    {
      VisualMathNode upperLimitPlaceholder = this[0] as VisualPlaceholderNode;
      VisualMathNode lowerLimitPlaceholder = this[1] as VisualPlaceholderNode;
      if ( upperLimitPlaceholder != null && lowerLimitPlaceholder != null )
      {
        upperLimitPlaceholder.ShowOperatorOnlyWhenActive = true;
        lowerLimitPlaceholder.ShowOperatorOnlyWhenActive = true;
      } // if
    }

    public VisualMathNode[] NodeChildren => _nodeChildren;

    public Fence IntegralSymbol => _integralSymbol;

    public VisualSymbolNode VariableOfIntegrationPrefix => _variableOfIntegrationPrefix;

    /// <summary>
    /// Both read _layout and need a prior measure.
    /// </summary>
    public Point IntegralSymbolTopLeft => _layout.IntegralSymbolRect.TopLeft;

    public Point VariablePrefixTopLeft => _layout.VariablePrefixRect.TopLeft;

    public override IVisualMathNode[] NavigatableParts =>  new IVisualMathNode[] { IntegralSymbol, VariableOfIntegrationPrefix };

    /// <summary>
    /// 0 until the first measure builds _layout.
    /// </summary>
    public override double TextBaselineY =>  _layout?.TextBaselineOffset ?? 0;

    public override double EffectiveBaselineY 
    { 
      get
      {
        // Taken from the lower limit: its top in the layout plus its own effective baseline.
        return _layout != null
          ? _layout.LowerLimitRect.Top + _nodeChildren[0].EffectiveBaselineY
          : 0;
      }
    }

    public override double EffectiveScriptBaselineY 
    { 
      get
      {
        return _layout != null
          ? _layout.IntegrandRect.Top + _nodeChildren[2].EffectiveScriptBaselineY
          : 0;
      }
    }

    public void SetVisibilityOfOperatorSymbol( Visibility visibility )
    {
      IntegralSymbol.Visibility = visibility;
      VariableOfIntegrationPrefix.Visibility = visibility;
    }

    internal override HitTestResult GetNodeAtPoint( Point hitPoint )
    {
      LayoutChildType layoutChildType;
      int index;
      Direction childSideHit;

      // Needs _layout from a prior measure; a hit inside a math child is passed on to that child
      // in the child's coordinates.
      _layout.FindClosestChild( hitPoint, out layoutChildType, out index, out childSideHit );

      if (layoutChildType == LayoutChildType.Child)
      {
        // Delegate hit test
        var child = _nodeChildren[index];
        var transform = TransformToDescendant( child );
        return child.GetNodeAtPoint( transform.Transform( hitPoint ) );
      }

      // Here index is an operator-part index, 0 the sign and 1 the prefix; a hit left of the sign
      // reports Left as the first side, any other reports None there and Left for the sign or
      // Right for the prefix as the second.
      if (index == 0 && childSideHit == Direction.Left) // [0] is IntegralSymbol
      {
        return new VisualMathNodeHitTestResult( this, Direction.Left, Direction.None, hitPoint );
      }
      else
      {
        return new VisualMathNodeHitTestResult( this, Direction.None, index == 0 ? Direction.Left : Direction.Right, hitPoint );
      }
    }

    /// <summary>
    /// Measures every math child and the prefix, sizes the sign to the integrand, then builds a new
    /// IntegralLayoutManager whose Arrange computes the rects used by arrange, hit testing and the
    /// baselines.
    /// </summary>
    protected override Size MeasureStaticLayout( Size availableSize )
    {
      foreach ( var n in _nodeChildren )
      {
        n.Measure( availableSize );
      }
      VariableOfIntegrationPrefix.Measure( availableSize );
      var childrenSize = _nodeChildren[2].DesiredSize;

      bool childIsDelimiter = false;
      VisualIntegralOperatorNode integralChild = _nodeChildren[2] as VisualIntegralOperatorNode;
      if (integralChild != null)
      {
        childIsDelimiter = true;
      }

      // Nested integral: match its symbol height; otherwise make room for 'd'
      if (childIsDelimiter)
      {
        childrenSize.Height = integralChild.IntegralSymbol.ContentSize.Height;
      }
      else
      {
        childrenSize.Height += VariableOfIntegrationPrefix.DesiredSize.Height / 2; // Make room for 'd' in its superscript position
      }

      // E.g. an integrand 20 tall and a 'd' 12 tall give a sign content height of 26; a nested
      // integral passes its own sign height unchanged, so both signs match.
      IntegralSymbol.ContentSize = childrenSize;
      IntegralSymbol.Measure( availableSize );

      // Limits carry only a size; integrand and variable also carry their text baselines for
      // alignment.
      var childTemplates = new[] {
        new LayoutItem( _nodeChildren[0].DesiredSize ),
        new LayoutItem( _nodeChildren[1].DesiredSize ), 
        new LayoutItem( _nodeChildren[2].DesiredSize,   _nodeChildren[2].TextBaselineY ), 
        new LayoutItem( _nodeChildren[3].DesiredSize,   _nodeChildren[3].TextBaselineY ) };

      var partTemplates = new[] {
        new LayoutItem( IntegralSymbol.DesiredSize ),
        new LayoutItem( VariableOfIntegrationPrefix.DesiredSize, VariableOfIntegrationPrefix.TextBaselineY ) };

      if (childIsDelimiter)
      {
        // E.g. a nested integral carrying an upper height of 14 with its own upper limit (child 1)
        // 10 tall gives 14; child 0 feeds the lower height the same way.
        AdjacentUpperLimitHeight = Math.Max( integralChild.AdjacentUpperLimitHeight, integralChild.NodeChildren[1].DesiredSize.Height );
        AdjacentLowerLimitHeight = Math.Max( integralChild.AdjacentLowerLimitHeight, integralChild.NodeChildren[0].DesiredSize.Height );
      }
      _layout = new IntegralLayoutManager( childTemplates, partTemplates, childIsDelimiter, AdjacentUpperLimitHeight, AdjacentLowerLimitHeight );
      _layout.Arrange();
      return _layout.DesiredSize;
    }

    /// <summary>
    /// Uses rects from the last MeasureStaticLayout; the upper limit is child 1 and the lower limit
    /// child 0.
    /// </summary>
    protected override Size ArrangeStaticLayout( Size finalSize )
    {
      _nodeChildren[1].ArrangeMathNode( _layout.UpperLimitRect );
      _nodeChildren[0].ArrangeMathNode( _layout.LowerLimitRect );
      _nodeChildren[2].ArrangeMathNode( _layout.IntegrandRect );
      _nodeChildren[3].ArrangeMathNode( _layout.VariableRect );

      IntegralSymbol.ArrangeMathNode( _layout.IntegralSymbolRect );
     
      VariableOfIntegrationPrefix.ArrangeMathNode( _layout.VariablePrefixRect );

      return DesiredSize;
    }

    /// <summary>
    /// Widest of upper limit, integral sign and lower limit; widths 8, 12 and 10 give 12.
    /// </summary>
    private double LimitsAndIntegralSymbolWidth()
    {
      double upperLimitWidth = _nodeChildren[1].DesiredSize.Width;
      double IntegralSymbolWidth = IntegralSymbol.DesiredSize.Width;
      double lowerLimitWidth = _nodeChildren[0].DesiredSize.Width;

      return Math.Max( upperLimitWidth, Math.Max( IntegralSymbolWidth, lowerLimitWidth ) );
    }

  }
}
