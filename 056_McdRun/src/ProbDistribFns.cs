/*
 * Tag subclass passing 22 to its base, holding a shared instance created by the static
 * constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class ProbDistribFns : Tag {
  public static ProbDistribFns singleton;
  public ProbDistribFns() : base(22) {}
  public override string ToString() { return "ProbDistribFns"; }
  static ProbDistribFns() {
    singleton = new ProbDistribFns();
  }
}
}
