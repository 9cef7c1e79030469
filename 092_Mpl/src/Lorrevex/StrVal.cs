/*
 * Wraps a .NET string as a DimVal whose dimension is Dim.string_dim, and IsString, asString,
 * m_string and ToString all return the same public Field1.
 */
namespace Lorrevex
{
  using System;

  [Serializable] public class StrVal : DimVal {

    public StrVal(String str) { Field1 = str; m_dim = Dim.string_dim; }
    public static explicit operator StrVal(String str) { return new StrVal(str); }
    public override string IsString {
      get { return Field1; }
    }

    public override string asString(string m, uint a)
    { return Field1; }

    public String m_string { get { return Field1; } }

    public String Field1;
    public override String ToString() { return Field1; }

    /// <summary>
    /// Equality and hashing follow the string content, so a null Field1 makes GetHashCode throw.
    /// </summary>
    public override
    bool Equals(object obj)
    {
      StrVal other = obj as StrVal;
      // Compares the text by value, so two separate StrVal objects holding the same string are
      // equal, while any object that is not a StrVal, including null, gives false.
      return (other != null) ? (Field1 == other.Field1) : false;
    }

    public override
    int GetHashCode() { return Field1.GetHashCode();}
  }
}
