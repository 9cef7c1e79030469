/*
 * Tag subclass built with base value 21; singleton is filled by the static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class ProbDensityFns : Tag {
  public static ProbDensityFns singleton;
  public ProbDensityFns() : base(21) {}
  public override string ToString() { return "ProbDensityFns"; }
  static ProbDensityFns() {
    singleton = new ProbDensityFns();
  }
}
}
