/*
 * Declares the COM metadata interface that the worksheet and region metadata interfaces extend,
 * letting a caller add a custom item and remove one again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MathcadConverter
{

    [Guid("E299DCAC-253B-405D-9522-672C0CC1F667")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMetadata
    {
        /// <summary>
        /// AddCustomItem passes the item as an interface pointer, while RemoveCustomItem takes a
        /// VARIANT whose accepted kinds are set by the COM side.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddCustomItem([In][MarshalAs(UnmanagedType.Interface)] CustomMetadataItem pItem);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void RemoveCustomItem([In][MarshalAs(UnmanagedType.Struct)] object vItem);
    }
}
