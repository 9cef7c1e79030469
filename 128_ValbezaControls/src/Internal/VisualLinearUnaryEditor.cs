using System.Windows;
using System.Windows.Media;

using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    ///     The unary editor is used whenever an editor is displayed around a unary partial node, which is
    ///     a node containing an operator in some way.  A VisualLinearUnaryNode can be displayed inside or
    ///     outside of an editor so thus this editor is appropriate only in the later case.
    /// </summary>
    internal class VisualLinearUnaryEditor : VisualMathNodeEditor<VisualUnaryOperatorNodeForEditor>, IVisualUnaryEditor, IVisualMathNodeEditor
    {
        /// <summary>
        /// Registered in the static constructor so the callback and the AffectsRender flag are in
        /// place before any instance exists.
        /// </summary>
        private static readonly DependencyProperty OperatorSelectedProperty;

        private Brush _caretBrush;

        private Geometry _operatorGeometry;

        private readonly RubberBandHighlighter _operandHighlighter;

        // Static constructor sets up the dependency properties for the class...
        static VisualLinearUnaryEditor()
        {
            var fpm = new FrameworkPropertyMetadata();
            // A change remeasures, which recopies the operator geometry, and rerenders so the
            // caret shape follows the selection.
            fpm.AffectsMeasure = true;
            fpm.AffectsRender = true;
            fpm.PropertyChangedCallback += OnOperatorSelectedChanged;
            fpm.DefaultValue = false;
            OperatorSelectedProperty = DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualLinearUnaryEditor), fpm);
        }

        private static void OnOperatorSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VisualLinearUnaryEditor).OnOperatorSelectedChanged((bool)e.NewValue);
        }

        /// <summary>
        /// The operator element goes to the base editor as its target, while the operand highlight
        /// is built against the region's root node.
        /// </summary>
        public VisualLinearUnaryEditor(VisualUnaryOperatorNodeForEditor editNode, VisualMathRegionNode region)
            : base(editNode, editNode.OperatorElement, region)
        {
            // Bind the visuals to the settings
            BindToSettings();

            var highlightTarget = region.RootNode as UIElement;
            _operandHighlighter = CreateNodeHighlighter(highlightTarget, HighlightCornerStyle.Rounded, new IVisualMathNode[] { editNode.Child });

            // Start it off with hidden
            _operandHighlighter.Visibility = Visibility.Hidden;
        }

        private void OnOperatorSelectedChanged(bool selected)
        {
            // Hides the real operator while selected, because OnRender paints its geometry in the
            // caret brush in the same place; the operand highlight shows instead.
            EditNode.OperatorElement.Visibility = selected ? Visibility.Hidden : Visibility.Visible;
            _operandHighlighter.Visibility = selected ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        ///     This method register that the editor is currently on the operator or is not
        ///     on the operator.
        /// </summary>
        public void SelectOperator(bool selected)
        {
            SetValue(OperatorSelectedProperty, selected);
        }

        /// <summary>
        ///     Remove the editor visuals from the tree.
        /// </summary>
        public override void Remove()
        {
            if (_operandHighlighter != null)
            {
                _operandHighlighter.Remove();
            }

            base.Remove();
            // Done after base removal so an operator hidden by selection comes back when the
            // editor goes away.
            EditNode.OperatorElement.Visibility = Visibility.Visible;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // If there is geometry on the operator, we will use this for the Caret, otherwise
            // we will draw a default caret underline.
            var geomProvider = EditNode.OperatorElement as IGeometryProvider;
            if (geomProvider != null)
            {
                // A copy is kept so that the rendered caret does not share the operator's own
                // geometry.
                _operatorGeometry = geomProvider.Geometry.Clone();
            }

            // Takes the edited node's size so the overlay covers exactly the operator node.
            return EditNode.DesiredSize;
        }

        /// <summary>
        ///     This is the main rendering method for the edit visuals.  It
        ///     renders the operator geometry as the caret while the operator is selected.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // If we are on the operator, draw the operator geometry with the caret brush.
            if (GetValue(OperatorSelectedProperty) is bool operatorSelected && operatorSelected)
            {
                // If the operator gives no geometry, _operatorGeometry keeps its earlier value,
                // which may be null.
                drawingContext.DrawGeometry(_caretBrush, null, _operatorGeometry);
            }

            base.OnRender(drawingContext);
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            _caretBrush = WpfUtils.CreateSolidWpfBrush (color);
        }

        public void SetCaretType(bool isReadWrite)
        {
            // Bind to the read-only caret color if we change to a ReadOnly caret...
            if (!isReadWrite)
            {
                // Binds the caret colour to the read-only setting before the base call, so the
                // base works with the read-only colour already in force.
                WpfUtils.BindToSetting(
                    MathcadSettings.Instance,
                    this,
                    CaretColorProperty,
                    "ReadOnlyCaretColor");
            }

            // now call the base class.
            base.SetCaretType(isReadWrite);
        }

        protected override void UpdateCaretBlinking()
        {
            // A period of zero is passed when Blink is off, so the caret stays steady.
            var blinkPeriod = 0;

            if (Blink)
            {
                blinkPeriod = GetCaretBlinkPeriod();
            }

            WpfUtils.Blink(this, blinkPeriod);
        }
    }
}
