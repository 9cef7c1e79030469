/*
 * A variable bound to a method argument slot. Loads and stores pass the stored index to the
 * emitter's argument instructions, and the object is kept reachable until the emit call returns.
 */
using System;
using System.Diagnostics.SymbolStore;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace gen
{
    internal class ArgVar : MetaObj
    {
        private int m_index;

        public override void LdVal(IlEmit emit)
        {
            emit.Ldarg(m_index);
            GC.KeepAlive(this);
        }

        public override void StVal(IlEmit emit)
        {
            emit.Starg(m_index);
            GC.KeepAlive(this);
        }
    }
}
