using Lorrevex;

namespace Lorrevex
{
    // These are just for C++ convenience
    internal struct EnforceOrder
    {
        public Dim m_d;
        public EnforceOrder(Dim d) { m_d = d; }
        /// <summary>
        /// Throws InvalidCastException unless v is a boxed DimVal.
        /// </summary>
        public DimVal dv(object v) { return ((DimVal)v).dv(m_d); }
    }
}

namespace Elveno
{
    // A sharded block implementation
    // Intended to be useful when large numbers of adds need 
    // to be performed in random order. 
    // For the solve / linear system, other methods would be more useful.
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct sMatrix
    {
        /// <summary>
        /// Only gives the struct a field; Size = 40 reserves the full 40-byte native layout.
        /// </summary>
        private long lx;
    }
}
