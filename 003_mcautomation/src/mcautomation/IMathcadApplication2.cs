/*
 * Declares the COM interface that drives the application object. Through it the caller reads the
 * application's name, worksheets and version, closes every worksheet, quits, or sets options.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mcautomation;

[Guid("16C591B0-91BB-46AD-88F4-394BF114D698")]
[ComImport]
[DefaultMember("Name")]
public interface IMathcadApplication2 : IMathcadApplication
{
	[DispId(0)]
	string Name
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
	}

	/// <summary>
	/// The gap members reserve vtable slots so that later members stay at their positions, because
	/// calls bind by slot order. Removing or reordering any member shifts every call after it.
	/// </summary>
	[SpecialName]
	void _VtblGap1_4();

	[DispId(5)]
	Worksheets Worksheets
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[SpecialName]
	void _VtblGap2_12();

	[DispId(13)]
	string Version
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(13)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
	}

	[SpecialName]
	void _VtblGap3_3();

	/// <summary>
	/// Quit and CloseAll default to mcPromptToSaveChanges (value 1), so the caller passes
	/// mcSaveChanges or mcDiscardChanges to choose without a prompt.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(16)]
	void Quit([In] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(17)]
	void CloseAll([In] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

	/// <summary>
	/// val is marshaled as a VARIANT, so any boxed value can be passed.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(18)]
	void SetOption([In] MCAppOption option, [In][MarshalAs(UnmanagedType.Struct)] object val);

	[SpecialName]
	void _VtblGap4_3();

	[DispId(21)]
	int HWND
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(21)]
		get;
	}
}
