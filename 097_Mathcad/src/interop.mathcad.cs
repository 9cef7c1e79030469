/*
 * Connects .NET delegates to the COM event interfaces of a Mathcad worksheet and a Mathcad
 * application, and declares two imported COM classes. Each event provider keeps a weak reference
 * to the COM object that serves as its connection point container. The first add_ call looks up
 * the connection point. Every add_ call then creates a new sink helper, advises it to get a
 * cookie, stores the handler in that helper and appends the helper to a list. When the COM side
 * raises an event, it calls the matching method on each advised helper, and the helper invokes its
 * stored delegate if one is set. A remove_ call unadvises the first helper holding an equal
 * delegate, and when the last helper is removed it releases the connection point, so a later add_
 * looks it up again.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Mathcad
{
	#region Generate-IWorksheetEventsptr
	/// <summary>
	/// Receives worksheet events from the COM connection point. Each add_ call sets only one
	/// delegate field on a new helper, so a helper stands for a single subscription and holds at
	/// most one non-null delegate. FHidden hides the type in a type library, and
	/// ClassInterfaceType.None exposes only the implemented event interface to COM.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	
	public sealed class _IWorksheetEvents_SinkHelper : _IWorksheetEvents
	{
	
		///////////////////////////////////////////////////////////
		// Event handlers

		public _IWorksheetEvents_ChangedEventHandler    m_ChangedDelegate;
		public _IWorksheetEvents_RecalculatedEventHandler    m_RecalculatedDelegate;

		/// <summary>
		/// Cookie returned by Advise for this particular helper. The remove_ methods pass it to
		/// Unadvise, so it must stay paired with the helper that was advised.
		/// </summary>
		public int              m_dwCookie;
		#region Default Constructor
		/// <summary>
		/// Internal, so only code in this assembly creates helpers. The provider fills the cookie
		/// and one delegate after construction.
		/// </summary>
		internal _IWorksheetEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ChangedDelegate  = null;
			m_RecalculatedDelegate  = null;
		}
		#endregion Constructor


		#region _IWorksheetEvents_Members
		/// <summary>
		/// Called by the COM source for every advised helper when the worksheet raises this event.
		/// On a helper created for Recalculated this field is null, so the call does nothing.
		/// </summary>
		public void Changed()
		{
			// The null check also covers an event that arrives after Advise but before add_Changed
			// has assigned the delegate.
			if (m_ChangedDelegate != null)
				m_ChangedDelegate();
		}
		public void Recalculated()
		{
			if (m_RecalculatedDelegate != null)
				m_RecalculatedDelegate();
		}
		#endregion _IWorksheetEvents_Members

	}

	internal sealed partial class _IWorksheetEvents_EventProvider : _IWorksheetEvents_Event, IDisposable
	{
		#region Construction and Destruction
		/// <summary>
		/// Holds only a weak reference, so the provider does not by itself keep the COM container
		/// alive. The explicit cast throws InvalidCastException here if the object is not an
		/// IConnectionPointContainer.
		/// </summary>
		public _IWorksheetEvents_EventProvider(Object container)
		{
			m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
		}
		#endregion Construction and Destruction

		#region Delegates to hold the multi-event delegates
		private WeakReference				m_wkConnectionPointContainer;
		/// <summary>
		/// Has one entry per successful add_ call. It is null before the first add_ and again after
		/// the last remove_, and the remove_ methods test for that.
		/// </summary>
		private ArrayList					m_aEventSinkHelpers;
		/// <summary>
		/// Shared by both worksheet events. A null value means the connection point has not been
		/// looked up yet or has been released, and add_ uses that to decide whether Init must run.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint		m_ConnectionPoint;
		#endregion Delegates to hold the multi-event delegates

		#region Initializer

		///////////////////////////////////////////////////////////////////////////
		private void Init()
		{
			// Looks up the connection point for the interface identifier held in _g1 and starts an
			// empty helper list. Init replaces any existing list, and its only callers run it when
			// m_ConnectionPoint is null.
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
			//this._IWorksheetEvents
			Guid _g1 = new Guid(new byte[16]{ 0xC2, 0x09, 0xDD, 0x7B, 0x1A, 0x0A, 0xE0, 0x11, 0x83, 0xDD, 0x11, 0xF8, 0xE2, 0xA8, 0xC3, 0x6C });
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref _g1, out pCP);


			m_ConnectionPoint = pCP as System.Runtime.InteropServices.ComTypes.IConnectionPoint;

			// create the list of available events
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		#endregion Initializer

		#region _IWorksheetEvents_Event Members

		/////////////////////////////////////////////////////////////////
		public void add_Changed(_IWorksheetEvents_ChangedEventHandler Handler)
		{
			// Locking on the provider makes the lazy Init, the Advise call and the list update one
			// step with respect to other add_ and remove_ calls on the same provider.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IWorksheetEvents_SinkHelper oNew = new _IWorksheetEvents_SinkHelper();

				// advise the connection point
				int cookie;
				// Registers the new helper with the COM source. If Advise throws, the method exits
				// before the helper is added to the list, so the list never holds an unadvised
				// helper.
				m_ConnectionPoint.Advise(oNew, out cookie);

				// The cookie is kept on the helper itself, so remove_ can reach it from the
				// matched delegate without a separate lookup.
				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_ChangedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_Changed(_IWorksheetEvents_ChangedEventHandler Handler)
		{
			// Removes one registration per call: the first helper in list order whose Changed
			// delegate equals Handler. For example, adding handler A twice creates helpers h1 and
			// h2; the first remove_Changed(A) unadvises only h1, and the second unadvises h2. A
			// handler that was never added leaves everything unchanged.
			lock(this)
			{
				// A null list means nothing has been added since construction or since the last
				// teardown, so there is nothing to unadvise.
				if (m_aEventSinkHelpers == null)
					return;

				// count is read before any removal. Because the loop breaks right after RemoveAt,
				// the now-stale bound is never used to index the shortened list.
				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IWorksheetEvents_SinkHelper oCurrent = (_IWorksheetEvents_SinkHelper) m_aEventSinkHelpers[i];
					// Delegate.Equals compares the target and the method, so a separately created
					// delegate for the same instance method matches the one that was added.
					// Helpers made for Recalculated have a null Changed field and are skipped.
					if (oCurrent.m_ChangedDelegate != null && oCurrent.m_ChangedDelegate.Equals(Handler))
					{
						// The helper is taken out of the list before Unadvise, so it is no longer
						// tracked even if Unadvise throws.
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						// count is the size before RemoveAt, so count <= 1 means the list is now
						// empty. With one helper, count is 1 and the connection point is released;
						// with two helpers, count is 2 and the connection point is kept.
						if (count <= 1)
						{
							// Drops the runtime callable wrapper's reference to the connection
							// point now that no helper is advised on it.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							// Setting both fields to null returns the provider to its initial
							// state. The next add_ then runs Init and resolves the connection
							// point again through the weak reference.
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_Recalculated(_IWorksheetEvents_RecalculatedEventHandler Handler)
		{
			// Follows the same steps as add_Changed but fills the Recalculated field. Both events
			// share one connection point, so each subscription of either kind gets its own helper
			// and cookie on it.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IWorksheetEvents_SinkHelper oNew = new _IWorksheetEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_RecalculatedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_Recalculated(_IWorksheetEvents_RecalculatedEventHandler Handler)
		{
			// Matches only on the Recalculated field. Because count covers helpers of both kinds,
			// this method releases the shared connection point only when it removes the very last
			// helper of either event.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IWorksheetEvents_SinkHelper oCurrent = (_IWorksheetEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_RecalculatedDelegate != null && oCurrent.m_RecalculatedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		#endregion _IWorksheetEvents_Event Members

		#region IDisposable Members

		/// <summary>
		/// Calls Finalize directly, then SuppressFinalize so the garbage collector does not run
		/// finalization a second time for this object.
		/// </summary>
		public void Dispose()
		{
            Finalize();
            System.GC.SuppressFinalize(this);
		}

		#endregion
	}
	#endregion IWorksheetEventsptr

	#region Generate-IApplicationEventsptr
	/// <summary>
	/// Receives application-level events. As with the worksheet helper, each instance comes from a
	/// single add_ call and so carries at most one non-null delegate among its nine delegate
	/// fields.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IApplicationEvents_SinkHelper : _IApplicationEvents
	{
	
		///////////////////////////////////////////////////////////
		// Event handlers

		public _IApplicationEvents_QuitEventHandler    m_QuitDelegate;
		public _IApplicationEvents_WorksheetClosingEventHandler    m_WorksheetClosingDelegate;
		public _IApplicationEvents_WorksheetOpenedEventHandler    m_WorksheetOpenedDelegate;
		public _IApplicationEvents_WindowActivatedEventHandler    m_WindowActivatedDelegate;
		public _IApplicationEvents_WindowDeactivatedEventHandler    m_WindowDeactivatedDelegate;
		public _IApplicationEvents_WorksheetSavingEventHandler    m_WorksheetSavingDelegate;
		public _IApplicationEvents_WorksheetSavedEventHandler    m_WorksheetSavedDelegate;
		public _IApplicationEvents_WorksheetClosedEventHandler    m_WorksheetClosedDelegate;
		public _IApplicationEvents_IdleEventHandler    m_IdleDelegate;

		/// <summary>
		/// Advise cookie for this helper. remove_ methods hand it to Unadvise after matching the
		/// helper's delegate.
		/// </summary>
		public int              m_dwCookie;
		#region Default Constructor
		/// <summary>
		/// Leaves every delegate null. The provider sets exactly one of them after Advise succeeds.
		/// </summary>
		internal _IApplicationEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_QuitDelegate  = null;
			m_WorksheetClosingDelegate  = null;
			m_WorksheetOpenedDelegate  = null;
			m_WindowActivatedDelegate  = null;
			m_WindowDeactivatedDelegate  = null;
			m_WorksheetSavingDelegate  = null;
			m_WorksheetSavedDelegate  = null;
			m_WorksheetClosedDelegate  = null;
			m_IdleDelegate  = null;
		}
		#endregion Constructor


		#region _IApplicationEvents_Members
		/// <summary>
		/// Quit and Idle pass no arguments. The remaining events forward a Worksheet or Window
		/// object from the COM caller unchanged.
		/// </summary>
		public void Quit()
		{
			if (m_QuitDelegate != null)
				m_QuitDelegate();
		}
		/// <summary>
		/// The Worksheet argument is passed straight to the handler; the helper neither stores it
		/// nor releases it.
		/// </summary>
		public void WorksheetClosing(Worksheet Sh)
		{
			if (m_WorksheetClosingDelegate != null)
				m_WorksheetClosingDelegate(Sh);
		}
		public void WorksheetOpened(Worksheet Sh)
		{
			if (m_WorksheetOpenedDelegate != null)
				m_WorksheetOpenedDelegate(Sh);
		}
		/// <summary>
		/// Window events forward the Window object exactly as the COM source supplies it.
		/// </summary>
		public void WindowActivated(Window Wn)
		{
			if (m_WindowActivatedDelegate != null)
				m_WindowActivatedDelegate(Wn);
		}
		public void WindowDeactivated(Window Wn)
		{
			if (m_WindowDeactivatedDelegate != null)
				m_WindowDeactivatedDelegate(Wn);
		}
		public void WorksheetSaving(Worksheet Sh)
		{
			if (m_WorksheetSavingDelegate != null)
				m_WorksheetSavingDelegate(Sh);
		}
		public void WorksheetSaved(Worksheet Sh)
		{
			if (m_WorksheetSavedDelegate != null)
				m_WorksheetSavedDelegate(Sh);
		}
		public void WorksheetClosed(Worksheet Sh)
		{
			if (m_WorksheetClosedDelegate != null)
				m_WorksheetClosedDelegate(Sh);
		}
		/// <summary>
		/// Raised by the COM source like any other event here. It is forwarded only if this helper
		/// was created by add_Idle.
		/// </summary>
		public void Idle()
		{
			if (m_IdleDelegate != null)
				m_IdleDelegate();
		}
		#endregion _IApplicationEvents_Members

	}

	internal sealed partial class _IApplicationEvents_EventProvider : _IApplicationEvents_Event, IDisposable
	{
		#region Construction and Destruction
		/// <summary>
		/// Same weak-reference setup as the worksheet provider, but for the application's
		/// connection point container.
		/// </summary>
		public _IApplicationEvents_EventProvider(Object container)
		{
			m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
		}
		#endregion Construction and Destruction

		#region Delegates to hold the multi-event delegates
		private WeakReference				m_wkConnectionPointContainer;
		/// <summary>
		/// All nine application event kinds share this list, and its size decides when the shared
		/// connection point is released.
		/// </summary>
		private ArrayList					m_aEventSinkHelpers;
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint		m_ConnectionPoint;
		#endregion Delegates to hold the multi-event delegates

		#region Initializer

		///////////////////////////////////////////////////////////////////////////
		private void Init()
		{
			// Uses a different identifier in _g1 from the worksheet provider, so this provider
			// advises on a separate connection point of its own container.
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
			//this._IApplicationEvents
			Guid _g1 = new Guid(new byte[16]{ 0xC3, 0x09, 0xDD, 0x7B, 0x1A, 0x0A, 0xE0, 0x11, 0xA0, 0xAE, 0x11, 0xF8, 0xE2, 0xA8, 0xC3, 0x6C });
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref _g1, out pCP);


			m_ConnectionPoint = pCP as System.Runtime.InteropServices.ComTypes.IConnectionPoint;

			// create the list of available events
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		#endregion Initializer

		#region _IApplicationEvents_Event Members

		/////////////////////////////////////////////////////////////////
		public void add_Quit(_IApplicationEvents_QuitEventHandler Handler)
		{
			// Every application add_ method follows this pattern: lazy Init, a new helper, Advise,
			// storing the cookie, setting one delegate field, then appending to the list.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_QuitDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_Quit(_IApplicationEvents_QuitEventHandler Handler)
		{
			// Searches only the Quit field. If a Quit handler was added several times, each call
			// removes one registration, oldest first.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_QuitDelegate != null && oCurrent.m_QuitDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WorksheetClosing(_IApplicationEvents_WorksheetClosingEventHandler Handler)
		{
			// Registering a WorksheetClosing handler adds a helper to the same connection point
			// used by Quit and the other application events.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WorksheetClosingDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WorksheetClosing(_IApplicationEvents_WorksheetClosingEventHandler Handler)
		{
			// A WorksheetClosing helper is unadvised here only when its delegate equals Handler;
			// helpers for other events keep receiving calls.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WorksheetClosingDelegate != null && oCurrent.m_WorksheetClosingDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WorksheetOpened(_IApplicationEvents_WorksheetOpenedEventHandler Handler)
		{
			// Unlike the cookie, the delegate is set after Advise, so the helper's null check
			// discards any WorksheetOpened call that arrives in between.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WorksheetOpenedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WorksheetOpened(_IApplicationEvents_WorksheetOpenedEventHandler Handler)
		{
			// Returns early when the list is null, for example if remove_ runs before any add_ or
			// twice after the last helper was removed.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WorksheetOpenedDelegate != null && oCurrent.m_WorksheetOpenedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WindowActivated(_IApplicationEvents_WindowActivatedEventHandler Handler)
		{
			// Each WindowActivated subscription costs one Advise on the COM side, even when the
			// same handler is added again.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WindowActivatedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WindowActivated(_IApplicationEvents_WindowActivatedEventHandler Handler)
		{
			// Unadvise uses the cookie saved on the matched helper, so only that one registration
			// stops receiving WindowActivated calls.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WindowActivatedDelegate != null && oCurrent.m_WindowActivatedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WindowDeactivated(_IApplicationEvents_WindowDeactivatedEventHandler Handler)
		{
			// Serialized with all other add_ and remove_ calls on this provider through the same
			// lock.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WindowDeactivatedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WindowDeactivated(_IApplicationEvents_WindowDeactivatedEventHandler Handler)
		{
			// For example, with helpers for Quit and WindowDeactivated in the list, this call sees
			// count 2, removes the WindowDeactivated helper and keeps the connection point for
			// Quit.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WindowDeactivatedDelegate != null && oCurrent.m_WindowDeactivatedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WorksheetSaving(_IApplicationEvents_WorksheetSavingEventHandler Handler)
		{
			// WorksheetSaving subscriptions share the cookie list and connection point with the
			// other application events.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WorksheetSavingDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WorksheetSaving(_IApplicationEvents_WorksheetSavingEventHandler Handler)
		{
			// When the removed helper was the only one left, the connection point and the list are
			// both cleared together.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WorksheetSavingDelegate != null && oCurrent.m_WorksheetSavingDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WorksheetSaved(_IApplicationEvents_WorksheetSavedEventHandler Handler)
		{
			// Init runs here only if no helper of any application event is currently registered.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WorksheetSavedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WorksheetSaved(_IApplicationEvents_WorksheetSavedEventHandler Handler)
		{
			// Matching uses delegate equality, not reference identity, so an equal delegate built
			// later still removes the stored one.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WorksheetSavedDelegate != null && oCurrent.m_WorksheetSavedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_WorksheetClosed(_IApplicationEvents_WorksheetClosedEventHandler Handler)
		{
			// The helper is appended only after Advise succeeds, so list order follows the order
			// of successful subscriptions.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_WorksheetClosedDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_WorksheetClosed(_IApplicationEvents_WorksheetClosedEventHandler Handler)
		{
			// The removal order across repeated calls is the list order, so the earliest matching
			// WorksheetClosed registration goes first.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_WorksheetClosedDelegate != null && oCurrent.m_WorksheetClosedDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////
		public void add_Idle(_IApplicationEvents_IdleEventHandler Handler)
		{
			// Idle helpers are advised like every other event and receive calls only while they
			// remain registered.
			lock(this)
			{
				// verify the connection point object is initialized
				if (m_ConnectionPoint == null)
					Init();
				

				// create the sink helper object
				_IApplicationEvents_SinkHelper oNew = new _IApplicationEvents_SinkHelper();

				// advise the connection point
				int cookie;
				m_ConnectionPoint.Advise(oNew, out cookie);

				oNew.m_dwCookie = cookie;

				// set the delegate 
				oNew.m_IdleDelegate = Handler;

				// add the sink helper to the list
				m_aEventSinkHelpers.Add(oNew);
			}
		}

		/////////////////////////////////////////////////////////////////
		public void remove_Idle(_IApplicationEvents_IdleEventHandler Handler)
		{
			// With helpers for Quit and Idle registered, removing Idle sees count 2 and keeps the
			// connection point; removing Quit afterwards sees count 1 and releases it.
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;

				int count = m_aEventSinkHelpers.Count;
				for (int i=0; i<count; i++)
				{
					_IApplicationEvents_SinkHelper oCurrent = (_IApplicationEvents_SinkHelper) m_aEventSinkHelpers[i];
					if (oCurrent.m_IdleDelegate != null && oCurrent.m_IdleDelegate.Equals(Handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);

						m_ConnectionPoint.Unadvise(oCurrent.m_dwCookie);
						if (count <= 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		#endregion _IApplicationEvents_Event Members

		#region IDisposable Members

		/// <summary>
		/// Mirrors the worksheet provider: Finalize is called directly, then finalization is
		/// suppressed for this object.
		/// </summary>
		public void Dispose()
		{
            Finalize();
            System.GC.SuppressFinalize(this);
		}

		#endregion
	}
	#endregion IApplicationEventsptr

	#region Generate-IApplication
/////////////////////////////////////////////////////////////////////////////
// ApplicationClass
	[ComSourceInterfaces("Mathcad._IApplicationEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("766C1033-0A1A-11E0-BAF3-11F8E2A8C36C")]
	[ComImport]
	[DefaultMember("Name")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class ApplicationClass : IMathcadApplication, Application, _IApplicationEvents_Event
	{
		//
		// IMathcadApplication interface
		//

		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Quit([In][ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
		/// <summary>
		/// Like Quit above, CloseAll has no managed body and is called through COM with dispatch id
		/// 17. When SaveOption is omitted, the compiled call passes mcPromptToSaveChanges.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void CloseAll([In][ComAliasName("Mathcad.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
	}

/////////////////////////////////////////////////////////////////////////////
// CustomMetadataCollection
	[Guid("7BDD7EF5-0A1A-11E0-8797-11F8E2A8C36C")]
	[ComImport]
	[DefaultMember("Item")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CustomMetadataCollectionClass : ICustomMetadataCollection, CustomMetadataCollection, IEnumerable
	{
		//
		// ICustomMetadataCollection interface
		//

		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern CustomMetadataItem Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);
		
		//
		// IEnumerable interface
		//

		[TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();
	}
	#endregion
}
