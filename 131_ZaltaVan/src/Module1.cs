/*
 * Turns pointer-based native-style calls into calls on POleNative.Sites, copying each char*
 * argument into a managed string and passing site pointers on as IntPtr handles. Each creation
 * call hands back its handle reinterpreted as a POleSite pointer. Every later call converts that
 * pointer back to the same IntPtr, so a site is found by that value alone. Bitmap handles come
 * back as POleBitmapHND_st pointers, whose hbitmap field is read in place and which are freed with
 * Marshal.FreeHGlobal. GetDC and ReleaseDC go straight to user32, and each borrowed DC is released
 * with ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native functions that the C++/CLI half of ZaltaVan links: the POle site and bitmap calls,
/// which go to the POleNative stand-in (sites are addressed by their handle), and GetDC/ReleaseDC
/// from user32.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// The link and embedded variants differ only in the bool passed to CreateFromFile: true links
    /// to the file, false embeds it.
    /// </summary>
    internal static POleSite* POleCreateSiteLinkToFileWFlag(char* filePath, int flags, char* containerPath) =>
        (POleSite*)POleNative.Sites.CreateFromFile(new string(filePath), true, flags, new string(containerPath)).ToPointer();

    internal static POleSite* POleCreateSiteEmbeddedFromFileWFlag(char* filePath, int flags, char* containerPath) =>
        (POleSite*)POleNative.Sites.CreateFromFile(new string(filePath), false, flags, new string(containerPath)).ToPointer();

    /// <summary>
    /// Unlike the file-based calls, a null container path is passed on as a null string rather than
    /// being read.
    /// </summary>
    internal static POleSite* POleCreateSiteFromProgIDWFlag(char* progId, int flags, char* containerPath) =>
        (POleSite*)POleNative.Sites.CreateFromProgId(new string(progId), flags, containerPath == null ? null : new string(containerPath)).ToPointer();

    internal static POleSite* POleCreateSiteFromStorage(char* storageFileName, char* containerPath) =>
        (POleSite*)POleNative.Sites.Load(new string(storageFileName), containerPath == null ? null : new string(containerPath)).ToPointer();

    /// <summary>Registers the cdecl callback through which the site reports its events.</summary>
    internal static void POleSiteSetEventCB(POleSite* site, IntPtr callback)
    {
        // The raw callback is cast to a cdecl function pointer whose signature matches the
        // event-data, pointer, pointer and int return shape the sink expects.
        var cb = (delegate* unmanaged[Cdecl]<pole_event_data*, void*, void*, int>)callback;
        POleNative.Sites.SetEventSink(new IntPtr(site), code =>
        {
            // The event data lives on this stack frame only for the call; only code is set, and
            // both extra pointers are null.
            pole_event_data data = new pole_event_data { code = code };
            cb(&data, null, null);
        });
    }

    internal static void POleSiteRelease(POleSite* site) => POleNative.Sites.Release(new IntPtr(site));

    internal static int POleSiteRun(POleSite* site) => POleNative.Sites.Run(new IntPtr(site));

    internal static bool POleSiteIsRunning(POleSite* site) => POleNative.Sites.IsRunning(new IntPtr(site));

    internal static object POleSiteGetObject(POleSite* site, bool forceRun) => POleNative.Sites.GetObject(new IntPtr(site), forceRun);

    internal static Guid POleSiteGetClassId(POleSite* site) => POleNative.Sites.GetClassId(new IntPtr(site));

    internal static int POleSiteSave(POleSite* site, char* storageFileName) => POleNative.Sites.Save(new IntPtr(site), new string(storageFileName));

    internal static int POleSiteUpdateLink(POleSite* site) => POleNative.Sites.UpdateLink(new IntPtr(site));

    internal static void POleSiteSetHostNames(POleSite* site, char* appName, char* docName) =>
        POleNative.Sites.SetHostNames(new IntPtr(site), new string(appName), new string(docName));

    internal static void POleSiteSetExtent(POleSite* site, int width, int height) => POleNative.Sites.SetExtent(new IntPtr(site), width, height);

    internal static bool POleSiteGetExtent(POleSite* site, int* width, int* height)
    {
        // Width and height are written whatever GetExtent returns, so only the returned bool tells
        // whether they are meaningful.
        bool ok = POleNative.Sites.GetExtent(new IntPtr(site), out int w, out int h);
        *width = w;
        *height = h;
        return ok;
    }

    internal static void POleSiteActivateOutOfPlace(POleSite* site, bool show) => POleNative.Sites.ActivateOutOfPlace(new IntPtr(site), show);

    internal static void POleSiteDeactivate(POleSite* site) => POleNative.Sites.Deactivate(new IntPtr(site));

    /// <summary>
    /// The flags argument is not passed on; only the DC, site and size reach CreateBitmap.
    /// </summary>
    internal static POleBitmapHND_st* POleBitmapCreateHNDFromSite(HDC__* hdc, POleSite* site, uint width, uint height, int flags) =>
        (POleBitmapHND_st*)POleNative.Sites.CreateBitmap(new IntPtr(hdc), new IntPtr(site), width, height).ToPointer();

    /// <summary>
    /// A null handle yields a null HBITMAP instead of being dereferenced.
    /// </summary>
    internal static HBITMAP__* POleBitmapGetHBitmap(POleBitmapHND_st* hnd) => hnd == null ? null : hnd->hbitmap;

    internal static void POleBitmapDisposeHND(POleBitmapHND_st* hnd)
    {
        // Null is skipped, so disposing after a failed bitmap creation does nothing.
        if (hnd != null)
            Marshal.FreeHGlobal(new IntPtr(hnd));
    }

    [DllImport("user32.dll")]
    internal static extern HDC__* GetDC(HWND__* hWnd);

    [DllImport("user32.dll")]
    internal static extern int ReleaseDC(HWND__* hWnd, HDC__* hDC);
}
