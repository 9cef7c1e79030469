/*
 * Declares managed views of COM automation interfaces exposed by an external application, so .NET
 * code can drive its application object, worksheets, windows, regions, metadata collections and
 * math expressions. No logic runs in managed code: each ComImport interface is implemented by the
 * COM object, and the runtime forwards each call through the vtable or, for dual interfaces, by
 * DispId through IDispatch. Callers move by navigation: the application hands out worksheets,
 * windows and their collections, collections hand out items by index or enumeration, and regions
 * hand out metadata and a math interface. Strings cross as BSTRs and object parameters as
 * VARIANTs, so declaration order, DispIds and marshaling attributes must match the server's
 * interface definitions.
 */
namespace Mathcad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// FDual lets callers bind either early through the vtable or late through IDispatch, and
    /// deriving from IEnumerable lets foreach run over the collection using the COM GetEnumerator
    /// declared below.
    /// </summary>
    [ComImport()]
    [Guid("7BDDCD15-0A1A-11E0-9195-11F8E2A8C36C")]
    [DefaultMember("Item")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface ICustomMetadataCollection : IEnumerable
    {
        
        /// <summary>
        /// DispId 0 is the dispatch default member, which with DefaultMember("Item") lets
        /// late-bound callers write collection(index). The index travels as a VARIANT whose type
        /// the declaration does not restrict; when a C# caller omits it, the compiler passes
        /// Type.Missing, which marshals as an absent optional argument.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CustomMetadataItem Item([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// DispId -4 is the standard new-enum slot: the server returns an IEnumVARIANT, and
        /// EnumeratorToEnumVariantMarshaler wraps it as a managed IEnumerator. The new modifier
        /// makes foreach through this interface reach the COM slot, and the restricted and hidden
        /// flags keep the member out of script-visible member lists.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler" +
            ", CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11" +
            "d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// FOleAutomation marks every member as using automation-compatible types, so the standard
    /// VARIANT-based marshaling applies to calls across apartments and processes.
    /// </summary>
    [ComImport()]
    [Guid("7BDE1B36-0A1A-11E0-B16A-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathInterface2 : IMathInterface
    {
        
        /// <summary>
        /// XML is read and written as a BSTR, so each get returns a fresh managed string and each
        /// set copies the caller's string to the server; nothing is shared between the two sides.
        /// </summary>
        [DispId(1)]
        string XML
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(2)]
        string UnitsXML
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// No MarshalAs is given, so the runtime's default COM interface bool marshaling,
        /// VARIANT_BOOL, converts the server's value to a managed bool.
        /// </summary>
        [DispId(3)]
        bool HasError
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(4)]
        string ErrorMsg
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Each read of Result is a separate COM call that returns a Value interface pointer, so
        /// code that uses it repeatedly can keep the reference instead of reading the property
        /// again.
        /// </summary>
        [DispId(5)]
        Value Result
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    
    /// <summary>
    /// None of these methods uses PreserveSig, so each int is the method's retval and not an
    /// HRESULT; a failing HRESULT surfaces as a COMException instead of a return code.
    /// </summary>
    [ComImport()]
    [Guid("7BDEB776-0A1A-11E0-882B-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcad
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Recalculate();
        
        /// <summary>
        /// Both parts come back as out VARIANTs, so the caller receives boxed managed values whose
        /// runtime type follows the VARIANT type the server fills in; convert them instead of
        /// casting to a single fixed type.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetComplex([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.Struct)] out object RealPart, [MarshalAs(UnmanagedType.Struct)] out object ImagPart);
        
        /// <summary>
        /// Both parts go in as VARIANTs, so the managed side accepts any value the marshaler can
        /// turn into a VARIANT, and only the server decides whether the pair is valid.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SetComplex([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [In()] [MarshalAs(UnmanagedType.Struct)] object RealPart, [In()] [MarshalAs(UnmanagedType.Struct)] object ImagPart);
        
        /// <summary>
        /// Name is an optional VARIANT; omitting it from C# passes Type.Missing, which reaches the
        /// server as a missing argument.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SaveAs([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Name);
    }
    
    /// <summary>
    /// This interface declares only Quit and CloseAll, with DispIds 16 and 17; IMathcadApplication2
    /// re-declares them with the same DispIds, so late-bound calls through either interface reach
    /// the same server methods.
    /// </summary>
    [ComImport()]
    [Guid("7BDE4247-0A1A-11E0-A89F-11F8E2A8C36C")]
    [DefaultMember("Name")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadApplication
    {
        
        /// <summary>
        /// The default argument means a C# caller that omits SaveOption sends
        /// mcPromptToSaveChanges; the enum crosses as its integer value, and ComAliasName keeps the
        /// alias name recorded for the parameter.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Quit([In()] [ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
        
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseAll([In()] [ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
    }
    
    /// <summary>
    /// COM interop does not carry base-interface members into a derived interface's vtable, so this
    /// interface lists every member it needs in its own slot order, including Quit and CloseAll.
    /// Reordering, adding or removing members shifts the slots after them and sends early-bound
    /// calls to the wrong server methods.
    /// </summary>
    [ComImport()]
    [Guid("7BDE6954-0A1A-11E0-A7F6-11F8E2A8C36C")]
    [DefaultMember("Name")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadApplication2 : IMathcadApplication
    {
        
        /// <summary>
        /// Name has DispId 0, making it the dispatch default member that DefaultMember("Name")
        /// refers to.
        /// </summary>
        [DispId(0)]
        string Name
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Application and Parent both return an Application interface pointer, but they are
        /// distinct calls dispatched as DispIds 1 and 2.
        /// </summary>
        [DispId(1)]
        Application Application
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(2)]
        Application Parent
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(3)]
        Worksheet ActiveWorksheet
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(4)]
        Window ActiveWindow
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(5)]
        Worksheets Worksheets
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(6)]
        string FullName
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(7)]
        string Path
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// DefaultFilePath is the only string property here with a setter; the value crosses as a
        /// BSTR copy in each direction.
        /// </summary>
        [DispId(8)]
        string DefaultFilePath
        {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Height, Width, Left and Top are separate get and set calls, so moving and resizing the
        /// window together takes up to four round trips to the server.
        /// </summary>
        [DispId(9)]
        int Height
        {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(10)]
        int Width
        {
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(10)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(11)]
        int Left
        {
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(12)]
        int Top
        {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(13)]
        string Version
        {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(14)]
        bool Visible
        {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(15)]
        Windows Windows
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The new modifier hides the base interface's Quit so that a call through this interface
        /// uses this interface's own vtable slot.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Quit([In()] [ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
        
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void CloseAll([In()] [ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
        
        /// <summary>
        /// SetOption and GetOption form a pair keyed by MCAppOption; the value is a VARIANT in both
        /// directions, so its managed type depends on the option and is not checked on the managed
        /// side.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOption([In()] [ComAliasName("Mathcad.MCAppOption")] MCAppOption option, [In()] [MarshalAs(UnmanagedType.Struct)] object val);
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetOption([In()] [ComAliasName("Mathcad.MCAppOption")] MCAppOption option);
        
        [DispId(20)]
        bool Active
        {
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The window handle arrives as a 32-bit int; Win32 calls that expect a handle need it
        /// converted, for example with new IntPtr(value).
        /// </summary>
        [DispId(21)]
        int HWND
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// All eight IMathcadRegion members are repeated here with new and the same DispIds 1 to 8,
    /// because this interface's vtable must hold them itself in exactly this order.
    /// </summary>
    [ComImport()]
    [Guid("7BDE1B37-0A1A-11E0-AC99-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadRegion2 : IMathcadRegion
    {
        
        [DispId(1)]
        new Application Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(2)]
        new Worksheet Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(3)]
        [ComAliasName("Mathcad.MCRegionType")]
        new MCRegionType Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("Mathcad.MCRegionType")]
            get;
        }
        
        [DispId(4)]
        new string Tag
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(5)]
        new int X
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(6)]
        new int Y
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Metadata and MathInterface each return a further COM object, the path from a region to
        /// its metadata and to its math expression.
        /// </summary>
        [DispId(7)]
        new RegionMetadata Metadata
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(8)]
        new MathInterface MathInterface
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    
    /// <summary>
    /// The same eight members are repeated again in the same order and DispIds, and ToString is
    /// appended as the last slot, so existing slots keep their positions.
    /// </summary>
    [ComImport()]
    [Guid("7BDE4245-0A1A-11E0-96E8-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadRegion3 : IMathcadRegion2
    {
        
        [DispId(1)]
        new Application Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(2)]
        new Worksheet Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(3)]
        [ComAliasName("Mathcad.MCRegionType")]
        new MCRegionType Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("Mathcad.MCRegionType")]
            get;
        }
        
        [DispId(4)]
        new string Tag
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(5)]
        new int X
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(6)]
        new int Y
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(7)]
        new RegionMetadata Metadata
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(8)]
        new MathInterface MathInterface
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Without a DispId this member is reached by its vtable slot. Through an IMathcadRegion3
        /// reference, new hides object.ToString, so the call goes to the server and its BSTR comes
        /// back as a string; through an object reference the managed ToString runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ToString();
    }
    
    /// <summary>
    /// Follows the same collection pattern as ICustomMetadataCollection, with Region items: indexed
    /// access through the default Item member and foreach through the new-enum slot.
    /// </summary>
    [ComImport()]
    [Guid("7BDE4246-0A1A-11E0-99B7-11F8E2A8C36C")]
    [DefaultMember("Item")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadRegions : IEnumerable
    {
        
        /// <summary>
        /// The index is an optional VARIANT, and an omitted one is passed as Type.Missing, as in
        /// the metadata collection.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Region Item([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        [DispId(-4)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler" +
            ", CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11" +
            "d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// DispIds in this interface start at 10, and late binding relies on these exact numbers, so
    /// they must not be renumbered.
    /// </summary>
    [ComImport()]
    [Guid("7BDE9064-0A1A-11E0-9E91-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadWindow
    {
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ScrollTo([In()] int X, [In()] int Y);
        
        /// <summary>
        /// The region is passed back to the server as an interface pointer, so the object must
        /// implement the Region COM interface.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ScrollToRegion([In()] [MarshalAs(UnmanagedType.Interface)] Region pRegion);
    }
    
    /// <summary>
    /// This collection declares no Item member, so the only access it offers to its windows is
    /// enumeration with foreach.
    /// </summary>
    [ComImport()]
    [Guid("7BDEB775-0A1A-11E0-AC76-11F8E2A8C36C")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    public interface IMathcadWindows : IEnumerable
    {
        
        /// <summary>
        /// This is the same new-enum pattern as the other collections: the server's IEnumVARIANT is
        /// wrapped as a managed IEnumerator by the custom marshaler.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(((short)(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler" +
            ", CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11" +
            "d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
