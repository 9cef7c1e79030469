using MplProcBind;
using Mpl.Run;
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace gen {
  /// <summary>
  /// Represents .NET IL operation code instructions.
  /// </summary>
  class IlOpCode : Callable {
    // private data
    private OpCode[] m_op; // .NET IL opcode(s)
    private Code m_code;   // .NET IL emitter
    private int m_arity;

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
      return IlAsm.GetParameterTypes(jw);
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
      // A custom emitter takes precedence and writes its own sequence; otherwise the opcodes are
      // emitted in array order with no operands.
      if (m_code != null) {
        m_code.EmitCode(emit.GetIlGenerator());
      } else {
        // All argument values must already be on the stack, because the opcodes consume them in
        // the order they were pushed.
        for (int i = 0; i < m_op.Length; i += 1) {
          emit.emit_instr(m_op[i]);
        }
      }
    }
    /// <summary>
    /// Run-time action at the beginning of argument <i>i</i> out of <i>n</i>
    /// total arguments for applications.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="i">zero-indexed argument number</param>
    /// <param name="nargs">total number of arguments</param>
    public override void BegArg(IlEmit emit, int i, int nargs) {
      if (m_code != null) {
        // Only a custom emitter needs per-argument hooks; plain opcode lists act only once all
        // arguments are on the stack.
        m_code.BegArg(emit.GetIlGenerator(), i);
      }
    }
    /// <summary>
    /// Run-time action at the end of argument <i>i</i> out of <i>n</i>
    /// total arguments for applications.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="i">zero-indexed argument number</param>
    /// <param name="ty">MPL argument type</param>
    /// <param name="nargs">total number of arguments</param>
    public override void EndArg(IlEmit emit, int i, o ty, int nargs) {
      if (m_code != null) {
        m_code.EndArg(emit.GetIlGenerator(), i);
      }
    }
    /// <summary>
    /// Run-time action at the end of argument <i>i</i> out of <i>n</i>
    /// total arguments for applications.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="i">zero-indexed argument number</param>
    /// <param name="ty">.NET argument type</param>
    /// <param name="nargs">total number of arguments</param>
    public override void EndArg(IlEmit emit, int i, Type ty, int nargs) {
      if (m_code != null) {
        // Both EndArg overloads do the same thing, because the emitter does not care whether the
        // type is MPL or .NET.
        m_code.EndArg(emit.GetIlGenerator(), i);
      }
    }
  } // IlOpCode
} // gen
