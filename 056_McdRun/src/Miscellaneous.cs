/*
 * Two plain classes, neither derived from Tag, each exposing a shared instance created in its
 * static constructor and printing its own class name.
 */
using System.Numerics;
using Mpl;

namespace McdRun {
public class IgnoreVectorization {
  public static IgnoreVectorization singleton;
  public IgnoreVectorization() {}
  public override string ToString() { return "IgnoreVectorization"; }
  static IgnoreVectorization() {
    singleton = new IgnoreVectorization();
  }
}

public class Free {
  public static Free singleton;
  public Free() {}
  public override string ToString() { return "Free"; }
  static Free() {
    singleton = new Free();
  }
}

}
