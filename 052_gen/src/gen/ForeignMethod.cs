/*
 * A resolved foreign identifier that names a method through a MethodInfo, a name and a calling
 * convention, from which CreateMetaObj builds a MetaObj. The two constructors differ only in that
 * the shorter one fixes the convention to CallConv.Foreign. Each calls CacheId last, after every
 * field has been set.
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
    internal class ForeignMethod : ResolvedForeignId
    {
        private MethodInfo m_mi;

        private string m_name;

        private CallConv m_conv;

        public ForeignMethod(string id, string name, MethodInfo mi, CallConv conv)
            : base(id)
        {
            m_mi = mi;
            m_name = name;
            m_conv = conv;
            CacheId();
        }

        public ForeignMethod(string id, string name, MethodInfo mi)
            : base(id)
        {
            m_mi = mi;
            m_name = name;
            // Omitting the convention gives the same result as passing CallConv.Foreign to the
            // four-argument constructor.
            m_conv = CallConv.Foreign;
            CacheId();
        }

        public override MetaObj CreateMetaObj(IlAsm bcasm)
        {
            MetaObj result = MetaObj.NewMetaObj(m_name, m_mi, m_conv);
            GC.KeepAlive(this);
            return result;
        }
    }
}
