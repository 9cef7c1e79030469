using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

using Valbeza.Controls.Core;
using Valbeza.Wpf;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor.View;
using Visibility = System.Windows.Visibility;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// This is the editor for the VisualNthRootNode.
    /// Its visuals are the overbar and the root symbol.
    /// It also has adorners which highlight its NthRootValue (radacand).
    /// </summary>
    internal class VisualNthRootNodeEditor : VisualMathNodeEditor<VisualNthRootOperatorNode>, IVisualBinaryOperatorNodeEditor
    {
        /// <summary>
        /// Indicates whether the operator is selected or not.
        /// Selecting the operator makes the overbar and root symbol
        /// look like they are not part of the actual equation by using different colors and opacities
        /// for these objects.
        /// </summary>
        public static readonly DependencyProperty OperatorSelectedProperty =
            DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualNthRootNodeEditor),
            new FrameworkPropertyMetadata(false, OnOperatorSelectedPropertyChanged) { AffectsRender = true });

        /// <summary>
        /// The highlight opacity to use when the operator is selected.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty =
            DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualNthRootNodeEditor),
            new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) { AffectsRender = true });

        /// <summary>
        /// Virtual copy of the root symbol. This copy is used as the visual when the operand is selected.
        /// This way the real symbol does not have to worry about being an either selected (on top) or unselected (in the loci).
        /// (even if it remains in the loci, we want to see the caret, which needs the main equation's graphics to display)
        /// </summary>
        private readonly VisualScaledSymbolNode _rootSymbol;

        /// <summary>
        /// This is the overbar Fence. This copy is used as the visual if the operator is selected.
        /// </summary>
        private readonly Fence _overbar;

        /// <summary>
        /// Called when the OperatorSelected property changes.
        /// </summary>
        private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualNthRootNodeEditor)d).OnOperatorSelectedChanged();
        }

        /// <summary>
        /// Called when the CaretOpacity property changes.
        /// </summary>
        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualNthRootNodeEditor)d).OnCaretOpacityChanged((double)e.NewValue);
        }

        /// <summary>
        /// Updates the operator symbols when they need to be selected or deselected.
        /// </summary>
        private void OnOperatorSelectedChanged()
        {
            UpdateOperatorSymbols();
        }

        /// <summary>
        /// Updates the symbols when we change the caret color.
        /// </summary>
        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            UpdateOperatorSymbols();
        }

        /// <summary>
        /// Updates the symbols when we change the opacity on the caret.
        /// </summary>
        private void OnCaretOpacityChanged(double d)
        {
            UpdateOperatorSymbols();
        }

        /// <summary>
        /// This editor has several highlighters.
        /// One is for its second child (the radacand)
        /// </summary>
        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();

        /// <summary>
        /// Initializes a new instance of the VisualNthRootNodeEditor class.
        /// </summary>
        /// <param name="editNode">This is expected to be a VisualNthRootOperatorNode.</param>
        /// <param name="region">The region that contains this node.</param>
        public VisualNthRootNodeEditor(VisualNthRootOperatorNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {            
            // Clones are drawn on this editor so the node's own symbols can be hidden and replaced
            // without changing them.
            _rootSymbol = editNode.RootSymbol.Clone();
            AddVisualChild(_rootSymbol);

            _overbar = editNode.Overbar.Clone() as Fence;
            AddVisualChild(_overbar);



            // Binding triggers CaretOpacity changes, so this must run after the clones exist,
            // because the change handler uses them.
            BindToSettings();
        }

        /// <summary>
        /// The "On"/"Off" state of overbar and root symbol being visible.
        /// </summary>
        private bool OperatorSelected
        {
            get { return (bool) GetValue(OperatorSelectedProperty); }
            set { SetValue(OperatorSelectedProperty, value); }
        }


        /// <summary>
        /// This function gets called when the user collapses or uncollapses the operator.
        /// </summary>
        public void SelectOperator(bool selected)
        {
            OperatorSelected = selected;
        }

        /// <summary>
        /// Called when this editor gets the focus.
        /// </summary>
        public override void GetFocus()
        {
            base.GetFocus();

            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        /// <summary>
        /// Called just before this object has been removed from the tree.
        /// </summary>
        public override void Remove()
        {
            // Makes the node's own symbols visible again before this editor and its clones are
            // removed, so they are not left hidden.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);

            RemoveHighlighters();

            base.Remove();
        }

        /// <summary>
        /// Initializes the Nth Root Visual and root symbol (copies to be put over the loci items).
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // The editor takes the size of the adorned node so the clones can sit at the node's
            // own coordinates.
            Size ret = AdornedElement.DesiredSize;

            var nthRootNode = AdornedElement as VisualNthRootOperatorNode;
            if (nthRootNode == null) return ret;

            // The clones are fixed to the original symbols' rendered size so they cover them
            // exactly.
            _rootSymbol.Width = nthRootNode.RootSymbol.RenderSize.Width;
            _rootSymbol.Height = nthRootNode.RootSymbol.RenderSize.Height;
            _rootSymbol.Measure(WpfUtils.SizeInfinity);

            _overbar.Width = nthRootNode.Overbar.RenderSize.Width;
            _overbar.Height = nthRootNode.Overbar.RenderSize.Height;
            _overbar.Measure(WpfUtils.SizeInfinity);

            return ret;
        }

        /// <summary>
        /// Arranges the Nth Root Visual and root symbol (copies to be put over the loci items).
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var nthRootNode = AdornedElement as VisualNthRootOperatorNode;
            if (nthRootNode == null)
            {
                return finalSize;
            }

            // Uses the node's own top-left positions, which line the clones up over the originals.
            _rootSymbol.Arrange(new Rect(nthRootNode.RootSymbolTopLeft, _rootSymbol.DesiredSize));
            _overbar.Arrange(new Rect(nthRootNode.OverbarTopLeft, _overbar.DesiredSize));

            return finalSize;
        }

        /// <summary>
        /// We use these copied visuals when we are selected, and not when we are placed in the loci.
        /// When we are selected we are on top of the widgets.
        /// </summary>
        private void UpdateOperatorSymbols()
        {
            if (OperatorSelected)
            {
                SetVisibilityOfEditorSymbols(Visibility.Visible);

                // While selected, both symbols use the caret color at full opacity, so they stand
                // out from the rest of the equation.
                Color fontColor = WpfUtils.GdiToWpf(GetCaretColor());
                _rootSymbol.MathFormat.FontColor = fontColor;
                _rootSymbol.Opacity = 1;

                _overbar.MathFormat.FontColor = fontColor;
                _overbar.Opacity = 1;

                // Highlighters are created only when the list is empty, so repeated updates while
                // selected do not add duplicates.
                if (_operandHighlighters.Count == 0)
                {
                    foreach (VisualMathNode mathNode in ((VisualNthRootOperatorNode)AdornedElement).NodeChildren)
                    {
                        _operandHighlighters.Add(
                            CreateNodeHighlighter(mathNode, HighlightCornerStyle.Rounded, mathNode));
                    }
                }
            }
            else
            {
                // Hides the clones and shows the node's own symbols again, and drops the
                // highlighters.
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
                RemoveHighlighters();
            }

            // Runs in both branches so blinking starts or stops together with the selection.
            UpdateCaretBlinking();
        }

        /// <summary>
        /// Binds to the MathCadSettings and our properties.
        /// </summary>
        private void BindToSettings()
        {
            base.BindToSettings();
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
        }

        /// <summary>
        /// Removes all highlighters of this object.
        /// </summary>
        private void RemoveHighlighters()
        {
            foreach (var highlighter in _operandHighlighters)
            {
                highlighter.Remove();
            }
            _operandHighlighters.Clear();
        }


        /// <summary>
        /// This object has several items that can be be blinking (the loci are not blinking).
        /// </summary>
        protected override void UpdateCaretBlinking()
        {
            // A period of zero is passed when Blink is off.
            int blinkPeriod = 0;
            if (Blink)
            {
                blinkPeriod = GetCaretBlinkPeriod();
            }

            WpfUtils.Blink(new UIElement[] { _rootSymbol, _overbar }, blinkPeriod);
        }

        /// <summary>
        /// Sets the visibility of the root symbol and overbar copies.
        /// The original visuals are hidden while the copies are visible.
        /// </summary>
        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            // The node's own symbols always get the opposite visibility of the clones, so only one
            // set is shown.
            EditNode.SetVisibilityOfOperatorSymbol(visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);

            _rootSymbol.Visibility = visibility;
            _overbar.Visibility = visibility;
        }

        /// <summary>
        /// Sets the highlights to be on particular nodes.
        /// </summary>
        public void SetNodeHighlights(params IVisualMathNode[] nodes)
        {
            //remove all highlighters
            RemoveHighlighters();

            //create new highlighters for the specified items
            foreach (var visualMathNode in nodes)
            {
                _operandHighlighters.Add(
                    CreateNodeHighlighter((VisualMathNode) visualMathNode, HighlightCornerStyle.Rounded, (VisualMathNode) visualMathNode));
            }
        }

        public void AddNodesHighlight(params IVisualMathNode[] nodes)
        {
            AddNodesHighlight(false, nodes);
        }

        public void AddNodesHighlight(bool onlyCorElem, params IVisualMathNode[] nodes)
        {
            var realNodes = new VisualMathNode[nodes.Length];

            for (var index = 0; index < nodes.Length; index++)
            {
                realNodes[index] = (VisualMathNode) nodes[index];
            }
            // All given nodes share one highlighter rooted at the region's root node.
            _operandHighlighters.Add(CreateNodeHighlighter(onlyCorElem, Region.RootNode as VisualMathNode, HighlightCornerStyle.Rounded, realNodes));
        }

        /// <summary>
        /// Removes the highlighters.
        /// </summary>
        public void RemoveNodeHighlights()
        {
            RemoveHighlighters();
        }

        public void ShowOperatorHighlight(bool show)
        {
            // Hides the node's own symbols when show is true; the clones' visibility is not
            // changed here.
            EditNode.RootSymbol.Visibility = show ? Visibility.Hidden : Visibility.Visible;
            EditNode.Overbar.Visibility = show ? Visibility.Hidden : Visibility.Visible;
            InvalidateVisual();
        }

        public IEnumerable<UIElement> Convert(IEnumerable<IVisualMathNode> unconverted)
        {
            foreach (var visualMathNode in unconverted)
            {
                // Expands each node into its core elements, so a highlight covers only those
                // elements rather than the whole node.
                foreach (var element in visualMathNode.CoreElements)
                {
                    yield return element;
                }
            }
        }

        protected RubberBandHighlighter CreateNodeHighlighter(bool onlyCoreElem, UIElement root, HighlightCornerStyle style,
                                                      params VisualMathNode[] node)
        {
            RubberBandHighlighter ret;
            if (onlyCoreElem)
            {
                // Falls back to the region as root when root is null.
                ret = new RubberBandHighlighter(root?? Region, Convert(node));
            }
            else
            {
                ret = new RubberBandHighlighter(root ?? Region, node);
            }
            ret.CornerStyle = style;
            BindHighlighterProperties(ret);
            return ret;
        }
    }
}
