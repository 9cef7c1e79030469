// Global helpers of the interpreter: raising an error and Lisp truth. Module1 holds the same
// helpers under the names its C++/CLI callers use.
using System;
using System.Collections.Generic;
using System.Reflection;
using Engine;

namespace alnerex {

internal static class Globals {
  /// <summary>
  /// Raises an interpreter error: a Condition whose one argument is the message, followed by the
  /// printed object when one is given. It never returns.
  /// </summary>
  public static void report_error(string msg) {
    throw new Condition(msg);
  }

  public static void report_error(string msg, object o) {
    throw new Condition(msg + PCons._ToString(o));
  }

  public static void aid(string msg) { report_error(msg); }
  public static void aid(string msg, object o) { report_error(msg, o); }

  /// <summary>
  /// Lisp truth: nil and a .NET false are false, anything else is true.
  /// </summary>
  public static bool is_true(object o) {
    return o != null && !(o is bool && !(bool)o);
  }
}

}

internal static class Module1 {
  public static void aid(string msg) { alnerex.Globals.report_error(msg); }
  public static void aid(string msg, object o) { alnerex.Globals.report_error(msg, o); }
  public static void dz(string msg) { alnerex.Globals.report_error(msg); }
  public static void dz(string msg, object o) { alnerex.Globals.report_error(msg, o); }
  public static bool aor(object o) { return alnerex.Globals.is_true(o); }

  /// <summary>
  /// Counter behind gensym's names.
  /// </summary>
  public static uint cr;

  /// <summary>
  /// The public methods of t named name that a call with arity arguments fits: a static method
  /// takes them all, an instance method takes the first as its receiver.
  /// </summary>
  public static MethodInfo[] fj(Type t, string name, short arity) {
    List<MethodInfo> found = new List<MethodInfo>();
    foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static
                                          | BindingFlags.Instance | BindingFlags.FlattenHierarchy)) {
      if (m.Name == name && m.GetParameters().Length == (m.IsStatic ? arity : arity - 1))
        found.Add(m);
    }
    return found.ToArray();
  }
}
