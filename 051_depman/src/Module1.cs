/*
 * Connects native structures in the depman code to managed objects and to the runtime's module
 * lifecycle. Native objects keep a GCHandle value in their first eight bytes. The handle helpers
 * create that handle with a null target, swap its target in place, read it back with a cast, and
 * free it while zeroing the slot, so one handle serves the object from allocation until its Free
 * call. The chain wrappers fetch the managed ActionChainMgd through that slot and forward each
 * call to it. The sized allocators multiply a count by a fixed element size, saturate to
 * ulong.MaxValue on overflow, and send requests of 4096 bytes or more to pi and smaller non-zero
 * ones to AllocateMemory, while the paired Free helpers pass delete the same element size. The
 * remaining methods keep load, unload and exit-callback state in fixed-address statics,
 * incrementing ModuleInitCount while loading and decrementing it on a load failure or on unload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// One-shot flag. OnAppDomainUnload swaps it to 1 with Interlocked.Exchange, so only the first
    /// caller that still sees 0 runs the unload steps, and ResetShutdownStarted puts it back to 0.
    /// FixedAddressValueType keeps the static at a fixed address.
    /// </summary>
    [FixedAddressValueType]
    internal static int shutdownStarted;

    /// <summary>
    /// Each Progress field here is set back to NotStarted by its own Reset method:
    /// ResetInitProgress, ResetTermProgress, ResetLoadProgress or ResetUnloadProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress initProgress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress termProgress;

    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0. ResetModuleLoaded clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int moduleLoaded;

    [FixedAddressValueType]
    internal static bool isUnloading;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress loadProgress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress unloadProgress;

    /// <summary>
    /// End of the app-domain exit list. _initatexit_app_domain sets it equal to
    /// __onexitbegin_app_domain, and begin equal to end marks a list with no entries yet.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value read by GetManagedValue. Null means there is no handle, and
    /// SetManagedValue clears it before it hands the new value on.
    /// </summary>
    [FixedAddressValueType]
    internal static void* managedHandle;

    /// <summary>
    /// Balances IncrementRefCount calls against DecrementRefCount calls. It is reset to 0 whenever
    /// IncrementRefCount has to create a fresh stored value.
    /// </summary>
    [FixedAddressValueType]
    internal static int refCount;

    /// <summary>
    /// Capacity of the app-domain exit list, in entries. 32 slots of 8-byte pointers exactly fill
    /// the 256 bytes that _initatexit_app_domain allocates.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit list, kept in the form returned by EncodePointer, so it has to
    /// pass through DecodePointer before it can be dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Windows API that reverses EncodePointer. A pointer passed through EncodePointer and then
    /// DecodePointer comes back unchanged.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Windows API that turns a pointer into an encoded, process-specific value. Both exit-list
    /// start pointers below are stored in this form.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NativeFreeString(sbyte* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NativeFreeBuffer(sbyte* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// The sized allocators below call this only for byte counts from 1 to 4095. A zero-byte
    /// request skips it and yields null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* AllocateMemory(ulong p0);

    /// <summary>
    /// Takes the block and its byte size. Each Free helper passes the same element size its
    /// allocator multiplies by, for example 40 bytes for eb and ec nodes and 104 for bc and bf
    /// nodes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, ulong p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeAlignedMemory(void* p0, ulong p1);

    /// <summary>
    /// ReleaseOrderLock calls this with the handle stored in the first field of a
    /// WithOrderValueLock.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ReleaseMutex(void* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DisableInterrupts(utl.InterruptControl* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetInterruptState(utl.InterruptControl* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double GetElapsedSeconds(utl.PerformanceTimer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StartTimer(utl.PerformanceTimer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void StopTimer(utl.PerformanceTimer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetTimer(utl.PerformanceTimer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe utl.PerformanceTimer* CopyTimer(utl.PerformanceTimer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// RunExitCallbacks calls this only while CrtInitialized is set.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// Calls nu on the chain, then frees its 40 bytes only when bit 0 of A_0 is set. For example,
    /// A_0 = 1 or 3 frees the memory, while A_0 = 0 or 2 leaves it allocated.
    /// </summary>
    internal static unsafe void* ReleaseChain(depman.ActionChain* a, uint A_0)
    {
        nu(a);
        var flag = ((uint)A_0 & 1) != 0;
        if (flag)
        {
            delete(a, 40ul);
        }

        // The pointer is returned in both cases. After the delete path it refers to freed memory
        // and must not be dereferenced.
        return a;
    }

    /// <summary>
    /// Like the other chain wrappers, this reads the managed ActionChainMgd through the GCHandle in
    /// the chain's first eight bytes and forwards the call. The handle must already hold the
    /// managed chain, because a null target makes the forwarded call throw NullReferenceException.
    /// </summary>
    internal static unsafe void UnloadChain(depman.ActionChain* a)
    {
        GetChainManaged((ay*)a).OnUnload();
    }

    /// <summary>
    /// Adds the scope to the managed chain's environment scopes. RemoveChainScope below forwards
    /// the matching removal for the same Scope object.
    /// </summary>
    internal static unsafe void AddChainScope(depman.ActionChain* a, depman.Scope s)
    {
        GetChainManaged((ay*)a).add_env_scope(s);
    }

    internal static unsafe void RemoveChainScope(depman.ActionChain* a, depman.Scope s)
    {
        GetChainManaged((ay*)a).remove_env_scope(s);
    }

    /// <summary>
    /// Calls oa repeatedly, passing the current chain node, the result slot a by reference and
    /// bNew. The node oa returns becomes the next input, and the loop ends when oa returns null. A
    /// null starting chain returns null without calling oa.
    /// </summary>
    internal static unsafe object ResolveChainResult(depman.ActionChain* c, bool *bNew)
    {
        object a = null;
        if (c != null)
        {
            do c = oa(c, ref a, bNew);
            while (c != null);
        }

        return a;
    }

    /// <summary>
    /// Counterpart of RegisterChainDeps below. Both only forward to the managed chain.
    /// </summary>
    internal static unsafe void UnregisterChainDeps(depman.ActionChain* a)
    {
        GetChainManaged((ay*)a).UnregisterDeps();
    }

    internal static unsafe void RegisterChainDeps(depman.ActionChain* a)
    {
        GetChainManaged((ay*)a).RegisterDeps();
    }

    /// <summary>
    /// Passes the dictionary to TreatAsReadyDeps and returns that method's result unchanged.
    /// </summary>
    internal static unsafe Dictionary<depman.CacheKey, long> TreatChainAsReady(depman.ActionChain* a, Dictionary<depman.CacheKey, long> d)
    {
        return GetChainManaged((ay*)a).TreatAsReadyDeps(d);
    }

    /// <summary>
    /// The StringVoid callback f is handed to the managed GetDeps as is.
    /// </summary>
    internal static unsafe void GetChainDeps(depman.ActionChain* a, depman.StringVoid f)
    {
        GetChainManaged((ay*)a).GetDeps(f);
    }

    internal static unsafe void AddChainStaticDep(depman.ActionChain* a, string name)
    {
        GetChainManaged((ay*)a).AddStaticDep(name);
    }

    internal static unsafe void ClearChainDeps(depman.ActionChain* a)
    {
        GetChainManaged((ay*)a).ClearDeps();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsChainUndefined(depman.ActionChain* a)
    {
        // Asks the chain's action object, not the chain itself, whether it is undefined. MarshalAs
        // U1 returns the bool to native callers as a single byte.
        return GetChainManaged((ay*)a).action().IsUndefine();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsChainChildOnly(depman.ActionChain* a)
    {
        // Same path as IsChainUndefined, querying IsChildOnly instead.
        return GetChainManaged((ay*)a).action().IsChildOnly();
    }

    /// <summary>
    /// Reads the first eight bytes of the native object as a 64-bit GCHandle value, converts it
    /// back to a GCHandle and casts its Target. A target of another type makes the cast throw
    /// InvalidCastException, and a null target returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.ActionChainMgd GetChainManaged(ay *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.ActionChainMgd)portal.Target;

    }

    /// <summary>
    /// Performs exactly the same steps as GetChainManaged.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.ActionChainMgd GetChainManagedCopy(ay *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.ActionChainMgd)portal.Target;

    }

    /// <summary>
    /// Frees the GCHandle so the managed chain no longer has a root here, then writes zero into the
    /// slot. The Get helpers must not be used on this object again until a new handle is stored.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeChainHandle(ay *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Returns 9223372036854775807 whatever a points to, which is 2^63 - 1 (long.MaxValue).
    /// </summary>
    internal static unsafe ulong GetMaxAllocationSize(NativeStd.av *a)
    {
        return 9223372036854775807ul;
    }

    internal static unsafe void ClearBxtyState(NativeStd.cf._Bxty *a) { }

    internal static unsafe void ClearCsState(NativeStd.cs *a) { }

    /// <summary>
    /// Returns 1 only when qb finds a non-null position and aie reports false for it. Because
    /// &amp;&amp; short-circuits, a null result from qb yields 0 without aie being called.
    /// </summary>
    internal static unsafe int ResolvePositionStatus(depman.DepManager *a, int scope, depman.DSym ds, depman.Position *position, depman.ResolveMode mode)
    {
        var b = qb(a, scope, ds, position, mode);
        return b != null && !aie((depman.PositionBase*)b) ? 1 : 0;
    }

    internal static unsafe void ReleaseSDef(NativeStd.dh *a)
    {
        qc((depman.SDef*)a);
    }

    internal static unsafe void ReleaseDd(NativeStd.NativeBlock24B* a)
    {
        ru(a);
    }

    /// <summary>
    /// Treats the container's first eight bytes as its node pointer and frees that node with the
    /// 40-byte eb size. The slot itself is left as it was.
    /// </summary>
    internal static unsafe void ReleaseDyNode(NativeStd.dy* a)
    {
        FreeEbNode((NativeStd.ez*)a, *(NativeStd.eb**)a);
    }

    /// <summary>
    /// Same pattern as ReleaseDyNode, freeing the first ec node with 40 bytes.
    /// </summary>
    internal static unsafe void ReleaseEeNode(NativeStd.ee* a)
    {
        FreeEcNode((NativeStd.fa*)a, *(NativeStd.ec**)a);
    }

    internal static unsafe void ReleaseEgBuffer(NativeStd.eg *a)
    {
        FreeEgBuffer(a);
    }

    /// <summary>
    /// Frees the ei node stored in the first field, using the 56-byte ei size.
    /// </summary>
    internal static unsafe void ReleaseEkNode(NativeStd.ek* a)
    {
        FreeEiNode((NativeStd.fd*)a, *(NativeStd.ei**)a);
    }

    /// <summary>
    /// Frees the el node stored in the first field, using the 48-byte el size.
    /// </summary>
    internal static unsafe void ReleaseEnNode(NativeStd.en* a)
    {
        FreeElNode((NativeStd.ff*)a, *(NativeStd.el**)a);
    }

    /// <summary>
    /// Frees the bc node stored in the first field, using the 104-byte bc size.
    /// </summary>
    internal static unsafe void ReleaseAzNode(NativeStd.az* a)
    {
        FreeBcNode((NativeStd.bh*)a, *(NativeStd.bc**)a);
    }

    /// <summary>
    /// Frees the bf node stored in the first field, using the 104-byte bf size.
    /// </summary>
    internal static unsafe void ReleaseBaNode(NativeStd.ba* a)
    {
        FreeBfNode((NativeStd.bi*)a, *(NativeStd.bf**)a);
    }

    internal static unsafe void ClearEsState(NativeStd.es *a) { }

    /// <summary>
    /// Writes the node pointer into the iterator's first eight bytes and returns the iterator so
    /// calls can be chained. _Plist is not stored.
    /// </summary>
    internal static unsafe NativeStd.eu *InitNodeIterator(NativeStd.eu* a, NativeStd.ec *_Pnode, NativeStd.ed *_Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    /// <summary>
    /// Deletes the 16-byte block whose address is in the first field, then zeroes that field, so a
    /// repeated call passes null to delete.
    /// </summary>
    internal static unsafe void FreeEgBuffer(NativeStd.eg *a)
    {
        delete((void *)(*(ulong *)a), 16ul);
        *(ulong *)a = 0ul;
    }

    /// <summary>
    /// Each dh element is 72 bytes, so the byte count is _Count * 72. Counts above
    /// 256204778801521550 (ulong.MaxValue / 72) would wrap, so the size saturates to ulong.MaxValue
    /// instead. Example: _Count = 3 gives 216 bytes from AllocateMemory, _Count = 60 gives 4320
    /// bytes from pi, and _Count = 0 gives null.
    /// </summary>
    internal static unsafe NativeStd.dh *AllocateDhNodes(NativeStd.ew* a, ulong _Count)
    {
        var num = _Count * 72ul;
        if (256204778801521550ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        // Requests of 4096 bytes or more, including the saturated ulong.MaxValue, go to pi.
        // Smaller non-zero requests go to AllocateMemory. Every allocator below uses this same
        // split.
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.dh *)result;
    }

    /// <summary>
    /// Stores the element pointer _Parg in the iterator. _Pvector is not kept.
    /// </summary>
    internal static unsafe NativeStd.dn *InitVectorIterator(NativeStd.dn* a, NativeStd.dc **_Parg, NativeStd._Container_base0* _Pvector)
    {
        *(ulong *)a = (ulong)_Parg;
        return a;
    }

    internal static unsafe void ResetRange(NativeStd.NativeBlock24B *a, NativeStd.dc **_First, NativeStd.dc **_Last) { }

    internal static unsafe NativeStd.ey *InitListIterator(NativeStd.ey* a, NativeStd.eb *_Pnode, NativeStd.dz* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    /// <summary>
    /// Elements are 8-byte pointers, and the threshold 2305843009213693951 equals ulong.MaxValue /
    /// 8. _Count = 511 needs 4088 bytes from AllocateMemory, while 512 is the first count that
    /// reaches 4096 bytes and goes to pi.
    /// </summary>
    internal static unsafe NativeStd.dh **AllocateDhPointers(NativeStd.ev* a, ulong _Count)
    {
        var num = _Count * 8ul;
        if (2305843009213693951ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.dh **)result;
    }

    internal static unsafe NativeStd.fc *InitFcIterator(NativeStd.fc* a, NativeStd.ei *_Pnode, NativeStd.ej* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    internal static unsafe NativeStd.fe *InitFeIterator(NativeStd.fe* a, NativeStd.el *_Pnode, NativeStd.em* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    internal static unsafe NativeStd.bj *InitBjIterator(NativeStd.bj* a, NativeStd.bc *_Pnode, NativeStd.bb* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    internal static unsafe NativeStd.bk *InitBkIterator(NativeStd.bk* a, NativeStd.bf *_Pnode, NativeStd.be* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    /// <summary>
    /// Proxies are 16 bytes, with the threshold at ulong.MaxValue / 16. 255 proxies need 4080
    /// bytes, and 256 is the smallest count that takes the 4096-byte pi path.
    /// </summary>
    internal static unsafe NativeStd._Container_proxy *AllocateProxies(NativeStd.fg* a, ulong _Count)
    {
        var num = _Count * 16ul;
        if (1152921504606846975ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd._Container_proxy *)result;
    }

    /// <summary>
    /// ec nodes are 40 bytes, and 461168601842738790 is ulong.MaxValue / 40 rounded down. One node
    /// needs 40 bytes from AllocateMemory, and FreeEcNode returns it with the same 40.
    /// </summary>
    internal static unsafe NativeStd.ec *AllocateEcNodes(NativeStd.fa* a, ulong _Count)
    {
        var num = _Count * 40ul;
        if (461168601842738790ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.ec *)result;
    }

    /// <summary>
    /// ei nodes are 56 bytes, with the threshold at ulong.MaxValue / 56. 73 nodes need 4088 bytes
    /// and stay on AllocateMemory, while 74 need 4144 bytes and go to pi.
    /// </summary>
    internal static unsafe NativeStd.ei *AllocateEiNodes(NativeStd.fd* a, ulong _Count)
    {
        var num = _Count * 56ul;
        if (329406144173384850ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.ei *)result;
    }

    /// <summary>
    /// el nodes are 48 bytes, with the threshold at ulong.MaxValue / 48. 85 nodes are 4080 bytes,
    /// and 86 are 4128 bytes, which goes to pi.
    /// </summary>
    internal static unsafe NativeStd.el *AllocateElNodes(NativeStd.ff* a, ulong _Count)
    {
        var num = _Count * 48ul;
        if (384307168202282325ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.el *)result;
    }

    /// <summary>
    /// bc nodes are 104 bytes. 39 nodes need 4056 bytes, while 40 need 4160 bytes and go to pi.
    /// FreeBcNode returns a single node with the same 104.
    /// </summary>
    internal static unsafe NativeStd.bc *AllocateBcNodes(NativeStd.bh* a, ulong _Count)
    {
        var num = _Count * 104ul;
        if (177372539170284150ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.bc *)result;
    }

    /// <summary>
    /// Uses the same 104-byte size and threshold as AllocateBcNodes and is paired with FreeBfNode.
    /// </summary>
    internal static unsafe NativeStd.bf *AllocateBfNodes(NativeStd.bi* a, ulong _Count)
    {
        var num = _Count * 104ul;
        if (177372539170284150ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.bf *)result;
    }

    /// <summary>
    /// eb nodes are 40 bytes and are paired with FreeEbNode. 102 nodes need 4080 bytes, and 103
    /// need 4120 bytes, which goes to pi.
    /// </summary>
    internal static unsafe NativeStd.eb *AllocateEbNodes(NativeStd.ez* a, ulong _Count)
    {
        var num = _Count * 40ul;
        if (461168601842738790ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.eb *)result;
    }

    /// <summary>
    /// Each Free node helper releases exactly one node and passes delete the element size its
    /// allocator uses. The allocator argument is not read.
    /// </summary>
    internal static unsafe void FreeEbNode(NativeStd.ez* _Al, NativeStd.eb *_Ptr)
    {
        delete(_Ptr, 40ul);
    }

    internal static unsafe void FreeEcNode(NativeStd.fa* _Al, NativeStd.ec *_Ptr)
    {
        delete(_Ptr, 40ul);
    }

    internal static unsafe void FreeEiNode(NativeStd.fd* _Al, NativeStd.ei *_Ptr)
    {
        delete(_Ptr, 56ul);
    }

    internal static unsafe void FreeElNode(NativeStd.ff* _Al, NativeStd.el *_Ptr)
    {
        delete(_Ptr, 48ul);
    }

    internal static unsafe void FreeBcNode(NativeStd.bh* _Al, NativeStd.bc *_Ptr)
    {
        delete(_Ptr, 104ul);
    }

    internal static unsafe void FreeBfNode(NativeStd.bi* _Al, NativeStd.bf *_Ptr)
    {
        delete(_Ptr, 104ul);
    }

    /// <summary>
    /// Pointers to dc are 8 bytes each, with the same threshold and 4096-byte split as
    /// AllocateDhPointers.
    /// </summary>
    internal static unsafe NativeStd.dc **AllocateDcPointers(NativeStd.eh* a, ulong _Count)
    {
        var num = _Count * 8ul;
        if (2305843009213693951ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.dc **)result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreRangesEqual(NativeStd.ab _First1, NativeStd.ab _Last1, NativeStd.ab _First2, NativeStd.ab _Last2)
    {
        // Passes a default-constructed ak tag to xv together with both ranges and returns xv's
        // result.
        var tag = default(NativeStd.ak);
        return xv(_First1, _Last1, _First2, _Last2, tag);
    }

    internal static unsafe void InitDjTag(NativeStd.dj *a, NativeStd._Not_a_node_tag A_0) { }

    internal static unsafe void InitDkTag(NativeStd.dk *a, NativeStd._Not_a_node_tag A_0) { }

    internal static unsafe void InitDxTag(NativeStd.dx *a, NativeStd._Not_a_node_tag A_0) { }

    internal static unsafe void InitCiTag(NativeStd.ci *a, NativeStd._Not_a_node_tag A_0) { }

    internal static unsafe void InsertEiNode(NativeStd.ek *a, NativeStd.ei *_Pnode)
    {
        FreeEiNode((NativeStd.fd*)a, _Pnode);
    }

    internal static unsafe void InsertEiNodeAt(NativeStd.dr *a, NativeStd.ei *_Newnode)
    {
        FreeEiNode((NativeStd.fd*)a, _Newnode);
    }

    internal static unsafe void InsertElNode(NativeStd.en *a, NativeStd.el *_Pnode)
    {
        FreeElNode((NativeStd.ff*)a, _Pnode);
    }

    internal static unsafe void InsertElNodeAt(NativeStd.dv *a, NativeStd.el *_Newnode)
    {
        FreeElNode((NativeStd.ff*)a, _Newnode);
    }

    /// <summary>
    /// Frees a single eb node through FreeEbNode, reinterpreting the container pointer as the
    /// allocator pointer.
    /// </summary>
    internal static unsafe void EraseEbNode(NativeStd.dy *a, NativeStd.eb *_Pnode)
    {
        FreeEbNode((NativeStd.ez*)a, _Pnode);
    }

    internal static unsafe void EraseEcNode(NativeStd.ee *a, NativeStd.ec *_Pnode)
    {
        FreeEcNode((NativeStd.fa*)a, _Pnode);
    }

    internal static unsafe void EraseBcNode(NativeStd.az *a, NativeStd.bc *_Pnode)
    {
        FreeBcNode((NativeStd.bh*)a, _Pnode);
    }

    internal static unsafe void EraseBfNode(NativeStd.ba *a, NativeStd.bf *_Pnode)
    {
        FreeBfNode((NativeStd.bi*)a, _Pnode);
    }

    internal static unsafe void EraseEbNodeAt(NativeStd.er *a, NativeStd.eb *_Pnode)
    {
        FreeEbNode((NativeStd.ez*)a, _Pnode);
    }

    internal static unsafe void EraseChNode(NativeStd.cg* a, NativeStd.ch* _Pnode)
    {
        FreeChNode((NativeStd.ck*)a, _Pnode);
    }

    internal static unsafe void ClearIteratorBase(NativeStd._Iterator_base12 *a) { }

    /// <summary>
    /// ch nodes are 64 bytes, and 288230376151711743 is ulong.MaxValue / 64. 63 nodes (4032 bytes)
    /// stay below the pi threshold, while 64 nodes (4096 bytes) reach it.
    /// </summary>
    internal static unsafe NativeStd.ch *AllocateChNodes(NativeStd.ck* a, ulong _Count)
    {
        var num = _Count * 64ul;
        if (288230376151711743ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.ch *)result;
    }

    /// <summary>
    /// Frees the node whose pointer sits in the list's first field, using the 64-byte ch size.
    /// </summary>
    internal static unsafe void FreeChNodes(NativeStd.cg *a)
    {
        FreeChNode((NativeStd.ck*)a, *(NativeStd.ch**)a);
    }

    internal static unsafe void FreeChNode(NativeStd.ck* _Al, NativeStd.ch *_Ptr)
    {
        delete(_Ptr, 64ul);
    }

    internal static unsafe NativeStd.cm *InitChIterator(NativeStd.cm* a, NativeStd.ch *_Pnode, NativeStd.cj* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    internal static unsafe void ClearCpBxtyState(NativeStd.cp._Bxty *a) { }

    internal static unsafe void ClearCqState(NativeStd.cq *a) { }

    /// <summary>
    /// Returns 9223372036854775806, which is one less than the 2^63 - 1 returned by
    /// GetMaxAllocationSize.
    /// </summary>
    internal static unsafe ulong GetMaxChCount(NativeStd.cl *a)
    {
        return 9223372036854775806ul;
    }

    /// <summary>
    /// Chars take two bytes each, and counts above 9223372036854775807 (ulong.MaxValue / 2)
    /// saturate. 2047 chars need 4094 bytes from AllocateMemory, and 2048 chars are the first count
    /// to reach 4096 bytes.
    /// </summary>
    internal static unsafe char *AllocateCharBuffer(NativeStd.cr* a, ulong _Count)
    {
        var num = _Count * 2ul;
        if (9223372036854775807ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (char *)result;
    }

    internal static unsafe void ReleaseGkBuffer(NativeStd.gk* a)
    {
        FreeGlBuffer((NativeStd.gl*)a);
    }

    /// <summary>
    /// Deletes a 24-byte block through the pointer in the first field. Unlike FreeEgBuffer, it
    /// leaves that field as it was.
    /// </summary>
    internal static unsafe void FreeGlBuffer(NativeStd.gl *a)
    {
        delete((void *)(*(ulong *)a), 24ul);
    }

    internal static unsafe void ReleaseGoNode(NativeStd.go *a)
    {
        FreeGmNode((NativeStd.gt*)a, *(NativeStd.gm**)a);
    }

    internal static unsafe void ReleaseErNode(NativeStd.er *a)
    {
        FreeEbNode((NativeStd.ez*)a, *(NativeStd.eb**)a);
    }

    /// <summary>
    /// Deletes one 24-byte gq node.
    /// </summary>
    internal static unsafe void FreeGqNode(NativeStd.gk *a, NativeStd.gq *_Pnode)
    {
        delete(_Pnode, 24ul);
    }

    internal static unsafe NativeStd.gs *InitGmIterator(NativeStd.gs* a, NativeStd.gm *_Pnode, NativeStd.gn* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    /// <summary>
    /// gq nodes are 24 bytes, with the threshold at ulong.MaxValue / 24. 170 nodes are 4080 bytes,
    /// and 171 are 4104 bytes, which goes to pi.
    /// </summary>
    internal static unsafe NativeStd.gq *AllocateGqNodes(NativeStd.gr* a, ulong _Count)
    {
        var num = _Count * 24ul;
        if (768614336404564650ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.gq *)result;
    }

    /// <summary>
    /// gm nodes are 48 bytes, with the same size and threshold as AllocateElNodes. FreeGmNode
    /// releases each one with 48.
    /// </summary>
    internal static unsafe NativeStd.gm *AllocateGmNodes(NativeStd.gt* a, ulong _Count)
    {
        var num = _Count * 48ul;
        if (384307168202282325ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.gm *)result;
    }

    internal static unsafe void FreeGmNode(NativeStd.gt* _Al, NativeStd.gm *_Ptr)
    {
        delete(_Ptr, 48ul);
    }

    internal static unsafe void EraseGmNode(NativeStd.go *a, NativeStd.gm *_Pnode)
    {
        FreeGmNode((NativeStd.gt*)a, _Pnode);
    }

    internal static unsafe void InsertGmNodeAt(NativeStd.gj *a, NativeStd.gm *_Newnode)
    {
        FreeGmNode((NativeStd.gt*)a, _Newnode);
    }

    /// <summary>
    /// Passes the handle stored in the lock's first field to ReleaseMutex and discards the int that
    /// ReleaseMutex returns.
    /// </summary>
    internal static unsafe void ReleaseOrderLock(WithOrderValueLock *a)
    {
        ReleaseMutex(*(void **)a);
    }

    /// <summary>
    /// Constructs a NodeQueueImp from the same thread context, task queue and mutex and returns it
    /// as a NodeQueue.
    /// </summary>
    internal static depman.NodeQueue CreateNodeQueue(depman.SharedThreadContext tc, utl_mgd.TaskQueue c, utl_mgd.SafeMutex m)
    {
        return new depman.NodeQueueImp(tc, c, m);
    }

    /// <summary>
    /// Frees the list's first node through FreeHjNode with the 48-byte hj size.
    /// </summary>
    internal static unsafe void FreeHlNodes(NativeStd.hl* a)
    {
        FreeHjNode((NativeStd.hp*)a, *(NativeStd.hj**)a);
    }

    internal static unsafe void ResetQentryRange(NativeStd.NativeBlock24A *a, depman.qentry *_First, depman.qentry *_Last) { }

    internal static unsafe NativeStd.ho *InitHoIterator(NativeStd.ho* a, NativeStd.hj *_Pnode, NativeStd.hk* _Plist)
    {
        *(ulong *)a = (ulong)_Pnode;
        return a;
    }

    /// <summary>
    /// hj nodes are 48 bytes, with the same arithmetic as AllocateElNodes: 85 nodes stay below 4096
    /// bytes and 86 go to pi.
    /// </summary>
    internal static unsafe NativeStd.hj *AllocateHjNodes(NativeStd.hp* a, ulong _Count)
    {
        var num = _Count * 48ul;
        if (384307168202282325ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (NativeStd.hj *)result;
    }

    /// <summary>
    /// Walks the InnerException chain from e and returns true at the first SafeAbortException; a
    /// null e returns false. Only the InnerException link is followed, so inner exceptions of an
    /// AggregateException after its first are not examined.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsSafeAbort(Exception e)
    {
        while (e != null)
        {
            if (e is depman.SafeAbortException)
            {
                return true;
            }

            e = e.InnerException;
        }

        return false;
    }

    /// <summary>
    /// Same walk as ContainsSafeAbort, looking for DepNeededException instead.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsDepNeeded(Exception e)
    {
        while (e != null)
        {
            if (e is depman.DepNeededException)
            {
                return true;
            }

            e = e.InnerException;
        }

        return false;
    }

    /// <summary>
    /// Returns the first DepNeededException on the chain, starting with e itself. It returns null
    /// when e is null or no link on the chain matches.
    /// </summary>
    internal static depman.DepNeededException GetDepNeededException(Exception e)
    {
        if (e != null)
        {
            depman.DepNeededException found;
            // The loop ends either when the cast succeeds or when the next InnerException is null,
            // and in the second case found is still null.
            do found = (e as depman.DepNeededException);
            while (found == null && (e = e.InnerException) != null);
            return found;
        }

        return null;
    }

    internal static unsafe void FreeHjNode(NativeStd.hp* _Al, NativeStd.hj *_Ptr)
    {
        delete(_Ptr, 48ul);
    }

    /// <summary>
    /// qentry elements are 16 bytes. 255 entries are 4080 bytes, and 256 reach 4096 bytes and go to
    /// pi.
    /// </summary>
    internal static unsafe depman.qentry *AllocateQentries(NativeStd.hi* a, ulong _Count)
    {
        var num = _Count * 16ul;
        if (1152921504606846975ul < _Count)
        {
            num = ulong.MaxValue;
        }

        void* result;
        if (num >= 4096ul)
        {
            result = pi(num);
        }
        else
        {
            result = num != 0ul ? AllocateMemory(num) : null;
        }

        return (depman.qentry *)result;
    }

    internal static unsafe void ClearHsState(NativeStd.hs *a) { }

    internal static unsafe void EraseHjNode(NativeStd.hl* a, NativeStd.hj *_Pnode)
    {
        FreeHjNode((NativeStd.hp*)a, _Pnode);
    }

    internal static unsafe void InsertHjNodeAt(NativeStd.hh *a, NativeStd.hj *_Newnode)
    {
        FreeHjNode((NativeStd.hp*)a, _Newnode);
    }

    internal static unsafe void ReleasePositionBase(depman.PositionBase *a) { }

    /// <summary>
    /// Same handle-slot pattern as GetChainManaged, casting the target to NodeTimer.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.NodeTimer GetNodeTimer(hu *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.NodeTimer)portal.Target;

    }

    [SecuritySafeCritical]
    internal static unsafe depman.NodeTimer GetNodeTimerCopy(hu *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.NodeTimer)portal.Target;

    }

    /// <summary>
    /// Replaces the target of the existing handle in place, so the slot value stays the same and
    /// native code holding it sees the new timer. The slot must already hold a handle from
    /// AllocateNodeTimerHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hu *SetNodeTimer(hu *a, depman.NodeTimer t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    /// <summary>
    /// Frees the handle and zeroes the slot, ending the life that AllocateNodeTimerHandle started.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeNodeTimerHandle(hu *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the SafeEvent target through the handle in the first eight bytes. The Set and Free
    /// helpers for hv follow the same in-place and zeroing rules as those for NodeTimer.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe utl_mgd.SafeEvent GetSafeEvent(hv *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (utl_mgd.SafeEvent)portal.Target;

    }

    [SecuritySafeCritical]
    internal static unsafe utl_mgd.SafeEvent GetSafeEventCopy(hv *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (utl_mgd.SafeEvent)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hv *SetSafeEvent(hv *a, utl_mgd.SafeEvent t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSafeEventHandle(hv *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the TreatedReadyInvalidCallback target through the handle in the first eight bytes. A
    /// delegate of another type makes the cast throw.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.TreatedReadyInvalidCallback GetInvalidCallback(hw *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.TreatedReadyInvalidCallback)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hw *SetInvalidCallback(hw *a, depman.TreatedReadyInvalidCallback t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeInvalidCallbackHandle(hw *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the InterruptCallback stored by SetInterruptCallback. The slot must hold a handle from
    /// AllocateInterruptCallbackHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.InterruptCallback GetInterruptCallback(hx *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.InterruptCallback)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hx *SetInterruptCallback(hx *a, depman.InterruptCallback t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeInterruptCallbackHandle(hx *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the PosQueueCallback stored by SetPosQueueCallback. After FreePosQueueCallbackHandle
    /// the slot is zero and must not be read.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.PosQueueCallback GetPosQueueCallback(hy *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.PosQueueCallback)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hy *SetPosQueueCallback(hy *a, depman.PosQueueCallback t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePosQueueCallbackHandle(hy *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the PosCallback target through the handle slot. GetPosCallbackCopy below performs the
    /// same steps.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.PosCallback GetPosCallback(hz *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.PosCallback)portal.Target;

    }

    [SecuritySafeCritical]
    internal static unsafe depman.PosCallback GetPosCallbackCopy(hz *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.PosCallback)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hz *SetPosCallback(hz *a, depman.PosCallback t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePosCallbackHandle(hz *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the LabeledDictionary target. The hv-style Set and Free pairing applies to the ia slot
    /// too.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe utl_mgd.LabeledDictionary GetLabeledDictionary(ia *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (utl_mgd.LabeledDictionary)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ia *SetLabeledDictionary(ia *a, utl_mgd.LabeledDictionary t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeLabeledDictionaryHandle(ia *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the Scope target from the handle in the ib slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.Scope GetScope(ib *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.Scope)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ib *SetScope(ib *a, depman.Scope t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeScopeHandle(ib *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the target of the ic slot's handle as a non-generic ICollection.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ICollection GetCollection(ic *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (ICollection)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ic *SetCollection(ic *a, ICollection t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeCollectionHandle(ic *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Reads the SEnvironment target from the handle in the id slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.SEnvironment GetEnvironment(id *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (depman.SEnvironment)portal.Target;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe id *SetEnvironment(id *a, depman.SEnvironment t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeEnvironmentHandle(id *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its value in the slot. The
    /// matching Set method then fills the target without reallocating, and the handle stays alive
    /// until the matching Free call releases it.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hu *AllocateNodeTimerHandle(hu *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hv *AllocateSafeEventHandle(hv *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hw *AllocateInvalidCallbackHandle(hw *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hx *AllocateInterruptCallbackHandle(hx *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hy *AllocatePosQueueCallbackHandle(hy *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hz *AllocatePosCallbackHandle(hz *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ia *AllocateLabeledDictionaryHandle(ia *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ib *AllocateScopeHandle(ib *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ic *AllocateCollectionHandle(ic *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe id *AllocateEnvironmentHandle(id *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    /// <summary>
    /// Untyped version of the allocation helpers, used with GetHandleTarget, SetHandleTarget and
    /// FreeHandle for any object.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ht *AllocateHandle(ht *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    /// <summary>
    /// Same walk as ContainsSafeAbort. Because "is" also matches derived types, any subclass of
    /// DepException counts, and the same holds for the other two searches.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsDepException(Exception e)
    {
        while (e != null)
        {
            if (e is depman.DepException)
            {
                return true;
            }

            e = e.InnerException;
        }

        return false;
    }

    /// <summary>
    /// Returns the target as object, without a cast.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe object GetHandleTarget(ht *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return portal.Target;

    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ht *SetHandleTarget(ht *a, object t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(ht *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    /// <summary>
    /// Always throws. Both the primary and the nested exception are passed to the new exception, so
    /// neither is lost.
    /// </summary>
    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadFailure(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadFailureWithInner(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Registers the handler with the module uninitializer. FailUnloadRegistration passes
    /// OnAppDomainUnload here.
    /// </summary>
    internal static void AddUnloadHandler(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns true only when __scrt_native_dllmain_reason is greater than 1; the values 0 and 1
    /// give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        int result;
        if (__scrt_native_dllmain_reason > 1u)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result != 0;
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void *cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunExitCallbacks()
    {
        // Exit callbacks run when CheckManagedStartup holds and ManagedStartupDone is clear. They
        // also run when CheckNativeStartup holds, NativeStartupDone is clear and native startup is
        // still uninitialized.
        var b = (CheckManagedStartup() && !ManagedStartupDone) || ((CheckNativeStartup() && !NativeStartupDone) && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
        // The round trip through a byte leaves the value of b unchanged.
        return (byte)(b ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsShutdownComplete()
    {
        return LoadComplete;
    }

    /// <summary>
    /// Each Reset method below puts one static back to its initial value with a plain store,
    /// without Interlocked.
    /// </summary>
    internal static void ResetModuleLoaded()
    {
        moduleLoaded = 0;
    }

    internal static void ResetShutdownStarted()
    {
        shutdownStarted = 0;
    }

    internal static void ResetUnloading()
    {
        isUnloading = false;
    }

    internal static void ResetLoadProgress()
    {
        loadProgress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetInitProgress()
    {
        initProgress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetUnloadProgress()
    {
        unloadProgress = CrtImplementationDetails.Progress.NotStarted;
    }

    internal static void ResetTermProgress()
    {
        termProgress = CrtImplementationDetails.Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal static unsafe void FailDefaultAppDomainInit(CrtImplementationDetails.LanguageSupport *a)
    {
        // The message is set before RunDefaultAppDomainInit runs, so if RunDefaultAppDomainInit
        // fails the error that surfaces carries this text.
        SetLoadErrorMessage((StringRoot *)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FailUnloadRegistration(CrtImplementationDetails.LanguageSupport *a)
    {
        // As in FailDefaultAppDomainInit, the message is stored first, so a failure while
        // registering OnAppDomainUnload reports this text.
        SetLoadErrorMessage((StringRoot *)a, "The C++ module failed to load during registration for the unload events.\n");
        AddUnloadHandler(OnAppDomainUnload);
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    { 
        _app_exit_callback();
    }

    /// <summary>
    /// The per-module exit callbacks run first. _cexit runs only when CrtInitialized is set, and
    /// native startup is then marked uninitialized so it is not torn down a second time.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int RunExitCallbacks(void *cookie)
    {
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            CrtInitialized = false;
        }

        // NativeStartupDone is cleared whether or not _cexit ran.
        NativeStartupDone = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnAppDomainUnload(object A_0, EventArgs A_1)
    {
        // moduleLoaded must be non-zero, and Exchange returns the old value. Repeated or
        // concurrent unload events therefore see 1 and skip the body, and only the first one runs
        // it.
        if (moduleLoaded != 0 && Interlocked.Exchange(ref shutdownStarted, 1) == 0)
        {
            // The decrement comes before the app exit callback. ReleaseStartupLockIfHeld runs only
            // for the call that brings ModuleInitCount down to zero.
            var num = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallback();
            if (num)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ReleaseLoadLock(CrtImplementationDetails.LanguageSupport *a, Exception innerException)
    {
        // Undoes the ModuleInitCount increment made by LoadNativeModule. If the decrement, the
        // exit callback or the lock release throws, the new failure is wrapped together with the
        // original innerException, so neither is lost.
        try
        {
            var num = (Interlocked.Decrement(ref ModuleInitCount) == 0) ? 1 : 0;
            RunAppExitCallback();
            if ((byte)num != 0)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception e)
        {
            // A managed exception from the cleanup becomes the nested exception.
            ThrowNestedLoadFailure(innerException, e);
        }
        catch
        {
            // A thrown object that is not an Exception cannot be passed on, so the nested slot is
            // null.
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    /// <summary>
    /// Creates the handle that holds the load error message. It has to run before
    /// SetLoadErrorMessage or GetLoadErrorMessage, which both read the slot.
    /// </summary>
    [SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport *AllocateLoadHandle(CrtImplementationDetails.LanguageSupport *a)
    {
        AllocateErrorHandle((StringRoot *)a);
        return a;
    }

    /// <summary>
    /// Frees the message handle and zeroes the slot, so the message can no longer be read
    /// afterwards.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void FreeLoadHandle(CrtImplementationDetails.LanguageSupport *a)
    {
        FreeErrorHandle((StringRoot *)a);
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void LoadNativeModule(CrtImplementationDetails.LanguageSupport *a)
    {
        // Records whether ModuleInitCount was incremented, so the catch blocks know whether to
        // undo it.
        var flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The generic message is set before loading starts, so a failure anywhere in
            // InitializeModuleParts reports at least this text. Steps that set their own message
            // replace it.
            SetLoadErrorMessage((StringRoot *)a, "The C++ module failed to load.\n");
            // Putting the increment in the finally block of a constrained region means it and the
            // flag update cannot be split by an asynchronous abort. Because of that, flag tells
            // the truth about whether ModuleInitCount needs to be decremented again.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {

            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                flag = true;
            }

            // Any exception from this point on reaches the catch blocks with flag already true.
            InitializeModuleParts(a);
        }
        catch (Exception innerException)
        {
            // The decrement happens only if the increment took place. Skipping this check would
            // push ModuleInitCount below its real count.
            if (flag)
            {
                ReleaseLoadLock(a, innerException);
            }

            // Rethrows as a ModuleLoadException carrying the most recent message stored in the
            // handle, with the original exception as its inner exception.
            ThrowModuleLoadFailureWithInner(GetLoadErrorMessage((StringRoot *)a), innerException);
        }
        catch
        {
            // Same handling for thrown objects that are not Exception, with no inner exception.
            if (flag)
            {
                ReleaseLoadLock(a, (Exception)null);
            }

            ThrowModuleLoadFailureWithInner(GetLoadErrorMessage((StringRoot *)a), (Exception)null);
        }
    }

    /// <summary>
    /// Reads the message string from the GCHandle in the first eight bytes of a. Callers pass a
    /// LanguageSupport reinterpreted as this StringRoot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetLoadErrorMessage(StringRoot *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        return (string)portal.Target;

    }

    /// <summary>
    /// Stores the message in place without reallocating the handle, so a later message replaces an
    /// earlier one.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot *SetLoadErrorMessage(StringRoot *a, string t)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Target = t;
        return a;

    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeErrorHandle(StringRoot *a)
    {
        var ptr = new IntPtr((*(long*)a));
        var portal = (GCHandle)ptr;
        portal.Free();
        *(ulong*)a = 0ul;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot *AllocateErrorHandle(StringRoot *a)
    {
        var b = GCHandle.Alloc(null);
        *(void**)a = ((IntPtr)b).ToPointer();
        return a;

    }

    /// <summary>
    /// Returns the stored handle boxed as a GCHandle value, or null when managedHandle is null.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType GetManagedValue()
    {
        if (managedHandle != null)
        {
            var ptr = new IntPtr(managedHandle);
            return GCHandle.FromIntPtr(ptr);
        }

        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void SetManagedValue(object value)
    {
        // The stored handle is cleared before StoreValue receives the new value.
        managedHandle = null;
        StoreValue(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasManagedValue()
    {
        int result;
        // Whether a value exists is decided by LookupStoredValue, not by managedHandle.
        if (LookupStoredValue() == null)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte)result != 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void IncrementRefCount()
    {
        // The first call while no value is stored creates a new object and resets the count, so
        // the count is 1 afterwards, and later calls only increment. Example: three calls give 3,
        // and three DecrementRefCount calls bring it back to 0 and clear the value.
        if (!HasManagedValue())
        {
            SetManagedValue(new object());
            refCount = 0;
        }

        refCount++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementRefCount()
    {
        // When the count reaches zero ClearStoredValue is called. Calling this method more times
        // than IncrementRefCount drives the count negative, and ClearStoredValue is not called in
        // that case.
        refCount--;
        if (refCount == 0)
        {
            ClearStoredValue();
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureManagedValue()
    {
        // Increments before checking, so each call has to be balanced by one ReleaseRefCount even
        // when the check reports false.
        IncrementRefCount();
        return HasManagedValue();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseRefCount()
    {
        DecrementRefCount();
    }

    /// <summary>
    /// Allocates 256 bytes of unmanaged memory for the exit list, stores the encoded start in both
    /// begin and end to mark an empty list, and sets the capacity to 32, which is 256 / 8 bytes per
    /// function pointer. Returns 1 on that path, and 0 with nothing allocated when
    /// EnsureManagedValue reports false.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        var b = true;
        var result = 0;
        if (EnsureManagedValue() == b)
        {
            var intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_m =(delegate*<void>*) EncodePointer(intPtr.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32uL;
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Same setup as _initatexit_m, but for the app-domain list, and it returns 1 whether or not
    /// the list was allocated.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        var b = true;
        if (EnsureManagedValue() == b)
        {
            var intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }

        return 1;
    }

    /// <summary>
    /// Returns the handle of the module that defines ThisModule, and ResolveMethodPointer resolves
    /// its tokens against that module.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The incoming pointer is not called. Its low 32 bits are taken as a metadata method
        // token, resolved in this module and turned into the method's entry point. A value that is
        // not a valid method token makes ResolveMethodHandle throw.
        var functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
