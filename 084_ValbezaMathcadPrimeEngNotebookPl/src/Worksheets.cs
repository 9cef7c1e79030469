/*
 * Wraps a worksheet collection COM object. Count is forwarded, and Item fetches one worksheet and
 * wraps it in a Worksheet proxy, so clients never hold the inner worksheet directly. The finalizer
 * releases the collection's COM reference the same way the other proxies do.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
  /// <summary>
  /// IMathcadPrimeWorksheets is the only interface implemented, so it is also the default interface
  /// COM clients see.
  /// </summary>
  [Guid(ComClassesGuides.Worksheets), ProgId(ComClassesProgIds.Worksheets), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IMathcadPrimeWorksheets)), ComVisible(true)]
  [Description("Mathcad Prime Engineering Notebook Plus Worksheets Object")]
  public class Worksheets : IMathcadPrimeWorksheets
  {
    // Reference to the real subject
    private readonly IMathcadPrimeWorksheets _realSubjectInstance;

    // Real subject instance getter
    private IMathcadPrimeWorksheets RealSubjectInstance
    {
      get { return _realSubjectInstance; }
    }


    //*************************************************************************
    // Constructors.
    //*************************************************************************
    private Worksheets()
    {}

    /// <exclude />
    internal Worksheets(IMathcadPrimeWorksheets mathcadPrimeWorksheets)
    {
      // Refer the real subject
      _realSubjectInstance = mathcadPrimeWorksheets;
      if (_realSubjectInstance == null)
      {
        throw new Exception("The real subject cannot be null.");
      }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    ~Worksheets()
    {
      try
      {
        if ((RealSubjectInstance != null) && (Marshal.IsComObject(RealSubjectInstance)))
        {
          Marshal.FinalReleaseComObject(RealSubjectInstance);
        }
      }
      catch
      { }
    }

    //**********************************************************************
    // Properties
    //**********************************************************************
    public int Count
    {
      get
      {
        return RealSubjectInstance.Count;
      }
    }

    //*************************************************************************
    // Methods
    //*************************************************************************
    [return: MarshalAs(UnmanagedType.Interface)]
    public IMathcadPrimeWorksheet2 Item([In]int indexArg)
    {
      // indexArg goes through unchecked, so its base and range are set by the wrapped collection,
      // and that collection's exceptions reach the caller.
      IMathcadPrimeWorksheet2 mathcadPrimeWorksheet2 = RealSubjectInstance.Item(indexArg);
      try
      {
        // The IMathcadPrimeWorksheet2 constructor throws when the item is null or does not also
        // implement IMathcadPrimeWorksheet3. That case falls to the catch and returns null.
        return new Worksheet(mathcadPrimeWorksheet2);
      }
      catch
      { }

      return null;
    }
  }
}
