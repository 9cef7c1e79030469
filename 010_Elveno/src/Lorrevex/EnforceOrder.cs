
/*
 * Keeps one Dim and passes it to DimVal.dv for each value given as object.
 */
namespace Lorrevex {
    internal struct EnforceOrder {
        public Dim m_d; public EnforceOrder (Dim d) { m_d = d; }
        /// <summary>
        /// A non-null v that is not a DimVal throws InvalidCastException.
        /// </summary>
        public DimVal dv (object v) { return ((DimVal)v).dv (m_d); }
    };
};
