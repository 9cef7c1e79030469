/*
 * Builds a regular grid of 3D vertices, either from supplied matrix data or by sampling a
 * two-argument function, and then traces contour lines through that grid. Each constructor fills
 * m_rows, m_cols, m_rect and m_mesh, and getContours needs those fields: it hands the mesh to
 * pltContour, orders the resulting polylines by enclosed area and packs them into one result
 * vector. Function sampling runs row slices in parallel through CalculationAssistantAdHoc when
 * there are enough rows, and otherwise in a single pass. In both paths, a point where the function
 * throws makes the whole grid grow by one row and one column and be recomputed. Contour areas
 * travel through the pipeline in the Z coordinate of each contour's first vertex, so the level is
 * read from the second vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrevex;
using Mpl.Run;
using System.Threading;
using Efi.CalculationAssistant;

namespace Efi
{
    public class ContourMain
    {
        /// <summary>
        /// Marker thrown from a worker task when the function failed at a grid point.
        /// try_calc_mt_vertices compares the exception type reported by the calculation assistant
        /// with this class to tell a retryable sampling failure from any other task error.
        /// </summary>
        private class NeedToTryAgainException : Exception
        {
            public NeedToTryAgainException() : base(NEED_TRY_AGAIN_EXCEPTION_MESSAGE) { }

            const string NEED_TRY_AGAIN_EXCEPTION_MESSAGE = "NeedToTryAgain";
        }



        #region ContourMain fields
        //--------------------------------------------------------------------------------
        //                       ContourMain fields
        //--------------------------------------------------------------------------------
        Function m_F;
        /// <summary>
        /// z-value matrix kept by the data constructor; the function constructor sets it to null.
        /// AddBGpoint reads it when m_F is null.
        /// </summary>
        MatVal m_mdata;
        /// <summary>
        /// Dimension of the z values after any scale factor has been removed; storeContours2
        /// assigns it to the level vector.
        /// </summary>
        Dim m_Fdim;
        /// <summary>
        /// Dimension of explicitly supplied contour levels, set only when getContours receives a
        /// matrix of levels.
        /// </summary>
        Dim m_Ldim;
        glMesh m_mesh;
        /// <summary>
        /// Bounding box of the vertices; its z range drives the automatic choice of levels in
        /// getContours.
        /// </summary>
        LRect3 m_rect;
        /// <summary>
        /// Grid counts passed to glMesh and pltContour. In the data constructor m_rows is the
        /// number of data columns and m_cols the number of data rows. In the function constructor
        /// both may grow during retries.
        /// </summary>
        int m_rows;
        int m_cols;
        #endregion

        #region MatVal clipMatrixData(int origin, MatVal limits, MatVal data)
        //--------------------------------------------------------------------------------
        //                       MatVal clipMatrixData(int origin, MatVal limits, MatVal data)
        //--------------------------------------------------------------------------------
        MatVal clipMatrixData(int origin, MatVal limits, MatVal data)
        {
            // Starts with the full matrix and narrows it only for limits that are not NaN. Entries
            // 0 to 3 are minimum row, maximum row, minimum column and maximum column, given as
            // origin-based indices.
            int iminRow = 0;
            int imaxRow = data.Rows - 1;
            int iminCol = 0;
            int imaxCol = data.Cols - 1;
            double d = limits.get_real(0);
            // Truncates the lower limit and steps one further index out, so one extra row of
            // margin is kept below. Example: origin 0 and limit 2.5 give index 1.
            if (!double.IsNaN(d)) iminRow = (int)d - origin - 1;
            d = limits.get_real(1);
            // Rounds the upper limit up and keeps one extra row beyond it; the 0.001 keeps the int
            // cast from dropping below the ceiling value. Example: origin 0 and limit 5.2 give
            // ceiling 6, then index 7.
            if (!double.IsNaN(d)) imaxRow = (int)(Math.Ceiling(d) + 0.001) - origin + 1;
            d = limits.get_real(2);
            if (!double.IsNaN(d)) iminCol = (int)d - origin - 1;
            d = limits.get_real(3);
            if (!double.IsNaN(d)) imaxCol = (int)(Math.Ceiling(d) + 0.001) - origin + 1;
            // A window lying completely outside the data raises before clamping, so the clamping
            // below only trims a partial overlap.
            if (iminRow > data.Rows - 1 || imaxRow < 0)
                AppException.Raise("out of range clipping limits", AppException.APP_CODE.CODE_NO_HANDLING);
            if (iminCol > data.Cols - 1 || imaxCol < 0)
                AppException.Raise("out of range clipping limits", AppException.APP_CODE.CODE_NO_HANDLING);
            // Clamps the margins back into the matrix bounds.
            if (iminRow < 0) iminRow = 0;
            if (iminCol < 0) iminCol = 0;
            if (imaxRow > data.Rows - 1) imaxRow = data.Rows - 1;
            if (imaxCol > data.Cols - 1) imaxCol = data.Cols - 1;
            // At least two rows and two columns must remain to form a grid; a window collapsed to
            // a single line raises here.
            if (imaxRow <= iminRow || imaxCol <= iminCol)
                AppException.Raise("out of range clipping limits", AppException.APP_CODE.CODE_NO_HANDLING);
            // Writes the zero-based, clamped indices back into the caller's limits. The data
            // constructor then adds origin to them to get the axis range, so this side effect is
            // required.
            limits.set(0, iminRow);
            limits.set(1, imaxRow);
            limits.set(2, iminCol);
            limits.set(3, imaxCol);
            // Copies a submatrix only when a bound actually moved; the end arguments are one past
            // the last kept index. Example: a 10x10 matrix with row limits 2.5 and 5.2 at origin 0
            // keeps rows 1 through 7 and all ten columns.
            if (iminRow > 0 || imaxRow < data.Rows - 1 || iminCol > 0 || imaxCol < data.Cols - 1)
               return data.SubMatrix((uint)iminRow, (uint)(imaxRow + 1), (uint)iminCol, (uint)(imaxCol + 1));

            return data;
        }
        #endregion

        #region public ContourMain(object data_, int origin, MatVal limits, object scaleFactor)
        //--------------------------------------------------------------------------------
        //                     constructor ContourMain(object data_, int origin, MatVal limits, object scaleFactor)
        //--------------------------------------------------------------------------------
        public ContourMain(object data_, int origin, MatVal limits, object scaleFactor)
        {
            // No function in this mode, so AddBGpoint takes its matrix branch.
            m_F = null;

            // Accepts a vector of three same-shaped matrices (x, y, z) or a list of x, y, z points
            // in three columns, both handled by the coordinate branch. Any other column count is
            // taken as a plain z matrix, handled by clipMatrixData.
            MatVal m = Utl.as_matrix(data_);
            int numVertices = 0;
            double xmin = double.MaxValue, xmax = double.MinValue, ymin = double.MaxValue, ymax = double.MinValue,
                zmin = double.MaxValue, zmax = double.MinValue;
            shpPoint3D[] vertices = null;
            // One or three columns means explicit coordinates; a 1x3 row is turned into a 3x1
            // vector first so both single-vector forms take the same path.
            if (m.Cols == 1 || m.Cols == 3)
            {
                MatVal x = null, y = null;
                bool isUgly = false;
                if (m.Cols == 3 && m.Rows == 1)            // normalize so just a vertical vector of 3-vectors
                    m = m.Transpose();

                // A 3x1 vector here holds three matrices of the same shape: x coordinates, y
                // coordinates and z values.
                if (m.Cols == 1)
                {
                    // this is the mat_plot3d case, no MathCad analog
                    if (m.Rows != 3) AppException.Raise("invalid argument", AppException.APP_CODE.CODE_ARGUMENT);

                    m_mdata = Utl.as_matrix(m[2]);
                    if (!m_mdata.IsUniform)
                        AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);

                    // The z matrix is stored with x along its rows, so the mesh row count is the
                    // data column count and vice versa.
                    m_rows = m_mdata.Cols;
                    m_cols = m_mdata.Rows;

                    x = Utl.as_rmatrix(m[0]);        // x coordinates
                    y = Utl.as_rmatrix(m[1]);        // y coordinates

                    if ((x.Cols != m_mdata.Cols) || (x.Rows != m_mdata.Rows) ||
                        (y.Cols != m_mdata.Cols) || (y.Rows != m_mdata.Rows))
                        AppException.Raise("invalid argument", AppException.APP_CODE.CODE_ARGUMENT);

                    // is this fugly?
                    for (int i = 0; i < x.Rows; i++)
                    {
                        // A regular grid needs x constant along each row and y constant down each
                        // column, within 1e-12. Any deviation marks the data for resampling onto a
                        // regular grid below. The break leaves only the inner loop.
                        double basex = x.get_real(i, 0);
                        for (int j = 1; j < x.Cols; j++)
                        {
                            if (Math.Abs(x.get_real(i, j) - basex) > 1e-12)
                            {
                                isUgly = true;
                                break;
                            }
                        }
                    }
                    for (int j = 0; j < y.Cols; j++)
                    {
                        double basey = y.get_real(0, j);
                        for (int i = 1; i < y.Rows; i++)
                        {
                            if (Math.Abs(y.get_real(i, j) - basey) > 1e-12)
                            {
                                isUgly = true;
                                break;
                            }
                        }
                    }
                }
                else if (m.Cols == 3)
                {
                    // this is the MathCad "matrix of 3-vectors" case
                    if (m.Rows < 2) AppException.Raise("invalid argument", AppException.APP_CODE.CODE_ARGUMENT);
                    // Scattered points are always resampled, onto a fixed grid of 41 by 41.
                    isUgly = true;
                    x = m.Column(0);
                    y = m.Column(1);
                    m_rows = 41;
                    m_cols = 41;

                    m_mdata = m.Column(2);
                    if (!x.IsUniform)
                        AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);

                    if (!y.IsUniform)
                        AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);

                    if (!m_mdata.IsUniform)
                        AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);
                }

                // Removes the scale factor before the unit is read, so m_Fdim describes the
                // unscaled z values.
                if (scaleFactor != null)
                    m_mdata = Plot.OpScaleInverse(m_mdata, scaleFactor) as MatVal;

                // Takes the unit from the first element; the uniformity checks above make it stand
                // for every element.
                m_Fdim = ((DimVal)m_mdata[0, 0]).m_dim;
                MatVal rv = m_mdata.Canonicalize();
                if (isUgly)
                    // That's right, we're throwing away the new vertex x and y's if there were no interpolation.
                    // But it's easier to just call again than to try to recalculate the scaling factor from the
                    // input x and y values.
                {
                    // Resamples x, y and z onto a grid of m_cols by m_rows points. A null result
                    // means nothing could be mapped, and it raises.
                    MatVal rm = Graphics.map2Dpoints(x, y, rv, new NumVal(m_cols), new NumVal(m_rows)) as MatVal;
                    if (rm == null)
                        AppException.Raise("no contours found", AppException.APP_CODE.CODE_ARGUMENT);
                    x = Utl.as_rmatrix(rm[0]);
                    y = Utl.as_rmatrix(rm[1]);
                    rv = Utl.as_rmatrix(rm[2]);
                }
                // Keeps the dimension of the scaled data and attaches it to the matrix that
                // replaces it.
                Dim FDim = m_mdata.m_dim;
                m_mdata = rv;
                m_mdata.m_dim = FDim;

                // clipping check
                double minvx = limits.get_real(0);
                double maxvx = limits.get_real(1);
                double minvy = limits.get_real(2);
                double maxvy = limits.get_real(3);

                // Widens each limit by one grid step, taken from the first two samples along each
                // axis, so points one step outside the requested range are still kept.
                double minRealX = Math.Abs(x.get_real(1, 0) - x.get_real(0, 0));
                double minRealY = Math.Abs(y.get_real(0, 1) - y.get_real(0, 0));

                minvx -= minRealX;
                maxvx += minRealX;
                minvy -= minRealY;
                maxvy += minRealY;

                // isNaN stays true only if all four limits are NaN. Each NaN limit is replaced by
                // an extreme bound so comparisons never clip on that side. NaN widened by a step
                // stays NaN, so the test still works after the widening.
                bool isNaN = true;
                if (double.IsNaN(minvx)) minvx = double.MinValue; else isNaN = false;
                if (double.IsNaN(maxvx)) maxvx = double.MaxValue; else isNaN = false;
                if (double.IsNaN(minvy)) minvy = double.MinValue; else isNaN = false;
                if (double.IsNaN(maxvy)) maxvy = double.MaxValue; else isNaN = false;

                // Shrinks the grid counts by the number of x rows and y columns outside the
                // window. Example: x rows at 0 to 5 with step 1 and limits 2 to 3 widen to 1 to 4,
                // so the rows at 0 and 5 drop and m_cols goes from 6 to 4.
                if (!isNaN)
                {
                    // check all x and y arrays memberwise if need to clip
                    for (int i = 0; i < x.Rows; i++)
                    {
                        double basex = x.get_real(i, 0);
                        if (basex < minvx || basex > maxvx) m_cols--;
                    }
                    for (int j = 0; j < y.Cols; j++)
                    {
                        double basey = y.get_real(0, j);
                        if (basey < minvy || basey > maxvy) m_rows--;
                    }
                }
                // A window that excludes every row or every column raises here.
                if (m_rows == 0 || m_cols == 0)
                    AppException.Raise("out of range clipping limits", AppException.APP_CODE.CODE_NO_HANDLING);

                // Walks the grid with y columns outer and x rows inner, so vertices come out row
                // by row in y with x varying fastest. Out-of-window points are skipped, and the
                // bounding box is accumulated from kept points only.
                vertices = new shpPoint3D[m_rows * m_cols];
                for (int i = 0; i < y.Cols; i++)
                    for (int j = 0; j < x.Rows; j++)
                    {
                        double basey = y.get_real(j, i);
                        if (basey < minvy || basey > maxvy)
                            continue; // clip
                        double basex = x.get_real(j, i);
                        if (basex < minvx || basex > maxvx)
                            continue; // clip
                        ymin = ymin < basey ? ymin : basey;
                        ymax = ymax > basey ? ymax : basey;
                        xmin = xmin < basex ? xmin : basex;
                        xmax = xmax > basex ? xmax : basex;
                        double basez = rv.get_real(j, i);
                        zmin = zmin < basez ? zmin : basez;
                        zmax = zmax > basez ? zmax : basez;
                        vertices[numVertices] = new shpPoint3D(basex, basey, basez);
                        numVertices++;
                    }
                // Kept points must fill the reduced grid exactly, because the mesh takes m_rows
                // times m_cols vertices; any other count raises.
                if (numVertices != m_rows * m_cols)
                    AppException.Raise("plot3D inconsistent Create format", AppException.APP_CODE.CODE_ARGUMENT);
            }
            else
            {
                // old ugly case with outer product and matrix[row, col] layout in line with math description
                m_mdata = clipMatrixData(origin, limits, m);
                // Clipping has already run before scaling, and it rewrote limits to the zero-based
                // indices used for the axis ranges below.
                if (scaleFactor != null)
                    m_mdata = Plot.OpScaleInverse(m_mdata, scaleFactor) as MatVal;
                if (!m_mdata.IsUniform)
                    AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);

                // Rows of the z matrix run along x and columns along y, and a usable mesh needs at
                // least two of each.
                m_rows = m_mdata.Cols;
                m_cols = m_mdata.Rows;
                if (m_rows < 2 || m_cols < 2) AppException.Raise("invalid argument", AppException.APP_CODE.CODE_ARGUMENT);

                // Axis ranges are index positions: the clipped index plus origin. Example: origin
                // 1 and kept rows 1 to 7 give x from 2 to 8.
                xmin = limits.get_real(0) + origin;
                xmax = limits.get_real(1) + origin;
                ymin = limits.get_real(2) + origin;
                ymax = limits.get_real(3) + origin;

                zmin = double.MaxValue;
                zmax = double.MinValue;

                double dx = 1.0;        // ignored for old cases, I think
                double dy = 1.0;
                // This variable holds the current y coordinate, starting at ymin and advancing one
                // unit per data column.
                double x = ymin;
                vertices = new shpPoint3D[m_rows * m_cols];
                // layout is matrix [j, i] == m[y][x]: [row, col] == [z index, x index]
                for (int j = 0; j < m_mdata.Cols; j++)
                {
                    // Each data column becomes one mesh row. x steps by one per data row, so
                    // vertex k of a row sits at xmin plus k.
                    double basex = xmin;
                    for (int i = 0; i < m_mdata.Rows; i++)
                    {
                        double basez = m_mdata.get_real_mixed(i, j);  // automatically transposes column-major base matrix to row-major in vertices
                        zmin = zmin < basez ? zmin : basez;
                        zmax = zmax > basez ? zmax : basez;
                        vertices[numVertices] = new shpPoint3D(basex, x, basez);
                        basex += dx;
                        numVertices++;
                    }
                    x += dy;
                }
            }
            // Both branches end here with the bounding box and a full vertex array; glMesh takes
            // the counts as rows, then columns.
            m_rect = new LRect3(xmin, xmax, ymin, ymax, zmin, zmax);
            m_mesh = new glMesh(m_rect, m_rows, m_cols, vertices);
        }
        #endregion

        #region public ContourMain(object F_, object grid_, MatVal limits, object scaleFactor)
        //--------------------------------------------------------------------------------
        //                     constructor ContourMain(object F_, object grid_, MatVal limits, object scaleFactor)
        //--------------------------------------------------------------------------------
        public ContourMain(object F_, object grid_, MatVal limits, object scaleFactor)
        {
            // No stored matrix in this mode; m_F supplies the values for sampling, gradients and
            // AddBGpoint.
            m_mdata = null;
            Function F = F_ as Function;
            m_F = F;
            // grid_ is read as an integer vector: the first entry is the number of x samples
            // (columns), the second the number of y samples (rows).
            MatVal grt = Utl.as_ivector(grid_);
            m_cols = (int)grt.get_real(0);
            m_rows = (int)grt.get_real(1);

            double xmin = limits.get_real(0);
            double xmax = limits.get_real(1);
            double ymin = limits.get_real(2);
            double ymax = limits.get_real(3);

            // Missing limits default to the square -10 to 10; a range that is empty or reversed
            // raises.
            if (double.IsNaN(xmin)) xmin = -10;
            if (double.IsNaN(xmax)) xmax = 10;
            if (double.IsNaN(ymin)) ymin = -10;
            if (double.IsNaN(ymax)) ymax = 10;
            if (xmin >= xmax || ymin >= ymax)
                AppException.Raise("plot3D invalid limits vector", AppException.APP_CODE.CODE_NO_HANDLING);

            int numVertices = 0;
            shpPoint3D[] vertices = null;

            double minZ = 0;
            double maxZ = 0;

            // One probe at the lower-left corner checks that the function returns a number and
            // captures its unit before any grid is built.
            NumVal x = new NumVal(xmin);
            NumVal y = new NumVal(ymin);
            object rv = m_F.Call(x, y);
            if (!(rv is NumVal))
                AppException.Raise("invalid argument", AppException.APP_CODE.CODE_ARGUMENT);
            Dim FDim = Utl.as_scalar(rv).m_dim;

            if (scaleFactor != null)
                rv = Plot.OpScaleInverse(rv, scaleFactor) as NumVal;

            // m_Fdim is the unit after the scale factor is removed, while FDim, the raw unit, is
            // what every grid point is checked against.
            m_Fdim = Utl.as_scalar(rv).m_dim;
            // For a dimensionless function and a dimensionless scale factor, the scale is applied
            // numerically by dividing every z value by pws. A zero factor falls back to 1 so the
            // division stays defined.
            double pws = 1.0;
            if (!Dim.IsDimensioned(FDim) && scaleFactor != null &&
                !Dim.IsDimensioned(Utl.as_scalar(scaleFactor).m_dim))
            {
                pws = Utl.as_scalar(scaleFactor).Real;
                if (pws == 0) pws = 1;
            }
            // try multithreaded calculation if it's faster
            if (!try_calc_mt_vertices(xmin, xmax, ymin, ymax, FDim, pws,
                int.MaxValue, ref numVertices, ref minZ, ref maxZ, ref vertices))
            {
                // try_calc_mt_vertices returns false only when it did not attempt the work, so
                // reaching here means single-threaded sampling. numVertices serves as the retry
                // counter shared by both paths. With int.MaxValue as the limit, retries go on
                // until success, cancellation or a non-retryable exception.
                if (Rts.IsCancellationRequested())
                    throw new AbortRequestedException();

                // fallback if we can't do mt or it failed
                calculate_vertices_attempt(xmin, xmax, ymin, ymax, FDim, pws, int.MaxValue, ref numVertices, ref minZ, ref maxZ, ref vertices);
            }

            // The rectangle uses the final limits and the sampled z range; after retries, m_rows
            // and m_cols may be larger than the requested grid.
            m_rect = new LRect3(xmin, xmax, ymin, ymax, minZ, maxZ);
            m_mesh = new glMesh(m_rect, m_rows, m_cols, vertices);
        }
        #endregion





        #region void calculateVertices(int rows, int cols, int startRow, int endRow, CancellationToken token, double xmin, double xmax, double ymin, double ymax, Dim fdim, double pws, Function F,
        //                                     ref double minZ, ref double maxZ, ref shpPoint3D[] vertices, ref bool retVal, out Exception outExc)
        //--------------------------------------------------------------------------------
        //                       void calculateVertices(int rows, int cols, int startRow, int endRow, CancellationToken token, double xmin, double xmax, double ymin, double ymax, Dim fdim, double pws, Function F,
        //                                     ref double minZ, ref double maxZ, ref shpPoint3D[] vertices, ref bool retVal, out Exception outExc)
        //--------------------------------------------------------------------------------
        private void calculate_vertices_attempt(double xmin, double xmax, double ymin, double ymax, Dim fdim, double pws,
            int max_tries, ref int ntries, ref double minZ, ref double maxZ, ref shpPoint3D[] vertices)
        {
            // Retries the full grid until calculateVertices succeeds. Each failure, meaning the
            // function threw at some point, increments ntries and enlarges the grid by one row and
            // one column, so the sample positions shift. Once ntries passes max_tries, the last
            // captured exception is rethrown.
            bool retVal = false;
            Exception outExc = null;
            do
            {
                if (Rts.IsCancellationRequested())
                    throw new AbortRequestedException();

                // A fresh array on each attempt, sized for the current, possibly enlarged grid.
                vertices = new shpPoint3D[m_rows * m_cols];
                // Computes the whole grid as one slice, rows 0 through m_rows - 1 inclusive, with
                // no token to stop it; cancellation is polled only between attempts.
                calculateVertices(m_rows, m_cols, 0, m_rows - 1,
                    CancellationToken.None, xmin, xmax, ymin, ymax, fdim, pws,
                    m_F, ref minZ, ref maxZ, ref vertices, ref retVal, out outExc);
                if (!retVal)
                {
                    if (++ntries > max_tries)
                    {
                        throw outExc;
                    }
                    m_rows++;
                    m_cols++;
                }

            } while (!retVal);
        }

        private bool try_calc_mt_vertices(double xmin, double xmax, double ymin, double ymax, Dim fdim, double pws,
            int max_tries, ref int ntries, ref double minZ, ref double maxZ, ref shpPoint3D[] vertices)
        {
            // Declines by returning false when there are fewer rows than worker threads or no
            // assistant instance. Once it starts, it either returns true with the vertices filled
            // or throws.
            if (m_rows < CalculationAssistantAdHoc.Threads)
                return false;

            int nthread = CalculationAssistantAdHoc.Threads;
            var calcAsst = CalculationAssistantAdHoc.Instance();
            if (calcAsst == null)
                return false;

            bool retOK = false;
            do
            {
                // Each pass rebuilds the row split, the shared vertex array and the per-task
                // result slots, since the grid may have grown on the previous pass.
                List<Interval> intervals = Interval.splitRange(0, m_rows, nthread);
                retOK = false;
                vertices = new shpPoint3D[m_rows * m_cols];
                ThreadAbortException abortException = null;
                // Per-task results go into slots indexed by task number, so tasks never share a
                // min, max or flag variable.
                double[] zMin_arr = new double[nthread];
                double[] zMax_arr = new double[nthread];
                bool[] retVal_arr = new bool[nthread];
                Exception[] outExc_arr = new Exception[nthread];
                int _firstErrorReportIdx = -1;
                try
                {
                    List<TaskDefinition> taskDefinitions = new List<TaskDefinition>(intervals.Count);
                    for (int i = 0; i < intervals.Count; i++)
                    {
                        taskDefinitions.Add(new TaskDefinition()
                        {
                            taskAction = delegate (object source, object destination, CancellationToken token)
                            {
                                // Each task reads its slice and the sampling limits from inData,
                                // and its index and the shared vertex array from outData.
                                // calculateVertices starts writing at startRow times cols, so each
                                // slice fills its own range of that array without locking.
                                object[] srcs = source as object[];
                                object[] dests = destination as object[];
                                // The grid size is read from the fields when the task runs; they
                                // change only after StartTasks returns, between passes.
                                int rows = m_rows;
                                int cols = m_cols;
                                int start_i = (int)(srcs[0]), end_i = (int)(srcs[1]);
                                double _xmin = (double)(srcs[2]), _xmax = (double)(srcs[3]),
                                    _ymin = (double)(srcs[4]), _ymax = (double)(srcs[5]);
                                Dim _fdim = srcs[6] as Dim;
                                double _pws = (double)(srcs[7]);
                                Function fd = m_F;


                                double _minZ = 0, _maxZ = 0;
                                shpPoint3D[] _vertices = dests[1] as shpPoint3D[];
                                int _idx = (int)(dests[0]);
                                bool _retVal = false;
                                Exception _outExc = null;
                                calculateVertices(rows, cols, start_i, end_i,
                                    token, _xmin, _xmax, _ymin, _ymax, _fdim, _pws,
                                    fd, ref _minZ, ref _maxZ, ref _vertices, ref _retVal, out _outExc);
                                zMin_arr[_idx] = _minZ;
                                zMax_arr[_idx] = _maxZ;
                                retVal_arr[_idx] = _retVal;
                                outExc_arr[_idx] = _outExc;

                                // A function failure is recorded in the slots, and the first
                                // failing task index is kept through an atomic compare-exchange.
                                // The marker exception then makes the assistant report a failure
                                // for the pass.
                                if (!_retVal && _outExc != null)
                                {
                                    Interlocked.CompareExchange(ref _firstErrorReportIdx, _idx, -1);
                                    throw new NeedToTryAgainException();
                                }

                                return;
                            },
                            inData = new object[]{intervals[i].index_start, intervals[i].index_end,
                                    xmin, xmax, ymin, ymax, fdim, pws },
                            outData = new object[] { i, vertices } // idx, vertices
                        });
                    }
                    // start and wait. Return when all threads are done.
                    calcAsst.StartTasks(taskDefinitions);
                }
                catch (ThreadAbortException taex)
                {
                    // On thread abort the tasks are stopped, and the abort is rethrown from
                    // finally after the assistant is released.
                    calcAsst.Abort();
                    abortException = taex;
                }
                finally
                {
                    if (abortException != null)
                    {
                        calcAsst.Release();
                        throw abortException;
                    }
                    else
                    {
                        Exception checkException;
                        // A marker exception means at least one grid point failed. The try is
                        // counted, then either the first failing task's own exception is rethrown
                        // after max_tries, or the grid grows and the loop runs again. Any other
                        // task exception is rethrown after release.
                        if (calcAsst.HasException(out checkException))
                        {
                            if (checkException.GetType() == typeof(NeedToTryAgainException))
                            {
                                if (++ntries > max_tries)
                                {
                                    calcAsst.Release();
                                    throw outExc_arr[_firstErrorReportIdx];
                                }
                                m_rows++;
                                m_cols++;
                            }
                            else
                            {
                                calcAsst.Release();
                                throw checkException;
                            }
                        }
                        else
                        {
                            // With no task exception, the overall z range is the min and max over
                            // the task slots. The pass counts as complete only if every task
                            // returned true.
                            minZ = zMin_arr.Min();
                            maxZ = zMax_arr.Max();
                            retOK = retVal_arr.All(b => b);
                            calcAsst.Release();
                        }
                    }
                }
            } while (!retOK);
            return true;
        }

        /// <summary>
        /// Samples F on a rows by cols grid spanning xmin to xmax and ymin to ymax, for rows
        /// startRow through endRow inclusive, and writes vertices row-major with x varying fastest.
        /// Example: xmin -10, xmax 10 and cols 21 give dx 1, and row 3 starts at vertex index 63.
        /// </summary>
        private static void calculateVertices(int rows, int cols, int startRow, int endRow, CancellationToken token,
            double xmin, double xmax, double ymin, double ymax, Dim fdim, double pws, Function F,
            ref double minZ, ref double maxZ, ref shpPoint3D[] vertices, ref bool retVal, out Exception outExc)
        {
            outExc = null;
            retVal = false;

            double dx = (xmax - xmin) / (cols - 1);
            double dy = (ymax - ymin) / (rows - 1);
            // The range starts at the extreme values so the first sample replaces both.
            minZ = double.MaxValue;
            maxZ = double.MinValue;

            // The two argument objects are reused for every call by overwriting their real parts.
            NumVal x = new NumVal(xmin);
            NumVal y = new NumVal(ymin);

            int vertIndex = startRow * cols;
            double _y = ymin + startRow * dy;

            for (int i = startRow; i <= endRow; i++)
            {
                // A cancelled token ends the loops early; the method still finishes by setting
                // retVal to true.
                if (token.IsCancellationRequested)
                    break;

                double _x = xmin;
                for (int j = 0; j < cols; j++)
                {
                    if (token.IsCancellationRequested)
                        break;

                    x.Data.rp = _x;
                    y.Data.rp = _y;
                    NumVal nv;
                    try
                    {
                        // Any exception from the call, including the non-scalar check, is captured
                        // in outExc, and the method returns with retVal false; callers treat that
                        // as the signal to enlarge the grid and retry.
                        nv = Utl.as_scalar(F.Call(x, y));
                        if (nv == null)
                            AppException.Raise("plot3D function must return scalar or 3 element vector", AppException.APP_CODE.CODE_ARGUMENT);
                    }
                    catch (Exception inner)
                    {
                        outExc = inner;
                        return;
                    }
                    // A unit mismatch is raised outside the try, so it propagates to the caller
                    // instead of triggering a retry.
                    if (!Dim.Eq_b(fdim, nv.m_dim))
                        AppException.Raise("inconsistent units", AppException.APP_CODE.CODE_ARGUMENT);

                    // Example: with pws 2, a function value of 10 is stored as z 5.
                    double zval = Utl.as_real(nv) / pws;
                    minZ = minZ < zval ? minZ : zval;
                    maxZ = maxZ > zval ? maxZ : zval;
                    vertices[vertIndex++] = new shpPoint3D(_x, _y, zval);
                    _x += dx;
                }
                _y += dy;
            }
            retVal = true;
        }
        #endregion

        #region public MatVal getContours(object levels_)
        //--------------------------------------------------------------------------------
        //                       MatVal getContours(object levels_)
        //--------------------------------------------------------------------------------
        public MatVal getContours(object levels_)
        {
            // Levels come from one of three sources. An explicit vector of values is kept as
            // given, with its unit stored in m_Ldim. A number gives the level count, at least 3.
            // Null gives 15 levels.
            double[] levels = null;
            int nl = 0;
            if (levels_ is MatVal)
            {
                MatVal mlevels = Utl.as_rvector(levels_);
                levels = new double[mlevels.Rows];
                for (int i = 0; i < mlevels.Rows; i++) levels[i] = mlevels.get_real(i);
                nl = levels.Length;
                m_Ldim = mlevels.m_dim;
            }
            else
            {
                if (levels_ is NumVal)
                {
                    nl = (int)Utl.as_pint(levels_, 4);
                    if (nl < 3)
                        nl = 3;
                }
                else if (levels_ == null)
                    nl = 15;

                // For a count or null, the z range of the mesh is handed to
                // CalculateBetterTickmarks, which may adjust both the range and the count by
                // reference before the levels are spread evenly over it.
                LevelFormat lf = new LevelFormat();
                double Vmin = m_rect.zmin;
                double Vmax = m_rect.zmax;

                lf.CalculateBetterTickmarks(ref Vmin, ref Vmax, ref nl);
                levels = new double[nl];

                // The levels include both ends. Example: a range of 0 to 10 with 6 levels gives
                // step 2 and levels 0, 2, 4, 6, 8 and 10.
                double dzeta = (Vmax - Vmin) / (nl - 1);
                for (int i = 0; i < nl; i++)
                {
                    levels[i] = Vmin + i * dzeta;
                }
            }

            // calcualte all contours
            pltContour pc = new pltContour(levels, nl, m_cols, m_rows, m_mesh);
            // pltContour gets the column count before the row count. A false result from drawConts
            // raises instead of returning an empty result.
            if (!pc.drawConts())
                AppException.Raise("no contours found");
            // resort descending according to the z-value which contains the contour area

            sortContours(pc.m_allcontours);
            // Sorting must come before storing, since sortContours writes each contour's area into
            // its first vertex's Z, and storeContours2 filters on that value.
            return storeContours2(pc.m_allcontours);
        }
        #endregion

        #region void ContourMain::sortContours(std::vector<std::vector<shpPoint3D> >& contourList)
        //--------------------------------------------------------------------------------
        //                     void ContourMain::sortContours(std::vector<std::vector<shpPoint3D> >& contourList)
        //--------------------------------------------------------------------------------
        void sortContours(List<List<shpPoint3D>> allcontours)
        {
            // Contours of fewer than two points are left unchanged and keep their original
            // first-vertex Z.
            ContourUtil cu = new ContourUtil();
            foreach (var contour in allcontours)
            {
                if (contour.Count >= 2)
                {
                    cu.MakeBLoop(m_rect, contour);     // make boundary loops anticlockwise
                    // The signed area decides orientation: a negative area means the points run
                    // the other way, so the list is reversed and the area made positive. Example:
                    // -4.5 becomes 4.5 with the point order flipped.
                    double _area = cu.polyArea(contour);
                    if (_area < 0)
                    {
                        contour.Reverse();
                        _area = -_area;
                    }
                    // Overwriting this Z is why later code reads the contour level from the second
                    // vertex.
                    contour[0].Z(_area);               // store area in Z-coordinate of 1st vertex
                }
            }
            // The final order is the reverse of what CntrComparer produces.
            allcontours.Sort(new CntrComparer());
            allcontours.Reverse();
        }
        #endregion

        #region MatVal ContourMain::storeContours1(std::vector<std::vector<shpPoint3D> >& allcontours)
        //--------------------------------------------------------------------------------
        //                     MatVal ContourMain::storeContours1(std::vector<std::vector<shpPoint3D> >& allcontours)
        //--------------------------------------------------------------------------------
        // storage of contours sorted by criterion 1
        MatVal storeContours1(List<List<shpPoint3D>> allcontours)
        {
            // Packs contours into two equally sized matrices, one for x and one for y, with one
            // column per contour padded with NaN to the length of the longest contour. A vector of
            // levels is added, and the result is a 3-element vector of these.
            int maxvertices = 0;
            foreach (var contour in allcontours)
            {
                int cntrVertices = contour.Count;
                maxvertices = maxvertices > cntrVertices ? maxvertices : cntrVertices;
            }
            int ncontours = allcontours.Count;
            double[] ca_xmat = new double[ncontours * maxvertices];
            double[] ca_ymat = new double[ncontours * maxvertices];
            double[] ca_level = new double[ncontours];

            int vert_index = 0, cntr_index = 0;
            foreach (var contour in allcontours)
            {
                // Contours with fewer than three vertices are skipped, and the column count is
                // lowered to match.
                if (contour.Count < 3)
                {
                    ncontours--;
                    continue;
                }

                ca_level[cntr_index++] = contour[1].Z();        // assumes contour start vertices are on the border
                foreach (var vertex in contour)
                {
                    ca_xmat[vert_index] = vertex.X();
                    ca_ymat[vert_index] = vertex.Y();
                    vert_index++;
                }

                // NaN padding fills the rest of the column so every contour takes exactly
                // maxvertices entries. Example: maxvertices 5 and a 3-point contour add two NaN
                // entries.
                for (int i = 0; i < maxvertices - contour.Count; i++)
                {
                    ca_xmat[vert_index] = double.NaN;
                    ca_ymat[vert_index] = double.NaN;
                    vert_index++;
                }

            }
            // first: matrix of x-coordinates == row major order, i.e. A[row, col] == A[y, x]
            MatVal rc1 = new MatVal(ca_xmat, null, maxvertices, ncontours, maxvertices);        // col major order in ctor
            // second: matrix of y-coordinates == row major order, i.e. A[row, col] == A[y, x]
            MatVal rc2 = new MatVal(ca_ymat, null, maxvertices, ncontours, maxvertices);        // col major order in ctor
            MatVal rc3 = new MatVal(ca_level);

            MatVal rc = new MatVal(3);
            rc[0] = rc1;
            rc[1] = rc2;
            rc[2] = rc3;
            return rc;
        }
        #endregion

        #region MatVal ContourMain::storeContours2(std::vector<std::vector<shpPoint3D> >& allcontours)
        //--------------------------------------------------------------------------------
        //                     MatVal ContourMain::storeContours2(std::vector<std::vector<shpPoint3D> >& allcontours)
        //--------------------------------------------------------------------------------
        // storage of contours sorted by criterion 2 in dynamic sized matrix
        MatVal storeContours2(List<List<shpPoint3D>> allcontours)
        {
            // A contour is kept only if it has at least three vertices and an area (its
            // first-vertex Z) of at least 1e-9. This first pass only counts the kept contours so
            // the result can be sized.
            double SmallContoursLevel = 0.000000001;   // remove contours with zero level
            int ncontours = allcontours.Count;
            foreach (var contour in allcontours)
            {
                if (contour.Count < 3 || contour[0].Z() < SmallContoursLevel)      // skip boundaries detected as contour or remove contours with zero level
                {
                    ncontours--;
                    continue;
                }
            }
            // When no contour survives, this raises rather than returning an empty result.
            if (ncontours <= 0)
                AppException.Raise("no contours found", AppException.APP_CODE.CODE_ARGUMENT);     // have to do throw inspite of warning

            // Result layout: one entry per kept contour, then the level vector, the gradient
            // vector and the border. Example: 3 kept contours give 6 entries, with levels at index
            // 3, gradients at 4 and the border at 5.
            MatVal rc = new MatVal(ncontours + 3);
            MatVal LevelOfContour = new MatVal(ncontours);
            MatVal ContourGradient = new MatVal(ncontours);

            ContourUtil cu = new ContourUtil();

            int cntr_cnt = 0;
            foreach (var contour in allcontours)
            {
                // Same filter as the counting pass, so cntr_cnt ends equal to ncontours.
                if ((contour.Count < 3) || contour[0].Z() < SmallContoursLevel)
                    continue;

                // first: contour coordinate matrix values must be de-interleaved
                double[] C_value = new double[2 * contour.Count];
                // All x values go first and all y values after them, so with the column-major
                // constructor each contour becomes an n by 2 matrix with x in column 0 and y in
                // column 1.
                int vert_index = 0;
                foreach (var vertex in contour)
                {
                    C_value[vert_index] = vertex.X();
                    C_value[vert_index + contour.Count] = vertex.Y();
                    vert_index++;
                }
                MatVal cntrsnd = new MatVal(C_value, null, contour.Count, 2, contour.Count);        // col major order in ctor

                rc[cntr_cnt] = cntrsnd;
                LevelOfContour[cntr_cnt] = contour[1].Z();        // assumes contour start vertices are on the border
                // The gradient is computed from the mesh and m_F, which is null for contours built
                // from data.
                ContourGradient[cntr_cnt] = cu.ContourGradient(contour, m_mesh, m_F);
                cntr_cnt++;
            }
            // The level vector gets m_Fdim, or m_Fdim divided by m_Ldim when explicit levels
            // carried a different unit.
            if (!Dim.Eq_b(m_Fdim, m_Ldim))
                LevelOfContour.m_dim = Dim.Div(m_Fdim, m_Ldim);
            else
                LevelOfContour.m_dim = m_Fdim;
            rc[cntr_cnt++] = LevelOfContour;
            rc[cntr_cnt++] = ContourGradient;
            // Border entries are taken from m_rect in the order xmin, xmax, ymin, ymax.
            MatVal border = new MatVal(4);
            border[0] = m_rect.xmin;
            border[1] = m_rect.xmax;
            border[2] = m_rect.ymin;
            border[3] = m_rect.ymax;
            // in this format must be kept one limits (different from the limits everywhere)
            // because contour can have boundary points inside the limits (after cuttings for example).
            // Also for uniquely idetification the kind of problem
            rc[cntr_cnt++] = border;

            return rc;
        }
        #endregion

        #region void ContourMain::AddBGpoint(std::vector<std::vector<shpPoint3D> >& allcontours, std::vector<int>& bCntrIdx, LRect3 rect)
        //--------------------------------------------------------------------------------
        //                       void ContourMain::AddBGpoint(std::vector<std::vector<shpPoint3D> >& allcontours, std::vector<int>& bCntrIdx, LRect3 rect)
        //--------------------------------------------------------------------------------
        // a contour is background if after removing of it, the others contours doesn't have the
        // common points. For test if a contour is background we use Helly's theorem.
        // This function put the background contour as first (behind all contour with area)
        void AddBGpoint(List<List<shpPoint3D>> allcontours, List<int> bCntrIdx, LRect3 rect)
        {
            // Asks ContourUtil for a boundary point; a NaN real part means there is none and
            // nothing is added. Otherwise the imaginary part, nudged by 1e-7 before truncation,
            // names the side, and the real part gives the position along that side.
            ContourUtil cu = new ContourUtil();
            NumVal bgpoint = cu.BGpoint(allcontours, bCntrIdx, rect);
            if (double.IsNaN(bgpoint.Data.rp)) return;
            int boundary_index = (int)(bgpoint.Data.ip + 1e-7);
            double bgpointx = bgpoint.Data.rp;
            double bgpointy = bgpointx;
            // Sides 1 and 2 fix y at ymin or ymax, with x from the real part. Sides 3 and 4 fix x
            // at xmax or xmin, with y from the real part. Any other index leaves both coordinates
            // at the real part.
            switch (boundary_index)
            {
                case 1:
                    bgpointy = rect.ymin;
                    break;
                case 2:
                    bgpointy = rect.ymax;
                    break;
                case 3:
                    bgpointx = rect.xmax;
                    break;
                case 4:
                    bgpointx = rect.xmin;
                    break;
                default:
                    break;
            }
            // The z value at that point comes from the function when there is one, and otherwise
            // from the stored matrix.
            double z = 0.0;
            if (m_F != null)
                z = Utl.as_real(m_F.Call(new NumVal(bgpointx), new NumVal(bgpointy)));
            else
            {
                int col;
                int row;
                double v_c, v_cp1;
                // In matrix mode, the index along the side is the point's fraction of rect.Dx or
                // rect.Dy scaled by the grid count. z then adds, to the value at that index, the
                // offset from the mesh vertex coordinate times the difference to the next value.
                if (boundary_index == 1)
                {
                    row = 0;
                    col = (int)((bgpointx - rect.xmin) / rect.Dx * m_cols);
                    // Side 1 reads matrix row m_rows - 1 and side 2 reads row 0, so the matrix row
                    // runs opposite to the mesh row chosen for that side.
                    v_c = m_mdata.get_real(m_rows - 1, col); v_cp1 = m_mdata.get_real(m_rows - 1, col + 1);
                    double c_x = m_mesh.Vertex(row, col).X();
                    z = v_c + (bgpointx - c_x) * (v_cp1 - v_c);
                }
                else if (boundary_index == 2)
                {
                    row = m_rows - 1;
                    col = (int)((bgpointx - rect.xmin) / rect.Dx * m_cols);
                    v_c = m_mdata.get_real(0, col); v_cp1 = m_mdata.get_real(0, col + 1);
                    double c_x = m_mesh.Vertex(row, col).X();
                    z = v_c + (bgpointx - c_x) * (v_cp1 - v_c);
                }
                else if (boundary_index == 3)
                {
                    row = (int)((bgpointy - rect.ymin) / rect.Dy * m_rows);
                    col = 0;
                    // Sides 3 and 4 likewise count matrix rows back from m_rows - 1, pairing the
                    // mesh row with its mirrored matrix row and the one after it.
                    v_c = m_mdata.get_real(m_rows - 1 - row, col); v_cp1 = m_mdata.get_real(m_rows - row, col);
                    double c_y = m_mesh.Vertex(row, col).Y();
                    z = v_c + (bgpointy - c_y) * (v_cp1 - v_c);
                }
                else if (boundary_index == 4)
                {
                    row = (int)((bgpointy - rect.ymin) / rect.Dy * m_rows);
                    col = m_cols - 1;
                    v_c = m_mdata.get_real(m_rows - 1 - row, col); v_cp1 = m_mdata.get_real(m_rows - row, col);
                    double c_y = m_mesh.Vertex(row, col).Y();
                    z = v_c + (bgpointy - c_y) * (v_cp1 - v_c);
                }
            }

            // The background contour is the whole rectangle, starting at a corner. Its first
            // vertex carries rect.Dx times rect.Dy in the slot where sorted contours hold their
            // area, and the other vertices carry the interpolated level.
            List<shpPoint3D> contour = new List<shpPoint3D>(4);
            contour.Add(new shpPoint3D(rect.xmin, rect.ymin, rect.Dx * rect.Dy));     // direction of rotation, start vertex is a boundary point, area in z coordinate
            contour.Add(new shpPoint3D(rect.xmax, rect.ymin, z));
            contour.Add(new shpPoint3D(rect.xmax, rect.ymax, z));
            contour.Add(new shpPoint3D(rect.xmin, rect.ymax, z));
            allcontours.Insert(0, contour);                         // front keeps the max area value z
        }
    }
        #endregion

}
