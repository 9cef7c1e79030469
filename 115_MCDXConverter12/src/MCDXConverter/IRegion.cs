using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace MCDXConverter {
    #region Interfaces / Enumerations

    /// <summary>
    /// Type of Math Cad Region
    /// </summary>
    [Guid("A39E62D8-8812-45d7-81A4-B5BCE440FC21")]
    [ComVisible (true)]
    public enum RegionType {
        /// <summary>
        /// The numeric values are part of the COM contract, because callers on the other side pass
        /// and compare plain integers, so existing members must keep their numbers.
        /// </summary>
        Math = 0,
        Plot2D = 1,
        Picture = 2,
        Text = 3,
        PageBreak = 4,
        Include = 5,
        Lock = 6,
        CollapseBar = 7,
        Plot3D = 8,
        PictureOperator = 9,
        InputTable = 10,
        FileInput = 11,
        FileOutput = 12,
        ImportWizard = 13,
        OleObject = 14,
        UnsupportedComponent = 15,
        ExcelComponent = 16,
        /// <summary>
        /// Unknown sits at 100, apart from the contiguous range, so new region kinds can take 17
        /// and above without colliding with it.
        /// </summary>
        Unknown = 100
    }

    /// <summary>
    /// Type of axis format for plot 2D region
    /// </summary>
    [Guid("ACDDE9E4-4BF1-40f4-869F-01191B449D61")]
    [ComVisible (true)]
    public enum NumberFormatNotation {
        /// <summary>
        /// Values cross the COM boundary as integers, so renumbering a member changes what an
        /// existing caller means by it.
        /// </summary>
        General = 0,
        Decimal = 1,
        Scientific = 2,
        Engineering = 3,
        Fraction = 4
    }

    /// <summary>
    /// Image type
    /// </summary>
    [Guid("A5772961-EFCB-4242-A677-900F2E8124DB")]
    [ComVisible (true)]
    public enum ImageType {
        /// <summary>
        /// Png is 0, so a default-initialised value selects Png.
        /// </summary>
        Png = 0,
        Jpg = 1
    }

    /// <summary>
    /// Legend Display
    /// </summary>
    [Guid("AA991853-37CA-448b-AA62-7AF63E3A4B25")]
    [ComVisible (true)]
    public enum ShowLegend {
        /// <summary>
        /// NoLegend is 0, so a default-initialised value hides the legend.
        /// </summary>
        NoLegend = 0,
        ShowLegendTopLeft = 1,
        ShowLegendTopRight = 2,
        ShowLegendBottomLeft = 3,
        ShowLegendBottomRight = 4,
        ShowLegendBelow = 5
    }

    /// <summary>
    /// Title Display
    /// only show below and above first plot
    /// </summary>
    [Guid("A463342F-A952-4366-BEE5-EA94B0F890CE")]
    [ComVisible (true)]
    public enum ShowTitle {
        /// <summary>
        /// NoTitle is 0, so a default-initialised value shows no title.
        /// </summary>
        NoTitle = 0,
        ShowTitleAbove = 1,
        ShowTitleBelow = 2
    }

    /// <summary>
    /// interface for regions
    /// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("A5DE619E-DB62-492f-AD64-99BA0A0BCE49")]
	[ComVisible (true)]
    public interface IRegion {
        /// <summary>
        /// Members marked ComVisible(false) are not exposed to COM clients, so only managed code
        /// can call them even though the interface itself is visible.
        /// </summary>
        [ComVisible(false)]
        string Annotation { get; set; }

        /// <summary>
        /// The settings parameter and the return value are untyped objects, so callers and
        /// implementers must agree on the concrete types outside this contract.
        /// </summary>
        [ComVisible(false)]
        object GetAdaptedRegion(
            object settings);

        [ComVisible(false)]
        object GetAdaptedRegionAsImage(
            string imagePath);
    }

    /// <summary>
    /// Interface for regions
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("AEF9634D-9D69-4E4C-B69C-BAC4EA7C1AED")]
    [ComVisible(true)]
    public interface IRegion2 {
        /// <summary>
        /// IRegion2 repeats the IRegion members instead of inheriting them, so a class that
        /// implements both needs each member to satisfy both interfaces.
        /// </summary>
        [ComVisible(false)]
        string Annotation { get; set; }

        [ComVisible(false)]
        object GetAdaptedRegion(
            object settings);

        [ComVisible(false)]
        object GetAdaptedRegionAsImage(
            string imagePath);

        /// <summary>
        /// indicates if region image is needed for the region
        /// The region image is different from the region content image because if not only
        /// the image of the region with the absolute coordinates of the region is needed
        /// region content is involved for example in document region or external region
        /// </summary>
        /// <returns>true if the region image is needed</returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsRegionImageNeeded();

        /// <summary>
        /// add the region image, which is an image of the region with the absolute
        /// coordinates of the region relative to the first ancestor region
        /// calculate it only when needed
        /// </summary>
        /// <param name="imagePath">path of the image, which is needed</param>
        void AddRegionImage([MarshalAs(UnmanagedType.BStr)] string imagePath);

        /// <summary>
        /// indicates if content image is needed for the region
        /// </summary>
        /// <returns>true if content image is needed</returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsComponentRegion();

        /// <summary>
        /// add content image
        /// calculate it only when needed
        /// </summary>
        /// <param name="imagePath">path of the image, which is needed</param>
        void AddComponentRegionContentImage([MarshalAs(UnmanagedType.BStr)] string imagePath);
    }

    #endregion
}
