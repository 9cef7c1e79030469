/*
 * Tag subclass passing 30 to its base, exposing a shared instance made by its static constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class SymbolicsFns : Tag {
  public static SymbolicsFns singleton;
  public SymbolicsFns() : base(30) {}
  public override string ToString() { return "SymbolicsFns"; }
  static SymbolicsFns() {
    singleton = new SymbolicsFns();
  }
}
}
