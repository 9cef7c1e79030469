/*
 * Wraps the list of input aliases of a worksheet for COM clients. Count and GetAliasByIndex pass
 * straight to the wrapped object, which alone decides what an index outside its range does. The
 * wrapped COM object is released on finalization.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject.
  /// </summary>
  [Guid(ComClassesGuides.Inputs), ProgId(ComClassesProgIds.Inputs), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeInputs)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Inputs Object")]
  public class Inputs : IMathcadPrimeInputs
  {
    private readonly IMathcadPrimeInputs _realSubjectInstance;
    private IMathcadPrimeInputs RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    private Inputs()
    {
    }

    /// <summary>
    /// Public, unlike the result proxies, so code outside this assembly can wrap an inputs list
    /// too; a null subject throws.
    /// </summary>
    public Inputs(IMathcadPrimeInputs mathcadPrimeInputs)
    {
      _realSubjectInstance = mathcadPrimeInputs;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Inputs()
    {
      try
      {
        // FinalReleaseComObject drops every reference held by the runtime wrapper, not just one.
        if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
        {
          Marshal.FinalReleaseComObject(RealSubjectInstance);
        }
      }
      catch
      {
      }
    }

    public int Count
    {
      get { return RealSubjectInstance.Count; }
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    public string GetAliasByIndex([In] int indexArg)
    {
      return RealSubjectInstance.GetAliasByIndex(indexArg);
    }
  }
}
