/*
 * Tag subclass given base value 20, whose static constructor creates the shared singleton
 * instance.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class PiecewiseFns : Tag {
  public static PiecewiseFns singleton;
  public PiecewiseFns() : base(20) {}
  public override string ToString() { return "PiecewiseFns"; }
  static PiecewiseFns() {
    singleton = new PiecewiseFns();
  }
}
}
