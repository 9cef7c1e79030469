using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Class <c>ProxyComClassManager</c> is a singleton class that manages proxy COM objects lifetime.
  /// The idea is to have very simple mechanism to lock workbook application until all objects relying on
  /// one are not being in use.
  /// One realSubject COM object performs as application object. Each proxy COM object stands for child one.
  /// <code>
  /// ProxyComClassManager childObjecetManager = ProxyComClassManager.Instance;
  /// </code>
  /// This manager will hold the application object until all children are released.
  /// </summary>
  [ComVisible(false)]
  internal class ProxyComClassManager<T> where T : class
  {
    /// <summary>
    /// Method  invokes when a connection watchdog requests to recheck connections.
    /// COM objects hush until all their children got released.
    /// </summary>
    internal delegate void RefineConnectionsHandler();

    //
    // ===========================================================================
    #region Properties
    // ===========================================================================
    //
    /// <summary>
    /// Property <c>Instance</c> refers to an instance of singleton class.
    /// </summary>
    internal static ProxyComClassManager<T> Instance
    {
      // Double-checked creation means the lock is taken only while no instance exists yet. Each
      // closed generic type T has its own instance.
      get
      {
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

    /// <summary>
    /// Property <c>HasConnections</c> is supposed to be used by a connection watchdog.
    /// </summary>
    public bool HasConnections
    {
      // _lockCount is static, so each closed generic type keeps its own count.
      get { return _lockCount > 0; }
    }
    #endregion
    // ===========================================================================

    //
    // ===========================================================================
    #region Public Methods
    // ===========================================================================
    //

    /// <summary>
    /// Method <c>Register</c> registers a client of the manager.
    /// </summary>
    /// <returns> Ture if a registration was successful. </returns>
    internal bool Register(IProxyComClassManagerAgent<T> proxyComClassManagerAgent)
    {
      // Take advantage of this invocation to free yet referenced and believed to be alive connections that are actually dead already.
      if (HasConnections)
      {
        // Refinement runs before the new agent is counted, so handlers judge only the connections
        // that already exist.
        InvokeRefineConnections();
      }

      // Null or already registered agents are refused, so one agent never adds to the count twice.
      if (proxyComClassManagerAgent == null || proxyComClassManagerAgent.IsRegistered)
      {
        return false;
      }
      else
      {
        Lock();
        return true;
      }
    }

    /// <summary>
    /// Method <c>Unregister</c> unregesters a client of the manager.
    /// </summary>
    /// <returns> Ture if a registration was cancelled successfully. </returns>
    internal bool Unregister(IProxyComClassManagerAgent<T> proxyComClassManagerAgent)
    {
      if (proxyComClassManagerAgent != null && proxyComClassManagerAgent.IsRegistered)
      {
        // The count drops only for an agent still marked registered, so a second Release does not
        // decrement it again.
        Unlock();
      }

      if (HasConnections)
      {
        InvokeRefineConnections();
      }

      // True is returned even when nothing was unregistered, and the agent then marks itself
      // released and not registered.
      return true;
    }

    //
    //Check if the real class connection is alive and reset connection pointers in proper way.
    internal event RefineConnectionsHandler RefineConnections;
    // ===========================================================================
    #endregion Public Methods
    // ===========================================================================

    //
    // ===========================================================================
    #region Private Methods
    // ===========================================================================
    //

    //
    //Check if the real class connection is alive and reset connection pointers in proper way.
    private void InvokeRefineConnections()
    {
      // A handler may call Register or Unregister, which would come back here. The flag stops that
      // nested call, but it is not synchronized across threads.
      if (_refineConnectionsInProcess)
      {
        //An event in progress. Exit if the call is recursive i.e. nested one.          
        return;
      }

      _refineConnectionsInProcess = true;

      // The delegate is copied first so that removing a handler at the same time cannot leave a
      // null to invoke.
      RefineConnectionsHandler tempRefineConnections = RefineConnections;
      if (tempRefineConnections != null)
      {
        //Signal the connection watchdog to recheck connections state.
        tempRefineConnections();
      }

      // If a handler throws, this reset is skipped and later refinements return early.
      _refineConnectionsInProcess = false;
    }

    private static int Lock()
    {
      return Interlocked.Increment(ref _lockCount);
    }

    private static int Unlock()
    {
      return Interlocked.Decrement(ref _lockCount);
    }

    internal bool IsConnectionAlive(T proxyComClassInstance)
    {
      if (proxyComClassInstance == null)
      {
        return false;
      }

      bool isConnectionAlive = true;
      try
      {
        // Getting a COM interface pointer adds a reference and Release removes it, returning what
        // is left; zero means nothing outside holds the object.
        isConnectionAlive = (Marshal.Release(Marshal.GetComInterfaceForObject(proxyComClassInstance, typeof(T))) != 0);
      }
      catch
      {
        // When the check itself fails, the connection is counted as alive, so nothing is freed on
        // a failed check.
        isConnectionAlive = true;
      }

      return isConnectionAlive;
    }

    internal object CreateInstanceByProgId(string progId)
    {
      try
      {
        // An unknown ProgID, or a failed creation, returns null instead of throwing.
        return Activator.CreateInstance(Type.GetTypeFromProgID(progId));
      }
      catch
      {}

      return null;
    }

    #endregion Private Methods
    // ===========================================================================
    // ===========================================================================
    // ===========================================================================


    //
    // ===========================================================================
    #region  Private Variables
    // ===========================================================================
    //

    //Singleton Instance
    private static readonly object _syncRoot = new object();
    private static ProxyComClassManager<T> _instance = null;

    //Lock counter
    private static int _lockCount = 0;

    // Stop recursive calling
    private bool _refineConnectionsInProcess;
    // ===========================================================================
    #endregion  Private Variables

    #region  Constructor
    // ===========================================================================
    private ProxyComClassManager()
    { }
    #endregion Constructor
  }

  [ComVisible(false)]
  internal class ProxyComClassManagerAgent<T> : IProxyComClassManagerAgent<T> where T : class
  {
    /// <summary>
    /// Registration happens in the constructor, so creating an agent changes the manager's count
    /// right away.
    /// </summary>
    internal ProxyComClassManagerAgent(ProxyComClassManager<T> comProxyManagerInstance)
    {
      _comProxyManagerInstance = comProxyManagerInstance;
      IsRegistered = _comProxyManagerInstance.Register(this);
      IsReleased = false;
    }

    public bool IsRegistered { get; private set; }
    public bool IsReleased { get; private set; }

    public void Release()
    {
      IsReleased = _comProxyManagerInstance.Unregister(this);
      // Unregister always returns true, so after Release the agent reads as released and not
      // registered.
      IsRegistered = !IsReleased;
    }

    private readonly ProxyComClassManager<T> _comProxyManagerInstance;
  }
}
