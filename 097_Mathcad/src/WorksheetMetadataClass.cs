/*
 * Wraps a COM worksheet-metadata object whose two calls add and remove custom metadata items.
 */
namespace Mathcad {
    
    
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD7EF6-0A1A-11E0-84A4-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class WorksheetMetadataClass : IWorksheetMetadata, WorksheetMetadata {
        
        /// <summary>
        /// The item goes in as a CustomMetadataItem interface pointer, so it must be a COM object
        /// of that interface, not a plain .NET value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void AddCustomItem([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] CustomMetadataItem pItem);
        
        /// <summary>
        /// Removal takes a VARIANT rather than the item interface, so the key passed here need not
        /// be the object given to AddCustomItem. The COM side decides which values identify an
        /// item.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void RemoveCustomItem([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vItem);
    }
}
