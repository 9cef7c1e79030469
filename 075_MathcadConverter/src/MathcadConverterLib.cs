/*
 * Declares COM interop types for an automation server, plus a managed event provider that turns
 * the server's connection-point events into .NET delegate calls. The ComImport class and
 * interfaces have no managed bodies: each extern member is forwarded to the COM object by the
 * runtime, and the marshaling attributes turn arguments into BSTRs, VARIANTs or interface
 * pointers. _IApplicationEvents_EventProvider keeps the event source through a weak reference and
 * looks up its connection point only when the first handler is added. It then advises one
 * _IApplicationEvents_SinkHelper per added handler. The connection point and the helper list are
 * its shared state: every add and remove runs under lock(this), and the last removal clears both
 * fields, so the next add starts again with Init.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using System.Reflection;

namespace MathcadConverter {
    /// <summary>
    /// ComImport with ClassInterfaceType.None makes this a coclass wrapper: new creates the COM
    /// object registered under the Guid, and members are reached only through the listed
    /// interfaces. The ComSourceInterfaces string names the outgoing event interface, and the
    /// double null ends that list. Quit and CloseAll reuse DispIds 16 and 17 from
    /// IMathcadApplication, so the two declarations must stay in step.
    /// </summary>
    [DefaultMember("Name")]
    [ComSourceInterfaces("MathcadConverter._IApplicationEvents\0\0")]
    [Guid("E62DA93B-5050-41EC-8A8C-18F3AB1B40E9")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public class ApplicationClass : IMathcadApplication, Application, _IApplicationEvents_Event {
        /// <summary>
        /// SaveOption defaults to mcPromptToSaveChanges when omitted. Because this is a C# optional
        /// parameter, the default is compiled into each call site, not read at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public extern virtual void Quit([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        /// <summary>
        /// Same save-option default as Quit; exposed as DispId 17.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public extern virtual void CloseAll([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
    }
    /// <summary>
    /// Coclass wrapper for the metadata collection. DefaultMember("Item") makes Item the member
    /// used when a late-bound caller indexes the object, and IEnumerable lets managed code run
    /// foreach over it.
    /// </summary>
    [ComImport]
    [Guid("19887BB7-EA08-4808-B00B-8F81372F13A6")]
    [DefaultMember("Item")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CustomMetadataCollectionClass : ICustomMetadataCollection, CustomMetadataCollection, IEnumerable {
        /// <summary>
        /// DispId 0 marks Item as the dispatch default member. index travels as a VARIANT, so its
        /// managed type sets the key kind sent. [Optional] lets C# callers omit it, in which case
        /// Type.Missing is passed.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern CustomMetadataItem Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// DispId -4 is the standard new-enum id. The custom marshaler wraps the IEnumVARIANT that
        /// the server returns into a managed IEnumerator, which is what foreach consumes. The
        /// Restricted and Hidden flags keep the member out of normal type browsing.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Dual interface, so it can be called through its vtable or through IDispatch. Item and
    /// GetEnumerator carry the same DispIds and marshaling as CustomMetadataCollectionClass.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("4EA1217B-6F9F-4B9D-A023-64277C31BD9D")]
    [DefaultMember("Item")]
    [ComImport]
    public interface ICustomMetadataCollection : IEnumerable {
        /// <summary>
        /// Default member (DispId 0); the index is a VARIANT and may be omitted.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CustomMetadataItem Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Enumeration entry point behind foreach, with IEnumVARIANT converted to IEnumerator by
        /// the custom marshaler.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Dual worksheet interface. Values cross as BSTR names and VARIANT data, and each member
    /// returns an int from the server.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("7F4B01F7-3F69-43E2-B249-2AD72416EEC4")]
    [ComImport]
    public interface IMathcad {
        /// <summary>
        /// No arguments; the server's int result is returned unchanged to the caller.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Recalculate();

        /// <summary>
        /// Name is sent as a BSTR. The real and imaginary parts come back as VARIANTs unboxed to
        /// object, so callers must cast each to the numeric type the server actually produced.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetComplex([In][MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.Struct)] out object RealPart, [MarshalAs(UnmanagedType.Struct)] out object ImagPart);

        /// <summary>
        /// RealPart and ImagPart are boxed objects that become VARIANTs. The managed type of each
        /// (for example double and int) decides the VARIANT type the server receives.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SetComplex([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.Struct)] object RealPart, [In][MarshalAs(UnmanagedType.Struct)] object ImagPart);

        /// <summary>
        /// Name is an optional VARIANT. When a C# caller leaves it out, Type.Missing is marshaled
        /// as a missing argument, not as an empty string.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SaveAs([In][Optional][MarshalAs(UnmanagedType.Struct)] object Name);
    }
    /// <summary>
    /// Dual application interface. ApplicationClass implements these same two members under the
    /// same DispIds.
    /// </summary>
    [DefaultMember("Name")]
    [Guid("562717B4-91AA-4A4B-B735-A4012217B9BD")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMathcadApplication {
        /// <summary>
        /// The default mcPromptToSaveChanges is applied at each C# call site when SaveOption is
        /// omitted.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Quit([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);

        /// <summary>
        /// Same compile-time default as Quit; DispId 17.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseAll([In][ComAliasName("MathcadConverter.MCSaveOption")] MCSaveOption SaveOption = MCSaveOption.mcPromptToSaveChanges);
    }
    internal sealed partial class _IApplicationEvents_EventProvider : _IApplicationEvents_Event, IDisposable {
        /// <summary>
        /// Weak, so this provider does not keep the event source alive. Init reads it back through
        /// Target each time it connects.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One helper per added handler. Holding them here keeps each advised sink reachable from
        /// managed code. The list is null before the first add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected, either before the first add or after the last handler was
        /// removed. The add_ methods test it to decide whether to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called only from an add_ method, under the lock, when m_ConnectionPoint is null. If the
        /// weakly held container has been collected, Target is null and the FindConnectionPoint
        /// call throws NullReferenceException.
        /// </summary>
        private void Init() {
            // Stays null unless FindConnectionPoint succeeds.
            IConnectionPoint rCP = null;
            {
                // These bytes form the interface id the connection point is looked up by, and they
                // must match the server's event interface. g is passed by ref because
                // FindConnectionPoint takes the id that way.
                Guid g = new Guid(new byte[] { 29, 205, 98, 25, 20, 154, 239, 70,
                                    180, 150, 73, 0, 98, 202, 180, 70 });
                ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref g, out rCP);
            }
            // Set only after the lookup returns. If FindConnectionPoint throws, both fields keep
            // their old values and the next add tries Init again.
            m_ConnectionPoint = rCP;
            // A new empty list for the new connection; removals null it again once it is emptied.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Connects on first use, then creates a new sink helper on every call. Adding the same
        /// handler twice therefore advises two sinks, and the handler runs twice per event.
        /// </summary>
        public void add_Quit(_IApplicationEvents_QuitEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                // Advise returns the cookie that identifies this sink. remove_Quit must hand the
                // same cookie to Unadvise.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_QuitDelegate = handler;
                // Storing the helper lets remove_Quit find it again by its delegate and cookie.
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Scans for the first helper whose Quit delegate equals handler (same method and target)
        /// and unadvises it. Helpers added for other events have no Quit delegate and are skipped.
        /// A handler that was never added is ignored without error.
        /// </summary>
        public void remove_Quit(_IApplicationEvents_QuitEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_QuitDelegate != null)
                            && helper.m_QuitDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count was read before RemoveAt, so count <= 1 means the list is now
                            // empty. Example: with helpers for Quit and WorksheetSaved, removing
                            // Quit sees count 2 and keeps the connection; removing WorksheetSaved
                            // then sees count 1. That releases the connection point and nulls both
                            // fields, so the next add calls Init again.
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stops after one match, so a handler added twice needs two removes.
                            // Continuing would also walk the shortened list using the stale count.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same connect-advise-store sequence as add_Quit, with the handler kept in the helper's
        /// WorksheetClosing slot.
        /// </summary>
        public void add_WorksheetClosing(_IApplicationEvents_WorksheetClosingEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetClosingDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches only helpers whose WorksheetClosing delegate equals handler, then unadvises that
        /// helper's own cookie.
        /// </summary>
        public void remove_WorksheetClosing(_IApplicationEvents_WorksheetClosingEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetClosingDelegate != null)
                            && helper.m_WorksheetClosingDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Once the list empties, releasing the connection point here also
                            // means a later add has to find it again through the weak container.
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call advises a separate sink that carries only the WorksheetOpened delegate.
        /// </summary>
        public void add_WorksheetOpened(_IApplicationEvents_WorksheetOpenedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetOpenedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first WorksheetOpened registration equal to handler; other registrations
        /// stay advised.
        /// </summary>
        public void remove_WorksheetOpened(_IApplicationEvents_WorksheetOpenedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetOpenedDelegate != null)
                            && helper.m_WorksheetOpenedDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, storing the handler in the WindowActivated slot. It shares the one
        /// connection point with every other event.
        /// </summary>
        public void add_WindowActivated(_IApplicationEvents_WindowActivatedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WindowActivatedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Equality is delegate equality, so passing a new delegate for the same method and target
        /// still matches.
        /// </summary>
        public void remove_WindowActivated(_IApplicationEvents_WindowActivatedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WindowActivatedDelegate != null)
                            && helper.m_WindowActivatedDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advises a new sink for WindowDeactivated, even when the same handler is already
        /// registered.
        /// </summary>
        public void add_WindowDeactivated(_IApplicationEvents_WindowDeactivatedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WindowDeactivatedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removing the last helper of any event kind releases the connection point shared by all
        /// of them.
        /// </summary>
        public void remove_WindowDeactivated(_IApplicationEvents_WindowDeactivatedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WindowDeactivatedDelegate != null)
                            && helper.m_WindowDeactivatedDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence for WorksheetSaving: Init if needed, Advise, record the cookie, keep the
        /// helper.
        /// </summary>
        public void add_WorksheetSaving(_IApplicationEvents_WorksheetSavingEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetSavingDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// The cookie stored at add time is what Unadvise needs here.
        /// </summary>
        public void remove_WorksheetSaving(_IApplicationEvents_WorksheetSavingEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetSavingDelegate != null)
                            && helper.m_WorksheetSavingDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advises a sink holding only the WorksheetSaved delegate.
        /// </summary>
        public void add_WorksheetSaved(_IApplicationEvents_WorksheetSavedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetSavedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Skips helpers whose WorksheetSaved delegate is null, meaning those added for other
        /// events.
        /// </summary>
        public void remove_WorksheetSaved(_IApplicationEvents_WorksheetSavedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetSavedDelegate != null)
                            && helper.m_WorksheetSavedDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registration for WorksheetClosed follows the same locked pattern.
        /// </summary>
        public void add_WorksheetClosed(_IApplicationEvents_WorksheetClosedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetClosedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes and unadvises the first matching WorksheetClosed helper only.
        /// </summary>
        public void remove_WorksheetClosed(_IApplicationEvents_WorksheetClosedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetClosedDelegate != null)
                            && helper.m_WorksheetClosedDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Idle registration gets its own sink and cookie.
        /// </summary>
        public void add_Idle(_IApplicationEvents_IdleEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_IdleDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Releases the connection when this was the only remaining helper of any kind.
        /// </summary>
        public void remove_Idle(_IApplicationEvents_IdleEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_IdleDelegate != null)
                            && helper.m_IdleDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for the WorksheetSavingByAutomation delegate slot.
        /// </summary>
        public void add_WorksheetSavingByAutomation(_IApplicationEvents_WorksheetSavingByAutomationEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _IApplicationEvents_SinkHelper helper = new _IApplicationEvents_SinkHelper();
                Int32 cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_WorksheetSavingByAutomationDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// After a final removal, both shared fields are null until the next add runs Init.
        /// </summary>
        public void remove_WorksheetSavingByAutomation(_IApplicationEvents_WorksheetSavingByAutomationEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _IApplicationEvents_SinkHelper helper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((helper.m_WorksheetSavingByAutomationDelegate != null)
                            && helper.m_WorksheetSavingByAutomationDelegate.Equals(handler)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// container must implement IConnectionPointContainer, or the cast throws
        /// InvalidCastException. Passing false for trackResurrection stops tracking once the object
        /// is finalized.
        /// </summary>
        public _IApplicationEvents_EventProvider(object container) {
            m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container, false);
        }

        /// <summary>
        /// Calls Finalize directly, then SuppressFinalize so the garbage collector does not run
        /// that finalizer a second time.
        /// </summary>
        public void Dispose() {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
