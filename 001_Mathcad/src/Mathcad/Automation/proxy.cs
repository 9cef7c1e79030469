/*
 * Wraps a Lorrevex core value in a serializable proxy that reports units and writes XML. MakeProxy
 * picks the subclass from the core's runtime type: NumVal gives a scalar proxy, MatVal and RngVal
 * give matrix proxies, StrVal or string give string proxies, a Function gives a function proxy,
 * and anything else gives a symbolic proxy. Units come from the run options' unit system,
 * simplified or normalized according to the flag fixed at construction. XML writing turns the core
 * back into an automation Value through ValueFactory and hands off to that Value's writers.
 */
using System;

namespace Mathcad.Automation
{
  /// <summary>
  /// One base unit name with its rational exponent, as copied out of a Units power.
  /// </summary>
  [Serializable]
  public struct UnitPower
  {
    public string Name;
    public Lorrevex.Rational Power;

    public UnitPower(string name, Lorrevex.Rational power)
    {
      Name = name;
      Power = power;
    }
  };

  [Serializable]
  public abstract class ValueProxy : IValueProxy
  {
#region Private Fields
    protected readonly bool m_Simplify;
    internal Lorrevex.RuntimeOptions m_options;
#endregion


#region Abstract Properties
     public abstract object Core { get; }
#endregion


#region Private Properties
    /// <summary>
    /// Falls back to the identity dimension when the core is not a DimVal or carries no dimension,
    /// so Unit always has coordinates to work from.
    /// </summary>
    protected Lorrevex.Dim Dim
    {
      get
      {
        Lorrevex.DimVal mcdVal = Core as Lorrevex.DimVal;
        if (mcdVal != null && mcdVal.m_dim != null)
          return mcdVal.m_dim;
        else
          return Lorrevex.Dim.identity;
      }
    }
    public bool Simplify
    {
      get { return m_Simplify; }
    }

    /// <summary>
    /// Recomputed on every read; whether units are simplified or normalized is set by m_Simplify,
    /// not by the caller.
    /// </summary>
    protected Lorrevex.Units Unit
    {
      get
      {
        Lorrevex.Units ut = m_Simplify
          ? m_options.m_unit_system.Simplify(Dim.Coordinates)
          : m_options.m_unit_system.Normalize(Dim.Coordinates);
        return ut;
      }
    }

    /// <summary>
    /// Copies every power, including those with a zero exponent; WriteUnitsXml is what skips the
    /// zeros.
    /// </summary>
    protected UnitPower[] GetUnits()
    {
      Lorrevex.Units probableUnit = Unit;
      int count = probableUnit.Powers.Length;
      UnitPower[] up = new UnitPower[count];
      for (int i = 0; i < count; i++)
      {
        Lorrevex.Units.Power pow = probableUnit.Powers[i];
        up[i] = new UnitPower(pow.Base.Name, pow.Exponent);
      }
      return up;
    }
#endregion


#region Constructor
    protected ValueProxy(bool bSimplify, Lorrevex.RuntimeOptions o)
    {
      m_Simplify = bSimplify;
      m_options = o;
    }
#endregion


#region Overrides
    public override string ToString()
    {
      return "{ValueProxy for " + Core + "}";
    }
#endregion

#region IValueProxy Members
    /// <summary>
    /// Each As accessor returns null here; a subclass overrides only the one for its kind
    /// (ScalarValueProxy returns itself from AsScalar), so callers find the kind by testing for
    /// null.
    /// </summary>
    public virtual IScalarValueProxy AsScalar { get { return null; } }
    public virtual IMatrixValueProxy AsMatrix { get { return null; } }
    public virtual IFunctionValueProxy AsFunction { get { return null; } }
    public virtual IStringValueProxy AsString { get { return null; } }
    public virtual ISymbolicValueProxy AsSymbolic { get { return null; } }
    public UnitPower[] Units { get { return GetUnits(); } }
#endregion

#region IXmlValueWriter Members
    
    /// <summary>
    /// Builds a new automation Value on every call; the as-cast gives null if the factory returns
    /// something that is not a Value.
    /// </summary>
    Value GetAutomationValue()
    {
      return ValueFactory.ToAutomation(Core, "", m_options) as Value;
    }
    
    public string Xml
    {
      get
      {
        Value av = GetAutomationValue();
        return av.XML(m_Simplify);
      }
    }

    public void WriteXml(System.IO.TextWriter writer, bool simplify, double scaleFactor)
    {
      Value av = GetAutomationValue();
      av.WriteXml(writer, simplify, scaleFactor);
    }

    public void WriteXml(System.IO.TextWriter writer, bool simplify)
    {
      Value av = GetAutomationValue();
      av.WriteXml(writer, simplify);
    }

    /// <summary>
    /// Overloads without a simplify argument use the proxy's own m_Simplify flag.
    /// </summary>
    public void WriteXml(System.IO.TextWriter writer)
    {
      Value av = GetAutomationValue();
      av.WriteXml(writer, m_Simplify);
    }

    public void WriteXml(System.Xml.XmlWriter xml, bool simplify, double scaleFactor)
    {
      Value av = GetAutomationValue();
      av.WriteXml(xml, simplify, scaleFactor);
    }

    public void WriteXml(System.Xml.XmlWriter xml, bool simplify)
    {
      Value av = GetAutomationValue();
      av.WriteXml(xml, simplify);
    }

    public void WriteXml(System.Xml.XmlWriter xml)
    {
      Value av = GetAutomationValue();
      av.WriteXml(xml, m_Simplify);
    }

    /// <summary>
    /// Writes the same unitMonomial shape as Value.WriteUnitsXml, but with literal "u:" names that
    /// ignore Value's prefix and namespace settings. Zero exponents are skipped, and the numerator
    /// or denominator is written only when it is not 1: m^2 gives just power-numerator="2", and
    /// s^(1/2) gives just power-denominator="2".
    /// </summary>
    public void WriteUnitsXml(System.Xml.XmlWriter xml)
    {
      UnitPower[] up = Units;
      if (up != null)
      {
        xml.WriteStartElement("u:unitMonomial");
        xml.WriteAttributeString("system", m_options.m_unit_system.Name);

        foreach (UnitPower pow in up)
        {
          if (pow.Power != 0)
          {
            xml.WriteStartElement("u:unitReference");
            xml.WriteAttributeString("unit", pow.Name);
            if (pow.Power.Numerator != 1)
              xml.WriteAttributeString("power-numerator", pow.Power.Numerator.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            if (pow.Power.Denominator != 1)
              xml.WriteAttributeString("power-denominator", pow.Power.Denominator.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            xml.WriteEndElement(); // unitReference
          }
        }
        xml.WriteEndElement(); // unitMonomial
      }
    }

#endregion

    // The factory
    internal static IValueProxy MakeProxy(object o, bool bSimplify, Lorrevex.RuntimeOptions options)
    {
      // A null core yields a null proxy instead of an exception.
      if (o == null)
        return null;

      Lorrevex.NumVal nv = o as Lorrevex.NumVal;
      if (nv != null)
        return new ScalarValueProxy(nv, bSimplify, options);

      Lorrevex.MatVal mv = o as Lorrevex.MatVal;
      if (mv != null)
      {
        // Sets the Immutable flag on the passed matrix object itself before wrapping it.
        mv.Immutable = true;
        return new MatrixValueProxy(mv, bSimplify, options);
      }

      Lorrevex.RngVal rg = o as Lorrevex.RngVal;
      if (rg != null)
      {
        // A range is expanded into a vector through ValueFactory, so clients see it as a matrix.
        mv = ValueFactory.RangeToVector(rg);
        return new MatrixValueProxy(mv, bSimplify, options);
      }

      Lorrevex.StrVal str = o as Lorrevex.StrVal;
      if (str != null)
        return new StringValueProxy(str, bSimplify, options);

      // Plain .NET strings are accepted alongside StrVal.
      string s = o as string;
      if (s != null)
        return new StringValueProxy(s, bSimplify, options);

      Mpl.Run.Function fn = o as Mpl.Run.Function;
      if (fn != null)
        return new FunctionValueProxy(fn, bSimplify, options);


      // Any type not matched above becomes a symbolic proxy.
      return new SymbolicValueProxy(o, bSimplify, options);
    }

  };
  
  /// <summary>
  /// Proxy object for a scalar numeric value
  /// </summary>
  [Serializable]
  public class ScalarValueProxy : ValueProxy,
                                  IScalarValueProxy
  {
    #region Private Fields
    protected Lorrevex.NumVal m_value;
    #endregion
    
    #region Constructor
    public ScalarValueProxy(Lorrevex.NumVal v, bool bSimplify, Lorrevex.RuntimeOptions o)
      : base(bSimplify, o)
    {
      m_value = v;
    }
    #endregion

    #region IValueProxy
    public override object Core { get { return m_value; } }
    public override IScalarValueProxy AsScalar { get { return this; } }
    #endregion

    #region IScalarValueProxy
    public double RealPart
    {
      get
      {
        // The stored real part is divided by the unit magnitude, giving the number in the chosen
        // units; a stored 1000 with a unit magnitude of 1000 reads as 1.
        double mg  = Unit.Magnitude;
        return m_value.Real / mg; 
      }
    }
    public double ImagPart
    {
      get
      {
        double mg =  Unit.Magnitude;
        return m_value.Imag / mg;
      }
    }
    #endregion
  }
}
