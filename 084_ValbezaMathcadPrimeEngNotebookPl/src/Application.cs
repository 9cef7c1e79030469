/*
 * Stands in for an application object and forwards each call to the real one. Any worksheet,
 * worksheets collection or options object it returns is wrapped in its own proxy, and if wrapping
 * throws the caller gets null. The constructor registers an agent with the shared proxy manager
 * and listens for RefineConnections. When the manager reports this proxy's connection as no longer
 * alive, or when the finalizer runs, ReleaseRealSubject lets go of the event sinks and the
 * registration once. The finalizer then also does the final COM release of the real subject.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject; objects it returns are handed out in their own
  /// proxies.
  /// </summary>
  [Guid(ComClassesGuides.Application), ProgId(ComClassesProgIds.Application), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeApplication3)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Application Object")]
  public class Application : IMathcadPrimeApplication, IMathcadPrimeApplication2, IMathcadPrimeApplication3
  {
    /// <summary>
    /// Set only by the public constructor, which rejects null, so every forwarding member can use
    /// it without a check.
    /// </summary>
    private readonly IMathcadPrimeApplication3 _realSubjectInstance;
    private IMathcadPrimeApplication3 RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    /// <summary>
    /// Registered with the proxy manager while the client holds this object. When any
    /// application object comes or goes, the manager asks the others to check their
    /// connection, and one no client holds any more releases its real subject.
    /// </summary>
    private readonly ProxyComClassManagerAgent<IMathcadPrimeApplication> _proxyComClassManagerAgent;

    private Application()
    {
    }

    public Application(IMathcadPrimeApplication3 mathcadPrimeApplication3)
    {
      _realSubjectInstance = mathcadPrimeApplication3;
      if (_realSubjectInstance == null)
      {
        // The constructor throws before registering, so a failed construction leaves no agent or
        // event handler behind.
        throw new Exception("The real subject cannot be null.");
      }
      // The agent is created before the handler is attached, because OnRefineConnections reaches
      // ReleaseRealSubject, which reads the agent.
      _proxyComClassManagerAgent = new ProxyComClassManagerAgent<IMathcadPrimeApplication>(ProxyComClassManager<IMathcadPrimeApplication>.Instance);
      ProxyComClassManager<IMathcadPrimeApplication>.Instance.RefineConnections += OnRefineConnections;
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Application()
    {
      // The registration is released before the final COM release. Exceptions are swallowed, since
      // an exception escaping a finalizer would end the process.
      try
      {
        ReleaseRealSubject();
        if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
        {
          Marshal.FinalReleaseComObject(RealSubjectInstance);
        }
      }
      catch
      {
      }
    }

    private void OnRefineConnections()
    {
      if (!ProxyComClassManager<IMathcadPrimeApplication>.Instance.IsConnectionAlive(this))
      {
        ReleaseRealSubject();
      }
    }

    /// <summary>
    /// Runs once: the real subject lets the client's event sinks go and the agent gives up its
    /// registration.
    /// </summary>
    private void ReleaseRealSubject()
    {
      // IsReleased makes repeat calls do nothing, because both the refine handler and the
      // finalizer call this method.
      if (_proxyComClassManagerAgent.IsReleased)
      {
        return;
      }

      ProxyComClassManager<IMathcadPrimeApplication>.Instance.RefineConnections -= OnRefineConnections;
      // Event sinks are released only when the real subject implements IReleasableRealSubject. A
      // failure here is ignored so that the agent is still released.
      try
      {
        (RealSubjectInstance as IReleasableRealSubject)?.ReleaseComEvents();
      }
      catch
      {
      }
      _proxyComClassManagerAgent.Release();
    }

    public bool Visible
    {
      [return: MarshalAs(UnmanagedType.VariantBool)]
      get { return RealSubjectInstance.Visible; }
      [param: MarshalAs(UnmanagedType.VariantBool)]
      set { RealSubjectInstance.Visible = value; }
    }

    public void Activate()
    {
      RealSubjectInstance.Activate();
    }

    public void Quit([In] SaveOption saveOptionArg)
    {
      RealSubjectInstance.Quit(saveOptionArg);
    }

    public IMathcadPrimeWorksheet ActiveWorksheet
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        // The real property is read outside the try, so its exceptions reach the caller; only a
        // failure while wrapping turns into a null result.
        IMathcadPrimeWorksheet obj = RealSubjectInstance.ActiveWorksheet;
        try
        {
          return new Worksheet(obj);
        }
        catch
        {
        }
        return null;
      }
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeWorksheet Open([In][MarshalAs(UnmanagedType.BStr)] string documentPathArg)
    {
      IMathcadPrimeWorksheet obj = RealSubjectInstance.Open(documentPathArg);
      try
      {
        return new Worksheet(obj);
      }
      catch
      {
      }
      return null;
    }

    public int InitializeEvents([In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeEvents eventsArg)
    {
      // The client's event sink is passed through as it is; it is not wrapped.
      return RealSubjectInstance.InitializeEvents(eventsArg);
    }

    public IMathcadPrimeWorksheets Worksheets
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        IMathcadPrimeWorksheets obj = RealSubjectInstance.Worksheets;
        try
        {
          return new Worksheets(obj);
        }
        catch
        {
        }
        return null;
      }
    }

    public void CloseAll([In] SaveOption saveOptionArg)
    {
      RealSubjectInstance.CloseAll(saveOptionArg);
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    public string GetVersion()
    {
      return RealSubjectInstance.GetVersion();
    }

    public int InitializeEvents2([In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeEvents2 eventsArg, [In][MarshalAs(UnmanagedType.VariantBool)] bool subscribeAllArg)
    {
      return RealSubjectInstance.InitializeEvents2(eventsArg, subscribeAllArg);
    }

    public int SubscribeEvent([In] MathcadPrimeEvents primeEventArg)
    {
      return RealSubjectInstance.SubscribeEvent(primeEventArg);
    }

    public int UnsubscribeEvent([In] MathcadPrimeEvents primeEventArg)
    {
      return RealSubjectInstance.UnsubscribeEvent(primeEventArg);
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions()
    {
      IMathcadPrimeWorksheetReadonlyOptions obj = RealSubjectInstance.CreateWorksheetReadonlyOptions();
      try
      {
        return new WorksheetReadonlyOptions(obj);
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Options must be a proxy made by CreateWorksheetReadonlyOptions, because only its
    /// unwrapped real options are passed on; null opens without options.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeWorksheet3 OpenEx([In][MarshalAs(UnmanagedType.BStr)] string documentPathArg, [In][MarshalAs(UnmanagedType.Interface)] IMathcadPrimeWorksheetReadonlyOptions optionsArg)
    {
      // The cast is outside any try, so options that are not a proxy throw InvalidCastException to
      // the caller.
      IMathcadPrimeWorksheetReadonlyOptions realOptions = (optionsArg != null) ? ((IProxyComRealSubject<IMathcadPrimeWorksheetReadonlyOptions>)optionsArg).RealSubjectInstance : null;
      IMathcadPrimeWorksheet3 obj = RealSubjectInstance.OpenEx(documentPathArg, realOptions);
      try
      {
        return new Worksheet(obj);
      }
      catch
      {
      }
      return null;
    }

    public void UpdateInputs()
    {
      RealSubjectInstance.UpdateInputs();
    }
  }
}
