/*
 * Wraps a worksheet read-only options COM object, forwards SetOptionValue unchanged and releases
 * the COM reference in its finalizer. Unlike Worksheet, it implements IProxyComRealSubject, so
 * code that receives this proxy can take the wrapped object back out through RealSubjectInstance.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  [Guid(ComClassesGuides.WorksheetReadonlyOptions), ProgId(ComClassesProgIds.WorksheetReadonlyOptions), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeWorksheetReadonlyOptions)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus WorksheetReadonlyOptions Object")]
  public class WorksheetReadonlyOptions : IProxyComRealSubject<IMathcadPrimeWorksheetReadonlyOptions>, IMathcadPrimeWorksheetReadonlyOptions
  {
    // Reference to the real subject
    private readonly IMathcadPrimeWorksheetReadonlyOptions _realSubjectInstance;

    // Real subject instance getter
    [ComVisible(false)]
    public IMathcadPrimeWorksheetReadonlyOptions RealSubjectInstance
    {
      // The getter is public to satisfy IProxyComRealSubject, yet marked ComVisible(false), so
      // managed callers can reach it while COM clients cannot.
      get { return _realSubjectInstance; }
    }


    //*************************************************************************
    // Constructors.
    //*************************************************************************
    private WorksheetReadonlyOptions()
    {}

    /// <exclude />
    internal WorksheetReadonlyOptions(IMathcadPrimeWorksheetReadonlyOptions mathcadPrimeWorksheetReadonlyOptions)
    {
      // Refer the real subject
      _realSubjectInstance = mathcadPrimeWorksheetReadonlyOptions;
      // Only a null argument is rejected; no interface cast is done here.
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~WorksheetReadonlyOptions()
    {
      try
      {
        // As in Worksheet, the IsComObject check and the empty catch keep the finalizer from
        // throwing for managed implementations or a failed release.
        if ((RealSubjectInstance != null) && (Marshal.IsComObject(RealSubjectInstance)))
        {
          Marshal.FinalReleaseComObject(RealSubjectInstance);
        }
      }
      catch
      { }
    }

    //*************************************************************************
    // Methods
    //*************************************************************************
    public int SetOptionValue([In]WorksheetReadonlyOptionNames optionNameArg, [In]object optionValueArg)
    {
      // The option value travels as an object (an Automation VARIANT), and the int status is
      // returned as received.
      return RealSubjectInstance.SetOptionValue(optionNameArg, optionValueArg);
    }
  }
}
