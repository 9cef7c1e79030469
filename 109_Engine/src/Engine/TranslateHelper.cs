/*
 * Counterpart of CompileHelper that carries three native pointers, a dependency environment and an
 * engine id into a worker thread, with Do as the thread's entry through GetThreadStart. Unlike
 * CompileHelper, it exposes no result.
 */
using System.Threading;

namespace Engine
{
  // NOTICE: If you change this class, consider doing likewise to CompileHelper.
  internal partial class TranslateHelper
  {
    private unsafe Hex.Interpreter *i;
    private unsafe Hex.Module *m;
    private unsafe std.w *s;
    private depman.Environment e;
    private int engine_id;

    public unsafe TranslateHelper(Hex.Interpreter *_i,
				Hex.Module *_m,
				std.w *_s,
				depman.Environment _e,
				int _engine_id)
    {
      i = _i;
      m = _m;
      s = _s;
      e = _e;
      engine_id = _engine_id;
    }

    public ThreadStart GetThreadStart()
    {
      return new ThreadStart(Do);
    }
  }
}
