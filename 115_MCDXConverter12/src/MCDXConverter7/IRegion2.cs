namespace MCDXConverter7
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pod interface for the region.
    /// </summary>
    [Guid("A96FDA15-AE53-4423-90F9-5B4F40535C26")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IRegion2
    {
        /// <summary>
        /// Hidden from COM like the matching member on IRegion. The native caller cannot see it; it
        /// is for managed use only.
        /// </summary>
        [ComVisible(false)]
        string Annotation { get; set; }


        /// <summary>
        /// Managed-only; the untyped settings argument is interpreted by the implementation, not by
        /// this interface.
        /// </summary>
        [ComVisible(false)]
        object GetAdaptedRegion(object settings);

        /// <summary>
        /// Managed-only. The path given here is separate from the paths passed through
        /// AddRegionImage and AddComponentRegionContentImage.
        /// </summary>
        [ComVisible(false)]
        object GetAdaptedRegionAsImage(string imagePath);

        /// <summary>
        /// Determines whether [is region image needed].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is region image needed]; otherwise, <c>false</c>.
        /// </returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsRegionImageNeeded();

        /// <summary>
        /// Adds the region image.
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        void AddRegionImage([MarshalAs(UnmanagedType.BStr)]string imagePath);

        /// <summary>
        /// Determines whether this instance is the component region.
        /// </summary>
        /// <returns>
        /// true if this instance is the component region; otherwise, false.
        /// </returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsComponentRegion();

        /// <summary>
        /// Adds the component region content image.
        /// </summary>
        /// <param name="imagePath">The component region content image path.</param>
        void AddComponentRegionContentImage([MarshalAs(UnmanagedType.BStr)]string imagePath);
    }
}
