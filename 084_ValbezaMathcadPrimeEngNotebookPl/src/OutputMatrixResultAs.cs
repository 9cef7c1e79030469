/*
 * Wraps a matrix output result read in caller-chosen units, for COM clients. ErrorCode comes
 * straight from the wrapped object, MatrixResult is wrapped in a new Matrix proxy, and there is no
 * Units member. The finalizer releases the wrapped COM object.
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
  [Guid(ComClassesGuides.OutputMatrixResultAs), ProgId(ComClassesProgIds.OutputMatrixResultAs), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeOutputMatrixResultAs)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus OutputMatrixResultAs Object")]
  public class OutputMatrixResultAs : IMathcadPrimeOutputMatrixResultAs
  {
    private readonly IMathcadPrimeOutputMatrixResultAs _realSubjectInstance;
    private IMathcadPrimeOutputMatrixResultAs RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    private OutputMatrixResultAs()
    {
    }

    /// <summary>
    /// Internal constructor; a null subject throws, so later reads never meet a null reference.
    /// </summary>
    internal OutputMatrixResultAs(IMathcadPrimeOutputMatrixResultAs mathcadPrimeOutputMatrixResultAs)
    {
      _realSubjectInstance = mathcadPrimeOutputMatrixResultAs;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~OutputMatrixResultAs()
    {
      // Swallowed because an exception from a finalizer would end the process.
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

    public int ErrorCode
    {
      get { return RealSubjectInstance.ErrorCode; }
    }

    public IMathcadPrimeMatrix MatrixResult
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        IMathcadPrimeMatrix obj = RealSubjectInstance.MatrixResult;
        try
        {
          return new Matrix(obj);
        }
        catch
        {
        }
        // Reached when the wrapped matrix is null: the Matrix constructor throws and the catch
        // leaves null as the result.
        return null;
      }
    }
  }
}
