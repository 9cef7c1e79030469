/*
 * Declares the worksheet event interface with its two argument-free notifications, Changed and
 * Recalculated, plus a matching .NET delegate for each. WorksheetClass and WorksheetsClass both
 * name it as their event source.
 */
namespace Mathcad {
    
    
    /// <summary>
    /// Neither delegate passes the sender, so a handler shared by several worksheets cannot tell
    /// them apart from its arguments.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IWorksheetEvents_ChangedEventHandler();
    
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IWorksheetEvents_RecalculatedEventHandler();
    
    /// <summary>
    /// The COM side calls Changed as DispId 1 and Recalculated as DispId 2, so those numbers must
    /// stay fixed.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD09C2-0A1A-11E0-83DD-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IWorksheetEvents {
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        void Changed();
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void Recalculated();
    }
}
