namespace MCDXConverter
{
  using System.Runtime.InteropServices;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// This object defines the number format and display style configurations for 2D plot format.
  /// Number format and display style are unified into a single configuration object with a new upward version.
  /// </summary>
  [Guid("AABBB0FB-B8FE-4eca-B63D-9102A1AF4C59")]
  [ComVisible(false)]
  public class NumberFormat : INumberFormat, IMathcad14ResultFormat, IMathcad14NumberFormat, IMathcad14MatrixFormat, IMathcad14UnitFormat
  {
    /// <summary>
    /// Sets the number format notation.
    /// </summary>
    /// <param name="notation">The notation.</param>
    public void SetNumberFormatNotation(NumberFormatNotation notation)
    {
      // The argument is converted explicitly from NumberFormatNotation to the stored
      // Mathcad14NumberFormatNotation type.
      NumberFormatNotation = (Mathcad14NumberFormatNotation)notation;
    }

    /// <summary>
    /// Gets the notation.
    /// </summary>
    /// <value>The notation.</value>
    public Mathcad14NumberFormatNotation NumberFormatNotation { get; private set; }

    /// <summary>
    /// Sets the trailing zeros.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetShowTrailingZeros(uint value)
    {
      // Flag setters here all treat any non-zero value as true, so 1 and 2 both mean on.
      ShowTrailingZeros = value != 0;
    }

    /// <summary>
    /// Gets the trailing zeros.
    /// </summary>
    /// <value>The trailing zeros.</value>
    public bool ShowTrailingZeros { get; private set; }

    /// <summary>
    /// Sets the exponents in engineering format.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetShowExponentsInEngineeringFormat(uint value)
    {
      ShowExponentsInEngineeringFormat = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether [show exponents in engineering format].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show exponents in engineering format]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowExponentsInEngineeringFormat { get; private set; }

    /// <summary>
    /// Sets the precision.
    /// </summary>
    /// <param name="precision">The precision.</param>
    public void SetPrecision(uint precision)
    {
      // Stored without range checks; a precision of 0 is kept as 0.
      Precision = precision;
    }

    /// <summary>
    /// Gets the precision.
    /// </summary>
    /// <value>The precision.</value>
    public uint Precision { get; private set; }

    /// <summary>
    /// Sets the exponential threshold.
    /// </summary>
    /// <param name="threshold">The threshold.</param>
    public void SetExponentialThreshold(uint threshold)
    {
      // Stored unchanged, with no range check.
      ExponentialThreshold = threshold;
    }

    /// <summary>
    /// Gets the exponential threshold.
    /// </summary>
    /// <value>The exponential threshold.</value>
    public uint ExponentialThreshold { get; private set; }

    /// <summary>
    /// Sets the exponents as E.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetShowExponentsAsE(uint value)
    {
      ShowExponentsAsE = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether [show exponents as E].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show exponents as E]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowExponentsAsE { get; private set; }

    /// <summary>
    /// Sets the fraction precision.
    /// </summary>
    /// <param name="precision">The precision.</param>
    public void SetFractionPrecision(uint precision)
    {
      // Stored as given; no link to Precision is enforced.
      FractionPrecision = precision;
    }

    /// <summary>
    /// Gets the fraction precision.
    /// </summary>
    /// <value>The fraction precision.</value>
    public uint FractionPrecision { get; private set; }

    /// <summary>
    /// Sets the mixed numbers.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetUseMixedNumbers(uint value)
    {
      UseMixedNumbers = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether [use mixed numbers].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [use mixed numbers]; otherwise, <c>false</c>.
    /// </value>
    public bool UseMixedNumbers { get; private set; }

    /// <summary>
    /// Sets the numeric only.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetIsNumericOnly(uint value)
    {
      IsNumericOnly = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is numeric only.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is numeric only; otherwise, <c>false</c>.
    /// </value>
    public bool IsNumericOnly { get; private set; }

    /// <summary>
    /// Sets the radix.
    /// </summary>
    /// <param name="radix">The radix.</param>
    public void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix)
    {
      // Stored as given, and null is allowed.
      Radix = radix;
    }

    /// <summary>
    /// Gets the radix.
    /// </summary>
    /// <value>The radix.</value>
    public string Radix { get; private set; }

    /// <summary>
    /// Sets the imaginary.
    /// </summary>
    /// <param name="imaginary">The imaginary.</param>
    public void SetImaginary([MarshalAs(UnmanagedType.BStr)]string imaginary)
    {
      // Stored as given, and null is allowed.
      Imaginary = imaginary;
    }

    /// <summary>
    /// Gets the imaginary.
    /// </summary>
    /// <value>The imaginary.</value>
    public string Imaginary { get; private set; }

    /// <summary>
    /// Gets the zero threshold.
    /// </summary>
    /// <value>The zero threshold.</value>
    public uint ZeroThreshold { get; set; }

    /// <summary>
    /// Gets the complex threshold.
    /// </summary>
    /// <value>The complex threshold.</value>
    public uint ComplexThreshold { get; set; }

    /// <summary>
    /// Sets the display style.
    /// </summary>
    /// <param name="style">The style.</param>
    public void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)]string style)
    {
      // Stored as given; the style string is not checked.
      DisplayStyle = style;
    }

    /// <summary>
    /// Gets the display style.
    /// </summary>
    /// <value>The display style.</value>
    public string DisplayStyle { get; private set; }

    /// <summary>
    /// Sets the expanded nested arrays.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetIsExpandedNestedArrays(uint value)
    {
      IsExpandedNestedArrays = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is expanded nested arrays.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is expanded nested arrays; otherwise, <c>false</c>.
    /// </value>
    public bool IsExpandedNestedArrays { get; private set; }

    /// <summary>
    /// Sets the format units.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetIsFormatUnits(uint value)
    {
      IsFormatUnits = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is format result units.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is format result units; otherwise, <c>false</c>.
    /// </value>
    public bool IsFormatUnits { get; private set; }

    /// <summary>
    /// Sets the simplify units.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetIsSimplifyUnits(uint value)
    {
      IsSimplifyUnits = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is simplify result units.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is simplify result units; otherwise, <c>false</c>.
    /// </value>
    public bool IsSimplifyUnits { get; private set; }

    /// <summary>
    /// Sets the fractional unit exponent.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetIsFractionalUnitExponent(uint value)
    {
      IsFractionalUnitExponent = value != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is fractional result unit exponent.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is fractional result unit exponent; otherwise, <c>false</c>.
    /// </value>
    public bool IsFractionalUnitExponent { get; private set; }
  }
}
