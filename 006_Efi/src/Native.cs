// Native types of the C++/CLI image that the decompiled Module1 and Efi.Core name but no file holds:
// size-only structs (as 008_e/src/Efi/Native.cs renders them) and the CRT start-up Progress enum.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _value;
}

namespace CrtImplementationDetails
{
    /// <summary>The CRT's start-up progress of the module (fields of Module1; nothing reads them).</summary>
    internal enum Progress
    {
    }
}

namespace Efi.Error
{
    /// <summary>Error slot handed by reference to the string argument check; it leaves it as it is.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct StringArgError
    {
        private long _value;
    }
}
