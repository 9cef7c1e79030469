/*
 * Lays out ordinary and partial derivatives, which differ only in the descriptor they look up. The
 * base class keeps its operands in fixed slots: the variable at 0, the order at 1 and the
 * expression at 2. A VisualDerivativeSymbolNode is added to Children first. The indexer stores
 * each operand, mirrors it into Children after the leading parts, and copies the order operand
 * into the symbol. MeasureStaticLayout measures the operands, gives the symbol its offset and base
 * size, and builds a DerivativeLayoutManager. Arrange, hit testing and OperatorSymbolTopLeft read
 * that layout, so a measure pass must come first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Class for maintaining derivative node state for use in the equation editing control.
    /// </summary>
    internal class VisualPartialDerivativeOperatorNode : VisualDerivativeOperatorNodeBase
    {
        public VisualPartialDerivativeOperatorNode() :
            base(DefaultDescriptorTable.Default["PARTIAL_DERIVATIVE"])
        {
        }
    }

    internal class VisualDerivativeOperatorNode : VisualDerivativeOperatorNodeBase
    {
        public VisualDerivativeOperatorNode() :
            base(DefaultDescriptorTable.Default["DERIVATIVE"])
        {
        }
    }

    internal class VisualDerivativeOperatorNodeBase : VisualUnaryOperatorNodeForEditor,
        IVisualUnaryOperatorNode
    {
        /// <summary>
        /// Provides the operator symbol, the child count that sizes the operand array, and the
        /// count of leading parts in Children.
        /// </summary>
        protected readonly MathNodeDescriptor _derivativeDescriptor;
        private readonly VisualMathNode[] _nodeChildren;
        private readonly VisualDerivativeSymbolNode _derivativeSymbol;
        private DerivativeLayoutManager _layout;

        /// <summary>
        /// Fixed operand slots. The unary Child property maps to the expression slot.
        /// </summary>
        private const int _variableOperandIndex = 0;
        private const int _orderOperandIndex = 1;
        private const int _expressionOperandIndex = 2;

        protected VisualDerivativeOperatorNodeBase(MathNodeDescriptor descriptor)
        {
            _derivativeDescriptor = descriptor;
            // The symbol is added before any operand, so it stays at the front of Children.
            _derivativeSymbol = new VisualDerivativeSymbolNode(_derivativeDescriptor.OperatorSymbol);
            _nodeChildren = new VisualMathNode[_derivativeDescriptor.ChildCount];
            Children.Add(_derivativeSymbol);
        }

        public override void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
        {
            // Only the order operand gets a smaller, script-sized font, scaled from this node's
            // font by ScriptFontSizeRatio. The other slots keep the format they were given.
            if (childIndex == _orderOperandIndex)
            {
                childMathFormat.FontSize = FontManager.GetScaledFontSize(
                    MathFormat, FontConstants.ScriptFontSizeRatio);
            }
        }

        public override IVisualMathNode this[int index]
        {
            get
            {
                return _nodeChildren[index];
            }

            set
            {
                // Indices above the expression slot are rejected before anything is stored.
                if (index > _expressionOperandIndex)
                {
                    throw new InvalidOperationException(
                        $"Index cannot be greater than {_derivativeDescriptor.ChildCount} when adding childnodes to a derivative operator.");
                }

                var node = value as VisualMathNode;
                _nodeChildren[index] = node;
                if (node is not null && index == _orderOperandIndex)
                {
                    // In development builds, checks that the order operand already uses the script
                    // font size that ModifyChildMathFormat gives it.
                    DebugTools.DevAssert(node.MathFormat.FontSize == FontManager.GetScaledFontSize(
                        MathFormat, FontConstants.ScriptFontSizeRatio), null);
                }

                // Children starts with NavigablePartCount leading parts, so operand i sits at
                // Children[i + NavigablePartCount]. For example, with a count of 1, the order
                // operand goes to Children[2].
                int derivativeSymbolIndex = _derivativeDescriptor.NavigablePartCount;
                // An existing entry is replaced in place; otherwise the node is appended. Setting
                // the slots in ascending order keeps each operand at its offset.
                if (Children.Count > (index + derivativeSymbolIndex))
                {
                    Children[index + derivativeSymbolIndex] = node;
                }
                else
                {
                    Children.Add(node);
                }

                // Handle the case when orderOperand changes for an existing
                // symbol
                if (index == _orderOperandIndex)
                {
                    // When the order operand changes, the symbol's own copy is refreshed and the
                    // placeholder visibility rule is applied again.
                    this.CopyOrderOperandToOrderSymbol();
                    this.UpdateOrderOperandInactiveVisibility();
                }
            }
        }

        private void CopyOrderOperandToOrderSymbol()
        {
            // Only a VisualMathNode is copied. An empty order slot leaves the symbol unchanged.
            if (this[_orderOperandIndex] is VisualMathNode orderOperand)
            {
                _derivativeSymbol.CopyToOrderSymbol(orderOperand);
            }
        }

        private void UpdateOrderOperandInactiveVisibility()
        {
            // Only a placeholder in the order slot is affected: both it and the symbol's copy are
            // set to show their operator only when active. A real operand leaves these flags as
            // they are.
            if (this[_orderOperandIndex] is VisualPlaceholderNode orderPlaceholder)
            {
                orderPlaceholder.ShowOperatorOnlyWhenActive = true;
                _derivativeSymbol.SetOrderSymbolShowOperatorOnlyWhenActive(true);
            }
        }

        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                // Yields the symbol, the variable and the order operand, but not the expression.
                // An unset slot is yielded as null.
                yield return _derivativeSymbol;
                yield return (UIElement)this[_variableOperandIndex];
                yield return (UIElement)this[_orderOperandIndex];
            }
        }

        public VisualMathNode[] NodeChildren
        {
            get { return _nodeChildren; }
        }

        public VisualDerivativeSymbolNode OperatorSymbol
        {
            get { return _derivativeSymbol; }
        }

        public Point OperatorSymbolTopLeft
        {
            // Reads the layout, so it is only valid after the node has been measured.
            get { return _layout.OperatorSymbolRect.TopLeft; }
        }

        // This is the Y-coordinate of the "main" text baseline of an expression,
        // as expressed in local (non-transformed) coordinates.
        public override double TextBaselineY
        {
            get { return _layout == null ? 0.0 : _layout.TextBaselineOffset; }
        }

        public override double EffectiveBaselineY
        {
            get
            {
                // The lower of the two baselines wins. For example, a symbol at 10 and an
                // expression at 14 give 14.
                return Math.Max(_derivativeSymbol.EffectiveBaselineY,
                    _nodeChildren[_expressionOperandIndex].EffectiveBaselineY);
            }
        }

        // This is the actual baseline that is used when computing the baseline of the parent node.
        // For most nodes, this is the same as the TextBaselineY; complex nodes such as matrices
        // may override this property to change the baseline of a node.
        public override double EffectiveScriptBaselineY
        {
            get
            {
                // Takes the smaller script baseline of the symbol and the expression. For example,
                // 4 and 6 give 4.
                return Math.Min(_derivativeSymbol.EffectiveScriptBaselineY,
                    _nodeChildren[_expressionOperandIndex].EffectiveScriptBaselineY);
            }
        }

        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            OperatorSymbol.Visibility = visibility;
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            LayoutChildType childType;
            int childIndex;
            Direction childOffset;
            _layout.FindClosestChild(hitPoint, out childType, out childIndex,
                out childOffset);
            // A hit on an operand is passed down in that operand's own coordinates.
            if (childType == LayoutChildType.OperandChild)
            {
                VisualMathNode node = _nodeChildren[childIndex];
                GeneralTransform transform = TransformToDescendant(node);
                return node.GetNodeAtPoint(transform.Transform(hitPoint));
            }
            // Any other hit is reported on this node with the side that the layout found.
            return new VisualMathNodeHitTestResult(this,
                childOffset,
                Direction.None,
                hitPoint);
        }

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Every operand must be measured first, because the symbol's offset and size are
            // derived from their results.
            foreach (VisualMathNode node in _nodeChildren)
            {
                node.MeasureMathNode(availableSize);
            }

            // The offset is the order operand's baseline minus the variable's script baseline. For
            // example, 5 minus 2 gives 3.
            double derivativeSymbolVerticalOffset = _nodeChildren[_orderOperandIndex].EffectiveBaselineY
                - _nodeChildren[_variableOperandIndex].EffectiveScriptBaselineY;
            _derivativeSymbol.DerivativeSymbolVerticalOffset = derivativeSymbolVerticalOffset;

            // The base width is the variable's width plus the order's width, and the base height
            // is the variable's height plus the offset. For example, widths 8 and 4, height 12 and
            // offset 3 give 12 by 15.
            _derivativeSymbol.BaseOperandsSize = new Size(
                _nodeChildren[_variableOperandIndex].DesiredSize.Width + _nodeChildren[_orderOperandIndex].DesiredSize.Width,
                _nodeChildren[_variableOperandIndex].DesiredSize.Height + derivativeSymbolVerticalOffset);

            // The symbol is measured only after its offset and base size are set, because its size
            // depends on both.
            _derivativeSymbol.MeasureMathNode(availableSize);
            var childrenLayout = new[]
            {
                new LayoutItem(_nodeChildren[_variableOperandIndex].DesiredSize),
                new LayoutItem(_nodeChildren[_orderOperandIndex].DesiredSize),
                new LayoutItem(_nodeChildren[_expressionOperandIndex].DesiredSize,
                    _nodeChildren[_expressionOperandIndex].TextBaselineY)
            };
            var operatorLayout = new[]
            {
                new LayoutItem(_derivativeSymbol.DesiredSize,
                    _derivativeSymbol.TextBaselineY)
            };

            // The layout gets the same offset, plus the symbol's BaseOperandsOffset, which is
            // known only after the symbol has been measured.
            _layout = new DerivativeLayoutManager(childrenLayout, operatorLayout, _derivativeDescriptor)
            {
                DerivativeSymbolVerticalOffset = derivativeSymbolVerticalOffset,
                BaseOperandsOffset = _derivativeSymbol.BaseOperandsOffset
            };
            // Works out the rectangles for each operand and the symbol, and the DesiredSize
            // returned below.
            _layout.Arrange();
            return _layout.DesiredSize;
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // Every operand and the symbol are placed in the rectangles computed during measure.
            // The arrange size passed in is ignored.
            _nodeChildren[_variableOperandIndex].ArrangeMathNode(_layout.VariableOperandRect);
            _nodeChildren[_orderOperandIndex].ArrangeMathNode(_layout.OrderOperandRect);
            _nodeChildren[_expressionOperandIndex].ArrangeMathNode(_layout.ExpressionOperandRect);
            _derivativeSymbol.ArrangeMathNode(_layout.OperatorSymbolRect);
            return DesiredSize;
        }

        #region IVisualUnaryOperatorNode Members

        public override VisualMathNode Child
        {
            get { return _nodeChildren[_expressionOperandIndex]; }
            // Goes through the indexer, so Children stays in step with the operand array.
            set { this[_expressionOperandIndex] = value; }
        }

        public override VisualMathNode OperatorElement
        {
            get { return OperatorSymbol; }
        }

        public IVisualMathNode Operator
        {
            get { return OperatorSymbol; }
        }

        IVisualMathNode IVisualUnaryOperatorNode.Child
        {
            get { return Child; }
            set { Child = (VisualMathNode)value; }
        }

        public override IVisualMathNode[] NavigatableParts
        {
            get
            {
                // Only the derivative symbol is offered for navigation.
                return [OperatorElement];
            }
        }

        #endregion
    }
}
