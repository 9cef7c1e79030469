/*
 * Tag subclass built with base value 25, exposing a shared instance set in its static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class SolvingFns : Tag {
  public static SolvingFns singleton;
  public SolvingFns() : base(25) {}
  public override string ToString() { return "SolvingFns"; }
  static SolvingFns() {
    singleton = new SolvingFns();
  }
}
}
