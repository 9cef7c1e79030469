namespace MCDXConverter
{
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Windows;
  using Valbeza;
  using Valbeza.Controls.Core.Serialization;
  using Valbeza.PersistentDataObjects;
  using Ptc.Wpf;

  /// <summary>
  /// Replaces XY Plot region
  /// </summary>
  [Guid("AFD99F54-E736-48d9-AFD2-EF034D88DB79")]
  [ComVisible(false)]
  public class Plot2DRegion : BaseRegion, IPlot2DRegion, IMathcad14Plot2D
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Plot2DRegion"/> class.
    /// </summary>
    /// <param name="regionData">The region data.</param>
    public Plot2DRegion(string regionData)
      : base(regionData)
    {
      // Capacity 3 is only an initial size; CreatePlot2DAxis can add any number of axes.
      Axes = new List<IMathcad14Plot2DAxis>(3);
    }

    /// <summary>
    /// Sets the size of the plot.
    /// </summary>
    /// <param name="xSize">The x size.</param>
    /// <param name="ySize">The y size.</param>
    public void SetPlotSize(double xSize, double ySize)
    {
      // The incoming sizes are taken as DIPs and stored in points.
      PlotSize = new Size(WpfUtils.DipsToPoints(xSize), WpfUtils.DipsToPoints(ySize));
    }

    /// <summary>
    /// Gets the size of the plot.
    /// </summary>
    /// <value>The size of the plot.</value>
    public Size PlotSize { get; private set; }

    /// <summary>
    /// Sets the show expressions.
    /// </summary>
    /// <param name="showExpressions">The show expressions.</param>
    public void SetShowExpressions(int showExpressions)
    {
      // Inverted on purpose: a zero input means the expressions are shown.
      ShowExpressions = showExpressions == 0;
    }

    /// <summary>
    /// Gets a value indicating whether [show expressions].
    /// </summary>
    /// <value><c>true</c> if [show expressions]; otherwise, <c>false</c>.</value>
    public bool ShowExpressions { get; private set; }

    /// <summary>
    /// Sets the show legend.
    /// </summary>
    /// <param name="showLegend">The show legend.</param>
    public void SetShowLegend(ShowLegend showLegend)
    {
      // The argument is converted implicitly from ShowLegend to the stored Mathcad14ShowLegend
      // type.
      ShowLegend = showLegend;
    }

    /// <summary>
    /// Gets the show legend.
    /// </summary>
    /// <value>The show legend.</value>
    public Mathcad14ShowLegend ShowLegend { get; private set; }

    /// <summary>
    /// Sets the show y2.
    /// </summary>
    /// <param name="showY2">The show y2.</param>
    public void SetShowY2(int showY2)
    {
      ShowY2 = showY2 != 0;    
    }

    /// <summary>
    /// Gets a value indicating whether [show Y2].
    /// </summary>
    /// <value><c>true</c> if [show Y2]; otherwise, <c>false</c>.</value>
    public bool ShowY2 { get; private set; }

    /// <summary>
    /// Sets the is polar.
    /// </summary>
    /// <param name="isPolar">The is polar.</param>
    public void SetIsPolar(int isPolar)
    {
      IsPolar = isPolar != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is polar.
    /// </summary>
    /// <value><c>true</c> if this instance is polar; otherwise, <c>false</c>.</value>
    public bool IsPolar { get; private set; }

    /// <summary>
    /// Sets the show title.
    /// </summary>
    /// <param name="showTitle">The show title.</param>
    public void SetShowTitle(ShowTitle showTitle)
    {
      // The argument is converted implicitly from ShowTitle to the stored Mathcad14ShowTitle type.
      ShowTitle = showTitle;     
    }

    /// <summary>
    /// Gets the show title.
    /// </summary>
    /// <value>The show title.</value>
    public Mathcad14ShowTitle ShowTitle { get; private set; }

    /// <summary>
    /// Sets the title.
    /// </summary>
    /// <param name="title">The title.</param>
    public void SetTitle([MarshalAs(UnmanagedType.BStr)]string title)
    {
      Title = title;
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title { get; private set; }

    /// <summary>
    /// Sets the axes style.
    /// </summary>
    /// <param name="axesStyle">The axes style.</param>
    public void SetAxesStyle(int axesStyle)
    {
      // The cast accepts any integer, including values that have no named member.
      AxesStyle = (Mathcad14AxesStyles)axesStyle;
    }

    /// <summary>
    /// Gets the axes style.
    /// </summary>
    /// <value>The axes style.</value>
    public Mathcad14AxesStyles AxesStyle { get; private set; }

    /// <summary>
    /// Sets the square axes.
    /// </summary>
    /// <param name="squareAxes">The square axes.</param>
    public void SetSquareAxes(int squareAxes)
    {
      SquareAxes = squareAxes != 0;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is square axes.
    /// </summary>
    /// <value><c>true</c> if this instance is square axes; otherwise, <c>false</c>.</value>
    public bool SquareAxes { get; private set; }

    /// <summary>
    /// Creates the number format.
    /// </summary>
    /// <returns>The newly created number format object.</returns>
    public INumberFormat CreateNumberFormat()
    {
      // Each call replaces the stored format, so only the last one created is kept.
      IMathcad14ResultFormat numberFormat = new NumberFormat();
      NumberFormat = numberFormat;
      return numberFormat as INumberFormat;
    }

    /// <summary>
    /// Gets the number format.
    /// </summary>
    /// <value>The number format.</value>
    public IMathcad14ResultFormat NumberFormat { get; private set; }

    /// <summary>
    /// Creates the axis.
    /// </summary>
    /// <param name="axisType">Type of the axis.</param>
    /// <returns>The newly created axis.</returns>
    public IPlot2DAxis CreatePlot2DAxis(AxisType axisType)
    {
      IMathcad14Plot2DAxis axis = new Plot2DAxis(axisType);
      // Axes are kept in creation order, and duplicate axis types are not rejected.
      Axes.Add(axis);
      return axis as IPlot2DAxis;
    }

    /// <summary>
    /// Gets the axes.
    /// </summary>
    /// <value>The axes.</value>
    public IList<IMathcad14Plot2DAxis> Axes { get; private set; }

    /// <summary>
    /// Gets the adapted region.
    /// </summary>
    /// <param name="settings">The settings.</param>
    /// <returns>The region.</returns>
    public override object GetAdaptedRegion(object settings)
    {
      // The plot object is built from this object's collected settings together with the raw
      // region XML.
      plotType replacementPlot = PlotTypeDataObjectsCreator.CreateMC14PlotDataObject(this, XmlRegionData);
      NewRegion.Item = replacementPlot;
      return NewRegion;
    }
  }
}
