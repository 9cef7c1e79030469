/*
 * Wraps a COM window object whose three calls bring the window forward and scroll its view, either
 * to a coordinate pair or to a given region.
 */
namespace Mathcad {
    
    
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD57E5-0A1A-11E0-8895-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class WindowClass : IMathcadWindow, Window {
        
        /// <summary>
        /// Each call is an extern InternalCall that the runtime forwards to the COM object by
        /// DispId.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern void Activate();
        
        /// <summary>
        /// X and Y go across as plain 32-bit integers. The COM side sets their unit and origin.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void ScrollTo([global::System.Runtime.InteropServices.InAttribute()] int X, [global::System.Runtime.InteropServices.InAttribute()] int Y);
        
        /// <summary>
        /// Takes a Region interface pointer, the same type that RegionsClass.Item returns.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void ScrollToRegion([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Region pRegion);
    }
}
