namespace MCDXConverter
{
  using System.Runtime.InteropServices;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// This object defines back plane configurations for the graph
  /// It is replacement of baseGrid
  /// </summary>
  [Guid("A45A8E3F-FC52-4013-9C54-E724E8091731")]
  [ComVisible(false)]
  public class Plot3DBackPlane : IPlot3DBackPlane, IMathcad14Plot3DBackPlane
  {
    /// <summary>
    /// Initializes a new instance of the Plot3DBackPlane class.
    /// </summary>
    /// <param name="backPlaneType">Type of the back plane.</param>
    public Plot3DBackPlane(BackPlaneType backPlaneType)
    {
      BackPlaneType = (Mathcad14Plot3DBackPlaneType)backPlaneType;
    }

    /// <summary>
    /// Gets the type of the back plane.
    /// </summary>
    /// <value>The type of the back plane.</value>
    public Mathcad14Plot3DBackPlaneType BackPlaneType { get; private set; }

    /// <summary>
    /// Sets whether the back plane is filled.
    /// </summary>
    /// <param name="fillBackPlane">if set to <c>true</c> [fill back plane].</param>
    public void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)] bool fillBackPlane)
    {
      FillBackPlane = fillBackPlane;
    }

    /// <summary>
    /// Gets a value indicating whether the back plane is filled.
    /// </summary>
    /// <value><c>true</c> if [fill back plane]; otherwise, <c>false</c>.</value>
    public bool FillBackPlane { get; private set; }

    /// <summary>
    /// Sets the color of the fill.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetFillColor(byte red, byte green, byte blue, byte alpha)
    {
      FillColor = new Mathcad14RgbaColor(red, green, blue, alpha);
    }

    /// <summary>
    /// Gets the color of the fill.
    /// </summary>
    /// <value>The color of the fill.</value>
    public Mathcad14RgbaColor FillColor { get; private set; }

    /// <summary>
    /// Sets the back plane border.
    /// </summary>
    /// <param name="backPlaneBorder">if set to <c>true</c> [back plane border].</param>
    public void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)]bool backPlaneBorder)
    {
      BackPlaneBorder = backPlaneBorder;
    }

    /// <summary>
    /// Gets the back plane border.
    /// </summary>
    /// <value>The back plane border.</value>
    public bool BackPlaneBorder { get; private set; }

    /// <summary>
    /// Gets the type of the back plane grid axis.
    /// </summary>
    /// <param name="isHorizontal">if set to <c>true</c> [is horizontal].</param>
    /// <returns>The result.</returns>
    private Mathcad14AxesTypes GetBackPlaneGridAxisType(bool isHorizontal)
    {
      // Combinations not listed below stay Unknown, for example horizontal on an XZ plane or
      // vertical on a YZ plane.
      var gridAxesType = Mathcad14AxesTypes.Unknown;

      if (isHorizontal)
      {
        // Horizontal lines run along X on the XY plane and along Y on the YZ plane.
        if (BackPlaneType == Mathcad14Plot3DBackPlaneType.XYBackPlane)
        {
          gridAxesType = Mathcad14AxesTypes.XAxis;
        }
        else if (BackPlaneType == Mathcad14Plot3DBackPlaneType.YZBackPlane)
        {
          gridAxesType = Mathcad14AxesTypes.YAxis;
        }
      }
      else
      {
        // Vertical lines run along X on the XZ plane and along Y on the XY plane.
        if (BackPlaneType == Mathcad14Plot3DBackPlaneType.XZBackPlane)
        {
          gridAxesType = Mathcad14AxesTypes.XAxis;
        }
        else if (BackPlaneType == Mathcad14Plot3DBackPlaneType.XYBackPlane)
        {
          gridAxesType = Mathcad14AxesTypes.YAxis;
        }
      }

      return gridAxesType;
    }

    /// <summary>
    /// Gets the horizontal grid.
    /// </summary>
    /// <value>The horizontal grid.</value>
    public IMathcad14Plot3DBackPlaneGrid HorizontalGrid { get; private set; }

    /// <summary>
    /// Creates the horizontal grid.
    /// </summary>
    /// <returns>The horizontal grid.</returns>
    public IPlot3DBackPlaneGrid CreateHorizontalGrid()
    {
      // The axis comes from the back plane type at the time of the call; each call replaces the
      // previous grid.
      HorizontalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
      return HorizontalGrid as IPlot3DBackPlaneGrid;
    }

    /// <summary>
    /// Gets the vertical grid.
    /// </summary>
    /// <value>The vertical grid.</value>
    public IMathcad14Plot3DBackPlaneGrid VerticalGrid { get; private set; }

    /// <summary>
    /// Creates the vertical grid.
    /// </summary>
    /// <returns>The vertical grid.</returns>
    public IPlot3DBackPlaneGrid CreateVerticalGrid()
    {
      VerticalGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
      return VerticalGrid as IPlot3DBackPlaneGrid;
    }

    /// <summary>
    /// Gets the horizontal sub grid.
    /// </summary>
    /// <value>The horizontal sub grid.</value>
    public IMathcad14Plot3DBackPlaneGrid HorizontalSubGrid { get; private set; }

    /// <summary>
    /// Creates the horizontal sub grid.
    /// </summary>
    /// <returns>The horizontal sub grid.</returns>
    public IPlot3DBackPlaneGrid CreateHorizontalSubGrid()
    {
      // A sub grid takes the same axis as its main grid in that direction.
      HorizontalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(true));
      return HorizontalSubGrid as IPlot3DBackPlaneGrid;
    }

    /// <summary>
    /// Gets the vertical sub grid.
    /// </summary>
    /// <value>The vertical sub grid.</value>
    public IMathcad14Plot3DBackPlaneGrid VerticalSubGrid { get; private set; }

    /// <summary>
    /// Creates the vertical sub grid.
    /// </summary>
    /// <returns>The vertical sub grid.</returns>
    public IPlot3DBackPlaneGrid CreateVerticalSubGrid()
    {
      VerticalSubGrid = new Plot3DBackPlaneGrid(GetBackPlaneGridAxisType(false));
      return VerticalSubGrid as IPlot3DBackPlaneGrid;
    }
  }

  /// <summary>
  /// This object defines back plane grid configurations
  /// It is replacement of grid
  /// </summary>
  [Guid("A6410471-91BB-4258-A43E-E3276F865662")]
  [ComVisible(false)]
  public class Plot3DBackPlaneGrid : IPlot3DBackPlaneGrid, IMathcad14Plot3DBackPlaneGrid
  {
    /// <summary>
    /// Initializes a new instance of the Plot3DBackPlaneGrid class.
    /// </summary>
    /// <param name="axisType">Type of the axis.</param>
    public Plot3DBackPlaneGrid(Mathcad14AxesTypes axisType)
    {
      // The axis is fixed when the grid is created and cannot change afterwards.
      AxisType = axisType;        
    }

    /// <summary>
    /// Gets the type of the axis.
    /// </summary>
    /// <value>The type of the axis.</value>
    public Mathcad14AxesTypes AxisType { get; private set; }

    /// <summary>
    /// Sets the draw lines.
    /// </summary>
    /// <param name="drawLines">if set to <c>true</c> [draw lines].</param>
    public void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)] bool drawLines)
    {
      DrawLines = drawLines;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is draw lines.
    /// </summary>
    /// <value><c>true</c> if this instance is draw lines; otherwise, <c>false</c>.</value>
    public bool DrawLines { get; private set; }

    /// <summary>
    /// Sets the draw ticks.
    /// </summary>
    /// <param name="drawTicks">if set to <c>true</c> [draw ticks].</param>
    public void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)] bool drawTicks)
    {
      DrawTicks = drawTicks;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is draw ticks.
    /// </summary>
    /// <value><c>true</c> if this instance is draw ticks; otherwise, <c>false</c>.</value>
    public bool DrawTicks { get; private set; }

    /// <summary>
    /// Sets the color of the line.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetLineColor(byte red, byte green, byte blue, byte alpha)
    {
      LineColor = new Mathcad14RgbaColor(red, green, blue, alpha);
    }

    /// <summary>
    /// Gets the color of the line.
    /// </summary>
    /// <value>The color of the line.</value>
    public Mathcad14RgbaColor LineColor { get; private set; }

    /// <summary>
    /// Sets the line weight.
    /// </summary>
    /// <param name="lineWeight">The line weight.</param>
    public void SetLineWeight(short lineWeight)
    {
      // Stored unchanged, with no range check.
      LineWeight = lineWeight;
    }

    /// <summary>
    /// Gets the line weight.
    /// </summary>
    /// <value>The line weight.</value>
    public short LineWeight { get; private set; }
  }
}
