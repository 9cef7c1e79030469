/*
 * A named variable held in an emitted local slot. Loads and stores use local-variable instructions
 * on the LocalBuilder given at construction. With a null local, both operations emit nothing.
 */
using System;
using System.Diagnostics.SymbolStore;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using mplrun.eval;

namespace gen
{
    internal class LocalVar : MetaObj
    {
        private LocalBuilder m_local;

        public LocalVar(string nm, LocalBuilder local)
            : base(nm)
        {
            m_local = local;
        }

        public override void LdVal(IlEmit emit)
        {
            if (m_local != null)
            {
                emit.Ldloc(m_local);
            }
            GC.KeepAlive(this);
        }

        public override void StVal(IlEmit emit)
        {
            if (m_local != null)
            {
                // Pops the value on top of the evaluation stack into the local.
                emit.Stloc(m_local);
            }
            GC.KeepAlive(this);
        }
    }
}
