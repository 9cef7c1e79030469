/*
 * Wraps a primitive operation as a callable that is emitted inline instead of called. When m_code
 * is set, it writes IL straight to the underlying ILGenerator; otherwise the fixed opcode list in
 * m_op is emitted in order. The arity and type queries are answered from TargetMethod.
 */
using System;

using cli = System.Reflection;
using code = HostRuntime.Run.Code;

namespace Generation {
  class IlOpCode : Callable {
    private cli::Emit.OpCode[] m_op;
    private code m_code;
    private int  m_arity;

    public override int Arity() {
      return m_arity;
    }

    public override Type ReturnType() {
      return TargetMethod.ReturnType;
    }

    public override Type[] MplParameterTypes() {
      return IlAsm.GetParameterTypes(TargetMethod);
    }

    public override cli::MethodInfo GetMethod(bool may_emit) {
      return (cli::MethodInfo) TargetMethod;
    }

    public override unsafe void CallFunc(IlEmit emit, int nargs, bool tail,
					 Hex.Tag* einfo, Type return_type,
					 Type[] parameters) {
      // When m_code is set, m_op is ignored, and nargs, tail, einfo and the types play no part.
      if (m_code != null) {
	m_code.EmitCode(emit.GetIlGenerator());
      } else {
	for (int i = 0; i < m_op.Length; i++) 
	  emit.emit_instr(m_op[i]); 
      }
    }

    // Argument initialisation
    //
    public override void BegArg(IlEmit emit, int i, int nargs) {
      // Per-argument hooks run only for code objects; the Record16D and Type overloads of EndArg
      // do the same thing.
      if (m_code != null)
	m_code.BegArg(emit.GetIlGenerator(),i);

    }

    public override void EndArg(IlEmit emit, int i, Record16D ty, int nargs) {
      if (m_code != null)
	m_code.EndArg(emit.GetIlGenerator(),i);
    }

    public override void EndArg(IlEmit emit, int i, Type ty, int nargs) {
      if (m_code != null)
	m_code.EndArg(emit.GetIlGenerator(),i);
    }
  }
}
