/*
 * Declares the application's COM event interface plus one .NET delegate per event. A sink learns
 * when the application quits or goes idle, when worksheets open, save or close, and when windows
 * gain or lose activation. The COM side calls the interface methods by DispIds 1 to 9. Each
 * delegate mirrors one method's parameters so managed handlers can attach to the matching event.
 */
namespace Mathcad {
    
    
    /// <summary>
    /// ComVisible(false) keeps these handler types out of COM, so they serve only .NET subscribers.
    /// Quit's handler takes no arguments.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_QuitEventHandler();
    
    /// <summary>
    /// The worksheet being closed arrives as a Worksheet interface pointer, matching
    /// WorksheetClosing at DispId 2.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WorksheetClosingEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
    
    /// <summary>
    /// Receives the opened worksheet, matching DispId 3.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WorksheetOpenedEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
    
    /// <summary>
    /// Window handlers receive the Window interface: activation matches DispId 4 and deactivation,
    /// below, matches DispId 5.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WindowActivatedEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Window pWindow);
    
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WindowDeactivatedEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Window pWindow);
    
    /// <summary>
    /// Saving and Saved, DispIds 6 and 7, both pass the worksheet involved as an interface pointer.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WorksheetSavingEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
    
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WorksheetSavedEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
    
    /// <summary>
    /// Matches WorksheetClosed at DispId 8, which is separate from the closing notification at
    /// DispId 2.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_WorksheetClosedEventHandler([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
    
    /// <summary>
    /// Idle, DispId 9, carries no arguments, like Quit.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IApplicationEvents_IdleEventHandler();
    
    /// <summary>
    /// InterfaceIsIDispatch makes this a pure dispinterface: the COM side invokes members through
    /// IDispatch by DispId. Changing a DispId or a parameter list breaks event delivery even if the
    /// names stay the same.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD09C3-0A1A-11E0-A0AE-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IApplicationEvents {
        
        /// <summary>
        /// DispIds run from 1 to 9 in declaration order. A sink must keep each number tied to its
        /// method, because calls arrive by number, not by name.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        void Quit();
        
        /// <summary>
        /// Each worksheet event passes exactly one Worksheet, marshaled as an interface pointer.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void WorksheetClosing([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        void WorksheetOpened([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
        
        /// <summary>
        /// Window events carry the Window interface instead, the type that WindowClass implements
        /// with Activate and the scroll calls.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void WindowActivated([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Window pWindow);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        void WindowDeactivated([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Window pWindow);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        void WorksheetSaving([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(7)]
        void WorksheetSaved([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(8)]
        void WorksheetClosed([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Worksheet pWorksheet);
        
        /// <summary>
        /// Takes no arguments, so no details about the idle period reach the sink.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        void Idle();
    }
}
