/*
 * Builds the older automation object for COM clients. It uses the same aggregation refusal and
 * interface-ID gate as MathcadPrimeClassFactory, but with a different third ID and no fourth. It
 * wraps a CMathcadPrimeApplication created with false in ApplicationObsolete.
 */
using System;

namespace Spirit;

internal class MathcadPrimeClassFactoryObsolete : IClassFactory
{
	public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
	{
		ppvObject = IntPtr.Zero;
		if (pUnkOuter != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(-2147221232);
		}
		if (riid == new Guid("A027C8B4-F77A-4b1e-BE41-8B76FC865F25") || riid == new Guid("A297208B-C701-4a2a-85B9-FCEC8115F0C6") || riid == new Guid("A3E4E622-5CFF-4973-96EB-1E3EAB5151C8") || riid == new Guid("00020400-0000-0000-C000-000000000046") || riid == new Guid("00000000-0000-0000-C000-000000000046"))
		{
			CMathcadPrimeApplication application = new CMathcadPrimeApplication(false);
			Valbeza.MathcadPrime.Automation.ApplicationObsolete obj = new Valbeza.MathcadPrime.Automation.ApplicationObsolete(application);
			// The pointer is still taken for IMathcadPrimeApplication, so both factories hand out
			// the same interface type.
			ppvObject = System.Runtime.InteropServices.Marshal.GetComInterfaceForObject(obj, typeof(Valbeza.MathcadPrime.Automation.IMathcadPrimeApplication));
		}
		else
		{
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(-2147467262);
		}
		return 0;
	}

	public int LockServer(bool fLock)
	{
		return 0;
	}
}
