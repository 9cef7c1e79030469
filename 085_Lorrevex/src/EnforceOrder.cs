/*
 * Holds one Dim and applies it to each value first cast to DimVal.
 */
using Lorrevex;

namespace Lorrevex
{
    internal struct EnforceOrder
    {
        public Dim m_d;
        public EnforceOrder(Dim d)
        {
            m_d = d;
        }
        public DimVal dv(object v)
        {
            // The cast throws InvalidCastException when v is not a DimVal.
            return ((DimVal)v).dv(m_d);
        }
    }
}
