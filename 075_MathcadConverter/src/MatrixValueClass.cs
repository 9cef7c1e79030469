/*
 * Declares the creatable COM class behind matrix values, so new MatrixValueClass() creates a COM
 * matrix object by CLSID whose elements are read and set by row and column.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    [Guid("80455FEE-EA9E-4F37-9A0A-FB8085989F3F")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public class MatrixValueClass : IMatrixValue, MatrixValue
    {
        /// <summary>
        /// extern with InternalCall means the runtime forwards each call to the COM object; DispIds
        /// 5 and 6 match those on IMatrixValue.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetElement([In] int row, [In] int col);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetElement([In] int row, [In] int col, [In, MarshalAs(UnmanagedType.Struct)] object val);
    }
}
