/*
 * An element variable at top level. Its ordinal is the element index given at construction, and it
 * reports module scope whatever its record reports.
 */
using mplrun;
using mplrun.core;
using mplrun.lang;
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen
{
    internal class TopLevelElementVar : ElementVar
    {
        public TopLevelElementVar(string nm, MetaObj rec, int index, Type unbox) : base(nm, rec, index, unbox) { }

        public override int Ordinal() { return m_index; }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool ModuleScope() { return true; }
    }
}
