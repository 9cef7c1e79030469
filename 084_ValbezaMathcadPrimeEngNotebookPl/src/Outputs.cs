/*
 * Wraps the list of output aliases of a worksheet for COM clients. Count and GetAliasByIndex go
 * straight to the wrapped object, which alone decides what an out-of-range index does. The
 * finalizer releases the wrapped COM object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject.
  /// </summary>
  [Guid(ComClassesGuides.Outputs), ProgId(ComClassesProgIds.Outputs), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeOutputs)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Outputs Object")]
  public class Outputs : IMathcadPrimeOutputs
  {
    private readonly IMathcadPrimeOutputs _realSubjectInstance;
    private IMathcadPrimeOutputs RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    /// <summary>
    /// Hidden so that no instance exists without a real subject.
    /// </summary>
    private Outputs()
    {
    }

    /// <summary>
    /// Public, so code outside this assembly can wrap an outputs list; a null subject throws at
    /// once.
    /// </summary>
    public Outputs(IMathcadPrimeOutputs mathcadPrimeOutputs)
    {
      _realSubjectInstance = mathcadPrimeOutputs;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Outputs()
    {
      try
      {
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

    /// <summary>
    /// The alias comes back to COM as a BSTR.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    public string GetAliasByIndex([In] int indexArg)
    {
      return RealSubjectInstance.GetAliasByIndex(indexArg);
    }
  }
}
