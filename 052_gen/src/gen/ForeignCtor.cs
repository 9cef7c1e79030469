/*
 * A resolved foreign identifier that names a constructor. It keeps the parameter-type signature
 * and the ConstructorInfo given at construction, and CreateMetaObj turns them into a MetaObj.
 * CacheId runs at the end of the constructor, after both fields have been set.
 */
using System;
using System.Diagnostics.SymbolStore;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using CrtImplementationDetails;
using mplrun;
using mplrun.core;
using mplrun.desynex;
using mplrun.elab;
using mplrun.elab.timing;
using mplrun.eval;
using mplrun.eval.session;
using mplrun.lang;
using mplrun.lib;
using mplrun.sem;
using mplrun.serial;

namespace gen
{
    internal class ForeignCtor : ResolvedForeignId
    {
        private Type[] m_sig;

        private ConstructorInfo m_ci;

        public ForeignCtor(string id, Type[] sig, ConstructorInfo ci)
            : base(id)
        {
            m_sig = sig;
            m_ci = ci;
            CacheId();
        }

        public override MetaObj CreateMetaObj(IlAsm bcasm)
        {
            // Unlike ForeignMethod, this factory also receives the assembler along with the
            // constructor and signature.
            MetaObj result = MetaObj.NewMetaObj(bcasm, m_ci, m_sig);
            GC.KeepAlive(this);
            return result;
        }
    }
}
