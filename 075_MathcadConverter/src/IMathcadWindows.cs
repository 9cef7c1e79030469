/*
 * Describes a COM collection whose only member is its enumerator, so managed code can walk the
 * items with foreach, each one arriving as an object.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    [Guid("1930573C-4DB8-4EA3-83F8-F1E965C6529C")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMathcadWindows : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM id for a new enumerator; the custom marshaler turns the
        /// returned IEnumVARIANT into an IEnumerator, and new hides the IEnumerable member.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, 
            MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
