/*
 * Declares native wavelet, filter, packet-table, string and allocator routines, and adds managed
 * helpers that sit between them and managed values. Matrices cross the boundary as a 24-byte
 * header of 32-bit fields: stride, tag, rows, cols, and the real and imaginary data pointers. The
 * accessor helpers read this header, and CreateMatrixView writes it from memory carved out of an
 * ImcAllocator, pointing at buffers it does not copy. The father, mother and dl-prefixed wrappers
 * either parse a filter from a string or install one as the active filter, then evaluate a native
 * wavelet and re-raise any AppException with its argument index renumbered to the wrapper's own
 * parameter order. Other helpers turn MatVal and NumVal objects into real matrices, column
 * vectors, reals or ints, count leaves in array-stored binary and quad trees, and sample a bell
 * curve into a native block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Efi;
using Lorrevex;
using Mpl.Run;
using Native;

internal partial class Module1
{
	/// <summary>
	/// Native entry points follow. MethodImplOptions.Unmanaged marks each one as implemented
	/// outside managed code, and SuppressUnmanagedCodeSecurity skips the per-call security check.
	/// They take raw pointers, so every pointer passed must stay valid for the whole call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern NativeCell* AssignString(NativeCell* p0, NativeCell* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyString(NativeCell* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* GetStringBuffer(NativeCell* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* AllocErrorText(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetSubbandLength(uint p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetSubbandOffset(uint p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double** allocColArr(aMatrix* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint maxLevelInBasis(double** p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeNativeBlock(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* CheckBasis(EfiCallContext* p0, double** p1, int p2, int p3);

	/// <summary>
	/// CreateMatrixView calls this with 24 when the allocator's downward-growing top drops below
	/// its limit, then re-reads the top.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void GrowAllocator(ImcAllocator* p0, uint p1);

	/// <summary>
	/// AllocateBuffer forwards to this with the requested byte count.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* AllocateFromAllocator(ImcAllocator* p0, uint p1);

	/// <summary>
	/// Takes message text and an argument index; dlwavelet2d8 and dlwavelet2d10 pass text from
	/// AllocErrorText together with index 8.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ThrowNativeError(sbyte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeNativeText(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int isSymmLevelOK(uint p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ComputeSubbandInfo(uint p0, uint p1, uint p2, uint** p3, uint** p4, uint** p5, uint** p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint QuadTreeIndex(ushort p0, ushort p1, ushort p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ApplyPacketTableVector(WaveletPacketTable* p0, EfiCallContext* p1, aRealVec* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ApplyPacketTableRange(WaveletPacketTable* p0, EfiCallContext* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* GetPacketTableMatrix(WaveletPacketTable* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetPacketTableRows(WaveletPacketTable* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetPacketTableCols(WaveletPacketTable* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetPacketTableDepth(WaveletPacketTable* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeSubbandInfo(uint* p0, uint* p1, uint* p2, uint* p3);

	/// <summary>
	/// left_bell_fun uses this for its sample block and treats a null return as allocation failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* AllocNativeBlock(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ComputeSubbandInfo(uint p0, uint p1, uint** p2, uint** p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void QuadIndexToTriple(uint p0, ushort* p1, ushort* p2, ushort* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeSubbandInfo(uint* p0, uint* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int isLevelOK(uint p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ComputeLevelInfo(EfiCallContext* p0, double* p1, int* p2, int* p3, double* p4, double* p5, int* p6, int* p7, int* p8, int* p9, int* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ComputeBasisInfo(EfiCallContext* p0, double* p1, int* p2, double* p3, double* p4, int* p5, int* p6, int* p7, int* p8, WaveletPacketTable* p9);

	/// <summary>
	/// The father-style wrappers pass 0 as the fourth value argument, and the mother-style wrappers
	/// pass 1; the last argument is the filter parsed from a string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double dlwavelet5(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5);

	/// <summary>
	/// In an AppException raised here, index 1 refers to the string argument; the wrappers remap it
	/// to the string's position in their own parameter list.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* StringToFilter(EfiCallContext* p0, sbyte* p1);

	/// <summary>
	/// A null return is treated as failure by dlwavelet2d8; the three-matrix overload below plays
	/// the same role for dlwavelet2d10.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern Wavelet* SetActiveFilter(EfiCallContext* p0, aRealMatrix* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern Wavelet* SetActiveFilter(aRealMatrix* p0, aRealMatrix* p1, aRealMatrix* p2);

	/// <summary>
	/// dlwavelet2d calls this once per axis and multiplies the two results.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double dlwavelet(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern NativeCell* ConstructString(NativeCell* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern NativeCell* AssignStringBuffer(NativeCell* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ReserveStringCapacity(NativeCell* p0, NativeCell._Size_type_nosscl p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* Bspline(EfiCallContext* p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* put_smooth(EfiCallContext* p0, aRealVec* p1, uint p2, aRealVec* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* daublet(EfiCallContext* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* dwts(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* create_level(EfiCallContext* p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* idwt4(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3, aMatrix* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp2d7(EfiCallContext* p0, double p1, double p2, aMatrix* p3, uint p4, uint p5, uint p6, aMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet5(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double swaveterp5(EfiCallContext* p0, double p1, aVector* p2, uint p3, uint p4, aMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double dlwavelet6(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5, aRealMatrix* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet7(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5, aRealMatrix* p6, aRealMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* put_detail(EfiCallContext* p0, aRealVec* p1, uint p2, aRealVec* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* iwpt5(EfiCallContext* p0, aMatrix* p1, aMatrix* p2, aMatrix* p3, aMatrix* p4, aMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* get_detail(EfiCallContext* p0, aRealVec* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* idwt3(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* basis_display2d(EfiCallContext* p0, aRealMatrix* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double iwaveterp(EfiCallContext* p0, double p1, aVector* p2, uint p3, uint p4, aMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptPacketBasis(EfiCallContext* p0, aMatrix* p1, aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wavebs(EfiCallContext* p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* put_smooth2d(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp7(EfiCallContext* p0, double p1, aVector* p2, uint p3, uint p4, aMatrix* p5, aMatrix* p6, aMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* iwpt4(EfiCallContext* p0, aMatrix* p1, aMatrix* p2, aMatrix* p3, aMatrix* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* dwt4(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3, aRealMatrix* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet2d8(EfiCallContext* p0, double p1, double p2, uint p3, uint p4, uint p5, uint p6, uint p7, aRealMatrix* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* put_subband2d(EfiCallContext* p0, aRealMatrix* p1, uint p2, uint p3, uint p4, aRealMatrix* p5);

	/// <summary>
	/// Returns nonzero for NaN; TryGetReal uses it to reject a NumVal whose real part is NaN.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _isnan(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double floor(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptiPacketTable(EfiCallContext* p0, aMatrix* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* dwt5(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3, aRealMatrix* p4, aRealMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptiPacketBasis(EfiCallContext* p0, aMatrix* p1, aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* CreateBandLevelMatrix(EfiCallContext* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double swaveterp2d(EfiCallContext* p0, double p1, double p2, aMatrix* p3, uint p4, uint p5, uint p6, aMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* symmlet(EfiCallContext* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptsPacketBasis(EfiCallContext* p0, aMatrix* p1, aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* get_detail2d(EfiCallContext* p0, aRealMatrix* p1, uint p2, sbyte p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double dlwavelet7(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5, aRealMatrix* p6, aRealMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* get_smooth(EfiCallContext* p0, aRealVec* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptsPacketTable(EfiCallContext* p0, aMatrix* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* iwpts(EfiCallContext* p0, aMatrix* p1, aMatrix* p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* put_subband(EfiCallContext* p0, aRealVec* p1, uint p2, uint p3, aRealVec* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* extract_basis(EfiCallContext* p0, aVector* p1, aRealMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* dwti(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* iwpti(EfiCallContext* p0, aMatrix* p1, aMatrix* p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* get_smooth2d(EfiCallContext* p0, aRealMatrix* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aVector* get_subband(EfiCallContext* p0, aRealVec* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp6(EfiCallContext* p0, double p1, aVector* p2, uint p3, uint p4, aMatrix* p5, aMatrix* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* idwts(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* coiflet(EfiCallContext* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* get_subband2d(EfiCallContext* p0, aRealMatrix* p1, uint p2, uint p3, uint p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aMatrix* put_detail2d(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3, sbyte p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* wptPacketTable(EfiCallContext* p0, aMatrix* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* idwti(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp2d8(EfiCallContext* p0, double p1, double p2, aMatrix* p3, uint p4, uint p5, uint p6, aMatrix* p7, aMatrix* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* dwt3(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* iwpt3(EfiCallContext* p0, aMatrix* p1, aMatrix* p2, aMatrix* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern aRealMatrix* idwt5(EfiCallContext* p0, aMatrix* p1, uint p2, aMatrix* p3, aMatrix* p4, aMatrix* p5);

	/// <summary>
	/// ReleaseAllocatorHandle calls this with the call context reinterpreted as an allocator.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ReleaseAllocator(ImcAllocator* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp5(EfiCallContext* p0, double p1, aVector* p2, uint p3, uint p4, aMatrix* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double waveterp2d9(EfiCallContext* p0, double p1, double p2, aMatrix* p3, uint p4, uint p5, uint p6, aMatrix* p7, aMatrix* p8, aMatrix* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet2d9(EfiCallContext* p0, double p1, double p2, uint p3, uint p4, uint p5, uint p6, uint p7, aRealMatrix* p8, aRealMatrix* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet6(EfiCallContext* p0, double p1, uint p2, uint p3, uint p4, aRealMatrix* p5, aRealMatrix* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double iwaveterp2d(EfiCallContext* p0, double p1, double p2, aMatrix* p3, uint p4, uint p5, uint p6, aMatrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double wavelet2d10(EfiCallContext* p0, double p1, double p2, uint p3, uint p4, uint p5, uint p6, uint p7, aRealMatrix* p8, aRealMatrix* p9, aRealMatrix* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* DCT(EfiCallContext* p0, double* p1, int p2, int p3, int p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* CheckBasisElements(double** p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ComputeBasisMetrics(double* p0, int p1, double* p2, double* p3, double* p4, double* p5, double* p6, int p7, int p8, int p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ComputeBasisMetricsEx(EfiCallContext* p0, double* p1, int* p2, int* p3, double* p4, double* p5, int* p6, int* p7, int* p8, int* p9, int* p10);

	/// <summary>
	/// Returns v as a MatVal when it is one and IsRealMatrix holds. Otherwise it raises
	/// AppException with msg and param, so the error names the caller's argument index. A null v
	/// takes the raise path too, because the as cast yields null.
	/// </summary>
	internal static MatVal AsRealMatrixOrRaise(object v, uint param, string msg)
	{
		MatVal matVal = v as MatVal;
		if (matVal == null || !matVal.IsRealMatrix)
		{
			AppException.Raise(msg, param);
		}
		return matVal;
	}

	/// <summary>
	/// Takes sz bytes from the allocator pa; the trailing int is not read.
	/// </summary>
	internal unsafe static void* AllocateBuffer(uint sz, ImcAllocator* pa, int unused)
	{
		return AllocateFromAllocator(pa, sz);
	}

	/// <summary>
	/// Has an empty body; CreateMatrixView calls it with the header block when a header write did
	/// not complete.
	/// </summary>
	internal unsafe static void FreeBuffer(void* mem, ImcAllocator* pa, int unused)
	{
	}

	/// <summary>
	/// Header layout read by these accessors and written by CreateMatrixView: offset 0 holds the
	/// column stride in elements, 4 a type tag, 8 the row count, 12 the column count, 16 the real
	/// data pointer and 20 the imaginary data pointer, each a 32-bit field.
	/// </summary>
	internal unsafe static int GetMatrixRows(array_val* maa)
	{
		return *(int*)((nint)maa + 8);
	}

	internal unsafe static int GetMatrixCols(array_val* maa)
	{
		return *(int*)((nint)maa + 12);
	}

	/// <summary>
	/// The data pointer is stored as a 32-bit integer, so this layout holds only where pointers are
	/// 32 bits wide.
	/// </summary>
	internal unsafe static double* GetMatrixData(array_val* maa)
	{
		return (double*)(*(int*)((nint)maa + 16));
	}

	/// <summary>
	/// Columns are stored one after another (column-major), so column j starts stride*j doubles
	/// past the base. Example: stride 4 and j 3 give 4*3*8 = 96 bytes, which is the thirteenth
	/// double.
	/// </summary>
	internal unsafe static double* GetColumnPointer(array_val* maa, int j)
	{
		return (double*)(*(int*)maa * j * 8 + *(int*)((nint)maa + 16));
	}

	/// <summary>
	/// Element (i,j) sits at index stride*j + i. Example: stride 5, i 2 and j 3 give 5*3+2 = 17,
	/// which is 136 bytes past the base. Neither index is range-checked.
	/// </summary>
	internal unsafe static double* GetElementPointer(array_val* maa, int i, int j)
	{
		return (double*)((*(int*)maa * j + i) * 8 + *(int*)((nint)maa + 16));
	}

	/// <summary>
	/// Carves a 24-byte header from allocator a and points it at the caller's buffers rv and iv
	/// without copying them, so those buffers must outlive the returned matrix. The stride is set
	/// equal to r, so the data is read as densely packed columns of r doubles.
	/// </summary>
	internal unsafe static aMatrix* CreateMatrixView(ImcAllocator* a, uint r, uint c, double* rv, double* iv)
	{
		array_val* block = null;
		// The 32-bit field at offset 96 of the allocator is the top of a region that grows
		// downward, and offset 100 is its lower limit. The top is moved down by the 24-byte header
		// size before the limit is checked.
		ImcAllocator* top = (ImcAllocator*)((nint)a + 96);
		*(int*)top = (int)((uint)(*(int*)top) - 24u);
		// When the lowered top falls below the limit, GrowAllocator is asked for 24 bytes. The top
		// is read again afterwards, so the header lands wherever the allocator leaves it.
		if ((uint)(*(int*)top) < (uint)(*(int*)((nint)a + 100)))
		{
			GrowAllocator(a, 24u);
		}
		block = (array_val*)(*(int*)top);
		bool done = false;
		try
		{
			// Fields are written in accessor layout: stride r, the tag value that IsZeroMatrix
			// tests for, rows r, cols c, then the real and imaginary pointers.
			if (block != null)
			{
				*(int*)block = (int)r;
				*(int*)((nint)block + 4) = 2146697216;
				*(int*)((nint)block + 8) = (int)r;
				*(int*)((nint)block + 12) = (int)c;
				*(int*)((nint)block + 16) = (int)(void*)rv;
				*(int*)((nint)block + 20) = (int)(void*)iv;
				array_val* result = block;
				done = true;
				return (aMatrix*)result;
			}
			// A null top yields a null matrix rather than an exception.
			array_val* empty = null;
			done = true;
			return (aMatrix*)empty;
		}
		finally
		{
			// done is set before each return, so FreeBuffer runs only if a header write threw.
			if (!done)
			{
				FreeBuffer(block, a, 1);
			}
		}
	}

	/// <summary>
	/// Real-only view: the imaginary pointer in the header is stored as null.
	/// </summary>
	internal unsafe static aRealMatrix* CreateRealMatrixView(ImcAllocator* a, uint rows, uint cols, double* rp)
	{
		return (aRealMatrix*)(void*)CreateMatrixView(a, rows, cols, rp, null);
	}

	/// <summary>
	/// Treats the first 32-bit word at alloc as a pointer and passes it to the native delete; the
	/// ae block itself is not released.
	/// </summary>
	internal unsafe static void DeleteBufferHandle(ae* alloc)
	{
		delete((void*)(*(int*)alloc));
	}

	/// <summary>
	/// Returns true when v carries the matrix tag and every element in its rows-by-cols region is
	/// 0.0. A null data pointer and a matrix with zero rows or columns both count as zero. The mask
	/// clears some bits of the word at offset 4 before the comparison, so the check is not an exact
	/// match on the whole word.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsZeroMatrix(Anyval* v)
	{
		if ((*(int*)((nint)v + 4) & 2147221504) != 2146697216)
		{
			return false;
		}
		double* data = (double*)(*(int*)((nint)v + 16));
		if (data != null)
		{
			// The scan goes column by column, and stride rather than rows advances to the next
			// column, so any gap between rows and stride is skipped. Example: stride 4 and rows 3
			// check indices 0 to 2, then 4 to 6.
			int stride = *(int*)v;
			int cols = *(int*)((nint)v + 12);
			int rows = *(int*)((nint)v + 8);
			double* column = data;
			for (int col = 0; col < cols; col++)
			{
				for (int row = 0; row < rows; row++)
				{
					// -0.0 compares equal to 0.0 and counts as zero, while NaN compares unequal
					// and makes the result false.
					if (column[row] != 0.0)
					{
						return false;
					}
				}
				column += stride;
			}
		}
		return true;
	}

	/// <summary>
	/// Requires the matrix tag and exactly one column before passing the element scan to
	/// IsZeroMatrix; a row vector or a multi-column matrix returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsZeroVector(Anyval* v)
	{
		bool isColumn = (*(int*)((nint)v + 4) & 2147221504) == 2146697216 && *(int*)((nint)v + 12) == 1;
		return isColumn && IsZeroMatrix(v);
	}

	/// <summary>
	/// Builds a rows-by-1 view over rp through CreateMatrixView and returns it typed as
	/// WaveletPacketTable*; the data is not copied.
	/// </summary>
	internal unsafe static WaveletPacketTable* CreateVectorView(ImcAllocator* a, int rows, double* rp)
	{
		return (WaveletPacketTable*)(void*)CreateMatrixView(a, (uint)rows, 1u, rp, null);
	}

	/// <summary>
	/// Allocates m doubles with AllocNativeBlock and fills them with samples of a bell curve on the
	/// interval (0.5, 1). The caller owns the returned block. Returns null when allocation fails.
	/// </summary>
	internal unsafe static double* left_bell_fun(int m, double_to_double_lambda bell)
	{
		// The byte size is m*8. An m above 536870911 would overflow the shift, so size is set to
		// -1 instead, which as a uint is the largest possible request.
		int size = ((uint)m > 536870911u) ? (-1) : (m << 3);
		// The step is 0.25/(m*0.5) = 0.5/m. Starting half a step below 0.5 and adding the step
		// before each sample places samples at 0.5 + (k+0.5)*0.5/m. Example: m 2 gives step 0.25
		// and samples at 0.625 and 0.875.
		double position = 0.5 - 0.25 / (m * 0.5) * 0.5;
		double* values = (double*)AllocNativeBlock((uint)size);
		if (values == null)
		{
			return null;
		}
		// A supplied bell function replaces the built-in curve; both branches use the same sample
		// positions. When m is 0 or less, no sample is written.
		if (bell != null)
		{
			int index = 0;
			if (0 < m)
			{
				do
				{
					position += 0.25 / (m * 0.5);
					*(double*)(index * 8 + (nint)values) = bell.Invoke(position);
					index++;
				}
				while (index < m);
			}
		}
		else
		{
			int index = 0;
			if (0 < m)
			{
				do
				{
					// The built-in curve is sin(pi/4*(1 - cos(pi*p))); it rises from sin(pi/4) at
					// p 0.5 toward 1 at p 1.
					position += 0.25 / (m * 0.5);
					*(double*)(index * 8 + (nint)values) = Math.Sin((1.0 - Math.Cos(position * Math.PI)) * Math.PI * 0.25);
					index++;
				}
				while (index < m);
			}
		}
		return values;
	}

	/// <summary>
	/// Counts the leaves of a binary tree stored as an array of 24-byte nodes, where node n has
	/// children 2n+1 and 2n+2 and the byte at offset 16 equals 1 on a leaf. The left child is
	/// handled by recursion and the right child by looping, so each call adds 1 for the leaf at the
	/// end of its right-most path. Example: a root 0 with leaf children 1 and 2 recurses into 1
	/// (+1), moves to 2, stops and adds 1, for a total of 2. The count is added to *ct, which is
	/// never reset here.
	/// </summary>
	internal unsafe static void CountPktCrystals(_node* tree, uint n, uint* ct)
	{
		if (*(byte*)((nint)tree + (int)(n * 24u) + 16) != 1)
		{
			do
			{
				uint child = (n << 1);
				CountPktCrystals(tree, child + 1, ct);
				n = child + 2;
			}
			while (*(byte*)((nint)tree + (int)(n * 24u) + 16) != 1);
		}
		*(int*)ct = *(int*)ct + 1;
	}

	/// <summary>
	/// Same leaf count for a quad tree: node n has children 4n+1 through 4n+4. The first three
	/// children are recursed into and the fourth is followed by the loop, so a root whose four
	/// children are all leaves adds 4.
	/// </summary>
	internal unsafe static void CountPktCrystals2d(_node* tree, uint n, uint* ct)
	{
		if (*(byte*)((nint)tree + (int)(n * 24u) + 16) != 1)
		{
			do
			{
				uint child = (n << 2);
				CountPktCrystals2d(tree, child + 1, ct);
				CountPktCrystals2d(tree, child + 2, ct);
				CountPktCrystals2d(tree, child + 3, ct);
				n = child + 4;
			}
			while (*(byte*)((nint)tree + (int)(n * 24u) + 16) != 1);
		}
		*(int*)ct = *(int*)ct + 1;
	}

	/// <summary>
	/// Sets *result to the sum of func over the n values at x and returns 0. Example: x {1, 2} with
	/// a squaring func gives 5. A null func returns 1 with *result left at 0.0, but only when n is
	/// positive; with n 0 the result is 0.0 and the return value is 0.
	/// </summary>
	internal unsafe static int CostFunction1d(double* x, uint n, double_to_double_lambda func, double* result)
	{
		*result = 0.0;
		for (uint index = 0u; index < n; index++)
		{
			if (func == null)
			{
				return 1;
			}
			*result += func.Invoke(x[index]);
		}
		return 0;
	}

	/// <summary>
	/// Forwards to cpt with null as its last argument.
	/// </summary>
	internal unsafe static aRealVec* CalcPacketTree(EfiCallContext* cc, aRealMatrix* data, uint level)
	{
		return cpt(cc, data, level, null);
	}

	/// <summary>
	/// Evaluates dlwavelet5 with selector 0, using the filter parsed from str. Any AppException is
	/// re-raised with its index renumbered to this method's parameters (x 1, j 2, n 3, str 4)
	/// instead of the callee's.
	/// </summary>
	internal unsafe static double dlfather(EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			// StringToFilter's only argument is str, so its index 1 becomes 4; other indices pass
			// through unchanged.
			if (argument == 1)
			{
				argument = 4;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return dlwavelet5(cc, x, j, n, 0u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			// In dlwavelet5, index 4 is the fixed selector, which the caller did not supply, so it
			// becomes 0. Index 5 is the parsed filter and is reported as str at 4. Indices 1 to 3
			// already line up.
			if (argument2 == 4)
			{
				argument2 = 0;
			}
			else if (argument2 == 5)
			{
				argument2 = 4;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Two-dimensional counterpart of dlfather. Parameters are numbered x 1, y 2, j 3, nx 4, ny 5
	/// and str 6, and dlwavelet2d8 is called with both selectors set to 0.
	/// </summary>
	internal unsafe static double dlfather2d(EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			if (argument == 1)
			{
				argument = 6;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return dlwavelet2d8(cc, x, y, j, nx, ny, 0u, 0u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			// Indices 6 and 7 are the fixed selectors and become 0; index 8, the filter, maps back
			// to str at 6.
			if (argument2 == 6 || argument2 == 7)
			{
				argument2 = 0;
			}
			else if (argument2 == 8)
			{
				argument2 = 6;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Same as dlfather, except that the selector passed to dlwavelet5 is 1; the index renumbering
	/// is identical.
	/// </summary>
	internal unsafe static double dlmother(EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			if (argument == 1)
			{
				argument = 4;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return dlwavelet5(cc, x, j, n, 1u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			if (argument2 == 4)
			{
				argument2 = 0;
			}
			else if (argument2 == 5)
			{
				argument2 = 4;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Computes the 2-D value as the product of two 1-D dlwavelet values: x with nx and selector r,
	/// then y with ny and selector c, both at level j. Errors are renumbered to this method's
	/// order: x 1, y 2, j 3, nx 4, ny 5, r 6, c 7.
	/// </summary>
	internal unsafe static double dlwavelet2d(EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c)
	{
		double first = 0.0;
		try
		{
			first = dlwavelet(cc, x, j, nx, r);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			// The first call's arguments x, j, nx and r are 1, 2, 3 and 4 in dlwavelet; here they
			// map to 1, 3, 4 and 6.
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
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			// The y factor is evaluated after the x factor, and only the y call's errors are
			// handled by the mapping below.
			return dlwavelet(cc, y, j, ny, c) * first;
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			// The second call's arguments y, j, ny and c are 1, 2, 3 and 4 in dlwavelet; here they
			// map to 2, 3, 5 and 7.
			if (argument2 == 1)
			{
				argument2 = 2;
			}
			else if (argument2 == 2)
			{
				argument2 = 3;
			}
			else if (argument2 == 3)
			{
				argument2 = 5;
			}
			else if (argument2 == 4)
			{
				argument2 = 7;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Makes filt the active filter through SetActiveFilter, then evaluates dlwavelet2d. The order
	/// matters, because dlwavelet2d has no filter parameter of its own. A null return from
	/// SetActiveFilter raises native error text 5 against argument 8, which is the position of
	/// filt.
	/// </summary>
	internal unsafe static double dlwavelet2d8(EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c, aRealMatrix* filt)
	{
		if (SetActiveFilter(cc, filt) == null)
		{
			ThrowNativeError(AllocErrorText(5), 8u);
		}
		return dlwavelet2d(cc, x, y, j, nx, ny, r, c);
	}

	/// <summary>
	/// Same as dlwavelet2d8, but installs the filter from three matrices with the three-argument
	/// SetActiveFilter; a failure is also reported against argument 8.
	/// </summary>
	internal unsafe static double dlwavelet2d10(EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, uint r, uint c, aRealMatrix* filt, aRealMatrix* offset, aRealMatrix* negBand)
	{
		if (SetActiveFilter(filt, offset, negBand) == null)
		{
			ThrowNativeError(AllocErrorText(5), 8u);
		}
		return dlwavelet2d(cc, x, y, j, nx, ny, r, c);
	}

	/// <summary>
	/// Returns 0 when a is an integer within int range (to within 1e-10), 2 above int.MaxValue, 3
	/// below int.MinValue, and 1 for any other non-integer. Rounding through floor(a+0.1) tolerates
	/// values just under an integer: 2.99999999999 gives floor 3 and a gap of 1e-11, so 0, while
	/// 2.5 gives floor(2.6) 2 and a gap of 0.5, so 1.
	/// </summary>
	internal static int ClassifyIntegerness(double a)
	{
		if (a > 2147483647.0)
		{
			return 2;
		}
		if (a < -2147483648.0)
		{
			return 3;
		}
		// Nonzero values with magnitude under 1, such as 0.5 or -1e-12, are classed as
		// non-integers here; 0.0 passes on to the next check.
		if ((int)Math.Floor(Math.Abs(a)) == 0 && a != 0.0)
		{
			return 1;
		}
		if (Math.Abs(a - Math.Floor(a + 0.1)) > 1E-10)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns v as a MatVal only when it has exactly one column; any other value, including null
	/// or a non-MatVal, raises with msg and param.
	/// </summary>
	internal static MatVal AsColumnVectorOrRaise(object v, uint param, string msg)
	{
		MatVal matVal = v as MatVal;
		if (matVal == null || matVal.Cols != 1)
		{
			AppException.Raise(msg, param);
		}
		return matVal;
	}

	/// <summary>
	/// Returns true for a NumVal that reports itself real and whose real part is not NaN, and
	/// stores that value when ret is not null. Every other input returns false and leaves *ret
	/// untouched. Passing null for ret makes this a pure test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetReal(object v, double* ret)
	{
		NumVal numVal = v as NumVal;
		if (numVal == null)
		{
			return false;
		}
		if (numVal.IsReal == 0)
		{
			return false;
		}
		if (_isnan(numVal.Data.rp) != 0)
		{
			return false;
		}
		if (ret != null)
		{
			*ret = numVal.asReal();
		}
		return true;
	}

	/// <summary>
	/// Accepts a NumVal whose imaginary part is exactly 0.0 and whose real part ClassifyIntegerness
	/// rates 0, so 3.0 passes while 2.5, 0.5 and values beyond int range fail. On success, the
	/// value from NumVal.asInt is stored when ret is not null.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetInt(object v, int* ret)
	{
		NumVal numVal = v as NumVal;
		if (numVal == null)
		{
			return false;
		}
		if (numVal.Data.ip != 0.0)
		{
			return false;
		}
		if (ClassifyIntegerness(numVal.Data.rp) != 0)
		{
			return false;
		}
		if (ret != null)
		{
			*ret = NumVal.asInt(v);
		}
		return true;
	}

	/// <summary>
	/// Hands the call context itself to ReleaseAllocator as the allocator, so the context pointer
	/// must also be a valid allocator address.
	/// </summary>
	internal unsafe static void ReleaseAllocatorHandle(EfiCallContext* cc)
	{
		ReleaseAllocator((ImcAllocator*)(void*)cc);
	}

	/// <summary>
	/// Reads the first 32-bit word of target and passes it, with the remaining arguments, to oz,
	/// returning the result unchanged. The other Invoke helpers below follow the same pattern with
	/// their own callee and argument list.
	/// </summary>
	internal unsafe static double InvokeScalarWavelet(ap* target, EfiCallContext* cc, double arg1, uint arg2, uint arg3, sbyte* arg4)
	{
		return oz(*(int*)target, cc, arg1, arg2, arg3, arg4);
	}

	internal unsafe static double InvokeWavelet2d(aq* target, EfiCallContext* cc, double arg1, double arg2, uint arg3, uint arg4, uint arg5, sbyte* arg6)
	{
		return pb(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5, arg6);
	}

	internal unsafe static double InvokeWavelet2dFilters(ar* target, EfiCallContext* cc, double arg1, double arg2, uint arg3, uint arg4, uint arg5, sbyte* arg6, sbyte* arg7)
	{
		return pc(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
	}

	internal unsafe static double InvokeWavelet2dBasis(ax* target, EfiCallContext* cc, double arg1, double arg2, uint arg3, uint arg4, uint arg5, uint arg6, uint arg7, aRealMatrix* arg8, aRealMatrix* arg9)
	{
		return ph(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9);
	}

	internal unsafe static aVector* InvokeDwtVector(bd* target, EfiCallContext* cc, aRealVec* arg1, uint arg2)
	{
		return pn(*(int*)target, cc, arg1, arg2);
	}

	internal unsafe static aMatrix* InvokeDetail2d(bf* target, EfiCallContext* cc, aRealMatrix* arg1, uint arg2, sbyte arg3)
	{
		return pp(*(int*)target, cc, arg1, arg2, arg3);
	}

	internal unsafe static aMatrix* InvokeDwt2d(bh* target, EfiCallContext* cc, aRealMatrix* arg1, uint arg2)
	{
		return pr(*(int*)target, cc, arg1, arg2);
	}

	internal unsafe static aVector* InvokePutSubbandVector(bm* target, EfiCallContext* cc, aRealVec* arg1, uint arg2, aRealVec* arg3)
	{
		return pv(*(int*)target, cc, arg1, arg2, arg3);
	}

	internal unsafe static aMatrix* InvokePutDetail2d(bn* target, EfiCallContext* cc, aRealMatrix* arg1, uint arg2, aRealMatrix* arg3, sbyte arg4)
	{
		return pw(*(int*)target, cc, arg1, arg2, arg3, arg4);
	}

	internal unsafe static aMatrix* InvokePutSmooth2d(bo* target, EfiCallContext* cc, aRealMatrix* arg1, uint arg2, aRealMatrix* arg3)
	{
		return px(*(int*)target, cc, arg1, arg2, arg3);
	}

	internal unsafe static double InvokeWaveterp5(br* target, EfiCallContext* cc, double arg1, aVector* arg2, uint arg3, uint arg4, aMatrix* arg5)
	{
		return qa(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5);
	}

	internal unsafe static double InvokeWaveterp7(bu* target, EfiCallContext* cc, double arg1, aVector* arg2, uint arg3, uint arg4, aMatrix* arg5, aMatrix* arg6, aMatrix* arg7)
	{
		return qd(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
	}

	internal unsafe static double InvokeWaveterp2d8(bv* target, EfiCallContext* cc, double arg1, double arg2, aMatrix* arg3, uint arg4, uint arg5, uint arg6, aMatrix* arg7, aMatrix* arg8)
	{
		return qe(*(int*)target, cc, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8);
	}

	/// <summary>
	/// Same as dlfather but evaluates wavelet5 instead of dlwavelet5, with selector 0 and the same
	/// index renumbering.
	/// </summary>
	internal unsafe static double father(EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			if (argument == 1)
			{
				argument = 4;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return wavelet5(cc, x, j, n, 0u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			if (argument2 == 4)
			{
				argument2 = 0;
			}
			else if (argument2 == 5)
			{
				argument2 = 4;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Uses the same renumbering as dlfather2d and evaluates wavelet2d8 with both selectors set to
	/// 0.
	/// </summary>
	internal unsafe static double father2d(EfiCallContext* cc, double x, double y, uint j, uint nx, uint ny, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			if (argument == 1)
			{
				argument = 6;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return wavelet2d8(cc, x, y, j, nx, ny, 0u, 0u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			if (argument2 == 6 || argument2 == 7)
			{
				argument2 = 0;
			}
			else if (argument2 == 8)
			{
				argument2 = 6;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}

	/// <summary>
	/// Forwards to icpt with null appended as its last argument.
	/// </summary>
	internal unsafe static aRealMatrix* InverseCalcPacketTree(EfiCallContext* cc, aRealMatrix* data, uint oLev, aRealMatrix* basis)
	{
		return icpt(cc, data, oLev, basis, null);
	}

	/// <summary>
	/// Same as father, except that the selector passed to wavelet5 is 1.
	/// </summary>
	internal unsafe static double mother(EfiCallContext* cc, double x, uint j, uint n, sbyte* str)
	{
		aRealMatrix* filter = null;
		try
		{
			filter = StringToFilter(cc, str);
		}
		catch (AppException ex)
		{
			int argument = (int)ex.Argument;
			string message = ex.Message;
			if (argument == 1)
			{
				argument = 4;
			}
			AppException.Raise(message, (uint)argument);
		}
		try
		{
			return wavelet5(cc, x, j, n, 1u, filter);
		}
		catch (AppException ex2)
		{
			int argument2 = (int)ex2.Argument;
			string message2 = ex2.Message;
			if (argument2 == 4)
			{
				argument2 = 0;
			}
			else if (argument2 == 5)
			{
				argument2 = 4;
			}
			AppException.Raise(message2, (uint)argument2);
		}
		return 0.0;
	}
}
