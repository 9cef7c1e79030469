/*
 * Tag subclass built with base value 18; its static constructor fills the shared singleton field.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class LogFns : Tag {
  public static LogFns singleton;
  public LogFns() : base(18) {}
  public override string ToString() { return "LogFns"; }
  static LogFns() {
    singleton = new LogFns();
  }
}
}
