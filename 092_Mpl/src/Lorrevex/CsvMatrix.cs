using System;
using System.Security;

namespace Lorrevex {
  
  [Flags]
  public enum Flags : int {
    ComplexMask = 0x7FFC0000,
    ComplexSnan = 0X7FF40000,
    /// <summary>
    /// MatrixTag has the same value as ComplexSnan, so the two names compare equal.
    /// </summary>
    MatrixTag = 0X7FF40000,
    /// <summary>
    /// StringTag sets bit 0, which is also the CopyOnWrite bit.
    /// </summary>
    StringTag = 0X7FF40001,
    CopyOnWrite = 1,
    JoeyBit = 2,
    Shared = 4,
    Integral = 8,
  }

  public delegate void PtrDelegate(int r, int c, object val);

  [Serializable]
  public struct mat_val {

    public int       RefCount;
    /// <summary>The name that compiled callers read RefCount (the allocated rows per column) under.</summary>
    public int m_anr { get { return RefCount; } set { RefCount = value; } }

    public Flags     m_flags;     /* status flags */
    public int       m_rows;     /* count of rows */
    public int       m_cols;       /* count of columns */
    public IntPtr    RealValues;  /* pointer to vector of reals */
    public IntPtr    ImagValues;       /* pointer to vector of imaginary parts */
  }
}
