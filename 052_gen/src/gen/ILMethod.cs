using MplProcBind;
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace gen {
  /// <summary>
  /// Represents .NET IL method calling.
  /// </summary>
  class IlMethod : Callable {
    // private data
    private CallConv m_cc; // calling convention
    private int m_arity;   // extra parameter in certain cases for closures

    /// <summary>
    /// Initialising constructor
    /// </summary>
    /// <param name="nm">foreign name</param>
    /// <param name="mi">.NET method info</param>
    /// <param name="cc">calling convention</param>
    public IlMethod(string nm, MethodInfo mi, CallConv cc) : base(nm, mi) {
      // The convention is kept for later: it picks the call opcode and which parameters count as
      // MPL parameters.
      m_cc = cc;
      // Under the closure passing convention the closure is already one of the method's declared
      // parameters; otherwise one extra slot is counted for it. A two-parameter static method thus
      // has arity 3, a closure passing one arity 2.
      var xtra = (cc == CallConv.ClosurePassingConvention) ? 0 : 1;
      m_arity = mi.GetParameters().Length + xtra;
    }
    /// <summary>
    /// Get the arity of the foreign method.
    /// </summary>
    public override int Arity() {
      return m_arity;
    }
    /// <summary>
    /// Get the return type of the foreign method.
    /// </summary>
    public override Type ReturnType() {
      return jw.ReturnType;
    }
    /// <summary>
    /// Get the parameter types of the foreign method as an array.
    /// </summary>
    public override Type[] MplParameterTypes() {
      var first = (m_cc == CallConv.ClosurePassingConvention) ? 1 : 0;
      // The flag is true only for the closure passing convention, so that its leading closure
      // parameter is handled differently from the others.
      return IlAsm.GetParameterTypes(jw, first != 0);
    }
    /// <summary>
    /// Get the method of the function invocation.
    /// </summary>
    /// <param name="may_emit">do we need to emit the method?</param>
    public override MethodInfo GetMethod(bool may_emit) {
      return jw;
    }
    /// <summary>
    /// Call the foreign method.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="nargs">number of arguments in application</param>
    /// <param name="tail">is the function in tail position?</param>
    /// <param name="einfo">error information</param>
    /// <param name="return_type">static return type of the function</param>
    /// <param name="parameters">static parameter types of the function</param>
    public override unsafe void CallFunc(IlEmit emit, int nargs, bool tail, 
                                         Hex.Tag* einfo, 
                                         Type return_type, Type[] parameters) {
      // The tail prefix must come directly before the call instruction, so it is emitted first.
      if (tail) {
        emit.emit_tailcall();
      }
      // Instance methods use callvirt, which also checks the receiver for null; every other
      // convention uses a plain call.
      emit.emit_call(einfo,
                     (m_cc == CallConv.InstanceConvention) 
                       ? OpCodes.Callvirt
                       : OpCodes.Call,
                     jw);
    }
    /// <summary>
    /// Invoke a MetaObj argument function, returning a MetaObj result.
    /// </summary>
    /// <param name="args">MetaObj array of arguments</param>
    /// <returns>MetaObj return value</returns>
    public override object Invoke(object[] args) {
      var mi = jw;
      if (mi != null) {
        // The method is invoked with no target, so only static methods work in compile-time
        // evaluation.
        return mi.Invoke(null, args);
      } else {
        // Raise is expected to throw; the null return only satisfies the compiler.
        IlAsm.Raise("no compile time evaluation");
        return null;
      }
    }
  } // IlMethod

  /// <summary>
  /// Represents late-bound .NET IL method calling, since the IL assembler
  /// requires the actual MethodInfo at closure conversion time, which occurs
  /// before .NET type resolution.
  /// </summary>
  class LateBoundMethod : Callable {
    // private data
    private string   m_foreign; // foreign name
    private Callable m_impl;    // resolved implementation

    /// <summary>
    /// Get the implementation of the late-bound foreign function.
    /// </summary>
    public Callable GetImpl() {
      // The lookup result is cached so that the foreign name is resolved at most once. A failed
      // lookup or a non-Callable value leaves null, and the caller then fails on the dereference.
      if (m_impl != null) return m_impl;
      var il = this.IlAssembler();
      return m_impl = il.ForeignValue(m_foreign) as Callable;
    }
    /// <summary>
    /// Get the arity of the foreign method.
    /// </summary>
    public override int Arity() {
      return GetImpl().Arity();
    }
    /// <summary>
    /// Get the return type of the foreign method.
    /// </summary>
    public override Type ReturnType() {
      return GetImpl().ReturnType();      
    }
    /// <summary>
    /// Get the parameter types of the foreign method as an array.
    /// </summary>
    public override Type[] MplParameterTypes() {
      return GetImpl().MplParameterTypes();
    }
    /// <summary>
    /// Call the foreign method.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="nargs">number of arguments in application</param>
    /// <param name="tail">is the function in tail position?</param>
    /// <param name="einfo">error information</param>
    /// <param name="return_type">static return type of the function</param>
    /// <param name="parameters">static parameter types of the function</param>
    public override unsafe void CallFunc(IlEmit emit, int nargs, bool tail, 
                                         Hex.Tag* einfo, 
                                         Type return_type, Type[] parameters) {
      GetImpl().CallFunc(emit, nargs, tail, einfo, return_type, parameters);
    }
    /// <summary>
    /// Get the method of the function invocation.
    /// </summary>
    /// <param name="may_emit">do we need to emit the method?</param>
    public override MethodInfo GetMethod(bool may_emit) {
      // The resolved method is also stored in jw, so later users of the base field see it.
      return jw = GetImpl().GetMethod(may_emit);
    }
    /// <summary>
    /// Invoke a MetaObj argument function, returning a MetaObj result.
    /// </summary>
    /// <param name="args">MetaObj array of arguments</param>
    /// <returns>MetaObj return value</returns>
    public override object Invoke(object[] args) {
      return GetImpl().Invoke(args);
    }
  } // LateBoundMethod
} // gen
