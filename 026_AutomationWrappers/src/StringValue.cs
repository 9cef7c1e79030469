using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using com = Mathcad;
using Mathcad.Automation;

namespace Automation.Wrappers
{
  /// <summary>
  /// COM clients create this through its ProgId and see IStringValue by default, so the Guid must
  /// stay fixed for existing registrations to keep working.
  /// </summary>
  [ComVisible(true)]
  [Guid("7673FF73-0A1A-11E0-8F80-11F8E2A8C36C")]
  [ProgId("Mathcad.StringValue")]
  [ComDefaultInterface(typeof(com.IStringValue))]
  [Serializable()]
  public class StringValue : com.StringValue, com.IStringValue, com.IValue, ISerializable
  {
    //
    // This is a wrapper class. As such, it adds no functionality of its 
    // own but merely reflects an interesting subset of the methods/properties 
    // of its 'inner' object - an instance of Mathcad.Automation.StringValue.
    // 
    internal com.Automation.StringValue _innerObject;
    
    public StringValue()
    {
      _innerObject = new com.Automation.StringValue();
    }
    internal StringValue(com.Automation.StringValue inner)
    {
      _innerObject = inner;
    }
    // ISerializable implementation
    internal StringValue(SerializationInfo info, StreamingContext context)
    {   string coreObject = info.GetValue("_core", typeof(string)) as string;
        // The core is stored as a plain string under "_core"; rename the key only together with
        // GetObjectData.
        _innerObject = new com.Automation.StringValue(coreObject); }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    { info.AddValue("_core", _innerObject.Core); }

    // Property wrappers:

    public string Type
    { get {return _innerObject.Type; } }

    public string AsString
    { get { return _innerObject.AsString; } }

    /// <summary>
    /// Reads and writes pass straight through to the inner object.
    /// </summary>
    public string Value
    {
      get { return _innerObject.Value; }
      set { _innerObject.Value = value; }
    }
  }
}
