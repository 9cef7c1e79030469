/*
 * Connects the COM connection-point events of a worksheet and of an application to .NET delegates.
 * The event provider keeps a weak reference to the worksheet's connection point container. On the
 * first subscription it looks up the connection point for the event interface. Each subscription
 * then creates a fresh worksheet sink helper, advises it, records the returned cookie and keeps
 * the helper in a shared list. When the COM source fires, it calls the helper's method, which
 * invokes the one delegate that helper holds. Unsubscribing finds the helper by delegate equality,
 * unadvises it by cookie, and releases the connection point once the list empties.
 */
using System;
namespace MathcadConverter
{
    /// <summary>
    /// Sink helper receives worksheet events from the connectable COM object
    /// and forwards them to the registered delegates.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None), global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IWorksheetEvents_SinkHelper : _IWorksheetEvents
    {
        /// <summary>
        /// The provider sets only the field that matches the event being subscribed, so each helper
        /// normally carries one non-null delegate; the constructor leaves the other fields null.
        /// </summary>
        public _IWorksheetEvents_ChangedEventHandler m_ChangedDelegate;
        public _IWorksheetEvents_RecalculatedEventHandler m_RecalculatedDelegate;
        public _IWorksheetEvents_DirtiedEventHandler m_DirtiedDelegate;
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise; the provider's remove accessors pass it to
        /// Unadvise to detach exactly this helper.
        /// </summary>
        public int m_dwCookie;
        public void Changed()
        {
            // The source calls every advised sink for every event, so a helper created for a
            // different event arrives here with a null delegate and simply returns.
            if (m_ChangedDelegate != null)
            {
                m_ChangedDelegate();
                return;
            }
            return;
        }
        /// <summary>
        /// Same forwarding rule as Changed: a helper that was advised for another event ignores
        /// this call.
        /// </summary>
        public void Recalculated()
        {
            if (m_RecalculatedDelegate != null)
            {
                m_RecalculatedDelegate();
                return;
            }
            return;
        }
        /// <summary>
        /// Same forwarding rule as Changed, applied to the Dirtied notification.
        /// </summary>
        public void Dirtied()
        {
            if (m_DirtiedDelegate != null)
            {
                m_DirtiedDelegate();
                return;
            }
            return;
        }
        /// <summary>
        /// Only code in this assembly creates helpers; the cookie stays 0 until Advise supplies the
        /// real one.
        /// </summary>
        internal _IWorksheetEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ChangedDelegate = null;
            this.m_RecalculatedDelegate = null;
            this.m_DirtiedDelegate = null;
            return;
        }
    }


    /// <summary>
    /// Event Provider class is a helper class for connectable COM objects.
    /// Upon an event subscription it advises a new sink helper on the
    /// worksheet's connection point.
    /// </summary>
    internal sealed partial class _IWorksheetEvents_EventProvider : _IWorksheetEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak, so the provider does not by itself keep the COM container alive; Init reads
        /// Target, so the container must still be reachable at the first subscription.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Helpers for all three events share this list; it is null before the first subscription
        /// and is reset to null after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected; each add accessor checks it to decide whether Init must run
        /// first.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            // Interface identifier of the outgoing event interface, built from fixed bytes; it
            // must match what the source exposes or FindConnectionPoint fails.
            System.Guid tmpRiid = new global::System.Guid(new byte[] { 32, 102, 87, 17, 154, 234, 248, 69, 143, 162, 142, 105, 11, 206, 207, 26 });
            ((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref tmpRiid, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // Recreating the list is sound because Init runs only while m_ConnectionPoint is null,
            // which is before the first add or after the last remove cleared both fields.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
            return;
        }
        public event _IWorksheetEvents_ChangedEventHandler Changed
        {
            add
            {
                _IWorksheetEvents_SinkHelper tmpSinkHelper;
                int tmpCookie;
                // Locking on the provider serializes add and remove, so Init, Advise and the list
                // update happen as one step for concurrent subscribers.
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    tmpSinkHelper = new _IWorksheetEvents_SinkHelper();
                    tmpCookie = 0;
                    // Advise runs before the helper is stored; if it throws, nothing is added to
                    // the list.
                    m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                    tmpSinkHelper.m_dwCookie = tmpCookie;
                    // The delegate is set after Advise returns, so a Changed event raised in that
                    // short window reaches a helper whose delegate is still null and is not
                    // forwarded.
                    tmpSinkHelper.m_ChangedDelegate = value;
                    m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // Removing before any add, or after the last helper was removed, does nothing.
                    if (m_aEventSinkHelpers != null)
                    {
                        int tmpCount;
                        int tmpIndex;
                        tmpCount = m_aEventSinkHelpers.Count;
                        // Linear search in subscription order; if the same delegate was added
                        // twice, the break removes only the first match, so each remove undoes one
                        // add.
                        for (tmpIndex = 0; tmpIndex < tmpCount; tmpIndex++)
                        {
                            _IWorksheetEvents_SinkHelper tmpSinkHelper;
                            tmpSinkHelper = (MathcadConverter._IWorksheetEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];
                            if (tmpSinkHelper.m_ChangedDelegate != null && tmpSinkHelper.m_ChangedDelegate.Equals(value) == true)
                            {
                                m_aEventSinkHelpers.RemoveAt(tmpIndex);
                                m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                // tmpCount is the count before RemoveAt, so a value of 1 means the
                                // list is now empty. Example: a single Changed subscription gives
                                // a count of 1, and its removal releases the connection point so
                                // that the next add runs Init again. A remaining Recalculated
                                // helper would make the count 2 and keep the connection open.
                                if (tmpCount <= 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Stopping is also required because RemoveAt shifted later items
                                // and tmpCount is now stale.
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same subscribe and unsubscribe scheme as Changed, storing the delegate in the
        /// Recalculated field and sharing the same list and connection point.
        /// </summary>
        public event _IWorksheetEvents_RecalculatedEventHandler Recalculated
        {
            add
            {
                _IWorksheetEvents_SinkHelper tmpSinkHelper;
                int tmpCookie;
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    tmpSinkHelper = new _IWorksheetEvents_SinkHelper();
                    tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                    tmpSinkHelper.m_dwCookie = tmpCookie;
                    tmpSinkHelper.m_RecalculatedDelegate = value;
                    m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int tmpCount;
                        int tmpIndex;
                        tmpCount = m_aEventSinkHelpers.Count;
                        for (tmpIndex = 0; tmpIndex < tmpCount; tmpIndex++)
                        {
                            _IWorksheetEvents_SinkHelper tmpSinkHelper;
                            tmpSinkHelper = (MathcadConverter._IWorksheetEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];
                            if (tmpSinkHelper.m_RecalculatedDelegate != null && tmpSinkHelper.m_RecalculatedDelegate.Equals(value) == true)
                            {
                                m_aEventSinkHelpers.RemoveAt(tmpIndex);
                                m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if (tmpCount <= 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same scheme again for Dirtied; helpers of all three events count toward the shared
        /// list's emptiness check.
        /// </summary>
        public event _IWorksheetEvents_DirtiedEventHandler Dirtied
        {
            add
            {
                _IWorksheetEvents_SinkHelper tmpSinkHelper;
                int tmpCookie;
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    tmpSinkHelper = new _IWorksheetEvents_SinkHelper();
                    tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                    tmpSinkHelper.m_dwCookie = tmpCookie;
                    tmpSinkHelper.m_DirtiedDelegate = value;
                    m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int tmpCount;
                        int tmpIndex;
                        tmpCount = m_aEventSinkHelpers.Count;
                        for (tmpIndex = 0; tmpIndex < tmpCount; tmpIndex++)
                        {
                            _IWorksheetEvents_SinkHelper tmpSinkHelper;
                            tmpSinkHelper = (MathcadConverter._IWorksheetEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];
                            if (tmpSinkHelper.m_DirtiedDelegate != null && tmpSinkHelper.m_DirtiedDelegate.Equals(value) == true)
                            {
                                m_aEventSinkHelpers.RemoveAt(tmpIndex);
                                m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if (tmpCount <= 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException if the object is not an IConnectionPointContainer;
        /// no connection is made until the first handler is added.
        /// </summary>
        public _IWorksheetEvents_EventProvider(object connectionPointContainer_Ref)
        {
            this.m_wkConnectionPointContainer = new System.WeakReference(((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)connectionPointContainer_Ref), false);
            return;
        }
        /// <summary>
        /// Runs the provider's finalization path directly, then tells the garbage collector not to
        /// run the finalizer again for this object.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
            return;
        }
    }


    /// <summary>
    /// Sink helper receives application events from the connectable COM object
    /// and forwards them to the registered delegates.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None), global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IApplicationEvents_SinkHelper : _IApplicationEvents
    {
        /// <summary>
        /// One field per application event; as with the worksheet helper, a subscriber would set
        /// only the field for the event it advised for.
        /// </summary>
        public _IApplicationEvents_QuitEventHandler m_QuitDelegate;
        public _IApplicationEvents_WorksheetClosingEventHandler m_WorksheetClosingDelegate;
        public _IApplicationEvents_WorksheetOpenedEventHandler m_WorksheetOpenedDelegate;
        public _IApplicationEvents_WindowActivatedEventHandler m_WindowActivatedDelegate;
        public _IApplicationEvents_WindowDeactivatedEventHandler m_WindowDeactivatedDelegate;
        public _IApplicationEvents_WorksheetSavingEventHandler m_WorksheetSavingDelegate;
        public _IApplicationEvents_WorksheetSavedEventHandler m_WorksheetSavedDelegate;
        public _IApplicationEvents_WorksheetClosedEventHandler m_WorksheetClosedDelegate;
        public _IApplicationEvents_IdleEventHandler m_IdleDelegate;
        public _IApplicationEvents_WorksheetSavingByAutomationEventHandler m_WorksheetSavingByAutomationDelegate;
        /// <summary>
        /// Cookie from Advise, used to unadvise this particular helper.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Forwards only when a Quit delegate was set; helpers registered for other events ignore
        /// the call.
        /// </summary>
        public void Quit()
        {
            if (m_QuitDelegate != null)
            {
                m_QuitDelegate();
                return;
            }
            return;
        }
        /// <summary>
        /// Passes the worksheet argument from the COM source through unchanged to the delegate.
        /// </summary>
        public void WorksheetClosing(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetClosingDelegate != null)
            {
                m_WorksheetClosingDelegate(ppWS);
                return;
            }
            return;
        }
        public void WorksheetOpened(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetOpenedDelegate != null)
            {
                m_WorksheetOpenedDelegate(ppWS);
                return;
            }
            return;
        }
        /// <summary>
        /// The window argument is forwarded as received; with no delegate the call is ignored.
        /// </summary>
        public void WindowActivated(MathcadConverter.Window ppWindow)
        {
            if (m_WindowActivatedDelegate != null)
            {
                m_WindowActivatedDelegate(ppWindow);
                return;
            }
            return;
        }
        public void WindowDeactivated(MathcadConverter.Window ppWindow)
        {
            if (m_WindowDeactivatedDelegate != null)
            {
                m_WindowDeactivatedDelegate(ppWindow);
                return;
            }
            return;
        }
        public void WorksheetSaving(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetSavingDelegate != null)
            {
                m_WorksheetSavingDelegate(ppWS);
                return;
            }
            return;
        }
        public void WorksheetSaved(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetSavedDelegate != null)
            {
                m_WorksheetSavedDelegate(ppWS);
                return;
            }
            return;
        }
        public void WorksheetClosed(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetClosedDelegate != null)
            {
                m_WorksheetClosedDelegate(ppWS);
                return;
            }
            return;
        }
        /// <summary>
        /// Idle takes no argument and follows the same null-check-then-invoke rule.
        /// </summary>
        public void Idle()
        {
            if (m_IdleDelegate != null)
            {
                m_IdleDelegate();
                return;
            }
            return;
        }
        /// <summary>
        /// Same pattern, called for saves started through automation.
        /// </summary>
        public void WorksheetSavingByAutomation(MathcadConverter.Worksheet ppWS)
        {
            if (m_WorksheetSavingByAutomationDelegate != null)
            {
                m_WorksheetSavingByAutomationDelegate(ppWS);
                return;
            }
            return;
        }
        /// <summary>
        /// Only code in this assembly creates helpers; every delegate starts null and the cookie
        /// starts at 0 until Advise supplies one.
        /// </summary>
        internal _IApplicationEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_QuitDelegate = null;
            this.m_WorksheetClosingDelegate = null;
            this.m_WorksheetOpenedDelegate = null;
            this.m_WindowActivatedDelegate = null;
            this.m_WindowDeactivatedDelegate = null;
            this.m_WorksheetSavingDelegate = null;
            this.m_WorksheetSavedDelegate = null;
            this.m_WorksheetClosedDelegate = null;
            this.m_IdleDelegate = null;
            this.m_WorksheetSavingByAutomationDelegate = null;
            return;
        }
    }
}
