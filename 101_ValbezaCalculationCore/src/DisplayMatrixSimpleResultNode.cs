/*
 * Models a matrix whose logical size is Rows by Columns but whose values exist only inside a
 * viewport window, an eager matrix anchored at ViewportOffset. Lookups translate coordinates into
 * that window and fall back to one shared empty node elsewhere.
 */
namespace Valbeza.Calculation.Core
{
  public class DisplayMatrixSimpleResultNode : SimpleResultNode, IDisplayMatrixResultNode
  {
    readonly EmptySimpleResultNode _emptyNode = new EmptySimpleResultNode();

    public DisplayMatrixSimpleResultNode(int rowCount, int colCount, TableCoordinate viewportOffset, TableSize viewportSize)
    {
      Rows = rowCount;
      Columns = colCount;
      ViewportOffset = viewportOffset;
      Viewport = new EagerMatrixSimpleResultNode(viewportSize.Rows, viewportSize.Columns);
    }

    public int Count
    {
      get { return Rows * Columns; }
    }

    public TableSize Size
    {
      get { return new TableSize{Rows = Rows, Columns = Columns}; }
    }

    public int Rows { get; private set; }

    public int Columns { get; private set; }

    public TableCoordinate ViewportOffset { get; private set; }

    public IEagerMatrixResultNode Viewport { get; private set; }

    public SimpleResultNode this[int r, int c]
    {
      get
      {
        // Shift into viewport coordinates: with offset (10,5) and a 3x2 viewport, (11,6) maps to
        // (1,1), while (9,6) becomes row -1 and yields the empty node.
        r -= ViewportOffset.Row;
        c -= ViewportOffset.Column;
        if (r < 0 || c < 0 || r >= Viewport.Rows || c >= Viewport.Columns)
        {
          return _emptyNode;
        }

        return (SimpleResultNode) Viewport[r, c];
      }
    }

    IResultNode IMatrixResultNode.this[int r, int c]
    {
      get { return this[r, c]; }
    }

    public override void Accept(IResultNodeVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
