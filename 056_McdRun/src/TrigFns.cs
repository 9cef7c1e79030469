/*
 * Tag subclass with base value 31; singleton is created by the static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class TrigFns : Tag {
  public static TrigFns singleton;
  public TrigFns() : base(31) {}
  public override string ToString() { return "TrigFns"; }
  static TrigFns() {
    singleton = new TrigFns();
  }
}
}
