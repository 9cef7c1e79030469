/*
 * Sentinel DimVal with one shared instance, singleton, whose text form is fixed.
 */
namespace Lorrevex
{
  using System;

  public class NotAVal : DimVal {
    public static readonly NotAVal singleton = new NotAVal();
    public override String ToString() { return "Not A Value"; }
  }

}
