/*
 * Renders a Text dependency property as WPF FormattedText and keeps per-character widths and
 * baselines for the editor types. A Text change, made directly or through NodeInfo, goes through
 * TextPropertyChanged to FireTextChanged, which runs UpdateText before it raises TextChanged.
 * FormattedNodeText and CharacterWidths build the text lazily on first access, and OnRender
 * rebuilds it on every draw. VisualNumericNode only turns italics off. VisualTextNodeForEditor is
 * the abstract contract that VisualTextNodeEditor uses through EditNode.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;


namespace Valbeza.Controls.Internal
{
    internal class VisualNumericNode : VisualTextNode
    {
        public VisualNumericNode()
        {
            // This is the only difference from VisualTextNode: numbers are drawn upright.
            MathFormat.IsItalic = false;
        }
    }


    /// <summary>
    /// Essentially a TextBlock (static) on crack. 
    /// </summary>
    internal class VisualTextNode : VisualTextNodeForEditor, IGeometryProvider, IHighlightRectProvider
    {
        /// <summary>
        /// Assigned in the static constructor. The default is an empty string, and a change causes
        /// both a new measure and a new render.
        /// </summary>
        public static DependencyProperty TextProperty;

        // Text baseline; (i.e. distance from the top of this to the text baseline)
        // This is typically but not always equal to _formattedText.Baseline
        protected double _baseline;

        // Distance from the top of this to the text baseline of superscripted text
        protected double _exponentBaseline;

        // Actual text WPF-displayed without margins
        protected FormattedText _formattedText;

        // List of text widths for individual chars, basically holds _formattedText[i].WidthIncludingTrailingWhitespace
        protected IList<double> _characterWidths;


        static VisualTextNode()
        {
            TextProperty = DependencyProperty.Register( "Text", typeof( string ), typeof( VisualTextNode ),
                new FrameworkPropertyMetadata { DefaultValue = string.Empty,
                                                AffectsMeasure = true,
                                                AffectsRender = true,
                                                PropertyChangedCallback = TextPropertyChanged } );
        }

        public override INodeInfo NodeInfo
        {
            get
            {
                return base.NodeInfo;
            }
            set
            {
                base.NodeInfo = value;
                // Any info that is not a ValueNodeInfo, null included, clears the text. Because
                // this is a dependency property, setting the same string again raises no change
                // callback and no UpdateText.
                if( !( value is ValueNodeInfo info ) )
                {
                    Text = string.Empty;
                }
                else
                {
                    Text = info.Value.ToString();
                }
            }
        }


        public override FormattedText FormattedNodeText
        {
            get
            {
                // Lazy build for callers that read the text before the first Text change or
                // render.
                if( _formattedText == null )
                {
                    UpdateText();
                }

                return _formattedText;
            }
        }


        public override string Text
        {
            get
            {
                return (string)GetValue( TextProperty );
            }

            set
            {
                SetValue( TextProperty, value );
            }
        }


        public override double TextBaselineY
        {
            get
            {
                return _baseline;
            }
        }


        public override double EffectiveBaselineY
        {
            get
            {
                return _baseline;
            }
        }


        public override double EffectiveScriptBaselineY
        {
            get
            {
                return _exponentBaseline;
            }
        }


        /// <summary>
        /// UpdateText takes the typeface, size, brush and decorations from this hook, while the
        /// superscript baseline there still comes from Font.
        /// </summary>
        protected virtual ExtendedFont GetDisplayFont()
        {
            return Font;
        }


        public Geometry Geometry
        {
            get
            {
                // Builds a new geometry at the origin on each access.
                return FormattedNodeText.BuildGeometry( new Point(0, 0) );
            }
        }

        #region IHighlightRectProvider

        /// <summary>
        /// Returns the rectangle in DIU coordinates space
        /// </summary>
        public Rect HighlightRect()
        {
            Rect alignmentBox = ComputeAlignmentBox();
            // Adds 1 on every side: a box of (0,0,20,14) becomes (-1,-1,22,16).
            alignmentBox.Inflate( 1, 1 );
            return alignmentBox;
        }

        #endregion


        // Does not include overhangs
        public override Rect ScreenInkBounds
        {
            get
            {
                // Uses _formattedText directly, so the text must already be built. Example: Height
                // 20, OverhangAfter -4 and Extent 12 give a top of 20 - 4 - 12 = 4, so the ink
                // runs from y 4 to 16.
                var textInkBounds = new Rect( _formattedText.OverhangLeading,
                                              _formattedText.Height + _formattedText.OverhangAfter - _formattedText.Extent,
                                              _formattedText.WidthIncludingTrailingWhitespace  - 
                                                    _formattedText.OverhangLeading - _formattedText.OverhangTrailing,
                                              _formattedText.Extent );
                return new Rect( PointToScreen( textInkBounds.TopLeft ), PointToScreen( textInkBounds.BottomRight ) );
            }
        }


        public override IList<double> CharacterWidths
        {
            get
            {
                if( _characterWidths == null )
                {
                    UpdateText();
                }

                return _characterWidths;
           }
        }


        public override IList<double> ScreenCharacterWidths
        {
            get
            {
                // Works on a copy, so the cached logical widths stay unchanged. Each width w is
                // mapped by converting the point (w,0) and subtracting the screen origin; under a
                // 1.5x scale, 10 becomes 15.
                IList<double> logicalWidths = new List<double>( CharacterWidths );
                Point screenOrigin = PointToScreen( new Point( 0, 0 ) );

                for( int i = 0; i < logicalWidths.Count; i++ )
                {
                    Point logicalWidthsPrefix = new Point( logicalWidths[i], 0 );
                    logicalWidths[i] = PointToScreen( logicalWidthsPrefix ).X - screenOrigin.X;
                }

                return logicalWidths;
            }
        }


        protected static void TextPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (VisualTextNode)d ).FireTextChanged( e );
        }

        public override event Delegate1<string> TextChanged;


        protected void FireTextChanged( DependencyPropertyChangedEventArgs e )
        {
            // The text is rebuilt before handlers run, so they see the new widths and formatted
            // text.
            UpdateText();

            if( TextChanged != null )
            {
                TextChanged( (string)e.NewValue );
            }
        }


        protected override Size MeasureStaticLayout( Size availableSize )
        {
            // FormattedNodeText makes sure _formattedText exists before the next line reads the
            // field. The alignment point is half the baseline: a baseline of 16 gives y = 8.
            _alignmentPoint = new Point( 0, FormattedNodeText.Baseline / 2.0 );
            return new Size( _formattedText.WidthIncludingTrailingWhitespace, _formattedText.Height );
        }


        protected override void OnRender( DrawingContext dc )
        {
            base.OnRender( dc );
            UpdateText();
            dc.DrawText( _formattedText, new Point(0, 0) );
        }


        /// <summary>
        /// Rebuilds the formatted text and per-character widths from Text and the display font,
        /// using the UI culture and left-to-right flow.
        /// </summary>
        protected virtual void UpdateText()
        {
            string text = Text;
            CultureInfo currentUI = CultureInfo.CurrentUICulture;
            const FlowDirection flowDirection = FlowDirection.LeftToRight;

            ExtendedFont displayFont = GetDisplayFont();
            Typeface typeface = displayFont.FontTypeface;
            double fontSize = displayFont.FontSize;
            Brush foreground = displayFont.Foreground;
            TextDecorationCollection textDecorations = displayFont.TextDecorations;
            _formattedText = new FormattedText( text, currentUI, flowDirection, typeface, fontSize, foreground );
            _formattedText.SetTextDecorations( textDecorations );

            // Empty text stops here. The formatted text is replaced and the character widths are
            // cleared, while the baselines keep the values from the last non-empty text.
            if( text == string.Empty )
            {
                _characterWidths = new List<double>();
                return;
            }

            _baseline = _formattedText.Baseline;
            Rect fontBBox = ExtendedFont.SafeComputeInkBoundingBox(Font.n_Run);
            // The superscript baseline sits one ink height of the font's n_Run above the text
            // baseline: a baseline of 15 and a height of 7 give 8.
            _exponentBaseline = _baseline - fontBBox.Height;

            _characterWidths = new List<double>( text.Length );

            // There is one entry per UTF-16 code unit, so the list index matches the caret indices
            // that the editor sums in GlyphIndexToX.
            for( int index = 0; index < text.Length; index ++ )
            {
                // Each character is measured alone, without its neighbors, and with trailing
                // whitespace included, so a space has width.
                _characterWidths.Add( new FormattedText( text.Substring( index, 1 ), currentUI, flowDirection,
                                                         typeface, fontSize, foreground ).WidthIncludingTrailingWhitespace );
            }
        }


        // Computed rectangle is in VisualMathNode's coordinate space
        private Rect ComputeAlignmentBox()
        {
            // Local box at the origin, as wide as the text including trailing whitespace and as
            // tall as its line.
            return new Rect( 0, 
                             0, 
                             _formattedText.WidthIncludingTrailingWhitespace, 
                             _formattedText.Height );
        }


        internal override HitTestResult GetNodeAtPoint( Point hitPoint )
        {
            // A hit anywhere on the text returns this node, with Down as both directions.
            return new VisualMathNodeHitTestResult( this, Direction.Down, Direction.Down, hitPoint );
        }
    }




    /// <summary>
    /// Essentially a TextBlock (editable) on crack. 
    /// </summary>
    internal abstract class VisualTextNodeForEditor : VisualMathNode, IVisualTextNode
    {
        /// <summary>
        /// Members the editor reads through EditNode: the text, its formatted form, logical and
        /// screen character widths, and the change event.
        /// </summary>
        public abstract event Delegate1<string> TextChanged;

        public abstract string Text { get; set; }

        public abstract FormattedText FormattedNodeText { get; }

        public abstract IList<double> CharacterWidths { get; }

        public abstract IList<double> ScreenCharacterWidths { get; }

        #region IVisualNode async loading support

        /// <summary>
        /// Forwards IVisualNode subscriptions to FrameworkElement.Loaded, so callers can wait for
        /// the node to load.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded
        {
            add
            {
                Loaded += value;
            }
            remove
            {
                Loaded -= value;
            }
        }


        bool IVisualNode.IsLoaded
        {
            get
            {
                return IsLoaded;
            }
        }

        #endregion
    }
}
