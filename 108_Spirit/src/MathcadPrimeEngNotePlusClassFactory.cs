/*
 * Licensed COM factory for the EngNotebookPlus automation application. Plain CreateInstance closes
 * the Prime window and fails, so an object comes only from CreateInstanceLic with a key that
 * ValidateEngNotebookLicKey accepts. Window handling, the runtime key and key checks all go
 * through the shared MathcadPrimeComServerManager.Instance.
 */
using System;
using System.Runtime.InteropServices;
using Spirit.AutomationServiceEngNotePlus;

namespace Spirit;

internal class MathcadPrimeEngNotePlusClassFactory : IClassFactory2
{
	public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
	{
		ppvObject = IntPtr.Zero;
		MathcadPrimeComServerManager.Instance.ClosePrimeWindow();
		// This throws, so unlicensed activation never returns an object.
		Marshal.ThrowExceptionForHR(-2147023174);
		return 1;
	}

	public int LockServer(bool fLock)
	{
		return 0;
	}

	public int GetLicInfo(out LICINFO pLicInfo)
	{
		// The structure reports the license as verified while offering no runtime key. cbLicInfo
		// carries the struct's marshalled size.
		pLicInfo = new LICINFO
		{
			cbLicInfo = Marshal.SizeOf(typeof(LICINFO)),
			fRuntimeKeyAvail = 0,
			fLicVerified = 1
		};
		return 0;
	}

	public int RequestLicKey(int dwReserved, out string pbstrKey)
	{
		pbstrKey = MathcadPrimeComServerManager.Instance.RuntimeKeyHex;
		return 0;
	}

	public int CreateInstanceLic(object pUnkOuter, object pUnkReserved, ref Guid riid, [MarshalAs(UnmanagedType.BStr)][In] string bstrKey, out IntPtr ppvObject)
	{
		ppvObject = IntPtr.Zero;
		// The key is checked before aggregation and the interface ID. A rejected key therefore
		// closes the window and fails whatever else was asked.
		if (!MathcadPrimeComServerManager.Instance.ValidateEngNotebookLicKey(bstrKey))
		{
			MathcadPrimeComServerManager.Instance.ClosePrimeWindow();
			Marshal.ThrowExceptionForHR(-2147221230);
			return 1;
		}
		if (pUnkOuter != null)
		{
			Marshal.ThrowExceptionForHR(-2147221232);
		}
		if (riid == new Guid("C5269DFE-B219-41F3-A8B1-AA5B96807198") || riid == new Guid("C78F87C6-E5E1-428F-8126-EE066CC0F95F") || riid == new Guid("CB1B5182-5710-4ECB-B154-6853A22CE2DC") || riid == new Guid("CD723889-9B5D-4F8E-ADDA-7E25DFB86EBA") || riid == new Guid("00020400-0000-0000-C000-000000000046") || riid == new Guid("00000000-0000-0000-C000-000000000046"))
		{
			Spirit.AutomationServiceEngNotePlus.CMathcadPrimeApplication application = new Spirit.AutomationServiceEngNotePlus.CMathcadPrimeApplication();
			Valbeza.MathcadPrime.EngNotebookPlus.Automation.Application obj = new Valbeza.MathcadPrime.EngNotebookPlus.Automation.Application(application);
			ppvObject = Marshal.GetComInterfaceForObject(obj, typeof(Valbeza.MathcadPrime.EngNotebookPlus.Automation.IMathcadPrimeApplication));
		}
		else
		{
			Marshal.ThrowExceptionForHR(-2147467262);
		}
		return 0;
	}
}
