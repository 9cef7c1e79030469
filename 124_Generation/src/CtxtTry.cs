namespace Generation;

using HostRuntime.Run;
using System;
using System.Reflection.Emit;

/// <summary>
/// Wraps code in a try with one catch, passing the block's value through a local slot.
/// </summary>
internal class CtxtTry : Ctxt {
	private bool m_protected;
	private Type m_type;
	private MetaObj m_BlockValue;
	/// <summary>
	/// For m_ret and m_fallthrough, 0 means the exit is unused, 1 means it uses m_label_1 and 2
	/// means m_label_2. The first exit to be claimed takes m_label_1.
	/// </summary>
	private int m_ret;
	private int m_fallthrough;
	private Label m_label_1;
	private Label m_label_2;
	private MetaObj m_ExceptionObj;
	private unsafe void* m_ExceptionVar;

	public unsafe CtxtTry(Ctxt parent, Type ty) : base(parent) {
		m_protected = false;
		m_type = ty;
		m_BlockValue = null;
		m_ret = 0;
		m_fallthrough = 0;
		m_ExceptionObj = null;
		m_ExceptionVar = (void*)0;
	}

	public override unsafe MetaObj lookup(void* key) {
		// The handler's exception variable shadows outer bindings; every other name goes to the
		// parent.
		if (m_ExceptionVar == key)
			return m_ExceptionObj;
		return Parent().lookup(key);
	}

	public override void BegCtxt(IlAsm bcasm) {
		// Note whether we're protected.
		IlEmit e = bcasm.Emitter();
		m_protected = e.Protected();
		// Marks the body as protected so nested code knows it is inside a try; EndCtxt restores
		// the saved flag.
		e.SetProtected(true);

		// Build a slot for the return value.
		m_BlockValue = DefineLetVar(IlAsm.NewName("try"), m_type);

		// Start a protected block.
		Label l = bcasm.Emitter().emit_begin_exception_block();
		m_label_1 = l;
		m_label_2 = e.new_label();
	}

	public override void EndCtxt(IlAsm bcasm) {
		// Remember whether the code's reachable.
		IlEmit e = bcasm.Emitter();
		// Read before the protection flag is restored, so the answer describes the try body.
		bool reached = e.Reachable();
		// Restore state of protection.
		bcasm.Emitter().SetProtected(m_protected);
        // If we need a return value, make sure we emit it and it's on the stack before we exit.
		if (m_ret != 0 || m_fallthrough != 0 || reached) {
			m_BlockValue.StVal(e);
			if (reached && m_ret == 1) {
				Label l = FallThroughLabel(e);
				// The fallthrough label is reached with leave, since IL cannot simply fall out of
				// a protected region.
				e.emit_leave(l);
			}
			// End the exception block.
			e.emit_end_exception_block();

			// Pick up the result.
			m_BlockValue.LdVal(e);

			if (m_ret != 0) {
				// The return instruction.
				bcasm.Return();

				// Do we need to define a fallthrough label?
				if (m_fallthrough != 0) {
					Label l = FallThroughLabel(e);
					bcasm.Emitter().emit_label_def(l);
					m_BlockValue.LdVal(e);
				}
			}
		} else {
			e.emit_end_exception_block();
		}
	}

	public unsafe void BegHandler(IlAsm bcasm, MetaObj e) {
		// Begin the handler code.
		m_ExceptionVar = (void*)0;
		m_ExceptionObj = e;
		EnterCatch(bcasm);
	}

	public unsafe void BegHandler(IlAsm bcasm, void* v) {
		// Begin the handler code.
		m_ExceptionVar = v;
		m_ExceptionObj = DefineLetVar(v);
		EnterCatch(bcasm);
	}

	public override void EmitReturn(IlEmit emit) {
		// The value is stored in the slot first, because leave empties the evaluation stack.
		m_BlockValue.StVal(emit);
		Label l = RetLabel(emit);
		emit.emit_leave(l);
	}

	public override void EmitBranch(IlEmit emit, Closure clo, Label lab) {
		// Branches out of the block must use leave rather than a plain branch.
		emit.emit_leave(lab);
	}
	private Label RetLabel(IlEmit emit) {
		switch (m_ret) {
		case 0:
			if (m_fallthrough == 1) {
				m_ret = 2;
				return m_label_2;
			}
			m_ret = 1;
			return m_label_1;
		case 1:
			return m_label_1;
		default:
			return m_label_2;
		}
	}

	private Label FallThroughLabel(IlEmit emit) {
		switch (m_fallthrough) {
		case 0:
			if (m_ret == 1) {
				m_fallthrough = 2;
				return m_label_2;
			}
			m_fallthrough = 1;
			return m_label_1;
		case 1:
			return m_label_1;
		default:
			return m_label_2;
		}
	}

	// The handler code.
	private void EnterCatch(IlAsm bcasm) {
		IlEmit emit = bcasm.Emitter();
		// Save primary result.
		m_BlockValue.StVal(emit);

		// Leave the try block.
		if (emit.Reachable()) {
			// If a return already owns m_label_1, the fallthrough is given its own label.
			if (m_ret == 1) {
				Label l = FallThroughLabel(emit);
				emit.emit_leave(l);
			} else {
				m_fallthrough = 1;
			}
		}

		// Enter the catch
		emit.emit_begin_catch_block(typeof(Exception));

		MetaObj e = m_ExceptionObj;
		if (e != null)
			e.StVal(emit);
	}
}
