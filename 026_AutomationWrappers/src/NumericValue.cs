using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using com = Mathcad;
using Mathcad.Automation;

namespace Automation.Wrappers
{
  /// <summary>
  /// COM clients create this through its ProgId and see INumericValue by default, so the Guid must
  /// stay fixed for existing registrations to keep working.
  /// </summary>
  [ComVisible(true)]
  [Guid("7673D863-0A1A-11E0-A87E-11F8E2A8C36C")]
  [ProgId("Mathcad.NumericValue")]
  [ComDefaultInterface(typeof(com.INumericValue))]
  [Serializable()]
  public class NumericValue : com.NumericValue, com.INumericValue, com.IValue, ISerializable
  {
    //
    // This is a wrapper class. As such, it adds no functionality of its 
    // own but merely reflects an interesting subset of the methods/properties 
    // of its 'inner' object - an instance of Mathcad.Automation.NumericValue.
    // 
    internal com.Automation.NumericValue _innerObject;
    
    public NumericValue()
    {
      _innerObject = new com.Automation.NumericValue();
    }
    /// <summary>
    /// Used by the factory, so the wrapper shares the given inner object rather than copying it.
    /// </summary>
    internal NumericValue(com.Automation.NumericValue inner)
    {
      _innerObject = inner;
    }
    // ISerializable implementation
    internal NumericValue(SerializationInfo info, StreamingContext context)
    {   Lorrevex.NumVal coreObject = info.GetValue("_core", typeof(Lorrevex.NumVal)) as Lorrevex.NumVal;
        // The inner object is rebuilt from the "_core" entry, which must have been written as a
        // Mcd.NumVal by GetObjectData.
        _innerObject = new com.Automation.NumericValue(coreObject); }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    { info.AddValue("_core", _innerObject.Core); }

    // Property wrappers:

    public string Type
    { get {return _innerObject.Type; } }

    public string AsString
    { get { return _innerObject.AsString; } }

    /// <summary>
    /// Every getter and setter forwards straight to the inner object, so writes here change the
    /// shared inner value that a matrix element may also refer to.
    /// </summary>
    public double Real
    { 
      get { return _innerObject.Real; }
      set { _innerObject.Real = value; }
    }

    public double Imag
    { 
      get { return _innerObject.Imag; }
      set { _innerObject.Imag = value; }
    }

    public int Integer
    { 
      get { return _innerObject.Integer; }
      set { _innerObject.Integer = value; }
    }
  }
}
