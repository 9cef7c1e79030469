/*
 * Wraps a real input value result for COM clients, exposing only IMathcadPrimeInputResult.
 * ErrorCode, RealResult and Units are each read from the wrapped object on every access, with
 * nothing cached. When the proxy is finalized, the wrapped object is fully released if it is a COM
 * object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject.
  /// </summary>
  [Guid(ComClassesGuides.InputResult), ProgId(ComClassesProgIds.InputResult), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeInputResult)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus InputResult Object")]
  public class InputResult : IMathcadPrimeInputResult
  {
    private readonly IMathcadPrimeInputResult _realSubjectInstance;
    private IMathcadPrimeInputResult RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    private InputResult()
    {
    }

    /// <summary>
    /// Internal, so only this assembly wraps results; a null subject throws at once instead of
    /// failing on the first property read.
    /// </summary>
    internal InputResult(IMathcadPrimeInputResult mathcadPrimeInputResult)
    {
      _realSubjectInstance = mathcadPrimeInputResult;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~InputResult()
    {
      // Errors are swallowed because an exception from a finalizer would terminate the process.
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

    public double RealResult
    {
      get { return RealSubjectInstance.RealResult; }
    }

    public string Units
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get { return RealSubjectInstance.Units; }
    }
  }
}
