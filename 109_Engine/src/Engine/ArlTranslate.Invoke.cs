using System;
using System.Collections;

namespace Engine
{
  public partial class ArlTranslate
  {
    private static int s_module_count = 0;

    /// <summary>
    /// Translates the region's RL into MPL source and hands on to its compilation. The
    /// definitions the translation reads are looked up here first, on the computing thread, so
    /// one that has no value yet is computed before this region. With chained errors, a failed
    /// definition fails this region as "bad_variable"; a translation error is this region's
    /// error.
    /// </summary>
    public virtual unsafe depman.ActionResult Invoke(depman.Environment env, object state)
    {
      string rl = m_source as string ?? Convert.ToString(m_source);
      int module_number = System.Threading.Interlocked.Increment(ref s_module_count);
      string name = string.Format("McdRegion{0}", module_number);
      try
      {
        foreach (string n in m_translator->FreeNames(rl))
        {
          IDictionary d = env.Lookup("type " + n);
          if (m_chain_errors && d != null && d.Contains("%errors"))
            return new depman.ActionResult(chain_error(d, (uint)module_number), state);
        }
      }
      catch (Mpl.Run.AppException x)
      {
        return new depman.ActionResult(Utility.add_error(new Hashtable(), x), state);
      }
      Hex.Module* m = Hex.Module.New(name);
      std.w* s = std.w.New(rl);
      try
      {
        env.ExecuteInterruptibly(new TranslateHelper(m_translator, m, s, env, m_engine_id).GetThreadStart(), false);
        if (m->Error != null)
          return new depman.ActionResult(Utility.add_error(new Hashtable(), m->Error), state);
        depman.Action compile = new MplCompile(s->Text, name, new Hashtable(), new Hashtable(), m_moduleenv->Env, m_builder);
        return new depman.ActionResult(compile, state);
      }
      finally
      {
        Hex.Module.Delete(m);
        std.w.Delete(s);
      }
    }
  }
}
