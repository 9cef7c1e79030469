/*
 * Edits a VisualTextNodeForEditor, reached as EditNode, by drawing a caret line and a see-through
 * selection rectangle as its own visual children. The caret position and the highlight color and
 * opacity are dependency properties; color and opacity are bound to application settings. A
 * character index becomes an x position by adding up EditNode.CharacterWidths. The vertical extent
 * comes from _idAlignmentBox, which UpdateMeasure refreshes from the node's formatted text. A text
 * change in the node resets the caret to 0 and measures again, and Remove unhooks that handler
 * before the base removal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Editable visual for a <see cref="VisualMathNode"/> that wraps a <see cref="VisualTextNodeForEditor"/>.
    /// </summary>
    internal class VisualTextNodeEditor : VisualMathNodeEditor<VisualTextNodeForEditor>,
                                          IVisualTextNodeEditor,
                                          IGeometryProvider
    {
        public static DependencyProperty CaretPositionProperty;
        public static DependencyProperty CaretHighlightColorProperty;
        public static DependencyProperty CaretHighlightOpacityProperty;

        /// <summary>
        /// The caret's Line is added as a visual child and placed by UpdateCaretPosition.
        /// </summary>
        private readonly Caret _caret = new Caret();
        private readonly Rectangle _highlightBox = new Rectangle();
        /// <summary>
        /// Set by SetSelection and used in ArrangeOverride to place the rectangle.
        /// </summary>
        private double _highlightX; // left offset of highlight box
        /// <summary>
        /// Starts as Bisque. The color callback stores the brush that ChangeBrushColor returns, and
        /// the opacity callback changes this brush's Opacity.
        /// </summary>
        private Brush _highlightBrush = Brushes.Bisque;
        /// <summary>
        /// Box of (0,0,width,height) for the node's formatted text. It keeps its last value while
        /// the text is empty.
        /// </summary>
        private Rect _idAlignmentBox;


        // Maps to Dependency property changes
        private static void OnCaretPositionChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (VisualTextNodeEditor)d ).OnCaretPositionChanged();
        }

        private static void OnCaretHighlightColorChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (VisualTextNodeEditor)d ).OnHighlightColorChanged( (Color)e.NewValue );
        }

        private static void OnCaretHighlightOpacityChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (VisualTextNodeEditor)d ).OnHighlightOpacityChanged( (double)e.NewValue );
        }


        /// <summary>
        /// Registers a property with a default, change callback and render/arrange flags; no
        /// property made here affects measure.
        /// </summary>
        private static DependencyProperty CreateDependencyProperty( object defaultValue,
                                                                    bool affectsRender, bool affectsArrange,
                                                                    PropertyChangedCallback callback, string dpName,
                                                                    Type dpType, Type ownerType )
        {
            FrameworkPropertyMetadata metaData = new FrameworkPropertyMetadata();
            metaData.DefaultValue = defaultValue;
            metaData.AffectsArrange = affectsArrange;
            metaData.AffectsRender = affectsRender;
            metaData.PropertyChangedCallback += callback;
            return DependencyProperty.Register( dpName, dpType, ownerType, metaData );
        }


        static VisualTextNodeEditor()
        {
            // The default must be a boxed int to match typeof(int).
            CaretPositionProperty = CreateDependencyProperty( 0, 
                affectsRender: true, affectsArrange: true, callback: OnCaretPositionChanged,
                dpName: "CaretPosition", dpType: typeof(int), ownerType: typeof( VisualTextNodeEditor ) );
            // The color type is System.Drawing.Color, through the alias above, not the WPF Color.
            CaretHighlightColorProperty = CreateDependencyProperty( Color.Black, affectsRender: true, affectsArrange: false,
                                                                    callback: OnCaretHighlightColorChanged, 
                                                                    dpName: "CaretHighlightColor", 
                                                                    dpType: typeof( Color ), 
                                                                    ownerType: typeof( VisualTextNodeEditor ) );
            CaretHighlightOpacityProperty = CreateDependencyProperty( 1.0, affectsRender: true, affectsArrange: false,
                                                                      callback: OnCaretHighlightOpacityChanged, 
                                                                      dpName: "CaretHighlightOpacity", 
                                                                      dpType: typeof( double ), 
                                                                      ownerType: typeof( VisualTextNodeEditor ) );
        }


        public VisualTextNodeEditor( VisualMathRegionNode region, VisualMathNode adornedElement )
                                   : base( adornedElement, region )
        {
            // UI Init
            BindProperties();
            // UpdateMeasure runs before InitializeCaret so that _idAlignmentBox already holds the
            // text height when the caret line gets its vertical extent.
            HookupEvents();
            UpdateMeasure();
            InitializeCaret();
            InitializeHighlightBox();
        }


        #region Init

        private void BindProperties()
        {
            // The highlight color follows the TypeoverColor setting and the opacity follows
            // CaretHighlightOpacity.
            Valbeza.Wpf.WpfUtils.BindToSetting( MathcadSettings.Instance, this, CaretHighlightColorProperty, "TypeoverColor" );
            Valbeza.Wpf.WpfUtils.BindToSetting( MathcadSettings.Instance, this, CaretHighlightOpacityProperty, "CaretHighlightOpacity" );
        }


        private void HookupEvents()
        {
            EditNode.TextChanged += OnTextChanged;
        }


        private void UnhookEvents()
        {
            EditNode.TextChanged -= OnTextChanged;
        }


        public override void Remove()
        {
            // Unhooking first drops the node's reference to this editor through TextChanged.
            UnhookEvents();
            base.Remove();
        }


        private void InitializeCaret()
        {
            AddVisualChild( _caret.Line );
            // Puts the caret after the last character: for "abc" the index is 3 and x is the sum
            // of all three widths. With empty text the value equals the default, 0, so no change
            // callback runs.
            SetValue( CaretPositionProperty, EditNode.Text.Length );
        }


        private void InitializeHighlightBox()
        {
            _highlightBox.BeginInit();
            _highlightBox.Fill = _highlightBrush;
            // Rectangle opacity is fixed at 0.4 and combines with the brush's own opacity from
            // settings. A width of 0 hides the box until SetSelection.
            _highlightBox.Opacity = 0.4;
            _highlightBox.Width = 0.0;
            _highlightBox.EndInit();
            AddVisualChild( _highlightBox );
        }

        #endregion


        #region IVisualTextNodeEditor

        public int CaretPosition
        {
            get
            {
                return (int)GetValue( CaretPositionProperty );
            }

            set
            {
                SetValue( CaretPositionProperty, value );
            }
        }


        public string Text // Text GET is used for tweening only
        {
            get
            {
                return EditNode.Text;
            }

            set
            {
                EditNode.Text = value;
            }
        }


        /// <summary>
        /// Sets the position and length of the selection highlight.
        /// </summary>
        /// <param name="start">Start glyph index</param>
        /// <param name="end">End glyph index</param>
        public void SetSelection( int start, int end )
        {
            // Indices must lie from 0 to CharacterWidths.Count, with end not less than start. With
            // widths 5, 6 and 7, SetSelection(1,3) gives x = 5 and width 18 - 5 = 13.
            UpdateMeasure();
            _highlightX = GlyphIndexToX( start );
            _highlightBox.Width = GlyphIndexToX( end ) - _highlightX;
        }


        public void UnsetSelection()
        {
            _highlightX = 0.0;
            _highlightBox.Width = 0.0;
        }


        /// <summary>
        /// Read-write and read-only carets get their color from different settings.
        /// </summary>
        public void SetCaretType( bool isReadWrite )
        {
            if( isReadWrite )
            {
                _caret.Color = MathcadSettings.Instance.CaretColor;
            }
            else
            {
                _caret.Color = MathcadSettings.Instance.ReadOnlyCaretColor;
            }
        }


        protected override void OnCaretColorChanged( System.Drawing.Color color )
        {
            _caret.Color = color;
        }


        protected override void UpdateCaretBlinking()
        {
            _caret.Blink = Blink;
        }

        public IList<double> CharacterWidths
        {
            get
            {
                return EditNode.CharacterWidths;
            }
        }


        #region IGeometry

        public Geometry Geometry
        {
            get
            {
                // A new rectangle of the text box on each access.
                return new RectangleGeometry( _idAlignmentBox );
            }
        }

        #endregion

        #endregion IVisualTextNodeEditor


        #region CaretPosition update

        private void OnCaretPositionChanged()
        {
            UpdateCaretPosition();
        }


        private void OnTextChanged( string id )
        {
            // The id argument is not used. If the caret is already 0 no property callback runs,
            // but UpdateMeasure moves the line anyway when the text is not empty.
            CaretPosition = 0;
            UpdateMeasure();
        }


        /// <summary>
        /// Sums the widths of the first index characters, so index 0 gives 0. An index past the end
        /// of the width list throws from the indexer.
        /// </summary>
        private double GlyphIndexToX( int index )
        {
            double x = 0;
            IList<double> charWidths = EditNode.CharacterWidths;

            for( int i = 0; i < index; i++ )
            {
                x += charWidths[ i ];
            }

            return x;
        }


        private void UpdateCaretPosition()
        {
            double x = GlyphIndexToX( CaretPosition );
            // BeginInit/EndInit applies the four coordinates as one update.
            _caret.Line.BeginInit();
            _caret.Line.X1 = x;
            _caret.Line.X2 = x;
            _caret.Line.Y1 = _idAlignmentBox.Top;
            _caret.Line.Y2 = _idAlignmentBox.Bottom;
            _caret.Line.EndInit();
        }

        private void UpdateMeasure()
        {
            var formattedText = EditNode.FormattedNodeText;

            // Empty text keeps the previous box and does not move the caret.
            if( formattedText.Text.Length > 0 )
            {
                _idAlignmentBox = new Rect( 0, 0,
                                            formattedText.WidthIncludingTrailingWhitespace,
                                            formattedText.Height );
                UpdateCaretPosition();
            }
        }

        #endregion CaretPosition update


        #region Layout

        /// <summary>
        /// Measures the caret first so the highlight takes the line's height, then pads the text
        /// box.
        /// </summary>
        protected override Size MeasureOverride( Size constraint )
        {
            UpdateCaretPosition();

            _caret.Line.Measure( constraint );
            _highlightBox.Height = _caret.Line.DesiredSize.Height;
            
            Rect boundingBox = new Rect(_idAlignmentBox.Size);
            // Inflate adds the amount on both sides. A 30x14 box with a caret 1 wide and no
            // highlight becomes 32x18.
            boundingBox.Inflate(Math.Max(_caret.Line.DesiredSize.Width, _highlightBox.Width), 2.0);

            return boundingBox.Size;
        }


        protected override Size ArrangeOverride( Size finalSize )
        {
            // The caret gets the whole area because its coordinates are already local; the
            // highlight goes at _highlightX.
            _caret.Line.Arrange( new Rect( finalSize ) );
            _highlightBox.Arrange( new Rect( new Point( _highlightX, 0 ), new Size( _highlightBox.Width, _highlightBox.Height ) ) );
            return base.ArrangeOverride( finalSize );
        }


        protected override void OnRender( DrawingContext drawingContext )
        {
            // A transparent fill is still hit-testable in WPF, so the whole text area takes mouse
            // input.
            drawingContext.DrawRectangle( Brushes.Transparent, null, new Rect( _idAlignmentBox.Size ) );
        }

        #endregion Layout


        #region Mouse handling

        protected void OnEditNodeMouseMove( object sender, MouseEventArgs e )
        {
            // Drags are reported only while EditNode holds mouse capture, in EditNode coordinates.
            if( Mouse.Captured == EditNode )
            {
                Point position = e.GetPosition( EditNode );
                FireLeftButtonDrag( position.X, position.Y );
                e.Handled = true;
            }
        }


        protected void OnEditNodeMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Only single clicks are reported, in this editor's coordinates; double clicks are
            // left unhandled.
            if( e.ClickCount == 1 )
            {
                Point position = e.GetPosition( this );
                FireLeftButtonDown( position.X, position.Y );
                e.Handled = true;
            }
        }


        protected void OnEditNodeMouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            e.Handled = true;
            // Releases any capture, which ends drag reporting.
            Mouse.Capture( null );
        }

        #endregion Mouse handling


        #region Highlight propery change callbacks

        private void OnHighlightColorChanged( Color color )
        {
            _highlightBrush = Valbeza.Wpf.WpfUtils.ChangeBrushColor( _highlightBrush, color );
        }


        private void OnHighlightOpacityChanged( double opacity )
        {
            // Changes the current brush in place, so the rectangle shows it at once if it paints
            // with that brush.
            _highlightBrush.Opacity = opacity;
        }

        #endregion Highlight propery change callbacks
    }
}
