/*
 * Lays out a gradient operator: a symbol taken from the "GRADIENT" descriptor beside two operands,
 * a variable list at index 0 shown at script font size and a function at index 1. Operands arrive
 * through the indexer, which stores them in NodeChildren and mirrors them into Children after the
 * symbol. MeasureStaticLayout measures everything and builds a GradientLayoutManager.
 * ArrangeStaticLayout, the baseline properties and hit testing all read that layout's rectangles.
 * Measuring must therefore come before arranging or hit testing; until then the baseline
 * properties return 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

using static Valbeza.DebugTools;

namespace Valbeza.Controls.Internal
{
    internal class VisualGradientOperatorNode : VisualMathNode
    {
        #region Constants

        /// <summary>
        /// The descriptor supplies the child count, the navigable part count used as the Children
        /// offset, and the operator symbol.
        /// </summary>
        private static readonly MathNodeDescriptor GradientDescriptor =
            DefaultDescriptorTable.Default["GRADIENT"];

        private const int VariableListOperandIndex = 0;
        private const int FunctionOperandIndex = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Stays null until the first MeasureStaticLayout and is replaced on every measure.
        /// </summary>
        private GradientLayoutManager _layout;

        #endregion

        internal VisualSymbolNode GradientSymbol { get; }

        internal VisualMathNode[] NodeChildren { get; }

        #region IVisualMathNode

        /// <summary>
        /// The symbol is the only navigable part, which matches the offset the indexer applies to
        /// Children.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts => new IVisualMathNode[] { GradientSymbol };

        public override IEnumerable<UIElement> CoreElements => new UIElement[] { GradientSymbol, (UIElement)this[0] };

        public override double TextBaselineY => _layout?.TextBaselineOffset ?? 0;

        /// <summary>
        /// Adds the variable list's own effective baseline to the top of its rectangle. For
        /// example, a rectangle top of 4 and a child baseline of 10 give 14.
        /// </summary>
        public override double EffectiveBaselineY
        {
            get
            {
                if (_layout != null)
                {
                    return (_layout.VariableListRect.Top +
                       NodeChildren[VariableListOperandIndex].EffectiveBaselineY);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Built the same way from the function operand's rectangle and its script baseline.
        /// </summary>
        public override double EffectiveScriptBaselineY
        {
            get
            {
                if (_layout != null)
                {
                    return (_layout.FunctionRect.Top +
                        NodeChildren[FunctionOperandIndex].EffectiveScriptBaselineY);
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        #region Constructors

        public VisualGradientOperatorNode()
        {
            // The array length comes from the descriptor; each entry stays null until the indexer
            // sets it.
            NodeChildren = new VisualMathNode[GradientDescriptor.ChildCount];

            // Uses '∇' when the descriptor has no operator symbol and the assertion fails.
            char symbol = AssertNotNull(GradientDescriptor.OperatorSymbol).Passed
                ? GradientDescriptor.OperatorSymbol.Value
                : '∇';
            GradientSymbol = new VisualSymbolNode(symbol);
            // The symbol is added first, so operands land in Children after it.
            Children.Add(GradientSymbol);
        }

        #endregion

        #region Public Methods

        public override void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
        {
            switch (childIndex)
            {
                // Only the variable list gets the scaled-down script font size; the function keeps
                // the inherited format.
                case (VariableListOperandIndex):
                    childMathFormat.FontSize =
                        FontManager.GetScaledFontSize(
                            MathFormat,
                            FontConstants.ScriptFontSizeRatio);
                    break;
            }
        }

        public override IVisualMathNode this[int index]
        {
            get => NodeChildren[index];
            set
            {
                VisualMathNode elem = value as VisualMathNode;
                NodeChildren[index] = elem;

                // If this is the variable list operand, make it show the operator only
                // when active, since it is always shown in a box when it is active.
                if (elem != null && index == VariableListOperandIndex)
                {
                    double shrunkFontSize =
                        FontManager.GetScaledFontSize(
                            MathFormat,
                            FontConstants.ScriptFontSizeRatio);

                    // A debug check that the variable list already has the script font size that
                    // ModifyChildMathFormat applies.
                    DevAssert(elem.MathFormat.FontSize.HasValue &&
                              elem.MathFormat.FontSize.Value.AreSame(shrunkFontSize));
                    if (elem is VisualPlaceholderNode placeholder)
                        placeholder.ShowOperatorOnlyWhenActive = true;
                }

                // Shifts operand slots past the navigable parts. With the single symbol part,
                // operand 0 maps to Children[1] and operand 1 to Children[2].
                int childIndexOffset =
                    GradientDescriptor.NavigablePartCount;

                if (index + childIndexOffset < Children.Count)
                {
                    Children[index + childIndexOffset] = elem;
                }
                else if (elem != null)
                {
                    // Appends when the slot does not exist yet, so operands must be set in index
                    // order for the Children positions to match.
                    Children.Add(elem);
                }
            }
        }

        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            GradientSymbol.Visibility = visibility;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Every operand and the symbol are measured against the available size before their sizes
        /// and baselines are handed to the layout manager.
        /// </summary>
        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Measure the child items.
            NodeChildren.Each(visualMathNode => visualMathNode.Measure(availableSize));
            GradientSymbol.Measure(availableSize);

            // Create items for the horizontal layout manager.
            LayoutItem[] horizontalItems =
            {
                new LayoutItem(NodeChildren[VariableListOperandIndex].DesiredSize,
                    NodeChildren[VariableListOperandIndex].TextBaselineY),
                new LayoutItem(NodeChildren[FunctionOperandIndex].DesiredSize,
                    NodeChildren[FunctionOperandIndex].TextBaselineY),
            };

            // Create items for the vertical gradient bar layout manager. Use the text
            // baseline from the length metric for the general symbol.
            LayoutItem[] verticalItems =
            {
                new LayoutItem(GradientSymbol.DesiredSize, GradientSymbol.TextBaselineY)
            };

            // The layout is kept for ArrangeStaticLayout, the baseline properties and
            // GetNodeAtPoint.
            _layout = new GradientLayoutManager(horizontalItems, verticalItems);
            _layout.Arrange();

            return _layout.DesiredSize;
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // Arrange child items.
            NodeChildren[VariableListOperandIndex].ArrangeMathNode(_layout.VariableListRect);
            NodeChildren[FunctionOperandIndex].ArrangeMathNode(_layout.FunctionRect);
            GradientSymbol.ArrangeMathNode(_layout.GradientSymbolRect);

            return DesiredSize;
        }

        #endregion

        #region HitTest Methods

        internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // The layout picks the child nearest the point, along with which side of it was hit.
            _layout.FindClosestChild(
                hitPoint,
                out LayoutChildType childType,
                out int childIndex,
                out Valbeza.Direction side);

            if (childType == LayoutChildType.ElementOperand)
            {
                // The point is converted into the operand's coordinates so the operand can run its
                // own hit test.
                var transformer = TransformToDescendant(NodeChildren[childIndex]);

                // Delegate to the child node to perform the hit test.
                return NodeChildren[childIndex].GetNodeAtPoint(transformer.Transform(hitPoint));
            }

            // A hit that is not on an operand resolves to this node. The Left side is kept, and
            // any other side becomes None.
            return new VisualMathNodeHitTestResult(
                this, side == Direction.Left ? Direction.Left : Direction.None, Direction.None,
                hitPoint);
        }

        #endregion HitTest Methods
    }
}
