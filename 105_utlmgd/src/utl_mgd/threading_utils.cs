using System.Threading;

// Adds thread management methods to the utl-mgd .NET library.

namespace utl_mgd {

public abstract class ThreadingUtils {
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
