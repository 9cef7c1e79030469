/*
 * Declares managed views of a COM automation server's worksheet, worksheet collection, matrix
 * value and metadata interfaces, plus its option enums and three coclasses, so callers reach the
 * server through runtime-callable wrappers. Each interface is dual: the runtime calls members
 * through vtable slots assigned in declaration order, while the DispId attributes serve late-bound
 * IDispatch callers. Worksheets come from the collection's Add, Open, Item or AddFromTemplate, and
 * values are read and written by name through GetValue and SetValue, with options keyed by the
 * enums below. Derived interfaces redeclare base members with new, so each one spells out its
 * whole slot layout itself.
 */
namespace Mathcad
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Collections.Generic;
	using System.Reflection;
    
	/// <summary>
	/// Base worksheet interface holding DispIds 9 through 17; the extended interface below
	/// redeclares these same members after its own properties.
	/// </summary>
	[Guid("7BDDF425-0A1A-11e0-AD8E-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMathcadWorksheet
	{
		/// <summary>
		/// With no argument the marshaler supplies mcPromptToSaveChanges (1); pass mcSaveChanges
		/// (0) or mcDiscardChanges (2) to close without a prompt.
		/// </summary>
		[DispId(9), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void Close([In, Optional, DefaultParameterValue(MCSaveOption.mcPromptToSaveChanges), ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption);
	
		/// <summary>
		/// The result comes back as a VARIANT, so the managed value is boxed; MCWorksheetOption
		/// declares only mcAutocalc (0) as a key.
		/// </summary>
		[DispId(10), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetOption([In, ComAliasName("Mathcad.MCWorksheetOption")] MCWorksheetOption option);
	
		/// <summary>
		/// The result is marshaled as an IDispatch pointer, so callers receive a COM object
		/// wrapper, not a number or string, and must cast or query it for the value interface they
		/// need.
		/// </summary>
		[DispId(11), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetValue([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
	
		[DispId(12), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void PrintAll();
	
		[DispId(13), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void Recalculate();
	
		[DispId(14), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void Save();
	
		/// <summary>
		/// Omitting Format passes mcMcadCurrentVersion (9); filespec crosses the boundary as a
		/// BSTR.
		/// </summary>
		[DispId(15), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string filespec, [In, Optional, DefaultParameterValue(MCFileFormat.mcMcadCurrentVersion), ComAliasName("Mathcad.MCFileFormat")] MCFileFormat Format);
	
		/// <summary>
		/// vValue is wrapped in a VARIANT, so any boxed primitive fits; use the same
		/// MCWorksheetOption key as GetOption to read it back.
		/// </summary>
		[DispId(16), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void SetOption([In, ComAliasName("Mathcad.MCWorksheetOption")] MCWorksheetOption option, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
	
		/// <summary>
		/// vValue travels as a VARIANT, so boxed primitives and COM objects can both be passed
		/// under the given name.
		/// </summary>
		[DispId(17), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void SetValue([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
	}

	/// <summary>
	/// Adds read-only properties at DispIds 1 to 8 and 18 to 20. Because vtable slots follow
	/// declaration order, the first properties come before the redeclared base methods and the
	/// later ones after them; reordering members here would route calls to the wrong slot.
	/// </summary>
	[Guid("7BDDF426-0A1A-11e0-A466-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMathcadWorksheet2 : IMathcadWorksheet
	{
		
		[DispId(1)]
		Application Application
		{
			[DispId(1), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		
		[DispId(2)]
		string FullName
		{
			[DispId(2), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		
		[DispId(3)]
		string Name
		{
			[DispId(3), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		
		/// <summary>
		/// No MarshalAs is given, so the interop default for bool on COM interfaces, VARIANT_BOOL,
		/// applies.
		/// </summary>
		[DispId(4)]
		bool NeedsSave
		{
			[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		
		[DispId(5)]
		Application Parent
		{
			[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		
		[DispId(6)]
		string Path
		{
			[DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		
		
		[DispId(7)]
		Regions Regions
		{
			[DispId(7), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		[DispId(8)]
		Windows Windows
		{
			[DispId(8), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		
		/// <summary>
		/// new hides the inherited Close while keeping DispId 9, so early-bound and late-bound
		/// calls reach the same server method.
		/// </summary>
		[DispId(9), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void Close([In, Optional, DefaultParameterValue(MCSaveOption.mcPromptToSaveChanges), ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption);
		
		
		[DispId(10), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		new object GetOption([In, ComAliasName("Mathcad.MCWorksheetOption")] MCWorksheetOption option);
		
		
		[DispId(11), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		new object GetValue([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
		
		[DispId(12), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void PrintAll();

		[DispId(13), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void Recalculate();

		[DispId(14), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void Save();
		
		
		[DispId(15), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string filespec, [In, Optional, DefaultParameterValue(MCFileFormat.mcMcadCurrentVersion), ComAliasName("Mathcad.MCFileFormat")] MCFileFormat Format);
		
		
		[DispId(16), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void SetOption([In, ComAliasName("Mathcad.MCWorksheetOption")] MCWorksheetOption option, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		
		
		[DispId(17), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void SetValue([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		
		
		/// <summary>
		/// Declared after the redeclared methods so that its slot, like IsOpen and SelectedRegion,
		/// follows the base block.
		/// </summary>
		[DispId(18)]
		WorksheetMetadata Metadata
		{
			[DispId(18), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		
		[DispId(19)]
		bool IsOpen
		{
			[DispId(19), MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		
		/// <summary>
		/// Typed as IMathcadRegion2, so the wrapper is cast to that interface on return.
		/// </summary>
		[DispId(20)]
		IMathcadRegion2 SelectedRegion
		{
			[DispId(20), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	/// <summary>
	/// DefaultMember("Item") together with DispId 0 on Item makes Item the default member for
	/// late-bound callers, and IEnumerable lets foreach walk the worksheets.
	/// </summary>
	[Guid("7BDDF427-0A1A-11e0-8724-11F8E2A8C36C"), DefaultMember("Item"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMathcadWorksheets : IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard new-enum id; the custom marshaler wraps the server's
		/// IEnumVARIANT as an IEnumerator, and the restricted and hidden flags keep it out of type
		/// browsers.
		/// </summary>
		[DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Worksheet Add();
	
		/// <summary>
		/// index is passed as a VARIANT, so whatever boxed key the caller supplies reaches the
		/// server unchanged.
		/// </summary>
		[DispId(0), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Worksheet Item([In, MarshalAs(UnmanagedType.Struct), Optional] object index);
	
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Worksheet Open([In, MarshalAs(UnmanagedType.BStr)] string pFileName);
	
		/// <summary>
		/// Takes the same VARIANT index form as Item.
		/// </summary>
		[DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void Remove([In, MarshalAs(UnmanagedType.Struct)] object index);
	}

	/// <summary>
	/// Extends the collection with Application, Count, Parent and AddFromTemplate; the declaration
	/// order here fixes the vtable slots, so new members must not be inserted between existing
	/// ones.
	/// </summary>
	[Guid("7BDE1B33-0A1A-11e0-BEEA-11F8E2A8C36C"), DefaultMember("Item"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMathcadWorksheets2 : IMathcadWorksheets
	{
		[DispId(1)]
		Application Application
		{
			[DispId(1), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// Plain int with no marshaling attribute, read on each access from the server.
		/// </summary>
		[DispId(2)]
		int Count
		{
			[DispId(2), MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
	
		[DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
		
		
		[DispId(3)]
		Application Parent
		{
			[DispId(3), MethodImplAttribute(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new Worksheet Add();
	
		[DispId(0), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new Worksheet Item([In, MarshalAs(UnmanagedType.Struct), Optional] object index);
	
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new Worksheet Open([In, MarshalAs(UnmanagedType.BStr)] string pFileName);
		
		
		[DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void Remove([In, MarshalAs(UnmanagedType.Struct)] object index);
	
		/// <summary>
		/// Creates a worksheet from the template path passed as a BSTR and returns it like Add.
		/// </summary>
		[DispId(7), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Worksheet AddFromTemplate([In, MarshalAs(UnmanagedType.BStr)] string pTemplateFileName);
	}

	/// <summary>
	/// Element access by row and column; both reads and writes use VARIANTs, so elements cross as
	/// boxed values.
	/// </summary>
	[Guid("7BDE9063-0A1A-11e0-BA2A-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMatrixValue : IValue
	{
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetElement([In] int row, [In] int col);

		[DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void SetElement([In] int row, [In] int col, [In, MarshalAs(UnmanagedType.Struct)] object val);
	}

	/// <summary>
	/// Shared metadata shape; the region and worksheet variants below redeclare both members with
	/// the same DispIds 4 and 5.
	/// </summary>
	[Guid("7BDDCD16-0A1A-11e0-9F6B-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IMetadata
	{
		/// <summary>
		/// pItem is marshaled as an interface pointer, not a VARIANT.
		/// </summary>
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void AddCustomItem([In, MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);
		/// <summary>
		/// vItem is a VARIANT, unlike the interface-typed argument of AddCustomItem.
		/// </summary>
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		void RemoveCustomItem([In, MarshalAs(UnmanagedType.Struct)] object vItem);
	}

	/// <summary>
	/// Redeclares the IMetadata members with new and unchanged DispIds so its own vtable lists them
	/// in the same order.
	/// </summary>
	[Guid("7BDDF424-0A1A-11e0-AD90-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IRegionMetadata : IMetadata
	{
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void AddCustomItem([In, MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);

		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void RemoveCustomItem([In, MarshalAs(UnmanagedType.Struct)] object vItem);
	}

	/// <summary>
	/// Same layout as IRegionMetadata, keyed by its own interface Guid.
	/// </summary>
	[Guid("7BDDF423-0A1A-11e0-9E84-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)), ComImport]
	public interface IWorksheetMetadata : IMetadata
	{
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void AddCustomItem([In, MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		new void RemoveCustomItem([In, MarshalAs(UnmanagedType.Struct)] object vItem);
	}

	/// <summary>
	/// Single member, implicitly 0.
	/// </summary>
	public enum MCAppOption
	{
		mcShowMessageBoxes
	}

	/// <summary>
	/// Explicit and implicit values mix: mcCMTNumber follows mcCMTDate and so is 2, giving Text 0,
	/// Date 1, Number 2, YesNo 3.
	/// </summary>
	public enum MCCustomMetadataType
	{
		mcCMTDate = 1,
		mcCMTNumber,
		mcCMTText = 0,
		mcCMTYesNo = 3
	}

	/// <summary>
	/// mcDefaultFormat is implicitly 0; hex literals are plain integers, for example mcPDF 0x18 is
	/// 24.
	/// </summary>
	public enum MCFileFormat
	{
		mcDefaultFormat,
		mcHtml = 3,
		mcMathML = 2,
		mcMcad11 = 0x11,
		mcMcad12 = 12,
		mcMcad2000 = 7,
		mcMcad2001 = 8,
		mcMcad2001i = 11,
		mcMcad6 = 4,
		mcMcad7 = 5,
		mcMcad8 = 6,
		mcMcadCurrentVersion = 9,
		mcPDF = 0x18,
		mcPromptUser = 1,
		mcRTF = 0x10,
		mcTemplate = 10,
		/// <summary>
		/// mcXMCD and mcXMCD15 both equal 0x16 (22), and mcXMCDZ and mcXMCDZ15 both equal 0x17
		/// (23), so each pair compares equal and Enum.ToString may return either name.
		/// </summary>
		mcXMCD = 0x16,
		mcXMCD12 = 13,
		mcXMCD13 = 0x12,
		mcXMCD14 = 20,
		mcXMCD15 = 0x16,
		mcXMCDZ = 0x17,
		mcXMCDZ12 = 14,
		mcXMCDZ13 = 0x13,
		mcXMCDZ14 = 0x15,
		mcXMCDZ15 = 0x17,
		mcXMCT = 15
	}

	/// <summary>
	/// Values run from mcTextRegion 0 to mcIncludeRegion 5 despite the alphabetical order.
	/// </summary>
	public enum MCRegionType
	{
		mcBitmapRegion = 2,
		mcIncludeRegion = 5,
		mcMathRegion = 1,
		mcMetafileRegion = 3,
		mcOLERegion = 4,
		mcTextRegion = 0
	}

	/// <summary>
	/// Used as Close's argument; mcPromptToSaveChanges (1) is that method's default.
	/// </summary>
	public enum MCSaveOption
	{
		mcDiscardChanges = 2,
		mcPromptToSaveChanges = 1,
		mcSaveChanges = 0
	}

	/// <summary>
	/// Implicit values: mcMaximized 0, mcMinimized 1, mcNormal 2.
	/// </summary>
	public enum MCWindowState
	{
		mcMaximized,
		mcMinimized,
		mcNormal
	}

	public enum MCWorksheetOption
	{
		mcAutocalc
	}

	/// <summary>
	/// A ComImport class with ClassInterfaceType.None: new creates the COM object from the class
	/// Guid, and FCanCreate marks it creatable; its extern members forward to the server.
	/// </summary>
	[TypeLibType((TypeLibTypeFlags.FCanCreate)), Guid("7BDD7EF4-0A1A-11e0-9AE1-11F8E2A8C36C"), ClassInterface((ClassInterfaceType.None)), ComImport]
	public class MathcadOldClass : IMathcad, MathcadOld
	{
		/// <summary>
		/// Returns an int from the server instead of void.
		/// </summary>
		[DispId(1), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int Recalculate();
    
		/// <summary>
		/// One call yields both parts of the named value through two out VARIANTs, boxed on return.
		/// </summary>
		[DispId(2), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int GetComplex([In, MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.Struct)] out object RealPart, [MarshalAs(UnmanagedType.Struct)] out object ImagPart);
    
		/// <summary>
		/// Both parts are sent as VARIANTs in a single call, mirroring GetComplex.
		/// </summary>
		[DispId(3), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int SetComplex([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] object RealPart, [In, MarshalAs(UnmanagedType.Struct)] object ImagPart);
    
		/// <summary>
		/// Name is an optional VARIANT, so it can be left out.
		/// </summary>
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int SaveAs([In, Optional, MarshalAs(UnmanagedType.Struct)] object Name);
	}

	/// <summary>
	/// Creatable coclass whose extern members carry the same DispIds 5 and 6 as IMatrixValue.
	/// </summary>
	[Guid("7673B155-0A1A-11e0-9116-11F8E2A8C36C"), TypeLibType((TypeLibTypeFlags.FCanCreate)), ClassInterface((ClassInterfaceType.None)), ComImport]
	public class MatrixValueClass : IMatrixValue, MatrixValue
	{
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetElement([In] int row, [In] int col);
    
		[DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void SetElement([In] int row, [In] int col, [In, MarshalAs(UnmanagedType.Struct)] object val);
	}

	/// <summary>
	/// Carries no FCanCreate flag, unlike the two classes above; its members keep the IMetadata
	/// DispIds 4 and 5.
	/// </summary>
	[Guid("7BDD7EF7-0A1A-11e0-A1DF-11F8E2A8C36C"), ClassInterface((ClassInterfaceType.None)), ComImport]
	public class RegionMetadataClass : IRegionMetadata, RegionMetadata
	{
		[DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void AddCustomItem([In, MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);
    
		[DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void RemoveCustomItem([In, MarshalAs(UnmanagedType.Struct)] object vItem);
	}
}
