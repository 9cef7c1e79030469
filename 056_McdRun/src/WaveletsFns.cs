/*
 * Tag subclass passing 34 to its base, with a shared singleton created by the static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class WaveletsFns : Tag {
  public static WaveletsFns singleton;
  public WaveletsFns() : base(34) {}
  public override string ToString() { return "WaveletsFns"; }
  static WaveletsFns() {
    singleton = new WaveletsFns();
  }
}
}
