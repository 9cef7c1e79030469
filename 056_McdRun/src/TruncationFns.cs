/*
 * Tag subclass built with base value 32, holding a shared instance set in the static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class TruncationFns : Tag {
  public static TruncationFns singleton;
  public TruncationFns() : base(32) {}
  public override string ToString() { return "TruncationFns"; }
  static TruncationFns() {
    singleton = new TruncationFns();
  }
}
}
