/*
 * Proxies a symbolic engine value held as a plain object. Core and Symbolic return the same stored
 * object, and AsSymbolic returns this proxy.
 */
using System;
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class SymbolicValueProxy : ValueProxy, ISymbolicValueProxy
    {
        protected Object m_value;

        public SymbolicValueProxy(Object v, bool bSimplify, Mcd.RuntimeOptions o) : base(bSimplify, o)
        {
            m_value = v;
        }

        public override object Core
        {
            get
            {
                return m_value;
            }
        }

        public override ISymbolicValueProxy AsSymbolic
        {
            get
            {
                return this;
            }
        }

        public object Symbolic
        {
            get
            {
                return m_value;
            }
        }
    }
}
