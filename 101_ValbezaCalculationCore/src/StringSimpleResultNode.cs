/*
 * Result node wrapping a string value; two such nodes are equal when their values match ordinally,
 * and the visitor is dispatched with this node.
 */
using System;

namespace Valbeza.Calculation.Core
{
  public class StringSimpleResultNode : SimpleResultNode, IStringResultNode
  {
    public string Value { get; set; }

    public override string ToString ()
    {
      return String.Format("String: \"{0}\"", Value);
    }

    public override bool Equals (object obj)
    {
      var toCompare = obj as StringSimpleResultNode;
      return toCompare != null && toCompare.Value.Equals(Value);
    }

    public override void Accept (IResultNodeVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
