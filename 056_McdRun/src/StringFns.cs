/*
 * Tag subclass built with base value 29; the static constructor sets the shared singleton.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class StringFns : Tag {
  public static StringFns singleton;
  public StringFns() : base(29) {}
  public override string ToString() { return "StringFns"; }
  static StringFns() {
    singleton = new StringFns();
  }
}
}
