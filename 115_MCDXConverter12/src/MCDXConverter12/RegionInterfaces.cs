using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    /// <summary>
    /// The COM interfaces of the region kinds that take nothing beyond their region data; the GUIDs
    /// form the COM contract (see Constants).
    /// </summary>
    [Guid(Constants.GuidIMathRegion)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IMathRegion
    {
    }

    [Guid(Constants.GuidIPageBreakRegion)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPageBreakRegion
    {
    }

    [Guid(Constants.GuidIIncludeRegion)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IIncludeRegion
    {
    }

    [Guid(Constants.GuidIPictureOperator)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPictureOperator
    {
    }

    [Guid(Constants.GuidIUnsupportedComponent)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IUnsupportedComponent
    {
    }

    /// <summary>
    /// The first interface of an embedded object region; IOleObjectRegion2 adds the draw aspect.
    /// </summary>
    [Guid(Constants.GuidIOleObject)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IOleObjectRegion
    {
        void AddOleObjectData(
            [MarshalAs(UnmanagedType.BStr)] string clsid,
            [MarshalAs(UnmanagedType.BStr)] string storagePath);
    }
}
