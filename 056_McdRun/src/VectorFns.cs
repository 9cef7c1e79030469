/*
 * Tag subclass given base value 33; the static constructor fills the shared singleton field.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class VectorFns : Tag {
  public static VectorFns singleton;
  public VectorFns() : base(33) {}
  public override string ToString() { return "VectorFns"; }
  static VectorFns() {
    singleton = new VectorFns();
  }
}
}
