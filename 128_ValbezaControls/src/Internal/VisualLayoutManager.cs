/*
 * Base for operator layout managers. A subclass's Arrange positions the LayoutItem rects of the
 * math children and operator parts and sets _baseline. After that, DesiredSize, TextBaselineOffset
 * and FindClosestChild read those results, all in the operator node's own coordinates.
 */
using System;
using System.Text;
using System.Windows;

namespace Valbeza.Controls.Internal
{
  public abstract class VisualLayoutManager
  {
    protected LayoutItem[] _childItems;
    protected LayoutItem[] _operatorPartItems;
    protected double _baseline;

    public abstract void Arrange();

    public VisualLayoutManager( LayoutItem[] childItems, LayoutItem[] operatorPartItems )
    {
      _childItems      = childItems;
      _operatorPartItems = operatorPartItems;
    }

    public LayoutItem[] ChildItems     { get { return _childItems; } }
    public LayoutItem[] OperatorPartItems { get { return _operatorPartItems; } }

    public double TextBaselineOffset { get { return _baseline; } }

    public Size DesiredSize 
    { 
      get 
      {
        // The union starts from a zero-size rect at the origin, so the size runs from (0,0) to the
        // far item edges: one item at (5,0) sized 10x20 gives 15x20.
        Rect total = new Rect(0, 0, 0, 0);
        foreach (LayoutItem item in _operatorPartItems)
        {
          total.Union( item.Rect );
        }
        foreach (LayoutItem item in _childItems)
        {
          total.Union( item.Rect );
        }
        return total.Size;
      }
    }

    public virtual void FindClosestChild( Point hitPoint,
                                          out LayoutChildType childType, out int childIndex, out Direction childSideHit )
    {
      // Math children are tested before operator parts, and the first containing rect in index
      // order wins.
      for ( int i = 0; i < _childItems.Length; i++ )
      {
        if ( _childItems[i].Rect.Contains( hitPoint ) )
        {
          childType = LayoutChildType.Child;
          childIndex = i;
          childSideHit = Direction.None;
          return; // Early
        }
      }
      for ( int i = 0; i < _operatorPartItems.Length; i++ )
      {
        if ( _operatorPartItems[i].Rect.Contains( hitPoint ) )
        {
          childType = LayoutChildType.OperatorPart;
          childIndex = i;
          childSideHit = Direction.None;
          return; // Early
        }
      }

      // Determine if nearest-aligned with a layout part
      var layoutRect = new Rect(new Point(0,0), DesiredSize);
      // A point in no item reports operator part 0 with a side from the layout bounds; X is tested
      // before Y, so a point left of and above the layout gives Left, and a point in a gap inside
      // the bounds gives None.
      childType = LayoutChildType.OperatorPart;
      childIndex = 0;
      if (hitPoint.X < layoutRect.Left)
      {
        childSideHit = Direction.Left;
      }
      else if (hitPoint.X > layoutRect.Right)
      {
        childSideHit = Direction.Right;
      }
      else if (hitPoint.Y < layoutRect.Top)
      {
        childSideHit = Direction.Top;
      }
      else if (hitPoint.Y > layoutRect.Bottom)
      {
        childSideHit = Direction.Bottom;
      }
      else
      {
        childSideHit = Direction.None;
      }
    }

    protected static void AlignItemAdjacentTo( ref LayoutItem item, LayoutItem referenceItem, double horizontalPadding )
    {
      // A Child node's offset is relative to the Operator node
      var childTopLeft  = new Point( referenceItem.Rect.Right + horizontalPadding, 0);
      // Child item is baseline aligned with Operator. To calculate, 
      // we see how far away the child's baseline is from the tallest 
      // reference height.
      var delta     = referenceItem.TextBaselineOffset - item.TextBaselineOffset;
      // E.g. reference top 0 and baseline 15 with an item baseline 10 put the item top at 5, so
      // both baselines sit at y = 15.
      childTopLeft.Y    = referenceItem.Rect.Top + delta;
      item.Rect.Location  = childTopLeft;
    }

    public override string ToString()
    {
      var builder = new StringBuilder();
      builder.Append( "Children:" );
      for (int i = 0; i < _childItems.Length; i++)
      {
        builder.AppendFormat( "\n  {0}: {1}", i, _childItems[i] );
      }
      builder.Append( "\nOperator Parts:" );
      for (int i = 0; i < _operatorPartItems.Length; i++)
      {
        builder.AppendFormat( "\n  {0}: {1}", i, _operatorPartItems[i] );
      }
      return builder.ToString();
    }
  }

}
