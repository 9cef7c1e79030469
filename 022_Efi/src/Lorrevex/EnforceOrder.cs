/*
 * Holds a Dim and passes it to the dv of each value, cast to DimVal.
 */
using System.Runtime.CompilerServices;

namespace Lorrevex
{
    internal struct EnforceOrder
    {
        public Dim m_d;
        public EnforceOrder(Dim d) { m_d = d; }
        public DimVal dv(object v) { return ((DimVal)v).dv(m_d); }
    }
}
