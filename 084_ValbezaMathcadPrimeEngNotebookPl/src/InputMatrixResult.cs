/*
 * Wraps a matrix input result for COM clients, who see it only through
 * IMathcadPrimeInputMatrixResult. ErrorCode and Units are read straight from the wrapped object,
 * while MatrixResult puts the matrix into a new Matrix proxy on each read. The finalizer releases
 * the wrapped COM object.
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
  [Guid(ComClassesGuides.InputMatrixResult), ProgId(ComClassesProgIds.InputMatrixResult), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeInputMatrixResult)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus InputMatrixResult Object")]
  public class InputMatrixResult : IMathcadPrimeInputMatrixResult
  {
    private readonly IMathcadPrimeInputMatrixResult _realSubjectInstance;
    private IMathcadPrimeInputMatrixResult RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    /// <summary>
    /// Without a public parameterless constructor, COM clients cannot create this class themselves,
    /// so every instance wraps a real subject.
    /// </summary>
    private InputMatrixResult()
    {
    }

    internal InputMatrixResult(IMathcadPrimeInputMatrixResult mathcadPrimeInputMatrixResult)
    {
      _realSubjectInstance = mathcadPrimeInputMatrixResult;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~InputMatrixResult()
    {
      // An exception escaping a finalizer would end the process, so any failure during release is
      // swallowed.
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
        // When the wrapped result holds no matrix, the Matrix constructor throws on null, the
        // catch swallows it and the caller gets null.
        return null;
      }
    }

    public string Units
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get { return RealSubjectInstance.Units; }
    }
  }
}
