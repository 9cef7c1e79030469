/*
 * A variable held in a field of another record variable, so every load and store goes through that
 * record. Its module scope is whatever the record reports. When no field is set, both LdVal and
 * StVal emit nothing.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen
{
    internal class FieldVar : MetaObj
    {
        private MetaObj m_record;

        private FieldInfo m_field;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool ModuleScope()
        {
            bool result = m_record.ModuleScope();
            GC.KeepAlive(this);
            return result;
        }

        public override void LdVal(IlEmit emit)
        {
            if (m_field != null)
            {
                // The record object goes on the stack first so that Ldfld reads the field from it.
                m_record.LdVal(emit);
                emit.Ldfld(m_field);
            }
            GC.KeepAlive(this);
        }

        public override void StVal(IlEmit emit)
        {
            if (m_field != null)
            {
                // The value already on the stack is set aside so the record can go below it, the
                // order stfld expects.
                LocalBuilder tmp = emit.DefineLocal(m_field.FieldType);
                emit.Stloc(tmp);
                m_record.LdVal(emit);
                emit.Ldloc(tmp);
                emit.Stfld(m_field);
            }
            GC.KeepAlive(this);
        }
    }
}
