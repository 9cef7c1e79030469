/*
 * Exposes a COM collection of windows to .NET only as something to enumerate. Unlike the regions
 * and worksheets collections, it declares no Item or Add here.
 */
namespace Mathcad {
    
    
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7BDD57E4-0A1A-11E0-AA11-11F8E2A8C36C")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class WindowsClass : IMathcadWindows, Windows, global::System.Collections.IEnumerable {
        
        /// <summary>
        /// DispId -4 with the enumerator marshaler turns the COM IEnumVARIANT into an IEnumerator.
        /// foreach then yields each window as an object that the caller must cast.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cus" +
            "tomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" +
            "")]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((global::System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted | global::System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)))]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
    }
}
