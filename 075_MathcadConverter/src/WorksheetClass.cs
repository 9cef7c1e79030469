/*
 * Wraps a COM worksheet so callers can read and write named values and options, recalculate,
 * print, save and close it. Values and options cross the boundary as VARIANTs and names as BSTRs,
 * so type checks happen in the server at run time rather than at compile time. ComSourceInterfaces
 * names _IWorksheetEvents as the source of the events this object raises, and the handler
 * delegates for those events sit beside that interface. FCanCreate marks the class as creatable
 * from its type library entry.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("ADE26D63-D735-48DA-9477-03E55F4C6110")]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(MathcadConverter._IWorksheetEvents))]
	public class WorksheetClass : MathcadConverter.IMathcadWorksheet, MathcadConverter.Worksheet, MathcadConverter._IWorksheetEvents_Event
	{
        /// <summary>
        /// The default is fixed at the call site when compiling, so Close() with no argument passes
        /// mcPromptToSaveChanges; a caller that needs any other behaviour must pass the option
        /// explicitly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(9)]
		public virtual extern void Close([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("MathcadConverter.MCSaveOption")] MathcadConverter.MCSaveOption SaveOption = MathcadConverter.MCSaveOption.mcPromptToSaveChanges);
		
		/// <summary>
		/// The option comes back as a VARIANT unboxed into object, so the caller has to cast it to
		/// whatever type that option holds.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(10)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public virtual extern object GetOption([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("MathcadConverter.MCWorksheetOption")] MathcadConverter.MCWorksheetOption option);
		
		/// <summary>
		/// The result is marshaled as an IDispatch pointer, so it is a COM object to be late-bound
		/// or cast, not a plain number or string; the name goes across as a BSTR.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(11)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(12)]
		public virtual extern void PrintAll();
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(13)]
		public virtual extern void Recalculate();
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(14)]
		public virtual extern void Save();
		
		/// <summary>
		/// When Format is omitted, mcMcadCurrentVersion is passed; filespec goes across as a BSTR
		/// and is interpreted by the server.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(15)]
		public virtual extern void SaveAs([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filespec, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("MathcadConverter.MCFileFormat")] MathcadConverter.MCFileFormat Format = MathcadConverter.MCFileFormat.mcMcadCurrentVersion);
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(16)]
		public virtual extern void SetOption([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("MathcadConverter.MCWorksheetOption")] MathcadConverter.MCWorksheetOption option, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
		
		/// <summary>
		/// vValue travels as a VARIANT, so a boxed int, double or string all compile. Whether the
		/// server accepts that type for bstrName is known only at run time, where a failing HRESULT
		/// arrives as a COM exception.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(17)]
		public virtual extern void SetValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
	}
}
