/*
 * Wraps an engine matrix as a dimensioned automation value. Elements are read and written one at a
 * time by converting through ValueFactory. Both serializers walk the matrix column by column, with
 * rows inside, rewrapping each element and summing the element sizes into a cached count. That
 * count starts at -1 and is otherwise filled by a recursive estimate over the real, imaginary and
 * nested arrays. SetElement and the IsComplex setter may replace core instead of editing it in
 * place.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using ApplicationException = System.Exception;
using MathcadConverterAutomationPrivate;
using Mcd = MathcadEngineInternal;
using Mpl = MathcadParserInternal;
using Mml = MathcadMLInternal;
using AM = MathcadConverter.Utils.AppUtils;


// ---------------------------------------------------------------------------T
// The classes defined in this file are wrapper classes that export 
// functionalty to Mathcad's automation client.  
// ---------------------------------------------------------------------------T

namespace MathcadConverter.Automation
{
    // --- Class MatrixValue ---------------------------------P

    public class MatrixValue : DimensionedValue, IMatrixValue, IValue, IMatrixValuePrivate
    {
        public MatrixValue() : base (new Mcd.MatVal()) {}
        public MatrixValue (Mcd.MatVal mat) : base(mat) {}
        public MatrixValue (Mcd.MatVal mat, Mcd.Type type) 
            : base(mat, type) {}
        public MatrixValue (Mcd.MatVal mat, Mcd.Type type, Mcd.UnitSystem unitSystem)
            : base(mat, type, unitSystem) {}

        /// <summary>
        /// Cached element count, where -1 means not yet computed. WriteXml and WriteRL overwrite it
        /// with the sum of the sizes of the elements they write.
        /// </summary>
        private int size = -1;

        public Mcd.MatVal Matrix
        {
            get { return (Mcd.MatVal)core; }
        }

        public Mcd.Type ElementType
        {
            get { 
                // For a type whose root is 'M', elements take its first argument as their type.
                // Any other type is handed to the elements unchanged.
                return (MplType.Root == 'M') ? MplType[1] : MplType;
            }
        }

        internal override void WriteXml(XmlTextWriter xml)
        {
            // Resetting before the loop lets each serialization pass recount from zero.
            size = 0;
            xml.WriteStartElement("ml:matrix");
            xml.WriteAttributeString("rows", Rows.ToString(NumFmt));
            xml.WriteAttributeString("cols", Cols.ToString(NumFmt));
            // Column-major order: a 2x2 matrix emits (0,0), (1,0), (0,1), (1,1).
            for (int col = 0; col < Matrix.Cols; col++)
            {
                for (int row = 0; row < Matrix.Rows; row++)
                {
                   // Each element is rewrapped through GetElement, so numbers, strings and nested
                   // matrices serialize through their own WriteXml.
                   Value elem = (Value) GetElement(row, col);
                   elem.WriteXml(xml);
                   size += elem.Size;
                }
            }
            xml.WriteEndElement();
        }

        internal override void WriteRL(TextWriter rl)
        {
            // The RL shape is (op_matrix (unboxed rows) (unboxed cols) (list e1 e2 ...)), with a
            // space written before each element.
            rl.Write("(op_matrix (unboxed {0}) (unboxed {1}) (list ", 
                Rows.ToString(NumFmt), Cols.ToString(NumFmt));
            size = 0;
            for (int col = 0; col < Matrix.Cols; col++)
            {
                for (int row = 0; row < Matrix.Rows; row++)
                {
                   Value elem = (Value) GetElement(row, col);
                   rl.Write(" ");
                   elem.WriteRL(rl);
                   size += elem.Size;
                }
            }
            rl.Write("))");
        }

        private int CountElements(Mcd.MatVal m)
        {
            // Rows*Cols counts the real entries, and an imaginary array adds half again. A complex
            // 2x3 matrix counts 6 + 3 = 9 before any nested matrices.
            int count = m.Rows * m.Cols;
            if (m.m_iarr != null)
                count += (count/2);
            // Matrices stored in the pointer table are counted recursively, and other entries
            // there add nothing.
            if (m.m_parr != null)
                foreach (DictionaryEntry e in m.m_parr)
                {
                    Mcd.MatVal elem = e.Value as Mcd.MatVal;
                    if (elem != null)
                        count += CountElements(elem);
                }
            return count;
        }

        public override int Size 
        {
            get
            {
                // Computed only on the first read; after a serializer has run, it returns that
                // pass's sum instead.
                if (size == -1)
                    size = CountElements(Matrix);
                return size;
            }
        }

        public bool IsComplex
        {
            get { return Matrix.m_iarr != null; }
            set 
            { 
                // Only a change of state does anything. An immutable matrix is replaced by a new
                // matrix built from Rows, Cols and the flag. A mutable one gets its imaginary
                // array allocated or dropped in place.
                if (value != IsComplex)
                {
                    if (Matrix.Immutable)
                        core = new Mcd.MatVal(Rows, Cols, value);
                    else if (value)
                        Matrix.AllocImaginary();
                    else
                        Matrix.m_iarr = null;
                }
            }
        }

        public int Rows { get { return Matrix.Rows; } }
        public int Cols { get { return Matrix.Cols; } }

        public virtual void SetElement(int row, int col, object obj)
        {
            // Putting a matrix inside itself is rejected.
            if (obj == this)
                throw new ArgumentException();

            // Automation values are unwrapped to their engine core. Anything else goes through
            // VariantToEngine as a real part with no imaginary part, so strings stay strings,
            // arrays become matrices and other values become numbers.
            object element = 
                (obj is Value) ? 
                    ValueFactory.Instance.AutomationToEngine(obj) :
                    ValueFactory.VariantToEngine(obj, null);

            // The engine call's result becomes the new core, so the wrapper follows whatever
            // matrix that call returns.
            core = Matrix.mcd_set_2(row, col, element);
        }

        public virtual object GetElement(int row, int col)
        {
            object val = Matrix[row, col];
            // Each element is wrapped with the matrix's element type and this value's unit system.
            return ValueFactory.EngineToAutomation(val, ElementType, UnitSystem);
        }

        public override string Type { get { return "Matrix"; } }
        public override string AsString
        { get { return String.Format("Matrix({0},{1})", 
                Rows.ToString(NumFmt), Cols.ToString(NumFmt)); } }

        public bool IsRange { get { return Matrix.IsRange; } }
    }
}
