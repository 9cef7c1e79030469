/*
 * Declares native entry points that take Efi vector, matrix and complex pointers, most of them
 * after an EfiCallContext pointer, along with native allocation, text and NaN-test hooks, and adds
 * a few managed helpers built on them. The helpers keep no state of their own and work only on the
 * pointers or object they are given. AllocDoubles and FreeDoubles form a pair around NativeNew and
 * NativeDelete, handing the block over through the first pointer slot of a DoubleBuffer.
 * acceptNumVal screens a value before numeric use, while ComplexDivide and cabs do complex
 * arithmetic on pairs of doubles, scaling so that intermediates stay in range.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

using mpl = global::Mpl;

internal static class Module1  {

	/// <summary>
	/// PreserveSig keeps the native signature as written, so native return values come back
	/// unchanged. This entry point returns void, so the aMatrix** parameters p5 and p6 are the
	/// slots through which matrices can be handed back.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void bspline(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2, Efi.aVector* p3, Efi.aComplex* p4, Efi.aMatrix** p5, Efi.aMatrix** p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aRealVec* regress(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.aComplex* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.Anyval* ksmooth(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2, Efi.aComplex* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.Anyval* linterp(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.Anyval* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.Anyval* polyroots(Efi.EfiCallContext* ctx, Efi.aVector* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aMatrix* pspline(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aMatrix* cspline(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aMatrix* loess(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.aComplex* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aMatrix* lspline(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aComplex* slope(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aVector* supsmooth(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aRealVec* medfit(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aVector* line(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2);

	/// <summary>
	/// SetLastError makes the runtime capture the native last-error code after the call, readable
	/// through Marshal.GetLastWin32Error. The text arrives as a byte pointer with a separate
	/// length.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void NativeTextHelper(sbyte* text, uint length);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aComplex* intercept(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aMatrix* medsmooth(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aComplex* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aVector* lnfit(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aVector* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.Anyval* spline_interpolate(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.aMatrix* p3, Efi.Anyval* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aComplex* loess_interpolate(Efi.EfiCallContext* ctx, Efi.aVector* p1, Efi.aMatrix* p2, Efi.aMatrix* p3, Efi.Anyval* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.aComplex* regress_interpolate(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.aMatrix* p3, Efi.Anyval* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe Efi.Anyval* bspline_interpolate(Efi.EfiCallContext* ctx, Efi.aMatrix* p1, Efi.aMatrix* p2, Efi.aMatrix* p3, Efi.aMatrix* p4, Efi.Anyval* p5);

	/// <summary>
	/// Every argument, even scalar counts, is passed by pointer here and in lmdif1_, so callers
	/// must pass addresses of variables rather than values.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int lmder1_(int* p0, int* p1, double* p2, double* p3, double* p4, int* p5, double* p6, int* p7, int* p8, double* p9, int* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int lmdif1_(int* p0, int* p1, double* p2, double* p3, double* p4, int* p5, int* p6, double* p7, int* p8);

	/// <summary>
	/// These four take matrices as double** and return a character pointer rather than a numeric
	/// status.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* covsrt(double** p0, int p1, int* p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* gaussj(double** p0, int p1, double** p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* svdcmp(double** p0, int p1, int p2, double* p3, double** p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* svbksb(double** p0, double* p1, double** p2, int p3, int p4, double* p5, double* p6);

	/// <summary>
	/// ThisCall passes the allocator pointer as the implicit this argument, and ImcAllocate and
	/// ImcAllocatorHelper below do the same, so it must always be the first parameter.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void InitImcStdAllocator(Efi.ImcAllocator* allocator);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* ImcAllocate(Efi.ImcAllocator* allocator, uint size);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ImcAllocatorHelper(Efi.ImcAllocator* allocator, uint size);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* NativeNew(uint size);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void NativeDelete(void* block);

	/// <summary>
	/// Callers treat any nonzero result as meaning the value is NaN.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _isnan(double value);

	// MCBEGIN CORE

	static unsafe void loadAllocator(Efi.EfiCallContext* ctx) {
		// The context pointer is reinterpreted as an allocator, so initialization writes into the
		// memory ctx points at; the context must begin with an allocator-compatible layout.
		InitImcStdAllocator((Efi.ImcAllocator*)ctx);
	}

	static unsafe void *imcm_malloc(uint sz, Efi.ImcAllocator* pa, int placement) {
		// The placement argument is ignored, and the other two are forwarded with the allocator
		// first, in the order the ThisCall import expects.
		return ImcAllocate(pa, sz);
	}

	/// <summary>
	/// Returns true only for a NumVal that is real and whose real part is not NaN. The value is
	/// written only when ret is non-null, so passing null just tests the value, and on any
	/// rejection ret is left untouched.
	/// </summary>
	static unsafe bool acceptNumVal(object v, double *ret) {
		Lorrevex.NumVal nv=v as Lorrevex.NumVal;
		// Casting to object forces a reference comparison, bypassing any == operator that NumVal
		// might overload.
		if (((object)nv)==null)    return false;
		if (nv.IsReal==0)    return false;
		// The NaN test reads the raw real part before asReal is called.
		if (_isnan((nv.Data).rp)!=0)    return false;
		if (ret!=null)    
		{
			*ret=nv.asReal();
		}
		return true;
	}

	// MCEND CORE

	// MCBEGIN CORE

	static unsafe DoubleBuffer* AllocDoubles(DoubleBuffer* ret, uint N) {
		uint sz;
		// 536870911 is the largest N for which N*8 still fits in a uint (536870911 * 8 =
		// 4294967288). For N = 536870912 the shift would wrap to 0, so larger requests saturate to
		// 0xFFFFFFFF instead of wrapping to a small size.
		if (N<=536870911u)    sz=N<<3;
		else  sz=0xFFFFFFFF;
		*(void**) ret=NativeNew(sz);
		return ret;
	}

	static unsafe void FreeDoubles(DoubleBuffer* buffer) {
		// Call this once for each AllocDoubles; it frees whatever pointer currently sits in the
		// buffer's first slot.
		NativeDelete(*(void**)buffer);
	}

	/// <summary>
	/// Divides num by div, reading each value as two consecutive doubles with [0] real and [1]
	/// imaginary. result should be distinct from num, because r[0] is written before n[0] is read
	/// again for r[1].
	/// </summary>
	static unsafe Efi.Managed.mcComplex* ComplexDivide(Efi.Managed.mcComplex* result, Efi.Managed.mcComplex* num, Efi.Managed.mcComplex* div) {
		double ratio;
		double den;
		double* r=(double*)result;
		double* n=(double*)num;
		double* d=(double*)div;
		if ((d[0]==0.0)&&(d[1]==0.0))    
		{
			// 0/0 yields 0. A nonzero numerator over zero falls through to the first branch, where
			// ratio = 0/0 makes both parts NaN.
			if ((n[0]==0.0)&&(n[1]==0.0))    
			{
				r[0]=0.0;
				r[1]=0.0;
				return result;
			}
		}
		// Dividing by the larger component keeps ratio at or below 1, so den never needs a full
		// squared magnitude. Example (1+2i)/(3+4i) takes the second branch: ratio = 0.75, den =
		// 6.25, r = (2.75/6.25, 0.5/6.25) = (0.44, 0.08).
		if (Math.Abs(d[0])>=Math.Abs(d[1]))    
		{
			ratio=d[1]/d[0];
			den=ratio*d[1]+d[0];
			r[0]=(ratio*n[1]+n[0])/den;
			r[1]=(n[1]-n[0]*ratio)/den;
			return result;
		}
		ratio=d[0]/d[1];
		den=d[0]*ratio+d[1];
		r[0]=(n[0]*ratio+n[1])/den;
		r[1]=(ratio*n[1]-n[0])/den;
		return result;
	}

	static unsafe double cabs(Efi.Managed.mcComplex* z) {
		double x;
		double m;
		double* p=(double*)z;
		// Values on an axis return the absolute value of the other component directly.
		if (p[1]==0.0)    return Math.Abs(p[0]);
		if (p[0]==0.0)    return Math.Abs(p[1]);
		m=Math.Abs(p[0]);
		x=Math.Abs(p[1]);
		// The magnitude is scaled by the larger component so that squaring never overflows. For
		// 3+4i: m = 3, x = 4, r = 0.75, giving sqrt(1.5625) * 4 = 5.
		if (m>x)    
		{
			double r=x/m;
			return Math.Sqrt(1.0+r*r)*m;
		}
		{
			double r=m/x;
			return Math.Sqrt(1.0+r*r)*x;
		}
	}

	// MCEND CORE
}
