/*
 * Top-level dual COM contract of the converter. A client adds settings with optional paths,
 * creates regions and embedded regions, adds regions directly or as an image, and calls
 * CreateMcdxFile with a new and an old file name. Quit, IsAlive and a ping callback cover the
 * process lifetime.
 */
using MCDXSerializer;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B99EC59F-0307-4AAC-A686-63673632CE91")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IMcdxConverter
    {

        /// <summary>
        /// The paths arrive as a SAFEARRAY of BSTRs. Both the array and its elements are declared
        /// nullable.
        /// </summary>
        void AddSettings([MarshalAs(UnmanagedType.BStr)] string settings, [MarshalAs(UnmanagedType.SafeArray)] string?[]? paths);

        IRegion CreateRegion(RegionType regionType, [MarshalAs(UnmanagedType.BStr)] string regionData);

        IEmbeddedRegions CreateEmbeddedRegions(uint ownerRegionID);

        bool AddRegion(IRegion region);

        bool AddRegionAsImage(IRegion region, [MarshalAs(UnmanagedType.BStr)] string imagePath);

        void CreateMcdxFile([MarshalAs(UnmanagedType.BStr)] string newFileName, [MarshalAs(UnmanagedType.BStr)] string oldFileName);

        void Quit();

        /// <summary>
        /// The return is explicitly VARIANT_BOOL, so callers see -1 for true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsAlive();

        /// <summary>
        /// Receives the client's IPing as a raw interface pointer. Because IPing is IUnknown-only,
        /// the client must implement it early-bound.
        /// </summary>
        void InitializePing([MarshalAs(UnmanagedType.Interface)] IPing ping);
    }
}
