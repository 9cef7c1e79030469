/*
 * Tag subclass with base value 23; the static constructor fills singleton before first static use.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class RandomNumbersFns : Tag {
  public static RandomNumbersFns singleton;
  public RandomNumbersFns() : base(23) {}
  public override string ToString() { return "RandomNumbersFns"; }
  static RandomNumbersFns() {
    singleton = new RandomNumbersFns();
  }
}
}
