/*
 * Wraps the COM collection of worksheets. Callers create one with Add, load one from a file with
 * Open, fetch one with Item, drop one with Remove and enumerate all with foreach. The collection
 * also sources the same Changed and Recalculated events as a single worksheet.
 */
namespace Mathcad {
    
    
    /// <summary>
    /// The _IWorksheetEvents source lets .NET code hook Changed and Recalculated on the collection
    /// itself. DefaultMember("Item") makes worksheets(i) mean Item(i) for late-bound callers.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD57E3-0A1A-11E0-8520-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComSourceInterfacesAttribute("Mathcad._IWorksheetEvents\0\0")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    public class WorksheetsClass : IMathcadWorksheets, Worksheets, _IWorksheetEvents_Event, global::System.Collections.IEnumerable {
        
        /// <summary>
        /// This is the same DispId -4 pattern as the other collections: the marshaler wraps the COM
        /// enumerator so foreach yields each worksheet as an object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cus" +
            "tomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" +
            "")]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((global::System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted | global::System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)))]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Takes no arguments and hands back the new worksheet as an interface pointer that the
        /// runtime wraps for .NET use.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern Worksheet Add();
        
        /// <summary>
        /// DispId 0 makes this the default member. The optional index crosses as a VARIANT, so the
        /// COM side decides what it may hold.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        public virtual extern Worksheet Item([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// The path crosses as a BSTR. A failure HRESULT from COM surfaces in .NET as an exception
        /// rather than a null return.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern Worksheet Open([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName);
        
        /// <summary>
        /// Unlike the index in Item, this index is required, though it still crosses as a VARIANT.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern void Remove([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object index);
    }
}
