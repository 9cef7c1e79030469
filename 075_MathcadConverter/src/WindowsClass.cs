/*
 * Makes a COM collection of windows enumerable from managed code, through its one member, the
 * DispId -4 enumerator.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("74CFF90D-EE37-40C3-9EEF-E6FEF30AEDD2")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class WindowsClass : MathcadConverter.IMathcadWindows, MathcadConverter.Windows, System.Collections.IEnumerable
	{
        /// <summary>
        /// The custom marshaler turns the IEnumVARIANT the server returns into an IEnumerator,
        /// which is what lets foreach walk the windows; each item arrives as an object to be cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(-4)]
		[System.Runtime.InteropServices.TypeLibFunc((System.Runtime.InteropServices.TypeLibFuncFlags.FHidden | System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted))]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern System.Collections.IEnumerator GetEnumerator();
	}
}
