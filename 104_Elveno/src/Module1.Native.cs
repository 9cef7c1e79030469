// The members of Module1 that the decompiled Module1.cs calls and no file holds: the indirect calls
// through a native function pointer (the Invoke* helpers pass the pointer they read) and the packet
// tree kernels of the native half, declared as the other native kernels are.
using System.Runtime.CompilerServices;
using System.Security;
using Efi;

internal unsafe partial class Module1
{
	/// <summary>
	/// Reads f as the address of a native cdecl function and calls it with the context pointer and
	/// the arguments in the same order. The int-to-pointer cast keeps only 32 bits, so this works
	/// only where addresses fit in an int. Nothing checks the target: it must take exactly this
	/// parameter list and return a double, or it reads wrong arguments and its result is wrong.
	/// </summary>
	internal static double oz(int f, EfiCallContext* cc, double a1, uint a2, uint a3, sbyte* a4) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, uint, uint, sbyte*, double>)f)(cc, a1, a2, a3, a4);

	/// <summary>
	/// Same call pattern as oz, with a second double before the three uints.
	/// </summary>
	internal static double pb(int f, EfiCallContext* cc, double a1, double a2, uint a3, uint a4, uint a5, sbyte* a6) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, double, uint, uint, uint, sbyte*, double>)f)(cc, a1, a2, a3, a4, a5, a6);

	/// <summary>
	/// Same as pb, with a second sbyte pointer after the first.
	/// </summary>
	internal static double pc(int f, EfiCallContext* cc, double a1, double a2, uint a3, uint a4, uint a5, sbyte* a6, sbyte* a7) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, double, uint, uint, uint, sbyte*, sbyte*, double>)f)(cc, a1, a2, a3, a4, a5, a6, a7);

	/// <summary>
	/// Five uints between the doubles and the two aRealMatrix pointers; the order must match the
	/// native signature one for one.
	/// </summary>
	internal static double ph(int f, EfiCallContext* cc, double a1, double a2, uint a3, uint a4, uint a5, uint a6, uint a7, aRealMatrix* a8, aRealMatrix* a9) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, double, uint, uint, uint, uint, uint, aRealMatrix*, aRealMatrix*, double>)f)(cc, a1, a2, a3, a4, a5, a6, a7, a8, a9);

	/// <summary>
	/// Returns whatever aVector pointer the native function gives back; ownership of that memory
	/// stays with the native side.
	/// </summary>
	internal static aVector* pn(int f, EfiCallContext* cc, aRealVec* a1, uint a2) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealVec*, uint, aVector*>)f)(cc, a1, a2);

	/// <summary>
	/// The sbyte passes one byte by value, widened to a full argument slot by the cdecl convention.
	/// </summary>
	internal static aMatrix* pp(int f, EfiCallContext* cc, aRealMatrix* a1, uint a2, sbyte a3) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealMatrix*, uint, sbyte, aMatrix*>)f)(cc, a1, a2, a3);

	internal static aMatrix* pr(int f, EfiCallContext* cc, aRealMatrix* a1, uint a2) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealMatrix*, uint, aMatrix*>)f)(cc, a1, a2);

	internal static aVector* pv(int f, EfiCallContext* cc, aRealVec* a1, uint a2, aRealVec* a3) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealVec*, uint, aRealVec*, aVector*>)f)(cc, a1, a2, a3);

	internal static aMatrix* pw(int f, EfiCallContext* cc, aRealMatrix* a1, uint a2, aRealMatrix* a3, sbyte a4) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealMatrix*, uint, aRealMatrix*, sbyte, aMatrix*>)f)(cc, a1, a2, a3, a4);

	internal static aMatrix* px(int f, EfiCallContext* cc, aRealMatrix* a1, uint a2, aRealMatrix* a3) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, aRealMatrix*, uint, aRealMatrix*, aMatrix*>)f)(cc, a1, a2, a3);

	/// <summary>
	/// The aVector and aMatrix pointers pass through unchanged, and the double result comes
	/// straight back.
	/// </summary>
	internal static double qa(int f, EfiCallContext* cc, double a1, aVector* a2, uint a3, uint a4, aMatrix* a5) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, aVector*, uint, uint, aMatrix*, double>)f)(cc, a1, a2, a3, a4, a5);

	internal static double qd(int f, EfiCallContext* cc, double a1, aVector* a2, uint a3, uint a4, aMatrix* a5, aMatrix* a6, aMatrix* a7) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, aVector*, uint, uint, aMatrix*, aMatrix*, aMatrix*, double>)f)(cc, a1, a2, a3, a4, a5, a6, a7);

	internal static double qe(int f, EfiCallContext* cc, double a1, double a2, aMatrix* a3, uint a4, uint a5, uint a6, aMatrix* a7, aMatrix* a8) => ((delegate* unmanaged[Cdecl]<EfiCallContext*, double, double, aMatrix*, uint, uint, uint, aMatrix*, aMatrix*, double>)f)(cc, a1, a2, a3, a4, a5, a6, a7, a8);

	/// <summary>
	/// Has no managed body: the Unmanaged flag makes the runtime call a native implementation.
	/// PreserveSig returns the native result as it is. SuppressUnmanagedCodeSecurity skips the
	/// security stack walk on each call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern aRealVec* cpt(EfiCallContext* p0, aRealMatrix* p1, uint p2, double_to_double_lambda p3);

	/// <summary>
	/// Declared like cpt, with a second aRealMatrix pointer before the lambda argument.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern aRealMatrix* icpt(EfiCallContext* p0, aRealMatrix* p1, uint p2, aRealMatrix* p3, double_to_double_lambda p4);
}
