/*
 * Draws one operator symbol, given as a char or string, as formatted text, and measures a glyph
 * run of the same text to get its ink box, baseline and glyph gap. The constructor applies
 * operator font settings to MathFormat and builds the text once. OnRender and SymbolBounds rebuild
 * it from the current Font before they draw or measure. The horizontal margin is kept in the WPF
 * Margin, whose top and bottom stay zero. When ShowOperatorOnlyWhenActive, bound from the parent,
 * turns true, the symbol turns gray and its opacity follows ActiveElementOpacity.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;


namespace Valbeza.Controls.Internal
{
    internal class VisualSymbolNode : VisualMathNode, IGeometryProvider, IVisualSymbolNode, ICloneable
    {
        /// <summary>
        /// Attached bool flag with a default of false. UIElement is given as its owner type, so any
        /// element can carry it; it is read and written through the two static accessors below.
        /// </summary>
        public static readonly DependencyProperty IsMonoLineProperty = DependencyProperty.RegisterAttached(
            "IsMonoLine", typeof( bool ), typeof( UIElement ), new FrameworkPropertyMetadata( false ) );


        /// <summary>
        /// Elements that never had the flag set return the default, false.
        /// </summary>
        public static bool GetIsMonoLine( DependencyObject dObj )
        {
            return (bool)dObj.GetValue( IsMonoLineProperty );
        }


        public static void SetIsMonoLine( DependencyObject dObj, bool value )
        {
            dObj.SetValue( IsMonoLineProperty, value );
        }


        /// <summary>
        /// The string constructor can leave this null; UpdateText then returns early and leaves the
        /// text and measurements as they were.
        /// </summary>
        protected readonly string _symbol;
        private FormattedText _text;
        private Geometry _geometry;
        private double _baseline;
        private double _glyphGap; // Because WPF expands the text rects (height)...
        /// <summary>
        /// Ink box of the glyph run, relative to the baseline origin; ScreenInkBounds shifts it
        /// down by _baseline before mapping it to the screen.
        /// </summary>
        protected Rect _inkBounds;
        protected bool _automaticallyAlign = true;

        /// <summary>
        /// Goes through the char and string overloads to the full constructor.
        /// </summary>
        public VisualSymbolNode( char symbol )
            : this( symbol, (SymbolMargin)1 )
        { }


        public VisualSymbolNode( char symbol, SymbolMargin horizMargin )
            : this( symbol.ToString(), horizMargin )
        { }


        public VisualSymbolNode( string symbol )
            : this( symbol, (SymbolMargin)1 )
        { }


        /// <summary>
        /// Order matters: the operator font properties must be on MathFormat before FontManager
        /// reads it, so the first UpdateText uses the operator font.
        /// </summary>
        public VisualSymbolNode( string symbol, SymbolMargin horizMargin )
        {
            _symbol = symbol;
            HorizontalMargin = horizMargin;
            Valbeza.Controls.Internal.VisualMathNode.SetOperatorFontProperties( MathFormat );
            ExtendedFont font = FontManager.GetFont( MathFormat );
            UpdateText( font );
        }

        /// <summary>
        /// Rebinds ShowOperatorOnlyWhenActive to the current logical Parent each time the visual
        /// parent changes, so the symbol follows whichever node now holds it.
        /// </summary>
        protected override void OnVisualParentChanged( DependencyObject oldParent )
        {
            base.OnVisualParentChanged( oldParent );
            var binding = new Binding
            {
                Source = Parent,
                Path = new PropertyPath( Valbeza.Controls.Internal.VisualMathNode.ShowOperatorOnlyWhenActiveProperty )
            };
            SetBinding( Valbeza.Controls.Internal.VisualMathNode.ShowOperatorOnlyWhenActiveProperty, binding );
        }


        protected override void OnShowOperatorOnlyWhenActiveChanged( bool value )
        {
            // Only a change to true is acted on; a later change to false leaves the gray color and
            // the opacity binding in place.
            if( value == false )
            {
                return;
            }

            MathFormat.FontColor = Colors.DarkGray;
            // Source is this node, so opacity follows this node's own ActiveElementOpacity value.
            var binding = new Binding
            {
                Source = this,
                Path = new PropertyPath( EquationControl.ActiveElementOpacityProperty ),
            };
            SetBinding( OpacityProperty, binding );
        }


        protected SymbolMargin HorizontalMargin
        {
            get
            {
                return new SymbolMargin { Left = LeftMargin, Right = RightMargin };
            }

            set
            {
                // The horizontal margin owns the whole Margin; the setter writes top and bottom as
                // zero again.
                DebugTools.DevAssert( Margin.Top == 0.0 && Margin.Bottom == 0.0 );
                Margin = new Thickness( value.Left, 0.0, value.Right, 0.0 );
            }
        }


        protected double LeftMargin
        {
            get
            {
                return Margin.Left;
            }
        }


        protected double RightMargin
        {
            get
            {
                return Margin.Right;
            }
        }


        public override double TextBaselineY
        {
            get
            {
                return _baseline;
            }
        }


        /// <summary>
        /// Needs the node to be connected to a presentation source, since PointToScreen throws
        /// otherwise.
        /// </summary>
        public override Rect ScreenInkBounds
        {
            get
            {
                Rect inkBounds = _inkBounds;
                inkBounds.Offset( 0.0, _baseline );
                var screenTopLeft = PointToScreen( inkBounds.TopLeft );
                var screenBottomRight = PointToScreen( inkBounds.BottomRight );
                return new Rect( screenTopLeft, screenBottomRight );
            }
        }



        /// <summary>
        /// Example: an alignment top of -12 and an ink top of -10 give _glyphGap = -2, so this
        /// returns 2.
        /// </summary>
        public double GlyphGap
        {
            get
            {
                return Math.Abs( _glyphGap );
            }
        }


        /// <summary>
        /// Symbols report 0 for both effective baselines, while TextBaselineY gives the measured
        /// _baseline.
        /// </summary>
        public override double EffectiveBaselineY
        {
            get
            {
                return 0.0;
            }
        }


        public override double EffectiveScriptBaselineY
        {
            get
            {
                return 0.0;
            }
        }


        public virtual Geometry Geometry
        {
            get
            {
                // From experimentation, the text geometry has origin at baseline & left edge
                // of the ink of the main glyph. So adjust x by the left margin to put the 
                // symbol's geometries in the right position relative to glyphs
                if( _geometry == null )
                {
                    // Built once, with the x offset from the first call; later UpdateText calls do
                    // not clear this cache.
                    _geometry = _text.BuildGeometry( new Point( GetXCoordinate(), 0.0 ) );
                }

                return _geometry;
            }
        }


        protected override void OnRender( DrawingContext dc )
        {
            // Rebuilds the text from the current Font on every render, so format changes show
            // without a separate update.
            UpdateText( Font );
            dc.DrawText( _text, new Point( GetXCoordinate(), 0 ) );
        }

        /// <summary>
        /// Only a negative left margin moves the drawing: a margin of 4 gives x = 0, a margin of -3
        /// gives x = -3.
        /// </summary>
        private double GetXCoordinate()
        {
            return Math.Min( LeftMargin, 0.0 );
        }


        /// <summary>
        /// Desired size is the FormattedText box (through SymbolBounds), not the ink box.
        /// </summary>
        protected override Size MeasureStaticLayout( Size availableSize )
        {
            return SymbolBounds.Size;
        }


        protected void UpdateText( ExtendedFont font )
        {
            if( _symbol == null )
            {
                return;
            }

            _text = new FormattedText( _symbol.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, 
                                       font.FontTypeface, font.FontSize, font.Foreground );
            // A separate glyph run of the same text, font file and size supplies the alignment
            // box, ink box and baseline that FormattedText does not expose.
            GlyphRun glyphRun = ExtendedFont.GenerateGlyphRun( _text.Text, font.GlyphTypeface.FontUri, font.FontSize );
            Rect alignmentBox = glyphRun.ComputeAlignmentBox();
            _inkBounds = ExtendedFont.SafeComputeInkBoundingBox(glyphRun);
            _glyphGap = alignmentBox.Top - _inkBounds.Top;
            _baseline = glyphRun.BaselineOrigin.Y; // Typically this is equal to _text.Baseline, but not always
        }


        /// <summary>
        /// Keeps the measured size and ignores finalSize.
        /// </summary>
        protected override Size ArrangeStaticLayout( Size finalSize )
        {
            return DesiredSize;
        }


        internal override HitTestResult GetNodeAtPoint( Point hitPoint )
        {
            // Returns no result, so a click on a symbol never selects it as a node.
            return null;
        }


        internal Rect SymbolBounds
        {
            get
            {
                // Refreshes the text first, so the size matches the current Font.
                UpdateText( Font );
                return new Rect( GetXCoordinate(), 0, _text.Width, _text.Height );
            }
        }

        #region Cloning

        object ICloneable.Clone()
        {
            return Clone();
        }


        /// <summary>
        /// Makes a deep copy.
        /// </summary>
        public VisualSymbolNode Clone()
        {
            // The new node runs the constructor again, which applies the operator font settings,
            // and then MathFormat values are copied over those.
            var clone = new VisualSymbolNode( _symbol, HorizontalMargin );
            clone.MathFormat.SetPropertiesFrom( MathFormat, true );
            return clone;
        }


        #endregion
    }
}
