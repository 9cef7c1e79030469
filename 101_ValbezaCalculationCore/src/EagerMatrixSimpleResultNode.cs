/*
 * Stores a matrix of simple result nodes in a flat row-major list, so element (r,c) sits at index
 * r*Columns+c and Rows is derived from the list length. The static converter returns an existing
 * eager matrix unchanged or copies any other matrix element by element. While copying, it converts
 * nested matrices, including one held as the value of a united-value node. Equality compares
 * dimensions and then each slot.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
  public class EagerMatrixSimpleResultNode : SimpleResultNode, IEagerMatrixResultNode
  {
    readonly IList<SimpleResultNode> _children;

    public EagerMatrixSimpleResultNode(int rowCount, int colCount)
    {
      Columns = colCount;
      _children = new List<SimpleResultNode>(rowCount * colCount);
      // Filling with nulls sizes the list so the indexer setter can assign any slot; reserving
      // capacity alone would leave Count at zero.
      for (int r = 0; r < (rowCount * colCount); r++)
      {
        _children.Add(null);
      }
    }

    EagerMatrixSimpleResultNode(IMatrixResultNode node)
      : this(node.Rows, node.Columns)
    {
      for (int r = 0; r < node.Rows; r++)
      {
        for (int c = 0; c < node.Columns; c++)
        {
          IResultNode element = node[r, c];
          var matrixNode = element as IMatrixResultNode;
          if (null != matrixNode)
          {
            element = ConvertToEagerMatrix(matrixNode);
          }

          var unitedValueNode = element as UnitedValueSimpleResultNode;
          if (null != unitedValueNode)
          {
            // The wrapped value is replaced on the united-value node taken from the source matrix,
            // not on a copy.
            matrixNode = unitedValueNode.Value as IMatrixResultNode;
            if (null != matrixNode)
            {
              unitedValueNode.Value = (SimpleResultNode) ConvertToEagerMatrix(matrixNode);
            }
          }

          SetElementAt(r, c, element);
        }
      }
    }

    public int Count
    {
      get { return _children.Count; }
    }

    public TableSize Size
    {
      get { return new TableSize{Rows = Rows, Columns = Columns}; }
    }

    public int Columns { get; private set; }

    public int Rows
    {
      // Derived value: 6 slots with 3 columns gives 2 rows.
      get { return Count / Columns; }
    }

    public SimpleResultNode this[int r, int c]
    {
      get { return _children[r * Columns + c]; }
      set { _children[r * Columns + c] = value; }
    }

    IResultNode IMatrixResultNode.this[int r, int c]
    {
      get { return this[r, c]; }
    }

    public void SetElementAt(int r, int c, IResultNode element)
    {
      // A non-null element that is not a SimpleResultNode throws InvalidCastException here.
      this[r, c] = (SimpleResultNode) element;
    }

    public override string ToString()
    {
      return string.Format("Matrix: ({0},{1})", Rows, Columns);
    }

    public override void Accept(IResultNodeVisitor visitor)
    {
      visitor.Visit(this);
    }

    public static IEagerMatrixResultNode ConvertToEagerMatrix(IMatrixResultNode matrixNode)
    {
      var eagerMatrix = matrixNode as IEagerMatrixResultNode;
      return null != eagerMatrix ? eagerMatrix : new EagerMatrixSimpleResultNode(matrixNode);
    }
    
    public override bool Equals(object obj)
    {
      var testMatrix = obj as EagerMatrixSimpleResultNode;
      return testMatrix != null && IsChildrenEquals(testMatrix);
    }

    bool IsChildrenEquals (EagerMatrixSimpleResultNode obj)
    {
      bool result = false;
      if (Rows == obj.Rows && Columns == obj.Columns)
      {
        for (int i = 0; i < _children.Count; i++)
        {
          // A null slot matches only a null slot; a non-null slot defers to its element's Equals.
          if ((_children[i] == null && obj._children[i] != null) ||
              (_children[i] != null && !_children[i].Equals(obj._children[i])))
          {
            return false;
          }
        }
        result = true;
      }
      return result;
    }
  }
}
