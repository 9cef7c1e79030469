/*
 * Covers the worksheet operations used here: reading its regions, assigning a named value, saving
 * to a chosen format and closing, with gap members keeping each call on its vtable slot.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mcautomation;

[Guid("0D36C201-3802-4E1D-8457-B62534DD6C2F")]
[ComImport]
public interface IMathcadWorksheet
{
	[SpecialName]
	void _VtblGap1_6();

	[DispId(7)]
	Regions Regions
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[SpecialName]
	void _VtblGap2_1();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(9)]
	void Close([In] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

	[SpecialName]
	void _VtblGap3_5();

	/// <summary>
	/// With no Format given, SaveAs writes mcMcadCurrentVersion (9), and filespec is passed as a
	/// BSTR.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(15)]
	void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string filespec, [In] MCFileFormat Format = MCFileFormat.mcMcadCurrentVersion);

	[SpecialName]
	void _VtblGap4_1();

	/// <summary>
	/// vValue is marshaled as a VARIANT, so numbers and strings alike can be assigned to bstrName.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(17)]
	void SetValue([In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.Struct)] object vValue);
}
