namespace Mathcad.Components
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using Mathcad.Automation;

	static class HRESULT
	{	// report HRESULT
		/// <summary>
		/// S_FALSE has HRESULT value 1; throwing it lets IsReady report "not ready" through COM.
		/// </summary>
		public static readonly COMException S_FALSE = new COMException("", 1);
	}

	static class Utilities
	{
		/// <summary>
		/// Sequential layout keeps field order matching the unmanaged structure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class CALLBACK_INFO
		{
			public int hwnd;
			public int handle;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal class CALLBACK_MSG
		{
			public int msg;
			public int handle;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr SendMessage(int hWnd, int Msg, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] Object[] wParam, [MarshalAs(UnmanagedType.LPStruct)] CALLBACK_MSG lParam);

		[DllImport("ole32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
		internal static extern string ProgIDFromCLSID ([In] ref Guid clsid);

		internal static object Unwrap(int comp)
		{
			IntPtr ptr = new IntPtr(comp);
			return Marshal.GetObjectForIUnknown(ptr);
		}

		internal static void Release(object comp)
		{
			Marshal.ReleaseComObject(comp);
		}

		internal static void ReleaseAll(object comp)
		{
			// Repeats until the runtime wrapper's reference count reaches zero, fully detaching
			// it.
			while (Marshal.ReleaseComObject(comp) > 0)
				continue;
		}

		internal static void SetProperty(object comp, string name, object val)
		{
			Type type = comp.GetType();
			try {
				// Failures are swallowed, so a missing or rejected property is ignored.
				type.InvokeMember(name, (BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty), null, comp, new object[] { val });
			}
			catch {
			}
		}

		internal static object GetProperty(object comp, string name)
		{
			Type type = comp.GetType();
			try {
				return type.InvokeMember(name, (BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty), null, comp, null);
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Computes a valued quantity's units.
		/// </summary>
		/// <param name="value">Quantity value.</param>
		/// <param name="simplify">True to simplify the product, false otherwise.</param>
		/// <returns>Very likely the complement of the quantity.</returns>
		internal static Lorrevex.Units GetUnits(object value, bool simplify)
		{
			Lorrevex.DimVal val = value as Lorrevex.DimVal;
			// Non-dimensional values and values that are not DimVal yield null, which makes
			// scaling a no-op.
			if (val == null || Lorrevex.Dim.Id_b(val.m_dim))
				return null;
			System.Diagnostics.Trace.Assert(val.IsUniformDimOf(val.m_dim));
			Lorrevex.Type.Product prod = val.m_dim.Product;
			if (!simplify)
				return Lorrevex.RuntimeOptions.the_unit_system.Normalize(prod);
			return Lorrevex.RuntimeOptions.the_unit_system.Simplify(prod);
		}

		/// <summary>
		/// Converts a valued quantity to SI units.
		/// </summary>
		/// <param name="value">Quantity value.</param>
		/// <param name="simplify">True to simplify the product, false otherwise.</param>
		/// <returns>The quantity scaled to SI units.</returns>
		internal static object ScaleToSI(object value, bool simplify)
		{
			Lorrevex.Units units = GetUnits(value, simplify);
			if (units != null)
				return Lorrevex.Utilities.Multiply(value, units.Magnitude);
			return value;
		}

		/// <summary>
		/// Converts a valued quantity from SI units.
		/// </summary>
		/// <param name="value">Quantity value.</param>
		/// <param name="simplify">True to simplify the product, false otherwise.</param>
		/// <returns>The quantity scaled from SI units.</returns>
		internal static object ScaleFromSI(object value, bool simplify)
		{
			Lorrevex.Units units = GetUnits(value, simplify);
			if (units != null)
				return Lorrevex.Utilities.Divide(value, units.Magnitude);
			return value;
		}
	}

	/// <summary>
	/// Exchange format interface for Mathcad to .NET custom components
	/// </summary>
	public static class Efi
	{
		/// <summary>
		/// Sends a message to Mathcad, and return a value from Mathcad.
		/// </summary>
		/// <param name="info">Information pointer (do not modify or release).</param>
		/// <param name="msg">Command Id (e.g.: ECMD_PAGE_REQUESTWAIT).</param>
		/// <param name="inputs">Arguments.</param>
		/// <returns>Sometimes an object (e.g.: ECMD_PAGE_REQUESTWAIT).</returns>
		public static object SendMessage(int info, int msg, object[] inputs)
		{	// send a message to Mathcad
			// info is the address of a CALLBACK_INFO owned by the caller, which is only read here.
			Utilities.CALLBACK_INFO cbinfo = (Utilities.CALLBACK_INFO)Marshal.PtrToStructure(new IntPtr(info), typeof(Utilities.CALLBACK_INFO));
			if (cbinfo != null) {
				Utilities.CALLBACK_MSG cbmsg = new Utilities.CALLBACK_MSG();
				cbmsg.msg = msg;
				cbmsg.handle = cbinfo.handle;
				GC.KeepAlive(inputs);
				// inputs is marshalled as a SAFEARRAY of variants, and the same array is returned
				// to the caller.
				Utilities.SendMessage(cbinfo.hwnd, 0x5F5, inputs, cbmsg);
			}
			return inputs;
		}

		/// <summary>
		/// Evaluates a .NET custom component.
		/// </summary>
		/// <param name="cwd">Current directory for the component.</param>
		/// <param name="origin">Component origin.</param>
		/// <param name="comp">Component COM identifier.</param>
		/// <param name="inputs">Component input values.</param>
		/// <returns>The component output value.</returns>
		public static object EvalComponent(string cwd, int origin, int comp, object[] inputs)
		{	// evaluate a component
			// comp is a raw IUnknown pointer value, wrapped here and released in finally.
			IMcxComponent component = (IMcxComponent)Utilities.Unwrap(comp);
			try {
				Utilities.SetProperty(component, "Origin", origin);
				Utilities.SetProperty(component, "CWD", cwd);
				// Null inputs are treated as an empty argument list.
				if (inputs == null)
					inputs = new object[] { };
				int i;
				for (i = 0; i < inputs.Length; i++)
					inputs[i] = ValueFactory.Instance.EngineToAutomation(inputs[i]);
				object[] outputs = component.Eval(inputs, null);
				if (outputs == null)
					return null;
				for (i = 0; i < outputs.Length; i++)
					outputs[i] = ValueFactory.Instance.AutomationToEngine(outputs[i]);
				// One output is returned unwrapped; several are packed into a matrix.
				if (outputs.Length == 1)
					return outputs[0]; // SINGLE_RESULT
				return new Lorrevex.MatVal(outputs);
			}
			catch (InvalidCastException) {
				throw (Exception)Utilities.GetProperty(component, "LastError");
			}
			finally {
				// Releases the wrapper created by Unwrap on every path.
				Utilities.Release(component);
			}
		}
	}
}
