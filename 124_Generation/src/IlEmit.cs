using Generation;
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using NumericCore;

namespace Generation {
  /// <summary>
  /// The interface for generating IL instructions.
  /// </summary>
  abstract class IlEmit : Callable {

    /// <summary>
    /// The <see cref="Closure"/> associated with this object.
    /// </summary>
    protected Closure outerClosure;
    /// <summary>
    /// The underlying <see cref="ILGenerator"/> used by this object to emit instructions.
    /// </summary>
    protected ILGenerator m_il;
    /// <summary>
    /// A boolean value that is true if the IL emitter can generate instructions.  It is cleared
    /// after unconditional transfers of control and set again when a label is defined.
    /// </summary>
    protected bool m_reachable;
    /// <summary>
    /// A boolean value that is true if self-tracing is enabled, causing the emitter to generate
    /// instructions for saved source information on every function call.
    /// </summary>
    protected bool m_tracing;
    /// <summary>
    /// A boolean value that is true if guarding the method is required.
    /// </summary>
    protected bool m_protected;
    /// <summary>
    /// The handle to the source code information for the block of MSL code currently being
    /// translated.
    /// </summary>
    protected int m_current_handle;
    /// <summary>
    /// Variable that receives the source information handle when tracing is enabled.
    /// </summary>
    protected MetaObj m_einfo_local;
    /// <summary>
    /// Returns the Closure associated with this instruction emitter.
    /// </summary>
    /// <returns>The Closure.</returns>
    public override Closure GetClosure() { return outerClosure; }
    /// <summary>
    /// Set the <see cref="ILGenerator"/> to be used to emit instructions.
    /// </summary>
    /// <param name="il">The <see cref="ILGenerator"/> to be used.</param>
    public void SetIlGenerator(ILGenerator il) { m_il = il; }
    /// <summary>
    /// Returns the <see cref="ILGenerator"/> used to emit instructions.
    /// </summary>
    /// <returns>The <see cref="ILGenerator"/> to be used.</returns>
    public ILGenerator GetIlGenerator() { return m_il; }
    /// <summary>
    /// Returns whether the function is in module scope.
    /// </summary>
    /// <returns>True if in module scope.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool ModuleScope() { return outerClosure.ModuleScope(); }
    /// <summary>
    /// Returns whether the function has an instance.
    /// </summary>
    /// <returns>True if it has an instance.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasInstance() { return outerClosure.HasInstance(); }
    /// <summary>
    /// Emit the code for a function prolog.  The default implementation does nothing.
    /// </summary>
    /// <param name="ilasm">The IL assembler.</param>
    /// <param name="pre">A flag passed by the caller.</param>
    public virtual void EmitProlog(IlAsm ilasm, [MarshalAs(UnmanagedType.U1)] bool pre) { }
    /// <summary>
    /// Emit the code for a function epilog.  The default implementation does nothing.
    /// </summary>
    /// <param name="ilasm">The IL assembler.</param>
    public virtual void EmitEpilog(IlAsm ilasm) { }
    /// <summary>
    /// Emit the code for the stack check.  The default implementation does nothing.
    /// </summary>
    /// <param name="ilasm">The IL assembler.</param>
    /// <param name="pre">A flag passed by the caller.</param>
    public virtual void EmitStackProbe(IlAsm ilasm, [MarshalAs(UnmanagedType.U1)] bool pre) { }
    /// <summary>
    /// Emit the code to return from the function with the return value at the top of the
    /// stack.
    /// </summary>
    public virtual void EmitReturn() {
      // Clears reachability, so anything emitted after this is dropped until a label or handler
      // block is defined.
      this.emit_return();
    }

    #region Control information

    /// <summary>
    /// Returns whether the IL emitter can emit instructions.
    /// </summary>
    /// <returns>if reachable</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Reachable() { return m_reachable; }
    /// <summary>
    /// Returns the boolean value that is true if self-tracing is enabled.
    /// </summary>
    /// <returns>if tracing is enabled</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool TracingEnabled() { return m_tracing; }
    /// <summary>
    /// Enable or disable self-tracing for this instruction emitter.
    /// </summary>
    /// <param name="trace">If self-tracing is enabled for this IL emitter.</param>
    public void EnableTracing([MarshalAs(UnmanagedType.U1)] bool trace) {
      // Only calls passed to emit_call after this point are affected; calls emitted earlier keep
      // whatever tracing setting was in force.
      this.m_tracing = trace;
    }
    /// <summary>
    /// Returns the boolean value that is true if guarding the method is required.
    /// </summary>
    /// <returns>if the method is protected.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Protected() { return m_protected; }
    /// <summary>
    /// Set the <see cref="m_protected"/> to indicate whether the method requires protection.
    /// </summary>
    /// <param name="protect">True if the method requires protection.</param>
    public void SetProtected([MarshalAs(UnmanagedType.U1)] bool protect) {
      // When set, emit_tailcall emits nothing, so calls made from a guarded method never carry the
      // tail prefix.
      this.m_protected = protect;
    }

    #endregion //Control information

    #region Calling convention

    public virtual MethodFunction GetMethodFunction() {
      IlAsm.Raise("not implemented");
      return null;
    }
    #endregion // Calling convention

    #region IL emitter interface

    #region Definitions

    /// <summary>
    /// Define a new local of the same type as the specified value.
    /// </summary>
    /// <param name="v">A pointer to the value that defines the type information.</param>
    /// <returns>The local, or null for the void type.</returns>
    public unsafe LocalBuilder DefineLocal(void* v) {
      // Only the void check differs from the Type overload; a void value yields no local, so
      // callers must accept a null result.
      Type ty = IlAsm.GetValueType(v);
      if (ty == IlAsm.VoidType())
        return null;
      else
        return m_il.DeclareLocal(ty);
    }
    /// <summary>
    /// Define a local of the specified type.
    /// </summary>
    /// <param name="ty">The type of the local to be defined.</param>
    /// <returns>The local, or null for the void type.</returns>
    public LocalBuilder DefineLocal(System.Type ty) {
      if (ty == IlAsm.VoidType())
        return null;
      else
        return m_il.DeclareLocal(ty);
    }
    /// <summary>
    /// Define a new label in the IL stream.
    /// </summary>
    /// <returns>The label.</returns>
    public Label new_label() {
      return m_il.DefineLabel();
    }
    #endregion // Definitions

    #region Labels and branches

    /// <summary>
    /// Generate a branch instruction that references a label that will be generated later.  The
    /// reachability is not changed since the branch may not be taken.
    /// </summary>
    /// <param name="op">The branch op code.</param>
    /// <returns>The label that the branch instruction references.</returns>
    public Label emit_label_ref(OpCode op) {
      // A fresh label is returned even when nothing is emitted, so the caller can still mark it
      // later and restore reachability.
      Label label = m_il.DefineLabel();
      if (m_reachable) m_il.Emit(op, label);
      return label;
    }

    /// <summary>
    /// Generate a branch instruction to the previously generated label.  The reachability is
    /// not changed since the branch may not be taken.
    /// </summary>
    /// <param name="op">The branch op code.</param>
    /// <param name="lab">the label that the branch instruction references.</param>
    /// <returns>The label.</returns>
    public Label emit_label_ref(OpCode op, Label lab) {
      // The label is returned unchanged, so a reference and its later definition can be chained
      // through one value.
      if (m_reachable) m_il.Emit(op, lab);
      return lab;
    }

    /// <summary>
    /// Emit a label definition.  Set reachability to true.  Return the label.
    /// </summary>
    /// <returns>The label.</returns>
    public Label emit_label_def() {
      Label lab = m_il.DefineLabel();
      // A label can be the target of a jump from elsewhere, so code after it is treated as
      // reachable even if the previous instruction was unconditional.
      m_il.MarkLabel(lab);
      m_current_handle = -1;
      this.m_reachable = true;
      return lab;
    }
    /// <summary>
    /// Emit a definition of a label that is referenced by a previous branch instruction.
    /// </summary>
    /// <param name="lab">The label.</param>
    /// <returns>The label.</returns>
    public Label emit_label_def(Label lab) {
      // Marking the label restores reachability whether or not any branch to it was actually
      // emitted.
      m_il.MarkLabel(lab);
      m_current_handle = -1;
      this.m_reachable = true;
      return lab;
    }
    #endregion // Labels and branches

    #region Variables

    /// <summary>
    /// Emit a load argument instruction using the prefix form. The instruction is emitted
    /// unconditionally.
    /// </summary>
    /// <param name="index">The load argument index starting from zero.</param>
    public void Ldarg(int index) {
      // Unlike most emitters here, this runs even when the current point is unreachable.
      switch (index) {
        case 0: m_il.Emit(OpCodes.Ldarg_0); break;
        case 1: m_il.Emit(OpCodes.Ldarg_1); break;
        case 2: m_il.Emit(OpCodes.Ldarg_2); break;
        case 3: m_il.Emit(OpCodes.Ldarg_3); break;
        default:
          // The unsigned cast folds the two bounds into one test. It passes for indices from -127
          // to 126, so, for example, 5 uses the one-byte form and 200 falls through to the
          // two-byte form.
          if ((uint)(index + 127) <= 126 + 127) {
            m_il.Emit(OpCodes.Ldarg_S, (byte)index);
          } else {
            // The short cast keeps only the low 16 bits, so an index above 32767 does not survive
            // this conversion intact.
            m_il.Emit(OpCodes.Ldarg, (short)index);
          }
          break;
      }
    }
    /// <summary>
    /// Emit a store argument instruction. The instruction is emitted unconditionally.
    /// </summary>
    /// <param name="index">The store argument index.</param>
    public void Starg(int index) {
      // Starg has no single-byte short forms for slots 0 to 3, so every index goes through the
      // same range test as the default case of Ldarg.
      if ((uint)(index + 127) <= 126 + 127) {
        m_il.Emit(OpCodes.Starg_S, (byte)index);
      } else {
        m_il.Emit(OpCodes.Starg, (short)index);
      }
    }
    /// <summary>
    /// Emit a load local instruction using the prefix form. If the argument is not in bounds of
    /// the prefix form it uses a load local instruction with an explicit local id. 
    /// </summary>
    /// <param name="index">The local index.</param>
    public void Ldloc(int index) {
      // Small indices use the single-byte opcodes. This overload emits even when the current point
      // is unreachable.
      switch (index) {
        case 0: m_il.Emit(OpCodes.Ldloc_0); break;
        case 1: m_il.Emit(OpCodes.Ldloc_1); break;
        case 2: m_il.Emit(OpCodes.Ldloc_2); break;
        case 3: m_il.Emit(OpCodes.Ldloc_3); break;
        default:
          // The range test matches the one in Ldarg: for example, 4 becomes Ldloc_S 4 and 300
          // becomes Ldloc 300.
          if ((uint)(index + 127) <= 126 + 127) {
            m_il.Emit(OpCodes.Ldloc_S, (byte)index);
          } else {
            m_il.Emit(OpCodes.Ldloc, (short)index);
          }
          break;
      }
    }
    /// <summary>
    /// Emit a load local instruction.
    /// </summary>
    /// <param name="lb">The local builder to load.</param>
    public void Ldloc(LocalBuilder lb) {
      // The LocalBuilder overload lets ILGenerator pick the encoding, and it respects
      // reachability, unlike the integer overload.
      var op = OpCodes.Ldloc;
      if (m_reachable) m_il.Emit(op, lb);
    }
    /// <summary>
    /// Emit a store local to locals instruction.
    /// </summary>
    /// <param name="index">The local to store.</param>
    public void Stloc(int index) {
      // The store counterpart of Ldloc(int), with the same encoding rules. It is also emitted
      // unconditionally.
      switch (index) {
        case 0: m_il.Emit(OpCodes.Stloc_0); break;
        case 1: m_il.Emit(OpCodes.Stloc_1); break;
        case 2: m_il.Emit(OpCodes.Stloc_2); break;
        case 3: m_il.Emit(OpCodes.Stloc_3); break;
        default:
          if ((uint)(index + 127) <= 126 + 127) {
            m_il.Emit(OpCodes.Stloc_S, (byte)index);
          } else {
            m_il.Emit(OpCodes.Stloc, (short)index);
          }
          break;
      }
    }
    /// <summary>
    /// Emit a store local instruction.
    /// </summary>
    /// <param name="lb">The local builder to store to.</param>
    public void Stloc(LocalBuilder lb) {
      // This is gated on reachability, unlike Stloc(int).
      var op = OpCodes.Stloc;
      if (m_reachable) m_il.Emit(op, lb);
    }
    /// <summary>
    /// Emit a load address instruction.
    /// </summary>
    /// <param name="index">The local index.</param>
    public void Ldloca(int index) {
      // This test is one-sided, so a negative index also takes the one-byte form. 126 uses
      // Ldloca_S and 127 uses Ldloca.
      if (index < 127) {
        m_il.Emit(OpCodes.Ldloca_S, (byte)index);
      } else {
        m_il.Emit(OpCodes.Ldloca, (short)index);
      }
    }
    /// <summary>
    /// Emit an instruction to load a static field.
    /// </summary>
    /// <param name="fi">The field info of the field to load.</param>
    public void Ldsfld(System.Reflection.FieldInfo fi) {
      var op = OpCodes.Ldsfld;
      if (m_reachable) m_il.Emit(op, fi);
    }
    /// <summary>
    /// Emit an instruction to store to a static field.
    /// </summary>
    /// <param name="fi">The field info of the field to store to.</param>
    public void Stsfld(System.Reflection.FieldInfo fi) {
      var op = OpCodes.Stsfld;
      if (m_reachable) m_il.Emit(op, fi);
    }
    /// <summary>
    /// Emit an instruction to load a field.
    /// </summary>
    /// <param name="fi">The field information of the field to load.</param>
    public void Ldfld(System.Reflection.FieldInfo fi) {
      var op = OpCodes.Ldfld;
      if (m_reachable) m_il.Emit(op, fi);
    }
    /// <summary>
    /// Emit an instruction to store to a field.
    /// </summary>
    /// <param name="fi">The field information of the field to store to.</param>
    public void Stfld(System.Reflection.FieldInfo fi) {
      var op = OpCodes.Stfld;
      if (m_reachable) m_il.Emit(op, fi);
    }
    /// <summary>
    /// Emit a call to the numeric value assertion run-time routine when tracing is enabled.
    /// </summary>
    public unsafe void emit_value_assertion() {
      // The call passes null source information, so under tracing it may reset the saved handle to
      // 0.
      if (m_tracing) {
        this.emit_call(null, OpCodes.Call, RuntimeSupport.NVaV());
      }
    }

    #endregion // Variables

    #region Instructions

    #region Double

    /// <summary>
    /// Emit an instruction to push a F64 value onto the stack.
    /// </summary>
    /// <param name="val">The F64 value.</param>
    public void emit_double(double val) {
      var op = OpCodes.Ldc_R8;
      if (m_reachable) m_il.Emit(op, val);
    }
    #endregion // Double

    #region NumVal, double and word instructions

    /// <summary>
    /// Emit an instruction to push a complex number value onto the stack.
    /// </summary>
    /// <param name="re">The F64 value of real part of the complex number value.</param>
    /// <param name="im">The F64 value of imaginary part of the complex number value.</param>
    public void emit_complex(double re, double im) {
      // Real is pushed before imaginary, matching the argument order handed to the NumVal
      // constructor call.
      var op1 = OpCodes.Ldc_R8;
      if (m_reachable) m_il.Emit(op1, re);
      var op2 = OpCodes.Ldc_R8;
      if (m_reachable) m_il.Emit(op2, im);
      var op3 = OpCodes.Call;
      // The two constants are consumed by a call rather than newobj, so the NumValCtor result is
      // what ends up on the stack.
      if (m_reachable) m_il.Emit(op3, IlAsm.NumValCtor());
    }

    /// <summary>
    /// Emit an instruction to push a F64 value boxed as an object onto the stack.
    /// </summary>
    /// <param name="re">The F64 value.</param>
    public void emit_Double(double re) {
      var op1 = OpCodes.Ldc_R8;
      if (m_reachable) m_il.Emit(op1, re);
      var op2 = OpCodes.Box;
      if (m_reachable) m_il.Emit(op2, IlAsm.DblType());
    }
    /// <summary>
    /// Emit an instruction to push a int value boxed as an object onto the stack.
    /// </summary>
    /// <param name="i">The int value.</param>
    public void emit_Int(int i) {
      // emit_word checks reachability itself, so the box below can be skipped in the same
      // unreachable state.
      emit_word(i);
      var op2 = OpCodes.Box;
      if (m_reachable) m_il.Emit(op2, IlAsm.IntType());
    }
    /// <summary>
    /// Emit an instruction to push a long integer onto the stack.
    /// </summary>
    /// <param name="val">The long integer value.</param>
    public void emit_word(long val) {
      // Not gated on reachability, unlike the 32-bit overload.
      m_il.Emit(OpCodes.Ldc_I8, val);
    }
    /// <summary>
    /// Emit an instruction to push a 32-bit integer onto the stack.
    /// </summary>
    /// <param name="val">The 32-bit integer value.</param>
    public void emit_word(int val) {
      // Values 0 to 8 each have a dedicated opcode with no operand, for example 7 becomes
      // Ldc_I4_7.
      switch (val) {
        case 0: { var op = OpCodes.Ldc_I4_0; if (m_reachable) m_il.Emit(op); else { } } break;
        case 1: { var op = OpCodes.Ldc_I4_1; if (m_reachable) m_il.Emit(op); else { } } break;
        case 2: { var op = OpCodes.Ldc_I4_2; if (m_reachable) m_il.Emit(op); else { } } break;
        case 3: { var op = OpCodes.Ldc_I4_3; if (m_reachable) m_il.Emit(op); else { } } break;
        case 4: { var op = OpCodes.Ldc_I4_4; if (m_reachable) m_il.Emit(op); else { } } break;
        case 5: { var op = OpCodes.Ldc_I4_5; if (m_reachable) m_il.Emit(op); else { } } break;
        case 6: { var op = OpCodes.Ldc_I4_6; if (m_reachable) m_il.Emit(op); else { } } break;
        case 7: { var op = OpCodes.Ldc_I4_7; if (m_reachable) m_il.Emit(op); else { } } break;
        case 8: { var op = OpCodes.Ldc_I4_8; if (m_reachable) m_il.Emit(op); else { } } break;
        default:
          // Values from -127 to -1 and from 9 to 126 fit the signed-byte form. The byte cast keeps
          // the low 8 bits, so -1 is stored as 0xFF.
          if ((uint)(val + 127) <= 126 + 127) {
            emit_instr(OpCodes.Ldc_I4_S, (byte)val);
          } else {
            emit_instr(OpCodes.Ldc_I4, val);
          }
          break;
      }
    }
    /// <summary>
    /// Emit an instruction to push a source information handle onto the stack.
    /// </summary>
    /// <param name="val">The handle.</param>
    public void emit_handle(int val) {
      // Handles are pushed as ordinary 32-bit integers, so small handles get the compact
      // encodings.
      emit_word(val);
    }

    #endregion // NumVal, double and word instructions

    /// <summary>
    /// Emit an instruction to push a pointer to a string literal.
    /// </summary>
    /// <param name="s">The literal string.</param>
    public void emit_string(String s) {
      var op = OpCodes.Ldstr;
      if (m_reachable) m_il.Emit(op, s);
    }
    /// <summary>
    /// Emit a return instruction.  Clear the reachable bit.
    /// </summary>
    public void emit_return() {
      var op = OpCodes.Ret;
      if (m_reachable) m_il.Emit(op);
      // Always cleared, so a return issued in unreachable code leaves the state unchanged.
      m_reachable = false;
    }

    /// <summary>
    /// Emit a leave instruction to a label.  Clear the reachable bit.
    /// </summary>
    /// <param name="lab">The label.</param>
    /// <returns>if the instruction had been emitted</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool emit_leave(Label lab) {
      // The reachability is captured before clearing it, so the caller learns whether control
      // could actually flow to the label.
      var reach = m_reachable;
      var op = OpCodes.Leave;
      if (m_reachable) m_il.Emit(op, lab);
      m_reachable = false;
      return reach;
    }
    /// <summary>
    /// Emit a unconditional branch instruction to a label.  Clear the reachable bit.
    /// </summary>
    /// <param name="lab">The label.</param>
    /// <returns>if the instruction had been emitted</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool emit_branch(Label lab) {
      // As with emit_leave, a false result means no branch was emitted and the label may have no
      // incoming edge from here.
      var reach = m_reachable;
      var op = OpCodes.Br;
      if (m_reachable) m_il.Emit(op, lab);
      m_reachable = false;
      return reach;
    }
    /// <summary>
    /// Emit a throw instruction to raise a run-time exception.  Clear the reachable bit.
    /// </summary>
    /// <param name="msg">The error message.</param>
    public void emit_raise(String msg) {
      // The message string is consumed by the exception constructor, so the order of these three
      // instructions is fixed.
      var op1 = OpCodes.Ldstr;
      if (m_reachable) m_il.Emit(op1, msg);
      var op2 = OpCodes.Newobj;
      if (m_reachable) m_il.Emit(op2, RuntimeSupport.ExceptionCtor());
      var op3 = OpCodes.Throw;
      if (m_reachable) m_il.Emit(op3);
      m_reachable = false;
    }
    /// <summary>
    /// Emit a throw instruction to rethrow the current exception. Clear the reachable bit.
    /// </summary>
    public void emit_rethrow() {
      // A new rethrow object is constructed and thrown rather than using the IL rethrow opcode.
      var op1 = OpCodes.Newobj;
      if (m_reachable) m_il.Emit(op1, RuntimeSupport.RethrowCtor());
      var op2 = OpCodes.Throw;
      if (m_reachable) m_il.Emit(op2);
      m_reachable = false;
    }

    /// <summary>
    /// Emit a throw instruction to throw a pattern match exception. Clear the reachable bit.
    /// </summary>
    public void emit_pattern_match_failure() {
      emit_raise("pattern match exception");
    }

    /// <summary>
    /// Define an exception block.
    /// </summary>
    /// <returns>The label associated with the exception block.</returns>
    public Label emit_begin_exception_block() {
      // Reachability is left unchanged, so a try entered from dead code stays dead until a label
      // or handler begins.
      return m_il.BeginExceptionBlock();
    }
    /// <summary>
    /// Begin a catch block for a specified type.  Set the reachable bit as the
    /// block is entered when an exception is caught.
    /// </summary>
    /// <param name="ty">The <see cref="Type"/> of the exception to catch.</param>
    public void emit_begin_catch_block(Type ty) {
      m_il.BeginCatchBlock(ty);
      m_current_handle = -1;
      // The handler is entered only through the exception, so it is reachable even when the end of
      // the try block was not.
      m_reachable = true;
    }
    /// <summary>
    /// Emit a filter block.
    /// </summary>
    public void emit_begin_filter_block() {
      m_il.BeginExceptFilterBlock();
      m_current_handle = -1;
      // Like a catch block, a filter is entered by the runtime rather than by a fall-through, so
      // it starts out reachable.
      m_reachable = true;
    }
    /// <summary>
    /// Define the end of a exception block.
    /// </summary>
    public void emit_end_exception_block() {
      m_il.EndExceptionBlock();
      m_current_handle = -1;
      // Code after the block is treated as reachable, because a leave from the try or handler
      // normally targets this point.
      m_reachable = true;
    }

    #endregion // Instructions

    /// <summary>
    /// Emit a call instruction.
    /// </summary>
    /// <param name="einfo">Source information, may be null.</param>
    /// <param name="op">The call instruction.</param>
    /// <param name="mi">The method to call.</param>
    public unsafe void emit_call(Hex.Tag* einfo, OpCode op, System.Reflection.MethodInfo mi) {
      // Under tracing, the source handle is stored into m_einfo_local only when it changes, so a
      // run of calls from the same source block costs one store.
      if (m_tracing) {
        uint handle;
        if (einfo != null)
          handle = Module1.my(einfo);
        else
          handle = 0;
        // The unsigned handle is compared with the int cache. A null einfo maps to handle 0, which
        // after a change is stored like any other handle.
        if (m_reachable && handle != m_current_handle) {
          m_current_handle = (int)handle;
          emit_word((int)handle);
          // The handle is pushed and stored before the call, so the callee sees the handle that
          // belongs to this call site.
          m_einfo_local.StVal(this);
        }
        if (m_reachable)
          m_il.Emit(op, mi);
      } else {
        if (m_reachable)
          m_il.Emit(op, mi);
      }
    }
    /// <summary>
    /// Emit a tailcall instruction unless the method is protected.
    /// </summary>
    public void emit_tailcall() {
      // Guarded methods skip the prefix, because a tail call would leave the protected region
      // before the call completes.
      if (!m_protected) {
        var op = OpCodes.Tailcall;
        if (m_reachable)
          m_il.Emit(op);
      }
    }

    #region Instructions with various argument types

    /// <summary>
    /// Emit an instruction with a <see cref="Type"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="ty">The type.</param>
    public void emit_instr(OpCode op, Type ty) {
      // Every overload in this region emits nothing while unreachable. The operand form is chosen
      // by the caller, not checked here.
      if (m_reachable)
        m_il.Emit(op, ty);
    }
    /// <summary>
    /// Emit an instruction to transfer control to one of several labels.
    /// </summary>
    /// <param name="op">The instruction</param>
    /// <param name="lab">The array of labels.</param>
    public void emit_instr(OpCode op, Label[] lab) {
      // This is the switch-table form. The labels must still be marked later for the method to be
      // valid.
      if (m_reachable)
        m_il.Emit(op, lab);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="System.Reflection.ConstructorInfo"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="ci">The constructor.</param>
    public void emit_instr(OpCode op, System.Reflection.ConstructorInfo ci) {
      if (m_reachable)
        m_il.Emit(op, ci);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="LocalBuilder"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="loc">The local builder.</param>
    public void emit_instr(OpCode op, LocalBuilder loc) {
      if (m_reachable)
        m_il.Emit(op, loc);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="System.Reflection.MethodInfo"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="mi">The method to call.</param>
    public void emit_instr(OpCode op, System.Reflection.MethodInfo mi) {
      if (m_reachable)
        m_il.Emit(op, mi);
    }
    /// <summary>
    /// Emit an instruction with a string argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="s">The literal string.</param>
    public void emit_instr(OpCode op, String s) {
      if (m_reachable)
        m_il.Emit(op, s);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="System.Reflection.FieldInfo"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="fi">The field info.</param>
    public void emit_instr(OpCode op, System.Reflection.FieldInfo fi) {
      if (m_reachable)
        m_il.Emit(op, fi);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="Label"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="lab">The label.</param>
    public void emit_instr(OpCode op, Label lab) {
      if (m_reachable)
        m_il.Emit(op, lab);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="double"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="d">The double argument.</param>
    public void emit_instr(OpCode op, double d) {
      if (m_reachable)
        m_il.Emit(op, d);
    }
    /// <summary>
    /// Emit an instruction with an <see cref="int"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="i">The integer argument.</param>
    public void emit_instr(OpCode op, int i) {
      if (m_reachable)
        m_il.Emit(op, i);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="short"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="i">The short integer argument.</param>
    public void emit_instr(OpCode op, short i) {
      if (m_reachable)
        m_il.Emit(op, i);
    }
    /// <summary>
    /// Emit an instruction with a <see cref="byte"/> argument.
    /// </summary>
    /// <param name="op">The instruction.</param>
    /// <param name="i">The byte argument.</param>
    public void emit_instr(OpCode op, byte i) {
      if (m_reachable)
        m_il.Emit(op, i);
    }
    /// <summary>
    /// Emit an instruction without an argument.
    /// </summary>
    /// <param name="op">The instruction to emit.</param>
    public void emit_instr(OpCode op) {
      if (m_reachable)
        m_il.Emit(op);
    }
    #endregion // Instructions with various argument types

    #endregion // IL emitter interface

    /// <summary>
    /// This is a process-wide static flag that is shared by every emitter. No code in this class
    /// reads it.
    /// </summary>
    public static bool ProbeStack = true;
  }
}
