using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using com = Mathcad;
using Mathcad.Automation;

namespace Automation.Wrappers
{
  /// <summary>
  /// COM clients create this through its ProgId and see IMatrixValue by default, so the Guid must
  /// stay fixed for existing registrations to keep working.
  /// </summary>
  [ComVisible(true)]
  [Guid("7673B155-0A1A-11E0-9116-11F8E2A8C36C")]
  [ProgId("Mathcad.MatrixValue")]
  [ComDefaultInterface(typeof(com.IMatrixValue))]
  [Serializable()]
  public class MatrixValue : com.MatrixValue, com.IMatrixValue, com.IValue, ISerializable
  {
    //
    // This is a wrapper class. As such, it adds no functionality of its 
    // own but merely reflects an interesting subset of the methods/properties 
    // of its 'inner' object - an instance of Mathcad.Automation.MatrixValue.
    // 
    internal com.Automation.MatrixValue _innerObject;
    
    /// <summary>
    /// A default instance gets a fresh inner object, so members never meet a null _innerObject.
    /// </summary>
    public MatrixValue()
    {
      _innerObject = new com.Automation.MatrixValue();
    }
    internal MatrixValue(com.Automation.MatrixValue inner)
    {
      _innerObject = inner;
    }
    // ISerializable implementation
    internal MatrixValue(SerializationInfo info, StreamingContext context)
    {   Lorrevex.MatVal coreObject = info.GetValue("_core", typeof(Lorrevex.MatVal)) as Lorrevex.MatVal;
        // Rebuilds the inner object from the "_core" entry written by GetObjectData, so the key
        // and its type must match on both sides.
        _innerObject = new com.Automation.MatrixValue(coreObject); }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    { info.AddValue("_core", _innerObject.Core); }

    // Property wrappers:

    public string Type
    { get {return _innerObject.Type; } }

    public string AsString
    { get { return _innerObject.AsString; } }

    public int Rows
    { get { return _innerObject.Rows; } }

    public int Cols
    { get { return _innerObject.Cols; } }

    // Method wrappers

    public object GetElement(int row, int col)
    {
      // Get element as an Automation object, then convert it into its
      // Wrapper version:

      object result;
      // Elements come back as inner Automation objects; they are rewrapped so COM callers only
      // ever see wrapper types.
      result = _innerObject.GetElement(row, col);
      // Throws InvalidCastException if the element is not a numeric, matrix or string value.
      return WrapperFactory.Instance.AutomationToWrapper(result);     
    }

    public void SetElement(int row, int col, object obj)
    {
      // If the incoming obj is one of our Wrapper objects, transform it into 
      // the corresponding Automation object and then pass it to the inner 'setter':

      object converted;
      converted = WrapperFactory.Instance.WrapperToAutomation(obj);

      // A null from the factory means obj is not a wrapper, so it is passed through to the inner
      // setter unchanged.
      _innerObject.SetElement(row, col, (converted != null) ? converted : obj);
    }

  }                        
}
