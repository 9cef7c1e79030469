using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

namespace Engine
{
  public partial class CoreFactory
  {
    private static int s_assembly_count = 0;

    /// <summary>
    /// Makes the translator, the module environment shared by all regions, and the dynamic
    /// assembly that compiled regions go to.
    /// </summary>
    public unsafe CoreFactory()
    {
      m_names = Hex.Names.New();
      m_label_root = Unmanaged.label_root.New();
      m_moduleenv = ModuleEnv.New(m_label_root);
      m_translator = Hex.Interpreter.New(m_names, m_moduleenv->Env);
      AssemblyName an = new AssemblyName(string.Format("McdAssembly{0}", s_assembly_count++));
      m_builder = AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.Run).DefineDynamicModule(an.Name);
      m_has_userefis = false;
    }

    /// <summary>
    /// The names expr uses that it does not define, as the keys of their types ("type x"): the
    /// definitions it depends on before it is computed.
    /// </summary>
    public unsafe ICollection FindStaticDeps(string expr)
    {
      ArrayList deps = new ArrayList();
      foreach (string n in m_translator->FreeNames(expr))
        deps.Add("type " + n);
      return deps;
    }

    /// <summary>
    /// A variable the host sets by name (null unsets it): the module environment answers it to
    /// the regions that use it.
    /// </summary>
    public unsafe void SetVariable(string name, object value)
    {
      m_moduleenv->Env->SetVariable(name, value);
    }

    /// <summary>
    /// An option of the interpreter's scoping, as the value the host reads.
    /// </summary>
    public object GetOption(bool option)
    {
      return option;
    }

    private unsafe void Release()
    {
      if (m_translator != null) { Hex.Interpreter.Delete(m_translator); m_translator = null; }
      if (m_moduleenv != null) { ModuleEnv.Delete(m_moduleenv); m_moduleenv = null; }
      if (m_label_root != null) { Unmanaged.label_root.Delete(m_label_root); m_label_root = null; }
      if (m_names != null) { Hex.Names.Delete(m_names); m_names = null; }
    }
  }
}
