// The C++ run-time start-up state and helpers of this module that the decompiled Module1.cs uses and
// no file holds. Plain stand-ins: the module's native start-up does not run here (the engine loads
// the assembly as managed code), so these keep the bookkeeping Module1.cs reads and writes.
using System;
using System.Runtime.InteropServices;

internal enum __scrt_native_startup_state
{
    uninitialized,
    initializing,
    initialized
}

namespace CrtImplementationDetails
{
    /// <summary>A type of this module, to find the module's handle.</summary>
    internal class ThisModule
    {
    }
}

internal unsafe partial class Module1
{
    // Start-up flags: managed and native start-up done (ManagedStartupDone, NativeStartupDone),
    // default domain initialised (LoadComplete), the native start-up ran in this module
    // (CrtInitialized), count of domains using the module (ModuleInitCount).
    internal static bool ManagedStartupDone;
    internal static bool NativeStartupDone;
    internal static bool LoadComplete;
    internal static bool CrtInitialized;
    internal static int ModuleInitCount;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    // The process-wide on-exit list (begin, end, capacity).
    internal static delegate*<void>* __onexitbegin_m;
    internal static delegate*<void>* __onexitend_m;
    internal static ulong __exit_list_size_m;

    /// <summary>Whether this is the default domain (the native start-up belongs there).</summary>
    internal static bool CheckManagedStartup()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    internal static bool CheckNativeStartup()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>Initialises the default domain: nothing native to run here.</summary>
    internal static void RunDefaultAppDomainInit()
    {
        LoadComplete = true;
    }

    /// <summary>Runs the module's initialisers and registers the unload events.</summary>
    internal static void InitializeModuleParts(CrtImplementationDetails.LanguageSupport* support)
    {
        RegisterUnloadEvents(support);
        initialized = 1;
    }

    /// <summary>Uninitialises the native part after the last domain left.</summary>
    internal static void ReleaseStartupLockIfHeld()
    {
        ManagedStartupDone = false;
    }

    internal static void _app_exit_callback()
    {
    }

    internal static void _exit_callback()
    {
    }

    /// <summary>The module lock object, held through a GCHandle in lockHandle.</summary>
    internal static void StoreValue(object value)
    {
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static object LookupStoredValue()
    {
        return lockHandle == null ? null : GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
    }

    internal static void ClearStoredValue()
    {
        if (lockHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
            lockHandle = null;
        }
    }

    /// <summary>std::vector's length error.</summary>
    internal static void ThrowVectorTooLong()
    {
        throw new OutOfMemoryException("vector too long");
    }

    /// <summary>A large block (4096 bytes or more) from the process heap.</summary>
    internal static void* AllocateAligned(ulong size)
    {
        return Marshal.AllocHGlobal(new IntPtr((long)size)).ToPointer();
    }

    internal static holdOnToFuncWrap*** lb(holdOnToFuncWrap*** first, holdOnToFuncWrap*** last, holdOnToFuncWrap*** dest)
    {
        long bytes = (long)last - (long)first;
        Buffer.MemoryCopy(first, dest, bytes, bytes);
        return (holdOnToFuncWrap***)((byte*)dest + bytes);
    }

    /// <summary>Releases the storage of a native vector of doubles (begin, end, capacity).</summary>
    internal static void mv(std.bk* vector)
    {
        double** v = (double**)vector;
        if (v[0] != null)
        {
            Marshal.FreeHGlobal(new IntPtr(v[0]));
        }
        v[0] = v[1] = v[2] = null;
    }
}
