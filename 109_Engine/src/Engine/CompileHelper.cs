/*
 * Carries the four pointers given to the constructor into a worker thread, with Do as the thread's
 * entry through GetThreadStart. GetResult returns res, which reads false until something assigns
 * it, so read it only after that thread has ended.
 */
using System.Threading;

namespace Engine
{
  // NOTICE: If you change this class, consider doing likewise to TranslateHelper.
  internal partial class CompileHelper
  {
    private unsafe Hex.Interpreter *i;
    private unsafe Hex.Module *m;
    private unsafe std.w *s;
    private unsafe Hex.Environment *e;
    private bool res;

    public unsafe CompileHelper(Hex.Interpreter *_i,
		       Hex.Module *_m,
		       std.w *_s,
		       Hex.Environment *_e)
    {
      i = _i;
      m = _m;
      s = _s;
      e = _e;
    }

    public ThreadStart GetThreadStart()
    {
      return new ThreadStart(Do);
    }

    public bool GetResult()
    {
      return res;
    }
  }
}
