/*
 * Extends the worksheets collection with Application, Parent, Count and AddFromTemplate, and
 * redeclares the base members so that this interface's own vtable lists them, keeping DispIds 0 to
 * 6 and -4 as on the base. The declaration order, not the DispId order, fixes the vtable slots, so
 * members must not be moved.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    [Guid("CDE8BEB2-5809-474F-BE84-081FAE70A558")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    [ComImport]
    public interface IMathcadWorksheets2 : IMathcadWorksheets
    {
        [DispId(1)]
        Application Application
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Count together with Item allows an indexed loop instead of foreach; the index base that
        /// Item expects is set by the COM side.
        /// </summary>
        [DispId(2)]
        int Count
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Same enumerator as the base at DispId -4, marshaled from IEnumVARIANT to IEnumerator;
        /// new hides the base declaration.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, 
            MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
        [DispId(3)]
        Application Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Add();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet Open([MarshalAs(UnmanagedType.BStr), In] string pFileName);
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Struct), In] object index);

        /// <summary>
        /// AddFromTemplate takes the template file name as a BSTR and returns the new Worksheet; it
        /// holds the last vtable slot, after Remove.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Worksheet AddFromTemplate([MarshalAs(UnmanagedType.BStr), In] string pTemplateFileName);
    }
}
