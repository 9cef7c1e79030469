// Mpl compiler

using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen
{
  /// <summary>
  /// Base of a chain of nested code-generation contexts, each linked to its parent, where most
  /// queries and emit requests are passed up the chain until some subclass override answers them.
  /// </summary>
  unsafe abstract class Ctxt
  {
    private Ctxt  m_parent;
    
    public abstract void BegCtxt(IlAsm A_0);
    public abstract void EndCtxt(IlAsm A_0);

    public Ctxt(Ctxt parent)
    {
      m_parent = parent;
    }

    /// <summary>
    /// Does no local search and asks the parent, so a subclass with its own variables overrides
    /// this to look locally first.
    /// </summary>
    public virtual unsafe MetaObj lookup(void* v)
    {
      MetaObj md = m_parent.lookup(v);

      GC.KeepAlive(this);
      return md;
    }
    
    public Ctxt Parent() { return m_parent; }
    /// <summary>
    /// Recurses up the parent links and returns the outermost context, the one whose parent is
    /// null.
    /// </summary>
    public Ctxt Root()
    {
      Ctxt x = m_parent;
      
      return x!=null ? x.Root() : this;
    }

    public static MetaObj[] NewCtxtEnv(int sz) { return new MetaObj[sz]; }
    
    /// <summary>
    /// Linear scan of only the first `entries` slots, so `entries` must not exceed env.Length; the
    /// first match wins, so an earlier entry hides a later duplicate, and null means not found.
    /// </summary>
    public static unsafe MetaObj local_lookup(MetaObj[] env, int entries, void* v)
    {
      for (int k=0; k<entries; k++)
	if (env[k].IsVar(v)) return env[k];
      return null;
    }
    
    public static unsafe MetaObj local_lookup(MetaObj[] env, void* v)
    { return local_lookup(env, env.Length, v); }
    
    public virtual unsafe void DeclareFunction(int i, q a, Hex.Tag *e) {}
    public virtual IlEmit BegFunction() { return null; }
    [return: MarshalAs(UnmanagedType.U1)] // asm bool
    public virtual bool EndFunction() { return false; }
    
    /// <summary>
    /// The base versions of these hooks raise "assembly error", so only contexts that override them
    /// accept these calls.
    /// </summary>
    public virtual void BegArgs(IlAsm A_0) { IlAsm.Raise("assembly error"); GC.KeepAlive(this); }
    public virtual void BegArg(IlAsm A_0) { IlAsm.Raise("assembly error"); GC.KeepAlive(this); }
    public virtual void EndArg(IlAsm A_0, o A_1) { IlAsm.Raise("assembly error"); GC.KeepAlive(this); }
    public virtual unsafe void BegConstructorAlternative(IlAsm bcasm,
                                                         void **c, q vs) { IlAsm.Raise("assembly error"); GC.KeepAlive(this); }
    public virtual unsafe void BegConstructorAlternative(IlAsm bcasm, void **c) { IlAsm.Raise("assembly error"); GC.KeepAlive(this); }
    public virtual void BegDefaultAlternative(IlAsm A_0) { IlAsm.Raise("assembly error"); GC.KeepAlive(this);}
    public virtual void BegLiteralAlternative(IlAsm bcasm, int i) { IlAsm.Raise("assembly error"); GC.KeepAlive(this);}
    public virtual void BegLiteralAlternative(IlAsm bcasm, double d) { IlAsm.Raise("assembly error"); GC.KeepAlive(this);}
    
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool TopLevel()
    {
      Ctxt parent = m_parent;
      // Defers to ancestors; the root answers true unless a subclass overrides this.
      bool rc = parent!=null ? parent.TopLevel() : true;
      
      GC.KeepAlive(this);
      return rc;
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Alternative()
    {
      Ctxt parent = m_parent;
      // Same walk as TopLevel, but the root answers false.
      bool rc = parent!=null ? parent.Alternative() : false;
      
      GC.KeepAlive(this);
      return rc;
    }
    
    public virtual MetaObj DefineLetVar(string nm, Type ty)
    {
      Ctxt parent = m_parent;
      // Returns null when no context up to the root creates the variable.
      MetaObj o = parent!=null ? parent.DefineLetVar(nm, ty) : null;

      GC.KeepAlive(this);
      return o;
    }
    
    public virtual MetaObj DefineLetVar(void *v)
    {
      Ctxt parent = m_parent;
      MetaObj o = parent!=null ? parent.DefineLetVar(v) : null;

      GC.KeepAlive(this);
      return o;
    }

    public virtual void EmitReturn(IlEmit emit)
    {
      Ctxt parent = m_parent;
      // Passed up to the nearest context that overrides this; reaching the root with no override
      // raises an error.
      if (parent!=null)
	parent.EmitReturn(emit);
      else
	IlAsm.Raise("assembly error");
      GC.KeepAlive(this);
    }
    
    public virtual void EmitBranch(IlEmit emit, Closure clo, Label lab)
    {
      Ctxt parent = m_parent;
      // A continuation branch is only valid inside a context that overrides this, otherwise the
      // root raises the error.
      if (parent!=null)
	parent.EmitBranch(emit, clo, lab);
      else
	IlAsm.Raise("call to continuation out of scope");
      GC.KeepAlive(this);
    }
  };  // class Ctxt
}  // namespace gen
