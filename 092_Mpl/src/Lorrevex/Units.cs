using System;
using System.Text;

namespace Lorrevex
{
    /// <summary>
    /// A named unit of measurement of a unit system: its symbol, the quantity it measures, its
    /// size in base units and its dimensions, written as a dimension signature such as
    /// "V{Length 60000 Time-60000}".
    /// </summary>
    [Serializable]
    public class Unit
    {
        public readonly string Name;
        public readonly string Symbol;
        public readonly string Quantity;
        public readonly double Scale;
        public readonly Type.Product Dimensions;

        public Unit(string name, string symbol, string quantity, double scale, string dimensions)
        {
            Name = name;
            Symbol = symbol;
            Quantity = quantity;
            Scale = scale;
            Dimensions = Type.Parse(dimensions).GetDimensionTypeProduct();
        }

        public override string ToString() { return Symbol; }
    }

    /// <summary>
    /// A product of units raised to rational powers, as a unit system expresses a dimension.
    /// </summary>
    [Serializable]
    public class Units
    {
        [Serializable]
        public struct Power
        {
            public Unit Base;
            public Rational Exponent;
        }

        public Power[] Powers;

        public Units(Power[] powers) { Powers = powers; }

        public Units(Unit unit, Rational exponent)
            : this(new Power[] { new Power { Base = unit, Exponent = exponent } }) { }

        /// <summary>
        /// The size of these units in base units, the product of each unit's scale to its power.
        /// </summary>
        public double Magnitude
        {
            get
            {
                double m = 1;
                foreach (Power p in Powers)
                    m *= Math.Pow(p.Base.Scale, (double)p.Exponent);
                return m;
            }
        }

        /// <summary>Symbols joined by "*", each power other than 1 after a "^": "kg*m^2*s^-2".</summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            foreach (Power p in Powers)
            {
                if (b.Length != 0) b.Append('*');
                b.Append(p.Base.Symbol);
                if (p.Exponent != 1) b.Append('^').Append(p.Exponent.ToString());
            }
            return b.ToString();
        }
    }

    /// <summary>
    /// The dimensions of the elements of a matrix: one dimension for all of them, one per row or
    /// column, or one per element.
    /// </summary>
    [Serializable]
    public class MatDim
    {
        public enum RC { ROW, COL }

        private Dim m_uniform;
        private Dim[] m_line;   // per row or per column
        private RC m_rc;
        private Dim[,] m_dims;  // per element
        private int m_rows = 1, m_cols = 1;

        private MatDim() { }

        /// <summary>Rows of the matrix this describes (1 where it was made from a single unit).</summary>
        public int Rows { get { return m_rows; } }

        /// <summary>
        /// One unit per column: first for column start, the units of rest for the columns after it
        /// (the units of an ODE solution table: x, then each state component).
        /// </summary>
        public static MatDim makeColDimension(Dim first, Dim[] rest, int start)
        {
            Dim[] cols = new Dim[start + 1 + rest.Length];
            for (int j = 0; j < cols.Length; j++) cols[j] = j < start ? Dim.identity : (j == start ? first : rest[j - start - 1]);
            return new MatDim { m_rc = RC.COL, m_line = cols, m_cols = cols.Length };
        }

        public static MatDim makeColDimension(Dim first, Dim rest, int start) { return makeColDimension(first, new[] { rest }, start); }

        /// <summary>The units of column j, one per row.</summary>
        public Dim[] ColDimensionArray(int j)
        {
            Dim[] dims = new Dim[m_rows];
            for (int i = 0; i < m_rows; i++) dims[i] = dim(i, j);
            return dims;
        }

        public static MatDim Transpose(MatDim d)
        {
            MatDim t = new MatDim { m_uniform = d.m_uniform, m_line = d.m_line, m_rc = d.m_rc == RC.ROW ? RC.COL : RC.ROW, m_rows = d.m_cols, m_cols = d.m_rows };
            if (d.m_dims != null)
            {
                t.m_dims = new Dim[d.m_cols, d.m_rows];
                for (int i = 0; i < d.m_rows; i++)
                    for (int j = 0; j < d.m_cols; j++)
                        t.m_dims[j, i] = d.m_dims[i, j];
            }
            return t;
        }

        /// <summary>The units of a's column 0 must equal b's row by row; a is returned. param is the argument position an error names.</summary>
        public static MatDim Eq(MatDim a, MatDim b, uint param)
        {
            for (int i = 0; i < a.m_rows; i++)
            {
                Dim x = a.dim(i, 0), y = b.dim(i, 0);
                if (x != y) Dim.Eq(x, y, param);
            }
            return a;
        }

        public static MatDim make(Dim d) { return new MatDim { m_uniform = d }; }

        public static MatDim make(RC rc, Dim[] dims, int n) { return new MatDim { m_rc = rc, m_line = dims }; }

        public static MatDim make(MatVal m)
        {
            if (m.IsUniform) return new MatDim { m_uniform = m.m_dim, m_rows = m.Rows, m_cols = m.Cols };
            Dim[,] dims = new Dim[m.Rows, m.Cols];
            for (int i = 0; i < m.Rows; i++)
                for (int j = 0; j < m.Cols; j++)
                    dims[i, j] = m.get_2_dim(i, j);
            return new MatDim { m_dims = dims, m_rows = m.Rows, m_cols = m.Cols };
        }

        /// <summary>The dimension of every element, or null when they differ.</summary>
        public Dim UniformDim { get { return m_line == null && m_dims == null ? m_uniform : null; } }

        public Dim dim(int i, int j)
        {
            if (m_dims != null) return m_dims[i, j];
            if (m_line != null) return m_rc == RC.ROW ? m_line[i] : m_line[j];
            return m_uniform;
        }
    }
}
