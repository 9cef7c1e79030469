using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting;
using System.Xml;
using System.IO;
using System.Globalization;

namespace Mathcad.Automation {
  // The managed object hierarchy of non-scripting Mathcad values.
  //
  // A superclass of Value allows it to be constructed from any
  // Mathcad value (DimVal).
  public abstract class Value : MarshalByRefObject, IAutomationValue, IValue, MathcadAutomationPrivate.IValuePrivate {

    // Initial exchange state holder members
    protected object core = null;
    /// <summary>
    /// Options captured at construction. They supply the unit system used by GetUnits and
    /// WriteUnitsXml.
    /// </summary>
    internal Lorrevex.RuntimeOptions m_options;

    /// <summary>
    /// scaleFactor divides every number written, so the caller picks which unit the digits are
    /// expressed in.
    /// </summary>
    internal abstract void WriteValueXml(XmlWriter xml, UnitAction action, double scaleFactor);
    internal abstract void WriteValueRL(TextWriter rl, UnitAction action);

    public abstract string AsString { get; }
    public abstract string Type { get; }

#region Change these options only for testing or special applications

    // The MathML elements in Mathcad XML take XML namespaces prefixes that are bound
    // to a namespace URI.  There may be different namespace URI versions
    // for Classic Mathcad and Mathcad Prime.
    
    // Namespace prefix for math namespace is ml.
    internal static string s_MathPrefix = "ml";
    
    // Namespace prefix for units namespace is u.
    internal static string s_UnitPrefix = "u";

    // Namespace prefix for xml namespace is xml.
    internal static string s_XmlPrefix = "xml";

    // Math namespace version for Classic Mathcad is "http://schemas.selnozo.com/math40".
    internal static int s_MathNamespaceUriVersionForClassic = 40;

    // The current math namespace URI version is set to Classic by default.
    internal static int s_MathNamespaceUriVersion = s_MathNamespaceUriVersionForClassic;
    
    // Math namespace URI prefix.
    internal static string s_MathNamespaceUriPrefix = "http://schemas.selnozo.com/math";

    // Math namespace URI for Classic Mathcad is "http://schemas.selnozo.com/math40".
    internal static string s_MathNamespaceUriForClassic = "http://schemas.selnozo.com/math40";
    
    // The current math namespace URI is set to Classic by default.
    internal static string s_MathNamespaceUri = s_MathNamespaceUriForClassic;
    
    // Unit namespace URI is "http://schemas.selnozo.com/units10".
    internal static string s_UnitNamespaceUri = "http://schemas.selnozo.com/units10";

    // Xml namespace URI is "http://www.w3.org/XML/1998/namespace".
    internal static string s_XmlNamespaceUri = "http://www.w3.org/XML/1998/namespace";

    // Flag for including or not including XML namespaces when generating MathML output.
    internal static bool s_WriteXmlNamespaces = true;

    // Get or set the prefix for the Math namespace in MathML output.
    public static string MathPrefix {
      get {
        return s_MathPrefix;
      }
      set {
        s_MathPrefix = value;
      }
    }

    // Get or set the prefix for the Unit namespace in MathML output.
    public static string UnitPrefix {
      get {
        return s_UnitPrefix;
      }
      set {
        s_UnitPrefix = value;
      }
    }
    
    // Get or set the prefix for the XML namespace in MathML output.
    public static string XmlPrefix {
      get {
        return s_XmlPrefix;
      }
      set {
        s_XmlPrefix = value;
      }
    }
    
    // Get or set the version of the Math namespace URI in MathML output.
    public static int MathNamespaceUriVersion {
      get {
        return s_MathNamespaceUriVersion;
      }
      set {
        s_MathNamespaceUriVersion = value;
      }
    }

    // Get or set the URI of the Math namespace in MathML output.
    // The standard version for Classic Mathcad is "http://schemas.selnozo.com/math40".
    public static string MathNamespaceUri {
      get {
        return s_MathNamespaceUri;
      }
      // Assigning the URI also derives MathNamespaceUriVersion from its trailing digits. Assigning
      // the version alone leaves this URI as it is.
      set {
        s_MathNamespaceUri = value;

        // A URI without the expected prefix skips the parse and keeps the Classic version.
        int val = s_MathNamespaceUriVersionForClassic;
        if(value.StartsWith(s_MathNamespaceUriPrefix) &&
           !Int32.TryParse(value.Substring(s_MathNamespaceUriPrefix.Length), out val)) {
          // TryParse sets val to 0 on failure, so the Classic version is restored. For example,
          // the prefix followed by "abc" gives the Classic version, and the prefix followed by
          // "41" gives 41.
          val = s_MathNamespaceUriVersionForClassic;
        }

        s_MathNamespaceUriVersion = val;
      }
    }

    // Get or set the URI of the Unit namespace in MathML output.
    public static string UnitNamespaceUri {
      get {
        return s_UnitNamespaceUri;
      }
      set {
        s_UnitNamespaceUri = value;
      }
    }

    // Get or set the URI of the XML namespace in MathML output.
    public static string XmlNamespaceUri {
      get {
        return s_XmlNamespaceUri;
      }
      set {
        s_XmlNamespaceUri = value;
      }
    }
    
    // Get or set whether namespaces will be included or not in MathML output..
    public static bool WriteXmlNamespaces {
      get {
        return s_WriteXmlNamespaces;
      }
      set {
        s_WriteXmlNamespaces = value;
      }
    }


    // XML writing helper methods.
    internal static void WriteMathElementStart(XmlWriter xml, string localName) {
      // These settings are static, so a change affects every value written afterwards in the
      // AppDomain. With namespaces, the writer binds the prefix to the URI.
      if(s_WriteXmlNamespaces) {
        xml.WriteStartElement(s_MathPrefix, localName, s_MathNamespaceUri);
      }
      else {
        // Without namespaces, the qualified name is written as literal text with no xmlns
        // declaration. For example, "ml" and "real" give "ml:real".
        xml.WriteStartElement(string.Format("{0}:{1}",s_MathPrefix,localName));
      }
    }

    internal static void WriteUnitElementStart(XmlWriter xml, string localName) {
      if(s_WriteXmlNamespaces) {
        xml.WriteStartElement(s_UnitPrefix, localName, s_UnitNamespaceUri);
      }
      else {
        xml.WriteStartElement(string.Format("{0}:{1}",s_UnitPrefix,localName));
      }
    }

    internal static void WriteXmlAttribute(XmlWriter xml, string localName, string attrVal) {
      if(s_WriteXmlNamespaces) {
        xml.WriteAttributeString(s_XmlPrefix, localName, s_XmlNamespaceUri, attrVal);
      }
      else {
        xml.WriteAttributeString(string.Format("{0}:{1}",s_XmlPrefix,localName),attrVal);
      }
    }


    /// <summary>
    /// WriteString escapes val, so markup characters in it come out as text.
    /// </summary>
    internal static void WriteMathElementString(XmlWriter xml, string tag, string val) {
      WriteMathElementStart(xml, tag);
      xml.WriteString(val);
      xml.WriteEndElement();
    }


    internal static void WriteUnitElementString(XmlWriter xml, string tag, string val) {
      WriteUnitElementStart(xml, tag);
      xml.WriteString(val);
      xml.WriteEndElement();
    }

#endregion

    // Constructors for unassigned values and internal use.
    public Value() : this(new Lorrevex.NumVal(), Lorrevex.RuntimeOptions.SaveThreadOptions()) {
    }

    // Constructors for core references from within.
    public Value(object val) : this(val, Lorrevex.RuntimeOptions.SaveThreadOptions()) {
    }

    /// <summary>
    /// The parameterless and single-argument constructors pass the calling thread's options from
    /// SaveThreadOptions.
    /// </summary>
    public Value(object val, Lorrevex.RuntimeOptions o) {
      m_options = o;
      core = val;
    }

    /// <summary>
    /// Only two Value objects are compared with fuzz. Any other pair falls back to x1.Equals, so x1
    /// must not be null.
    /// </summary>
    public static bool NearlyEqual(object x1, object x2, double fuzz) {
      Value v1 = x1 as Value;
      Value v2 = x2 as Value;
      if (v1!=null && v2!=null)
        return Lorrevex.DimVal.NearlyEqual(v1.core,v2.core,fuzz);
      else
        return x1.Equals(x2);
    }

    // Boilerplate overrides of Object methods.
    public override bool Equals(object other) {
      Value o = other as Value;
      if (o == null)
        return false;
      // Equality and GetHashCode both delegate to core, and must change together.
      return core.Equals(o.core);
    }

    // Boilerplate override of GetHashCode() method.
    public override int GetHashCode() {
      return core.GetHashCode();
    }

    // Boilerplate override of Object.ToString().
    public override string ToString() {
      return core.ToString();
    }

    // Boilerplate override of the connection lease.
    public override Object InitializeLifetimeService() {
      // A null lease means the remoting object never expires while it is referenced.
      return null;
    }

    /// <summary>
    /// A null Core yields a null proxy, because MakeProxy returns null for it.
    /// </summary>
    public IValueProxy GetProxy(bool bSimplify)
    {
      return ValueProxy.MakeProxy(Core, bSimplify, m_options);
    }

    public IValueProxy Raw
    {
      get
      {
        return GetProxy(false);
      }
    }

    public IValueProxy Simplified
    {
      get
      {
        return GetProxy(true);
      }
    }

    /**
     * Return the number of elements in this value.  This default implementation
     * returns 1, so subclasses must override this to return different answers.
     */
    public virtual int Size {
      get { return 1; }
    }

    public object Core {
      get { return core; }
      set { core = value; }
    }

    /// <summary>
    /// A core that is not a DimVal, or has no m_dim, counts as dimensionless.
    /// </summary>
    public Lorrevex.Dim Dim { 
      get {
        if (core is Lorrevex.DimVal && ((Lorrevex.DimVal)core).m_dim != null)
          return ((Lorrevex.DimVal)core).m_dim;
        else
          return Lorrevex.Dim.identity;
      }
    }

    internal Lorrevex.Units GetUnits(bool simplify) {
      if (simplify)
        return m_options.m_unit_system.Simplify(Dim.Coordinates);
      else
        return m_options.m_unit_system.Normalize(Dim.Coordinates);
    }

    /// <summary>
    /// Values are written plain when no unit is wanted, the value is dimensionless or non-scalar,
    /// or the core's own dimension differs from Dim.
    /// </summary>
    internal void WriteXml(XmlWriter xml, UnitAction action, double scaleFactor) {
      // no units or identity unit or non-scalar or doesn't match creation Dim
      if (action == UnitAction.None || Lorrevex.Dim.Id_b(Dim) || 
          Lorrevex.Dim.NonScalar_b(Dim) || !Lorrevex.DimVal.IsDimOf(Core, Dim)) {
        WriteValueXml(xml, action, scaleFactor);
        return;
      }

      // When value has units to emit write the value twice: first as
      // a math element and again as a corresponding unitMonomial element.
      WriteMathElementStart(xml, "unitedValue");
      // Simplify chooses the unit system's simplified units; anything else normalizes.
      Lorrevex.Units units = GetUnits(action == UnitAction.Simplify);
      System.Diagnostics.Trace.Assert(units != null);
      // Trace.Assert is compiled whenever TRACE is defined, unlike Debug.Assert. A caller scale is
      // not combined with the unit magnitude, so only 1 is allowed on this path.
      System.Diagnostics.Trace.Assert(scaleFactor == 1);
      // Dividing by the magnitude expresses the number in the emitted units. For example, a core
      // of 5000 with magnitude 1000 is written as 5. UnitAction.None stops the inner write from
      // adding units again.
      WriteValueXml(xml, UnitAction.None, units.Magnitude);
      WriteUnitsXml(xml, units);
      xml.WriteEndElement();  // unitedValue
    }

    internal void WriteUnitsXml(XmlWriter xml, Lorrevex.Units units) {
      WriteUnitElementStart(xml, "unitMonomial");
      xml.WriteAttributeString("system", m_options.m_unit_system.Name);
      foreach (Lorrevex.Units.Power pow in units.Powers) {
        // Zero exponents produce no unitReference.
        if (pow.Exponent != 0) {
          WriteUnitElementStart(xml, "unitReference");
          xml.WriteAttributeString("unit", pow.Base.Name);
          // An attribute equal to 1 is omitted. For example, an exponent of 2 writes only
          // power-numerator="2", and -1/2 writes both attributes.
          if (pow.Exponent.Numerator != 1)
            xml.WriteAttributeString("power-numerator", pow.Exponent.Numerator.ToString(NumFmt));
          if (pow.Exponent.Denominator != 1)
            xml.WriteAttributeString("power-denominator", pow.Exponent.Denominator.ToString(NumFmt));
          xml.WriteEndElement(); // unitReference
        }
      }
      xml.WriteEndElement(); // unitMonomial
    }

    internal void WriteRL(TextWriter rl, UnitAction action) {
      // No units or identity unit or doesn't match creation Dim.
      if (action == UnitAction.None || Lorrevex.Dim.Id_b(Dim) || !Lorrevex.DimVal.IsDimOf(Core, Dim)) {
        WriteValueRL(rl, action);
        return;
      }

      // When value has units to emit wrap with cast and return
      // that value.
      rl.Write("(cast (numeric ");
      // The number is written unscaled in core units. The unit is carried as the dimension
      // product, not as unit names.
      WriteValueRL(rl, UnitAction.None);
      rl.Write(") \"V");
      rl.Write(Dim.Product);
      rl.Write("\"");
      rl.Write(")");
    }

    public void WriteXml(TextWriter writer, bool simplify, double scaleFactor) {
      XmlTextWriter xml = new XmlTextWriter(writer);
      WriteXml(xml, (simplify) ? UnitAction.Simplify : UnitAction.Normalize, scaleFactor);
    }

    public void WriteXml(TextWriter writer, bool simplify) {
      XmlTextWriter xml = new XmlTextWriter(writer);
      WriteXml(xml, (simplify) ? UnitAction.Simplify : UnitAction.Normalize, 1);
    }

    public void WriteXml(XmlWriter xml, bool simplify, double scaleFactor) {
      WriteXml(xml, (simplify) ? UnitAction.Simplify : UnitAction.Normalize, scaleFactor);
    }

    public void WriteXml(XmlWriter xml, bool simplify) {
      WriteXml(xml, (simplify) ? UnitAction.Simplify : UnitAction.Normalize, 1);
    }

    /// <summary>
    /// Scale is fixed at 1. No XML declaration is written, only the value element.
    /// </summary>
    public virtual string XML(bool simplify) {
      StringWriter sw = new StringWriter();
      XmlTextWriter xtw = new XmlTextWriter(sw);
      WriteXml(xtw, (simplify) ? UnitAction.Simplify : UnitAction.Normalize, 1);
      return sw.ToString();    
    }

    // returns the value as RL; not simplified
    public string RL {
      // RL always normalizes and never simplifies.
      get {
        StringWriter sw = new StringWriter();
        WriteRL(sw, UnitAction.Normalize);
        return sw.ToString();
      }
    }

    /// <summary>
    /// Save and Load must agree on the BinaryFormatter format of Core.
    /// </summary>
    public virtual void Save(MathcadAutomationPrivate.IStream stream) {
      BinaryFormatter b = new BinaryFormatter();
      SerializerCOMStreamAdaptor sa = new SerializerCOMStreamAdaptor(stream);
      b.Serialize(sa, Core);
    }

    public virtual void Load(MathcadAutomationPrivate.IStream stream) {
      BinaryFormatter b = new BinaryFormatter();
      // Types in the stream are resolved through MPLRunSerializationBinder.
      b.Binder = new MPLRunSerializationBinder();
      SerializerCOMStreamAdaptor sa = new SerializerCOMStreamAdaptor(stream);
      // A payload that is not a DimVal throws InvalidCastException before Core is assigned.
      Core = (Lorrevex.DimVal)b.Deserialize(sa);
    }
    /// <summary>
    /// Invariant formatting keeps separators and signs independent of the thread culture.
    /// </summary>
    internal static NumberFormatInfo NumFmt {
      get { return NumberFormatInfo.InvariantInfo; }
    }
  } // class Value

  // Place holder class for eventual numeric value property
  public class NumericValue : Value, INumericValue, IValue, MathcadAutomationPrivate.INumericValuePrivate {

    public NumericValue() : base(new Lorrevex.NumVal()) {}
    // The constructor that takes a complex number.
    public NumericValue(Lorrevex.NumVal num) : base(num, Lorrevex.RuntimeOptions.SaveThreadOptions()) {}
    public NumericValue(Lorrevex.NumVal num, Lorrevex.RuntimeOptions o) : base(num, o) {}
    // The constructor that takes an integer.
    public NumericValue(int n) : base(new Lorrevex.NumVal(n)) {}
    // The constructor that takes a real number.
    public NumericValue(double r) : base(new Lorrevex.NumVal(r)) {}
    // The constructor that takes a complex number.
    public NumericValue(double r, double i) : base(new Lorrevex.NumVal(r,i)) {}

    // Typed accessor to the core NumVal  
    public Lorrevex.NumVal Number { 
      get {
        // This throws InvalidCastException if Core has been set to something other than a NumVal.
        return (Lorrevex.NumVal) core;
      }
    }

    /// <summary>
    /// A zero real part is dropped only inside complex. For example, 3-4i writes real 3 and imag
    /// -4, 4i writes only imag, and 0 writes real 0. "R" round-trips the double.
    /// </summary>
    internal override void WriteValueXml(XmlWriter xml, UnitAction action, double scaleFactor) {
      if (Imag != 0) {
        WriteMathElementStart(xml, "complex");
        if (Real != 0)
          WriteMathElementString(xml, "real", (Real / scaleFactor).ToString("R",NumFmt));
        WriteMathElementString(xml, "imag", (Imag / scaleFactor).ToString("R", NumFmt));
        xml.WriteEndElement();
      }
      else { // imag == 0
        WriteMathElementString(xml, "real", (Real / scaleFactor).ToString("R",NumFmt));
      }
    }

    /// <summary>
    /// For example, 3+4i gives (op_add (number 3) (number 4i)), 4i gives (number 4i), and 0 gives
    /// (number 0).
    /// </summary>
    internal override void WriteValueRL(TextWriter rl, UnitAction action) {
      double r = Real;
      double i = Imag;

      if (i != 0) {
        if (r != 0) {
          rl.Write("(op_add (number {0}) (number {1}i))", r.ToString("R",NumFmt), i.ToString("R",NumFmt));
        }
        else {
          rl.Write("(number {0}i)", i.ToString("R",NumFmt));
        }
      }
      else { // i == 0
          rl.Write("(number {0})", r.ToString("R",NumFmt));
      }
    }

    public override int Size {
      get {
        // Counts the nonzero parts, with a minimum of 1. For example, 3+4i gives 2, 4i gives 1,
        // and 0 gives 1.
        return 1 + (Imag == 0 || Real == 0 ? 0 : 1); 
      }
    }

    // Accessor for imaginary part of number.
    public double Imag {
      get { return Number.Data.ip; }
      set { Number.Data.ip = value; }
    }

    // Accessor for real part of number.
    public double Real {
      get { return Number.Data.rp; }
      set { Number.Data.rp = value; }
    }
    
    // Accessor for integer representation of number.
    public int Integer {
      get { return Number.asInt(); }
      // Assigning an integer clears any imaginary part.
      set { Number.Data.rp = value; Number.Data.ip = 0; }
    }

    public override string Type {
      get {
        return "Numeric";
      }
    }

    // Accessor to a string value representing a complex value.
    // The value is rounded to represent the same value when
    // the returned string is parsed to convert to a complex value.
    // Imag = 0 is omitted.
    // Real = 0 is omitted unless Imag = 0.
    public override string AsString {
      // For example, 4i gives "4i", 3 gives "3", and 3+4i gives "3+4i". For 3-4i the sign comes
      // from the negative number, giving "3-4i".
      get {
        double r = 0; 
        double i = 0;
        string format;
        // (0.0 + x.xxxx i) has +
        if ((Real==0) && (Imag!=0)) { // special case pure complex
          i = Imag;
          format = "{1:R}i";
        }
        else  if (Imag == 0){ // special case pure real 
          format = "{0:R}";
          r = Real;
        } else {
          format = "{0:R}";
          format += Imag>=0 ? "+{1:R}i" : "{1:R}i";
          r = Real;
          i = Imag;
        }
        return String.Format(format, r, i);
      }
    }

    public string UnitsXML(bool simplify) {
      // No null literal units.
      Lorrevex.Units units = GetUnits(simplify);
      // Null units produce no markup. A dimensionless value still gets a unitMonomial element.
      if (units == null)
        return "";

      StringWriter sw = new StringWriter();
      XmlTextWriter xml = new XmlTextWriter(sw);
      WriteUnitsXml(xml, units);
      return sw.ToString();
    }

  } //NumericValue

} // namespace Mathcad.Automation
