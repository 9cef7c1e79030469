/*
 * Binds native functions for stream buffers, interpreter modules and environments, the Windows
 * registry, critical sections and memory, and adds managed helpers that work on raw structs at
 * fixed byte offsets. The buffer helpers move the first, next and end pointers of a
 * strstreambuf-style read area. The Lorrevex helpers walk chains of '>' applications, and the
 * error helpers fold exception chains into one AppException stored under "%errors". Module load
 * and unload share static state: LoadModuleWithGuard counts users in ModuleInitCount,
 * OnAppDomainUnload and ReleaseUnloadLockAndRethrow give the count back and run the exit callback,
 * and load steps store their failure text in a GCHandle read by GetLoadErrorMessage. Exit
 * callbacks are appended by _atexit_helper to lists whose pointers are kept encoded with
 * EncodePointer, under a Monitor lock whose object BeginLockScope creates and LockDepth counts.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using depman;
using Hex;
using Lorrevex;
using Mpl.Run;

internal partial class Module1 {
    /// <summary>
    /// Four progress markers, A to D, which the ResetProgress methods set back to NotStarted.
    /// FixedAddressValueType keeps each of these statics at one unchanging address, so native code
    /// holding a pointer to a field keeps seeing the live value.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress InitProgressA;
    /// <summary>
    /// Guard for OnAppDomainUnload. The Interlocked.Exchange there sets it to 1 and lets only a
    /// caller that saw 0 continue, so the unload work runs at most once until ClearUnloadGuard
    /// writes 0 again.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadGuard;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress InitProgressB;
    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0; ClearUnloadRequested returns it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadRequested;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress InitProgressC;
    [FixedAddressValueType]
    internal static bool StartupFlag;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress InitProgressD;

    /// <summary>
    /// End of the app-domain exit list, kept in the form returned by EncodePointer. _atexit_helper
    /// decodes it, writes one entry at that address, moves it 4 bytes on and encodes it again.
    /// _initatexit_app_domain starts it equal to the begin pointer, which means an empty list.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Pointer form of a GCHandle. GetPendingValue treats null as no value, and SetPendingValue
    /// sets it to null before handing the new value to StoreValue.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* PendingHandle;
    /// <summary>
    /// Nesting depth of BeginLockScope/EndLockScope pairs. EnterLockDepth resets it to 0 whenever
    /// it has to create a new lock object, and ExitLockDepth clears the stored value when the depth
    /// comes back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockDepth;

    /// <summary>
    /// Capacity of the app-domain exit list, counted in 4-byte entries rather than bytes: 32
    /// entries for the 128-byte block from _initatexit_app_domain.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start of the app-domain exit list in encoded form. It changes whenever _atexit_helper
    /// reallocates the block.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Windows pointer decoding. The exit-list code decodes both stored list pointers before any
    /// arithmetic; using an encoded value directly would address the wrong memory.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(
      [In] void* _Ptr);

    /// <summary>
    /// Windows pointer encoding, applied to the exit-list begin and end pointers each time they are
    /// stored. DecodePointer reverses it within the same process.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern unsafe void* EncodePointer(
      [In] void* _Ptr);


    /// <summary>
    /// The declarations from here bind native functions. With ThisCall the first pointer argument
    /// is passed as the native object the member works on. MarshalAs U1 makes a bool travel as one
    /// byte, the size of a native bool.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool IsStreamGood(std.ios_base* stream);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int GetStreamState(std.ios_base* stream);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern long GetStreamPosition(std.ios_base* stream);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern long SetStreamPosition(std.ios_base* stream, long position);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool IsModuleValid(Hex.Module* module);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ak* GetModuleEntry(Hex.Module* module, ak* entry);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Environment* GetModuleEnvironment(Hex.Module* module);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetModuleData(Hex.Module* module, void* data);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetErrorCode(Hex.Error* error);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* GetErrorData(Hex.Error* error);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern r* GetErrorMessage(Hex.Error* error, r* message);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Environment* CreateEnvironment(Hex.Environment* environment);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestroyEnvironment(Hex.Environment* environment);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Environment* GetEnvironmentFromModule(Engine.ModuleEnv* moduleEnv);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Interpreter* GetInterpreterFromModule(Engine.ModuleEnv* moduleEnv);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Error* ChainErrors(Hex.Error* error, Hex.Error* other);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseError(Hex.Error* error);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseSignature(Hex.Signature* signature);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseStringBuffer(std.az* writer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* AssignStringBuffer(std.az* writer, std.ar* buffer, [MarshalAs(UnmanagedType.U1)] bool isStandard, int flags);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.ba* CreateIterator(std.ba* iterator);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseIterator(std.ba* iterator);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ResetBuffer(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferBase(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetBufferRange(std.ar* buffer, sbyte* first, sbyte* next, sbyte* last);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetBufferRangeShort(std.ar* buffer, sbyte* first, sbyte* last);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetBufferPosition(std.ar* buffer, int offset);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferNext(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetBufferPointers(std.ar* buffer, sbyte* first, sbyte* next, sbyte* last);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void AdvanceBuffer(std.ar* buffer, int offset);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferEnd(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferCapacity(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferStart(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferPut(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* GetBufferGet(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseBuffer(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.ar* GetBufferBaseCopy(std.ar* buffer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte SetIteratorValue(std.ba* iterator, sbyte value);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetIteratorFlag(std.ba* iterator, int flag, [MarshalAs(UnmanagedType.U1)] bool reraise);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FindBufferChar(std.ar* buffer, sbyte value);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* AdvanceStringCursor(std.az* writer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* WriteStringChar(std.az* writer, sbyte value);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte ReadIteratorChar(std.ba* iterator);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.ar* GetIteratorBuffer(std.ba* iterator);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern long ReadBufferBlock(std.ar* buffer, sbyte* destination, long count);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseStringCursor(std.az* writer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* CreateStringCursor(std.ba* iterator);

    /// <summary>
    /// Win32 registry reads. RegOpenKeyExW writes the opened key through result and returns 0 on
    /// success, and a key opened this way needs RegCloseKey. RegQueryValueExW takes the buffer size
    /// in dataSize and writes back the byte count it used or needs.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int RegOpenKeyExW(
      HKEY__* key,
      char* subKey,
      uint options,
      uint desiredAccess,
      HKEY__** result);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int RegQueryValueExW(
      HKEY__* key,
      char* valueName,
      uint* reserved,
      uint* valueType,
      byte* data,
      uint* dataSize);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int RegCloseKey(HKEY__* key);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool IsRuntimeReady();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __CxxUnregisterExceptionObject(
      [In] void* exceptionObject,
      int rethrown);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxDetectRethrow([In] void* exceptionPointers);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxRegisterExceptionObject(
      [In] void* exceptionPointers,
      [In] void* storage);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxExceptionFilter(
      [In] void* exceptionPointers,
      [In] void* type,
      int adjectives,
      void *buildObject);

    /// <summary>
    /// memmove copies count bytes and permits overlapping source and destination, so CopyValueBlock
    /// gives correct results even when its ranges overlap.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* memmove(void* destination, void* source, uint count);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Signature* AssignSignatureRange(Hex.Signature* signature, r first, r second);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Heap* CreateHeap(uint size);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Module* AssignModuleRange(Hex.Module* module, r first, r second);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* CreateStringFromRange(r range);

    /// <summary>
    /// C malloc takes a byte count and returns null when it cannot allocate.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* malloc(uint size);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void Deallocate(void* memory);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseCString(sbyte* text);

    /// <summary>
    /// There is no DllImport here: MethodImplOptions.Unmanaged marks the body as native code.
    /// AllocateAligned, AllocateCharBuffer and AllocateValueArray get their memory from it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* AllocateMemory(uint size);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void _CxxThrowException([In] void* exceptionObject, [In] _s__ThrowInfo* throwInfo);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __std_exception_copy(__std_exception_data* source, __std_exception_data* destination);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __std_exception_destroy(__std_exception_data* data);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Called by detach and DetachHandleHolder, which both skip it for a null Attachment and ignore
    /// its result.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint DetachAttachment(Attachment* attachment);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static unsafe void ReleaseMemoryBlock([In] void* memory, uint size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static unsafe void delete([In] void* memory, uint size);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetModuleEnvData(Engine.ModuleEnv* moduleEnv, void* data);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void SetModuleInterpreter(Engine.ModuleEnv* moduleEnv, Hex.Interpreter* interpreter);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseStreamBuf(std.ax* stream);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.ax* InitStreamBuf(std.ax* stream, std.ar* buffer, int mode);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* SetStringLength(std.az* writer, int length);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Module* CreateModuleFromName(Engine.ModuleEnv* moduleEnv, char* name);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Module* CreateModuleWithData(Engine.ModuleEnv* moduleEnv, char* name, [In] char* path, void *data, char* source);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Module* CreateModuleWithDataAlt(Engine.ModuleEnv* moduleEnv, char* name, [In] char* path, void *data, char* source);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Interpreter* CreateInterpreter();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Interpreter* CreateInterpreterWithNames(Hex.Names* names, Engine.ModuleEnv* moduleEnv);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Engine.ModuleEnv* CreateModuleEnv(Engine.ModuleEnv* moduleEnv);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Names* CreateNames();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int ParseInt(sbyte* text);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* FindChar(sbyte* text, int character);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetModuleValue(Hex.Module* module, uint index);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern std.az* WriteErrorToString(std.az* writer, Hex.Error* error);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseTimer(Engine.TimeIt* timer);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Engine.TimeIt* StartTimer(
      Engine.TimeIt* timer,
      r label,
      [MarshalAs(UnmanagedType.U1)] bool enabled);

    /// <summary>
    /// Win32 critical sections. InitializeCriticalSection must run before the first Enter or Leave.
    /// Each EnterCriticalSection needs a matching LeaveCriticalSection on the same thread, and
    /// DeleteCriticalSection comes after the last use.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* section);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* section);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* section);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void ResetRuntimeState();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern r* GetSignatureRange(Hex.Signature* signature, r* range);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Value* CreateValue(Hex.Value* value);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ReleaseValue(Hex.Value* value);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern Hex.Value* BindingErrorValue();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __FrameUnwindFilter([In] _EXCEPTION_POINTERS* exceptionPointers);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void** __current_exception_context();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void terminate();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* _getFiberPtrId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _cexit();

    /// <summary>
    /// Win32 Sleep, with the wait given in milliseconds.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void Sleep(uint milliseconds);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Forwards pa to DetachAttachment only when it is non-null, so a null pointer does nothing;
    /// the returned value is discarded.
    /// </summary>
    internal static unsafe void detach(Attachment* pa)
    {
        if (pa != null)
        {
            DetachAttachment(pa);
        }
    }

    /// <summary>
    /// Puts a character back into the read area by moving the next pointer (GetBufferPut) one byte
    /// left. This needs next to be above the area start (GetBufferGet). The mode word at byte
    /// offset 68, which is the _Mode stored by InitStrStreamBuf, decides whether the byte there may
    /// be overwritten. Returns the character put back, 0 when _Meta is -1, or -1 on failure.
    /// </summary>
    internal static unsafe int PutCharBuffered(std.strstreambuf* buffer, int _Meta)
    {
        sbyte* next = GetBufferPut((std.ar*)buffer);
        if (next != null && (nuint)GetBufferGet((std.ar*)buffer) < (nuint)next)
        {
            // With _Meta -1 nothing is written. The pointer still backs up one byte, and 0 is
            // returned instead of -1.
            if (_Meta == -1)
            {
                _Meta = 0;
            }
            else if ((*(int*)((nint)buffer + 68) & 2) == 0)
            {
                *(sbyte*)((nint)next - 1) = (sbyte)_Meta;
            }
            else if (*(sbyte*)((nint)next - 1) != (sbyte)_Meta)
            {
                // The 2 bit of the mode word is set and the byte before next differs from _Meta,
                // so that byte may not be replaced. Example: with area "abc", next after 'b' and
                // _Meta 'x', a clear bit lets 'x' overwrite 'b', but a set bit fails here. A _Meta
                // of 'b' succeeds either way.
                return -1;
            }
            // AdvanceBuffer with -1 moves next back one byte, leaving it on the byte just matched
            // or written.
            AdvanceBuffer((std.ar*)buffer, -1);
            return _Meta;
        }
        // There is no room to put back: next is null or already at the start of the area.
        return -1;
    }

    /// <summary>
    /// Returns the byte at next without consuming it, or -1. When next has reached the read end but
    /// the pointer from GetBufferCapacity lies beyond that end, the read end is first moved out to
    /// that limit. The (byte) cast keeps values above 127 positive, so they never collide with -1.
    /// </summary>
    internal static unsafe int UnderflowChar(std.strstreambuf* buffer)
    {
        sbyte* limit;
        sbyte* current = GetBufferPut((std.ar*)buffer);
        if (current == null)
        {
            return -1;
        }
        if ((nuint)current < (nuint)GetBufferEnd((std.ar*)buffer))
        {
            return (byte)(*current);
        }
        limit = GetBufferCapacity((std.ar*)buffer);
        // Widening needs a non-null limit past the current read end, with next still below it.
        // Example: read end at offset 5, limit at offset 9 and next at offset 5 make the end move
        // to 9, and the byte at offset 5 is returned.
        if (limit != null && (nuint)limit > (nuint)GetBufferEnd((std.ar*)buffer) && (nuint)current < (nuint)limit)
        {
            // The word at byte offset 64 keeps the highest end address seen, stored as a 32-bit
            // int. It is raised to limit here and never lowered.
            if (!((uint)(*(int*)((nint)buffer + 64)) >= (nuint)limit))
            {
                *(int*)((nint)buffer + 64) = (int)limit;
            }
            sbyte* first;
            sbyte* next = GetBufferPut((std.ar*)buffer);
            first = GetBufferGet((std.ar*)buffer);
            SetBufferPointers((std.ar*)buffer, first, next, limit);
            return (byte)(*current);
        }
        return -1;
    }

    /// <summary>
    /// Sets up the buffer either over caller memory or, when _Gp is null, with only a size and
    /// flags. The words at byte offsets 56 to 76 are reset first, with 32 at offset 56 as the
    /// default size and _Mode at 68. When _Gp is given, the length comes from _Count or a scan for
    /// the zero terminator, offset 64 records the end address, and the areas are set from _Gp, _Pp
    /// and that length.
    /// </summary>
    internal static unsafe void InitStrStreamBuf(std.strstreambuf* buffer, long _Count, sbyte* _Gp, sbyte* _Pp, int _Mode)
    {
        ResetBuffer((std.ar*)buffer);
        *(int*)((nint)buffer + 56) = 32;
        *(int*)((nint)buffer + 60) = 0;
        *(int*)((nint)buffer + 64) = 0;
        *(int*)((nint)buffer + 72) = 0;
        *(int*)((nint)buffer + 76) = 0;
        *(int*)((nint)buffer + 68) = _Mode;
        // A null _Gp takes the else branch: no memory is attached, and the 4 bit is added to the
        // mode word.
        if (_Gp != null)
        {
            uint length;
            // A zero _Count means _Gp is zero-terminated and its length is scanned. For "hi" the
            // scan stops on the terminator and length is 2; for a string whose first byte is 0 the
            // loop is skipped and length is 0.
            if (_Count == 0)
            {
                sbyte* end = _Gp;
                if (*_Gp != 0)
                {
                    do
                    {
                        end = (sbyte*)((nint)end + 1);
                    } while (*end != 0);
                }
                length = (uint)((int)((nint)end - (nint)_Gp));
            }
            else if ((ulong)_Count < 2147483647)
            {
                // Only counts from 1 to 2147483646 are used directly. A negative _Count becomes
                // huge when cast to ulong, so -1 falls through to the clamp and gives 2147483647.
                length = (uint)_Count;
            }
            else
            {
                length = 2147483647;
            }
            *(int*)((nint)buffer + 64) = (int)((nint)_Gp + (int)length);
            // With a put area, the text from _Gp to _Pp is readable and the put area runs from _Pp
            // to length bytes past _Gp.
            if (_Pp != null)
            {
                SetBufferPointers((std.ar*)buffer, _Gp, _Gp, _Pp);
                SetBufferRangeShort((std.ar*)buffer, _Pp, (sbyte*)((int)length + (nint)_Gp));
            }
            else
            {
                SetBufferPointers((std.ar*)buffer, _Gp, _Gp, (sbyte*)((nint)_Gp + (int)length));
            }
        }
        else
        {
            *(int*)((nint)buffer + 68) = _Mode | 4;
            // Sets the size kept at offset 56. _Count values up to 32, including 0 and negatives,
            // leave the default 32; 100 stores 100; anything above int.MaxValue is clamped to
            // 2147483647.
            if (_Count > 2147483647)
            {
                *(int*)((nint)buffer + 56) = 2147483647;
            }
            else if (32 < _Count)
            {
                *(int*)((nint)buffer + 56) = (int)_Count;
            }
        }
        return;
    }

    /// <summary>
    /// Works on the member at byte offset 80 of stream: qi runs on it first, and ReleaseIterator
    /// runs on the same address after, in that order.
    /// </summary>
    internal static unsafe void ResetStreamBuffer(std.ap* stream)
    {
        std.ap* inner = (std.ap*)((nint)stream + 80);
        qi(inner);
        ReleaseIterator((std.ba*)inner);
        return;
    }

    /// <summary>
    /// Put-back variant that reads its mode word at byte offset 60 instead of 68. It backs next up
    /// one byte when _Meta is -1, when _Meta equals the byte already there, or when the 2 bit of
    /// that word is clear. Only then does it store _Meta. Example: the byte before next is 'a' and
    /// _Meta is 'z'. A set bit gives -1; a clear bit lets 'z' replace 'a', and 'z' is returned.
    /// </summary>
    internal static unsafe int PutBackChar(std.at* buffer, int _Meta)
    {
        sbyte* next = GetBufferPut((std.ar*)buffer);
        if (next != null && (nuint)next > (nuint)GetBufferGet((std.ar*)buffer))
        {
            if (-1 == _Meta || (sbyte)_Meta == *(sbyte*)((nint)next - 1) || (*(int*)((nint)buffer + 60) & 2) == 0)
            {
                AdvanceBuffer((std.ar*)buffer, -1);
                // The write goes through GetBufferPut after the step back, so the byte lands in
                // the slot just uncovered. A _Meta of -1 leaves the old byte in place.
                if (-1 != _Meta)
                {
                    *GetBufferPut((std.ar*)buffer) = (sbyte)_Meta;
                }
                return _Meta == -1 ? 0 : _Meta;
            }
        }
        return -1;
    }

    internal static unsafe void ReleaseVector(std.au* vector)
    {
        qr(vector);
        return;
    }


    /// <summary>
    /// The first pointer-sized word of holder is a GCHandle in IntPtr form. The handle is freed,
    /// which lets the collector reclaim its target, and the word is then cleared so the holder no
    /// longer refers to the freed handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGCHandle(av* holder)
    {
        IntPtr pointer = (IntPtr)(*(void**)holder);
        GCHandle handle = (GCHandle)pointer;

        handle.Free();
        *(int*)holder = 0;
    }

    /// <summary>
    /// Maps one set of open-mode bits to another. A clear 1 bit starts the result at 4, a clear 2
    /// bit adds 2, the 8 bit adds 8, and the 4 bit adds 16. Examples: 0 gives 6, 1 gives 2, 3 gives
    /// 0, 6 gives 20 and 9 gives 10.
    /// </summary>
    internal static int ConvertOpenMode(int _Mode)
    {
        int result = 0;
        int initial;
        if ((_Mode & 1) != 0)
        {
            initial = result;
        }
        else
        {
            initial = 4;
        }
        result = initial;
        if ((_Mode & 2) == 0)
        {
            result = result | 2;
        }
        if ((_Mode & 8) != 0)
        {
            result = result | 8;
        }
        if ((_Mode & 4) != 0)
        {
            result = result | 16;
        }
        return result;
    }

    /// <summary>
    /// Fills the first two 32-bit words of range. The first gets the start address of the block's
    /// text, taken from rm. The second gets that address plus the length stored at byte offset 16.
    /// Example: text at 4096 with length 5 gives 4096 and 4101, an end one past the last byte.
    /// </summary>
    internal static unsafe r* GetStringData(r* range, NativeBlock* block)
    {
		sbyte* data = rm((std.bd*)block);
        *(int*)range = (int)data;
        *(int*)((byte*)range + 4) = (int)(*(int*)((byte*)block + 16) + (nint)data);
        return range;
    }

    /// <summary>
    /// The length comes from byte offset 16 of _Str and the data pointer from zt. Both go to rj
    /// with _Ostr, and rj's result is returned as is.
    /// </summary>
    internal static unsafe std.az* WriteStringOut(std.az* _Ostr, NativeBlock* _Str)
    {
        sbyte* data;
        uint length = *(uint*)((byte*)_Str + 16);
        data = zt((std.bd*)_Str);
        return rj(_Ostr, data, length);
    }

    /// <summary>
    /// Reads an Attachment pointer from the first word of holder and detaches it only when it is
    /// non-null, the same way detach does.
    /// </summary>
    internal static unsafe void DetachHandleHolder(be* holder)
    {
        Attachment* attachment = *(Attachment**)((byte*)holder + 0);
        if (attachment != null)
        {
            DetachAttachment(attachment);
        }
    }

    internal static unsafe void DestroyValueRange(Hex.Value** _First, Hex.Value** _Last, std.bc* _Al)
    {
    }

    /// <summary>
    /// The limit does not depend on block: 2147483647 is int.MaxValue.
    /// </summary>
    internal static unsafe uint GetMaxStringSize(NativeBlock* block)
    {
        return 2147483647;
    }

    /// <summary>
    /// Over-allocates by 35 bytes: 31 to round the address up to a multiple of 32, and 4 to store
    /// the block address just below the returned pointer. Example: a block at 4100 gives 4100 + 35
    /// = 4135, rounded down to 4128, and the word at 4124 keeps 4100. The result is always at least
    /// 4 bytes above the block, and _Bytes still fit before block + 35 + _Bytes.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes)
    {
        uint block;
        void* aligned;
        uint size = _Bytes + 35;
        // A sum that wrapped past the uint maximum is not above _Bytes, so that case goes to rw
        // before any allocation.
        if (size <= _Bytes)
        {
            rw();
        }
        block = (uint)AllocateMemory(size);
        if (block != 0)
        {
            // Masking with 4294967264 clears the low 5 bits, rounding the address down to a
            // multiple of 32.
            aligned = (void*)((block + 35) & 4294967264);
            *(int*)((byte*)aligned - 4) = (int)block;
            return aligned;
        }
        // A zero block ends in _invalid_parameter_noinfo_noreturn. The null return after it is
        // reached only if that call returns.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// Picks the allocation path by size. A count of 0 returns null without allocating; 4096 bytes
    /// and more go through AllocateAligned, so 5000 requests 5035; smaller counts go straight to
    /// AllocateMemory. Blocks from the two paths have different layouts, so each must be released
    /// the way it was allocated.
    /// </summary>
    internal static unsafe sbyte* AllocateCharBuffer(std.bb* allocator, uint _Count)
    {
        void* memory;
        if (_Count == 0)
        {
            memory = null;
        }
        else if (_Count >= 4096)
        {
            memory = AllocateAligned(_Count);
        }
        else
        {
            memory = AllocateMemory(_Count);
        }
        return (sbyte*)memory;
    }

    internal static unsafe void DestroyBxty(std.bd._Bxty* storage)
    {
        return;
    }

    internal static unsafe void DestroyClass(std.cl* instance)
    {
        return;
    }

    /// <summary>
    /// Creates a dynamic assembly with one module in the current AppDomain. Without a name, the
    /// assembly is called McdAssembly followed by the value of il, which is then incremented, so
    /// unnamed calls get distinct names such as McdAssembly3 and then McdAssembly4. Without a path
    /// the assembly can only run. With a path it is RunAndSave and is stored in the path's
    /// directory under the path's file name. The module takes the assembly's name.
    /// </summary>
    internal static unsafe ModuleBuilder CreateDynamicModule(char* name, char* path)
    {
        AssemblyName assemblyName = new AssemblyName();

        if (null == name) {
            uint number = il++;
            assemblyName.Name = String.Format("McdAssembly{0}", number);
        } else {
            assemblyName.Name = new string(name);
        }

        if (null == path)
        {
            ModuleBuilder module = AppDomain.CurrentDomain
                .DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run)
                .DefineDynamicModule(assemblyName.Name);
            return module;
        }
        else
        {
            // Example: the path out\lib.dll gives the directory out and the module file lib.dll.
            string fullPath = new string(path);
            string directory = Path.GetDirectoryName(fullPath);
            string fileName = Path.GetFileName(fullPath);
            ModuleBuilder module = AppDomain.CurrentDomain
                .DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave, directory)
                .DefineDynamicModule(assemblyName.Name, fileName);
            return module;
        }
    }

    /// <summary>
    /// Wraps the new ModuleBuilder in a normal GCHandle and returns the handle as a raw pointer.
    /// The handle keeps the module alive until it is freed, so whoever receives the pointer owns
    /// the handle and must free it.
    /// </summary>
    internal static unsafe void* CreateDynamicModuleHandle(char* name, char* path)
    {
        ModuleBuilder module = CreateDynamicModule(name, path);
        GCHandle handle = GCHandle.Alloc(module);
        IntPtr pointer = GCHandle.ToIntPtr(handle);
        return pointer.ToPointer();
    }

    /// <summary>
    /// Works on the member at byte offset 104 of holder: sl runs first, then ReleaseIterator runs
    /// on the same address.
    /// </summary>
    internal static unsafe void ReleaseStreamHolder(std.cp* holder)
    {
        std.cp* inner = (std.cp*)((nint)holder + 104);
        sl(inner);
        ReleaseIterator((std.ba*)inner);
        return;
    }

    /// <summary>
    /// True only when a product exists and is not dimensionless; a null product counts as having
    /// none.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasDimensionProduct(Lorrevex.Type type)
    {
        Lorrevex.Type.Product product = type.GetDimensionTypeProduct();
        if (null != product)
        {
            return !product.IsDimensionless;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Walks a chain of applications. While the root is '&gt;', the node is treated as an
    /// Application whose operand 0 is one argument and whose operand 1 is the rest. Implicit
    /// arguments count as implicit only before the first explicit one; after that, every argument
    /// counts as explicit. Example: implicit, explicit, implicit gives 1 implicit and 2 explicit, a
    /// total of 3. A type whose root is not '&gt;' gives 0 for both.
    /// </summary>
    internal static unsafe uint CountApplicationOperands(Lorrevex.Type type, uint* explicitCount, uint* implicitCount)
    {
        *implicitCount = 0;
        *explicitCount = 0;
        if (type.Root == '>')
        {
            do
            {
                Lorrevex.Type.Application application = type as Lorrevex.Type.Application;
                Lorrevex.Type operand = application.Operands[0];
                if (*explicitCount == 0 && operand.IsImplicitArgument)
                {
                    *implicitCount = *implicitCount + (1);
                }
                else
                {
                    *explicitCount = *explicitCount + (1);
                }
                type = application.Operands[1];
            } while (type.Root == '>');
        }

        return (uint)(*explicitCount + *implicitCount);
    }

    /// <summary>
    /// Returns argument number index, counting from 0 along the same '&gt;' chain, with its
    /// wrappers removed by StripTypeWrappers. Example: with arguments A, B, C, index 1 gives B. An
    /// index at or past the number of arguments, or a type whose root is not '&gt;', gives null.
    /// </summary>
    internal static Lorrevex.Type GetApplicationOperand(Lorrevex.Type type, uint index)
    {
        if (type.Root == '>')
        {
            do
            {
                Lorrevex.Type.Application application = type as Lorrevex.Type.Application;
                if (index-- == 0)
                {
                    return StripTypeWrappers(application.Operands[0]);
                }
                type = application.Operands[1];
            } while (type.Root == '>');
        }
        return null;
    }

    /// <summary>
    /// Follows element 1 of the type while its root is 77. If that walk ends on root 86, the inner
    /// type is returned; otherwise the starting type comes back unchanged, not the partly unwrapped
    /// one. Example: 77 over 77 over 86 returns the 86 type, while 77 over a type with another root
    /// returns the 77 type itself. A type whose own root is 86 is returned as is.
    /// </summary>
    internal static Lorrevex.Type StripTypeWrappers(Lorrevex.Type type)
    {
        int root = type.Root;
        Lorrevex.Type current = type;

        if (root == 77)
        {
            do
            {
                current = current[1];
                root = current.Root;
            } while (root == 77);
        }
        if (root == 86)
        {
            return current;
        }
        return type;
    }


    /// <summary>
    /// Normalizes the exception with WrapAsAppException before building the dictionary, so the list
    /// always holds an AppException.
    /// </summary>
    internal static IDictionary BuildErrorDictionary(Exception exception)
    {
        return BuildErrorDictionaryFromAppException(WrapAsAppException(exception));
    }

    internal static unsafe IDictionary BuildErrorDictionaryFromParts(string message, Exception innerException, uint argument, void* handle)
    {
        return BuildErrorDictionaryFromAppException(new AppException(message, innerException, argument, handle));
    }

    /// <summary>
    /// The dictionary holds a single key, "%errors", whose value is an ArrayList containing just
    /// this exception; the capacity of 1 matches that.
    /// </summary>
    internal static IDictionary BuildErrorDictionaryFromAppException(AppException exception)
    {
        ListDictionary dictionary;
        ArrayList errors;

        dictionary = new ListDictionary();
        errors = new ArrayList(1);
        errors.Add(exception);
        dictionary.Add("%errors", errors);
        return dictionary;

    }


    /// <summary>
    /// Reduces an exception chain to one AppException. An AppException with an inner exception is
    /// rebuilt around a wrapped inner one, keeping its Argument and Handle; one without an inner
    /// exception is returned as is. Any other exception that has an inner one is dropped in favour
    /// of the wrapped inner. What remains maps a few runtime exception types to short messages and
    /// keeps the message of anything else. Example: a wrapper around DivideByZeroException becomes
    /// AppException "divide by zero".
    /// </summary>
    internal static AppException WrapAsAppException(Exception exception)
    {
        if (exception is AppException appException)
        {
            Exception inner = exception.InnerException;
            if (null != inner)
            {
                AppException innerAppException = WrapAsAppException(inner);
                string message = appException.Message;
                uint argument = appException.Argument;
                uint handle = appException.Handle;
                // When the outer message only repeats the innermost message, it is replaced by the
                // base message of the wrapped inner exception.
                if (message.Equals(appException.GetBaseException().Message))
                {
                    message = innerAppException.GetBaseException().Message;
                }

                // The generic reflection and type-initializer texts say nothing about the cause,
                // so the wrapped inner message is used instead.
                if (message.Equals("Exception has been thrown by the target of an invocation.")
                 || message.StartsWith("The type initializer for 'Efi."))
                {
                    message = innerAppException.Message;
                }

                // An argument of uint.MaxValue counts as unset. When the inner exception is the
                // last in the chain, its argument is taken over and the inner exception is left
                // out of the result, which flattens that level.
                if (argument == uint.MaxValue && null == inner.InnerException)
                {
                    argument = innerAppException.Argument;
                    innerAppException = null;
                }

                return new AppException(message, innerAppException, argument, handle);
            }
            return appException;
        }
        else
        {
            // A non-AppException that wraps another is not kept; only its inner chain is
            // converted.
            Exception inner = exception.InnerException;
            if (null != inner)
            {
                return WrapAsAppException(inner);
            }
        }

        // Reached only for an exception that is not an AppException and has no inner exception.
        if (exception is IndexOutOfRangeException)
        {
            return new AppException("index out of bounds");
        }

        if (exception is DivideByZeroException)
        {
            return new AppException("divide by zero");
        }

        if (exception is OverflowException)
        {
            return new AppException("overflow");
        }

        if (exception is StackOverflowException)
        {
            return new AppException("stack overflow");
        }

        if (exception is OutOfMemoryException)
        {
            return new AppException("out of memory");
        }

        return new AppException(exception.Message);
    }

    /// <summary>
    /// Compares the bytes from _First1 up to _Last1 with the same number of bytes from _First2, as
    /// unsigned values, in order. Returns -1 at the first byte that is lower in range 1, 1 at the
    /// first byte that is higher, and 0 when all match or the range is empty. Example: "abc"
    /// against "abd" gives -1 at the third byte, and byte 128 sorts above 127.
    /// </summary>
    internal static unsafe int CompareRanges(
      [In] sbyte* _First1,
      sbyte* _Last1,
      [In] sbyte* _First2)
    {
        int remaining = (int)((nint)_Last1 - (nint)_First1);
        sbyte* current = _First2;
        int returnValue = 0;
        if (remaining != 0)
        {
            byte value1 = *(byte*)_First1;
            byte value2 = *(byte*)_First2;
            if (value1 >= value2)
            {
                // offset lets one index reach both ranges: current walks range 2, and current +
                // offset is the matching byte of range 1.
                int offset = (int)((nint)_First1 - (nint)_First2);
                while (true)
                {
                    if (value1 > value2)
                    {
                        returnValue = 1;
                        break;
                    }
                    if (remaining == 1)
                    {
                        break;
                    }
                    remaining--;
                    current++;
                    value1 = *(byte*)(offset + (nint)current);
                    value2 = *(byte*)current;
                    if (value1 < value2)
                    {
                        returnValue = -1;
                        break;
                    }
                }
            }
            else
            {
                returnValue = -1;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// _Pred is not used. Equality means a zero result from CompareRanges over the length of range
    /// 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RangesEqual(
      [In] sbyte* _First1,
      sbyte* _Last1,
      [In] sbyte* _First2,
      std.x _Pred)
    {
        byte returnValue;
        if (Module1.CompareRanges(_First1, _Last1, _First2) == 0)
        {
            returnValue = 1;
        }
        else
        {
            returnValue = 0;
        }
        return returnValue != 0;
    }

    internal static unsafe void DestroyNotCopyable(NotCopyable* instance)
    {
    }

    /// <summary>
    /// Of the HexEnv methods in this class, only HasEnvironmentEntry answers a request. This one
    /// and the other Unsupported methods throw System.Exception with a fixed text.
    /// </summary>
    internal static unsafe void VisitHexEnvUnsupported(Engine.HexEnv* hexEnv, Hex.Environment.Visitor* visitor)
    {
        throw new System.Exception("Accept called on engine::HexEnv");
    }

    internal static unsafe void AcceptVisitorUnsupported(Engine.HexEnv* hexEnv, Hex.Environment.Visitor* visitor)
    {
        throw new System.Exception("Accept called on engine::HexEnv");
    }

    internal static unsafe uint GetSignaturesUnsupported(Engine.HexEnv* hexEnv)
    {
        throw new System.Exception("GetSignatures called on engine::HexEnv");
    }

    /// <summary>
    /// The GCHandle at byte offset 8 of hexEnv gives the depman.Environment, and name is turned
    /// into a string by pz and looked up. Returns 1 when an entry is found and 0 when the lookup
    /// gives null.
    /// </summary>
    internal static unsafe uint HasEnvironmentEntry(Engine.HexEnv* hexEnv, r name)
    {
        depman.Environment environment = GetEnvironmentFromHandle((av*)((nint)hexEnv + 8));
        string key = pz(name);

        if (environment.Lookup(key) == null) {
            return 0;
        } else {
            return 1;
        }
    }

    internal static unsafe uint GetSignaturesWithNameUnsupported(Engine.HexEnv* hexEnv, r name, std.co* signatures)
    {
        throw new System.Exception("GetSignatures called on engine::HexEnv");
    }

    /// <summary>
    /// Recognizes range values by their text form: ToString must start with "(Range" or "(SRange".
    /// A null o throws NullReferenceException from the ToString call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsRangeValue(Object o)
    {
        byte returnValue;
        String s = o.ToString();
        if (s.StartsWith("(Range") || s.StartsWith("(SRange"))
        {
            returnValue = 1;
        }
        else
        {
            returnValue = 0;
        }
        return returnValue != 0;
    }

    /// <summary>
    /// A MatVal is accepted without formatting. Any other object matches only if its ToString
    /// starts with "(SMat" or "(SRaw".
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMatrixValue(Object o)
    {
        if (o is MatVal)
        {
            return true;
        }
        else
        {
            String s = o.ToString();
            if (s.StartsWith("(SMat") || s.StartsWith("(SRaw"))
            {
                return true;
            }
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetValueUnsupported(Engine.HexEnv* hexEnv, Hex.Signature* signature, Hex.Value* value)
    {
        throw new System.Exception("SetValue called on engine::HexEnv");
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddValueUnsupported(Engine.HexEnv* hexEnv, Hex.Signature* signature, Hex.Value* value)
    {
        throw new System.Exception("AddValue called on engine::HexEnv");
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddSignatureUnsupported(Engine.HexEnv* hexEnv, Hex.Signature* signature)
    {
        throw new System.Exception("AddValue called on engine::HexEnv");
    }

    /// <summary>
    /// Reads the GCHandle from the first word of holder and casts its target. A target of another
    /// type throws InvalidCastException, and a null target returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe depman.Environment GetEnvironmentFromHandle(av* holder)
    {
                IntPtr pointer = (IntPtr)(*(void**)holder);
                GCHandle handle = (GCHandle)pointer;
                return (depman.Environment)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe object GetObjectFromHandle(aw* holder)
    {
                IntPtr pointer = (IntPtr)(*(void**)holder);
                GCHandle handle = (GCHandle)pointer;
                return handle.Target;
    }

    /// <summary>
    /// Does the same as FreeGCHandle for an aw holder: frees the handle, then clears the stored
    /// word.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeObjectHandle(aw* holder)
    {
        IntPtr pointer = (IntPtr)(*(void**)holder);
        GCHandle handle = (GCHandle)pointer;

        handle.Free();
        *(int*)holder = 0;
    }

    /// <summary>
    /// Assigning a string to itself returns target untouched. Otherwise the source length from byte
    /// offset 16 and its data from zt are passed to qv with target.
    /// </summary>
    internal static unsafe NativeBlock* AssignString(NativeBlock* target, NativeBlock* _Right)
    {
        uint length;
        sbyte* data;
        if (target == _Right)
        {
            return target;
        }
        else
        {
            length = (*(uint*)((byte*)_Right + 16));
            data = zt((std.bd*)_Right);
            qv(target, data, length);
            return target;
        }
    }

    /// <summary>
    /// Chooses between two calls using the words at byte offsets 4 and 8 of vector. When they
    /// differ it calls uc; when they are equal it calls ud with the offset-4 word as the position.
    /// </summary>
    internal static unsafe Hex.Value** InsertValueAtEnd(std.au* vector, Hex.Value** value)
    {
        uint last = (*(uint*)((byte*)vector + 4));
        if (last != *(uint*)((byte*)vector + 8))
        {
            return uc(vector, value);
        }
        else
        {
            int position = (int)last;
            return ud(vector, position, value);
        }
    }

    /// <summary>
    /// Computes a new capacity in 4-byte entries. The current capacity is the distance between the
    /// words at offsets 0 and 8, divided by 4. It grows by half, but not past GetMaxCapacity and
    /// not below _Newsize. Example: 10 entries give 15, so _Newsize 12 yields 15 and _Newsize 20
    /// yields 20.
    /// </summary>
    internal static unsafe uint GrowCapacity(std.au* vector, uint _Newsize)
    {
        uint size = (uint)(*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 0) >> 2);
        uint grown;
        uint half;
        uint max = GetMaxCapacity(vector);
        half = size >> 1;
        // This test comes before the addition so the sum cannot pass the maximum. With size
        // 1000000000, half is 500000000 and max minus half is 573741823, so max is returned.
        if (size > max - half)
        {
            return max;
        }
        grown = half + size;
        uint returnValue;
        if (grown >= _Newsize)
        {
            returnValue = grown;
        }
        else
        {
            returnValue = _Newsize;
        }
        return returnValue;
    }

    /// <summary>
    /// 1073741823 entries of 4 bytes make 4294967292 bytes, the most that fits a 32-bit byte count;
    /// AllocateValueArray uses the same bound.
    /// </summary>
    internal static unsafe uint GetMaxCapacity(std.au* vector)
    {
        return 1073741823;
    }

    /// <summary>
    /// Copies with CopyValueBlock and returns the position just past the last copied entry.
    /// Example: 3 entries span 12 bytes, so the result is _Dest plus 12 bytes.
    /// </summary>
    internal static unsafe Hex.Value** CopyValueRange(Hex.Value** _First, Hex.Value** _Last, Hex.Value** _Dest, std.bc* _Al)
    {
        CopyValueBlock(_First, _Last, _Dest);
        return (Hex.Value**)(((nint)_Last - (nint)_First >> 2) * 4 + (nint)_Dest);
    }

    /// <summary>
    /// Counts above 1073741823 would overflow the byte count when multiplied by 4, so they go to rw
    /// first. The byte size then picks the path as in AllocateCharBuffer. Example: 1023 entries are
    /// 4092 bytes and use AllocateMemory; 1024 entries are 4096 bytes and use AllocateAligned; 0
    /// gives null.
    /// </summary>
    internal static unsafe Hex.Value** AllocateValueArray(std.bc* allocator, uint _Count)
    {
        uint bytes;
        void* memory;
        if (_Count > 1073741823)
        {
            rw();
        }
        bytes = _Count << 2;
        if (bytes == 0)
        {
            memory = null;
        }
        else if (bytes >= 4096)
        {
            memory = AllocateAligned(bytes);
        }
        else
        {
            memory = AllocateMemory(bytes);
        }
        return (Hex.Value**)memory;
    }

    /// <summary>
    /// Copies the bytes between _First and _Last with memmove, so overlapping ranges are handled,
    /// and returns _Dest advanced by that many bytes.
    /// </summary>
    internal static unsafe Hex.Value** CopyValueBlock(Hex.Value** _First, Hex.Value** _Last, Hex.Value** _Dest)
    {
        uint bytes = (uint)((sbyte*)_Last - (sbyte*)_First);
        memmove((void*)_Dest, (void*)_First, bytes);
        return (Hex.Value**)((int)bytes + (nint)_Dest);
    }

    /// <summary>
    /// Exception filter. The first field of pExPtrs points to the exception record, and only a
    /// record whose first int equals the fixed code -529697949 is handled. In that case the record
    /// and the context pointer at byte offset 4 become the current exception and context, and
    /// terminate is called. Any other exception gets 0, so the search for a handler goes on.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
    internal static unsafe int HandleExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* record = *(EHExceptionRecord**)pExPtrs;
        if (*(int*)record != -529697949)
        {
            return 0;
        }
        *__current_exception() = record;
        void* context = *(void**)((nint)pExPtrs + 4);
        *__current_exception_context() = context;
        // If terminate returns, the filter still answers 0.
        Module1.terminate();
        return 0;
    }

    /// <summary>
    /// Carries both the failure that stopped the load and the one raised while cleaning up after
    /// it, so neither is lost.
    /// </summary>
    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException(
            "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n",
            innerException,
            nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }


    /// <summary>
    /// Adds handler to the shared ModuleUninitializer; RegisterUnloadEvents uses this to add
    /// OnAppDomainUnload.
    /// </summary>
    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Rebuilds a Guid from its 16-byte native layout: a 32-bit value, two 16-bit values and eight
    /// single bytes, read in the machine's byte order.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid ReadGuid(_GUID *guid)
    {
        Guid guid2 = new Guid(
            (uint)(*(int*)guid),
            *(ushort*)((nint)guid + 4),
            *(ushort*)((nint)guid + 6),
            *(byte*)((nint)guid + 8),
            *(byte*)((nint)guid + 9),
            *(byte*)((nint)guid + 10),
            *(byte*)((nint)guid + 11),
            *(byte*)((nint)guid + 12),
            *(byte*)((nint)guid + 13),
            *(byte*)((nint)guid + 14),
            *(byte*)((nint)guid + 15));
        return guid2;
    }

    /// <summary>
    /// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for any other value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint reason = __scrt_native_dllmain_reason;
        switch (reason)
        {
            case 0:
            case 1:
                return false;
        }
        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }


    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunShutdown()
    {
        byte returnValue;
        // Shutdown is needed when one of two startup paths began and its completion flag
        // (ManagedStartupDone or NativeStartupDone) is still clear. The second path also needs the
        // native startup state to be uninitialized.
        if (Module1.CheckManagedStartup() && !ManagedStartupDone || Module1.CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
        {
            returnValue = 1;
        }
        else
        {
            returnValue = 0;
        }
        return returnValue != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDomainUnloadPending()
    {
        return LoadComplete;
    }


    /// <summary>
    /// Each of the clear and reset methods below writes one static back to 0, false or NotStarted,
    /// without taking any lock.
    /// </summary>
    internal static void ClearUnloadRequested()
    {
        UnloadRequested = 0;
    }


    internal static void ClearUnloadGuard()
    {
        UnloadGuard = 0;
    }

    internal static void ClearStartupFlag()
    {
        StartupFlag = false;
    }


    internal static void ResetProgressD()
    {
        InitProgressD = CrtImplementationDetails.Progress.NotStarted;
    }


    internal static void ResetProgressC()
    {
        InitProgressC = CrtImplementationDetails.Progress.NotStarted;
    }


    internal static void ResetProgressA()
    {
        InitProgressA = CrtImplementationDetails.Progress.NotStarted;
    }


    internal static void ResetProgressB()
    {
        InitProgressB = CrtImplementationDetails.Progress.NotStarted;
    }


    /// <summary>
    /// Stores the load error text before RunDefaultAppDomainInit runs. GetLoadErrorMessage returns
    /// the text stored last, so a failure from that call is reported with this message.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void ThrowDefaultDomainLoadFailure(CrtImplementationDetails.LanguageSupport* support)
    {
        SetLoadErrorMessage((StringRoot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
        return;
    }

    /// <summary>
    /// Follows the same pattern: the message names the unload-event step, and then
    /// OnAppDomainUnload is registered through RegisterUnloadHandler.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        SetLoadErrorMessage((StringRoot*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new EventHandler(OnAppDomainUnload));
        return;
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
        return;
    }


    /// <summary>
    /// Runs the exit callbacks and then clears the started flags. _cexit runs only when
    /// CrtInitialized is set, and it resets the native startup state so a later startup can begin
    /// again.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int RunShutdownCallback(void *cookie)
    {
        _exit_callback();
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            // Clearing CrtInitialized makes a repeated call skip _cexit.
            CrtInitialized = false;
        }
        NativeStartupDone = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    [SecurityCritical]
    internal static void OnAppDomainUnload(Object sender, EventArgs args)
    {
        // Continues only when an unload was requested. Interlocked.Exchange lets through only the
        // caller that found UnloadGuard at 0; later callers see 1 and return.
        if (UnloadRequested != 0 && Interlocked.Exchange(ref UnloadGuard, 1) == 0)
        {
            // ModuleInitCount counts the users. The one that takes it to zero also calls
            // ReleaseStartupLockIfHeld after the exit callbacks run.
            bool lastUser = 0 == Interlocked.Decrement(ref ModuleInitCount);
            RunAppExitCallback();
            if (lastUser)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    /// <summary>
    /// Undoes the ModuleInitCount increment made by LoadModuleWithGuard, runs the exit callback,
    /// and releases the startup lock for the last user. If that cleanup throws, a
    /// ModuleLoadExceptionHandlerException carrying innerException and the new failure is thrown in
    /// its place. If the cleanup succeeds, the method returns and its caller throws.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void ReleaseUnloadLockAndRethrow(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
    {
        try
        {
            bool lastUser = 0 == Interlocked.Decrement(ref ModuleInitCount);
            RunAppExitCallback();
            if (lastUser)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedLoadException(innerException, nestedException);
        }
        catch
        {
            // Exceptions that are not System.Exception have no object to pass, so the nested
            // exception is given as null.
            ThrowNestedLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Treats support as a StringRoot and allocates the error-message GCHandle in its first word,
    /// starting with a null target. FreeLanguageSupportHandle releases it.
    /// </summary>
    [SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* CreateLanguageSupportHandle(CrtImplementationDetails.LanguageSupport* support)
    {
        CreateErrorHandle((StringRoot*)support);
        return support;
    }


    [SecurityCritical]
    internal static unsafe void FreeLanguageSupportHandle(CrtImplementationDetails.LanguageSupport* support)
    {
        FreeErrorHandle((StringRoot*)support);
        return;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void LoadModuleWithGuard(CrtImplementationDetails.LanguageSupport* support)
    {
        // counted is set inside a finally block of a constrained region, so the increment of
        // ModuleInitCount and the flag cannot be torn apart by an asynchronous exception.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The generic text is stored first. A later step may store more specific text, and the
            // catch blocks report whatever GetLoadErrorMessage returns at that point.
            SetLoadErrorMessage((StringRoot*)support, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleInitCount);
                counted = true;
            }
            InitializeModuleParts(support);
        }
        catch (Exception exception)
        {
            // Only a load that was counted gives the count back. If that cleanup fails, its nested
            // exception propagates; otherwise ModuleLoadException is thrown with the stored text
            // and the caught exception.
            if (counted)
            {
                ReleaseUnloadLockAndRethrow(support, exception);
            }
            ThrowModuleLoadExceptionWithInner(GetLoadErrorMessage((StringRoot*)support), exception);
        }
        catch
        {
            if (counted)
            {
                ReleaseUnloadLockAndRethrow(support, null);
            }
            ThrowModuleLoadExceptionWithInner(GetLoadErrorMessage((StringRoot*)support), null);
        }
    }

    /// <summary>
    /// Casts the handle's target to string. A null target gives null, and any other non-string
    /// throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetLoadErrorMessage(StringRoot *holder)
    {
        IntPtr pointer = (IntPtr)(*(void**)holder);
        GCHandle handle = (GCHandle)pointer;
        return (string)handle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle instead of allocating a new one, so
    /// CreateErrorHandle must have filled holder first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot* SetLoadErrorMessage(StringRoot *holder, string t)
    {
        IntPtr pointer = (IntPtr)(*(void**)holder);
        GCHandle handle = (GCHandle)pointer;
        handle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the handle and clears the stored word; GetLoadErrorMessage and SetLoadErrorMessage no
    /// longer work on holder after this.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeErrorHandle(StringRoot* holder)
    {
        IntPtr pointer = (IntPtr)(*(void**)holder);
        GCHandle handle = (GCHandle)pointer;

        handle.Free();
        *(int*)holder = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores it as a 32-bit int in the first word
    /// of holder.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot* CreateErrorHandle(StringRoot *holder)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(int*)holder = (int)handle.ToPointer();
        return holder;
    }


    /// <summary>
    /// Returns the GCHandle rebuilt from PendingHandle, boxed as a ValueType, rather than the
    /// object the handle refers to. Returns null when no handle is set.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetPendingValue()
    {
        if (PendingHandle != null)
        {
            IntPtr pointer = (IntPtr)PendingHandle;
            return (ValueType)GCHandle.FromIntPtr(pointer);
        }
        else
        {
            return null;
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetPendingValue(object value)
    {
        // The previous handle is dropped before StoreValue stores the new value. Nothing here frees
        // the old handle.
        PendingHandle = null;
        StoreValue(value);
    }

    /// <summary>
    /// A lock object exists when LookupStoredValue returns non-null. TryEnterLock, TryExitLock and
    /// BeginLockScope check this before acting.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLockObject()
    {
        byte returnValue;
        if (LookupStoredValue() == null)
        {
            returnValue = 0;
        }
        else
        {
            returnValue = 1;
        }
        return returnValue != 0;
    }

    /// <summary>
    /// The first scope creates the lock object and restarts the depth at 0, so the depth after this
    /// call is 1. Nested scopes only add 1.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLockDepth()
    {
        if (!HasLockObject())
        {
            SetPendingValue(new object());
            LockDepth = 0;
        }
        LockDepth = LockDepth + (1);
        return;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLockDepth()
    {
        // When the depth returns to 0, ClearStoredValue is called. An unmatched call makes the
        // depth negative and skips ClearStoredValue.
        int depth = LockDepth - (1);
        LockDepth = depth;
        if (depth == 0)
        {
            ClearStoredValue();
        }
        return;
    }

    /// <summary>
    /// Monitor.Enter throws ArgumentNullException when no lock object is stored; TryEnterLock
    /// checks for one first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        System.Threading.Monitor.Enter(LookupStoredValue());
        return;
    }

    /// <summary>
    /// Must run on the thread that entered the lock; otherwise Monitor.Exit throws
    /// SynchronizationLockException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitLock()
    {
        System.Threading.Monitor.Exit(LookupStoredValue());
        return;
    }

    /// <summary>
    /// Returns true only when it took the lock, and each true result needs a matching TryExitLock.
    /// With no lock object nothing is locked and false comes back.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool returnValue = false;
        if (HasLockObject())
        {
            EnterLock();
            returnValue = true;
        }
        return returnValue;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool released = false;
        if (HasLockObject())
        {
            ExitLock();
            released = true;
        }
        return released;
    }

    /// <summary>
    /// Creates the lock object on first use, then reports whether one exists now. Each call needs a
    /// matching EndLockScope to keep LockDepth balanced.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BeginLockScope()
    {
        EnterLockDepth();
        return HasLockObject();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EndLockScope()
    {
        ExitLockDepth();
    }

    /// <summary>
    /// Appends func to an exit list whose begin and end pointers are stored encoded and whose
    /// capacity, *__pexit_list_size, counts 4-byte entries. The work runs under the lock from
    /// TryEnterLock. A null func, a missing lock object or an allocation failure returns -1; a
    /// stored entry returns 0.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        delegate*<void>* end;
        delegate*<void>* begin;
        delegate*<void> added = null;

        if (func == null)
        {
            return -1;
        }
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    begin = (delegate*<void>*)DecodePointer(*(void**)__ponexitbegin_e);
                    end = (delegate*<void>*)DecodePointer(*(void**)__ponexitend_e);
                    int usedBytes = (int)((nint)end - (nint)begin);
                    // Grows only when the list is full, meaning the used entries (used bytes / 4)
                    // have reached the capacity. Example: capacity 32 with 128 bytes used gives 31
                    // < 32, so it grows; with 124 bytes used, 31 < 31 is false and the list is
                    // left as is.
                    if ((uint)(*__pexit_list_size - 1) < (uint)usedBytes >> 2)
                    {
                        try
                        {
                            // Growth adds as many bytes as are already in use, at most 2048, and
                            // the capacity rises to match. Example: capacity 32 is 128 bytes and
                            // becomes 256 bytes and 64 entries; capacity 1024 is 4096 bytes and
                            // becomes 6144 bytes and 1536 entries.
                            uint bytes = *__pexit_list_size * 4;
                            uint growth;
                            if (bytes < 2048)
                            {
                                growth = bytes;
                            }
                            else
                            {
                                growth = 2048;
                            }
                            IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), new IntPtr((int)(bytes + growth)));
                            // end is rebuilt from the new base plus the used byte count, because
                            // the reallocation may move the block.
                            end = (delegate*<void>*)((nint)resized.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)resized.ToPointer();
                            uint size = *__pexit_list_size;
                            uint extra;
                            if (0x200 < size)
                            {
                                extra = 0x200;
                            }
                            else
                            {
                                extra = size;
                            }
                            *__pexit_list_size = size + extra;
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // If the large growth runs out of memory, it falls back to 16 more
                            // bytes while the count rises by 4, so the count matches the real
                            // capacity.
                            IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), new IntPtr((int)(*__pexit_list_size * 4 + 16)));
                            end = (delegate*<void>*)((nint)resized.ToPointer() - (nint)begin + (nint)end);
                            begin = (delegate*<void>*)resized.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4;
                        }
                    }
                    *end = func;
                    // Entries are 4 bytes wide here. Both pointers are encoded again before they
                    // are stored, so DecodePointer returns them on the next call.
                    end = (delegate*<void>*)((nint)end + 4);
                    added = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(end);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                TryExitLock();
            }
            // added is set only after the entry is written, so an OutOfMemoryException swallowed
            // above still ends in -1.
            if (added != null)
            {
                return 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// Allocates 128 bytes, room for 32 entries of 4 bytes, as an empty list with begin equal to
    /// end, both encoded. Returns 1 when a lock object exists and the list was set up, and 0
    /// otherwise. The scope opened by BeginLockScope stays open and needs an EndLockScope.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (BeginLockScope())
        {
            IntPtr memory = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(memory.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Sets up the app-domain list the same way as _initatexit_m, but returns 1 even when no lock
    /// object exists and nothing was allocated.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (BeginLockScope())
        {
            IntPtr memory = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(memory.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }

    /// <summary>
    /// Returns the handle of the module that defines CrtImplementationDetails.ThisModule;
    /// ResolveMethodPointer resolves tokens in that module.
    /// </summary>
    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The pointer value passed in is not called but used as a metadata method token. It is
    /// resolved in this module, and the method's native entry address is returned as a callable
    /// pointer.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr functionPointer;
        RuntimeMethodHandle methodHandle;
        System.ModuleHandle moduleHandle = GetThisModuleHandle();
        methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
        functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

}
