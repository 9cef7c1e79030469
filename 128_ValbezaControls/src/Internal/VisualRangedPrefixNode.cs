/*
 * Lays out a prefix operator with three operands: two range bounds set in the smaller script size,
 * and a principal operand, around a symbol taken from a descriptor. The constructor accepts only
 * descriptors with three children, two container slots, and no container at slot 2. Operands are
 * stored in an array and also in Children after the operator symbol. Each measure pass builds a
 * new RangedPrefixLayoutManager from the children's sizes. Arranging, the baseline properties,
 * OperatorSymbolTopLeft and hit testing then read that layout's rectangles.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal;

internal class VisualRangedPrefixNode : VisualUnaryOperatorNodeForEditor, IVisualUnaryOperatorNode
{
   readonly VisualMathNode[] _nodeChildren;
   readonly VisualSymbolNode _operatorSymbol;
   RangedPrefixLayoutManager _layout;

   /// <summary>
   /// The only constructor either throws or assigns this field, so this initial value is always
   /// replaced.
   /// </summary>
   readonly MathNodeDescriptor _operatorDescriptor =
       DefaultDescriptorTable.Default["SUMMATION"];

   public VisualRangedPrefixNode(MathNodeDescriptor operatorDescriptor)
   {
      // Rejects any descriptor that does not have exactly three children and two container slots,
      // or that marks slot 2 as a container.
      if (operatorDescriptor.ChildCount != 3
          || operatorDescriptor.ContainerSlots.Length != 2
          || operatorDescriptor.IsContainerSlot(2))
      {
         throw new ArgumentException(
             "logic error: operator does not meet requirements to be a ranged prefix operator",
             "operatorDescriptor");
      }

      _operatorDescriptor = operatorDescriptor;
      _nodeChildren = new VisualMathNode[_operatorDescriptor.ChildCount];
      _operatorSymbol = new VisualSymbolNode(_operatorDescriptor.OperatorSymbol.Value);
      Children.Add(_operatorSymbol);
   }

   public override void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
   {
      // Operands 0 and 1 get the script-ratio font size; the indexer's DevAssert checks for this
      // size when those operands are set.
      if (childIndex == 0 || childIndex == 1)
      {
         childMathFormat.FontSize = FontManager.GetScaledFontSize(
            MathFormat,
            FontConstants.ScriptFontSizeRatio);
      }
   }

   public override IVisualMathNode this[int index]
   {
      get { return _nodeChildren[index]; }
      set
      {
         // Indices above 2 are rejected; the message quotes ChildCount, which the constructor
         // guarantees is 3.
         if (index > 2)
         {
            throw new InvalidOperationException(
                string.Format(
                    "Index cannot be greater than {0} when adding childnodes to a ranged prefix operator.",
                    _operatorDescriptor.ChildCount));
         }

         var visualMathNode = value as VisualMathNode;
         _nodeChildren[index] = visualMathNode;
         if (visualMathNode != null)
         {
            if (index == 0 || index == 1)
            {
               DebugTools.DevAssert(visualMathNode.MathFormat.FontSize == FontManager.GetScaledFontSize(
                  MathFormat,
                  FontConstants.ScriptFontSizeRatio), null);
            }
         }

         // Operands sit in Children after the operator's navigable parts. For example, with one
         // part, operand 2 goes to Children[3]; a slot that does not exist yet is appended, so
         // assigning operands in index order keeps the positions aligned.
         var namedPartCount = _operatorDescriptor.NavigablePartCount;
         if (Children.Count > index + namedPartCount)
            Children[index + namedPartCount] = visualMathNode;
         else
            Children.Add(visualMathNode);

         // Setting either bound can change which placeholders show their operator, so it is
         // re-evaluated.
         if (index == 0 || index == 1)
         {
            UpdateRangeBoundsInactiveVisibility();
         }
      }
   }

   /// <summary>
   /// If the upper bound is a placeholder, both placeholder bounds show their operator only when
   /// active. If only the lower bound is a placeholder, it always shows. Non-placeholder bounds are
   /// left unchanged.
   /// </summary>
   void UpdateRangeBoundsInactiveVisibility()
   {
      var lowerRangeBound = this[_RangedPrefixLayout.LowerRangeBound] as VisualPlaceholderNode;
      var upperRangeBound = this[_RangedPrefixLayout.UpperRangeBound] as VisualPlaceholderNode;
      if (upperRangeBound != null)
      {
         upperRangeBound.ShowOperatorOnlyWhenActive = true;
         if (lowerRangeBound != null)
         {
            lowerRangeBound.ShowOperatorOnlyWhenActive = true;
         }
      }
      else if (lowerRangeBound != null)
         lowerRangeBound.ShowOperatorOnlyWhenActive = false;
   }

   /// <summary>
   /// Lists the operator and both range bounds; the principal operand is not included.
   /// </summary>
   public override IEnumerable<UIElement> CoreElements
   {
      get
      {
         yield return OperatorElement;
         yield return (UIElement)this[_RangedPrefixLayout.LowerRangeBound];
         yield return (UIElement)this[_RangedPrefixLayout.UpperRangeBound];
      }
   }

   public VisualMathNode[] NodeChildren
   {
      get { return _nodeChildren; }
   }

   public VisualSymbolNode OperatorSymbol
   {
      get { return _operatorSymbol; }
   }

   public Point OperatorSymbolTopLeft
   {
      // Reads the layout from the last measure; before the first measure _layout is null and this
      // throws.
      get { return _layout.OperatorSymbolRect.TopLeft; }
   }

   public override double TextBaselineY
   {
      get
      {
         // Reports 0 until a measure pass has created the layout.
         return _layout == null ? 0 : _layout.TextBaselineOffset;
      }
   }

   public override double EffectiveBaselineY
   {
      get
      {
         // Uses the lower bound's top edge in the layout plus that operand's own baseline.
         return _layout == null ? 0 : _layout.LowerRangeBoundRect.Top + _nodeChildren[_RangedPrefixLayout.LowerRangeBound].EffectiveBaselineY;
      }
   }

   public override double EffectiveScriptBaselineY
   {
      get
      {
         return _layout == null ? 0 :
             _layout.PrincipalOperandRect.Top
             + _nodeChildren[_RangedPrefixLayout.PrincipalOperand].EffectiveScriptBaselineY;
      }
   }

   public void SetVisibilityOfOperatorSymbol(Visibility visibility)
   {
      OperatorSymbol.Visibility = visibility;
   }

   internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
   {
      LayoutChildType childType;
      int childIndex;
      Direction relativeDirection;
      // The layout returns whether the nearest item is an operand or the symbol, which child index
      // it relates to, and the point's direction from it.
      _layout.FindClosestChild(hitPoint,
          out childType, out childIndex, out relativeDirection);

      // Hits on an operand are passed to that operand in its own coordinates.
      if (childType == LayoutChildType.VisualMathNode)
      {
         var childNode = _nodeChildren[childIndex];
         var pointToChildTransform = TransformToDescendant(childNode);
         var hitTestResult = childNode.GetNodeAtPoint(pointToChildTransform.Transform(hitPoint));
         return hitTestResult;
      }

      // Only a point to the left of the lower bound counts as outside the node. Other non-operand
      // hits land inside: on the left when near the lower bound, on the right otherwise.
      if (childIndex == _RangedPrefixLayout.LowerRangeBound
          && relativeDirection == Direction.Left)
      {
         return new VisualMathNodeHitTestResult(
            this,
            Direction.Left,
            Direction.None,
            hitPoint);
      }
      else // eg, (childIndex == _RangedPrefixLayout.PrincipalOperand)
      {
         return new VisualMathNodeHitTestResult(
            this,
            Direction.None,
            childIndex == _RangedPrefixLayout.LowerRangeBound ? Direction.Left : Direction.Right,
            hitPoint);
      }
   }

   protected override Size MeasureStaticLayout(Size availableSize)
   {
      // Every operand is measured with the full available size, so all three must be set by this
      // point.
      foreach (var child in _nodeChildren)
         child.Measure(availableSize);

      OperatorSymbol.MeasureMathNode(availableSize);

      // Only the principal operand passes its text baseline to the layout; the bounds pass size
      // alone.
      var layoutMathNodes = new[] {
         new LayoutItem(_nodeChildren[_RangedPrefixLayout.LowerRangeBound].DesiredSize),
         new LayoutItem(_nodeChildren[_RangedPrefixLayout.UpperRangeBound].DesiredSize),
         new LayoutItem(
            _nodeChildren[_RangedPrefixLayout.PrincipalOperand].DesiredSize,
            _nodeChildren[_RangedPrefixLayout.PrincipalOperand].TextBaselineY)
      };

      var layoutSymbolNodes = new[] {
         new LayoutItem(OperatorSymbol.DesiredSize,OperatorSymbol.TextBaselineY)
      };

      // A new layout is built on every measure, and ArrangeStaticLayout uses the rectangles
      // computed here.
      _layout = new RangedPrefixLayoutManager(layoutMathNodes, layoutSymbolNodes);
      _layout.Arrange();

      return _layout.DesiredSize;
   }

   protected override Size ArrangeStaticLayout(Size finalSize)
   {
      _nodeChildren[_RangedPrefixLayout.UpperRangeBound].ArrangeMathNode(_layout.UpperRangeBoundRect);
      _nodeChildren[_RangedPrefixLayout.LowerRangeBound].ArrangeMathNode(_layout.LowerRangeBoundRect);
      _nodeChildren[_RangedPrefixLayout.PrincipalOperand].ArrangeMathNode(_layout.PrincipalOperandRect);

      OperatorSymbol.ArrangeMathNode(_layout.OperatorSymbolRect);

      // Returns the measured size, not finalSize.
      return DesiredSize;
   }

   #region IVisualMathNode Members

   #region IVisualUnaryOperator Measbers

   public override VisualMathNode Child
   {
      // The single-child accessors map to the principal operand, so setting Child goes through the
      // indexer's checks.
      get { return _nodeChildren[_RangedPrefixLayout.PrincipalOperand]; }
      set { this[_RangedPrefixLayout.PrincipalOperand] = value; }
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
      // Only the operator symbol is listed as navigable.
      get { return new[] { OperatorElement }; }
   }

   #endregion

   #endregion
}
