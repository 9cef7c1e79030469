/*
 * Result node carrying only a free-text description, printed in quotes by ToString and dispatched
 * to the visitor's Visit overload.
 */
using System;

namespace Valbeza.Calculation.Core
{
  public class FunctionSimpleResultNode : SimpleResultNode, IFunctionResultNode
  {
    public string Description { get; set; }

    public override string ToString ()
    {
      return String.Format("Function Description: \"{0}\"", Description);
    }

    public override void Accept (IResultNodeVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
