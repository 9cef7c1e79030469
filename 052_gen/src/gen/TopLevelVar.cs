/*
 * The store side of a top-level static-field variable. When its key is non-null and IlAsm reports
 * the key as exported, it emits a value assertion before the Stsfld.
 */
using System;
using System.Reflection.Emit;

namespace gen
{
    internal partial class TopLevelVar : StaticField
    {
        public override unsafe void StVal(IlEmit emit)
        {
            if (m_field != null)
            {
                void* key = m_var;
                if (key != null && IlAsm.Exported(key))
                {
                    emit.emit_value_assertion();
                }
                emit.Stsfld(m_field);
            }
            GC.KeepAlive(this);
        }
    }
}
