/*
 * Declares the region kinds as a COM-visible enum, and a dual COM region interface whose three
 * members are all hidden from COM, so only managed callers can reach them.
 */
namespace MCDXConverter7
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The region type.
    /// </summary>
    [Guid("A21EF94F-67FA-46B7-8FDE-0634AC0EFBA6")]
    [ComVisible(true)]
    public enum RegionType
    {
        /// <summary>
        /// Members without explicit values count up from zero, so Math is 0 and MathControl is 18,
        /// and inserting a member shifts every later value.
        /// </summary>
        Math,
        Plot2D,
        Picture,
        Text,
        PageBreak,
        Include,
        Lock,
        CollapseBar,
        Plot3D,
        PictureOperator,
        InputTable,
        FileInput,
        FileOutput,
        ImportWizard,
        OleObject,
        UnsupportedComponent,
        ExcelComponent,
        WebControl,
        MathControl,
        /// <summary>
        /// Fixed at 100, so its value stays the same when members are added above it.
        /// </summary>
        Unknown = 100
    }

    /// <summary>
    /// Represent region in a worksheet. The worksheet contains list of regions.
    /// </summary>
    [Guid("A54DBE02-0E60-4023-B9AE-A2BA3EB07CF7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IRegion
    {
        /// <summary>
        /// COM callers cannot see this member or the next two.
        /// </summary>
        [ComVisible(false)]
        string Annotation {get; set;}

        [ComVisible(false)]
        object GetAdaptedRegion(object settings);

        [ComVisible(false)]
        object GetAdaptedRegionAsImage(string imagePath);
    }
}
