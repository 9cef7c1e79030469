/*
 * Wraps the outcome of a batched value set for COM clients. It gives the number of results and
 * each int result by index or by alias, all read straight from the wrapped object. Instances come
 * from ValuesSetter.SetValues, and the finalizer releases the wrapped COM object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject.
  /// </summary>
  [Guid(ComClassesGuides.SetValueResults), ProgId(ComClassesProgIds.SetValueResults), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeSetValueResults)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus SetValueResults Object")]
  public class SetValueResults : IMathcadPrimeSetValueResults
  {
    private readonly IMathcadPrimeSetValueResults _realSubjectInstance;
    private IMathcadPrimeSetValueResults RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    private SetValueResults()
    {
    }

    /// <summary>
    /// Internal, so only this assembly's proxies, such as ValuesSetter, create it; a null subject
    /// throws.
    /// </summary>
    internal SetValueResults(IMathcadPrimeSetValueResults mathcadPrimeSetValueResults)
    {
      _realSubjectInstance = mathcadPrimeSetValueResults;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~SetValueResults()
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
    /// The int returned is the wrapped object's own code; no range check on indexArg is done here.
    /// </summary>
    public int GetResultByIndex([In] int indexArg)
    {
      return RealSubjectInstance.GetResultByIndex(indexArg);
    }

    public int GetResultByAlias([In][MarshalAs(UnmanagedType.BStr)] string aliasArg)
    {
      return RealSubjectInstance.GetResultByAlias(aliasArg);
    }
  }
}
