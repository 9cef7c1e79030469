namespace mcautomation {
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System;

    /// <summary>
    /// Interop type identified by GUID, so it matches the library's interface without a separate
    /// interop assembly; it is a plain type of this assembly, so other assemblies can implement it.
    /// </summary>
    [ComImport, DefaultMember("Name"), Guid("562717B4-91AA-4A4B-B735-A4012217B9BD")]
    public interface IMathcadApplication {
        [DispId(0)]
        string Name
        {
            [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

}
