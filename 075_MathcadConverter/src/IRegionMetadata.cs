/*
 * Region metadata interface with its own Guid; both metadata members are redeclared with new and
 * the same DispIds 4 and 5, because a ComImport interface's vtable holds only its own declared
 * members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("6725BF58-90F8-4246-86C7-DC1D1B8268C6")]
    public interface IRegionMetadata : IMetadata
    {
        /// <summary>
        /// The order must match the base, AddCustomItem first and then RemoveCustomItem, or calls
        /// through the vtable reach the wrong slot.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void AddCustomItem([In][MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        new void RemoveCustomItem([In][MarshalAs(UnmanagedType.Struct)] object vItem);
    }
}
