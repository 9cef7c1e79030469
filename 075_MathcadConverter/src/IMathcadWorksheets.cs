/*
 * Declares the COM collection of worksheets: it can be enumerated with foreach, indexed with Item,
 * and used to add, open or remove worksheets, each one returned as a Worksheet. The DefaultMember
 * attribute and DispId 0 on Item make Item the default member for late-bound callers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    /// <summary>
    /// This interface represents a collection of mathcad worksheets.
    /// </summary>
    [Guid("2E586821-5107-4A97-A894-E3D437B041E7")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    [ComImport]
    public interface IMathcadWorksheets : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, 
            MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        new IEnumerator GetEnumerator();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Add();

        /// <summary>
        /// index is an optional VARIANT; the kinds of index it accepts are decided by the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// Open takes the file name as a BSTR and returns the opened worksheet; a failing HRESULT
        /// surfaces as an exception such as COMException.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Open([MarshalAs(UnmanagedType.BStr), In] string pFileName);

        /// <summary>
        /// Remove takes the same VARIANT kind of index as Item.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Struct), In] object index);
    }
}
