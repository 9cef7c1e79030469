using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Coclass interface of the worksheet collection, with the id of its default interface; the gap
/// holds the enumerator, Add and Item slots that come before Open.
/// </summary>
[Guid("2E586821-5107-4A97-A894-E3D437B041E7")]
[ComImport]
public interface Worksheets
{
	[SpecialName]
	void _VtblGap1_3();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(5)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IMathcadWorksheet Open([In][MarshalAs(UnmanagedType.BStr)] string pFileName);
}
