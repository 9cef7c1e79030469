using System;
using System.Collections;
using System.Threading;

namespace Engine
{
  public partial class MplEval
  {
    /// <summary>
    /// Evaluates the region with the values of its imports, looked up on the computing thread,
    /// and puts what it exports in the result; redefinitions and labels are resolved next. An
    /// evaluation error is kept in the result under "%errors".
    /// </summary>
    public virtual depman.ActionResult Invoke(depman.Environment env, object state)
    {
      Mpl.IRegion.Symbol[] imports = m_reg.GetImports();
      object[] parms = new object[imports.Length];
      foreach (Mpl.IRegion.Symbol s in imports)
        parms[(int)s.ordinal] = lookup(s.name, env);
      Mpl.IRegion.Symbol[] exports = m_reg.GetExports();
      ulong n = 0;
      foreach (Mpl.IRegion.Symbol s in exports)
        n = Math.Max(n, s.ordinal + 1);
      object[] rv = new object[n];
      RegEval eval = new RegEval(m_reg, parms, rv);
      Exception error = null;
      env.ExecuteInterruptibly(new ThreadStart(() => { try { eval.Eval(); } catch (Exception x) { error = x; } }), false);
      if (error != null)
        return new depman.ActionResult(Utility.add_error(m_result, error), state);
      process_exports(exports, rv);
      return new depman.ActionResult(new DetectRedefs(m_reg, m_redefs, m_result), state);
    }
  }
}
