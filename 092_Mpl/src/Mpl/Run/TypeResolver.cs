/*
 * Answers the runtime's assembly and type resolution events for the current AppDomain with the
 * dynamic assembly named by m_dynamic_asm. It creates that assembly on the first request and keeps
 * it in static fields. Type lookups reuse the cached assembly, or find or load one with that
 * simple name, and return the assembly only when it contains the requested type.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Concurrent;

namespace Mpl.Run {
  internal class TypeResolver {
    private static AssemblyBuilder m_assembly_builder;
    private static Assembly m_assembly;
    private static ModuleBuilder m_module;
    private static string m_dynamic_asm = "Mpl";

    public static Assembly AssemblyResolveEventHandler (object sender, ResolveEventArgs args) {
      if (((AppDomain)sender) == AppDomain.CurrentDomain) {
        string an = args.Name;
        // The requested name is a display name whose simple name comes before the first comma, so
        // "Mpl, Culture=neutral" splits to "Mpl"; requests for other assemblies get null.
        string[] an0 = an.Split(',');
        string nm = an0[0];
        if (nm.Equals(m_dynamic_asm)) {
          {
            if (m_assembly != null) {
              return m_assembly;
            }
          }
          Assembly mpl = DefineDynamicAssembly(AppDomain.CurrentDomain,m_dynamic_asm);
          return mpl;
        }
      }
      return null;
    }

    public static Assembly TypeResolveEventHandler (object sender, ResolveEventArgs args) {
      if (((AppDomain)sender) == AppDomain.CurrentDomain) {
        return ResolveDynamicType((AppDomain)sender,args.Name);
      }
      return null;
    }

    public static Assembly ResolveDynamicType (AppDomain domain, string tyName) {
      if (domain != AppDomain.CurrentDomain) {
        return null;
      }
      if (LoadDynamicType(tyName) != null) {
        return m_assembly;
      }
      return null;
    }

    public static AssemblyBuilder DefineDynamicAssembly (AppDomain domain, string asmName) {
      AssemblyName an = new AssemblyName();
      an.Name = asmName;
      string s = domain.BaseDirectory;
      // RunAndSave with the base directory lets the assembly both run and be written to disk in
      // that directory.
      var abldr = domain.DefineDynamicAssembly(an,AssemblyBuilderAccess.RunAndSave,s);
      m_assembly_builder = abldr;
      ModuleBuilder mbldr = abldr.DefineDynamicModule(asmName,asmName+".dll");
      m_module = mbldr;
      {
        // Saved right away under m_dynamic_asm plus ".dll", not asmName, and before m_assembly is
        // set.
        m_assembly_builder.Save(m_dynamic_asm+".dll");
      }
      m_assembly = m_assembly_builder;
      return m_assembly_builder;
    }

    private static Assembly GetAssembly (string nm) {
      var asms = AppDomain.CurrentDomain.GetAssemblies();
      foreach (var asmx in asms) {
        if (asmx.GetName().Name == (nm)) {
          return asmx;
        }
      }
      // Falls back to Assembly.Load when no loaded assembly matches; Assembly.Load throws if the
      // assembly cannot be found.
      return Assembly.Load(nm);
    }

    public static Type LoadDynamicType (string nm) {
      {
        if (m_assembly == null) {
          m_assembly = GetAssembly(m_dynamic_asm);
        }
      }
      // Assembly.GetType returns null when the name is absent, which ResolveDynamicType treats as
      // unresolved.
      return m_assembly.GetType(nm);
    }

  }
}
