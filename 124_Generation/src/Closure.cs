using Generation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Generation {
  /// <summary>
  /// The base class that provides the interface for closures.
  /// </summary>
  class Closure : MetaObj {

    /// <summary>
    /// The default closure has no ModuleScope override below it, so by default it reports module
    /// scope.
    /// </summary>
    private IlAsm m_ilasm;
    private Queue m_queue;
    /// <summary>
    /// Define a variable of the same type as the specified function.
    /// </summary>
    /// <param name="f">The function.</param>
    /// <returns>The variable definition.</returns>
    public virtual unsafe MetaObj DefineVariable(void* f) {
      // The base class raises for most definitions, so a subclass must override each kind it
      // supports.
      IlAsm.Raise("not implemented");
      return null;
    }
    /// <summary>
    /// Define a variable of the specified type.
    /// </summary>
    /// <param name="nm">The name of the variable</param>
    /// <param name="ty">The type of the variable.</param>
    /// <returns>The variable definition.</returns>
    public virtual MetaObj DefineVariable(String nm, System.Type ty) {
      IlAsm.Raise("not implemented");
      return null;
    }
    /// <summary>
    /// Define a new variable of the same type as the specified function.  The closure decides the
    /// implementation of the variable.  The default implementation calls the DefineVariable that
    /// only takes a function.
    /// </summary>
    /// <param name="f">A pointer to the function.</param>
    /// <param name="ord">The ordinal passed by the caller.</param>
    /// <returns>The variable definition.</returns>
    public virtual unsafe MetaObj DefineDynamicVariable(void* f, int ord) {
      // The ordinal is ignored by default, so dynamic and ordinary variables are the same unless a
      // subclass overrides this.
      return DefineVariable(f);
    }
    /// <summary>
    /// Define a new function of the same type as the specified function pointer.
    /// </summary>
    /// <param name="f">A pointer to the function.</param>
    /// <returns>The IL emitter of the function.</returns>
    public virtual unsafe IlEmit DefineFunction(void* f) {
      IlAsm.Raise("not implemented");
      return null;
    }
    /// <summary>
    /// Create a method of the specified name, return type and argument types.
    /// </summary>
    /// <param name="nm">The name of the method.</param>
    /// <param name="ty">The return type of the method.</param>
    /// <param name="tys">The argument types of the method.</param>
    /// <returns>The method function.</returns>
    public MethodFunction DefineMethodFunction(String nm, System.Type ty, System.Type[] tys) {
      // The closure passes itself as the owner, so the new method belongs to this closure.
      return NewMethodFunction(nm, this, ty, tys);
    }
    /// <summary>
    /// Create a method function for the specified function.
    /// </summary>
    /// <param name="f">A pointer to the function.</param>
    /// <returns>The method function.</returns>
    public unsafe MethodFunction DefineMethodFunction(void* f) {
      return NewMethodFunction(f, this);
    }

    /// <summary>
    /// Create a new method function in the specified closure.
    /// </summary>
    /// <param name="nm">The name of the method.</param>
    /// <param name="clo">The closure of the method.</param>
    /// <param name="ty">The return type of the method.</param>
    /// <param name="tys">The argument types of the method.</param>
    /// <returns>The method function.</returns>
    public virtual MethodFunction NewMethodFunction(String nm, Closure clo, System.Type ty, System.Type[] tys) {
      IlAsm.Raise("not implemented");
      return null;
    }
    /// <summary>
    /// Create a method function for the specified function in the specified closure.
    /// </summary>
    /// <param name="f">A pointer to the function.</param>
    /// <param name="clo">The closure of the method.</param>
    /// <returns>The method function.</returns>
    public virtual unsafe MethodFunction NewMethodFunction(void* f, Closure clo) {
      IlAsm.Raise("not implemented");
      return null;
    }
    #region Control information

    /// <summary>
    /// Gets the IL assembler.
    /// </summary>
    /// <returns>The IL assembler.</returns>
    public IlAsm IlAssembler() { return m_ilasm; }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool HasInstance() { return false; }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool ModuleScope() { return true; }
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Static() { return Convert.ToBoolean(Convert.ToByte(!(HasInstance())!=false?1:0)); }

    public virtual Type GetInstanceType() { return typeof(void); }
    public virtual int ClosureArgs() { return 0; }
    public virtual Type DynClosureType() { return null; }
    public virtual Type StaClosureType() { return null; }
    public virtual MetaObj[] Exports() { return new MetaObj[0]; }
    #endregion // Control information

    #region Calling convention
    public virtual IlGenMethod CreateMethod(String nm, Type rtype, Type[] actuals) {
      IlAsm.Raise("not implemented");
      return null;
    }
    #endregion // Calling convention

    #region Constant support
    public virtual MetaObj DefineConstant(double re, double im) {
      IlAsm.Raise("not implemented");
      return null;
    }
    #endregion // Constant support

    #region Module support
    public virtual ModuleBuilder Builder() {
      IlAsm.Raise("not implemented");
      return null;
    }
    #endregion // Module support

    #region update support

    public virtual IlEmit Update() {
      IlAsm.Raise("not implemented");
      return null;
    }

    public virtual System.Delegate UpdateDelegate() {
      IlAsm.Raise("not implemented");
      return null;
    }

    #endregion // update support

    #region Function values

    public virtual MetaObj DefineFunctionValue(Callable func, ftype ty) { return null; }
    public virtual void EmitFunctionInitialization(Callable func) { IlAsm.Raise("not implemented"); }
    /// <summary>
    /// Returns the parameter types of a method: the static and dynamic closure types followed
    /// by the non-void parameter types.
    /// </summary>
    /// <param name="p">A Type array of the parameters.</param>
    /// <returns>The filtered type list.</returns>
    public System.Type[] MethodParameterTypes(System.Type[] p) {
      // The static closure type comes first, then the dynamic closure type. For example, with both
      // set and parameters (double, void), the result is (sta, clo, double).
      return FilterVoid(StaClosureType(), DynClosureType(), p);
    }
    /// <summary>
    /// Returns the parameter types of a delegate: the dynamic closure type followed by the
    /// non-void parameter types.
    /// </summary>
    /// <param name="p">A Type array of the parameters.</param>
    /// <returns>The filtered type list.</returns>
    public System.Type[] DelegateParameterTypes(System.Type[] p) {
      // Delegates omit the static closure type, so they take at most one closure type before their
      // parameters.
      return FilterVoid(null, DynClosureType(), p);
    }
    /// <summary>
    /// Create a metaobject to represent the function value and queue its initialization.
    /// </summary>
    /// <param name="func">The function for which the value is created.</param>
    /// <param name="ty">The type of the IL value to be defined.</param>
    /// <returns>A MetaObj value to the IL value.</returns>
    protected MetaObj DfvImplementation(Callable func, ftype ty) {
      System.Type vt;
      // A fresh name is generated, so defining values for the same function twice does not collide
      // on field names.
      var name = IlAsm.NewName(func.Name());
      // Only func_type gets the function representation, and every other ftype is stored as a
      // delegate.
      if (ty == ftype.func_type) vt = IlAsm.FcnType(); else vt = IlAsm.DelegateType();
      var val = DefineVariable(name, vt);
      // The variable exists now, but its value is assigned later by EmitInitializations, which
      // runs in the type initializer.
      QueueInitialization(func);
      return val;
    }
    /// <summary>
    /// Emit the initializations of the function values.  They are queued up and are
    /// done in this routine.
    /// </summary>
    protected void EmitInitializations() {
      var queue = m_queue;
      // The queue is created lazily, so a closure that never defined a function value has nothing
      // to emit.
      if (queue != null && queue.Count > 0) {
        // The loop drains m_queue directly, so entries enqueued during an initialization are
        // emitted as well.
        do {
          var func = (Callable)m_queue.Dequeue();
          EmitFunctionInitialization(func);
        } while (m_queue.Count > 0);
      }
    }
    /// <summary>
    /// Filter out the void type arguments and prepend the <paramref name="sta"/> and
    /// <paramref name="clo"/> types.  The result holds <paramref name="sta"/>, then
    /// <paramref name="clo"/>, then the non-void parameter types.
    /// </summary>
    /// <param name="sta">Type of the static closure argument, this can be
    /// <c>null</c>.</param>
    /// <param name="clo">Type of the dynamic closure argument, this can be
    /// <c>null</c>.</param>
    /// <param name="p">Parameter types that should be filtered.</param>
    /// <returns>The filtered type list.</returns>
    protected static System.Type[] FilterVoid(System.Type sta, System.Type clo, System.Type[] p) {
      int k, c;
      System.Type[] r;
      int i, n = p.Length;
      // s and t are 1 when the matching closure type is present, and 0 otherwise.
      int s = (object)sta == null ? 0 : 1, t = (object)clo == null ? 0 : 1;
      int j;
      // Count the number of void parameters.
      c = 0;
      for (j = 0; j < n; j += 1) {
        if (p[j] == IlAsm.VoidType())
          c = c + 1;
      }
      // With nothing to add or remove, the caller's own array is returned rather than a copy.
      if (c + t + s == 0)
        return p; // There are no closures or void parameters to remove.
      k = 0;
      // The size is the closure slots plus the non-void parameters. For example, s=1, t=1, n=3,
      // c=1 gives 4.
      r = new System.Type[t + s - c + n]; // Allocate for result before moving parameters
      if ((object)sta != null) {
        r[0] = sta;
        k = 1;
      }
      if ((object)clo != null) {
        r[k] = clo;
        k = k + 1;
      }
      if (c == 0) {
        // Without void entries, the parameters are copied in one block starting at index s+t.
        p.CopyTo(r, t + s); // Copy the parameters after the closure types.
        return r;
      }
      for (i = 0; i < n; i += 1) {
        if (p[i] != IlAsm.VoidType()) {
          r[k] = p[i];
          k = k + 1;
        }
      }
      return r;
    }

    /// <summary>
    /// Creating the queue here keeps EmitInitializations' null check meaningful for closures
    /// without function values.
    /// </summary>
    private void QueueInitialization(Callable func) {
      if (m_queue == null)
        this.m_queue = new Queue();
      // A function that already has its function or delegate value is not queued.
      if (func.Function() == null && func.Delegate() == null)
        m_queue.Enqueue(func);
    }
    #endregion // Function values
  }
}
