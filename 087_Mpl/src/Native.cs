// Native half of the C++/CLI image that the decompiled Module1 names but no file holds: size-only
// structs (as 008_e/src/Efi/Native.cs renders them), the CRT start-up types and the CRT's own
// module state. Nothing in this assembly runs the start-up code (the engine loads it as a plain
// managed assembly), so the members below only let Module1 compile.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
internal struct __timeb64
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct StringRoot
{
    private int _value;
}

internal enum __enative_startup_state
{
    __uninitialized
}

namespace CrtImplementationDetails
{
    internal struct Progress
    {
        internal enum State
        {
            Pending
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    internal struct LanguageSupport
    {
        private int _value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    internal struct HandleRoot
    {
        private int _value;
    }

    internal class ThisModule
    {
    }
}

namespace Efi
{
    [StructLayout(LayoutKind.Sequential, Size = 144), NativeCppClass]
    internal struct EfiCallContext
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x80), NativeCppClass]
    internal struct ImcAllocator
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
    internal struct aComplex
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
    internal struct aRealVec
    {
        private long _value;
    }

    namespace Managed
    {
        [StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
        internal struct mcComplex
        {
            private long _value;
        }
    }
}

internal partial class Module1
{
    // The CRT's per-module start-up state and exit lists.
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    internal static bool ManagedStartupDone, NativeStartupDone, CrtInitialized;
    internal static int ModuleInitCount;
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static uint __exit_list_size_m;

    internal static bool CheckManagedStartup() => false;
    internal static bool CheckNativeStartup() => false;
    internal static bool eg() => true;
    internal static void ef() { }
    internal static void RunDefaultAppDomainInit() { }
    internal static unsafe void InitializeModuleParts(CrtImplementationDetails.LanguageSupport* _this) { }
    internal static void ReleaseStartupLockIfHeld() { }
    internal static void AppDomainExitHandler() { }
    internal static void _app_exit_callback() { }
    internal static void _exit_callback() { }
    internal static unsafe void _atexit_m_appdomain(delegate*<void> f) { }
}
