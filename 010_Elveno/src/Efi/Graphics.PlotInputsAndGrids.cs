using System;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The members of Graphics that callers use and all.cs does not hold: the inputs of a 3-D plot
    /// component (037), the grid of scattered contour points (082) and the polyhedron table (111).
    /// </summary>
    public partial struct Graphics
    {
        /// <summary>
        /// A component gets data, not functions: a function of two variables becomes its mesh and a
        /// function of one variable its space curve, over the default ranges and point counts.
        /// Other inputs go on as they are.
        /// </summary>
        public static object ProcessInputs(int comp, object[] inputs)
        {
            if (inputs == null) return null;
            for (int i = 0; i < inputs.Length; i++)
            {
                Function f = inputs[i] as Function;
                if (f != null && f.Purity == 2) inputs[i] = CreateMesh(0, f, null, null);
                else if (f != null && f.Purity == 1) inputs[i] = CreateSpace(0, f, null, null);
            }
            return inputs;
        }

        /// <summary>
        /// Scattered points (x, y, z) onto an nx by ny grid over the points' x and y ranges, each grid
        /// value weighted by inverse squared distance (a point on the grid keeps its value). Returns
        /// the nested X, Y and Z grid matrices, x varying down the rows and y across the columns.
        /// </summary>
        public static object map2Dpoints(object x, object y, object z, object nx, object ny)
        {
            double[] px = ((MatVal)x).real_column(0), py = ((MatVal)y).real_column(0), pz = ((MatVal)z).real_column(0);
            int rows = Module1.nd(nx, 4), cols = Module1.nd(ny, 5);
            double x0 = Min(px), x1 = Max(px), y0 = Min(py), y1 = Max(py);
            MatVal gx = new MatVal(rows, cols), gy = new MatVal(rows, cols), gz = new MatVal(rows, cols);
            for (int j = 0; j < cols; j++)
                for (int i = 0; i < rows; i++)
                {
                    double u = x0 + (x1 - x0) * i / (rows - 1), v = y0 + (y1 - y0) * j / (cols - 1), sw = 0, sz = 0, exact = double.NaN;
                    for (int k = 0; k < pz.Length && double.IsNaN(exact); k++)
                    {
                        double d2 = (px[k] - u) * (px[k] - u) + (py[k] - v) * (py[k] - v);
                        if (d2 == 0) exact = pz[k];
                        sw += 1 / d2; sz += pz[k] / d2;
                    }
                    int c = i + j * rows;
                    gx.m_rarr[c] = u; gy.m_rarr[c] = v; gz.m_rarr[c] = double.IsNaN(exact) ? sz / sw : exact;
                }
            return new MatVal(new object[] { gx, gy, gz });
        }

        static double Min(double[] a) { double m = a[0]; foreach (double d in a) m = Math.Min(m, d); return m; }

        static double Max(double[] a) { double m = a[0]; foreach (double d in a) m = Math.Max(m, d); return m; }

        /// <summary>The polyhedron table of the native half is not in the tree.</summary>
        public static object LookupPolyhedron(object n) => AppException.Raise("not implemented");
    }
}
