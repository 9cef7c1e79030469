/*
 * Exposes a worksheet's regions as a COM collection that foreach can walk through IEnumerable, or
 * that Item can index with a VARIANT, with Count giving the size.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mcautomation;

[Guid("257BAE08-854F-4149-B61B-13712BA6DBA9")]
[ComImport]
[DefaultMember("Item")]
public interface IMathcadRegions : IEnumerable
{
	[DispId(0)]
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	Region Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);

	[DispId(1)]
	int Count
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		get;
	}
}
