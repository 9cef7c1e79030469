/*
 * Wraps a matrix for COM clients, passing element reads and writes, the row and column counts and
 * the whole array straight to the wrapped object. Unlike the other proxies, it exposes the wrapped
 * matrix to managed code through IProxyComRealSubject, so code handed a Matrix back can reach the
 * real one. The finalizer releases the wrapped COM object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// Forwards every call to the real subject.
  /// </summary>
  [Guid(ComClassesGuides.Matrix), ProgId(ComClassesProgIds.Matrix), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeMatrix)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Matrix Object")]
  public class Matrix : IProxyComRealSubject<IMathcadPrimeMatrix>, IMathcadPrimeMatrix
  {
    private readonly IMathcadPrimeMatrix _realSubjectInstance;
    /// <summary>
    /// Public for managed code but hidden from COM, so COM clients see only IMathcadPrimeMatrix.
    /// </summary>
    [ComVisible(false)]
    public IMathcadPrimeMatrix RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }

    private Matrix()
    {
    }

    internal Matrix(IMathcadPrimeMatrix mathcadPrimeMatrix)
    {
      _realSubjectInstance = mathcadPrimeMatrix;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Matrix()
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

    /// <summary>
    /// Read-only here; writes go through SetMatrixElement, which returns an int status.
    /// </summary>
    public double this[int rowInd, int colInd]
    {
      get { return RealSubjectInstance[rowInd, colInd]; }
    }

    public double Rows
    {
      get { return RealSubjectInstance.Rows; }
    }

    public double Columns
    {
      get { return RealSubjectInstance.Columns; }
    }

    public int SetMatrixElement([In] int rowIndexArg, [In] int columnIndexArg, [In] double valueArg)
    {
      return RealSubjectInstance.SetMatrixElement(rowIndexArg, columnIndexArg, valueArg);
    }

    public int GetMatrixElement([In] int rowIndexArg, [In] int columnIndexArg, [Out] out double valueArg)
    {
      return RealSubjectInstance.GetMatrixElement(rowIndexArg, columnIndexArg, out valueArg);
    }

    /// <summary>
    /// Explicit because a member cannot share the name of its enclosing class, and this property is
    /// named Matrix.
    /// </summary>
    double[][] IMathcadPrimeMatrix.Matrix
    {
      get { return RealSubjectInstance.Matrix; }
    }
  }
}
