using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
  /// <summary>A class responsible for drawing background behind the page view.</summary>
  public class DirectRenderingAlignmentGridBorder : Border
  {
    private static readonly Type TypeOfThis = typeof(DirectRenderingAlignmentGridBorder);

    /// <summary>
    /// Color and thickness defaults come from the print grid settings, read once when the property
    /// is registered.
    /// </summary>
    public static readonly DependencyProperty MajorLinesColorProperty = DependencyProperty.Register(
      nameof(MajorLinesColor), typeof(Color), TypeOfThis,
      new FrameworkPropertyMetadata(PrintGridSettings.MajorLinesColor, RecreateMajorPen));

    public static readonly DependencyProperty MinorLinesColorProperty = DependencyProperty.Register(
      nameof(MinorLinesColor), typeof(Color), TypeOfThis,
      new FrameworkPropertyMetadata(PrintGridSettings.MinorLinesColor, RecreateMinorPen));

    public static readonly DependencyProperty MajorLinesThicknessProperty = DependencyProperty.Register(
      nameof(MajorLinesThickness), typeof(double), TypeOfThis,
      new FrameworkPropertyMetadata(PrintGridSettings.MajorLinesThickness, RecreateMajorPen));

    public static readonly DependencyProperty MinorLinesThicknessProperty = DependencyProperty.Register(
      nameof(MinorLinesThickness), typeof(double), TypeOfThis,
      new FrameworkPropertyMetadata(PrintGridSettings.MinorLinesThickness, RecreateMinorPen));

    public static readonly DependencyProperty GridCellSizeProperty =
      AlignmentGrid.GridCellSizeProperty.AddOwner(TypeOfThis,
        new FrameworkPropertyMetadata(AlignmentGrid.GridCellSizeProperty.DefaultMetadata.DefaultValue,
          HandleGridPropertyChanged));

    /// <summary>
    /// NaN by default; the grid is drawn only once a positive value is set.
    /// </summary>
    public static readonly DependencyProperty MajorGridLinesProperty = DependencyProperty.Register(
      nameof(MajorGridLines), typeof(double), TypeOfThis,
      new FrameworkPropertyMetadata(double.NaN, HandleGridPropertyChanged));

    public static readonly DependencyProperty DisplayGridProperty = DependencyProperty.Register(
      nameof(DisplayGrid), typeof(bool), TypeOfThis,
      new FrameworkPropertyMetadata(false, HandleGridPropertyChanged));

    public static readonly DependencyProperty UseMajorGridLinesProperty = DependencyProperty.Register(
      nameof(UseMajorGridLines), typeof(bool), TypeOfThis,
      new FrameworkPropertyMetadata(false, HandleGridPropertyChanged));

    /// <summary>
    /// Inherited, so a parent can switch all grid borders beneath it between tiled and direct
    /// drawing.
    /// </summary>
    public static readonly DependencyProperty UseDirectRenderingProperty = DependencyProperty.Register(
      nameof(UseDirectRendering), typeof(bool), TypeOfThis,
      new FrameworkPropertyMetadata(
        false,
        FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure,
        HandleUseDirectRenderingChanged));

    public static readonly DependencyProperty UseDashesProperty = DependencyProperty.Register(
      nameof(UseDashes), typeof(bool), TypeOfThis,
      new FrameworkPropertyMetadata(false, HandleUseDashesChanged));

    private Pen _minorLinePen;
    private Pen _majorLinePen;

    private static void RecreateMajorPen(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((DirectRenderingAlignmentGridBorder)d).CreateMajorPen();
    }

    public Color MajorLinesColor
    {
      get { return (Color)GetValue(MajorLinesColorProperty); }
      set { SetValue(MajorLinesColorProperty, value); }
    }

    private static void RecreateMinorPen(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((DirectRenderingAlignmentGridBorder)d).CreateMinorPen();
    }

    public Color MinorLinesColor
    {
      get { return (Color)GetValue(MinorLinesColorProperty); }
      set { SetValue(MinorLinesColorProperty, value); }
    }

    public double MajorLinesThickness
    {
      get { return (double)GetValue(MajorLinesThicknessProperty); }
      set { SetValue(MajorLinesThicknessProperty, value); }
    }

    public double MinorLinesThickness
    {
      get { return (double)GetValue(MinorLinesThicknessProperty); }
      set { SetValue(MinorLinesThicknessProperty, value); }
    }

    public Size GridCellSize
    {
      get { return (Size)GetValue(GridCellSizeProperty); }
      set { SetValue(GridCellSizeProperty, value); }
    }

    private static void HandleGridPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((DirectRenderingAlignmentGridBorder)d).InvalidateGrid();
    }

    public double MajorGridLines
    {
      get { return (double)GetValue(MajorGridLinesProperty); }
      set { SetValue(MajorGridLinesProperty, value); }
    }

    public bool DisplayGrid
    {
      get { return (bool)GetValue(DisplayGridProperty); }
      set { SetValue(DisplayGridProperty, value); }
    }

    public bool UseMajorGridLines
    {
      get { return (bool)GetValue(UseMajorGridLinesProperty); }
      set { SetValue(UseMajorGridLinesProperty, value); }
    }

    /// <summary>
    /// Switching modes drops the cached brush so MeasureOverride either rebuilds it or clears the
    /// background.
    /// </summary>
    private static void HandleUseDirectRenderingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((DirectRenderingAlignmentGridBorder)d).DrawingBrush = null;
    }

    public bool UseDirectRendering
    {
      get { return (bool)GetValue(UseDirectRenderingProperty); }
      set { SetValue(UseDirectRenderingProperty, value); }
    }

    private static void HandleUseDashesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Dash style is part of each pen, so both pens are rebuilt when it changes.
      RecreateMinorPen(d, e);
      RecreateMajorPen(d, e);
    }

    public bool UseDashes
    {
      get { return (bool)GetValue(UseDashesProperty); }
      set { SetValue(UseDashesProperty, value); }
    }

    public DirectRenderingAlignmentGridBorder()
    {
      // Pens are built from the default property values, since the change callbacks do not fire
      // for defaults.
      CreateMinorPen();
      CreateMajorPen();
    }

    private Pen MinorLinePen
    {
      get { return _minorLinePen; }
      set
      {
        // Pens are frozen and compared with Equals, so a rebuilt pen with the same values may
        // still count as a change and invalidate the grid.
        if (Equals(_minorLinePen, value))
          return;
        _minorLinePen = value;
        InvalidateGrid();
      }
    }

    private Pen MajorLinePen
    {
      get { return _majorLinePen; }
      set
      {
        if (Equals(_majorLinePen, value))
          return;
        _majorLinePen = value;
        InvalidateGrid();
      }
    }

    /// <summary>
    /// Major lines use the minor pen when UseMajorGridLines is false, so the grid looks uniform.
    /// </summary>
    private Pen ActualMajorLinePen => UseMajorGridLines ? MajorLinePen : MinorLinePen;

    private void CreateMinorPen()
    {
      MinorLinePen = CreatePen(MinorLinesColor, UseDashes, MinorLinesThickness);
    }

    private void CreateMajorPen()
    {
      MajorLinePen = CreatePen(MajorLinesColor, UseDashes, MajorLinesThickness);
    }

    private void InvalidateGrid()
    {
      // Clearing the cached brush forces a rebuild, because the tiled brush would otherwise keep
      // the old pens or sizes.
      DrawingBrush = null;
      // Direct rendering draws in OnRender, so only a redraw is needed; the tiled brush is built
      // in MeasureOverride, so a new measure is needed.
      if (UseDirectRendering)
      {
        InvalidateVisual();
      }
      else
      {
        InvalidateMeasure();
      }
    }

    private static Pen CreatePen(Color color, bool drawDashedLines, double thickness)
    {
      Pen result;
      {
        var colorBrush0 = new SolidColorBrush(color);
        // Frozen brushes and pens can be shared across threads and drawn without change tracking.
        colorBrush0.Freeze();
        result = new Pen(colorBrush0, thickness);
      }
      // The pen is frozen only after the dash style is set, as a frozen pen cannot be changed.
      result.DashStyle = drawDashedLines ? DashStyles.Dash : DashStyles.Solid;
      result.Freeze();
      return result;
    }

    private static void DirectDcDrawing(DrawingContext drawingContext, double majorGridLines, Size gridCellSize, Size borderSize, Pen majorLinePen, Pen minorLinePen)
    {
      // draw minor grid lines
      for (var minor = 0D; minor <= borderSize.Width; minor += majorGridLines)
      {
        // Minor lines in each major span stop before the next major line, so major positions are
        // never drawn twice with the minor pen.
        var minorMax = Math.Min(minor + majorGridLines, borderSize.Width);
        // The first minor line sits one cell past the span start; the start itself is a major line
        // or the edge.
        var startX = minor + gridCellSize.Width;
        for (; startX.IsLessThan(minorMax); startX += gridCellSize.Width)
          drawingContext.DrawLine(minorLinePen, new Point(startX, 0), new Point(startX, borderSize.Height));
      }

      for (var minor = 0D; minor <= borderSize.Height; minor += majorGridLines)
      {
        var minorMax = Math.Min(minor + majorGridLines, borderSize.Height);
        var startY = minor + gridCellSize.Height;
        for (; startY.IsLessThan(minorMax); startY += gridCellSize.Height)
          drawingContext.DrawLine(minorLinePen, new Point(0, startY), new Point(borderSize.Width, startY));
      }

      // draw major grid lines
      for (var x = majorGridLines; x.IsLessThan(borderSize.Width); x += majorGridLines)
      {
        drawingContext.DrawLine(majorLinePen, new Point(x, 0), new Point(x, borderSize.Height));
      }

      for (var y = majorGridLines; y.IsLessThan(borderSize.Height); y += majorGridLines)
      {
        drawingContext.DrawLine(majorLinePen, new Point(0, y), new Point(borderSize.Width, y));
      }
    }

    /// <summary>Gets or sets a brush that is used to draw the grid.</summary>
    /// <value>The drawing brush.</value>
    private DrawingBrush DrawingBrush { get; set; }

    /// <summary>
    /// When implemented in a derived class, returns class-specific <see cref="T:System.Windows.Size" /> value for custom layout.
    /// </summary>
    /// <param name="constraint">The size constraint.</param>
    /// <returns>The <see cref="T:System.Windows.Size" /> that this method determines.</returns>
    protected override Size MeasureOverride(Size constraint)
    {
      // When we do not need direct rendering, then we create a background for the border to allow the outer border
      // to have an unconstrained native grid (which can render the visuals). This reduces the amount of drawing, and
      // so fixes the associated performance drop. If direct rendering is needed, then the background will remain empty;
      // in this case, the border will only serve as a clipping area for direct rendering.
      if (!UseDirectRendering && DisplayGrid)
      {
        // The brush is cached; any grid or pen change clears it through InvalidateGrid so it is
        // rebuilt on the next measure.
        if (DrawingBrush == null)
        {
          var gridDrawingBrush = new DrawingBrush();
          gridDrawingBrush.TileMode = TileMode.Tile;
          gridDrawingBrush.ViewportUnits = BrushMappingMode.Absolute;
          // One tile spans one major grid square, so the tiled brush repeats every MajorGridLines
          // units in both directions.
          gridDrawingBrush.Viewport = new Rect(new Size(MajorGridLines, MajorGridLines));
          gridDrawingBrush.Stretch = Stretch.None;
          // The major pen falls back to the minor pen when major lines are off, so tile edges look
          // like ordinary minor lines.
          gridDrawingBrush.Drawing = BuildTileDrawingGeometry(MinorLinePen, ActualMajorLinePen);
          DrawingBrush = gridDrawingBrush;
        }
      }
      else if (DebugTools.DevAssert(DrawingBrush == null).Failed)
      {
        DrawingBrush = null;
      }

      // With direct rendering or a hidden grid the background becomes null, leaving the border
      // only as a clip area.
      Background = DrawingBrush;

      return base.MeasureOverride(constraint);
    }

    /// <summary>
    /// Build composite geometry, used for drawing the column and Row tile background.
    /// </summary>
    /// <param name="minorLinePen">The minor line pen.</param>
    /// <param name="majorLinePen">The major line pen.</param>
    /// <returns></returns>
    private DrawingGroup BuildTileDrawingGeometry(Pen minorLinePen, Pen majorLinePen)
    {
      // Zero or negative sizes would give an endless or empty tile, so no drawing is returned and
      // the background stays empty.
      if (DebugTools.DevAssert(GridCellSize.Height > 0 && MajorGridLines > 0).Failed)
        return null;

      var patternGroup = new DrawingGroup();
      var rowHeight = GridCellSize.Height;
      var columnWidth = GridCellSize.Width;

      // create rect using major grid lines as the origin and height.
      Rect majorRect = new Rect(0, 0, MajorGridLines, MajorGridLines);
      var guidelines = new GuidelineSet();

      // Number of cells per major span; for example a span of 100 with cells of 20 gives 5, so
      // minor lines go at 20, 40, 60 and 80.
      var index = (int)Math.Round(majorRect.Height / rowHeight);
      var columnIndex = columnWidth > 0 ? (int)Math.Round(majorRect.Width / columnWidth) : 0;

      // minor line starting at one because we work on 2 loop at same time
      // not using <= index because AddGeometryMinorLineX/Y will draw intersection twice (second time on the line before) that mess with minor pen opacity.
      1.UpTo(columnIndex - 1, i => AddGeometryMinorLineX(columnWidth * i));
      1.UpTo(index - 1, i => AddGeometryMinorLineY(rowHeight * i));

      // add 4 side and set the guide line.
      patternGroup.Children.Add(new GeometryDrawing
      {
        Pen = majorLinePen,
        Geometry = new LineGeometry(majorRect.TopLeft, majorRect.TopRight)
      });
      patternGroup.Children.Add(new GeometryDrawing
      {
        Pen = majorLinePen,
        Geometry = new LineGeometry(majorRect.BottomLeft, majorRect.BottomRight)
      });
      patternGroup.Children.Add(new GeometryDrawing
      {
        Pen = majorLinePen,
        Geometry = new LineGeometry(majorRect.TopLeft, majorRect.BottomLeft)
      });
      patternGroup.Children.Add(new GeometryDrawing
      {
        Pen = majorLinePen,
        Geometry = new LineGeometry(majorRect.TopRight, majorRect.BottomRight)
      });
      // Guidelines sit on the centre of each line so WPF snaps it to device pixels and keeps thin
      // lines sharp.
      guidelines.GuidelinesX.Add(majorRect.Left + majorLinePen.Thickness / 2);
      guidelines.GuidelinesX.Add(majorRect.Right + majorLinePen.Thickness / 2);
      guidelines.GuidelinesY.Add(majorRect.Top + majorLinePen.Thickness / 2);
      guidelines.GuidelinesY.Add(majorRect.Bottom + majorLinePen.Thickness / 2);

      patternGroup.GuidelineSet = guidelines;

      // Frozen, the tile can be shared by the brush without change tracking.
      patternGroup.Freeze();
      return patternGroup;

      void AddGeometryMinorLineX(double x)
      {
        patternGroup.Children.Add(new GeometryDrawing
        {
          Pen = minorLinePen,
          Geometry = new LineGeometry(new Point(x, majorRect.Top),
            new Point(x, majorRect.Bottom))
        });
        guidelines.GuidelinesX.Add(x + minorLinePen.Thickness / 2);
      }

      void AddGeometryMinorLineY(double y)
      {
        patternGroup.Children.Add(new GeometryDrawing
        {
          Pen = minorLinePen,
          Geometry = new LineGeometry(new Point(majorRect.Left, y),
            new Point(majorRect.Right, y))
        });
        guidelines.GuidelinesY.Add(y + minorLinePen.Thickness / 2);
      }
    }

    /// <summary>
    /// When implemented in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
    /// </summary>
    /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
    protected override void OnRender(DrawingContext drawingContext)
    {
      if (UseDirectRendering && DisplayGrid)
      {
        // Skips drawing before layout has given a size, or when the span is NaN or not positive,
        // which would make the loops run forever.
        if (!RenderSize.IsEmpty &&
            DebugTools.DevAssert(MajorGridLines.IsValid() && MajorGridLines > 0).Passed)
        {
          DirectDcDrawing(drawingContext, MajorGridLines, GridCellSize, RenderSize, ActualMajorLinePen, MinorLinePen);
        }
      }

      base.OnRender(drawingContext);
    }
  }
}
