/*
 * Meta-objects that emit loads and stores for the places a value can live: static fields, instance
 * fields, properties, object-array slots, arguments and locals. The compound kinds hold a record
 * meta-object, load it before their own access, and report module scope according to it. Each
 * StVal expects the value already on the stack.
 */
using System;

using cli = System.Reflection;

namespace Generation {
  class StaticField : MetaObj {
    protected cli::FieldInfo m_field;

    public override void LdVal(IlEmit emit) {
      if (m_field != null)
	emit.Ldsfld(m_field);
    }

    public override bool ModuleScope() {
       return true;
    }                   
  }

  class TopLevelVar : StaticField {
    public override unsafe void StVal(IlEmit emit) {
      if (m_field != null) {
        void* vv = m_var;
	// Exported top-level variables get a value assertion before the store.
	if (vv != null && IlAsm.Exported(vv))
	    emit.emit_value_assertion();
	emit.Stsfld(m_field);
      }
    }
  }

  class FieldVar : MetaObj {
    private MetaObj m_record;
    private cli::FieldInfo m_field;

    public override bool ModuleScope() {
       return m_record.ModuleScope();
    }

    public override void LdVal(IlEmit emit) {
      if (m_field != null) {
	// The record is loaded before ldfld; StVal sets the value aside so the record goes below it.
	m_record.LdVal(emit);
	emit.Ldfld(m_field);
      }
    }

    public override void StVal(IlEmit emit) {
      if (m_field != null) {
	// Each store defines a new temporary of the field's type.
	cli::Emit.LocalBuilder tmp = emit.DefineLocal(m_field.FieldType);
	emit.Stloc(tmp);
	m_record.LdVal(emit);
	emit.Ldloc(tmp);
	emit.Stfld(m_field);
      }
    }
  }

  class PropertyVar : MetaObj {
      private MetaObj m_record;
      private Callable m_prop_get;
      private Type[] m_get_param;
      
      public override bool ModuleScope() {
	  return m_record.ModuleScope();
      }

      public override unsafe void LdVal(IlEmit emit) {
	  m_record.LdVal(emit);
	  Callable pget = m_prop_get;
	  // The getter is called with one argument, the record just loaded. Without a getter, the
	  // record stays on the stack.
	  if (pget != null)
	      m_prop_get.CallFunc(emit, 1, false, null, pget.ReturnType(),
				  m_get_param);
      }
  }

  class ElementVar : MetaObj {
    protected MetaObj m_record;
    protected int     m_index;
    protected Type    m_unbox;

    public override bool ModuleScope() {
       return m_record.ModuleScope();
    }

    public override Type RepresentationType() {
      return m_unbox;
    }

    public override void LdVal(IlEmit emit) {
      // Load from m_index
      //
      m_record.LdVal(emit);
      emit.emit_word(m_index);
      // Primitive types are unboxed with unbox followed by ldobj; other types stay as object with
      // no cast.
      emit.emit_instr(cli::Emit.OpCodes.Ldelem_Ref);
      // unbox
      if (m_unbox != null) {
	if (m_unbox.IsPrimitive) {
	  emit.emit_instr(cli::Emit.OpCodes.Unbox, m_unbox);
	  emit.emit_instr(cli::Emit.OpCodes.Ldobj, m_unbox);
	}
      }
    }

    public override unsafe void StVal(IlEmit emit) {
      // box
      if (m_unbox != null)
	  if (m_unbox.IsPrimitive) 
	      emit.emit_instr(cli::Emit.OpCodes.Box, m_unbox);
      // load record & store into m_index
      //
      m_record.LdVal(emit);
      emit.emit_word(m_index);
      emit.emit_call(0, cli::Emit.OpCodes.Call, 
		     HostRuntime.Run.Primitive.m_stelem_vec);
    }
  }
 
  class TopLevelElementVar : ElementVar {
      /// <summary>
      /// The ordinal of a top-level element is its slot index.
      /// </summary>
      public override int Ordinal() { return m_index; }
      public override bool ModuleScope() {
	  return true;
      }
  }

  class ArgVar : MetaObj {
    private int m_index;

    public override void LdVal(IlEmit emit) {
      emit.Ldarg(m_index);
    }

    public override void StVal(IlEmit emit) {
	emit.Starg(m_index);
    }
  }

  class LocalVar : MetaObj {
    private cli::Emit.LocalBuilder m_local;

    public LocalVar(String nm, cli::Emit.LocalBuilder local) : base(nm) {
	m_local = local;
    }

    public unsafe LocalVar(void *v, cli::Emit.LocalBuilder local) : base(v) {
	m_local = local;
    }

    public override void LdVal(IlEmit emit) {
      if (m_local != null)
	emit.Ldloc(m_local);
    }

    public override void StVal(IlEmit emit) {
      if (m_local != null)
	emit.Stloc(m_local);
    }
  }
}
