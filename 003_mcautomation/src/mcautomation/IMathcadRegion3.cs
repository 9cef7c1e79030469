/*
 * Adds the region's kind and a string form, while the gap members hold the earlier vtable slots so
 * that Type and ToString bind correctly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mcautomation;

[Guid("A3A2D5B6-CDCB-4622-B190-98198543C41A")]
[ComImport]
public interface IMathcadRegion3 : IMathcadRegion2
{
	[SpecialName]
	void _VtblGap1_2();

	[DispId(3)]
	MCRegionType Type
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		get;
	}

	[SpecialName]
	void _VtblGap2_5();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string ToString();
}
