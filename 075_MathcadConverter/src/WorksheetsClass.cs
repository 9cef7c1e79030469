/*
 * Manages a COM server's set of worksheets. Callers create one with Add, open one from a path with
 * Open, look one up with Item, drop one with Remove, or iterate with foreach. Each worksheet comes
 * back as a Worksheet interface pointer, which the caller then drives through the members that
 * WorksheetClass implements. The class also names _IWorksheetEvents as an event source, so
 * worksheet notifications can be subscribed to on the collection as well.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("C8339103-029F-4CA3-A3E4-1C73D13059A2")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Reflection.DefaultMember("Item")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(MathcadConverter._IWorksheetEvents))]
	public class WorksheetsClass : MathcadConverter.IMathcadWorksheets, MathcadConverter.Worksheets, MathcadConverter._IWorksheetEvents_Event, System.Collections.IEnumerable
	{
		
		#region MethodsAndProperties
        /// <summary>
        /// DispId -4 with the enumerator marshaler turns the server's IEnumVARIANT into an
        /// IEnumerator, so foreach yields each worksheet as an object that must be cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(-4)]
		[System.Runtime.InteropServices.TypeLibFunc((System.Runtime.InteropServices.TypeLibFuncFlags.FHidden | System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted))]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern System.Collections.IEnumerator GetEnumerator();
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern MathcadConverter.Worksheet Add();
		
        /// <summary>
        /// DispId 0 together with DefaultMember makes Item the default member. Because the index is
        /// a VARIANT, a boxed number or a string both compile, and the server decides which of them
        /// it accepts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(0)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern MathcadConverter.Worksheet Item([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object index);
		
        /// <summary>
        /// The file name is sent as a BSTR, and the opened worksheet is returned as a COM interface
        /// pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(5)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern MathcadConverter.Worksheet Open([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName);
		
        /// <summary>
        /// As with Item, the index is marshaled as a VARIANT, and the values it may hold are
        /// decided by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(6)]
		public virtual extern void Remove([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object index);
		#endregion
		
	}
}
