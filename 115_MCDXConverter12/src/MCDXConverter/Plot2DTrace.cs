namespace MCDXConverter
{
  using System.Runtime.InteropServices;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// Holds the settings of one 2D plot trace, filled in through its Set methods.
  /// </summary>
  [Guid("A483CA3A-CB2E-4afe-BBD0-9939FCC4F72B")]
  [ComVisible(false)]
  public class Plot2DTrace : IPlot2DTrace, IMathcad14Plot2DTraces
  {
    /// <summary>
    /// Sets the legend label.
    /// </summary>
    /// <param name="label">The label.</param>
    public void SetLegendLabel(string label)
    {
      LegendLabel = label;
    }

    /// <summary>
    /// Gets the legend label.
    /// </summary>
    /// <value>The legend label.</value>
    public string LegendLabel { get; private set; }

    /// <summary>
    /// Sets the symbol frequency.
    /// </summary>
    /// <param name="symbolFrequency">The symbol frequency.</param>
    public void SetSymbolFrequency(uint symbolFrequency)
    {
      SymbolFrequency = symbolFrequency;
    }

    /// <summary>
    /// Gets the symbol frequency.
    /// </summary>
    /// <value>The symbol frequency.</value>
    public uint SymbolFrequency { get; private set; }

    /// <summary>
    /// Sets the trace symbol.
    /// </summary>
    /// <param name="traceSymbol">The trace symbol.</param>
    public void SetTraceSymbol(int traceSymbol)
    {
      // Unchecked casts: out-of-range integers become enum values that have no name.
      TraceSymbol = (Mathcad14TraceSymbols)traceSymbol;
    }

    /// <summary>
    /// Gets the trace symbol.
    /// </summary>
    /// <value>The trace symbol.</value>
    public Mathcad14TraceSymbols TraceSymbol { get; private set; }

    /// <summary>
    /// Sets the symbol weight.
    /// </summary>
    /// <param name="symbolWeight">The symbol weight.</param>
    public void SetSymbolWeight(uint symbolWeight)
    {
      SymbolWeight = symbolWeight;
    }

    /// <summary>
    /// Gets the symbol weight.
    /// </summary>
    /// <value>The symbol weight.</value>
    public uint SymbolWeight { get; private set; }

    /// <summary>
    /// Sets the line style.
    /// </summary>
    /// <param name="lineStyle">The line style.</param>
    public void SetLineStyle(int lineStyle)
    {
      // The cast accepts any integer, including values that have no named member.
      LineStyle = (Mathcad14LineStyles)lineStyle;
    }

    /// <summary>
    /// Gets the line style.
    /// </summary>
    /// <value>The line style.</value>
    public Mathcad14LineStyles LineStyle { get; private set; }

    /// <summary>
    /// Sets the line weight.
    /// </summary>
    /// <param name="lineWeight">The line weight.</param>
    public void SetLineWeight(uint lineWeight)
    {
      LineWeight = lineWeight;
    }

    /// <summary>
    /// Gets the line weight.
    /// </summary>
    /// <value>The line weight.</value>
    public uint LineWeight { get; private set; }

    /// <summary>
    /// Sets the color of the trace.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    public void SetTraceColor(byte red, byte green, byte blue)
    {
      // The stored color has no alpha, unlike the RGBA colors of the 3D objects.
      TraceColor = new Mathcad14RgbColor(red, green, blue);
    }

    /// <summary>
    /// Gets the color of the trace.
    /// </summary>
    /// <value>The color of the trace.</value>
    public Mathcad14RgbColor TraceColor { get; private set; }

    /// <summary>
    /// Sets the trace style.
    /// </summary>
    /// <param name="traceStyle">The trace style.</param>
    public void SetTraceStyle(int traceStyle)
    {
      // The cast accepts any integer, including values that have no named member.
      TraceStyle = (Mathcad14TraceStyles)traceStyle;
    }

    /// <summary>
    /// Gets the trace style.
    /// </summary>
    /// <value>The trace style.</value>
    public Mathcad14TraceStyles TraceStyle { get; private set; }
  }
}
