/*
 * Lets managed code add and remove custom metadata entries on a worksheet held by a COM server.
 * Its members have the same shapes and DispIds as the region metadata wrapper.
 */
namespace MathcadConverter
{
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("8157A0C6-FC83-41DC-9279-57FE6540FE1E")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class WorksheetMetadataClass : MathcadConverter.IWorksheetMetadata, MathcadConverter.WorksheetMetadata
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(4)]
		public virtual extern void AddCustomItem([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] MathcadConverter.CustomMetadataItem pItem);
		
		/// <summary>
		/// vItem is passed as a VARIANT, so the server alone decides at run time which forms of
		/// item reference it accepts.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(5)]
		public virtual extern void RemoveCustomItem([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vItem);
	}
}
