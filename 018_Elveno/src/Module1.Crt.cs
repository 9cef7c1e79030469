// The C++ run-time start-up state and helpers of this module that the decompiled
// Module1.NestedCellMapsVarianceCrt.cs uses and no file holds. Plain stand-ins: the module's native
// start-up does not run here (the engine loads the assembly as managed code), so these keep the
// bookkeeping that file reads and writes.
internal unsafe partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;

    // Start-up flags: managed and native start-up done (ManagedStartupDone, NativeStartupDone),
    // default domain initialised (LoadComplete), the native start-up ran in this module
    // (CrtInitialized), count of domains using the module (ModuleInitCount).
    internal static bool ManagedStartupDone, LoadComplete, NativeStartupDone, CrtInitialized;
    internal static int ModuleInitCount;

    /// <summary>Whether this is the default domain (the native start-up belongs there).</summary>
    internal static bool CheckManagedStartup()
    {
        return System.AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    internal static bool CheckNativeStartup()
    {
        return System.AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>Initialises the default domain: nothing native to run here.</summary>
    internal static void RunDefaultAppDomainInit()
    {
        LoadComplete = true;
    }

    /// <summary>Uninitialises the native part after the last domain left.</summary>
    internal static void ReleaseStartupLockIfHeld()
    {
        ManagedStartupDone = false;
    }

    /// <summary>Keeps the message reported if the start-up step that follows fails.</summary>
    internal static void SetStringRoot(StringRoot* root, string message)
    {
    }

    /// <summary>Releases the GCHandle held at the given slot.</summary>
    internal static void FreeGCHandle(void* handle)
    {
        if (handle != null)
        {
            System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(handle)).Free();
        }
    }

    internal static void _app_exit_callback()
    {
    }

    internal static void _exit_callback()
    {
    }
}
