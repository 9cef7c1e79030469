/*
 * Geometric helpers for contour plotting over a gridded surface. ContourGradient walks a closed
 * contour and finds a left turn. It steps slightly inside the turn along the angle bisector and
 * compares the contour level with a nearby grid height, to tell whether the loop encloses a low or
 * a high. get_nearest_in_vertex_value picks that height by using segXseg to test which cell centre
 * or corner can be joined to the probe point without crossing the contour near the turn. BGpoint,
 * MakeBLoop and polyArea handle contours that end on the rectangle boundary: they choose a
 * boundary point between contour ends, close a strip with rectangle corners and measure signed
 * area.
 */
using System;
using System.Collections.Generic;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls.
    /// </summary>
    public class ContourUtil
    {
        // return value is -1 for extreme min, 1 for extreme max, -2 for other

        public int ContourGradient (List<shpPoint3D> cntr, glMesh grid, Function F)
        {
            // Function F appears to be unused
            for (int i = 0; i < cntr.Count - 2; ++i)
            {
                shpPoint3D p1 = cntr[i];
                shpPoint3D p2 = cntr[i + 1];
                shpPoint3D p3 = cntr[i + 2];
                Double dx = p2.X() - p1.X();
                Double dy = p2.Y() - p1.Y();
                // Coincident points are skipped, so the bisector below never divides by a zero
                // segment length.
                if (Math.Abs(dx) < 1.0e-7 && Math.Abs(dy) < 1.0e-7)
                    continue;
                Double dxr = p3.X() - p2.X();
                Double dyr = p3.Y() - p2.Y();
                if (Math.Abs(dxr) < 1.0e-7 && Math.Abs(dyr) < 1.0e-7)
                    continue;
                // z-component of the cross product of p1→p2 and p2→p3; positive means the contour
                // turns left at p2. For example, (0,0), (1,0), (1,1) give 1·1 − 0·0 = 1.
                Double cp = dx * dyr - dy * dxr;
                if (cp > 1.0e-5)
                {
                    //goal is to compute bisector point (xi, yi)
                    Double[] xi = { 0.0, };
                    Double[] yi = { 0.0, };
                    // The one-element arrays serve only as out targets; the bisector foot lies on
                    // segment p1–p3.
                    get_bisectorX(p1, p2, p3, out xi[0], out yi[0]);
                    // The probe point is 10% of the way from p2 toward the bisector foot, so it
                    // stays close to the vertex on the inner side of the turn.
                    Double x2 = p2.X() + 0.1 * (xi[0] - p2.X());
                    Double y2 = p2.Y() + 0.1 * (yi[0] - p2.Y());

                    // Since i ≤ Count−3, i−1 wraps only at i = 0 (to the last point), and i+3
                    // wraps only when it equals Count (to index 0).
                    Int32 ix1 = i - 1;
                    if (ix1 < 0) ix1 += cntr.Count;
                    shpPoint3D p0 = cntr[ix1];
                    ix1 = i + 3;
                    if (ix1 > cntr.Count - 1) ix1 -= cntr.Count;
                    shpPoint3D p4 = cntr[ix1];
                    Double nz = get_nearest_in_vertex_value(p0, p1, p2, p3, p4, new shpPoint3D( x2, y2, 0.0 ), grid);
                    Double z = p2.Z();
                    if (Double.IsNaN(nz)) return -2;
                    // A level above the nearby grid height means the surface drops inside the
                    // turn, reported as -1; a level below it is reported as 1.
                    if (z > nz)
                        return -1;
                    else if (z < nz)
                        return 1;
                }
            }
            return -2;
        }

        /// <summary>
        /// Finds the foot of the angle bisector at p2 on segment p1–p3 by the angle bisector
        /// theorem: the foot splits p1–p3 in the ratio r:a, so it lies b = d·r/(r+a) from p1, and q
        /// = d·a/(r+a) is the rest. Example: p1=(0,0), p2=(0,3), p3=(4,0) give r=3, a=5, d=4,
        /// q=2.5, b=1.5 and foot (1.5,0). ContourGradient calls it only for a strict turn, so a and
        /// d are nonzero there.
        /// </summary>
        void get_bisectorX (shpPoint3D p1, shpPoint3D p2, shpPoint3D p3, out Double x, out Double y)
        {
            //compute xi yi as bisector P1P2P3 at P2
            Double r = Math.Sqrt((p2.X() - p1.X()) * (p2.X() - p1.X()) + (p2.Y() - p1.Y()) * (p2.Y() - p1.Y()));
            Double a = Math.Sqrt((p3.X() - p2.X()) * (p3.X() - p2.X()) + (p3.Y() - p2.Y()) * (p3.Y() - p2.Y()));
            Double d = Math.Sqrt((p3.X() - p1.X()) * (p3.X() - p1.X()) + (p3.Y() - p1.Y()) * (p3.Y() - p1.Y()));
            Double q = d / (1 + r / a);
            Double b = d - q;
            x = (p3.X() - p1.X()) * b / d + p1.X();
            y = (p3.Y() - p1.Y()) * b / d + p1.Y();
        }

        /// <summary>
        /// Bilinear interpolation of grid heights at (x, y). It finds the cell by truncating the
        /// offset from the rectangle minimum divided by the node spacing, maps the point to local
        /// s,t in [−1,1] and blends the four corner heights with shape_Qd weights. Example: 5
        /// columns over width 8 give spacing 2, so x = xmin+5 falls in column 2 with s = −1+2·1/2 =
        /// 0.
        /// </summary>
        Double interpGridData (Double x, Double y, glMesh grid)
        {
            Double dx = grid.Rect().Dx / (grid.m_cols - 1);
            Double dy = grid.Rect().Dy / (grid.m_rows - 1);
            Int32 col = (Int32)((x - grid.Rect().xmin) / dx);
            Int32 row = (Int32)((y - grid.Rect().ymin) / dy);
            // A point on the maximum edge would index one past the last cell, so it is moved into
            // the last cell; points outside the rectangle are not adjusted.
            if (row == grid.m_rows - 1) --row;
            if (col == grid.m_cols - 1) --col;
            // The corner order (row,col), (row,col+1), (row+1,col+1), (row+1,col) must match
            // shape_Qd's node numbering.
            Double[] Z = { grid.Vertex(row, col).Z(),
                               grid.Vertex(row, col + 1).Z(), 
                               grid.Vertex(row + 1, col + 1).Z(), 
                               grid.Vertex(row + 1, col).Z() 
                            };
            Double x0 = grid.Vertex(row, col).X();
            Double y0 = grid.Vertex(row, col).Y();
            Double s = -1.0 + 2 * (x - x0) / dx;
            Double t = -1.0 + 2 * (y - y0) / dy;
            Double retval = 0.0;
            for (Int32 i = 0; i < 4; ++i)
            {
                retval += Z[i] * shape_Qd(s, t, i);
            }
            return retval;
        }

        /// <summary>
        /// Bilinear shape functions of the four-node square on [−1,1]²: node 0 at (−1,−1), 1 at
        /// (1,−1), 2 at (1,1), 3 at (−1,1). Each is 1 at its own node and 0 at the others, and the
        /// four sum to 1, so at s = t = 0 every weight is 0.25. Any node value other than 0–2 gets
        /// node 3's function.
        /// </summary>
        Double shape_Qd (Double s, Double t, Int32 node)
        {

            if (node == 0)
                return (1.0 - s) * (1.0 - t) / 4.0;
            else if (node == 1)
                return (1.0 + s) * (1.0 - t) / 4.0;
            else if (node == 2)
                return (1.0 + s) * (1.0 + t) / 4.0;
            else
                return (1.0 - s) * (1.0 + t) / 4.0;

        }

        /// <summary>
        /// Takes the grid height near probe point pi from pi's side of the contour. A sample point
        /// counts only if the segment from it to pi crosses none of the contour segments p0–p1,
        /// p1–p2, p2–p3, p3–p4. Tried in turn: the cell centre (mean of the four corners), then the
        /// corners themselves (nearest visible wins), then points a hundredth of a cell inside each
        /// corner (first visible wins). Returns NaN when none is visible.
        /// </summary>
        Double get_nearest_in_vertex_value(shpPoint3D p0, shpPoint3D p1, shpPoint3D p2, shpPoint3D p3, shpPoint3D p4, shpPoint3D pi, glMesh grid)
        {
            // Same cell lookup and last-edge adjustment as interpGridData.
            Double dx = grid.Rect().Dx / (grid.m_cols - 1);
            Double dy = grid.Rect().Dy / (grid.m_rows - 1);
            Int32 col = (Int32)((pi.X() - grid.Rect().xmin) / dx);
            Int32 row = (Int32)((pi.Y() - grid.Rect().ymin) / dy);
            if (row == grid.m_rows - 1) --row;
            if (col == grid.m_cols - 1) --col;

            Double h1, h2, xs, ys;
            shpPoint3D pCenter = new shpPoint3D(grid.Vertex(row, col).X() + dx / 2.0,
                                         grid.Vertex(row, col).Y() + dy / 2.0, 0.0);
            if ((0 == segXseg(pCenter, pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(pCenter, pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(pCenter, pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(pCenter, pi, p3, p4, out h1, out h2, out xs, out ys)))
            {
                return (grid.Vertex(row, col).Z() + grid.Vertex(row, col + 1).Z() +
                           grid.Vertex(row + 1, col + 1).Z() + grid.Vertex(row + 1, col).Z()) / 4.0;
            }
            //bisector is inside p0...p4 
            //get min of distance of [(x,y) to point i+j] where (i,j) is cell
            Double retVal = Double.NaN;
            // The first visible corner is taken without a distance test; later corners replace it
            // only when strictly closer, so on ties the earlier corner in the order (row,col),
            // (row,col+1), (row+1,col+1), (row+1,col) wins.
            Double minDist = grid.Rect().Dx + grid.Rect().Dy;
            if ((0 == segXseg(grid.Vertex(row, col), pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(grid.Vertex(row, col), pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(grid.Vertex(row, col), pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                 (0 == segXseg(grid.Vertex(row, col), pi, p3, p4, out h1, out h2, out xs, out ys)))
            {
                retVal = grid.Vertex(row, col).Z();
                // h1 is the length of the corner-to-pi segment, which segXseg sets on every call
                // before any early return.
                minDist = h1;
            }
            if ((0 == segXseg(grid.Vertex(row, col + 1), pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row, col + 1), pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row, col + 1), pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row, col + 1), pi, p3, p4, out h1, out h2, out xs, out ys)) && h1 < minDist)
            {
                minDist = h1;
                retVal = grid.Vertex(row, col + 1).Z();
            }

            if ((0 == segXseg(grid.Vertex(row + 1, col + 1), pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col + 1), pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col + 1), pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col + 1), pi, p3, p4, out h1, out h2, out xs, out ys)) && h1 < minDist)
            {
                minDist = h1;
                retVal = grid.Vertex(row + 1, col + 1).Z();
            }
            if ((0 == segXseg(grid.Vertex(row + 1, col), pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col), pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col), pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                  (0 == segXseg(grid.Vertex(row + 1, col), pi, p3, p4, out h1, out h2, out xs, out ys)) && h1 < minDist)
            {
                minDist = h1;
                retVal = grid.Vertex(row + 1, col).Z();
            }
            // No corner is visible, for instance when the contour passes between pi and every
            // corner; nudged points just inside each corner are tested in the same corner order,
            // and the first visible one returns that corner's height.
            if (Double.IsNaN(retVal))
            {
                // try points just inside each corner of the cell
                pCenter = new shpPoint3D(grid.Vertex(row, col).X() + dx / 100.0,
                                         grid.Vertex(row, col).Y() + dy / 100.0, 0.0);
                if ((0 == segXseg(pCenter, pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p3, p4, out h1, out h2, out xs, out ys)))
                {
                    return grid.Vertex(row, col).Z();
                }
                pCenter = new shpPoint3D(grid.Vertex(row, col + 1).X() - dx / 100.0,
                                         grid.Vertex(row, col + 1).Y() + dy / 100.0, 0.0);
                if ((0 == segXseg(pCenter, pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p3, p4, out h1, out h2, out xs, out ys)))
                {
                    return grid.Vertex(row, col + 1).Z();
                }
                pCenter = new shpPoint3D(grid.Vertex(row + 1, col + 1).X() - dx / 100.0,
                                         grid.Vertex(row + 1, col + 1).Y() - dy / 100.0, 0.0);
                if ((0 == segXseg(pCenter, pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p3, p4, out h1, out h2, out xs, out ys)))
                {
                    return grid.Vertex(row + 1, col + 1).Z();
                }
                pCenter = new shpPoint3D(grid.Vertex(row + 1, col).X() + dx / 100.0,
                                         grid.Vertex(row + 1, col).Y() - dy / 100.0, 0.0);
                if ((0 == segXseg(pCenter, pi, p0, p1, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p1, p2, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p2, p3, out h1, out h2, out xs, out ys)) &&
                     (0 == segXseg(pCenter, pi, p3, p4, out h1, out h2, out xs, out ys)))
                {
                    return grid.Vertex(row + 1, col).Z();
                }
                return Double.NaN;
            }
            return retVal;
        }

        /// <summary>
        /// Intersects segments p11–p12 and p21–p22 in x,y. It solves p11 + s·(p12−p11) = p21 +
        /// t·(p22−p21) by Cramer's rule and returns 1 when both s and t lie in [0,1], endpoints
        /// included, else 0. h1 and h2 are always the two segment lengths; xs, ys are the crossing
        /// point or NaN. Example: (0,0)–(2,2) and (0,2)–(2,0) give del = 8, s = t = 0.5, crossing
        /// at (1,1).
        /// </summary>
        int segXseg(shpPoint3D p11, shpPoint3D p12, shpPoint3D p21, shpPoint3D p22,
                       out Double h1, out Double h2, out Double xs, out Double ys)
        {
            // output
            xs = Double.NaN;
            ys = Double.NaN;
            Double retVal = 0;   //0->no intersect, 1->intersect
            Double x1 = p12.X() - p11.X();
            Double y1 = p12.Y() - p11.Y();
            Double x2 = p22.X() - p21.X();
            Double y2 = p22.Y() - p21.Y();
            Double dx = p21.X() - p11.X();
            Double dy = p21.Y() - p11.Y();
            Double del = x2 * y1 - y2 * x1;
            h1 = Math.Sqrt(x1 * x1 + y1 * y1);   //length (l1) of p11->p12
            h2 = Math.Sqrt(x2 * x2 + y2 * y2);   //length (l2) of p21->p22
            // Only an exactly zero determinant counts as parallel; collinear segments, even
            // overlapping ones, also report 0.
            if (Math.Abs(del) == 0.0)
                return 0; // segments are parallel (no intesect)
            Double dell = 1.0 / del;
            Double s = (x2 * dy - y2 * dx) * dell;
            Double t = (x1 * dy - y1 * dx) * dell;
            if (s < 0.0 || s > 1.0 || t < 0.0 || t > 1.0)
                retVal = 0.0;
            else
            {
                xs = p11.X() + s * x1;
                ys = p11.Y() + s * y1;
                retVal = 1.0;
            }
            return (Int32)retVal;
        }

        /// <summary>
        /// Picks a point on the rectangle boundary between contour spans. Boundaries are tried in
        /// order y = ymin (j=1), y = ymax (2), x = xmin (3), x = xmax (4), and the result pairs a
        /// coordinate along that boundary with j. With no boundary contours, or none touching any
        /// boundary, the result is (xmin, 1); it is NaN when every boundary was tried without a
        /// usable gap.
        /// </summary>
        public NumVal BGpoint(List<List<shpPoint3D>> allcontours, List<int> bCntrIdx, LRect3 rect)
        {
            if (bCntrIdx.Count == 0)
                return new NumVal(rect.xmin, 1);
            Double eps = 1.0e-4;
            List<Double[]> CL = new List<Double[]>();
            int j = 1;
            Double interp = rect.ymin;
            while (true)
            {
                if (j == 2) interp = rect.ymax;
                if (j == 3) interp = rect.xmin;
                if (j == 4) interp = rect.xmax;
                CL.Clear();
                //
                // for the first two cases, determine cntr lines crossing horizontal boundary line y = ay
                // and make list of the x values, and whether descending or ascending
                // for the last two cases determine cntr lines crossing vertical boundary line x = xy
                // and make list of the y values, and whether descending or ascending
                //
                foreach (int k in bCntrIdx)
                {
                    Double p0, p1, r0, r1;
                    List<shpPoint3D> strip = allcontours[k];
                    // On horizontal boundaries the strip's end x values give the span and their y
                    // values are tested against the line; on vertical ones the roles swap.
                    if (j < 3)    // along x axis
                    {
                        p0 = strip[0].X();
                        p1 = strip[strip.Count - 1].X();
                        r0 = strip[0].Y();
                        r1 = strip[strip.Count - 1].Y();
                    }
                    else                // along y axis
                    {
                        p0 = strip[0].Y();
                        p1 = strip[strip.Count - 1].Y();
                        r0 = strip[0].X();
                        r1 = strip[strip.Count - 1].X();
                    }
                    // A strip counts when either end lies within eps of the line. Its span then
                    // runs between the along-line coordinates of both ends, with the lower tagged
                    // −1 and the higher +1.
                    if (Math.Abs(r0 - interp) < eps || Math.Abs(r1 - interp) < eps)
                    {
                        if (p0 < p1)
                        {
                            CL.Add(new Double[2] { p0, -1 });
                            CL.Add(new Double[2] { p1, 1 });
                        }
                        else
                        {
                            CL.Add(new Double[2] { p1, -1 });
                            CL.Add(new Double[2] { p0, 1 });
                        }
                    }
                }
                //
                // no coints and we have more boundaries to try
                //
                if (CL.Count == 0 && ++j <= 4)
                    continue; // no closed cntr
                //
                // no cointnuations and this is last case
                //
                if (CL.Count == 0) return new NumVal(rect.xmin, 1.0);
                //
                // sort to order intercepts
                //
                CL.Sort(new BCntrComparer());
                //
                // first pick out 2 consecutioves intercepts where 1st is ascending and 2nd is descending
                // and find middle of this interval of the bottom interpolation line
                // 

                Double minx = 0.0;
                Boolean found = false;
                // A +1 entry followed by a −1 entry marks the gap between one span's end and the
                // next span's start, and its midpoint is used. Example: spans [1,3] and [5,8] sort
                // to (1,−1), (3,1), (5,−1), (8,1), giving 4.
                for (int i = 0; i < CL.Count - 1; i++)
                {
                    Double[] C0 = CL[i];
                    Double[] C1 = CL[i + 1];
                    if (C0[1] > 0.0 && C1[1] < 0.0) //find first where line[i] is ascending and line[i+1] is descending
                    {
                        found = true;
                        minx = 0.5 * (C0[0] + C1[0]);
                        break;
                    }
                }
                // With no such gap, the fallback is the stretch between the rectangle's lower
                // limit and the first coordinate, or else between the last coordinate and the
                // upper limit. x limits are used for j 1–2 and y limits for j 3–4.
                if (!found)
                {
                    found = true;
                    Double[] C = CL[0];     // 1st interpolated boundary pt 
                    Double[] C1 = CL[CL.Count - 1];  // last interpretlate boundaply pt
                    if (j < 3)
                    {
                        if (C[0] > rect.xmin)
                            minx = 0.5 * (C[0] + rect.xmin);
                        else if (C1[0] < rect.xmax)
                            minx = 0.5 * (C1[0] + rect.xmax);
                        else found = false;
                    }
                    else // j>2
                    {
                        if (C[0] > rect.ymin) minx = 0.5 * (C[0] + rect.ymin);
                        else if (C1[0] < rect.ymax) minx = 0.5 * (C1[0] + rect.ymax);
                        else found = false;
                    }
                }
                // The returned j tells the caller which boundary minx lies on; for j 3–4 minx is a
                // y value.
                if (found) return new NumVal(minx, j);
                // No usable gap on this boundary, so the next one is tried; the search gives up
                // after x = xmax.
                if (++j > 4) break;
            } //end of outer loop
            return new NumVal(Double.NaN);
        }

        /// <summary>
        /// Signed area of the polygon through the strip's x,y points, closed back to the first
        /// point, by the trapezoid form of the shoelace formula; it is positive for
        /// counter-clockwise order with y upward. Example: (0,0), (1,0), (1,1), (0,1) sum to 2,
        /// giving 1, and the reverse order gives −1. An empty strip gives 0.
        /// </summary>
        public Double polyArea (List<shpPoint3D> strip)
        {
            int n = strip.Count;
            Double[] xs = new Double[n + 1];
            Double[] ys = new Double[n + 1];
            int jj = 0;
            foreach (shpPoint3D sp in strip)
            {
                xs[jj] = sp.X(); ys[jj] = sp.Y(); ++jj;
            }
            // The first point is copied to the end so the last edge closes the loop without an
            // index wrap.
            xs[n] = xs[0]; ys[n] = ys[0];
            Double area = 0.0;
            for (int i = 0; i < n; i++)
            {

                area += (xs[i + 1] + xs[i]) * (ys[i + 1] - ys[i]);
            }
            area *= 0.5;
            return area;
        }

        /// <summary>
        /// Closes an open strip, in place, whose ends lie on the rectangle: it appends corners at
        /// the height of the strip's last point, so the edge back to the first point runs along the
        /// boundary. Cases are tested in a fixed order and the first match wins. Order: one end
        /// pattern left as is, four corner-to-corner pairs, ends on adjacent sides (one corner
        /// added), then opposite sides (two corners). With no match the strip is unchanged. The
        /// strip must not be empty.
        /// </summary>
        public void MakeBLoop (LRect3 rect, List<shpPoint3D> strip)
        {
            Double TOLsmall = 1.0e-7;
            // TOLbig (1e-15) is far tighter than TOLsmall (1e-7), so the corner-to-corner cases
            // match only when both ends sit on the corners to near machine precision; otherwise
            // they fall through to the side tests.
            Double TOLbig = 1.0e-15;
            shpPoint3D p0 = strip[0];
            shpPoint3D p1 = strip[strip.Count - 1];
            Double Z = p1.Z();
            // Ends at (xmin,ymin) and (xmin,ymax) leave the strip unchanged.
            if (Math.Abs(p0.X() - rect.xmin) < TOLsmall && Math.Abs(p0.Y() - rect.ymin) < TOLsmall &&
                 Math.Abs(p1.X() - rect.xmin) < TOLsmall && Math.Abs(p1.Y() - rect.ymax) < TOLsmall)
                return;
            // Ends on opposite corners get one corner chosen per case; from (xmax,ymin) to
            // (xmin,ymax), for example, (xmin,ymin) is appended.
            if (Math.Abs(p0.Y() - rect.ymin) < TOLbig && Math.Abs(p0.X() - rect.xmax) < TOLbig &&
                 Math.Abs(p1.Y() - rect.ymax) < TOLbig && Math.Abs(p1.X() - rect.xmin) < TOLbig)
            {
                shpPoint3D p = new shpPoint3D(rect.xmin, rect.ymin, Z);
                strip.Add(p);
                return;
            }
            if (Math.Abs(p1.Y() - rect.ymin) < TOLbig && Math.Abs(p1.X() - rect.xmax) < TOLbig &&
                 Math.Abs(p0.Y() - rect.ymax) < TOLbig && Math.Abs(p0.X() - rect.xmin) < TOLbig)
            {
                shpPoint3D p = new shpPoint3D(rect.xmax, rect.ymax, Z);
                strip.Add(p);
                return;
            }
            if (Math.Abs(p0.Y() - rect.ymin) < TOLbig && Math.Abs(p0.X() - rect.xmin) < TOLbig &&
                 Math.Abs(p1.Y() - rect.ymax) < TOLbig && Math.Abs(p1.X() - rect.xmax) < TOLbig)
            {
                shpPoint3D p = new shpPoint3D(rect.xmin, rect.ymax, Z);
                strip.Add(p);
                return;
            }
            if (Math.Abs(p1.Y() - rect.ymin) < TOLbig && Math.Abs(p1.X() - rect.xmin) < TOLbig &&
                 Math.Abs(p0.Y() - rect.ymax) < TOLbig && Math.Abs(p0.X() - rect.xmax) < TOLbig)
            {
                shpPoint3D p = new shpPoint3D(rect.xmax, rect.ymin, Z);
                strip.Add(p);
                return;
            }

            // Ends on adjacent sides get the shared corner, whichever end is on which side. An end
            // at a corner satisfies several tests, so the earlier test decides.
            if ((Math.Abs(p0.Y() - rect.ymin) < TOLsmall && Math.Abs(p1.X() - rect.xmax) < TOLsmall) ||
                 (Math.Abs(p1.Y() - rect.ymin) < TOLsmall && Math.Abs(p0.X() - rect.xmax) < TOLsmall))
            {
                shpPoint3D p = new shpPoint3D(rect.xmax, rect.ymin, Z);
                strip.Add(p);
                return;
            }
            if ((Math.Abs(p0.X() - rect.xmax) < TOLsmall && Math.Abs(p1.Y() - rect.ymax) < TOLsmall) ||
                 (Math.Abs(p1.X() - rect.xmax) < TOLsmall && Math.Abs(p0.Y() - rect.ymax) < TOLsmall))
            {
                shpPoint3D p = new shpPoint3D(rect.xmax, rect.ymax, Z);
                strip.Add(p);
                return;
            }
            if ((Math.Abs(p0.X() - rect.xmin) < TOLsmall && Math.Abs(p1.Y() - rect.ymax) < TOLsmall) ||
                 (Math.Abs(p1.X() - rect.xmin) < TOLsmall && Math.Abs(p0.Y() - rect.ymax) < TOLsmall))
            {
                shpPoint3D p = new shpPoint3D(rect.xmin, rect.ymax, Z);
                strip.Add(p);
                return;
            }
            if ((Math.Abs(p0.X() - rect.xmin) < TOLsmall && Math.Abs(p1.Y() - rect.ymin) < TOLsmall) ||
                 (Math.Abs(p1.X() - rect.xmin) < TOLsmall && Math.Abs(p0.Y() - rect.ymin) < TOLsmall))
            {
                shpPoint3D p = new shpPoint3D(rect.xmin, rect.ymin, Z);
                strip.Add(p);
                return;
            }
            // Ends on opposite sides get two corners in walking order from the last point.
            // Example: first point on the bottom and last on the top give top-left then
            // bottom-left, going round the left side.
            if (Math.Abs(p0.Y() - rect.ymin) < TOLsmall && Math.Abs(p1.Y() - rect.ymax) < TOLsmall)
            { // order here is important! polyarea will pick positive area interior strip
                shpPoint3D p2 = new shpPoint3D(rect.xmin, rect.ymax, Z);
                strip.Add(p2);
                shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymin, Z);
                strip.Add(p3);
                return;
            }
            if (Math.Abs(p1.Y() - rect.ymin) < TOLsmall && Math.Abs(p0.Y() - rect.ymax) < TOLsmall)
            {
                shpPoint3D p2 = new shpPoint3D(rect.xmax, rect.ymin, Z);
                strip.Add(p2);
                shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymax, Z);
                strip.Add(p3);
                return;
            }
            // Left-to-right ends are closed across the top: top-right, then top-left.
            if (Math.Abs(p0.X() - rect.xmin) < TOLsmall && Math.Abs(p1.X() - rect.xmax) < TOLsmall)
            {
                shpPoint3D p2 = new shpPoint3D(rect.xmax, rect.ymax, Z);
                strip.Add(p2);
                shpPoint3D p3 = new shpPoint3D(rect.xmin, rect.ymax, Z);
                strip.Add(p3);
                return;
            }
            if (Math.Abs(p1.X() - rect.xmin) < TOLsmall && Math.Abs(p0.X() - rect.xmax) < TOLsmall)
            {
                shpPoint3D p2 = new shpPoint3D(rect.xmin, rect.ymin, Z);
                strip.Add(p2);
                shpPoint3D p3 = new shpPoint3D(rect.xmax, rect.ymin, Z);
                strip.Add(p3);
            }
            return;
        }


    }

    /// <summary>
    /// Orders contours by the height of their first point, lowest first; every list must hold at
    /// least one point.
    /// </summary>
    public class CntrComparer : IComparer<List<shpPoint3D>>
    {
        public int Compare(List<shpPoint3D> c1, List<shpPoint3D> c2)
        {
            if (c1[0].Z() > c2[0].Z())
                return 1;
            if (c1[0].Z() == c2[0].Z())
                return 0;
            return -1;
        }
    }

    /// <summary>
    /// Orders boundary intercepts by coordinate (element 0) only; the ±1 tag in element 1 does not
    /// break ties.
    /// </summary>
    public class BCntrComparer : IComparer<Double[]>
    {
        public int Compare(Double[] c1, Double[] c2)
        {
            if (c1[0] > c2[0]) return 1;
            if (c1[0] == c2[0]) return 0;
            return -1;
        }
    }


}
