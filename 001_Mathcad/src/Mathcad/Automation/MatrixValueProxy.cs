/*
 * Proxies an engine matrix and can extract its rows or columns as plain .NET lists. GetPlainData
 * builds a nested accessor that classifies every element of a row or column through the engine's
 * element_types. It maps each element type to a PlainDataTypes flag and ORs the flags together.
 * The combined flags decide whether the line yields null, doubles, strings or mixed objects, and
 * whether trailing empty entries are trimmed. Doubles are scaled by the unit magnitude read when
 * the accessor is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class MatrixValueProxy : ValueProxy, IMatrixValueProxy
    {
        protected Mcd.MatVal m_value;

        protected Mcd.MatVal Mat
        {
            get
            {
                return m_value;
            }
        }

        public MatrixValueProxy(Mcd.MatVal v, bool bSimplify, Mcd.RuntimeOptions o) :
            base(bSimplify, o)
        {
            m_value = v;
        }

        public override object Core
        {
            get
            {
                return m_value;
            }
        }

        public override IMatrixValueProxy AsMatrix
        {
            get
            {
                return this;
            }
        }

        public UInt32 Rows
        {
            get
            {
                return (UInt32)Mat.Rows;
            }
        }

        public UInt32 Cols
        {
            get
            {
                return (UInt32)Mat.Cols;
            }
        }

        /// <summary>
        /// The sub-matrix proxy inherits this proxy's simplify flag and runtime options.
        /// </summary>
        public IMatrixValueProxy SubMatrix(UInt32 r1, UInt32 r2, UInt32 c1, UInt32 c2)
        {
            Mcd.MatVal m = Mat.SubMatrix(r1, r2, c1, c2);
            return new MatrixValueProxy(m, Simplify, m_options);
        }

        public IValueProxy Get(UInt32 i, UInt32 j)
        {
            // MakeProxy picks the proxy class from the element's engine type.
            return ValueProxy.MakeProxy(Mat.mcd_get_2(i, j), Simplify, m_options);
        }

        public bool IsRange
        {
            get { return Mat.IsRange; }
        }

        public bool IsUniform
        {
            get { return Mat.IsUniform; }
        }

        public bool IsUniformScalar
        {
            get { return Mat.IsUniformScalar; }
        }

        public bool IsDimless
        {
            get { return Mat.IsDimless; }
        }

        public bool IsVector
        {
            get { return Mat.IsVector; }
        }

        public bool IsRealMatrix
        {
            get { return Mat.IsRealMatrix; }
        }

        public bool IsScalarMatrix
        {
            get { return Mat.IsScalarMatrix; }
        }

        public bool IsRealMatrixMixed
        {
            get { return Mat.IsRealMatrixMixed; }
        }

        public IMatrixValueDataAccessor GetPlainData(PlainDataConversionOptions options)
        {
            // The unit magnitude is read once here and passed to every get_doubles and get_data
            // call the accessor makes.
            var scale = Unit.Magnitude;
            return new MatrixValueData(this, options, scale);
        }

        private class MatrixValueData : IMatrixValueDataAccessor
        {
            private MatrixValueProxy m_parent;
            private PlainDataConversionOptions m_options;
            private double m_scale;

            /// <summary>
            /// A row or column carrying any of these flags yields null instead of a list.
            /// </summary>
            private PlainDataTypes non_plain_mask =
                PlainDataTypes.NonPlainType | PlainDataTypes.NonUniformlyUnitedDouble;

            /// <summary>
            /// Flags allowed in a line that can be returned as a list of doubles.
            /// </summary>
            private PlainDataTypes double_mask =
                PlainDataTypes.NaN | PlainDataTypes.Double | PlainDataTypes.UniformlyUnitedDouble;

            /// <summary>
            /// Flags allowed in a line that can be returned as a list of strings.
            /// </summary>
            private PlainDataTypes string_mask =
                PlainDataTypes.NaN | PlainDataTypes.String;

            public MatrixValueData(MatrixValueProxy p, PlainDataConversionOptions o, double scale)
            {
                m_parent = p;
                m_options = o;
                m_scale = scale;
            }

            /// <summary>
            /// Real maps to Double, string to String, and error or empty to NaN. Anything unlisted
            /// maps to NonPlainType. A number maps to UniformlyUnitedDouble or
            /// NonUniformlyUnitedDouble according to whether the whole matrix is uniform, not the
            /// single element.
            /// </summary>
            private PlainDataTypes elem_to_plain(Mcd.ElementType e)
            {
                if (e == Mcd.ElementType.TYPE_REAL) return PlainDataTypes.Double;
                if (e == Mcd.ElementType.TYPE_STRING) return PlainDataTypes.String;
                if (e == Mcd.ElementType.TYPE_ERROR ||
                    e == Mcd.ElementType.TYPE_EMPTY) return PlainDataTypes.NaN;
                if (e == Mcd.ElementType.TYPE_NUMBER)
                {
                    if (!this.m_parent.m_value.IsUniform) return PlainDataTypes.NonUniformlyUnitedDouble;
                    return PlainDataTypes.UniformlyUnitedDouble;
                }
                return PlainDataTypes.NonPlainType;
            }

            private PlainDataTypes fold_plain(IEnumerable<PlainDataTypes> e)
            {
                // ORs all flags together, starting from Uninitialized for an empty sequence.
                return e.Aggregate(PlainDataTypes.Uninitialized, (accum, x) => accum | x);
            }

            private PlainDataTypes plain_type(IEnumerable<Mcd.ElementType> e)
            {
                return fold_plain(e.Select(elem_to_plain));
            }

            

            private IEnumerable<int> indices(Mcd.MatAxis a)
            {
                // The row axis counts Rows; any other axis counts Cols.
                var c = (a == Mcd.MatAxis.MatAxisRow)
                    ? this.m_parent.m_value.Rows : this.m_parent.m_value.Cols;
                return Enumerable.Range(0, c);
            }

            private IEnumerable<Mcd.ElementType> element_types(Mcd.MatAxis a, int n)
            {
                var m = this.m_parent.m_value;
                // The engine classifies elements using the caller's imaginary threshold, which
                // defaults to NaN in PlainDataConversionOptions.
                return m.element_types(a, n, this.m_options.ImaginaryThreshold);
            }

            private PlainDataTypes plain_type(Mcd.MatAxis a, int n)
            {
                return plain_type(element_types(a, n));
            }

            private IEnumerable<PlainDataTypes> plain_types(Mcd.MatAxis a)
            {
                return this.indices(a).Select(n => plain_type(a, n));
            }

            private IEnumerable<int> mask(Mcd.MatAxis a, PlainDataTypes mask)
            {
                // DefaultIfEmpty makes First() return -1 when no index matches the mask.
                return this.indices(a).Where(n => (plain_type(a, n) & mask) != 0).DefaultIfEmpty(-1);
            }

            private IEnumerable<double> double_data(Mcd.MatAxis a, int n)
            {
                var m = this.m_parent.m_value;
                var thr = this.m_options.ImaginaryThreshold;
                return m.get_doubles(a, n, thr, this.m_scale);
            }

            private IEnumerable<string> string_data(Mcd.MatAxis a, int n)
            {
                var m = this.m_parent.m_value;
                // Null element pointers stay null so the string branch can trim them as empty
                // trailing entries.
                return m.get_ptrs(a, n).Select(x => x != null ? x.ToString() : null);
            }

            private IEnumerable<object> get_data(Mcd.MatAxis a, int n)
            {
                var m = this.m_parent.m_value;
                var thr = this.m_options.ImaginaryThreshold;
                // Engine strings become .NET strings; every other value passes through as
                // returned.
                return m.get_data(a, n, thr, this.m_scale).Select(x => x is Mcd.StrVal ? x.ToString() : x);
            }

            private bool not_nan(double d)
            {
                return !double.IsNaN(d);
            }

            private bool obj_not_nan(object o)
            {
                // Anything other than a double, null included, counts as a real value for
                // trimming.
                return !(o is double) || not_nan(Convert.ToDouble(o));
            }

            private System.Collections.IList plain_data(Mcd.MatAxis a, int n)
            {
                var t = plain_type(a, n);

                // Any non-plain element makes the whole line null.
                if ((t & non_plain_mask) != 0)
                {
                    return null;
                }

                // Only double-compatible flags are present. A line like [1, NaN, 2, NaN, NaN] with
                // the NaN flag is cut after its last non-NaN value, giving [1, NaN, 2]. An all-NaN
                // line matches this branch and yields an empty list, because FindLastIndex returns
                // -1.
                if ((t & ~double_mask) == 0)
                {
                    var d = new List<double>(double_data(a, n));
                    if ((t & PlainDataTypes.NaN) != 0)
                    {
                        return d.GetRange(0, d.FindLastIndex(not_nan) + 1);
                    }
                    else
                    {
                        return d;
                    }
                }

                if ((t & ~string_mask) == 0)
                {
                    // String lines follow the same rule, trimming trailing nulls; interior nulls
                    // stay.
                    var d = new List<string>(string_data(a, n));
                    if ((t & PlainDataTypes.NaN) != 0)
                    {
                        return d.GetRange(0, d.FindLastIndex(s => s != null) + 1);
                    }
                    else
                    {
                        return d;
                    }
                }

                {
                    // Mixed flags such as Double|String give an object list. Only trailing NaN
                    // doubles are trimmed; trailing nulls are kept because obj_not_nan treats them
                    // as values.
                    var d = new List<object>(get_data(a, n));
                    if ((t & PlainDataTypes.NaN) != 0)
                    {
                        return d.GetRange(0, d.FindLastIndex(obj_not_nan) + 1);
                    }
                    else
                    {
                        return d;
                    }
                }
            }

            private List<System.Collections.IList> plain_data(Mcd.MatAxis a, int startIndex, int endIndex)
            {
                // An endIndex of -1 means up to the last line. With 5 rows and start 2 that gives
                // 5 - 2 = 3 lines (2, 3, 4). Otherwise the count is inclusive: start 1 and end 3
                // also give 3.
                var count = (endIndex == -1)
                    ? ((a == Mcd.MatAxis.MatAxisRow)
                    ? this.m_parent.Rows : this.m_parent.Cols) - (uint)startIndex
                    : (uint)(endIndex - startIndex + 1);
                var i = Enumerable.Range(startIndex, (int)count);
                return new List<System.Collections.IList>(
                    i.Select(n => plain_data(a, n))
                );
            }

            public List<PlainDataTypes> GetRowsPlainDataTypes()
            {
                // One combined flag value per row, in row order.
                var p = new List<PlainDataTypes>(plain_types(Mcd.MatAxis.MatAxisRow));
                return p;
            }

            public int GetFirstNonPlainDataRowIndex()
            {
                // Returns -1 when every row is plain.
                return mask(Mcd.MatAxis.MatAxisRow, non_plain_mask).First();
            }

            public List<System.Collections.IList> GetRowsPlainDataValues(int startIndex, int endIndex)
            {
                return this.plain_data(Mcd.MatAxis.MatAxisRow, startIndex, endIndex);
            }

            public List<PlainDataTypes> GetColumnsPlainDataTypes()
            {
                // One combined flag value per column, in column order.
                var p = new List<PlainDataTypes>(plain_types(Mcd.MatAxis.MatAxisColumn));
                return p;
            }

            public int GetFirstNonPlainDataColumnIndex()
            {
                // Returns -1 when every column is plain.
                return mask(Mcd.MatAxis.MatAxisColumn, non_plain_mask).First();
            }

            public List<System.Collections.IList> GetColumnsPlainDataValues(int startIndex, int endIndex)
            {
                return this.plain_data(Mcd.MatAxis.MatAxisColumn, startIndex, endIndex);
            }
        }
    }
}
