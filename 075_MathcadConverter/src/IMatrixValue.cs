/*
 * Declares COM access to a matrix value cell by cell, reading and writing single elements by row
 * and column, each one passed as a VARIANT.
 */
namespace MathcadConverter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("14513192-8B32-49B1-902B-289E5BCFD4F0")]
    [ComImport]
    public interface IMatrixValue : IValue
    {
        /// <summary>
        /// Elements cross as VARIANTs, so the caller casts the returned object; the valid row and
        /// column ranges are set by the COM side.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
        object GetElement([In] int row, [In] int col);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void SetElement([In] int row, [In] int col, [In, MarshalAs(UnmanagedType.Struct)] object val);
    }

}
