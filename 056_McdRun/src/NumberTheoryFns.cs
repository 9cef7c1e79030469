/*
 * Tag subclass created with base value 19; the static constructor stores one shared instance in
 * singleton.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class NumberTheoryFns : Tag {
  public static NumberTheoryFns singleton;
  public NumberTheoryFns() : base(19) {}
  public override string ToString() { return "NumberTheoryFns"; }
  static NumberTheoryFns() {
    singleton = new NumberTheoryFns();
  }
}
}
