/*
 * Wraps a COM worksheet so .NET code can close, save, print and recalculate it, read and write
 * named values and options, and hook its Changed and Recalculated events. Every method is an
 * extern call forwarded to the COM object by DispId, so rules on call order and any errors come
 * from the COM side. Values cross as VARIANTs and come back as plain objects that callers must
 * cast.
 */
namespace Mathcad {
    
    
    /// <summary>
    /// FCanCreate marks this as a creatable coclass. ComSourceInterfaces names _IWorksheetEvents in
    /// a double-null-terminated list as the event source, which is why the class also implements
    /// _IWorksheetEvents_Event.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("786EE514-0A1A-11E0-8337-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComSourceInterfacesAttribute("Mathcad._IWorksheetEvents\0\0")]
    public class WorksheetClass : IMathcadWorksheet, Worksheet, _IWorksheetEvents_Event {
        
        /// <summary>
        /// Leaving the argument out selects mcPromptToSaveChanges, so a caller that wants no prompt
        /// must pass another MCSaveOption value explicitly.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void Close([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("Mathcad.MCSaveOption")] MCSaveOption SaveOption = Mathcad.MCSaveOption.mcPromptToSaveChanges);
        
        /// <summary>
        /// The option's value comes back as a VARIANT boxed into an object, so its runtime type
        /// depends on which option was asked for.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern object GetOption([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("Mathcad.MCWorksheetOption")] MCWorksheetOption option);
        
        /// <summary>
        /// The return is marshaled as IDispatch, so the value arrives as a COM automation object
        /// rather than a number or string. It must be read through that object's own members.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern object GetValue([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void PrintAll();
        
        /// <summary>
        /// Recalculation runs inside the COM object. Any Changed or Recalculated notifications
        /// reach .NET through the event source, not from this wrapper.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern void Recalculate();
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void Save();
        
        /// <summary>
        /// Omitting Format saves as mcMcadCurrentVersion. Pass another MCFileFormat value to write
        /// a different format to filespec.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void SaveAs([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string filespec, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("Mathcad.MCFileFormat")] MCFileFormat Format = Mathcad.MCFileFormat.mcMcadCurrentVersion);
        
        /// <summary>
        /// The value travels as a VARIANT, so the boxed type passed in must suit the chosen option.
        /// GetOption with the same option reads it back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern void SetOption([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("Mathcad.MCWorksheetOption")] MCWorksheetOption option, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        /// This is the counterpart of GetValue: the name goes as a BSTR and the value as a VARIANT.
        /// The COM side decides which kinds of value it accepts.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern void SetValue([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    }
}
