/*
 * A variable stored in a static field and read with Ldsfld; it always reports module scope. It
 * does not override StVal, so subclasses such as TopLevelVar supply the store.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen
{
    internal class StaticField : MetaObj
    {
        /// <summary>
        /// Protected so that subclasses can emit stores to the same field.
        /// </summary>
        protected FieldInfo m_field;

        public StaticField(FieldInfo field)
        {
            m_field = field;
        }

        public override void LdVal(IlEmit emit)
        {
            FieldInfo field = m_field;
            if (field != null)
            {
                emit.Ldsfld(field);
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool ModuleScope()
        {
            return true;
        }
    }
}
