/*
 * Extends the worksheet interface with read-only properties for the application, names and path,
 * save state, regions, windows, metadata, open state and selected region. All base methods are
 * declared again with the same DispIds, because a ComImport interface's vtable is built only from
 * its own members in declaration order, so DispIds 1 to 20 must stay in this sequence. Casting a
 * worksheet wrapper to this interface queries the COM object for this Guid, which succeeds only if
 * the object implements it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    /// <summary>
    /// This interface represents a mathcad worksheet, which is a document in mathcad.
    /// </summary>
    [Guid("149CC7DD-F95F-4EBA-B9FA-B0694BF14227")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMathcadWorksheet2 : IMathcadWorksheet
    {
        /// <summary>
        /// Application (DispId 1) and Parent (DispId 5) both return the Application type, but
        /// through separate DispIds and vtable slots.
        /// </summary>
        [DispId(1)]
        Application Application
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returned as a BSTR, which the marshaler copies into a managed string and then frees;
        /// Name and Path work the same way.
        /// </summary>
        [DispId(2)]
        string FullName
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(3)]
        string Name
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// bool uses the default COM marshaling, a VARIANT_BOOL, so it needs no MarshalAs.
        /// </summary>
        [DispId(4)]
        bool NeedsSave
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(5)]
        Application Parent
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        string Path
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Regions and Windows come back as interface pointers wrapped in runtime callable
        /// wrappers; each wrapper holds a COM reference until it is released or collected.
        /// </summary>
        [DispId(7)]
        Regions Regions
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        Windows Windows
        {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The redeclared methods keep the base DispIds 9 to 17 and the same default arguments, so
        /// late-bound and early-bound calls reach the same COM members.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetOption([In][ComAliasName("MathcadConverter.MCWorksheetOption")] MCWorksheetOption option);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(11)]
        object GetValue([MarshalAs(UnmanagedType.BStr), In] string bstrName);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintAll();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Recalculate();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([MarshalAs(UnmanagedType.BStr), In] string filespec, [In][ComAliasName("MathcadConverter.MCFileFormat")] MCFileFormat Format = MCFileFormat.mcMcadCurrentVersion);
        
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOption([In][ComAliasName("MathcadConverter.MCWorksheetOption")] MCWorksheetOption option, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([MarshalAs(UnmanagedType.BStr), In] string bstrName, [MarshalAs(UnmanagedType.Struct), In] object vValue);

        /// <summary>
        /// DispIds 18 to 20 exist only on this interface and sit after the base methods, so further
        /// members belong after SelectedRegion to keep the earlier vtable slots in place.
        /// </summary>
        [DispId(18)]
        WorksheetMetadata Metadata
        {
            [DispId(18), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(19)]
        bool IsOpen
        {
            [DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Marshaled as an interface pointer, so a null pointer from the COM side arrives as null.
        /// </summary>
        [DispId(20)]
        IMathcadRegion2 SelectedRegion
        {
            [DispId(20), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
