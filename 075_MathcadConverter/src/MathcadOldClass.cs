/*
 * Declares a creatable COM class by its CLSID, so new MathcadOldClass() asks COM to create the
 * object, which requires the class to be registered on the machine. Each method is extern and
 * forwarded by the runtime to the COM object, returning an int.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    [ComImport, Guid("3D370BBE-4DEE-44A0-A4D9-5577DD2DA6E1")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MathcadOldClass : IMathcad, MathcadOld
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Recalculate();

        /// <summary>
        /// GetComplex fills RealPart and ImagPart as VARIANTs for the named value, and SetComplex
        /// sends the same pair by name.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetComplex([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.Struct)] out object RealPart, [MarshalAs(UnmanagedType.Struct)] out object ImagPart);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetComplex([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.Struct), In] object RealPart, [MarshalAs(UnmanagedType.Struct), In] object ImagPart);

        /// <summary>
        /// Name is an optional VARIANT, so a caller may leave it out.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SaveAs([In][Optional][MarshalAs(UnmanagedType.Struct)] object Name);
    }
}
