using System;
using System.Runtime.InteropServices;
using Mathcad.Automation;

// provides an instance of an object implementing ValueFactory
// which will be used within MatrixValue, NumericValue and StringValue
// to convert between Wrapper classes and Automation classes.

namespace Automation.Wrappers
{
  [ComVisible(false)]
  public class WrapperFactory : ValueFactory
  {
  
    public static WrapperFactory Instance
    {
      // Each access builds a new factory; it holds no state, so separate instances behave the
      // same.
      get { return new WrapperFactory(); }
    }

    // From Automation class to Wrapper class:

    public override object AutomationToWrapper(object inner)
    {
      // Each check only recognises the exact inner type; adding a new value kind needs a branch
      // here and in WrapperToAutomation.
      Mathcad.Automation.NumericValue numericInner = inner as Mathcad.Automation.NumericValue;
      if(numericInner != null)
        return new Wrappers.NumericValue(numericInner);

      Mathcad.Automation.MatrixValue matrixInner = inner as Mathcad.Automation.MatrixValue;
      if(matrixInner != null)
        return new Wrappers.MatrixValue(matrixInner);

      Mathcad.Automation.StringValue stringInner = inner as Mathcad.Automation.StringValue;
      if(stringInner != null)
        return new Wrappers.StringValue(stringInner);

      // Any type other than the three value kinds, including null, is rejected here.
      throw new InvalidCastException();
    }

    // From Wrapper class to Automation class:

    public override object WrapperToAutomation(object outer)
    {
      Wrappers.NumericValue numericOuter = outer as Wrappers.NumericValue;
      if(numericOuter != null)
        return numericOuter._innerObject;

      Wrappers.MatrixValue matrixOuter = outer as Wrappers.MatrixValue;
      if(matrixOuter != null)
        return matrixOuter._innerObject;

      Wrappers.StringValue stringOuter = outer as Wrappers.StringValue;
      if(stringOuter != null)
        return stringOuter._innerObject;

      // A null return means the argument is not a wrapper, and callers then use the original
      // object unchanged.
      return null;
    }

  }
}
