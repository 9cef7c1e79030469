using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Plots.Plot3D.Model
{
    /// <summary>
    /// How a 3-D trace shows its data: a surface mesh, a curve through the points, or the points.
    /// </summary>
    public enum TraceType3D
    {
        Surface,
        Curve,
        Point
    }

    /// <summary>
    /// The plot data of one 3-D trace as the engine's plot3d gives it (plot kind, the X, Y and Z
    /// matrices, the limits and whether the data fix the range), and the mesh of the surface over
    /// it: one vertex per grid point, two triangles per grid cell.
    /// </summary>
    public sealed class SurfaceData3D
    {
        /// <summary>
        /// Plot kinds of the engine's result (slot 0): a parametric curve, surfaces, data.
        /// </summary>
        public const int ParamCurve = 0;
        public const int ParamSurface = 1;
        public const int ExplicitSurface = 2;

        private SurfaceData3D(int kind, double[,] x, double[,] y, double[,] z, double[] limits, bool fullyConstrained)
        {
            Kind = kind;
            X = x;
            Y = y;
            Z = z;
            Limits = limits;
            FullyConstrained = fullyConstrained;
            BuildMesh();
        }

        public int Kind { get; }
        public double[,] X { get; }
        public double[,] Y { get; }
        public double[,] Z { get; }

        /// <summary>
        /// x min, x max, y min, y max, z min, z max.
        /// </summary>
        public double[] Limits { get; }

        public bool FullyConstrained { get; }

        public int Rows => Z.GetLength(0);
        public int Columns => Z.GetLength(1);

        /// <summary>
        /// x, y, z of each vertex, row by row.
        /// </summary>
        public double[] Positions { get; private set; }

        /// <summary>
        /// Three vertex indices per triangle.
        /// </summary>
        public int[] TriangleIndices { get; private set; }

        public TraceType3D DefaultTraceType => Kind == ParamCurve ? TraceType3D.Curve : TraceType3D.Surface;

        private void BuildMesh()
        {
            int rows = Rows, columns = Columns;
            var positions = new double[rows * columns * 3];
            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < columns; c++)
                {
                    var k = (r * columns + c) * 3;
                    positions[k] = X[r, c];
                    positions[k + 1] = Y[r, c];
                    positions[k + 2] = Z[r, c];
                }
            }
            var indices = new List<int>();
            for (var r = 0; r + 1 < rows; r++)
            {
                for (var c = 0; c + 1 < columns; c++)
                {
                    int a = r * columns + c, b = a + 1, d = a + columns, e = d + 1;
                    // A cell with a NaN corner is left open.
                    if (IsNaN(positions, a) || IsNaN(positions, b) || IsNaN(positions, d) || IsNaN(positions, e))
                        continue;
                    indices.AddRange(new[] { a, d, b, b, d, e });
                }
            }
            Positions = positions;
            TriangleIndices = indices.ToArray();
        }

        private static bool IsNaN(double[] positions, int vertex)
        {
            return double.IsNaN(positions[vertex * 3]) || double.IsNaN(positions[vertex * 3 + 1]) || double.IsNaN(positions[vertex * 3 + 2]);
        }

        /// <summary>
        /// Reads the engine's result: [kind, {X, Y, Z}, limits, constrained]. Null when the result
        /// is not plot data.
        /// </summary>
        public static SurfaceData3D FromResult(IResultNode result)
        {
            if (!(result is IMatrixResultNode top) || top.Count < 4)
                return null;
            var kind = (int)Real(Element(top, 0));
            if (!(Element(top, 1) is IMatrixResultNode data) || data.Count < 3)
                return null;
            var x = Grid(Element(data, 0));
            var y = Grid(Element(data, 1));
            var z = Grid(Element(data, 2));
            if (x == null || y == null || z == null)
                return null;
            var limits = new double[6];
            if (Element(top, 2) is IMatrixResultNode limitNode)
            {
                for (var i = 0; i < Math.Min(6, limitNode.Count); i++)
                    limits[i] = Real(Element(limitNode, i));
            }
            return new SurfaceData3D(kind, x, y, z, limits, Real(Element(top, 3)) != 0);
        }

        /// <summary>
        /// Element i of a vector, whichever way it stands.
        /// </summary>
        private static IResultNode Element(IMatrixResultNode vector, int i)
        {
            return vector.Columns == 1 ? vector[i, 0] : vector[i / vector.Columns, i % vector.Columns];
        }

        private static double Real(IResultNode node)
        {
            if (node is IUnitedValueResultNode united)
                node = united.Value;
            return node is IRealResultNode real ? real.Value : double.NaN;
        }

        private static double[,] Grid(IResultNode node)
        {
            if (!(node is IMatrixResultNode matrix))
                return null;
            var grid = new double[matrix.Rows, matrix.Columns];
            for (var r = 0; r < matrix.Rows; r++)
                for (var c = 0; c < matrix.Columns; c++)
                    grid[r, c] = Real(matrix[r, c]);
            return grid;
        }
    }
}
