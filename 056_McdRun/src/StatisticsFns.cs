/*
 * Tag subclass with base value 28, whose shared singleton instance the static constructor creates.
 */
using System.Numerics;
using Mpl;
using Mpl.Run;

namespace McdRun {
public class StatisticsFns : Tag {
  public static StatisticsFns singleton;
  public StatisticsFns() : base(28) {}
  public override string ToString() { return "StatisticsFns"; }
  static StatisticsFns() {
    singleton = new StatisticsFns();
  }
}
}
