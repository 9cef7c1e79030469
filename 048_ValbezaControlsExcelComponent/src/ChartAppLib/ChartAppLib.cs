/*
 * Declares the COM interop value types for chart trace data: a chart kind (XY or XYZ), a min/max
 * pair per axis, and a trace record that carries the axis arrays as SAFEARRAYs of doubles and the
 * unit names as BSTRs. Sequential layout with 8-byte packing fixes the field order and alignment
 * the unmanaged side reads. The TypeIdentifier attributes make each type equivalent to the
 * same-named type in any other assembly that declares it with the same scope GUID and name.
 */
using System.Runtime.InteropServices;

namespace ChartAppLib
{
    [Guid("C74514EC-3D30-4052-8A88-6AE9EFAF3DE9")]
    [TypeIdentifier("FDD264EB-CDAF-4EE4-BA41-B66FE8F03A85", "ChartAppLib.ChartAppType")]
    public enum ChartAppType
    {
        xy_chart = 0,
        xyz_chart = 1,
    }

    /// <summary>
    /// Four MinMax pairs of two doubles each, so the struct is eight doubles (64 bytes) in X, Y,
    /// Y2, Z order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("AED8E669-22C2-4574-9B82-DFD0D82FD03E")]
    [TypeIdentifier("FDD264EB-CDAF-4EE4-BA41-B66FE8F03A85", "ChartAppLib.ChartMinMax")]
    public struct ChartMinMax
    {
        public MinMax m_X;
        public MinMax m_Y;
        public MinMax m_Y2;
        public MinMax m_Z;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("77C9A57E-DBAC-4E75-93C2-5E418FC1FA85")]
    [TypeIdentifier("FDD264EB-CDAF-4EE4-BA41-B66FE8F03A85", "ChartAppLib.MinMax")]
    public struct MinMax
    {
        public double m_Min;
        public double m_Max;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("4E2EC6D0-12B0-4D02-9657-6496E6DA37AC")]
    [TypeIdentifier("FDD264EB-CDAF-4EE4-BA41-B66FE8F03A85", "ChartAppLib.TraceData")]
    public struct TraceData
    {
        /// <summary>
        /// Field order here is the marshaled order, so reordering or inserting fields changes what
        /// the unmanaged reader sees.
        /// </summary>
        public ChartAppType m_type;
        public ChartMinMax m_minMax;
        /// <summary>
        /// These lengths are separate fields, and nothing in this code ties them to the sizes of
        /// m_X, m_Y and m_Z.
        /// </summary>
        public int m_arrXLength;
        public int m_arrYLength;
        public int m_arrZLength;
        public int m_sectionLength;
        /// <summary>
        /// Each axis array marshals as a SAFEARRAY whose element type is VT_R8, a double.
        /// </summary>
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
        public double[] m_X;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
        public double[] m_Y;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
        public double[] m_Z;
        public int m_uniqueId;
        [MarshalAs(UnmanagedType.BStr)]
        public string m_xUnits;
        [MarshalAs(UnmanagedType.BStr)]
        public string m_yUnits;
        [MarshalAs(UnmanagedType.BStr)]
        public string m_zUnits;
    }
}
