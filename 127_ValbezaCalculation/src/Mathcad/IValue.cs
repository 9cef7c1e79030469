/*
 * Declares an embedded COM interop interface exposing two read-only string properties, a value's
 * type and its text form, each fetched through its dispatch id.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Mathcad
{

    //
    // INTERFACES
    //

    [ComImport]

    [Guid("7BDE6955-0A1A-11E0-91D4-11F8E2A8C36C")]

    [TypeIdentifier]

    public interface IValue
    {
        
        /// <summary>
        /// Both getters are marshalled back as BSTR strings; the DispId values pick the COM member,
        /// so they must match.
        /// </summary>
        [DispId(1)]
        string Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1)]
            get;
        }

        [DispId(2)]
        string AsString
        {
            [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(2)]
            get;
        }
    }
}
