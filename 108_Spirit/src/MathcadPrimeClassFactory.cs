/*
 * Serves COM activation requests for the Prime automation application. CreateInstance refuses
 * aggregation and accepts six interface IDs. For any of them it wraps a new
 * CMathcadPrimeApplication in an automation Application object.
 */
using System;

namespace Spirit;

internal class MathcadPrimeClassFactory : IClassFactory
{
	public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
	{
		ppvObject = IntPtr.Zero;
		if (pUnkOuter != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(-2147221232);
		}
		// The last two IDs are IUnknown and IDispatch. Whichever accepted ID is asked for, the
		// caller gets the IMathcadPrimeApplication pointer.
		if (riid == new Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25") || riid == new Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6") || riid == new Guid("A010504B-2FE6-402E-AD27-E24A8DE5C467") || riid == new Guid("A00E8B95-D415-433F-A04E-D298A54A7BB7") || riid == new Guid("00020400-0000-0000-C000-000000000046") || riid == new Guid("00000000-0000-0000-C000-000000000046"))
		{
			CMathcadPrimeApplication application = new CMathcadPrimeApplication();
			Valbeza.MathcadPrime.Automation.Application obj = new Valbeza.MathcadPrime.Automation.Application(application);
			ppvObject = System.Runtime.InteropServices.Marshal.GetComInterfaceForObject(obj, typeof(Valbeza.MathcadPrime.Automation.IMathcadPrimeApplication));
		}
		else
		{
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(-2147467262);
		}
		return 0;
	}

	/// <summary>
	/// Reports success without keeping any lock count.
	/// </summary>
	public int LockServer(bool fLock)
	{
		return 0;
	}
}
