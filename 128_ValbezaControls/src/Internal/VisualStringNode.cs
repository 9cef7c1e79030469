using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal {
    /// <summary>
    /// A node to represent a mathcad string (used in units selection for trip prediction).
    /// </summary>
    /// <remarks>We read back a string instead of a literal. They are equivalent.
    /// </remarks>
    internal class VisualStringNode : VisualTextNodeForEditor, IGeometryProvider, IHighlightRectProvider {
        #region constants

        /// <summary>
        /// The quotes are part of the displayed and measured text, so CharacterWidths holds
        /// Text.Length + 2 entries.
        /// </summary>
        const char _leftQuote = '“';
        const char _rightQuote = '”';

        #endregion
        #region data members

        /// <summary>
        /// A change rebuilds the formatted text and raises TextChanged through the callback.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                name: "Text",
                propertyType: typeof(string),
                ownerType: typeof(VisualStringNode),
                typeMetadata: new FrameworkPropertyMetadata(
                    defaultValue: string.Empty,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    propertyChangedCallback: new PropertyChangedCallback(TextPropertyChanged)
                ));

        /// <summary>Y offset of baseline from node's top edge.</summary>
        private double _baseline;
        private double _exponentBaseline;

        protected FormattedText _formattedText;
        private IList<double> _characterWidths;

        #endregion
        #region construction

        public override INodeInfo NodeInfo {
            get {
                return base.NodeInfo;
            }
            set {
                // Any info that is not a ValueNodeInfo leaves the text empty, so only the two
                // quotes are shown.
                base.NodeInfo = value;
                ValueNodeInfo valueNodeInfo = value as ValueNodeInfo;
                if (valueNodeInfo == null) {
                    this.Text = "";
                } else {
                    this.Text = valueNodeInfo.Value.ToString();
                }
            }
        }

        #endregion
        #region properties

        public override FormattedText FormattedNodeText {
            get {
                // The formatted text is built on first use; after that, UpdateText keeps it
                // current.
                if (_formattedText == null) {
                    UpdateText();
                }
                return _formattedText;
            }
        }

        public override string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public override double TextBaselineY {
            get { return _baseline; }
        }

        public override double EffectiveBaselineY {
            get { return _baseline; }
        }

        public override double EffectiveScriptBaselineY {
            get { return _exponentBaseline; }
        }

        /// <summary>
        /// computed Geometry for the node to draw onscreen
        /// </summary>
        /// <remarks>
        /// path geometry builds every time it is called. So we don't want to call it very much!
        /// The node's DC is responsible for positioning this.
        /// </remarks>
        public Geometry Geometry {
            get {
                Point location = new Point(0, 0);
                return FormattedNodeText.BuildGeometry(location);
            }
        }

        /// <summary>
        /// The alignment box grows by 1 on every side, so 40×14 at the origin becomes 42×16 at (-1,
        /// -1).
        /// </summary>
        public Rect HighlightRect() {
            Rect rect = ComputeAlignmentBox();
            rect.Inflate(1, 1);
            return rect;
        }

        /// <summary>
        /// Bounds for highlighting or hit testing
        /// </summary>
        public override Rect ScreenInkBounds {
            get {
                // Reads _formattedText directly, so the text must already have been built. Top is
                // Height + OverhangAfter − Extent, and the width excludes both overhangs.
                // PointToScreen throws while the node has no presentation source.
                Rect highlightRect = new Rect(_formattedText.OverhangLeading,
                    _formattedText.Height + _formattedText.OverhangAfter - _formattedText.Extent,
                     _formattedText.WidthIncludingTrailingWhitespace - _formattedText.OverhangLeading - _formattedText.OverhangTrailing,
                     _formattedText.Extent);
                return new Rect(PointToScreen(highlightRect.TopLeft), PointToScreen(highlightRect.BottomRight));
            }
        }

        /// <summary>
        /// Width of each displayed character, in device coordinates.
        /// </summary>
        public override IList<double> CharacterWidths {
            get {
                // Rebuilds the formatted text and returns a new list on every read.
                UpdateText();   // Ensures validity of _characterWidths
                return _characterWidths;
            }
        }

        public override IList<double> ScreenCharacterWidths {
            get {
                // Each width becomes the screen distance between (w, 0) and the origin, so a 1.5×
                // scale turns 10 into 15. The list is overwritten in place, which is harmless
                // because every read gets a new list.
                IList<double> screenWidths = CharacterWidths;

                Point screenLoc = PointToScreen(new Point(0, 0));
                for (int i = 0; i < screenWidths.Count; i++) {
                    Point deviceWidth = new Point(screenWidths[i], 0);
                    screenWidths[i] = (PointToScreen(deviceWidth) - screenLoc).X;
                }
                return screenWidths;
            }
        }

        #endregion
        #region methods

        protected static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((VisualStringNode)d).FireTextChanged(e);
        }

        public override event Delegate1<string> TextChanged;

        /// <summary>
        /// Recomputes the formatted text and fires TextChanged.
        /// </summary>
        protected void FireTextChanged(DependencyPropertyChangedEventArgs e) {
            // Rebuilt before raising the event, so handlers already see the new layout data.
            UpdateText();
            if (TextChanged != null) {
                TextChanged((string)e.NewValue);
            }
        }

        #endregion
        #region overrides

        protected override Size MeasureStaticLayout(Size availableSize) {
            // The alignment point sits at half the baseline, e.g. 6 for a baseline of 12. Reading
            // FormattedNodeText first ensures _formattedText exists on the next line.
            _alignmentPoint = new Point(0.0, FormattedNodeText.Baseline / 2.0);
            return new Size(_formattedText.WidthIncludingTrailingWhitespace, _formattedText.Height);
        }

        protected override void OnRender(DrawingContext dc) {
            base.OnRender(dc);
            dc.DrawText(_formattedText, new Point(0, 0));
        }

        #endregion
        #region private methods

        private void UpdateText() {
            string toDisplay = _leftQuote + Text + _rightQuote;
            // The culture follows the UI culture; flow is always left to right.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            FlowDirection direction = FlowDirection.LeftToRight;
            Typeface typeface = Font.FontTypeface;
            double emSize = Font.FontSize;
            Brush foreground = Font.Foreground;
            _formattedText = new FormattedText(textToFormat: toDisplay, culture: culture,
                flowDirection: direction, typeface: typeface, emSize: emSize,
                foreground: foreground);

            _baseline = _formattedText.Baseline;
            // The script baseline is the text baseline raised by the ink height of Font.n_Run,
            // e.g. 12 − 5 = 7.
            _exponentBaseline = _baseline - ExtendedFont.SafeComputeInkBoundingBox(Font.n_Run).Height;
            // Each character is measured on its own, so kerning between neighbours is lost and the
            // sum can differ from the whole string's width. Substring(i, 1) splits surrogate pairs
            // into separate entries.
            _characterWidths = new List<double>(toDisplay.Length);
            for (int i = 0; i < toDisplay.Length; i++) {
                _characterWidths.Add(new FormattedText(textToFormat: toDisplay.Substring(i, 1),
                    culture: culture, flowDirection: direction, typeface: typeface,
                    emSize: emSize, foreground: foreground).WidthIncludingTrailingWhitespace);
            }
        }

        /// <summary>
        /// return type should be Rect (i.e., not null)
        /// </summary>
        private Rect ComputeAlignmentBox() {
            return new Rect(0, 0, _formattedText.WidthIncludingTrailingWhitespace, _formattedText.Height);
        }

        #endregion

        internal override HitTestResult GetNodeAtPoint(Point hitPoint) {
            // A click over a VisualStringNode should be sent to the parent node.
            // Returning a result of Direction.NONE will isolate the click of the VisualStringNode,
            // propagating the hit test result to the parent.
            return new VisualMathNodeHitTestResult(this, Direction.NONE, Direction.NONE, hitPoint);
        }
    }

}
