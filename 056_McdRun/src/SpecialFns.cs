/*
 * Tag subclass passing 27 to its base, with singleton assigned by the static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class SpecialFns : Tag {
  public static SpecialFns singleton;
  public SpecialFns() : base(27) {}
  public override string ToString() { return "SpecialFns"; }
  static SpecialFns() {
    singleton = new SpecialFns();
  }
}
}
