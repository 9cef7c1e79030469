/*
 * Holds one Dim and applies it to boxed DimVal values through dv.
 */
namespace Lorrevex
{
    internal struct EnforceOrder
    {
        public Dim m_d;
        public EnforceOrder(Dim d) { m_d = d; }
        /// <summary>
        /// Arguments of another type throw InvalidCastException at the cast.
        /// </summary>
        public DimVal dv(object v) => ((DimVal)v).dv(m_d);
    }
}
