/*
 * Drives a COM window object: bring it to the front, scroll to a point, or scroll until a given
 * region is shown. Each extern call goes straight to the COM object, so a failing HRESULT from the
 * server surfaces as a COM exception in the caller.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("DD8E4991-3F58-4C10-B189-B1ABEE33ABAD")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class WindowClass : MathcadConverter.IMathcadWindow, MathcadConverter.Window
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(10)]
		public virtual extern void Activate();
		
		/// <summary>
		/// X and Y go across as 32-bit integers by value; their units and valid range are set by
		/// the server.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(11)]
		public virtual extern void ScrollTo([System.Runtime.InteropServices.In()] int X, [System.Runtime.InteropServices.In()] int Y);
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(12)]
		public virtual extern void ScrollToRegion([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Region pRegion);
	}
}
