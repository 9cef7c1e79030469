/*
 * Builds contour plots from several kinds of 3D plot input. Contour extends Plot3D and stores the
 * requested levels. plot_Contour chooses a ContourMain input by m_plotType, checks the data's
 * shape for the grid cases, and then passes the levels to getContours. The helper types are
 * BoolMap, a column-major bit grid, shpPoint3D, a mutable point, LRect3, a box with cached
 * extents, and glMesh, a row-major vertex grid that can rescale a vertex into the cube from -1 to
 * 1.
 */
using System.Collections;
using Lorrevex;
using mpl = Mpl.Run;

namespace Efi
{
  // --------------------------------------------------------------

  class BoolMap
  {
    int myNcols;
    int myNrows;
    BitArray myBoolMap;

    public BoolMap(int ncols, int nrows)
    {
      myNcols = ncols; myNrows = nrows;
      // Bits are laid out column by column, so the index is col * nrows + row. With 3 rows, column
      // 2 and row 1 give bit 7.
      myBoolMap = new BitArray(ncols * nrows);
      zero();
    }
    public void zero()
    {
      myBoolMap.SetAll(false);
    }
    public void setBit(int col, int row)
    {
      if (col >= myNcols || row >= myNrows)
        mpl.AppException.Raise("index out of bounds");
      int i = col * myNrows + row;
      myBoolMap.Set(i, true);
    }
    public bool bitSet(int col, int row)
    {
      if (col >= myNcols || row >= myNrows)
        mpl.AppException.Raise("index out of bounds");
      int i = col * myNrows + row;
      return myBoolMap.Get(i);
    }
  }

  // --------------------------------------------------------------

  public class shpPoint3D
  {
    double x, y, z;
    public shpPoint3D()
    {
      x = y = z = 0;
    }
      /// <summary>
      /// Copies the coordinates, so the new point does not share state with p.
      /// </summary>
      public shpPoint3D (shpPoint3D p)
      {
          X(p.X());
          Y(p.Y());
          Z(p.Z());
      }
    public shpPoint3D(double x, double y, double z)
    {
        X(x);
        Y(y);
        Z(z);
    }

    public double X() { return x; }
    public double Y() { return y; }
    public double Z() { return z; }
    public void X(double x_) { x = x_; }
    public void Y(double y_) { y = y_; }
    public void Z(double z_) { z = z_; }
  }

  public class LRect3
  {
    public double xmin, xmax, ymin, ymax, zmin, zmax;
    /// <summary>
    /// Only the six-argument constructor computes these extents. The default constructor leaves
    /// them at 0.
    /// </summary>
    public double Dx, Dy, Dz;
    public LRect3()
    {
      xmin = xmax = ymin = ymax = zmin = zmax = 0;
    }
    public LRect3(double xmin_, double xmax_, double ymin_, double ymax_, double zmin_, double zmax_)
    {
      xmin = xmin_; xmax = xmax_; ymin = ymin_; ymax = ymax_; zmin = zmin_; zmax = zmax_;
      Dx = xmax - xmin; Dy = ymax - ymin; Dz = zmax - zmin;
    }
  }

  public class glMesh
  {
    LRect3 rect;
    public int m_rows, m_cols;
    shpPoint3D[] m_vertices;
    public glMesh(LRect3 rc, int rows, int cols, shpPoint3D[] vertices)
    {
      rect = rc; m_rows = rows; m_cols = cols; m_vertices = vertices;
    }
    public double getZ(int row, int col)
    {
      // Vertices are stored row by row, so the index is row * m_cols + col. setZ and Vertex use
      // the same layout.
      return m_vertices[row * m_cols + col].Z();
    }
    public void setZ(int row, int col, double z)
    {
      m_vertices[row * m_cols + col].Z(z);
    }
    public LRect3 Rect()
    {
      return rect;
    }
    public shpPoint3D Vertex(int row, int col)
    {
      return m_vertices[row * m_cols + col];
    }
    /// <summary>
    /// The arguments are in (col, row) order, the reverse of Vertex(row, col).
    /// </summary>
    public shpPoint3D NormalizedVertex(int col, int row)
    {
      LRect3 r = Rect();
      // The vertex is copied so that rescaling leaves the mesh's own vertex unchanged.
      shpPoint3D p1 = new shpPoint3D(Vertex(row, col));

      // Maps xmin to -1 and xmax to 1. With xmin 0, Dx 10 and x 5, the result is 0. A zero extent
      // gives an infinite or NaN coordinate.
      p1.X(-1 + 2 * (p1.X() - r.xmin) / r.Dx);
      p1.Y(-1 + 2 * (p1.Y() - r.ymin) / r.Dy);
      p1.Z(-1 + 2 * (p1.Z() - r.zmin) / r.Dz);
      return p1;
    }
  }

  // --------------------------------------------------------------

  public class Contour : Plot3D
  {
    /// <summary>
    /// Kept untyped and handed to getContours unchanged.
    /// </summary>
    object m_levels;
    public Contour(int origin, object exp, object scale, object limits, object gridn, object levels, object[] param)
       : base(origin, exp, scale, limits, gridn, param)
    {
      m_levels = levels;
    }
    public Lorrevex.MatVal plot_Contour()
    {
      switch (m_plotType)
      {
        // The grid is element [1] of the explicit surface result. This case uses the fixed
        // NumVal(1, 0, Dim.identity) in place of m_scale.
        case -2:
          return new ContourMain(
            (Lorrevex.MatVal)explicitSurface_rangized(true)[1],
            m_origin,
            m_limits,
            new NumVal(1, 0, Dim.identity)).getContours(m_levels);

        // A parametric surface
        case 1:
          return new ContourMain(
            (Lorrevex.MatVal)parametricSurface()[1],
            m_origin,
            m_limits,
            new NumVal(1, 0, Dim.identity)).getContours(m_levels);

        // A function
        case 2:
          // Passes the function and the grid count m_gridn instead of data that is already
          // sampled.
          return new ContourMain(
            m_F,
            m_gridn,
            m_limits,
            m_scale).getContours(m_levels);

        // A "MatVal" rectangular grid
        case 3:
        case 4:
          // Cases 3 and 4 share these checks: the matrix must be uniform scalar and at least 2 by
          // 2.
          if (!m_mdata.IsUniformScalar)
            mpl.AppException.Raise("plot3D non uniform data");
          if (m_mdata.Rows < 2 || m_mdata.Cols < 2)
            mpl.AppException.Raise("plot3D unsupported data format");
          return new ContourMain(
            m_mdata,
            m_origin,
            m_limits,
            m_scale).getContours(m_levels);

        // X, Y, Z
        case 6:
          // m_mdata must hold three matrices X, Y and Z of equal shape with at least two columns.
          // The whole m_mdata is then passed on.
          if (m_mdata.Rows != 3)
            mpl.AppException.Raise("plot3D unsupported data format");
          Lorrevex.MatVal X = m_mdata[0] as Lorrevex.MatVal;
          Lorrevex.MatVal Y = m_mdata[1] as Lorrevex.MatVal;
          Lorrevex.MatVal Z = m_mdata[2] as Lorrevex.MatVal;
          if (X.Cols != Y.Cols || X.Rows != Y.Rows)
            mpl.AppException.Raise("plot3D inconsistent Create format");
          if (X.Cols != Z.Cols || X.Rows != Z.Rows)
            mpl.AppException.Raise("plot3D inconsistent Create format");
          if (X.Cols < 2)
            mpl.AppException.Raise("plot3D unsupported data format");

          return new ContourMain(m_mdata, m_origin, m_limits, m_scale).getContours(m_levels);

        default:
          mpl.AppException.Raise("plot3D unsupported data format"); return null;
      }
    }
  }
}
