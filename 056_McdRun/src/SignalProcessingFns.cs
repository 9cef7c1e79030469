/*
 * Tag subclass passing 24 to the Tag constructor, with a shared instance stored by the static
 * constructor.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class SignalProcessingFns : Tag {
  public static SignalProcessingFns singleton;
  public SignalProcessingFns() : base(24) {}
  public override string ToString() { return "SignalProcessingFns"; }
  static SignalProcessingFns() {
    singleton = new SignalProcessingFns();
  }
}
}
