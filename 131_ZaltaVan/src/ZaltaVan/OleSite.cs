/*
 * Wraps a native OLE site pointer, _pSite, behind virtual members. Most members check that pointer
 * first and do nothing or return a default when there is no site. Load creates the site from
 * storage, and Initialize then hooks the native event callback and hands the pointer to a
 * destructor. ReleaseResources frees the bitmap handle and the site and clears the pointer.
 * Strings go to native code as unmanaged UTF-16 copies, which are freed after each call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace ZaltaVan
{
    /// <summary>
    /// The members of the OLE site that OleSite.LifetimeAndEvents.cs does not hold: creation state,
    /// the native event callback, and the calls of Valbeza.OLE.IOleSiteManager.
    /// </summary>
    public unsafe partial class OleSite
    {
        public virtual bool SiteCreated => this._pSite != null;

        /// <summary>
        /// The null check short-circuits, so the native query never receives a null site.
        /// </summary>
        public virtual bool IsRunning => this._pSite != null && Module1.POleSiteIsRunning(this._pSite);

        public virtual bool IsOutOfPlaceActive => this._isEditing;

        public virtual object OleObject => this.GetOleObject(false);

        /// <summary>
        /// Guid.Empty stands for "no site".
        /// </summary>
        public virtual Guid ClassId => this._pSite == null ? Guid.Empty : Module1.POleSiteGetClassId(this._pSite);

        /// <summary>
        /// Hooks a newly created site: its events come back through OnPOleEvent on the thread that
        /// created it.
        /// </summary>
        private void Initialize()
        {
            // Initialize runs right after a creation attempt; if creation failed, this guard
            // leaves nothing hooked.
            if (this._pSite == null)
                return;
            // The captured dispatcher belongs to the thread that ran Initialize, and queued events
            // are later run on that thread.
            this._dispatcher = Dispatcher.CurrentDispatcher;
            this._pSiteDestructor = new PSiteDestructor(this._pSite);
            // The delegate is kept in a field because a function pointer from
            // GetFunctionPointerForDelegate does not keep the delegate alive while native code
            // still holds it.
            this._OnPOleEventCB = (eventData, data1, data2) =>
                this._dispatcher.CheckAccess() ? this.OnPOleEvent(eventData, data1, data2) : this.OnPOleEventOnDispatcher(eventData->code);
            Module1.POleSiteSetEventCB(this._pSite, Marshal.GetFunctionPointerForDelegate(this._OnPOleEventCB));
        }

        /// <summary>
        /// An event reported on another thread (the finalizer's too) is queued to the thread that
        /// created the site, so that thread is never waited for; the callback returns 0 as always.
        /// </summary>
        private int OnPOleEventOnDispatcher(int code)
        {
            this._dispatcher.BeginInvoke(new Action(() =>
            {
                // The queued work rebuilds the event data from the code alone. It passes the
                // address of a local copy, which is valid only during that OnPOleEvent call, and
                // data1 and data2 arrive as null.
                pole_event_data copy = new pole_event_data { code = code };
                this.OnPOleEvent(&copy, null, null);
            }));
            return 0;
        }

        private void ReleaseResources()
        {
            // Each handle is nulled after release, so a second call to ReleaseResources does
            // nothing.
            if (this._pole_img_hnd != null)
            {
                Module1.POleBitmapDisposeHND(this._pole_img_hnd);
                this._pole_img_hnd = null;
            }
            if (this._pSiteDestructor != null)
            {
                this._pSiteDestructor.Destroy();
                this._pSiteDestructor = null;
            }
            // Clearing the pointer turns SiteCreated false, so later calls become no-ops and Load
            // may create a new site.
            this._pSite = null;
        }

        /// <summary>
        /// The system's insert-object dialog is not at hand: the choice counts as cancelled.
        /// </summary>
        public virtual bool CreateSiteWithDialog(IntPtr ownerWindow, string title, string containerPath, out bool isNew, out bool isLink, out bool isCanceled)
        {
            isNew = false;
            isLink = false;
            isCanceled = true;
            return false;
        }

        public virtual void Run()
        {
            if (this._pSite != null)
                Module1.POleSiteRun(this._pSite);
        }

        public virtual bool Load(string storageFileName)
        {
            // Load works only on an empty site; it returns false and leaves an existing site
            // untouched.
            if (this.SiteCreated)
                return false;
            IntPtr ptr = Marshal.StringToHGlobalUni(storageFileName);
            this._pSite = Module1.POleCreateSiteFromStorage((char*)ptr.ToPointer(), null);
            this.Initialize();
            // The name buffer is freed only after native creation and the hookup are done.
            Marshal.FreeHGlobal(ptr);
            return this.SiteCreated;
        }

        public virtual bool Save(string storageFileName)
        {
            if (this._pSite == null)
                return false;
            IntPtr ptr = Marshal.StringToHGlobalUni(storageFileName);
            int hr = Module1.POleSiteSave(this._pSite, (char*)ptr.ToPointer());
            Marshal.FreeHGlobal(ptr);
            // An HRESULT counts as success when it is non-negative, so S_FALSE succeeds too.
            return hr >= 0;
        }

        public virtual Valbeza.OLE.OleResult UpdateLink()
        {
            // A missing site is reported as ObjectError instead of calling native code.
            if (this._pSite == null)
                return Valbeza.OLE.OleResult.ObjectError;
            return this.ConvertOleResult(Module1.POleSiteUpdateLink(this._pSite));
        }

        public virtual void SetHostNames(string appName, string docName)
        {
            if (this._pSite == null)
                return;
            // Null names become empty strings, so native code always gets a valid string pointer.
            IntPtr app = Marshal.StringToHGlobalUni(appName ?? "");
            IntPtr doc = Marshal.StringToHGlobalUni(docName ?? "");
            Module1.POleSiteSetHostNames(this._pSite, (char*)app.ToPointer(), (char*)doc.ToPointer());
            Marshal.FreeHGlobal(app);
            Marshal.FreeHGlobal(doc);
        }

        public virtual void SetExtent(int width, int height)
        {
            if (this._pSite != null)
                Module1.POleSiteSetExtent(this._pSite, width, height);
        }

        public virtual bool GetExtent(out int width, out int height)
        {
            // Locals are used because their addresses can be passed to native code directly. When
            // there is no site, both outputs are 0 and the method returns false.
            int w = 0, h = 0;
            bool ok = this._pSite != null && Module1.POleSiteGetExtent(this._pSite, &w, &h);
            width = w;
            height = h;
            return ok;
        }

        public virtual void ActivateOutOfPlace(bool show)
        {
            if (this._pSite != null)
                Module1.POleSiteActivateOutOfPlace(this._pSite, show);
        }

        public virtual void Deactivate()
        {
            if (this._pSite != null)
                Module1.POleSiteDeactivate(this._pSite);
        }
    }
}
