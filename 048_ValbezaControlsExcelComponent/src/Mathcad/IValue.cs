/*
 * Declares the COM interface for an exchanged value, which exposes only a read-only Type name
 * fetched through dispatch ID 1 and returned as a BSTR.
 */
namespace Mathcad;

[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("7BDE6955-0A1A-11E0-91D4-11F8E2A8C36C")]
[System.Runtime.InteropServices.TypeIdentifier]
public interface IValue
{
    [System.Runtime.InteropServices.DispId(1)]
    string Type { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.InteropServices.DispId(1)]
    get; }
}
