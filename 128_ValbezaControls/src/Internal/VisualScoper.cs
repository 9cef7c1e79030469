/*
 * Draws the scoping or typeover highlight around a set of nodes in a math region, and a vertical
 * caret line at one side of that highlight. Highlight builds a RubberBandHighlighter on its first
 * call and refits the same highlighter on later calls, then asks for a new arrange pass.
 * ArrangeOverride reads the highlighter's per-line bounds and places the caret line on the left
 * edge of the first line or the right edge of the last line, as CaretSide chooses. ScoperMode
 * switches the highlighter's colour, opacity and corner bindings between the scope settings and
 * the typeover settings. The mode may be set before any highlighter exists, and CreateHighlighter
 * then applies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Valbeza;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal {

    internal class VisualScoper : VisualMathNodeEditor<VisualMathRegionNode>, IVisualScoper {

        #region data members

        /// <summary>
        /// Defaults to NONE, which leaves the caret line unarranged. AffectsArrange makes any
        /// change re-run ArrangeOverride, so the line moves to the new side without an explicit
        /// call.
        /// </summary>
        public static DependencyProperty CaretSideProperty =
            DependencyProperty.Register(
                name: "CaretSide",
                propertyType: typeof(Direction),
                ownerType: typeof(VisualScoper),
                typeMetadata: new FrameworkPropertyMetadata(Direction.NONE, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Defines whether we are typing over or scoping. Allows us to bind to the right highlight settings.
        /// </summary>
        public static DependencyProperty ScoperModeProperty =
            DependencyProperty.Register(
                name: "ScoperMode",
                propertyType: typeof(EquationEditModeEnum),
                ownerType: typeof(VisualScoper),
                typeMetadata: new FrameworkPropertyMetadata(
                    defaultValue: EquationEditModeEnum.SELECT,
                    flags: FrameworkPropertyMetadataOptions.AffectsRender,
                    propertyChangedCallback: OnScoperModePropertyChanged
                ));

        /// <summary>
        /// Raised with no arguments by both OnLostFocus overrides, and only when it has a
        /// subscriber.
        /// </summary>
        public event Delegate0 LostFocus;

        #endregion
        #region data members

        /// <summary>Caret displayed at the end of a scoping (combination of line and blinkingRectangle)</summary>
        private readonly Caret _caret = new Caret();

        /// <summary>Caret displayed at the end of a scoping (just the line)</summary>
        private readonly Line _caretLine;

        /// <summary>
        /// Stays null until the first Highlight call. Highlight, Remove, MeasureOverride,
        /// ArrangeOverride and OnScoperModeChanged all test it for null to tell that nothing has
        /// been scoped yet.
        /// </summary>
        private RubberBandHighlighter _highlighter;
        private readonly VisualMathRegionNode _region;

        #endregion
        #region construction

        public VisualScoper(VisualMathRegionNode mathRegion)
            : base(mathRegion, mathRegion.RootNode as FrameworkElement, mathRegion) {
            // Only the caret's line becomes a visual child of this element, while colour and
            // blinking are still set through _caret.
            _caretLine = _caret.Line;

            this._region = mathRegion;
            // The line is measured and arranged by this class's own MeasureOverride and
            // ArrangeOverride.
            AddVisualChild(_caretLine);
        }

        #endregion
        #region overridden methods

        protected override void OnLostFocus(object sender, RoutedEventArgs eventArgs) {
            if (LostFocus != null) {
                LostFocus();
            }
        }

        #endregion
        #region properties

        /// <summary>
        /// Placing this on the left or the right side of the scoping or typeover highlight.
        /// </summary>
        /// <remarks>If this is direction NONE, the caret is not arranged.</remarks>
        public Direction CaretSide {
            private get { return (Direction)GetValue(CaretSideProperty); }
            set { SetValue(CaretSideProperty, value); }
        }

        public EquationEditModeEnum EditMode {
            set { SetValue(ScoperModeProperty, value); }
        }

        #endregion
        #region methods

        /// <summary>
        /// When excludedNodes is null, no excluded elements and no extend directions reach the
        /// highlighter, even if directions are passed. The arrange request is needed because the
        /// caret position is taken from the highlighter's BoundsPerLine.
        /// </summary>
        public void Highlight(List<List<IVisualMathNode>> scopedNodes, IList<IVisualMathNode> excludedNodes,
            Direction[] primalChildTypeoverExtendDirections, bool singleBlockHighlight = false) {
            if (null == _highlighter) {
                CreateHighlighter(scopedNodes, excludedNodes, primalChildTypeoverExtendDirections, singleBlockHighlight);
            } else {
                UpdateHighlight(scopedNodes, excludedNodes, primalChildTypeoverExtendDirections, singleBlockHighlight);
            }
            InvalidateArrange();
        }

        /// <summary>
        /// With useLinearScopingHighlight false, each node is cast to UIElement, so a node that is
        /// not one throws InvalidCastException. With true, each node expands into its CoreElements,
        /// so a node with two core elements yields two elements. The sequence is lazy and runs each
        /// time it is enumerated.
        /// </summary>
        public static IEnumerable<UIElement> Convert(IEnumerable<IVisualMathNode> unconverted, bool useLinearScopingHighlight) {
            foreach (IVisualMathNode node in unconverted) {
                if (!useLinearScopingHighlight) {
                    yield return (UIElement)node;
                    continue;
                }

                foreach (var core in node.CoreElements) {
                    yield return core;
                }
            }
        }

        /// <summary>
        /// The highlighter is removed before the base removal.
        /// </summary>
        public override void Remove() {
            if (_highlighter != null) {
                _highlighter.Remove();
            }
            base.Remove();
        }

        /// <summary>
        /// The colour goes to the caret object, which colours the line it owns.
        /// </summary>
        protected override void OnCaretColorChanged(System.Drawing.Color color) {
            _caret.Color = color;
        }

        protected override void UpdateCaretBlinking() {
            _caret.Blink = Blink;
        }

        protected override void OnLostFocus(RoutedEventArgs e) {
            if (LostFocus != null) {
                LostFocus();
            }
        }

        private void CreateHighlighter(List<List<IVisualMathNode>> scopedNodes,
            IEnumerable<IVisualMathNode> excludedNodes,
            Direction[] primalChildTypeoverExtendDirections, bool singleBlockHighlight) {
            // The two branches differ only in the excluded elements. The excluded sequence is
            // handed over lazily here, while UpdateHighlight copies it into a List first.
            if (null == excludedNodes) {
                this._highlighter =
                    new RubberBandHighlighter(
                        commonContainer: _region.RootNode as UIElement,
                        elements: ConvertToCoreElements(scopedNodes, singleBlockHighlight),
                        excludedElements: null,
                        excludedElementsExtendDirections: null
                    );
            } else {
                this._highlighter =
                    new RubberBandHighlighter(
                        commonContainer: _region.RootNode as UIElement,
                        elements: ConvertToCoreElements(scopedNodes, singleBlockHighlight),
                        excludedElements: Convert(excludedNodes, false),
                        excludedElementsExtendDirections: primalChildTypeoverExtendDirections
                    );
            }
            // A new highlighter starts with the selection colours, then takes the typeover colours
            // if ScoperMode is already TYPEOVER.
            BindToScopeSettings();
            // The mode is read from the dependency property, because EditMode has no getter.
            if ((EquationEditModeEnum)GetValue(ScoperModeProperty) == EquationEditModeEnum.TYPEOVER) {
                BindToTypeover();
            }
        }

        private void UpdateHighlight(List<List<IVisualMathNode>> scopedNodes, IEnumerable<IVisualMathNode> excludedNodes,
            Direction[] primalChildTypeoverExtendDirections, bool singleBlockHighlight) {
            if (null == excludedNodes) {
                this._highlighter.FitAroundElements(
                    list: ConvertToCoreElements(scopedNodes, singleBlockHighlight),
                    excludedList: null, excludedElementsExtendDirections: null
                );
            } else {
                this._highlighter.FitAroundElements(
                    list: ConvertToCoreElements(scopedNodes, singleBlockHighlight),
                    excludedList: new List<UIElement>(Convert(excludedNodes, false)),
                    excludedElementsExtendDirections: primalChildTypeoverExtendDirections
                );
            }
        }

        private void BindToScopeSettings() {
            // Colour and opacity follow the named settings of MathcadSettings.Instance, and
            // selection gets rounded corners.
            WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, RubberBandHighlighter.ColorProperty, "ScopeColor");
            WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, OpacityProperty, "ScopeOpacity");
            this._highlighter.CornerStyle = HighlightCornerStyle.Rounded;
        }

        /// <summary>
        /// Typeover gets its own colour setting and squared corners.
        /// </summary>
        private void BindToTypeover() {
            WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, RubberBandHighlighter.ColorProperty, "TypeoverColor");
            // Uses a special Opacity value for typeover highlight
            WpfUtils.BindToSetting(MathcadSettings.Instance, _highlighter, OpacityProperty, "CaretHighlightOpacity");
            this._highlighter.CornerStyle = HighlightCornerStyle.Squared;
        }

        /// <summary>
        /// A read-write region gets the normal caret colour, and a read-only region gets the
        /// read-only caret colour.
        /// </summary>
        public void SetCaret(bool isReadWrite) {
            if (isReadWrite) {
                _caret.Color = MathcadSettings.Instance.CaretColor;
            } else {
                _caret.Color = MathcadSettings.Instance.ReadOnlyCaretColor;
            }
        }

        #endregion
        #region Layout sequence

        /// <summary>
        /// The caret line and the highlighter are measured with the same constraint before the base
        /// measure runs.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            if (null != this._caretLine) {
                this._caretLine.Measure(constraint);
            }
            if (null != this._highlighter) {
                this._highlighter.Measure(constraint);
            }
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            // There are three early exits: no highlighter, no line bounds, or no caret side. In
            // each case finalSize is returned and the caret line is not arranged.
            if (this._highlighter == null || this._highlighter.BoundsPerLine == null || this.CaretSide == Direction.NONE) {
                return finalSize;
            }

            // Position the Line to span vertically over the extremum side (LHS or RHS) of the HighlightRectGroup.
            Rect rect = (CaretSide == Direction.LEFT) ? this._highlighter.BoundsPerLine.First()
                : this._highlighter.BoundsPerLine.Last();

            // The line is moved only when all four edges pass IsValid; otherwise it keeps its
            // previous coordinates but is still arranged below. For example, with LEFT and a first
            // rect at Left 10, Top 2, Bottom 20, the line runs from (10,2) to (10,20).
            if (rect.Left.IsValid() && rect.Right.IsValid() && rect.Top.IsValid() && rect.Bottom.IsValid()) {
                // BeginInit and EndInit group the four coordinate changes into one update.
                this._caretLine.BeginInit();
                this._caretLine.X1 = (CaretSide == Direction.LEFT) ? rect.Left : rect.Right;
                this._caretLine.X2 = this._caretLine.X1;
                this._caretLine.Y1 = rect.Top;
                this._caretLine.Y2 = rect.Bottom;
                this._caretLine.EndInit();
            }

            // Added 1 to the width in order to take into account the half of the stroke
            Size captionArea = finalSize;
            // For example, a final width of 100 becomes 101 for both the caret line and the base
            // arrange.
            captionArea.Width += 1;
            this._caretLine.Arrange(new Rect(new Point(0, 0), captionArea));

            return base.ArrangeOverride(captionArea);
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The static callback casts the sender and passes on the new mode.
        /// </summary>
        public static void OnScoperModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            ((VisualScoper)sender).OnScoperModeChanged((EquationEditModeEnum)args.NewValue);
        }

        private void OnScoperModeChanged(EquationEditModeEnum newMode) {
            // The early return is needed because bindings need a highlighter to attach to.
            if (null == _highlighter) {
                return; // Applied when the highlighter is created
            }
            switch (newMode) {
                case EquationEditModeEnum.SELECT:
                    BindToScopeSettings();
                    break;
                case EquationEditModeEnum.TYPEOVER:
                    BindToTypeover();
                    break;
                default:
                    // Modes other than SELECT and TYPEOVER keep whatever bindings are in place.
                    break; // Do nothing in other modes
            }
        }

        #endregion

     }

}
