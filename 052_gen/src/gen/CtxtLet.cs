/*
 * A scope that binds one variable key to a MetaObj within a chain of parent contexts. Lookup
 * compares keys by pointer identity and falls back to the parent for any other key.
 */
using System;
using System.Diagnostics.SymbolStore;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace gen
{
    internal class CtxtLet : Ctxt
    {
        private unsafe void* m_var;

        private MetaObj m_MetaObj;

        public unsafe CtxtLet(Ctxt parent, void* v)
            : base(parent)
        {
            m_var = v;
            m_MetaObj = null;
        }

        public override unsafe MetaObj lookup(void* key)
        {
            MetaObj result;
            // Until BegCtxt runs, m_MetaObj is null, so a lookup of this key returns null.
            if (m_var == key)
            {
                result = m_MetaObj;
            }
            else
            {
                result = Parent().lookup(key);
            }
            GC.KeepAlive(this);
            return result;
        }

        public override unsafe void BegCtxt(IlAsm bcasm)
        {
            MetaObj metaObj = DefineLetVar(m_var);
            m_MetaObj = metaObj;
            // The value being bound must already be on the evaluation stack when the context
            // begins, because StVal consumes it here.
            metaObj.StVal(bcasm.Emitter());
            GC.KeepAlive(this);
        }

        public override void EndCtxt(IlAsm bcasm)
        {
        }
    }
}
