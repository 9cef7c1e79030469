using System;
using System.Collections;

namespace Engine
{
  public partial class MplCompile
  {
    /// <summary>
    /// Compiles the MPL source into a region and hands on to its evaluation, with the types and
    /// locations of what the region defines. A compilation error is this region's error.
    /// </summary>
    public virtual unsafe depman.ActionResult Invoke(depman.Environment env, object state)
    {
      Hex.Interpreter* compiler = Hex.Interpreter.New(null, m_modenv);
      Hex.Module* m = Hex.Module.New(m_module_name);
      std.w* s = std.w.New(m_source);
      try
      {
        CompileHelper h = new CompileHelper(compiler, m, s, m_modenv);
        env.ExecuteInterruptibly(h.GetThreadStart(), false);
        if (!h.GetResult())
          return new depman.ActionResult(Utility.add_error(new Hashtable(), m->Error ?? new Mpl.Run.AppException("bad_syntax")), state);
        Mpl.IRegion r = m->Region;
        return new depman.ActionResult(new MplEval(r, m_redefs, PrepareDict(r)), state);
      }
      finally
      {
        Hex.Interpreter.Delete(compiler);
        Hex.Module.Delete(m);
        std.w.Delete(s);
      }
    }
  }
}
