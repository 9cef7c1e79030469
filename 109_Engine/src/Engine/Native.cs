// The native types of the engine core that the managed half holds pointers to, written in C#:
// each is a struct whose one field is a GCHandle to its managed state.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Engine
{
  static class NativeHandles
  {
    public static unsafe T* Alloc<T>(object o) where T : unmanaged
    {
      long* p = (long*)Marshal.AllocHGlobal(sizeof(long));
      *p = (long)GCHandle.ToIntPtr(GCHandle.Alloc(o));
      return (T*)p;
    }

    public static unsafe object Get(void* p) { return GCHandle.FromIntPtr((IntPtr)(*(long*)p)).Target; }

    public static unsafe void Free(void* p)
    {
      if (p == null) return;
      GCHandle.FromIntPtr((IntPtr)(*(long*)p)).Free();
      Marshal.FreeHGlobal((IntPtr)p);
    }
  }

  /// <summary>
  /// The module environment of the core: the interpreter environment holding the imported MPL
  /// modules, shared by every translation and compilation.
  /// </summary>
  public unsafe struct ModuleEnv
  {
    long m_h;

    class Data { public Hex.Environment* env; }

    public static ModuleEnv* New(Unmanaged.label_root* labels)
    {
      return NativeHandles.Alloc<ModuleEnv>(new Data { env = Hex.Environment.New() });
    }

    public Hex.Environment* Env { get { fixed (ModuleEnv* p = &this) return ((Data)NativeHandles.Get(p)).env; } }

    public static void Delete(ModuleEnv* m)
    {
      Hex.Environment.Delete(m->Env);
      NativeHandles.Free(m);
    }
  }

  namespace Unmanaged
  {
    /// <summary>
    /// The root of the label sets the core interns.
    /// </summary>
    public unsafe struct label_root
    {
      long m_h;

      public static label_root* New() { return NativeHandles.Alloc<label_root>(utl_mgd.LabelTrie.s_root); }

      public static void Delete(label_root* r) { NativeHandles.Free(r); }
    }
  }

  /// <summary>
  /// Error dictionaries and the label map helpers of the core.
  /// </summary>
  static class Utility
  {
    /// <summary>
    /// The result of a node that failed: "%errors" holding one AppException with the text, its
    /// inner exception, the argument number and the handle of the module.
    /// </summary>
    public static IDictionary variable_fail(string text, Exception inner, uint argNo, uint handle)
    {
      ArrayList errors = new ArrayList(1);
      errors.Add(new Mpl.Run.AppException(text, inner, argNo, handle));
      Hashtable d = new Hashtable(1);
      d["%errors"] = errors;
      return d;
    }

    /// <summary>
    /// Puts the errors of a failed translation, compilation or evaluation under "%errors" in d.
    /// </summary>
    public static IDictionary add_error(IDictionary d, Exception e)
    {
      ArrayList errors = new ArrayList(1);
      errors.Add(Mpl.Run.AppException.asAppException(e));
      d["%errors"] = errors;
      return d;
    }

    /// <summary>
    /// Adds the entry unless the key is there already.
    /// </summary>
    public static void SafeInsert(IDictionary d, object key, object value)
    {
      if (!d.Contains(key))
        d[key] = value;
    }
  }

  static class Scalar
  {
    /// <summary>
    /// The CLR keeps the floating-point unit in its default mode, so there is nothing to reset.
    /// </summary>
    public static void reset_fpu()
    {
    }
  }

  /// <summary>
  /// The scoping switches of the interpreter: several definitions of one name in a region, and
  /// definitions local to a program.
  /// </summary>
  static class Scope
  {
    public static bool s_multiple = true;
    public static bool s_local = true;
  }

  /// <summary>
  /// An algorithm the core detected while compiling, reported under "%algorithms".
  /// </summary>
  public class AlgoInfo
  {
    public int Region;
    public int Tag;
    public string Name;
  }

  /// <summary>
  /// A name a region defines again: its type and location before, and its new type.
  /// </summary>
  public class RedefInfo
  {
    public string Name;
    public string OldType;
    public string OldLocation;
    public string NewType;
  }
}

namespace std
{
  /// <summary>
  /// A text buffer of the core: the MPL source passed from translation to compilation.
  /// </summary>
  public unsafe struct w
  {
    long m_h;

    public static w* New(string text) { return Engine.NativeHandles.Alloc<w>(new System.Text.StringBuilder(text ?? "")); }

    public static void Delete(w* s) { Engine.NativeHandles.Free(s); }

    public string Text
    {
      get { fixed (w* p = &this) return Engine.NativeHandles.Get(p).ToString(); }
      set { fixed (w* p = &this) { var b = (System.Text.StringBuilder)Engine.NativeHandles.Get(p); b.Length = 0; b.Append(value); } }
    }
  }
}
