/*
 * Draws a vertical fence (a double vertical line) on the left, an optional faint single line on
 * the right, and a one-column panel of operand nodes between them. Operands go into both an array
 * and the panel through the indexer, and BuildChildren creates that array before the base call
 * runs. Measuring sizes the panel first, then stretches each fence to the panel height plus
 * padding. Arranging centres the panel vertically against the main fence. Hit testing converts the
 * point into panel coordinates to pick the left edge, the right edge or a cell.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal;

internal class VisualProgramNode : VisualUnaryOperatorNodeForEditor, IVisualUnaryOperatorNode
{
   // Space between top and bottom of fences and the operands panel they bound
   const double VERTICAL_PAD = 4;

   private VerticalFence _operator;
   private VerticalFence _operatorRightMinorPart;
   /// <summary>
   /// Set once in the constructor; when false, _operatorRightMinorPart stays null and every later
   /// use of it is skipped.
   /// </summary>
   private bool _hasMinorFence;

   /// <summary>
   /// Null until BuildChildren runs, so TextBaselineY and the indexer throw if used before that.
   /// </summary>
   private VisualMathNode[] _nodeChildren;
   private VisualMatrixContents _operandsPanel;

   public VisualProgramNode(bool hasMinorFence)
   {
      _hasMinorFence = hasMinorFence;

      _operator = VerticalFence.CreateDoubleVerticalLine();
      Children.Add(_operator);

      if (_hasMinorFence)
      {
         _operatorRightMinorPart = VerticalFence.CreateVerticalLine();
         // The right line is drawn at 30% opacity, so it reads as a lighter companion to the main
         // double line.
         _operatorRightMinorPart.Opacity = 0.3;
         Children.Add(_operatorRightMinorPart);
      }

      _operandsPanel = new VisualMatrixContents();
      // With one column, each operand gets its own row and is centred horizontally in it.
      _operandsPanel.Columns = 1;
      _operandsPanel.ColumnAlignment = ColumnAlignments.CenterAlign;

      Children.Add(_operandsPanel);
   }

   public override double EffectiveBaselineY
   {
      // The baseline is the bottom of the node's measured box.
      get { return DesiredSize.Height; }
   }

   public override double EffectiveScriptBaselineY
   {
      get { return 0; }
   }

   public override double TextBaselineY
   {
      get
      {
         // Takes the first operand's baseline and adds the offset at which ArrangeOverride centres
         // the panel. For example, with a fence 58 high, a panel 50 high and a child baseline of
         // 12, the result is 12 + 4 = 16. This needs at least one operand.
         return _nodeChildren[0].TextBaselineY +
                (_operator.DesiredSize.Height - _operandsPanel.DesiredSize.Height) / 2;
      }
   }

   internal override HitTestResult GetNodeAtPoint(Point hitPoint)
   {
      var pointForPanel = TransformToDescendant(_operandsPanel).Transform(hitPoint);

      // A point left of the panel is either outside the node (left of the fence) or on the fence
      // itself; the second case returns Direction.None with Left as the inner direction.
      if (pointForPanel.X < 0)
      {
         if (TransformToDescendant(_operator).Transform(hitPoint).X < 0)
            return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);
         else
            return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Left, hitPoint);
      }

      // Anything past the panel's right edge, including the minor fence, counts as the node's
      // right side.
      if (pointForPanel.X > _operandsPanel.ActualWidth)
         return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);

      // Inside the panel, the hit is passed to the operand cell under the point, in that cell's
      // own coordinates.
      var cell = _operandsPanel.CellFromPoint(pointForPanel);
      System.Windows.Media.GeneralTransform pointToChildTransform =
         TransformToDescendant(cell);
      return cell.GetNodeAtPoint(pointToChildTransform.Transform(hitPoint));
   }

   public override void BuildChildren(IVisualMathNode[] children)
   {
      // The array is sized to the operand count before base.BuildChildren runs.
      _nodeChildren = new VisualMathNode[children.Length];
      base.BuildChildren(children);
   }

   public override IVisualMathNode this[int index]
   {
      get { return _nodeChildren[index]; }
      set
      {
         // The cast throws if the value is not a VisualMathNode.
         var child = (VisualMathNode)value;

         // Placeholder operands show their operator only while active.
         if (child is VisualPlaceholderNode)
            child.ShowOperatorOnlyWhenActive = true;

         _nodeChildren[index] = child;
         // Children are appended to the panel, so row order follows the order of assignment, not
         // the index.
         _operandsPanel.Children.Add(child);
      }
   }

   protected override Size MeasureOverride(Size availableSize)
   {
      _operandsPanel.Measure(availableSize);
      // Each fence is given the panel size plus VERTICAL_PAD above and below. For example, a 40×50
      // panel yields a 40×58 content size.
      var contentSize = new Size(_operandsPanel.DesiredSize.Width, _operandsPanel.DesiredSize.Height + VERTICAL_PAD * 2);
      _operator.ContentSize = contentSize;
      _operator.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);

      var actualSize = contentSize;
      // The height comes from the measured fence, not the panel; the width adds the fence width
      // and the panel width.
      actualSize.Height = _operator.DesiredSize.Height;
      actualSize.Width = _operator.DesiredSize.Width + _operandsPanel.DesiredSize.Width;

      if (_hasMinorFence)
      {
         _operatorRightMinorPart.ContentSize = contentSize;
         // The minor fence gets the same content size, so both lines match in height, and its
         // width is added to the total.
         _operatorRightMinorPart.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
         actualSize.Width += _operatorRightMinorPart.DesiredSize.Width;
      }

      FireMeasureOverideCompleted();

      return actualSize;
   }

   protected override Size ArrangeOverride(Size finalSize)
   {
      // The main fence sits at the origin; the panel starts at its right edge and is offset down
      // by half the height difference.
      _operator.Arrange(new Rect(new Point(0, 0), _operator.DesiredSize));
      _operandsPanel.Arrange(new Rect(
         new Point(_operator.DesiredSize.Width, (_operator.DesiredSize.Height - _operandsPanel.DesiredSize.Height) / 2),
         _operandsPanel.DesiredSize));

      if (_hasMinorFence)
      {
         // The minor fence is placed right after the panel and top-aligned with the main fence.
         _operatorRightMinorPart.Arrange(new Rect(
            new Point(_operator.DesiredSize.Width + _operandsPanel.DesiredSize.Width, 0),
            _operatorRightMinorPart.DesiredSize));
      }

      // Returns the size from measuring, whatever finalSize was.
      return DesiredSize;
   }

   /// <summary>
   /// Hides or shows both fences together so that an editor's copy of the fence can stand in for
   /// them.
   /// </summary>
   public void SetVisibilityOfOperatorSymbol(Visibility visibility)
   {
      _operator.Visibility = visibility;

      if (_hasMinorFence)
      {
         _operatorRightMinorPart.Visibility = visibility;
      }
   }

   #region IVisualMathNode Members
   #region IVisualUnaryOperator Members

   public override VisualMathNode Child
   {
      // There are several operands rather than one child, so the single-child accessors throw;
      // operands are reached through the indexer or NodeChildren.
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
   }

   public IVisualMathNode Operator
   {
      get { return OperatorElement; }
   }

   public override VisualMathNode OperatorElement
   {
      get { return _operator; }
   }

   IVisualMathNode IVisualUnaryOperatorNode.Child
   {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
   }

   public override IVisualMathNode[] NavigatableParts
   {
      // Only the main fence is navigable; the minor fence and the panel are not listed.
      get { return new[] { OperatorElement }; }
   }

   public VisualMathNode[] NodeChildren
   {
      get { return _nodeChildren; }
   }
}

#endregion
#endregion
