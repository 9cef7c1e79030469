/*
 * Static entry points that a VBA host calls with raw integer pointers. Unwrap turns a pointer into
 * a COM object. EvalComponent sets Origin and CWD on an IMcxComponent, runs Eval with the global
 * unit system and drops one reference. SendMessage forwards a callback request to a window through
 * user32. Property access goes by reflection and swallows every failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using Mpl.Run;

/* exported to VBA element component */

namespace MathcadConverter.Components
{
	public class Exports
	{
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		[return: MarshalAs(UnmanagedType.SysInt)]
		private static extern IntPtr SendMessage(
			int hWnd,
			int Msg,
			[MarshalAs(UnmanagedType.SafeArray,SafeArraySubType=VarEnum.VT_VARIANT)] object[] wParam,
			[MarshalAs(UnmanagedType.LPStruct)] CALLBACK_MSG lParam);

		/// <summary>
		/// Treats the int as an IUnknown pointer and returns its runtime-callable wrapper;
		/// EvalComponent pairs this with Release in its finally.
		/// </summary>
		public static object Unwrap(int comp)
		{
			IntPtr rawComp = new IntPtr(comp);
			return Marshal.GetObjectForIUnknown(rawComp);
		}

		// decrements AddRef count; preceeds method return
		public static void Release(object comp)
		{
			Marshal.ReleaseComObject(comp); 
		}

		// decliments AddRef count to zero
		public static void ReleaseAll(object comp)
		{
			while (Marshal.ReleaseComObject(comp) > 0) ;
		}


		// processes exceptions if the property does not define a setter
		public static void SetProperty(object comp, string name, object val)
		{
			Type type = comp.GetType();
			// DeclaredOnly limits lookup to members declared on the object's own runtime type, not
			// inherited ones; a missing member or setter is ignored.
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
						BindingFlags.NonPublic | BindingFlags.SetProperty |
						BindingFlags.DeclaredOnly;
			try
			{
				type.InvokeMember(name, flags, null, comp, new object[] { val });
			}
			catch { }
		}

		public static object GetProperty(object comp, string name)
		{
			Type type = comp.GetType();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
						BindingFlags.NonPublic | BindingFlags.GetProperty |
						BindingFlags.DeclaredOnly;
			// Any failure, including an absent property, yields null instead of an exception.
			try
			{
				return type.InvokeMember(name, flags, null, comp, null);
			}
			catch { }
			return null;
		}

		[StructLayout(LayoutKind.Sequential)]
		private class CALLBACK_INFO
		{
			public int hwnd = 0;
			public int handle = 0;
		};

		[StructLayout(LayoutKind.Sequential)]
		private class CALLBACK_MSG
		{
			public int msg;
			public int handle = 0;
		};


		// execute indirect calls to the VB Callback method
		public static object SendMessage(int info, int msg, object[] inputs)
		{
			// info is a CALLBACK structure pointer
			CALLBACK_INFO cb = (CALLBACK_INFO)Marshal.PtrToStructure(new IntPtr(info), typeof(CALLBACK_INFO));

			// The pointer is read as two ints, the target window and a handle that is copied into
			// the message sent on.
			if (cb != null)
			{
				// message info
				CALLBACK_MSG callback = new CALLBACK_MSG();
				callback.msg = msg;
				callback.handle = cb.handle;

				System.GC.KeepAlive(inputs);

				// callback
				SendMessage(cb.hwnd, 1525, inputs, callback);
			}

			// Returns the same array that was passed in, whether or not a callback was sent.
			return inputs;
		}

		/*
		 * Evaluate element component
		 */
		
		public static object EvalComponent(string cwd, int origin, int comp, object[] inputs)
		{
			// get component pointer
			IMcxComponent pcomp = (IMcxComponent)Unwrap(comp);

			try
			{
				// set element properties
				SetProperty(pcomp, "Origin", origin);
				SetProperty(pcomp, "CWD", cwd);

				// Eval component
				object result = pcomp.Eval(inputs, Lorrevex.RuntimeOptions.the_unit_system);

				return result;
			}
			catch (System.InvalidCastException)
			{
				// On an InvalidCastException the component's LastError property is thrown in its
				// place, so the caller sees the error that Eval recorded.
				throw (Exception)GetProperty(pcomp, "LastError");
			}
			finally
			{
				// release one reference count
				Release(pcomp);
			}
		}
	}
}
