/*
 * Tag subclass given base value 26; ToString yields the class name, and singleton holds a shared
 * instance.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class SortingFns : Tag {
  public static SortingFns singleton;
  public SortingFns() : base(26) {}
  public override string ToString() { return "SortingFns"; }
  static SortingFns() {
    singleton = new SortingFns();
  }
}
}
