/*
 * Wraps a worksheet COM object and re-exposes it to COM clients through its own class, which
 * implements three versions of the worksheet interface. Every constructor stores the object as
 * IMathcadPrimeWorksheet3 and throws if that is impossible, so each member can forward to
 * RealSubjectInstance without further checks. Plain values pass straight through. Members that
 * return child interfaces wrap the result in the matching proxy class and turn a failed wrapper
 * construction into null. SetMatrixValue does the reverse, unwrapping a proxy matrix before
 * forwarding, and the finalizer drops the COM reference when the proxy is collected.
 */
using System;
using Valbeza.MathcadPrime.Automation;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// ClassInterfaceType.None exposes only the implemented interfaces, not an automatic class
  /// interface. ComDefaultInterface makes IMathcadPrimeWorksheet3, the widest of the three, the
  /// interface that late-bound clients reach by default.
  /// </summary>
  [Guid(ComClassesGuides.Worksheet), ProgId(ComClassesProgIds.Worksheet), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeWorksheet3)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Worksheet Object")]
  public class Worksheet : IMathcadPrimeWorksheet, IMathcadPrimeWorksheet2, IMathcadPrimeWorksheet3
  {
    // Reference to the real subject
    private readonly IMathcadPrimeWorksheet3 _realSubjectInstance;

    // Real subject instance getter
    private IMathcadPrimeWorksheet3 RealSubjectInstance
    {
      // This getter is private, unlike the public one on WorksheetReadonlyOptions, so nothing
      // outside this class can reach the wrapped object through it.
      get { return _realSubjectInstance; }
    }


    //*************************************************************************
    // Constructors.
    //*************************************************************************
    private Worksheet()
    {}

    /// <exclude />
    internal Worksheet(IMathcadPrimeWorksheet mathcadPrimeWorksheet)
    {
      // Refer the real subject
      _realSubjectInstance = mathcadPrimeWorksheet as IMathcadPrimeWorksheet3;
      // The as cast yields null both for a null argument and for an object that implements only
      // the older interface. Either case fails here at construction instead of on the first
      // forwarded call.
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    /// <exclude />
    internal Worksheet(IMathcadPrimeWorksheet2 mathcadPrimeWorksheet2)
    {
      // Refer the real subject
      _realSubjectInstance = mathcadPrimeWorksheet2 as IMathcadPrimeWorksheet3;
      // The same rule applies here: an object arriving as IMathcadPrimeWorksheet2 is accepted only
      // if it also implements IMathcadPrimeWorksheet3.
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    /// <exclude />
    internal Worksheet(IMathcadPrimeWorksheet3 mathcadPrimeWorksheet3)
    {
      // Refer the real subject
      _realSubjectInstance = mathcadPrimeWorksheet3;
      // No cast is needed here, so only a null argument is rejected.
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    /// <summary>
    /// These attributes hide the finalizer from designers and code completion; it is never called
    /// directly.
    /// </summary>
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Worksheet()
    {
      try
      {
        // Marshal.FinalReleaseComObject throws for an object that is not a COM object, so this
        // check skips a managed implementation of the interface. The empty catch keeps any
        // exception from leaving the finalizer, where an unhandled one would end the process.
        if ((RealSubjectInstance != null) && (Marshal.IsComObject(RealSubjectInstance)))
        {
          // Drops the runtime callable wrapper's reference count to zero at once. After this proxy
          // is finalized, any other managed reference sharing the same wrapper can no longer call
          // into it.
          Marshal.FinalReleaseComObject(RealSubjectInstance);
        }
      }
      catch
      { }
    }

    //**********************************************************************
    // Properties
    //**********************************************************************
    public string Name
    {
      // Strings cross the COM boundary as BSTR, the Automation string type. That is why each
      // string getter, setter and parameter in this class carries this attribute.
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.Name;
      }
    }

    public string FullName
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.FullName;
      }
    }

    public bool IsReadOnly
    {
      // VariantBool marshals the result as an Automation VARIANT_BOOL, where true is -1 and false
      // is 0, instead of the default four-byte Win32 BOOL, where true is 1.
      [return: MarshalAs(UnmanagedType.VariantBool)]
      get
      {
        return RealSubjectInstance.IsReadOnly;
      }
    }

    public bool Modified
    {
      [return: MarshalAs(UnmanagedType.VariantBool)]
      get
      {
        return RealSubjectInstance.Modified;
      }
      [param: MarshalAs(UnmanagedType.VariantBool)]
      set
      {
        RealSubjectInstance.Modified = value;
      }
    }

    //*************************************************************************
    // Methods
    //*************************************************************************
    public void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string titleArg)
    {
      RealSubjectInstance.SetTitle(titleArg);
    }

    public void Save()
    {
      RealSubjectInstance.Save();
    }

    public void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string fileName)
    {
      RealSubjectInstance.SaveAs(fileName);
    }

    public void Synchronize()
    {
      RealSubjectInstance.Synchronize();
    }

    /// <summary>
    /// PauseCalculation and ResumeCalculation are separate forwards and this proxy keeps no pause
    /// state, so pairing the two calls is left to the caller.
    /// </summary>
    public void PauseCalculation()
    {
      RealSubjectInstance.PauseCalculation();
    }

    public void ResumeCalculation()
    {
      RealSubjectInstance.ResumeCalculation();
    }

    /// <summary>
    /// The int status from the wrapped worksheet is returned unchanged; its meaning is defined
    /// there, not in this class.
    /// </summary>
    public int SetRealValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In]double valueArg, [In, MarshalAs(UnmanagedType.BStr)]string unitsArg)
    {
      return RealSubjectInstance.SetRealValue(aliasArg, valueArg, unitsArg);
    }

    public IMathcadPrimeInputs Inputs
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        // The call on the wrapped object stays outside the try, so its exceptions reach the
        // caller. Only a failure of the Inputs wrapper constructor is swallowed and reported as
        // null. The getters and methods below that return interfaces follow the same pattern.
        IMathcadPrimeInputs mathcadPrimeInputs = RealSubjectInstance.Inputs;
        try
        {
          return new Inputs(mathcadPrimeInputs);
        }
        catch
        { }

        // Reached only when the wrapper constructor throws.
        return null;
      }
    }

    public IMathcadPrimeOutputs Outputs
    {
      [return: MarshalAs(UnmanagedType.Interface)]
      get
      {
        IMathcadPrimeOutputs mathcadPrimeOutputs = RealSubjectInstance.Outputs;
        try
        {
          return new Outputs(mathcadPrimeOutputs);
        }
        catch
        { }

        return null;
      }
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeInputResult InputGetRealValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      IMathcadPrimeInputResult mathcadPrimeInputResult = RealSubjectInstance.InputGetRealValue(aliasArg);
      try
      {
        return new InputResult(mathcadPrimeInputResult);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeOutputResult OutputGetRealValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      IMathcadPrimeOutputResult mathcadPrimeOutputResult = RealSubjectInstance.OutputGetRealValue(aliasArg);
      try
      {
        return new OutputResult(mathcadPrimeOutputResult);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeOutputResultAs OutputGetRealValueAs([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In, MarshalAs(UnmanagedType.BStr)]string unitsArg)
    {
      IMathcadPrimeOutputResultAs mathcadPrimeOutputResultAs = RealSubjectInstance.OutputGetRealValueAs(aliasArg, unitsArg);
      try
      {
        return new OutputResultAs(mathcadPrimeOutputResultAs);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeMatrix CreateMatrix([In] int rowsArg, [In] int columnsArg)
    {
      // The row and column counts go through unchecked, so any range rule belongs to the wrapped
      // worksheet.
      IMathcadPrimeMatrix mathcadPrimeMatrix = RealSubjectInstance.CreateMatrix(rowsArg, columnsArg);
      try
      {
        return new Matrix(mathcadPrimeMatrix);
      }
      catch
      { }

      return null;
    }

    public int SetMatrixValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In, MarshalAs(UnmanagedType.Interface)]IMathcadPrimeMatrix valueArg, [In, MarshalAs(UnmanagedType.BStr)]string unitsArg)
    {
      // valueArg must implement IProxyComRealSubject<IMathcadPrimeMatrix> so the wrapped matrix
      // can be taken out of it. Any other object gives an InvalidCastException, and a null one
      // gives a NullReferenceException, before the wrapped worksheet is called.
      return RealSubjectInstance.SetMatrixValue(aliasArg, ((IProxyComRealSubject<IMathcadPrimeMatrix>)valueArg).RealSubjectInstance, unitsArg);
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeInputMatrixResult InputGetMatrixValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      IMathcadPrimeInputMatrixResult mathcadPrimeInputMatrixResult = RealSubjectInstance.InputGetMatrixValue(aliasArg);
      try
      {
        return new InputMatrixResult(mathcadPrimeInputMatrixResult);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      IMathcadPrimeOutputMatrixResult mathcadPrimeOutputMatrixResult = RealSubjectInstance.OutputGetMatrixValue(aliasArg);
      try
      {
        return new OutputMatrixResult(mathcadPrimeOutputMatrixResult);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In, MarshalAs(UnmanagedType.BStr)]string unitsArg)
    {
      IMathcadPrimeOutputMatrixResultAs mathcadPrimeOutputMatrixResultAs = RealSubjectInstance.OutputGetMatrixValueAs(aliasArg, unitsArg);
      try
      {
        return new OutputMatrixResultAs(mathcadPrimeOutputMatrixResultAs);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.VariantBool)]
    public bool IsOpen()
    {
      return RealSubjectInstance.IsOpen();
    }

    public void Activate()
    {
      RealSubjectInstance.Activate();
    }

    public void Close([In]SaveOption saveOptionArg)
    {
      RealSubjectInstance.Close(saveOptionArg);
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    public string GetTitle()
    {
      return RealSubjectInstance.GetTitle();
    }

    public string WorksheetTabIcon
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.WorksheetTabIcon;
      }

      [param: MarshalAs(UnmanagedType.BStr)]
      set
      {
        RealSubjectInstance.WorksheetTabIcon = value;
      }
    }

    public string WorksheetTabName
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.WorksheetTabName;
      }

      [param: MarshalAs(UnmanagedType.BStr)]
      set
      {
        RealSubjectInstance.WorksheetTabName = value;
      }
    }

    public string WorksheetClosingPrompt
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.WorksheetClosingPrompt;
      }

      [param: MarshalAs(UnmanagedType.BStr)]
      set
      {
        RealSubjectInstance.WorksheetClosingPrompt = value;
      }
    }

    public string WorksheetDisplayedFilePath
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.WorksheetDisplayedFilePath;
      }

      [param: MarshalAs(UnmanagedType.BStr)]
      set
      {
        RealSubjectInstance.WorksheetDisplayedFilePath = value;
      }
    }

    public string WorksheetWorkingDirectory
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      get
      {
        return RealSubjectInstance.WorksheetWorkingDirectory;
      }

      [param: MarshalAs(UnmanagedType.BStr)]
      set
      {
        RealSubjectInstance.WorksheetWorkingDirectory = value;
      }
    }

    /// <summary>
    /// The option value comes back as a plain object (an Automation VARIANT) and is not wrapped in
    /// a proxy, unlike the interface results above.
    /// </summary>
    public object GetWorksheetReadOnlyOptionValue([In]WorksheetReadonlyOptionNames optionNameArg)
    {
      return RealSubjectInstance.GetWorksheetReadOnlyOptionValue(optionNameArg);
    }

    public IMathcadPrimeValuesSetter CreateValuesSetter()
    {
      // The setter object comes from the wrapped worksheet and is wrapped in ValuesSetter, so
      // clients work only with the proxy.
      IMathcadPrimeValuesSetter mathcadPrimeValuesSetter = RealSubjectInstance.CreateValuesSetter();
      try
      {
        return new ValuesSetter(mathcadPrimeValuesSetter);
      }
      catch
      { }

      return null;
    }

    public int SetStringValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In, MarshalAs(UnmanagedType.BStr)]string valueArg)
    {
      return RealSubjectInstance.SetStringValue(aliasArg, valueArg);
    }

    /// <summary>
    /// String values need no proxy and are returned as received.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    public string InputGetStringValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      return RealSubjectInstance.InputGetStringValue(aliasArg);
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    public string OutputGetStringValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      return RealSubjectInstance.OutputGetStringValue(aliasArg);
    }

    public int SetSExprValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg, [In, MarshalAs(UnmanagedType.BStr)]string sexpressionArg)
    {
      return RealSubjectInstance.SetSExprValue(aliasArg, sexpressionArg);
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    public string InputGetSExprValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      return RealSubjectInstance.InputGetSExprValue(aliasArg);
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeGetValueResult InputGetValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      // InputGetValue and OutputGetValue both return IMathcadPrimeGetValueResult, so both wrap
      // their results in the same GetValueResult proxy class.
      IMathcadPrimeGetValueResult mathcadPrimeGetValueResult = RealSubjectInstance.InputGetValue(aliasArg);
      try
      {
        return new GetValueResult(mathcadPrimeGetValueResult);
      }
      catch
      { }

      return null;
    }

    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeGetValueResult OutputGetValue([In, MarshalAs(UnmanagedType.BStr)]string aliasArg)
    {
      IMathcadPrimeGetValueResult mathcadPrimeGetValueResult = RealSubjectInstance.OutputGetValue(aliasArg);
      try
      {
        return new GetValueResult(mathcadPrimeGetValueResult);
      }
      catch
      { }

      return null;
    }

    /// <summary>
    /// An int maps directly to a COM long, so this property needs no MarshalAs attributes. The
    /// value is forwarded without range checks.
    /// </summary>
    public int DefaultCalculationTimeout
    {
      get
      {
        return RealSubjectInstance.DefaultCalculationTimeout;
      }

      set
      {
        RealSubjectInstance.DefaultCalculationTimeout = value;
      }
    }

    /// <summary>
    /// The SaveOption argument is passed through as received, as in Close.
    /// </summary>
    public void SaveAndPush([In]SaveOption saveOptionArg)
    {
      RealSubjectInstance.SaveAndPush(saveOptionArg);
    }
  }
}
