using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// A proxy class manager for the COM classes.
    /// </summary>
    /// <typeparam name="T">A managed COM class type.</typeparam>
    [ComVisible(false)]
    internal class ProxyComClassManager<T> where T : class
    {
        /// <summary>
        /// Static fields in a generic class exist once per type argument, so each T has its own
        /// singleton, lock and count.
        /// </summary>
        private static readonly Object _syncRoot = new object();
        private static ProxyComClassManager<T> _instance = null;
        /// <summary>
        /// Counts registered agents for this T; HasConnections depends on it staying balanced with
        /// Register and Unregister.
        /// </summary>
        private static int _lockCount = 0;

        /// <summary>
        /// Guards against a handler that registers or unregisters re-entering the event while it is
        /// being raised.
        /// </summary>
        private bool _refineConnectionsInProcess;

        private ProxyComClassManager()
        {
        }

        internal static ProxyComClassManager<T> Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ProxyComClassManager<T>();
                        }
                    }
                }
                return _instance;
            }
        }

        internal bool Register(IProxyComClassManagerAgent<T> proxyComClassManagerAgent)
        {
            // Listeners are asked to refine connections before the new registration is counted.
            if (HasConnections)
            {
                InvokeRefineConnections();
            }

            // An agent that is null or already registered is refused, so one agent never adds two
            // locks.
            if ((proxyComClassManagerAgent == null) || (proxyComClassManagerAgent.IsRegistered))
            {
                return false;
            }
            #region Ensure compliance with COM specification
            //Microsoft Component Object Model (COM):
            //In COM, a server process shuts down when all instances of the component class it manages have been deleted and it has no locks.
            //A client locks a server by calling the IClassFactory::LockServer method with the fLock flag set to TRUE.
            //When the client no longer needs the server process to keep running, he calls IClassFactory::LockServer(FALSE).
            //https://msdn.microsoft.com/en-us/library/windows/desktop/aa379231.aspx

            //Microsoft Program Guidelines for Microsoft .NET Framework:
            //The number of outstanding locks is controlled by using the InteropServices.Marshal.AddRef and Release methods. 
            //It is acceptable to call these methods directly. 
            //If you are using the classes and IClassFactory, calling Release will take care of calling IClassFactory.LockServer(False).
            //Care must be taken to match calls properly. 
            //Unbalanced calls can orphan the server process (when there are too many locks) or put it into an incomplete state (when release has been called too many times).
            //https://msdn.microsoft.com/en-us/library/ms233655(v=vs.90).aspx
            #endregion
            ProxyComClassManager<T>.Lock();

            // The lock taken above must be balanced by exactly one Unregister of this agent.
            return true;
        }

        internal bool Unregister(IProxyComClassManagerAgent<T> proxyComClassManagerAgent)
        {
            // Only a registered agent decrements, so repeated or unregistered releases cannot
            // drive the count below its matching registrations.
            if ((proxyComClassManagerAgent != null) && (proxyComClassManagerAgent.IsRegistered))
            {
                ProxyComClassManager<T>.Unlock();
            }

            if (HasConnections)
            {
                InvokeRefineConnections();
            }

            // Always true, so an agent is marked released even when no lock was removed.
            return true;
        }

        public bool HasConnections
        {
            get
            {
                return (ProxyComClassManager<T>._lockCount > 0);
            }
        }

        private static int Lock()
        {
            return Interlocked.Increment(ref ProxyComClassManager<T>._lockCount);
        }

        private static int Unlock()
        {
            return Interlocked.Decrement(ref ProxyComClassManager<T>._lockCount);
        }

        #region Event Managament
        internal delegate void RefineConnectionsHandler();
        internal event RefineConnectionsHandler RefineConnections;

        private void InvokeRefineConnections()
        {
            // The flag is not thread-safe; it only stops recursive calls on the same thread.
            if (_refineConnectionsInProcess)
            {
                return;
            }
            _refineConnectionsInProcess = true;

            // Copying the delegate first avoids a race with a handler unsubscribing between the
            // null test and the call.
            RefineConnectionsHandler handler = this.RefineConnections;
            if (handler != null)
            {
                handler();
            }

            // If a handler throws, the flag stays set and later refinements are skipped.
            _refineConnectionsInProcess = false;
        }
        #endregion

        #region Services
        internal bool IsConnectionAlive(T proxyComClassInstance)
        {
            if (proxyComClassInstance == null)
            {
                return false;
            }

            Boolean result = true;
            try
            {
                // Getting the interface pointer adds a reference, which the Release below removes
                // again.
                IntPtr interfacePtr = Marshal.GetComInterfaceForObject(proxyComClassInstance, typeof(T));

                // Release returns the remaining count; a result of zero means only the probe held
                // the object, so it is treated as no longer connected.
                result = 0 != Marshal.Release(interfacePtr);
            }
            catch
            {
                // When the probe fails the instance is assumed alive, so a failed check never
                // drops a live connection.
                result = true;
            }
            return result;
        }

        internal object CreateInstanceByProgId(String progId)
        {
            try
            {
                // Returns null instead of throwing when the ProgID is unknown or creation fails.
                return Activator.CreateInstance(Type.GetTypeFromProgID(progId));
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }
}
