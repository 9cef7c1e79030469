/*
 * Declares the dispatch interface through which a COM application reports its own events to
 * managed code, with one handler delegate per event. Because the interface is dispatch-only, the
 * server calls a sink through IDispatch::Invoke and picks the method by DispId. A sink must
 * therefore keep these DispIds unchanged, or events land on the wrong handler or on none. The
 * delegates carry the same parameters as the matching methods, and the worksheet and window
 * arguments arrive as COM interface pointers to objects the server owns.
 */
namespace MathcadConverter
{
	/// <summary>
	/// FDispatchable together with InterfaceIsIDispatch makes this a pure dispinterface: calls
	/// arrive through Invoke, so only the DispIds matter, not the order of the methods.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
	[System.Runtime.InteropServices.Guid("1962CD1D-9A14-46EF-B496-490062CAB446")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IApplicationEvents
	{
		#region MethodsAndProperties
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(1)]
		void Quit();
		
        /// <summary>
        /// Worksheet arguments are interface pointers into the server; a handler that stores one
        /// keeps a runtime-callable wrapper, and with it a reference on the server's object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(2)]
		void WorksheetClosing([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(3)]
		void WorksheetOpened([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(4)]
		void WindowActivated([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Window pWindow);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(5)]
		void WindowDeactivated([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Window pWindow);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(6)]
		void WorksheetSaving([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(7)]
		void WorksheetSaved([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(8)]
		void WorksheetClosed([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		
        /// <summary>
        /// Idle takes no parameters, and like every event here it is delivered through the server's
        /// Invoke call, so its handler runs inside that call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(9)]
		void Idle();
		
        /// <summary>
        /// This event has its own DispId 10, separate from WorksheetSaving's 6, so a sink must
        /// handle each id to see both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(10)]
		void WorksheetSavingByAutomation([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
		#endregion
		
	}
	
	/// <summary>
	/// The handler delegates are ComVisible(false), so they stay managed-only and are not exported
	/// to COM; each one mirrors the parameters of the event method with the matching name.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_QuitEventHandler();
	
	/// <summary>
	/// MarshalAs Interface repeats the marshaling of the event method, so the handler receives the
	/// same COM object pointer the server passed.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetClosingEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetOpenedEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WindowActivatedEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Window pWindow);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WindowDeactivatedEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Window pWindow);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetSavingEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetSavedEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetClosedEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_IdleEventHandler();
	
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void _IApplicationEvents_WorksheetSavingByAutomationEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.Worksheet pWorksheet);
}
