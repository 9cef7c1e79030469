#pragma warning disable 1591

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// Latch for OnUnloadEvent: Interlocked.Exchange sets it to 1, and only the caller that sees
    /// the old value 0 runs the unload work. ResetUnloadHandled sets it back to 0 so a later unload
    /// can run again. FixedAddressValueType keeps each of these statics at one fixed address.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadHandled;

    /// <summary>
    /// Progress marker for loading; ResetLoadProgress sets it back to the default value.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress LoadProgress;

    /// <summary>
    /// Saved progress marker; ResetSavedProgress sets it back to the default value.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress SavedProgress;

    /// <summary>
    /// OnUnloadEvent does nothing while this is zero, so unload work happens only after something
    /// has armed it; ResetExitArmed disarms it.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitArmed;

    /// <summary>
    /// Start flag; ResetStarted clears it to false.
    /// </summary>
    [FixedAddressValueType]
    internal static bool Started;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress CurrentProgress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress ExitProgress;

    /// <summary>
    /// End of the per-domain exit list. _initatexit_app_domain sets it equal to the begin pointer,
    /// so a fresh list holds no entries.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value read by GetStoredValue; null means no handle. SetStoredValue nulls it
    /// before calling StoreValue.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* StoredHandle;

    /// <summary>
    /// Nesting count for BeginStartup/EndStartup. It is set to 0 when a new stored value is
    /// created, and the stored value is cleared when the count falls back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int StartupDepth;

    /// <summary>
    /// Capacity of the per-domain exit list in entries. It is set to 32 next to a 256-byte buffer,
    /// which is 32 slots of 8 bytes each.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the per-domain exit list. It is kept in the form EncodePointer returns, so it must
    /// go through DecodePointer before being dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Windows API that reverses EncodePointer; it is needed to turn the stored exit-list pointers
    /// back into usable addresses.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Windows API used by _initatexit_m and _initatexit_app_domain to encode the exit-list buffer
    /// address before storing it.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// The externs marked MethodImplOptions.Unmanaged have native bodies inside this same image,
    /// not in a separate DLL. Those that also carry PreserveSig return the native value as-is.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetSubbandLength(uint printStats, uint j, uint nStatBands);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint maxLevelInBasis(double** basis, uint nBasisElems);

    /// <summary>
    /// Returns a native message for a wvErrMsg code. dlwavelet2d8, dlwavelet2d10 and
    /// RequireEvenInteger pass the result straight to RaiseNativeMessage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* WaveletError(wvErrMsg constant);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void @delete(void* _Ptr, ulong _Size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* _From, __std_exception_data* _To);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double** allocColArr(Efi.aMatrix* matrix);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetSubbandOffset(uint printStats, uint j, uint nStatBands);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* AllocateMemory(ulong _Size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int isSymmLevelOK(uint nTaps, uint placeInChain, uint j);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* CheckBasis(Efi.EfiCallContext* cc, double** bases, int numElements, int minLength, dimensionality type);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SizedFree(void* _Ptr, ulong _Size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* data);

    /// <summary>
    /// Raises an error from a native message and an argument number. The callers here pass 8 or
    /// ulong.MaxValue as that number.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RaiseNativeMessage(sbyte* message, ulong argument);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeallocateWithAllocator(Efi.ImcAllocator* allocator, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* AllocateWithAllocator(Efi.ImcAllocator* _Allocator, ulong size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* ApplyPacketTransform(WaveletPacketTable* table, Efi.EfiCallContext* cc, Efi.aRealVec* cpTable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* ApplyPacketTransformRange(WaveletPacketTable* table, Efi.EfiCallContext* cc, uint startLevel, uint finalLevel);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Efi.aMatrix* GetPacketCoefficients(WaveletPacketTable* table, uint lev);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetLevelCount(WaveletPacketTable* table);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetNodeCount(WaveletPacketTable* table);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetBasisSize(WaveletPacketTable* table);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    /// <summary>
    /// Overload with four arrays returned through double pointers; the four-argument
    /// FreeSubbandInfo overload takes the same four array types back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ComputeSubbandInfo(uint nBands, uint printStats, uint originalSize, uint** J0arr, uint** J1arr, uint** sizeArr, uint** offsetArr);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int rethrow);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* ExceptionPointers, void* pType, int _CatchableTypeArrayCount, void* _CatchableTypeArray);

    /// <summary>
    /// Takes the same four array pointers that the four-array ComputeSubbandInfo overload fills.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeSubbandInfo(uint* J0arr, uint* J1arr, uint* sizeArr, uint* offsetArr);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* _hPrivateData);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint QuadTreeIndex(ushort i, ushort j, ushort k);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* AllocateRaw(ulong size);

    /// <summary>
    /// Returns its three results through the ushort pointers j, k and l, which therefore must point
    /// at writable storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void QuadIndexToTriple(uint i, ushort* j, ushort* k, ushort* l);

    /// <summary>
    /// Two-array overload of ComputeSubbandInfo; the two-argument FreeSubbandInfo overload matches
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ComputeSubbandInfo(uint nBands, uint originalSize, uint** sizeArr, uint** offsetArr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeSubbandInfo(uint* sizeArr, uint* offsetArr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeMemory(void* _Ptr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int isLevelOK(uint nTaps, uint placeInChain, uint j);

    /// <summary>
    /// Writes its result into the caller-supplied returnTable and returns an sbyte* message
    /// pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* Swv_CpTable(Efi.EfiCallContext* cc, double* signal, int* signalDims, double* decimated, double* undecimated, int* undecimatedDims, boundary* bound, int* maxLev, int* pruneLev, WaveletPacketTable* returnTable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void Swv_CpBasis2D(Efi.EfiCallContext* cc, double* inputData, int* inputSize, int* inputIntegerData, double* decimated, double* undecimated, int* undecimatedDims, boundary* bound, int* maxHLev, int* maxVLev, int* outputIntegerData);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Efi.aRealMatrix* StringToFilter(Efi.EfiCallContext* cc, sbyte* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double dlwavelet5(Efi.EfiCallContext* cc, double x, uint j, uint n, uint junk, Efi.aRealMatrix* filt);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double dlwavelet(Efi.EfiCallContext* cc, double x, uint j, uint n, uint waveletType);

    /// <summary>
    /// dlwavelet2d8 treats a null return as a sign that the matrix is not a usable wavelet filter.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Wavelet* SetActiveFilter(Efi.EfiCallContext* cc, Efi.aRealMatrix* filter);

    /// <summary>
    /// Three-matrix overload used by dlwavelet2d10; a null return there is handled the same way as
    /// the one-matrix form.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Wavelet* SetActiveFilter(Efi.aRealMatrix* filter, Efi.aRealMatrix* offset, Efi.aRealMatrix* band);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeErrorString(sbyte* _Ptr);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* destination, void* source, ulong count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Efi.ImcAllocator* GetAllocatorHandle(Efi.ImcAllocator* _P);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseAllocator(Efi.ImcAllocator* _Al);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetBitLength(ulong first);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern float ceilf(float x);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double wavelet5(Efi.EfiCallContext* cc, double x, uint j, uint n, uint junk, Efi.aRealMatrix* filt);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double wavelet2d8(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint junkr, uint junkc, Efi.aRealMatrix* filter);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void Swv_CpReconstruct2D(Efi.EfiCallContext* cc, double* inputData, int* inputSize, int* inputIntegerData, double* decimated, double* undecimated, int* undecimatedDims, boundary* bound, int* maxHLev, int* maxVLev, int* outputIntegerData);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* CheckBasisElements(double** bases, int numElements, int minLength, dimensionality type);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void wv_CpUnfold(double* dataIn, int length, double* dataCkeep, double* dataCdiscard, double* dataDkeep1, double* dataDkeep2, double* dataDdiscard, int minLen, cp_fold renormType, cp_fold downSampType);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* DCT(Efi.EfiCallContext* cc, double* wmsample, int volz, int npsam2, int npsam);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception_context();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint milliseconds);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// Succeeds only when v is a Lorrevex.MatVal whose IsRealMatrix is true. A null v also fails,
    /// because the as-cast yields null. On failure ret is left untouched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetRealMatrix(object v, ref Lorrevex.MatVal ret)
    {
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if ((object)matrix == null)
        {
            return false;
        }

        if (!matrix.IsRealMatrix)
        {
            return false;
        }

        ret = matrix;
        return true;
    }

    /// <summary>
    /// Narrows the ulong argument to uint with an unchecked cast before handing it to
    /// AppException.Raise, so only the low 32 bits survive; small codes such as 4 pass through
    /// unchanged.
    /// </summary>
    internal static void RaiseWaveletError(string message, ulong argument)
    {
        AppException.Raise(message, (uint)argument);
    }

    internal static unsafe void @delete(void* pointer, Efi.ImcAllocator* allocator, Efi.gc.Value tag)
    {
    }

    internal static unsafe void FreeStdBuffer(NativeLayouts.Block8C* block)
    {
        ulong owner = (ulong)(*(long*)block);
        if (owner != 0ul)
        {
            @delete((void*)owner, 8ul);
        }
    }

    internal static unsafe void ReleaseStdVector(NativeLayouts.aj* vector)
    {
    }

    internal static unsafe void ReleaseBxty(NativeLayouts.ak._Bxty* buffer)
    {
    }

    /// <summary>
    /// Runs the ip test on v and raises msg with param when it fails. If the raise returns instead
    /// of throwing, the caller gets null.
    /// </summary>
    internal static Lorrevex.MatVal CheckRealVectorOrRaise(object v, uint param, string msg, ref Efi.Error.aw test)
    {
        Lorrevex.MatVal result = null;
        if (!ip(v, ref result))
        {
            RaiseWaveletError(msg, (ulong)param);
        }

        return result;
    }

    /// <summary>
    /// Same shape as CheckRealVectorOrRaise, but the test is TryGetRealMatrix, so v must be a
    /// MatVal with IsRealMatrix set.
    /// </summary>
    internal static Lorrevex.MatVal CheckRealMatrixOrRaise(object v, uint param, string msg, ref Efi.Error.aw test)
    {
        Lorrevex.MatVal result = null;
        if (!TryGetRealMatrix(v, ref result))
        {
            RaiseWaveletError(msg, (ulong)param);
        }

        return result;
    }

    /// <summary>
    /// Returns 2^63 - 1, which is long.MaxValue, whatever container points to.
    /// </summary>
    internal static unsafe ulong GetStdMaxSize(NativeLayouts.aa* container)
    {
        return 9223372036854775807ul;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRealScalar(Efi.Anyval* value)
    {
        // The && means jh is evaluated only when jg has returned true for the same value.
        return jg(value) && jh(value);
    }

    /// <summary>
    /// Wraps f in a double_to_double_lambda and passes it to the lambda-taking best_basis overload,
    /// casting that overload's result to aMatrix*.
    /// </summary>
    internal static unsafe Efi.aMatrix* best_basis(Efi.EfiCallContext* cc, Efi.aRealVec* V, Function f)
    {
        double_to_double_lambda lambda = new double_to_double_lambda(f);
        return (Efi.aMatrix*)best_basis(cc, V, lambda);
    }

    /// <summary>
    /// Calls cpt with a null lambda; ComputePacketFunction is the variant that supplies one.
    /// </summary>
    internal static unsafe Efi.aRealVec* ComputeCoefficients(Efi.EfiCallContext* cc, Efi.aRealMatrix* data, uint level)
    {
        return cpt(cc, data, level, (double_to_double_lambda)null);
    }

    /// <summary>
    /// Works in two stages. StringToFilter resolves str to a filter matrix, then dlwavelet5
    /// evaluates it with 0u as its fifth argument (dlmother passes 1u). Each catch renumbers the
    /// error argument so it refers to this method's own parameters before raising it again.
    /// </summary>
    internal static unsafe double dlfather(Efi.EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            // Reading the codes as positions after cc: str is the first argument of StringToFilter
            // but the fourth of dlfather (x, j, n, str), so 1 becomes 4.
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return dlwavelet5(cc, x, j, n, 0u, m);
        }
        catch (AppException e)
        {
            // In dlwavelet5, x, j and n hold positions 1 to 3, the same as here, so those codes
            // pass through. Code 4, the fixed 0u, has no counterpart and becomes 0. Code 5, the
            // filter that came from str, becomes 4.
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 4)
            {
                argument = 0;
            }
            else if (argument == 5)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        // Reached only when RaiseWaveletError returns instead of throwing.
        return 0d;
    }

    /// <summary>
    /// Two-dimensional form of dlfather. The filter comes from str, and dlwavelet2d8 evaluates it
    /// with r and c fixed at 0u.
    /// </summary>
    internal static unsafe double dlfather2d(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            // Here str is the sixth parameter after cc (x, y, j, nx, ny, str), so StringToFilter's
            // code 1 becomes 6.
            if (argument == 1)
            {
                argument = 6;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return dlwavelet2d8(cc, x, y, j, nx, ny, 0u, 0u, m);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            // The fixed r and c are codes 6 and 7 in dlwavelet2d8 and have no counterpart here, so
            // they become 0. Its filter, code 8, came from str and becomes 6. Codes 1 to 5 line up
            // and pass through.
            if ((argument == 6) || (argument == 7))
            {
                argument = 0;
            }
            else if (argument == 8)
            {
                argument = 6;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return 0d;
    }

    /// <summary>
    /// Same as dlfather, including the error renumbering, but passes 1u to dlwavelet5 instead of
    /// 0u.
    /// </summary>
    internal static unsafe double dlmother(Efi.EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return dlwavelet5(cc, x, j, n, 1u, m);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 4)
            {
                argument = 0;
            }
            else if (argument == 5)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return 0d;
    }

    /// <summary>
    /// Evaluates a separable two-dimensional value as the product of two one-dimensional dlwavelet
    /// calls: one along x with nx and r, one along y with ny and c. Both calls share the level j.
    /// </summary>
    internal static unsafe double dlwavelet2d(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c)
    {
        double f = 0;
        try
        {
            f = dlwavelet(cc, x, j, nx, r);
        }
        catch (AppException e)
        {
            // The first call's codes (x, j, nx, r as 1 to 4) are mapped to their places in this
            // method: x stays 1, j goes to 3, nx to 4 and r to 6.
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 2)
            {
                argument = 3;
            }
            else if (argument == 3)
            {
                argument = 4;
            }
            else if (argument == 4)
            {
                argument = 6;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        // Keeps the x-direction result, because f is reused for the y-direction call.
        double f0 = f;
        try
        {
            f = dlwavelet(cc, y, j, ny, c);
        }
        catch (AppException e)
        {
            // The second call's codes (y, j, ny, c as 1 to 4) become 2, 3, 5 and 7, the positions
            // of y, j, ny and c here.
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 2;
            }
            else if (argument == 2)
            {
                argument = 3;
            }
            else if (argument == 3)
            {
                argument = 5;
            }
            else if (argument == 4)
            {
                argument = 7;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return f * f0;
    }

    /// <summary>
    /// dlwavelet2d takes no filter, so SetActiveFilter is called first with filt. A null result is
    /// raised with NotAWavelet and argument 8, the position of filt after cc.
    /// </summary>
    internal static unsafe double dlwavelet2d8(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c, Efi.aRealMatrix* filt)
    {
        if (SetActiveFilter(cc, filt) == null)
        {
            RaiseNativeMessage(WaveletError(wvErrMsg.NotAWavelet), 8ul);
        }

        return dlwavelet2d(cc, x, y, j, nx, ny, r, c);
    }

    /// <summary>
    /// Same as dlwavelet2d8 but sets the filter from three matrices. The failure is also reported
    /// with argument 8.
    /// </summary>
    internal static unsafe double dlwavelet2d10(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c, Efi.aRealMatrix* filt, Efi.aRealMatrix* offset, Efi.aRealMatrix* negBand)
    {
        if (SetActiveFilter(filt, offset, negBand) == null)
        {
            RaiseNativeMessage(WaveletError(wvErrMsg.NotAWavelet), 8ul);
        }

        return dlwavelet2d(cc, x, y, j, nx, ny, r, c);
    }

    /// <summary>
    /// Returns 0 for an integral value within int range. It returns 2 above int.MaxValue, 3 below
    /// int.MinValue, and 1 for any other non-integer. For example, 2.5 gives 1, since Floor(2.6) is
    /// 2 and the gap 0.5 exceeds 1e-10, while 5e9 gives 2.
    /// </summary>
    internal static int ClassifyIntegerValue(double value)
    {
        if (value > 2147483647)
        {
            return 2;
        }

        if (value < -2147483648)
        {
            return 3;
        }

        // Catches non-zero values whose magnitude is below 1, for example -0.3, where Floor(0.3)
        // is 0. Zero itself falls through and is treated as an integer.
        if ((int)Math.Floor(Math.Abs(value)) == 0 && value != 0d)
        {
            return 1;
        }

        // Adding 0.1 before Floor lets values just under an integer count as that integer. For
        // 2.99999999999, Floor(3.09999999999) is 3 and the gap of 1e-11 is within tolerance, so
        // the result is 0. For -3.0, Floor(-2.9) is -3, giving 0.
        if (Math.Abs(value - Math.Floor(value + 0.1)) > 1e-10)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Fails on null. A string is returned directly; any other value is cast to Lorrevex.DimVal and
    /// its IsString result is used, so a value that is neither a string nor a DimVal makes the cast
    /// throw.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetString(object v, ref string ret)
    {
        if (v == null)
        {
            return false;
        }

        string text = v as string;
        if (text == null)
        {
            text = ((Lorrevex.DimVal)v).IsString;
        }

        if (text != null)
        {
            ret = text;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Accepts a real matrix only when every element classifies as an integer by
    /// ClassifyIntegerValue. An empty matrix has no elements to reject, so it passes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetIntegerMatrix(object v, ref Lorrevex.MatVal ret)
    {
        Lorrevex.MatVal matrix = null;
        if (!TryGetRealMatrix(v, ref matrix))
        {
            return false;
        }

        for (uint column = 0u; column < (uint)matrix.Cols; column++)
        {
            for (uint row = 0u; row < (uint)matrix.Rows; row++)
            {
                // Elements are stored column by column with a column stride of Anr starting at
                // m_offset. With Anr 3 and m_offset 0, column 2 row 1 reads index 7. The first
                // non-integer element found ends the scan with false.
                uint columnOffset = (uint)matrix.Anr * column;
                uint index = (uint)matrix.m_offset + columnOffset + row;
                double element = matrix.m_rarr[(int)index];
                if (ClassifyIntegerValue(element) != 0)
                {
                    return false;
                }
            }
        }

        ret = matrix;
        return true;
    }

    /// <summary>
    /// Uses ko with the message "must be vector". The value is then cast to DimVal for the
    /// dimension check, which runs after ko whether or not ko raised.
    /// </summary>
    internal static Lorrevex.MatVal RequireVector(object v, uint param)
    {
        Lorrevex.Dim dim;
        string msg = "must be vector";
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = ko(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Real-vector variant; the test goes through CheckRealVectorOrRaise.
    /// </summary>
    internal static Lorrevex.MatVal RequireRealVector(object v, uint param)
    {
        Lorrevex.Dim dim;
        string msg = "must be real vector";
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = CheckRealVectorOrRaise(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Accepts any MatVal, real or not, through CheckMatrixOrRaise.
    /// </summary>
    internal static Lorrevex.MatVal RequireMatrix(object v, uint param)
    {
        Lorrevex.Dim dim;
        string msg = "must be matrix";
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = CheckMatrixOrRaise(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Lets the caller choose the failure message; ToMatrixValue uses it for its matrix fallback.
    /// </summary>
    internal static Lorrevex.MatVal CheckRealMatrixWithMessage(object v, uint param, string msg)
    {
        Lorrevex.Dim dim;
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = CheckRealMatrixOrRaise(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Fixed-message form of CheckRealMatrixWithMessage.
    /// </summary>
    internal static Lorrevex.MatVal CheckRealMatrixArg(object v, uint param)
    {
        Lorrevex.Dim dim;
        string msg = "must be real matrix";
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = CheckRealMatrixOrRaise(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Requires every element to be integral, per TryGetIntegerMatrix.
    /// </summary>
    internal static Lorrevex.MatVal RequireIntegerMatrix(object v, uint param)
    {
        Lorrevex.Dim dim;
        string msg = "must be integer matrix";
        Efi.Error.aw test = default;
        Lorrevex.MatVal result = CheckIntegerMatrixOrRaise(v, param, msg, ref test);
        dim = ((Lorrevex.DimVal)v).m_dim;
        if ((object)dim != (object)Lorrevex.Dim.identity)
        {
            Lorrevex.Dim.Id(dim, param);
        }

        return result;
    }

    /// <summary>
    /// Reads an integer through jw and rejects odd values by raising the FilterLengthZero message
    /// with argument ulong.MaxValue. For example, 6 is returned and 7 raises.
    /// </summary>
    internal static unsafe uint RequireEvenInteger(object v, ulong arg)
    {
        uint n = jw(v, (uint)arg);
        if ((n & 1u) != 0)
        {
            RaiseNativeMessage(WaveletError(wvErrMsg.FilterLengthZero), ulong.MaxValue);
        }

        return n;
    }

    /// <summary>
    /// A real scalar is first checked against its dimension and then wrapped in a one-element
    /// MatVal at linear index 0, so 2.5 becomes a 1-element matrix holding 2.5. Anything else must
    /// be a real matrix, or the call raises "must be a real or a matrix".
    /// </summary>
    internal static Lorrevex.MatVal ToMatrixValue(object v, ulong arg)
    {
        if (v != null && ((Lorrevex.DimVal)v).IsReal != 0)
        {
            Lorrevex.MatVal matrix;
            Lorrevex.Dim dim;
            double value = ((Lorrevex.DimVal)v).asReal();
            dim = ((Lorrevex.DimVal)v).m_dim;
            if ((object)dim != (object)Lorrevex.Dim.identity)
            {
                Lorrevex.Dim.Id(dim, (uint)arg);
            }

            matrix = new Lorrevex.MatVal(1);
            matrix.SetLinear(0, value);
            return matrix;
        }

        return CheckRealMatrixWithMessage(v, (uint)arg, "must be a real or a matrix");
    }

    /// <summary>
    /// Passes the call context to ReleaseAllocator as an ImcAllocator pointer.
    /// </summary>
    internal static unsafe void ReleaseContext(Efi.EfiCallContext* cc)
    {
        ReleaseAllocator((Efi.ImcAllocator*)cc);
    }

    /// <summary>
    /// Raises msg with param when TryGetString fails. That covers null values, and also DimVal
    /// values whose IsString is null.
    /// </summary>
    internal static string CheckStringOrRaise(object v, uint param, string msg, ref Efi.Error.av test)
    {
        string result = null;
        if (!TryGetString(v, ref result))
        {
            RaiseWaveletError(msg, (ulong)param);
        }

        return result;
    }

    /// <summary>
    /// A plain type test: any MatVal passes, and anything else, null included, raises msg.
    /// </summary>
    internal static Lorrevex.MatVal CheckMatrixOrRaise(object v, uint param, string msg, ref Efi.Error.aw test)
    {
        Lorrevex.MatVal result = v as Lorrevex.MatVal;
        if ((object)result == null)
        {
            RaiseWaveletError(msg, (ulong)param);
        }

        return result;
    }

    /// <summary>
    /// Raises unless TryGetIntegerMatrix accepts v.
    /// </summary>
    internal static Lorrevex.MatVal CheckIntegerMatrixOrRaise(object v, uint param, string msg, ref Efi.Error.aw test)
    {
        Lorrevex.MatVal result = null;
        if (!TryGetIntegerMatrix(v, ref result))
        {
            RaiseWaveletError(msg, (ulong)param);
        }

        return result;
    }

    /// <summary>
    /// Succeeds only for a non-null DimVal whose IsReal is non-zero. A null ret makes the call a
    /// pure test that writes nothing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetReal(object v, Efi.Error.at* test, double* ret)
    {
        double value;
        if (v != null && ((Lorrevex.DimVal)v).IsReal != 0)
        {
            value = ((Lorrevex.DimVal)v).asReal();
        }
        else
        {
            return false;
        }

        if (ret != null)
        {
            *ret = value;
        }

        return true;
    }

    internal static unsafe void @delete(void* pointer, Efi.ImcAllocator* allocator, Efi.gc.Array tag)
    {
    }

    internal static unsafe void ReleaseStdAlloc(NativeLayouts.al* block)
    {
        ld(block);
    }

    internal static unsafe void ReleaseStdNode(NativeLayouts.Block24B* node)
    {
        lf(node);
    }

    /// <summary>
    /// Stores _Pnode in the first 8 bytes of iterator and returns the same pointer, so the call can
    /// be used as an expression.
    /// </summary>
    internal static unsafe NativeLayouts.aq* InitStdIteratorNode(NativeLayouts.aq* iterator, NativeLayouts.ao* _Pnode, NativeLayouts.ap* _Plist)
    {
        *(long*)iterator = (long)_Pnode;
        return iterator;
    }

    internal static unsafe void ReleaseStdBlockA(NativeLayouts.az* block)
    {
    }

    internal static unsafe void ReleaseStdBlockB(NativeLayouts.ba* block)
    {
    }

    internal static unsafe void ReleaseStdBlockC(NativeLayouts.bb* block)
    {
    }

    /// <summary>
    /// Reads the guard's first 8-byte word; a non-zero value is passed to ls, and zero skips the
    /// call.
    /// </summary>
    internal static unsafe void ReleaseClearGuard(NativeLayouts.ah._Clear_guard* guard)
    {
        ulong owner = (ulong)(*(long*)guard);
        if (owner != 0ul)
        {
            ls(owner);
        }
    }

    /// <summary>
    /// Same flow and error renumbering as dlfather, but evaluates through the native wavelet5
    /// instead of dlwavelet5.
    /// </summary>
    internal static unsafe double father(Efi.EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return wavelet5(cc, x, j, n, 0u, m);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 4)
            {
                argument = 0;
            }
            else if (argument == 5)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return 0d;
    }

    /// <summary>
    /// Same as dlfather2d, but ends in the native wavelet2d8 rather than the managed dlwavelet2d8.
    /// </summary>
    internal static unsafe double father2d(Efi.EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 6;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return wavelet2d8(cc, x, y, j, nx, ny, 0u, 0u, m);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if ((argument == 6) || (argument == 7))
            {
                argument = 0;
            }
            else if (argument == 8)
            {
                argument = 6;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return 0d;
    }

    /// <summary>
    /// Calls icpt with no lambda; InverseTransformWithFunction is the form that supplies one built
    /// from f.
    /// </summary>
    internal static unsafe Efi.aRealMatrix* InverseTransformPacket(Efi.EfiCallContext* cc, Efi.aRealMatrix* data, uint oLev, Efi.aRealMatrix* basis)
    {
        return icpt(cc, data, oLev, basis, (double_to_double_lambda)null);
    }

    internal static unsafe Efi.aRealMatrix* InverseTransformWithFunction(Efi.EfiCallContext* cc, Efi.aRealMatrix* data, uint oLev, Efi.aRealMatrix* basis, Function f)
    {
        double_to_double_lambda lambda = new double_to_double_lambda(f);
        return icpt(cc, data, oLev, basis, lambda);
    }

    /// <summary>
    /// Function-taking counterpart of ComputeCoefficients.
    /// </summary>
    internal static unsafe Efi.aRealVec* ComputePacketFunction(Efi.EfiCallContext* cc, Efi.aRealMatrix* data, uint level, Function f)
    {
        double_to_double_lambda lambda = new double_to_double_lambda(f);
        return cpt(cc, data, level, lambda);
    }

    /// <summary>
    /// Same as father, but passes 1u as the fifth argument of wavelet5.
    /// </summary>
    internal static unsafe double mother(Efi.EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
    {
        Efi.aRealMatrix* m = null;

        try
        {
            m = StringToFilter(cc, str);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 1)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        try
        {
            return wavelet5(cc, x, j, n, 1u, m);
        }
        catch (AppException e)
        {
            int argument = (int)e.Argument;
            string message = e.Message;
            if (argument == 4)
            {
                argument = 0;
            }
            else if (argument == 5)
            {
                argument = 4;
            }

            RaiseWaveletError(message, (ulong)argument);
        }

        return 0d;
    }

    /// <summary>
    /// Always throws. It carries both the exception that first stopped the load and the one raised
    /// during cleanup; ReleaseOnFailure passes null for the nested one when the thrown object was
    /// not an Exception.
    /// </summary>
    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadErrorWithInner(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the module uninitializer; RegisterUnloadEvents uses it to hook
    /// OnUnloadEvent.
    /// </summary>
    internal static void RegisterUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Returns false while the recorded native DllMain reason is 0 or 1, and true for any other
        // value.
        switch (__scrt_native_dllmain_reason)
        {
            case 0:
            case 1:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns 0 whatever cookie holds.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsManagedStartupPending()
    {
        // Start-up is pending when the first check holds and ManagedStartupDone is unset, or when
        // the second check holds, NativeStartupDone is unset and native start-up has not begun; &&
        // binds tighter than ||, so the state test applies only to the second branch.
        if (CheckManagedStartup() && !ManagedStartupDone || CheckNativeStartup() && !NativeStartupDone && __scrt_current_native_startup_state == default(__scrt_native_startup_state))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports the LoadComplete flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeReady()
    {
        return LoadComplete;
    }

    /// <summary>
    /// Each Reset method below puts one static field back to its zero or default value.
    /// </summary>
    internal static void ResetExitArmed()
    {
        ExitArmed = 0;
    }

    internal static void ResetUnloadHandled()
    {
        UnloadHandled = 0;
    }

    internal static void ResetStarted()
    {
        Started = false;
    }

    internal static void ResetCurrentProgress()
    {
        CurrentProgress = default;
    }

    internal static void ResetLoadProgress()
    {
        LoadProgress = default;
    }

    internal static void ResetExitProgress()
    {
        ExitProgress = default;
    }

    internal static void ResetSavedProgress()
    {
        SavedProgress = default;
    }

    /// <summary>
    /// The message is stored before the step runs, so if RunDefaultAppDomainInit throws, a catch
    /// that reads GetStoredMessage reports this text.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void ThrowDefaultAppDomainFailure(CrtImplementationDetails.LanguageSupport* a)
    {
        SetStoredMessage((StringRoot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    /// <summary>
    /// Stores the registration failure message, then registers OnUnloadEvent as the uninitializer
    /// handler.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* a)
    {
        SetStoredMessage((StringRoot*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new EventHandler(OnUnloadEvent));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int RunExitCallbackCleanup(void* cookie)
    {
        _exit_callback();
        // The flags are cleared after the exit callback, so a later start-up sees the module as not
        // started; native exit runs only when CrtInitialized was set, and CrtInitialized is cleared
        // so it cannot run twice.
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __scrt_current_native_startup_state = default(__scrt_native_startup_state);
            CrtInitialized = false;
        }

        // Cleared last, after the native exit path, whether or not CrtInitialized was set.
        NativeStartupDone = false;
        return 0;
    }

    /// <summary>
    /// Runs unload work at most once, and only after ExitArmed is non-zero. ModuleInitCount is
    /// decremented before the exit callback, and the result decides whether the start-up lock is
    /// released. Only the call that brings the count to zero does so, after the callback has run.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void OnUnloadEvent(object sender, EventArgs args)
    {
        if (ExitArmed != 0 && Interlocked.Exchange(ref UnloadHandled, 1) == 0)
        {
            bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallback();
            if (lastReference)
            {
                ReleaseStartupLockIfHeld();
            }
        }
    }

    /// <summary>
    /// Undoes the ModuleInitCount increment from InitializeModule, with the same order of steps as
    /// OnUnloadEvent but without its guards. Any failure during this cleanup is rethrown through
    /// ThrowNestedLoadFailure together with the original exception.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ReleaseOnFailure(CrtImplementationDetails.LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool lastReference = Interlocked.Decrement(ref ModuleInitCount) == 0;
            RunAppExitCallback();
            if (lastReference)
            {
                ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedLoadFailure(innerException, nestedException);
        }
        catch
        {
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    /// <summary>
    /// Allocates an empty GCHandle into slot a. This must happen before SetStoredMessage or
    /// GetStoredMessage use the slot, and FreeHandleStorage undoes it.
    /// </summary>
    [SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* InitHandleStorage(CrtImplementationDetails.LanguageSupport* a)
    {
        AllocHandle((StringRoot*)a);
        return a;
    }

    [SecurityCritical]
    internal static unsafe void FreeHandleStorage(CrtImplementationDetails.LanguageSupport* a)
    {
        FreeHandle((StringRoot*)a);
    }

    /// <summary>
    /// Registers this module in ModuleInitCount, then runs the remaining start-up steps. Any
    /// failure becomes a ModuleLoadException whose message is the last text stored in slot a. Each
    /// step overwrites the generic text set here with its own, so the reported message names the
    /// step that failed.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void InitializeModule(CrtImplementationDetails.LanguageSupport* a)
    {
        bool registered = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetStoredMessage((StringRoot*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // The increment and the flag sit in a finally block of a constrained region, so a
                // thread abort cannot separate them. registered becomes true only after the count
                // has been raised, so the catch handlers decrement only what was incremented.
                Interlocked.Increment(ref ModuleInitCount);
                registered = true;
            }

            InitializeModuleParts(a);
        }
        catch (Exception e)
        {
            if (registered)
            {
                ReleaseOnFailure(a, e);
            }

            ThrowModuleLoadErrorWithInner(GetStoredMessage((StringRoot*)a), e);
        }
        catch
        {
            if (registered)
            {
                ReleaseOnFailure(a, null);
            }

            ThrowModuleLoadErrorWithInner(GetStoredMessage((StringRoot*)a), null);
        }
    }

    /// <summary>
    /// Reads the 8-byte slot as a GCHandle and returns its Target as a string. The slot must still
    /// hold a live handle from AllocHandle; after FreeHandle it holds 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetStoredMessage(StringRoot* t)
    {
        IntPtr pointer = new IntPtr(*(long*)t);
        GCHandle handle = (GCHandle)pointer;
        return (string)handle.Target;
    }

    /// <summary>
    /// Replaces the Target of the existing handle without allocating a new one, and returns a so
    /// calls can be chained.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe StringRoot* SetStoredMessage(StringRoot* a, string t)
    {
        IntPtr pointer = new IntPtr(*(long*)a);
        GCHandle handle = (GCHandle)pointer;
        handle.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so the freed handle value is not left behind in a.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(StringRoot* a)
    {
        IntPtr pointer = new IntPtr(*(long*)a);
        GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its raw value into the slot as a
    /// 64-bit integer.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe StringRoot* AllocHandle(StringRoot* a)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)pointer.ToPointer();
        return a;
    }

    /// <summary>
    /// Returns the GCHandle built from StoredHandle, boxed as a ValueType, not the handle's Target.
    /// A null StoredHandle yields null.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType GetStoredValue()
    {
        if (StoredHandle != null)
        {
            IntPtr pointer = new IntPtr(StoredHandle);
            return (ValueType)GCHandle.FromIntPtr(pointer);
        }

        return null;
    }

    /// <summary>
    /// Clears StoredHandle before StoreValue runs, so GetStoredValue does not return the previous
    /// handle in the meantime.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void SetStoredValue(object value)
    {
        StoredHandle = null;
        StoreValue(value);
    }

    /// <summary>
    /// Presence test through LookupStoredValue rather than through StoredHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasStoredValue()
    {
        return LookupStoredValue() != null;
    }

    /// <summary>
    /// The first call, or any call after the stored value has been cleared, creates a fresh stored
    /// object and resets the depth, so the depth goes 0 to 1. Nested calls then raise it to 2, 3
    /// and so on.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void IncrementStartupDepth()
    {
        if (!HasStoredValue())
        {
            SetStoredValue(new object());
            StartupDepth = 0;
        }

        StartupDepth = StartupDepth + 1;
    }

    /// <summary>
    /// Each EndStartup undoes one BeginStartup; when the count reaches 0 the stored value is
    /// cleared, and the next BeginStartup creates a new one.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void DecrementStartupDepth()
    {
        StartupDepth = StartupDepth - 1;
        if (StartupDepth == 0)
        {
            ClearStoredValue();
        }
    }

    /// <summary>
    /// Raises the depth, then reports whether a stored value now exists; the _initatexit methods
    /// set up their lists only when this returns true.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BeginStartup()
    {
        IncrementStartupDepth();
        return HasStoredValue();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EndStartup()
    {
        DecrementStartupDepth();
    }

    /// <summary>
    /// Sets up an empty exit list: a 256-byte unmanaged buffer, with begin and end both at its
    /// encoded address and a capacity of 32. It returns 1 only when that setup happened, and 0
    /// otherwise.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (BeginStartup())
        {
            // Marshal.AllocHGlobal throws OutOfMemoryException when it cannot allocate, so a null
            // buffer never reaches EncodePointer.
            IntPtr buffer = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(buffer.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32ul;
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Sets up the per-domain list the same way as _initatexit_m, but returns 1 even when
    /// BeginStartup reports false and nothing was set up.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        if (BeginStartup())
        {
            IntPtr buffer = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(buffer.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }

        return 1;
    }

    /// <summary>
    /// Gets the handle of the module that defines CrtImplementationDetails.ThisModule;
    /// ResolveFunctionPointer resolves its tokens against that module.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        ModuleHandle module = GetThisModuleHandle();
        // The function pointer is taken as a metadata token in this module and resolved to
        // callable code; the token must belong to the module that holds CrtImplementationDetails.ThisModule.
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)(nint)methodToken);
        // GetFunctionPointer yields the entry address of the resolved method, which is returned as
        // a callable function pointer.
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
