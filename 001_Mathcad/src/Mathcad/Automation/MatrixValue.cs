/*
 * Wraps an engine MatVal as an automation value. XML and RL writers walk the elements column by
 * column, wrap each one as an automation value, write it and add its size into a cached total.
 * Without a prior write, Size is counted lazily through nested sub-matrices. SetElement converts
 * the incoming object to an engine value through ValueFactory and stores the matrix returned by
 * mcd_set_2 as the new core.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;

using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class MatrixValue : Value, IMatrixValue, MathcadAutomationPrivate.IMatrixValuePrivate
    {
        /// <summary>
        /// -1 means not yet computed. Each XML or RL write resets this field and refills it with
        /// the sum of the written element sizes, so the cache reflects the last write.
        /// </summary>
        private int size = -1;

        #region ctors

        public MatrixValue() : base(new Mcd.MatVal()) { }

        /// <summary>
        /// This overload captures the calling thread's current runtime options.
        /// </summary>
        public MatrixValue(Mcd.MatVal mat) : base(mat, Mcd.RuntimeOptions.SaveThreadOptions()) { }
        public MatrixValue(Mcd.MatVal mat, Mcd.RuntimeOptions o) : base(mat, o) { }

        public MatrixValue(double[] rarr, int r, int c)
            : base(new Mcd.MatVal(rarr, null, r, c))
        {
        }

        public MatrixValue(double[] rarr, double[] iarr, int r, int c)
            : base(new Mcd.MatVal(rarr, iarr, r, c))
        {
        }

        public MatrixValue(int r, int c)
            : base(new Mcd.MatVal(r, c))
        {
        }

        #endregion

        public Mcd.MatVal Matrix
        {
            get { return (Mcd.MatVal)core; }
        }

        internal override void WriteValueXml(System.Xml.XmlWriter xml, UnitAction action, double scaleFactor)
        {
            size = 0;
            Value.WriteMathElementStart(xml, "matrix");
            xml.WriteAttributeString("rows", Rows.ToString(Value.NumFmt));
            xml.WriteAttributeString("cols", Cols.ToString(Value.NumFmt));

            // Columns are the outer loop and rows the inner one, so a 2x2 matrix is emitted as
            // (0,0), (1,0), (0,1), (1,1).
            for (int i = 0; i < Matrix.Cols; i++)
            {
                for (int j = 0; j < Matrix.Rows; j++)
                {
                    var o = (Value)GetElement(j, i);
                    o.WriteXml(xml, action, scaleFactor);
                    size += o.Size;
                }
            }
            xml.WriteEndElement();
        }

        internal override void WriteValueRL(System.IO.TextWriter rl, UnitAction action)
        {
            // Produces text such as (op_matrix (unboxed 2) (unboxed 3) (list  e1 e2 ...)), with
            // each element preceded by a space and given in the same column order as the XML
            // writer.
            rl.Write("(op_matrix (unboxed {0}) (unboxed {1}) (list ", 
                    Rows.ToString(Value.NumFmt), Cols.ToString(Value.NumFmt));

            size = 0;
            for (int i = 0; i < Matrix.Cols; i++)
            {
                for (int j = 0; j < Matrix.Rows; j++)
                {
                    var o = (Value)GetElement(j, i);
                    rl.Write(" ");
                    o.WriteRL(rl, action);
                    size += o.Size;
                }
            }
            rl.Write("))");
        }

        /// <summary>
        /// Counts Rows*Cols slots and adds half that count again, using integer division, when an
        /// imaginary array exists. It then recurses into every MatVal in m_parr. A 3x3 complex
        /// matrix counts 9 + 4 = 13 before any nested entries.
        /// </summary>
        private int CountElements(Mcd.MatVal m)
        {
            var count = m.Rows * m.Cols;
            if (m.m_iarr != null)
            {
                count += count / 2;
            }
            if (m.m_parr != null)
            {
                foreach (DictionaryEntry entry in m.m_parr)
                {
                    Mcd.MatVal subm = entry.Value as Mcd.MatVal;
                    if (subm != null)
                    {
                        count += CountElements(subm);
                    }
                }
            }

            return count;
        }

        public override int Size
        {
            get
            {
                // Computed once on first read unless a writer already filled the cache.
                if (size == -1)
                {
                    size = CountElements(this.Matrix);
                }
                return size;
            }
        }

        public bool IsComplex
        {
            get { return !(Matrix.m_iarr == null); }
            // Does nothing when the requested state equals the current one. An immutable matrix is
            // not touched: the core is replaced by a new matrix of the same shape with the
            // requested complexity. A mutable one gets its imaginary array allocated or dropped in
            // place.
            set
            {
                if (value != IsComplex)
                {
                    if (Matrix.Immutable)
                    {
                        core = new Mcd.MatVal(Rows, Cols, value);
                    }
                    else
                    {
                        if (value)
                            Matrix.AllocImaginary();
                        else
                            Matrix.m_iarr = null;
                    }
                }
            }
        }

        public int Rows
        {
            get { return Matrix.Rows; }
        }

        public int Cols
        {
            get { return Matrix.Cols; }
        }

        public bool IsUniform
        {
            get { return Matrix.IsUniform; }
        }

        public bool IsScalarMatrix
        {
            get { return Matrix.IsScalarMatrix; }
        }

        public bool IsUniformScalar
        {
            get { return Matrix.IsUniformScalar; }
        }

        public bool IsRealMatrix
        {
            get { return Matrix.IsRealMatrix; }
        }

        public bool IsRealMatrixMixed
        {
            get { return Matrix.IsRealMatrixMixed; }
        }

        public virtual void SetElement(int row, int col, object obj)
        {
            // A matrix cannot be stored as an element of itself.
            if (obj == this)
            {
                throw new ArgumentException();
            }
            object eng;
            // Plain objects such as numbers, strings or arrays go through VariantToEngine with no
            // imaginary part. Value wrappers are unwrapped to their engine core.
            if (!(obj is Value))
            {
                eng = ValueFactory.VariantToEngine(obj, null);
            }
            else
            {
                eng = ValueFactory.Instance.AutomationToEngine(obj);
            }
            // The result of mcd_set_2 becomes the core, so the Matrix reference can differ after a
            // set.
            core = Matrix.mcd_set_2(row, col, eng);
        }

        public virtual object GetElement(int row, int col)
        {
            // Every read wraps the engine element in a new automation value that carries this
            // matrix's runtime options.
            var eng = Matrix.get(row, col);
            return ValueFactory.Instance.EngineToAutomation(eng, m_options);
        }

        #region ImplementIMatrixValue

        public override string Type
        {
            get { return "Matrix"; }
        }

        public override string AsString
        {
            get
            {
                return string.Format("Matrix({0},{1})", Rows.ToString(Value.NumFmt), Cols.ToString(Value.NumFmt));
            }
        }

        public bool IsRange
        {
            get { return Matrix.IsRange; }
        }


        /// <summary>
        /// The explicit interface member forwards to the virtual GetElement, so subclass overrides
        /// also apply through IMatrixValue.
        /// </summary>
        object IMatrixValue.GetElement(int a, int c)
        {
            return GetElement(a, c);
        }

        #endregion
    }
}
