using System.Threading;

// Adds thread management methods to the utl-mgd .NET library.

namespace utl_mgd {

public abstract class ThreadingUtils {
  /// <summary>
  /// True if the exception or any of its inner exceptions is a ThreadAbortException.
  /// </summary>
  public static bool IsThreadAbortException(System.Exception e) {
    for (; e != null; e = e.InnerException)
      if (e is ThreadAbortException) return true;
    return false;
  }
  /// <summary>
  /// Runs f on a new background thread, discards its result and returns without waiting.
  /// </summary>
  public static void Spawn(Function f) {
    Thread t = new Thread(new ThreadStart(new VFunc(f).Invoke));
    t.IsBackground = true;
    t.Start();
  }
}

internal class VFunc {
  public Function m_function;
  public VFunc(Function f) { m_function = f; }
  public void Invoke() { m_function.Invoke0(); }
}

}
