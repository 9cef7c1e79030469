using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The event data the native wrapper hands to the site's callback: the event code first.
/// </summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct pole_event_data
{
    public int code;
}

/// <summary>
/// A bitmap the native wrapper drew a site into.
/// </summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal unsafe struct POleBitmapHND_st
{
    public HBITMAP__* hbitmap;
}

namespace ZaltaVan
{
    /// <summary>
    /// The events of the native OLE wrapper, in the order of their codes.
    /// </summary>
    public enum POleWrapperEvent
    {
        EventSave,
        EventShow,
        EventHide,
        EventActivateAndShow,
        EventUiActivate,
        EventClose,
        EventOpen,
        EventUpdate,
        EventViewChanged,
        EventSaveObject,
        EventConnectToNative,
        EventShowPropertysheet,
        EventFreezeEvent,
        EventContinueFreeze,
        EventAmbientChanged,
        EventShowObject,
        EventRename,
        EventChangedState,
        EventReleased,
        EventDataChange
    }

    public class OleEventArgs : EventArgs
    {
        /// <summary>Set by an OleEvent handler to suppress the site's own event.</summary>
        public bool Handled { get; set; }
    }

    public delegate void OleEventDelegate(POleWrapperEvent code, OleEventArgs args);

    /// <summary>
    /// Owns a native site and releases it once.
    /// </summary>
    internal unsafe sealed class PSiteDestructor
    {
        private POleSite* _site;

        public PSiteDestructor(POleSite* site)
        {
            _site = site;
        }

        public void Destroy()
        {
            if (_site == null)
                return;
            Module1.POleSiteRelease(_site);
            _site = null;
        }
    }

    internal static unsafe class ZaltaVanHelper
    {
        /// <summary>
        /// The automation object of a site; null when there is no site, or when its server does not
        /// run and forceRun is false.
        /// </summary>
        public static object GetOleObject(POleSite* site, bool forceRun, bool addRef)
        {
            if (site == null)
                return null;
            return Module1.POleSiteGetObject(site, forceRun);
        }
    }
}
