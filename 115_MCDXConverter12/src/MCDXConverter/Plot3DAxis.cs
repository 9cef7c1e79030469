namespace MCDXConverter
{
  using System.Runtime.InteropServices;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// This object defines information of one 3D Plot axis, which is replacement of axisAttributesExType
  /// </summary>
  [Guid("AD684030-8840-4a28-B996-1BF2B9B3CAE8")]
  [ComVisible(false)]
  public class Plot3DAxis : IPlot3DAxis, IMathcad14Plot3DAxis
  {
    /// <summary>
    /// Initializes a new instance of the Plot3DAxis class.
    /// </summary>
    /// <param name="axisType">Type of the axis.</param>
    public Plot3DAxis(AxisType axisType)
    {
      // The argument is converted explicitly from AxisType to the stored Mathcad14AxesTypes type.
      AxisType = (Mathcad14AxesTypes)axisType;
    }

    /// <summary>
    /// Gets the type of the axis.
    /// </summary>
    /// <value>The type of the axis.</value>
    public Mathcad14AxesTypes AxisType { get; private set; }
       
    /// <summary>
    /// Gets or sets a value indicating whether [show label].
    /// </summary>
    /// <value><c>true</c> if [show label]; otherwise, <c>false</c>.</value>
    public bool ShowLabel { get; set; }
      
    /// <summary>
    /// Sets the label.
    /// </summary>
    /// <param name="label">The label.</param>
    public void SetLabel([MarshalAs(UnmanagedType.BStr)] string label)
    {
      Label = label;
    }

    /// <summary>
    /// Gets the label.
    /// </summary>
    /// <value>The label.</value>
    public string Label { get; private set; }

    /// <summary>
    /// Gets or sets a value indicating whether [auto grid].
    /// </summary>
    /// <value><c>true</c> if [auto grid]; otherwise, <c>false</c>.</value>
    public bool AutoGrid { get; set; }

    /// <summary>
    /// Gets or sets the number grids.
    /// </summary>
    /// <value>The number grids.</value>
    public short NumberGrids { get; set; }

    /// <summary>
    /// Gets or sets the grids line weight.
    /// </summary>
    /// <value>The grids line weight.</value>
    public float GridsLineWeight { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [show numbers].
    /// </summary>
    /// <value><c>true</c> if [show numbers]; otherwise, <c>false</c>.</value>
    public bool ShowNumbers { get; set; }

    /// <summary>
    /// Sets the color of the axis.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetAxisColor(byte red, byte green, byte blue, byte alpha)
    {
      AxisColor = new Mathcad14RgbaColor(red, green, blue, alpha);           
    }

    /// <summary>
    /// Gets the color of the axis.
    /// </summary>
    /// <value>The color of the axis.</value>
    public Mathcad14RgbaColor AxisColor { get; private set; }

    /// <summary>
    /// Gets or sets the axis weight.
    /// </summary>
    /// <value>The axis weight.</value>
    public float AxisWeight { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [auto scale].
    /// </summary>
    /// <value><c>true</c> if [auto scale]; otherwise, <c>false</c>.</value>
    public bool AutoScale { get; set; }

    /// <summary>
    /// Gets or sets the minimum value.
    /// </summary>
    /// <value>The minimum value.</value>
    public double MinimumValue { get; set; }

    /// <summary>
    /// Gets or sets the maximum value.
    /// </summary>
    /// <value>The maximum value.</value>
    public double MaximumValue { get; set; }
  }
}
