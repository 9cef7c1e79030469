/*
 * Wraps an OLE site manager for a container model: it relays site events, resizes and activates
 * the embedded object, saves and loads its storage, and keeps one user message per category. Site
 * events come in two forms: the Sync events subscribe straight to the site manager, and the
 * constructor adds handlers that re-raise saved, view-changed, shown, closed and editing events as
 * Async events queued on the creating thread's dispatcher. Activation and deactivation run under a
 * monitor lock taken without waiting. A deactivation that cannot get the lock is queued on the
 * private Unlocked event and runs when Unlock next fires it on the dispatcher thread. Server
 * checks set or clear the ServerBusy message, which is how resize and activation warnings reach
 * the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.OLE;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.Ole
{
    public abstract partial class OleContainerModel<TPersistentData> : IPublicOleContainerModel<TPersistentData>
    {
        #region Consts

        /// <summary>
        /// Resource keys that SetMessage stores as a MessageItem's MessageResourceKey.
        /// </summary>
        public const string ServerStartedOnResizeWarningKey = "server_was_started_warning";
        public const string ServerBusyResizeWarningKey = "server_busy_resize_warning";
        public const string ServerBusyActivateWarningKey = "server_busy_activate_warning";
        public const string ServerBusyCreateErrorKey = "server_busy_create_error";
        public const string ServerBusySaveErrorKey = "server_busy_save_error";
        public const string ServerBusyCopyErrorKey = "server_busy_copy_error";
        public const string ServerIncompleteCreateErrorKey = "server_not_found_error";
        public const string OutOfMemoryRenderErrorKey = "out_of_memory_error";

        #endregion

        #region Instance Properties

        private readonly IOleSiteManager _oleSiteManager;
        private readonly TemporaryStorageHelper _temporaryStorageHelper;
        /// <summary>
        /// Send is the highest dispatcher priority, so the queued Async events run ahead of pending
        /// input and rendering work.
        /// </summary>
        protected internal const DispatcherPriority OleEventPriority = DispatcherPriority.Send;
        /// <summary>
        /// Captured from the constructing thread; Async events and deferred unlock actions run on
        /// it, and AssertDispatcherAccess checks against it.
        /// </summary>
        protected readonly Dispatcher Dispatcher;

        #endregion

        #region Instance Data

        /// <summary>
        /// A Monitor lock is re-entrant, so a thread that already holds it can take it again
        /// through Lock.
        /// </summary>
        private readonly object _lock;
        /// <summary>
        /// SetMessage keeps at most one message per category in this list.
        /// </summary>
        private MessageList _messageList = new MessageList();

        #endregion

        #region Constructors

        protected OleContainerModel(IOleSiteManager oleSiteManager)
        {
            _temporaryStorageHelper = new TemporaryStorageHelper();
            Dispatcher = Dispatcher.CurrentDispatcher;
            _lock = new object();
            _oleSiteManager = oleSiteManager;

            // Each handler reads the Async event when the site event fires, so subscribers added
            // later are still reached; BeginInvoke queues the call, so Async handlers never run
            // inside the site manager's callback.
            OleSavedSync += () => { if (OleSavedAsync != null) Dispatcher.BeginInvoke(OleSavedAsync, OleEventPriority); };
            OleViewChangedSync += () => { if (OleViewChangedAsync != null) Dispatcher.BeginInvoke(OleViewChangedAsync, OleEventPriority); };
            OleShownSync += () => { if (OleShownAsync != null) Dispatcher.BeginInvoke(OleShownAsync, OleEventPriority); };
            OleClosedSync += () => { if (OleClosedAsync != null) Dispatcher.BeginInvoke(OleClosedAsync, OleEventPriority); };
            // Editing start and end have no Sync form here; only the queued Async events are
            // raised.
            _oleSiteManager.EditingStarted += () => { if (OleEditingStartedAsync != null) Dispatcher.BeginInvoke(OleEditingStartedAsync, OleEventPriority); };
            _oleSiteManager.EditingEnded += () => { if (OleEditingEndedAsync != null) Dispatcher.BeginInvoke(OleEditingEndedAsync, OleEventPriority); };
            // OnOleClosedSync runs inside the site manager's Closed callback, unlike
            // OleClosedAsync, which is queued.
            OleClosedSync += OnOleClosedSync;
        }

        protected OleContainerModel(IOleSiteManager oleSiteManager, bool autoResize)
            : this(oleSiteManager)
        {
            // Set after the chained constructor has already wired every event.
            _autoResize = autoResize;
        }

        protected void AssertDispatcherAccess()
        {
            // Only an assertion failure is raised; the caller still runs on the wrong thread.
            if (!Dispatcher.CheckAccess())
                DebugTools.FailAssertion("Dispatcher Access!!!");
        }

        #endregion

        #region Ole Events

        /// <summary>
        /// Sync events hold no delegates of their own; add and remove go straight to the site
        /// manager, so handlers run on whatever thread it raises them on.
        /// </summary>
        protected internal event Action OleSavedSync
        {
            add { _oleSiteManager.Saved += value; }
            remove { _oleSiteManager.Saved -= value; }
        }

        protected internal event Action OleViewChangedSync
        {
            add { _oleSiteManager.ViewChanged += value; }
            remove { _oleSiteManager.ViewChanged -= value; }
        }

        protected internal event Action OleShownSync
        {
            add { _oleSiteManager.Shown += value; }
            remove { _oleSiteManager.Shown -= value; }
        }

        protected internal event Action OleHiddenSync
        {
            add { _oleSiteManager.Hidden += value; }
            remove { _oleSiteManager.Hidden -= value; }
        }

        protected internal event Action OleDataChangedSync
        {
            add { _oleSiteManager.DataChanged += value; }
            remove { _oleSiteManager.DataChanged -= value; }
        }

        protected internal event Action OleClosedSync
        {
            add { _oleSiteManager.Closed += value; }
            remove { _oleSiteManager.Closed -= value; }
        }

        /// <summary>
        /// Holds deferred actions; FireComponentUnlocked invokes and then clears it, so each queued
        /// action runs at most once.
        /// </summary>
        private event Action Unlocked;

        protected internal event Action OleSavedAsync;

        protected internal event Action OleViewChangedAsync;

        protected internal event Action OleShownAsync;

        protected internal event Action OleClosedAsync;

        #endregion

        #region Properties & Methods

        protected virtual bool IsDisconnected { get { return !IsOleSiteManagerRunning; } }

        /// <summary>
        /// Null is returned for a stopped server unless shouldRun or evenIfNotRunning is set; with
        /// shouldRun, Run is called and the object is returned without checking again that the
        /// server now runs.
        /// </summary>
        protected object GetOleObject(bool shouldRun=false, bool evenIfNotRunning=false)
        {
            if (shouldRun)
                Run();

            if (!IsOleSiteManagerRunning && !shouldRun && !evenIfNotRunning)
                return null;
            else
                return _oleSiteManager.OleObject;
        }

        /// <summary>
        /// Width and height are in HIMETRIC; when the server is not running, even after Run, the
        /// call does nothing.
        /// </summary>
        private void SetExtent(int width, int height, bool shouldRun=false)
        {
            if (shouldRun)
                Run();

            if (IsOleSiteManagerRunning)
                _oleSiteManager.SetExtent(width, height);
        }

        public bool IsOleSiteManagerRunning
        {
            get { return _oleSiteManager.IsRunning; }
        }

        public virtual bool CreateSiteFromProgID()
        {
            return _oleSiteManager.CreateSiteFromProgID(ProgId);
        }

        public bool IsOutOfPlaceActive
        {
            // The running check comes first, so a stopped site manager is never asked about its
            // activation state.
            get { return IsOleSiteManagerRunning && _oleSiteManager.IsOutOfPlaceActive; }
        }

        public void SetHostNames(string appName, string docName)
        {
            _oleSiteManager.SetHostNames(appName, docName);
        }

        internal IntPtr CreateHBitmap(Int32Rect rect, IntPtr winHandle)
        {
            // Without a site, DevAssert reports it and IntPtr.Zero is returned.
            if (DebugTools.DevAssert(SiteCreated).Failed)
                return IntPtr.Zero;

            return _oleSiteManager.CreateHBitmap(rect, winHandle);
        }

        internal bool SiteCreated
        {
            get { return _oleSiteManager.SiteCreated; }
        }

        public virtual string ProgId => _progId;

        public void CreateOle(Action onServerBusy)
        {
            // A false result from site creation counts as a busy server; the callback is optional,
            // and OnStartRunning runs only on success.
            if (!CreateSiteFromProgID())
            {
                if (onServerBusy != null)
                    onServerBusy();
            }
            else
                OnStartRunning();
        }

        /// <summary>
        /// Runs once the object's server is running; the server learns the names of the
        /// application and the worksheet.
        /// </summary>
        protected virtual void OnStartRunning()
        {
            UpdateHostNames();
        }

        public virtual void HideOleObject()
        {
        }

        public abstract IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, TPersistentData data);

        public abstract TPersistentData GetRegionPersistentData(IS11NProvider s11NProvider, string uniqueId, Action onServerBusy);

        public bool SetVisibleSize(Size newSize, bool shouldRun)
        {
            // The casts truncate: a DipsToHIMETRIC result of 2645.8 becomes 2645.
            var width = (int)newSize.Width.DipsToHIMETRIC();
            var height = (int)newSize.Height.DipsToHIMETRIC();

            try
            {
                // The resize warning is always left when the server is busy.
                if (CheckServerAvailable(ServerBusyResizeWarningKey, shouldRun))
                {
                    SetExtent(width, height, shouldRun);
                    return true;
                }
            }
            catch (System.Runtime.InteropServices.COMException){}
            
            return false;
        }

        /// <summary>
        /// Tells the object the container's current size; only with showBusyWarning does a busy
        /// server leave the resize warning.
        /// </summary>
        public bool SetVisibleSize(bool shouldRun, bool showBusyWarning)
        {
            // A null key means no warning is set, but success still clears the ServerBusy message.
            if (!CheckServerAvailable(showBusyWarning ? ServerBusyResizeWarningKey : null, shouldRun))
                return false;
            // Uses the model's own Width and Height, truncated the same way.
            SetExtent((int)Width.DipsToHIMETRIC(), (int)Height.DipsToHIMETRIC(), shouldRun);
            return true;
        }

        public virtual void Dispose()
        {
            // Only the site manager is disposed; temporary storage is left to CleanStorage.
            _oleSiteManager.Dispose();
        }

        /// <summary>
        /// The base model never reports a busy server. Only an override (of this or of
        /// CheckServerStatus) can make CheckServerAvailable fail.
        /// </summary>
        public virtual bool CheckIsSeverBusy(bool shouldRun)
        {
            // Only ServerBusy counts here, so other non-OK results pass this check, while the
            // dictionary overload of CheckServerAvailable fails on them.
            return CheckServerStatus(shouldRun) == OleResult.ServerBusy;
        }

        protected virtual OleResult CheckServerStatus(bool forceRun)
        {
            // forceRun is ignored by this default.
            return OleResult.OK;
        }

        /// <summary>
        /// Asks the server's status; anything but OK leaves the message that messageKeys gives for
        /// it (none without messageKeys) and returns false, OK clears it.
        /// </summary>
        public bool CheckServerAvailable(bool shouldRun, Dictionary<OleResult, string> messageKeys = null)
        {
            var result = CheckServerStatus(shouldRun);
            if (result != OleResult.OK)
            {
                // A failing result without an entry still returns false, and any earlier
                // ServerBusy message stays in place.
                if (messageKeys != null && messageKeys.TryGetValue(result, out var messageKey))
                    SetMessage(MessageCategory.ServerBusy, NodeMessageAdornerType.Warning, messageKey);
                return false;
            }
            ClearMessage(MessageCategory.ServerBusy);
            return true;
        }

        public bool CheckServerAvailable(string messageKey, bool shouldRun)
        {
            if (CheckIsSeverBusy(shouldRun))
            {
                // A null or empty key makes a busy server fail with no message.
                if (!string.IsNullOrEmpty(messageKey))
                    SetMessage(MessageCategory.ServerBusy, NodeMessageAdornerType.Warning,
                               messageKey);
                return false;
            }
            else
            {
                ClearMessage(MessageCategory.ServerBusy);
                return true;
            }
        }

        public virtual void Activate(bool show = false)
        {
            // Through the public DoActionWithLock the whole sequence runs only if the lock is free
            // and the object is not active out of place; otherwise nothing runs and nothing is
            // queued.
            DoActionWithLock(() =>
            {
                if (!BeforeActivate()) return;
                // Stored only after BeforeActivate passes, for DoActivate to read.
                _showOnActivate = show;
                DoActivate();
                AfterActivate();
            });
        }

        /// <summary>
        /// Any pending deferred deactivation is removed first, so it is never queued twice. With
        /// takeLock and a held lock, deactivation is deferred to the next Unlock. Without
        /// takeLock it runs at once, even without the lock. The active-state check is off, so
        /// an out-of-place active object can still be deactivated.
        /// </summary>
        public void Deactivate(bool takeLock)
        {
            Unlocked -= DoDeactivate;
            // Example: another thread holds the lock and takeLock is true, so TryEnter fails, res
            // is false, DoDeactivate goes on Unlocked, and that holder's Unlock runs it.
            var res = DoActionWithLock(DoDeactivate, false, takeLock);
            if (!res)
                Unlocked += DoDeactivate;
        }

        protected virtual bool BeforeActivate()
        {
            // The functionality check comes first, so a disabled feature never queries or starts
            // the server; CheckServerAvailable with shouldRun true may start it.
            if (!Valbeza.Services.FunctionalityService.Instance.IsFunctionalityEnabled(ToggleActivateStateFunctionalityKey))
                return false;
            if (!CheckServerAvailable(ServerBusyActivateWarningKey, true))
                return false;
            // The unsynchronized-results message is cleared only once activation will go ahead.
            ClearMessage(MessageCategory.UnsynchronizedResults);
            return true;
        }

        protected virtual void DoActivate()
        {
            WpfUtils.DoWork(() => _oleSiteManager.ActivateOutOfPlace(_showOnActivate));
        }

        protected virtual void AfterActivate()
        {
        }

        /// <summary>
        /// Runs either directly from Deactivate or later from FireComponentUnlocked on the
        /// dispatcher thread.
        /// </summary>
        protected virtual void DoDeactivate()
        {
            if (DebugTools.DevAssert(SiteCreated).Failed)
                return;

            _oleSiteManager.Deactivate();
        }

        public void AbortDeactivate()
        {
            // Removing when nothing is queued does nothing.
            Unlocked -= DoDeactivate;
        }
 
        public string SaveBitmap(Func<BitmapSource> imageSource)
        {
            // The image factory is passed on unevaluated; the helper's current file name is
            // returned either way.
            _temporaryStorageHelper.SaveIfFileNameNullOrEmpty(imageSource);
            return StorageFileName;
        }

        private string StorageFileName
        {
            get { return _temporaryStorageHelper.StorageFileName; }
            set { _temporaryStorageHelper.StorageFileName = value; }
        }

        public virtual bool Load(string storageFileName)
        {
            // A storage name already set is reported, but it is replaced anyway.
            DebugTools.DevAssert(StorageFileName == null);
            // The name is recorded before the site manager loads, so it stays even when Load
            // returns false.
            StorageFileName = storageFileName;
            var result=_oleSiteManager.Load(storageFileName);
            return result;
        }

        public BitmapSource LoadBitmap(string filename)
        {
            var result = _temporaryStorageHelper.LoadBitmap(filename);
            return result;
        }

        public void CleanStorage(bool deleteFile)
        {
            _temporaryStorageHelper.CleanStorage(deleteFile);
        }

        #region Demand

        /// <summary>
        /// Takes the lock; when checkOleActiveState is set and the object is active out of place, exits the lock again and returns false.
        /// </summary>
        public bool Lock(bool wait, bool checkOleActiveState)
        {
            var taken = false;
            // With wait the call blocks until the lock is free; otherwise TryEnter returns at
            // once.
            if (wait)
                Monitor.Enter(_lock, ref taken);
            else
                Monitor.TryEnter(_lock, ref taken);
            if (taken)
            {
                var tryExit = true;
                try
                {
                    // tryExit starts true, so if IsOutOfPlaceActive throws, the finally still
                    // releases the lock before the exception propagates.
                    tryExit = checkOleActiveState && IsOutOfPlaceActive;
                }
                finally
                {
                    if (tryExit)
                    {
                        Monitor.Exit(_lock);
                        taken = false;
                    }
                }
            }

            // True means the caller now owns the lock and must call Unlock on the same thread.
            return taken;
            
        }

        /// <summary>
        /// Unlocks the component, allows deferred actions to run and write their results.
        /// </summary>
        public void Unlock()
        {
            // Monitor.Exit throws SynchronizationLockException if this thread does not hold the
            // lock, so Unlock must pair with a successful Lock.
            Monitor.Exit(_lock);
            // Deferred actions must run on the dispatcher thread; from another thread they are
            // queued after the lock is released, so another Lock can come in between.
            if (Dispatcher==null || Dispatcher.CheckAccess())
            {
                FireComponentUnlocked();
            }
            else
                Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(FireComponentUnlocked));
        }

        private void FireComponentUnlocked()
        {
            AssertDispatcherAccess();
            
            try
            {
                // If one handler throws, the ones after it in the invocation list do not run, and
                // the finally still drops them all.
                if (Unlocked != null)
                    Unlocked();
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex.Message);
            }
            finally
            {
                Unlocked = null;
            }
        }
        #endregion
        /// <summary>
        /// Lock obtained: the action runs and the lock is released. Not obtained and mustTakeLock:
        /// returns false. Not obtained and not required: the action runs without the lock and
        /// returns true. If the action throws, the finally still unlocks.
        /// </summary>
        private bool DoActionWithLock(Action action, bool checkOleActiveState, bool mustTakeLock)
        {
            var res = false;
            try
            {
                res = Lock(false, checkOleActiveState);
                if (res || !mustTakeLock)
                {
                    action();
                    return true;
                }
            }
            finally
            {
                if (res)
                    Unlock();
            }
            return false;
        }
        protected bool TryDoingActionWithLock(Action action, bool checkOleActiveState, bool mustTakeLock)
        {
            return DoActionWithLock(action, checkOleActiveState, mustTakeLock);
        }

        /// <summary>
        /// The public form requires the lock and fails while the object is active out of place.
        /// </summary>
        public bool DoActionWithLock(Action action)
        {
            return DoActionWithLock(action, true,true);
        }

        #endregion

        #region Messages

        public MessageList MessageList
        {
            get { return _messageList; }
            // The setter replaces the whole list.
            set { _messageList = value; }
        }

        public void SetMessage(MessageCategory category, NodeMessageAdornerType type, string messageKey)
        {
            // Clearing first keeps one message per category; setting the same category again
            // replaces its message.
            ClearMessage(category);
            _messageList.Add(new MessageItem
            {
                MessageResourceKey = messageKey,
                MessageCategory = category,
                MessageType = type
            });
        }

        public void ClearMessage(MessageCategory category)
        {
            // Only the first match is removed, so a list set through MessageList with several
            // messages in one category keeps the rest.
            var existingMessage = _messageList.FirstOrDefault(item => item.MessageCategory == category);
            if (existingMessage != null)
                _messageList.Remove(existingMessage);
        }

        public void ClearMessages()
        {
            _messageList.Clear();
        }

        #endregion
    }
}
