/*
 * Wraps a native OLE site, driven through Module1 calls, and turns its native events into managed
 * .NET events. The create methods copy a path or ProgID into unmanaged UTF-16 memory, store the
 * returned native site pointer in _pSite, call Initialize, and report SiteCreated. Native events
 * enter through OnPOleEvent. OleEvent subscribers see each event first; unless they handle it,
 * selected codes raise Saved, Shown, Hidden, ViewChanged, Closed and DataChanged, and the
 * IsEditing setter raises EditingStarted or EditingEnded. A static list of weak references tracks
 * constructed instances so DisposeInstances can dispose any that are still alive, and both Dispose
 * and the finalizer end in ReleaseResources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace ZaltaVan
{
  public unsafe partial class OleSite : Valbeza.OLE.IOleSiteManager
  {
    /// <summary>
    /// Cdecl callback signature that OnPOleEvent matches; the _OnPOleEventCB field is typed to hold
    /// an instance of it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int POleEventDelegate(pole_event_data* eventData, void* data1, void* data2);

    /// <summary>
    /// Weak references let sites be collected while DisposeInstances can still reach live ones; the
    /// constructor prunes dead entries on every 100th instance.
    /// </summary>
    private static List<WeakReference> _instances = new List<WeakReference>();
    private int _id;
    /// <summary>
    /// Incremented once per constructed instance; _id takes the value before the increment, so the
    /// first site gets id 0.
    /// </summary>
    private static int NextId = 0;
    /// <summary>
    /// Combined value 7, passed unchanged to every native create call.
    /// </summary>
    private static int _flags = (2 | 1 | 4);
    private bool _isEditing;
    /// <summary>
    /// Null until a create method stores the native result.
    /// </summary>
    private POleSite* _pSite;
    /// <summary>
    /// Holds at most one native bitmap handle at a time, because CreateHBitmapForDC disposes the
    /// previous one before creating the next.
    /// </summary>
    private POleBitmapHND_st* _pole_img_hnd;
    private System.Windows.Threading.Dispatcher _dispatcher;
    private PSiteDestructor _pSiteDestructor;
    private POleEventDelegate _OnPOleEventCB;
    private OleEventDelegate _onOleEvent;
    private Action _shown;
    private Action _hidden;
    private Action _saved;
    private Action _viewChanged;
    private Action _closed;
    private Action _dataChanged;
    private Action _editingStarted;
    private Action _editingEnded;

    /// <summary>
    /// Reads the first int of the native event data as the event code and ignores data1 and data2.
    /// Setting Handled in an OleEvent handler skips the built-in dispatch. Both paths return 0 to
    /// native code.
    /// </summary>
    private int OnPOleEvent(pole_event_data* eventData, void* data1, void* data2)
    {
      POleWrapperEvent code = (POleWrapperEvent)(*(int*)eventData);
      OleEventArgs args = new OleEventArgs();
      if (this._onOleEvent != null)
        this._onOleEvent(code, args);
      if (args.Handled)
      {
        // Keeps this object from being collected or finalized before the callback returns.
        GC.KeepAlive(this);
        return 0;
      }
      switch (code)
      {
        case POleWrapperEvent.EventSave:
          if (this._saved != null)
            this._saved();
          break;
        case POleWrapperEvent.EventShow:
          // IsEditing is set before Shown is raised, so EditingStarted fires first, and only if
          // editing was off.
          this.IsEditing = true;
          if (this._shown != null)
          {
            this._shown();
          }
          break;
        case POleWrapperEvent.EventHide:
          this.IsEditing = false;
          if (this._hidden != null)
          {
            this._hidden();
          }
          break;
        // Codes with an empty case are accepted but raise no event.
        case POleWrapperEvent.EventActivateAndShow:
          break;
        case POleWrapperEvent.EventUiActivate:
          break;
        case POleWrapperEvent.EventClose:
          break;
        case POleWrapperEvent.EventOpen:
          break;
        case POleWrapperEvent.EventUpdate:
          break;
        case POleWrapperEvent.EventViewChanged:
          if (this._viewChanged != null)
            this._viewChanged();
          break;
        case POleWrapperEvent.EventSaveObject:
          break;
        case POleWrapperEvent.EventConnectToNative:
          break;
        case POleWrapperEvent.EventShowPropertysheet:
          break;
        case POleWrapperEvent.EventFreezeEvent:
          break;
        case POleWrapperEvent.EventContinueFreeze:
          break;
        case POleWrapperEvent.EventAmbientChanged:
          break;
        case POleWrapperEvent.EventShowObject:
          break;
        case POleWrapperEvent.EventRename:
          break;
        case POleWrapperEvent.EventChangedState:
          break;
        case POleWrapperEvent.EventReleased:
          // Ending editing here raises EditingEnded, if editing was on, before Closed.
          this.IsEditing = false;
          if (this._closed != null)
            this._closed();
          break;
        case POleWrapperEvent.EventDataChange:
          if (this._dataChanged != null)
            this._dataChanged();
          break;
      }
      GC.KeepAlive(this);
      return 0;
    }

    /// <summary>
    /// A negative Width or Height turns into a large uint through the casts; for example, -1
    /// becomes 4294967295. If native creation fails, the method returns null and leaves
    /// _pole_img_hnd null. Otherwise the returned bitmap comes from the handle kept in
    /// _pole_img_hnd, and that handle is disposed on the next call.
    /// </summary>
    private HBITMAP__* CreateHBitmapForDC(System.Windows.Int32Rect newRect, HDC__* hdc)
    {
      uint width = (uint)newRect.Width;
      uint height = (uint)newRect.Height;
      if (this._pole_img_hnd != null)
      {
        Module1.POleBitmapDisposeHND(this._pole_img_hnd);
        this._pole_img_hnd = null;
      }
      POleBitmapHND_st* img_hnd = Module1.POleBitmapCreateHNDFromSite(hdc, this._pSite, width, height, 0);
      this._pole_img_hnd = img_hnd;
      if (img_hnd != null)
      {
        HBITMAP__* _hbitmap = Module1.POleBitmapGetHBitmap(img_hnd);
        GC.KeepAlive(this);
        return _hbitmap;
      }
      GC.KeepAlive(this);
      return null;
    }

    /// <summary>
    /// Three specific HRESULTs map to named results. Any other negative value is ApiError; zero or
    /// positive is Successful.
    /// </summary>
    private Valbeza.OLE.OleResult ConvertOleResult(int hr)
    {
      if (hr == -2147221014)
        return Valbeza.OLE.OleResult.ObjectError;
      if (hr == -2147287038)
        return Valbeza.OLE.OleResult.InvalidFormat;
      if (hr == -2147221164)
        return Valbeza.OLE.OleResult.InvalidVerb;
      // Example: hr = 1 gives Successful, and hr = -1 gives ApiError.
      return hr < 0 ? Valbeza.OLE.OleResult.ApiError : Valbeza.OLE.OleResult.Successful;
    }

    ~OleSite()
    {
      this.Dispose(false);
    }

    /// <summary>
    /// When _id is 0, 100, 200 and so on, the list is rebuilt with only the entries that are still
    /// alive, before this instance is added.
    /// </summary>
    public OleSite()
    {
      this._isEditing = false;
      this._id = NextId;
      ++NextId;
      if (this._id % 100 == 0)
      {
        List<WeakReference> list = new List<WeakReference>();
        foreach (WeakReference _instance in OleSite._instances)
        {
          if (_instance.IsAlive)
            list.Add(_instance);
        }
        OleSite._instances.Clear();
        OleSite._instances = list;
      }
      OleSite._instances.Add(new WeakReference(this));
      this._pSite = null;
      this._pole_img_hnd = null;
    }

    /// <summary>
    /// Disposes each tracked instance that is still alive, then empties the list, so a second call
    /// has nothing left to reach for those instances.
    /// </summary>
    public static void DisposeInstances()
    {
      for (int index = 0; index < OleSite._instances.Count; ++index)
      {
        OleSite target = (OleSite) OleSite._instances[index].Target;
        if (target != null)
          ((IDisposable) target).Dispose();
      }
      OleSite._instances.Clear();
    }

    /// <summary>
    /// Delegate.Remove leaves the list unchanged for a handler that was never added. Removing the
    /// last handler sets the field to null, which OnPOleEvent checks before invoking.
    /// </summary>
    public event OleEventDelegate OleEvent
    {
      add
      {
        this._onOleEvent = (OleEventDelegate) Delegate.Combine(_onOleEvent, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._onOleEvent = (OleEventDelegate) Delegate.Remove(_onOleEvent, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action Shown
    {
      add
      {
        this._shown = (Action) Delegate.Combine(_shown, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._shown = (Action) Delegate.Remove(_shown, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action Hidden
    {
      add
      {
        this._hidden = (Action) Delegate.Combine(_hidden, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._hidden = (Action) Delegate.Remove(_hidden, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action Saved
    {
      add
      {
        this._saved = (Action) Delegate.Combine(_saved, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._saved = (Action) Delegate.Remove(_saved, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action ViewChanged
    {
      add
      {
        this._viewChanged = (Action) Delegate.Combine(_viewChanged, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._viewChanged = (Action) Delegate.Remove(_viewChanged, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action Closed
    {
      add
      {
        this._closed = (Action) Delegate.Combine(_closed, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._closed = (Action) Delegate.Remove(_closed, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action DataChanged
    {
      add
      {
        this._dataChanged = (Action) Delegate.Combine(_dataChanged, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._dataChanged = (Action) Delegate.Remove(_dataChanged, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action EditingStarted
    {
      add
      {
        this._editingStarted = (Action) Delegate.Combine(_editingStarted, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._editingStarted = (Action) Delegate.Remove(_editingStarted, value);
        GC.KeepAlive(this);
      }
    }

    public virtual event Action EditingEnded
    {
      add
      {
        this._editingEnded = (Action) Delegate.Combine(_editingEnded, value);
        GC.KeepAlive(this);
      }
      remove
      {
        this._editingEnded = (Action) Delegate.Remove(_editingEnded, value);
        GC.KeepAlive(this);
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool CreateSiteFromFile(string filePath, [MarshalAs(UnmanagedType.U1)] bool link, string oleContainerPath)
    {
      if (this.SiteCreated)
        return false;
      // StringToHGlobalUni makes null-terminated UTF-16 copies that must be freed by hand; a null
      // string yields IntPtr.Zero.
      IntPtr ptr1 = Marshal.StringToHGlobalUni(filePath);
      IntPtr ptr2 = Marshal.StringToHGlobalUni(oleContainerPath);
      if (link)
        this._pSite = Module1.POleCreateSiteLinkToFileWFlag((char*) ptr1.ToPointer(), OleSite._flags, (char*) ptr2.ToPointer());
      else
        this._pSite = Module1.POleCreateSiteEmbeddedFromFileWFlag((char*) ptr1.ToPointer(), OleSite._flags, (char*) ptr2.ToPointer());
      // Initialize runs while the unmanaged copies still exist; they are freed only afterwards.
      this.Initialize();
      Marshal.FreeHGlobal(ptr1);
      Marshal.FreeHGlobal(ptr2);
      GC.KeepAlive(this);
      // The result reflects SiteCreated after the native call and Initialize.
      return this.SiteCreated;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool CreateSiteFromProgID(string progID, string oleContainerPath)
    {
      if (this.SiteCreated)
        return false;
      IntPtr ptr1 = Marshal.StringToHGlobalUni(progID);
      IntPtr ptr2 = Marshal.StringToHGlobalUni(oleContainerPath);
      this._pSite = Module1.POleCreateSiteFromProgIDWFlag((char*) ptr1.ToPointer(), OleSite._flags, (char*) ptr2.ToPointer());
      this.Initialize();
      Marshal.FreeHGlobal(ptr1);
      Marshal.FreeHGlobal(ptr2);
      GC.KeepAlive(this);
      return this.SiteCreated;
    }

    /// <summary>
    /// Gets the window's device context, builds the bitmap against it, and releases the context at
    /// once. Returns IntPtr.Zero when no bitmap was created.
    /// </summary>
    public virtual IntPtr CreateHBitmap(System.Windows.Int32Rect newRect, IntPtr hwndPtr)
    {
      HWND__* HWnd = (HWND__*) hwndPtr.ToPointer();
      HDC__* hdc = Module1.GetDC(HWnd);
      HBITMAP__* bitmapForDc = this.CreateHBitmapForDC(newRect, hdc);
      Module1.ReleaseDC(HWnd, hdc);
      IntPtr ptr = bitmapForDc != null ? new IntPtr(bitmapForDc) : IntPtr.Zero;
      GC.KeepAlive(this);
      return ptr;
    }

    public virtual object GetOleObject([MarshalAs(UnmanagedType.U1)] bool forceRun)
    {
      // The third argument is always false here, and only forceRun comes from the caller.
      object oleObject = ZaltaVanHelper.GetOleObject(this._pSite, forceRun, false);
      GC.KeepAlive(this);
      return oleObject;
    }

    public virtual bool IsEditing
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this._isEditing;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        // Only a real change raises an event; setting true while already true does nothing.
        if (this._isEditing != value)
        {
          this._isEditing = value;
          if (value)
          {
            if (this._editingStarted != null)
              this._editingStarted();
          }
          else if (this._editingEnded != null)
            this._editingEnded();
          GC.KeepAlive(this);
        }
      }
    }

    /// <summary>
    /// Both paths end in ReleaseResources. Only the explicit path (disposing true) also suppresses
    /// finalization, and the finalizer passes false.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        GC.SuppressFinalize(this);
        this.ReleaseResources();
        return;
      }
      this.ReleaseResources();
    }

    public void Dispose()
    {
      // Runs the explicit path, so the finalizer will not run afterwards.
      this.Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
