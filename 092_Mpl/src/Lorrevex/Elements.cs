/*
 * Declares the matrix value vocabulary: a row/column selector, a flag set that mixes tag values
 * with single-bit markers, a sequential struct of ints, flags and two IntPtr fields, an
 * element-kind enum and a callback taking two ints and an object.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;

namespace Lorrevex {
    public enum MatAxis {
        Row, Col
    }

    [Flags]
    public enum Flags : int {
        ComplexMask = unchecked((int)0x7FFC0000), // complex NaN
        ComplexSnan = unchecked((int)0x7FF40000), // for Complex NaNs
        /// <summary>
        /// Same value as ComplexSnan, so an equality test on Flags matches both.
        /// </summary>
        MatrixTag   = unchecked((int)0x7FF40000),
        StringTag   = unchecked((int)0x7FF40001),
        CopyOnWrite = 0x01, // must be copied before change
        JoeyBit     = 0x02, // 1-bit flag
        Shared      = 0x04, // shared reference 
        Integral    = 0x08  // Integral
    }

    /// <summary>
    /// Sequential layout keeps the fields in their declared order, so unmanaged code sees them in
    /// that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct mat_val {
        public int m_anr;
        public Flags m_flags;
        public int m_rows;
        public int m_cols;
        public IntPtr m_rv;
        public IntPtr m_iv;
    }

    public enum ElementType {
        Double = 0,
        UnitedDouble = 1,
        Complex = 2,
        NaN = 3,
        String = 4,
        Other = 5,
    }
    public delegate void PtrDelegate(int r, int c, Object val);
}
