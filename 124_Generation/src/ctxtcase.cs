/*
 * Emits IL for a case expression whose scrutinee is on the evaluation stack, and picks the
 * dispatch by the data representation's category. The first alternative emits the test or switch.
 * Each later alternative first branches to the shared continuation label m_k_label and then
 * defines the label that reaches its own code. m_label holds one label per tag; literal and
 * unique-class chains instead reuse slot 0 as the label of the next test. m_occurs records which
 * tags have an alternative, so that a default can take the remaining ones.
 */
using System;
using System.Diagnostics;

using cli = System.Reflection;

namespace Generation {
    class CtxtCase : Ctxt {
	private DataRep m_data;
	private cli::Emit.Label[] m_label;
	/// <summary>
	/// Marks tags that got an explicit alternative; a default alternative defines the labels of all
	/// unmarked tags.
	/// </summary>
	private Boolean[] m_occurs;
	private Boolean m_default;
	private int m_alt_index;
	private int m_nalts;
	private MetaObj[] m_env;
	private cli::Emit.Label m_k_label;
	/// <summary>
	/// Set only when emit_branch reports that it emitted a branch; EndCtxt defines m_k_label only
	/// in that case.
	/// </summary>
	private Boolean m_k_label_used;

	public CtxtCase(Ctxt parent, DataRep data, int nalts) : base(parent) {
	    m_data = data;
	    m_default = false;
	    m_alt_index = 0;
	    m_nalts = nalts;
	    m_env = null;
	    m_k_label_used = false;
	    // Both arrays are indexed by tag, so every tag must lie below span.
	    int span = m_data.m_span;
	    m_label = new cli::Emit.Label[span];
	    m_occurs = new Boolean[span];
	}

	public override void BegCtxt(IlAsm bcasm) {
	    cli::Emit.Label l = bcasm.Emitter().new_label();
	    m_k_label = l;
	}

	public override void EndCtxt(IlAsm bcasm) {
	    // A failure default is added when no default was given and fewer alternatives than tags
	    // were seen, or always for doubles, since literals cannot cover every value. For example,
	    // span 3 with two constructor alternatives gives m_alt_index 2 < 3, so a default is added.
	    if (!m_default &&
		(m_alt_index < m_data.m_span ||
		 m_data.m_category == DataTypeImplementationCategory.IC_DOUBLE)) {
		// there are unmatched cases: add default
		m_nalts++;
		BegDefaultAlternative(bcasm);
		bcasm.Emitter().emit_pattern_match_failure();
	    }
	    if (m_k_label_used)
		bcasm.Emitter().emit_label_def(m_k_label);
	}    

	public override unsafe void BegConstructorAlternative(IlAsm    bcasm, 
					   void**  c, 
					   Record16B      vs) {
	    BegConstructorAlternative(bcasm,c);
	    // Deconstruct binds the constructor's fields to meta-objects in m_env, which lookup
	    // searches while this alternative is assembled.
	    m_env = bcasm.GetConRep(c).Deconstruct(bcasm.Emitter(), vs);
	}

	public override unsafe void BegConstructorAlternative(IlAsm    bcasm, 
					   void** c) {
	    m_alt_index++;
	    m_env = null;
	    IlEmit emit = bcasm.Emitter();
	    int tag = IlAsm.GetTag(c);
	    m_occurs[tag] = true;
	    if (m_alt_index == 1) {
	      switch (m_data.m_category) {
	      case DataTypeImplementationCategory.IC_NULLREFVALUE:
		// A null-reference value needs no test, so the scrutinee is just popped.
		emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		break;
	      case DataTypeImplementationCategory.IC_BITVALUE:
	        // since we have only two boolean tags, the first branch
		// jumps to the label of the other tag.
		//
		{
		    cli::Emit.Label l = emit.new_label();
		    // The label is created for the other tag. For tag 1, brfalse jumps to m_label[0] when
		    // the value is false.
		    m_label[tag==0 ? 1 : 0] = l;
		    cli::Emit.OpCode op = tag!=0 ? cli::Emit.OpCodes.Brfalse
		                                 : cli::Emit.OpCodes.Brtrue ;
		    emit.emit_instr(op, l);
		    break;
		}
	      case DataTypeImplementationCategory.IC_NULLMAYBEVALUE:
		{
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Dup);
		    cli::Emit.Label l = emit.new_label();
		    m_label[tag==0 ? 1 : 0] = l;
		    int arity = IlAsm.Arity(c);
		    // Dup keeps a copy for the alternative. An alternative with fields jumps away when the
		    // value is null. A nullary alternative jumps away when it is non-null and then pops
		    // the copy, since it has no fields to read.
		    cli::Emit.OpCode op =  arity!=0 ? cli::Emit.OpCodes.Brfalse
                                                    : cli::Emit.OpCodes.Brtrue ;
		    emit.emit_instr(op, l);
		    if (arity==0) emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		    break;
		}
	      case DataTypeImplementationCategory.IC_UNIQUECLASS:
		{
		    cli::Emit.Label l = emit.new_label();
		    m_label[0] = l;
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Dup);
		    Type repType = bcasm.GetConRep(c).RepresentationType();
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Isinst, repType);
		    // A failed isinst jumps to m_label[0]; each later alternative redefines that slot for
		    // the next test in the chain.
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Brfalse, m_label[0]);
		    if (IlAsm.Arity(c) == 0)
			emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		    break;
		}
	      case DataTypeImplementationCategory.IC_VECTOR:
	      case DataTypeImplementationCategory.IC_VARIANT:
		if (m_data.m_category == DataTypeImplementationCategory.IC_VARIANT)
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Dup);

		for (int i = 0; i < m_data.m_span; i++) {
		    cli::Emit.Label l = emit.new_label();
		    m_label[i] = l;
		}

		// The tag field is loaded and switched over all span labels. A tag out of range falls
		// through into this first alternative's code, whose label is defined right after the
		// switch.
		emit.emit_instr(System.Reflection.Emit.OpCodes.Ldfld, HostRuntime.Run.RuntimeSupport.TagField());
		emit.emit_instr(System.Reflection.Emit.OpCodes.Switch, m_label);
		emit.emit_label_def(m_label[tag]);

		// pop redundant argument
		//
		if (m_data.m_category == DataTypeImplementationCategory.IC_VARIANT
		    && IlAsm.Arity(c) == 0)
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		break;
	      }
	    } else {
	      // Control reaching here ends the previous alternative, so it branches to the
	      // continuation first.
	      m_k_label_used |= emit.emit_branch(m_k_label);
	      switch (m_data.m_category) {
	      case DataTypeImplementationCategory.IC_BITVALUE:
	      case DataTypeImplementationCategory.IC_VECTOR:
		emit.emit_label_def(m_label[tag]);
		break;
	      case DataTypeImplementationCategory.IC_NULLMAYBEVALUE:
	      case DataTypeImplementationCategory.IC_VARIANT:
		emit.emit_label_def(m_label[tag]);
		if (IlAsm.Arity(c) == 0)
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		break;
	      case DataTypeImplementationCategory.IC_UNIQUECLASS:
		emit.emit_label_def(m_label[0]);
		// A new isinst test is emitted only while alternatives remain below span; the last class
		// needs no test.
		if (m_alt_index < m_data.m_span) {
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Dup);
		    Type repType = bcasm.GetConRep(c).RepresentationType();
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Isinst, repType);
		    cli::Emit.Label label = emit.new_label();
		    m_label[0] = label;
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Brfalse, m_label[0]);
		}
		if (IlAsm.Arity(c) == 0)
		    emit.emit_instr(System.Reflection.Emit.OpCodes.Pop);
		break;
	      }
	    }
	}

	/// <summary>
	/// Each literal test dups the scrutinee, compares it with bne.un to skip to the next test in
	/// m_label[0], and pops the copy on a match.
	/// </summary>
	public override void BegLiteralAlternative(IlAsm emission, double d) {
	  IlEmit                   emit  = emission.Emitter();
	  int                      index = ++m_alt_index;
	  m_env = null;
	  if (index > 1) {
	      m_k_label_used |= emit.emit_branch(m_k_label);
	      emit.emit_label_def(m_label[0]);
	  }
	  emit.emit_instr(cli::Emit.OpCodes.Dup);
	  cli::Emit.Label lab = emit.new_label();
	  m_label[0] = lab;
	  emit.emit_double(d);
	  emit.emit_instr(cli::Emit.OpCodes.Bne_Un, m_label[0]);
	  emit.emit_instr(cli::Emit.OpCodes.Pop);
	}

	public override void BegLiteralAlternative(IlAsm emission, int i) {
	    IlEmit emit = emission.Emitter();
	    int index = ++m_alt_index;
	    m_env = null;
	    if (index > 1) {
	      m_k_label_used |= emit.emit_branch(m_k_label);
	      emit.emit_label_def(m_label[0]);
	    }

	    emit.emit_instr(cli::Emit.OpCodes.Dup);
	    cli::Emit.Label lab = emit.new_label();
	    m_label[0] = lab;
	    // Zero is tested with brtrue, which skips on any non-zero value, instead of comparing with
	    // a loaded constant.
	    if (i==0) {
		emit.emit_instr(cli::Emit.OpCodes.Brtrue, m_label[0]);
		emit.emit_instr(cli::Emit.OpCodes.Pop);
	    } else {
		emit.emit_word(i);
		emit.emit_instr(cli::Emit.OpCodes.Bne_Un, m_label[0]);
		emit.emit_instr(cli::Emit.OpCodes.Pop);
	    }
	}

	public override void BegDefaultAlternative(IlAsm bcasm) {
	    int index = ++m_alt_index;
	    m_env = null;
	    m_default = true;
	    IlEmit emit = bcasm.Emitter();
	    // A default that comes first only pops the scrutinee, unless the category is IC_VOID.
	    if (index == 1) { 
	      if (m_data.m_category != DataTypeImplementationCategory.IC_VOID)
		emit.emit_instr(cli::Emit.OpCodes.Pop);
	    } else {
	      m_k_label_used |= emit.emit_branch(m_k_label);
	      switch (m_data.m_category) {
		case DataTypeImplementationCategory.IC_BITVALUE:
		case DataTypeImplementationCategory.IC_NULLMAYBEVALUE:
		case DataTypeImplementationCategory.IC_VECTOR:
		case DataTypeImplementationCategory.IC_VARIANT:
		    // Every tag label not claimed by an explicit alternative is bound to the default's
		    // code and marked as occurring.
		    for (int i=0; i<m_data.m_span; i++) {
		       if (!m_occurs[i]) {
			 m_occurs[i] = true;
			 emit.emit_label_def(m_label[i]);
		       }
		    }
		    break;
	        case DataTypeImplementationCategory.IC_UNIQUECLASS:
	        case DataTypeImplementationCategory.IC_DOUBLE:
		    emit.emit_label_def(m_label[0]);
		    break;
	        case DataTypeImplementationCategory.IC_TUPLE:
		  break;
	      }
	      // Bit-value and vector dispatch leave no scrutinee copy at the branch targets, because
	      // brtrue, brfalse and ldfld consume it; the other categories left a copy that is popped
	      // here.
	      switch (m_data.m_category) {
	        case DataTypeImplementationCategory.IC_BITVALUE:
		case DataTypeImplementationCategory.IC_VECTOR:
		  break;
		default:
		  emit.emit_instr(cli::Emit.OpCodes.Pop);
		  break;
	      }
	    }
	}

	public override unsafe MetaObj lookup(void* var) {
	    if (m_env != null) {
		MetaObj meta = local_lookup(m_env, var);
		if (meta != null)
		    return meta;
	    } 
	    return Parent().lookup(var);
	}

	public int Span() {
	    return m_data.m_span;
	}

	/// <summary>
	/// Data with a single tag offers no real choice, so the question is deferred to the parent
	/// context.
	/// </summary>
	public override Boolean Alternative() {
	  if (m_data.m_span == 1)
	    return Parent().Alternative();
	  return true;
	}

	public static UInt64 MinTaggedSpan = 4;
    }
}
