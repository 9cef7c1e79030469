/*
 * Declares COM import interfaces for an automation server: an application object, an inquiry
 * extension of it, worksheet regions, a region collection and a window. None of the members has a
 * .NET body. Each InternalCall member is bound by the runtime to the underlying COM object, and
 * its arguments and results are marshaled as its attributes specify. Derived interfaces repeat
 * every inherited member in the same order, because the runtime lays out a ComImport interface's
 * vtable only from the members that interface declares itself. Member order and DispId values
 * therefore have to match the server's type library exactly.
 */
namespace MathcadConverter {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    // Dual interface, so early-bound calls go through vtable slots in declaration order and
    // late-bound calls go through the DispIds; reordering members or renumbering them breaks one
    // path or the other. DefaultMember names Name, which also holds DispId 0, as the value
    // late-bound callers get when they read the object itself.
    [Guid("16C591B0-91BB-46AD-88F4-394BF114D698"),
     DefaultMember("Name"),
     TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    #pragma warning disable 108
    public interface IMathcadApplication2 : IMathcadApplication {
        /// <summary>
        /// DispId 0 is DISPID_VALUE, the default property; the returned BSTR is converted to a .NET
        /// string and the native buffer is freed by the marshaler.
        /// </summary>
        [DispId(0)]
        new string Name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1)]
        Application Application {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        Application Parent {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// UnmanagedType.Interface hands back the server's interface pointer wrapped as Worksheet;
        /// the wrapper keeps a COM reference alive until it is released.
        /// </summary>
        [DispId(3)]
        Worksheet ActiveWorksheet {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(4)]
        Window ActiveWindow {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        Worksheets Worksheets {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        string FullName {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(7)]
        string Path {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The setter passes the string as a BSTR marked In only, so nothing the server does to the
        /// buffer is copied back into the caller's string.
        /// </summary>
        [DispId(8)]
        string DefaultFilePath {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [param: MarshalAs(UnmanagedType.BStr), In()]
            set;
        }

        /// <summary>
        /// Int properties need no MarshalAs because a 32-bit integer crosses the boundary unchanged
        /// in either direction.
        /// </summary>
        [DispId(9)]
        int Height {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            [param: In()]
            set;
        }

        [DispId(10)]
        int Width {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            [param: In()]
            set;
        }

        [DispId(11)]
        int Left {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            [param: In()]
            set;
        }

        [DispId(12)]
        int Top {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
            [param: In()]
            set;
        }

        [DispId(13)]
        string Version {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// A bool in a COM interface member marshals as VARIANT_BOOL by default, so true travels as
        /// -1 and false as 0.
        /// </summary>
        [DispId(14)]
        bool Visible {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            [param: In()]
            set;
        }

        [DispId(15)]
        Windows Windows {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Omitting SaveOption passes MCSaveOption.mcPromptToSaveChanges; the default is filled in
        /// by the calling C# code, not fetched from the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        new void Quit([In(), ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        new void CloseAll([In(), ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        /// <summary>
        /// An object parameter with UnmanagedType.Struct travels as a VARIANT, so the .NET type of
        /// val decides what the server receives: an int arrives as VT_I4 and a string as VT_BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        new void SetOption([In(), ComAliasName("MathcadConverter.MCAppOption")] MCAppOption option, [In(), MarshalAs(UnmanagedType.Struct)] object val);

        /// <summary>
        /// The VARIANT result comes back as a boxed .NET value, and callers must cast it to the
        /// type that matches the option they asked for.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object GetOption([In(), ComAliasName("MathcadConverter.MCAppOption")] MCAppOption option);

        [DispId(20)]
        bool Active {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The window handle comes back as a 32-bit int, so callers that need an IntPtr have to
        /// convert it themselves.
        /// </summary>
        [DispId(21)]
        int HWND {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
            get;
        }
    }

    /// <summary>
    /// Extends IMathcadApplication2 with two lookups keyed by name at DispIds 22 and 23. All 22
    /// inherited members, DispIds 0 through 21, are repeated first so the new methods land in the
    /// slots that follow them.
    /// </summary>
    [Guid("0C16644B-8EB0-43DF-966E-88A361C52E44"),
     DefaultMember("Name"),
     TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IMathcadInquiry : IMathcadApplication2 {
        /// <summary>
        /// Repeated with new so that this slot comes first, exactly as it does in
        /// IMathcadApplication2.
        /// </summary>
        [DispId(0)]
        new string Name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1)]
        Application Application {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        Application Parent {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(3)]
        Worksheet ActiveWorksheet {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(4)]
        Window ActiveWindow {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        Worksheets Worksheets {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        string FullName {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(7)]
        string Path {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(8)]
        string DefaultFilePath {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [param: MarshalAs(UnmanagedType.BStr), In()]
            set;
        }

        [DispId(9)]
        int Height {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            [param: In()]
            set;
        }

        [DispId(10)]
        int Width {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            [param: In()]
            set;
        }

        [DispId(11)]
        int Left {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
            [param: In()]
            set;
        }

        [DispId(12)]
        int Top {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
            [param: In()]
            set;
        }

        [DispId(13)]
        string Version {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(14)]
        bool Visible {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
            [param: In()]
            set;
        }

        [DispId(15)]
        Windows Windows {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        new void Quit([In(), ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        new void CloseAll([In(), ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        new void SetOption([In(), ComAliasName("MathcadConverter.MCAppOption")] MCAppOption option, [In(), MarshalAs(UnmanagedType.Struct)] object val);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object GetOption([In(), ComAliasName("MathcadConverter.MCAppOption")] MCAppOption option);

        [DispId(20)]
        bool Active {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
            [param: In()]
            set;
        }

        [DispId(21)]
        int HWND {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
            get;
        }

        /// <summary>
        /// Sends the property name as a BSTR and returns the server's answer as a string; which
        /// names are valid is decided by the server, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(22)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetStringProperty([In(), MarshalAs(UnmanagedType.BStr)] string p);

        /// <summary>
        /// Same name-keyed lookup as GetStringProperty, except that the server returns the value as
        /// a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
        int GetIntProperty([In(), MarshalAs(UnmanagedType.BStr)] string p);
    }

    /// <summary>
    /// Marked OleAutomation rather than dual. It redeclares the inherited region members with new,
    /// DispIds 1 through 8, so the vtable slots line up with the base interface in the same order.
    /// </summary>
    [Guid("8A1F84DD-AA7B-4D76-B666-7F63B5C18D75"),
     TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IMathcadRegion2 : IMathcadRegion {
        [DispId(1)]
        new Application Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        new Worksheet Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// ComAliasName only records the type-library alias, and the enum still marshals as its
        /// underlying integer.
        /// </summary>
        [DispId(3)]
        [ComAliasName("MathcadConverter.MCRegionType")]
        new MCRegionType Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("MathcadConverter.MCRegionType")]
            get;
        }

        [DispId(4)]
        new string Tag {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        new int X {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(6)]
        new int Y {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The metadata object comes back as a wrapped interface pointer, so each read gives a COM
        /// reference that the runtime has to release.
        /// </summary>
        [DispId(7)]
        new RegionMetadata Metadata {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        new MathInterface MathInterface {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Repeats the eight region properties in the same order and then adds three methods. Because
    /// those methods carry no DispId, early binding relies entirely on their position after the
    /// properties.
    /// </summary>
    [Guid("A3A2D5B6-CDCB-4622-B190-98198543C41A"),
     TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IMathcadRegion3 : IMathcadRegion2 {
        [DispId(1)]
        new Application Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        new Worksheet Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(3)]
        [ComAliasName("MathcadConverter.MCRegionType")]
        new MCRegionType Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("MathcadConverter.MCRegionType")]
            get;
        }

        [DispId(4)]
        new string Tag {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        new int X {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(6)]
        new int Y {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(7)]
        new RegionMetadata Metadata {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        new MathInterface MathInterface {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Called through an IMathcadRegion3 reference, this runs the server's method and returns
        /// its BSTR rather than the CLR's Object.ToString.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ToString();

        /// <summary>
        /// The flag marshals as VARIANT_BOOL, the default for bool in COM interface methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetRelativePath([In()] bool bVal);

        /// <summary>
        /// Sends the flag and a BSTR, both marked In only, so neither value is written back to the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetRelativeAndURL([In()] bool bVal, [In(), MarshalAs(UnmanagedType.BStr)] string url);
    }

    /// <summary>
    /// DefaultMember Item, which also holds DispId 0, lets late-bound callers index the collection
    /// directly. C# callers must call Item explicitly because it is declared as a method, not an
    /// indexer.
    /// </summary>
    [Guid("257BAE08-854F-4149-B61B-13712BA6DBA9"),
     DefaultMember("Item"),
     TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IMathcadRegions : IEnumerable {
        /// <summary>
        /// The index is an optional VARIANT; leaving it out passes Type.Missing, which the server
        /// receives as a VARIANT flagged as a missing argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new Region Item([Optional(), In(), MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the server's IEnumVARIANT as a
        /// .NET IEnumerator, which is what lets foreach walk the collection, and the restricted and
        /// hidden flags keep it out of late-bound member listings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Only the window operations used for navigation are declared, starting at DISPID 10. They
    /// are called through IDispatch, so only their DISPIDs have to match the native interface.
    /// </summary>
    [Guid("5AEF6FF3-640B-4B40-804A-841FCF8410B9"),
     TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface IMathcadWindow {
        /// <summary>
        /// On an IDispatch-only interface every call goes through Invoke, so a DispId that does not
        /// match the server fails at call time, not when the object is cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void Activate();

        /// <summary>
        /// Both coordinates pass as 32-bit integer arguments, X first and then Y.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void ScrollTo([In()] int X, [In()] int Y);

        /// <summary>
        /// The region is passed as its interface pointer, so a Region taken from
        /// IMathcadRegions.Item or from its enumerator can be handed straight in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void ScrollToRegion([In(), MarshalAs(UnmanagedType.Interface)] Region pRegion);
    }
    #pragma warning restore 108
}
