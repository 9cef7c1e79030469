using System;
using System.Collections;
using ApplicationException = System.Exception;
using MathcadConverterAutomationPrivate;
using Mcd = MathcadEngineInternal;
using Mpl = MathcadParserInternal;
using Mml = MathcadMLInternal;
using AM=MathcadConverter.Utils.AppUtils;

namespace MathcadConverter.Automation
{
    public partial class ValueFactory : MarshalByRefObject, IValueFactory
    {
        public static ValueFactory Instance
        {
            // Every access creates a new factory; nothing is shared between calls.
            get { return new ValueFactory(); }
        }

        // Result is a transpose of the array...
        internal static Mcd.MatVal RangeToVector(Mpl.Range range)
        {
            // Element i is from + step*i: with 1, 0.5 and a count of 4 the vector is 1, 1.5, 2,
            // 2.5.
            double from = range.Field1;
            double step = range.Field2;
            int count = range.Field3;
            Mcd.MatVal result = new Mcd.MatVal(count);
            for (int row = 0; row < count; row++)
                result[row] = from + step * row;
            // Flagged immutable, so the IsComplex setter replaces this matrix rather than editing
            // it.
            result.IsRange = true;
            result.Immutable = true;
            return result;
        }
        
        // Transpose a column major array...
        internal static object TransposeArray(double[] values, int rows, int cols)
        {
            // Null input (for example the imaginary array of a real matrix) gives null.
            if (values == null)
                return null;
            // A single row is returned as a flat 1-D copy, not a 2-D array.
            if (rows == 1)      // no transpose bcos it crashes MathSheet...
                return values.Clone();
            double[,] arr = new double[rows, cols];
            // Column-major source: (row, col) sits at col*rows + row. With 2 rows, (1, 2) is index
            // 5.
            for (int col = 0; col < cols; col++)
                for (int row = 0; row < rows; row++)
                    arr[row, col] = values[ col*rows + row];
            return arr;
        }

        // Transpose is due to the client's notion of values...
        internal static bool GetDimensions(object o, out int rows, out int cols)
        {
            // Outputs stay 0 whenever false is returned.
            rows = cols = 0;
            Array array = o as Array;
            if (array == null || array.Rank < 1 || array.Rank > 2)
                return false;
            // A 1-D array is treated as a rows x 1 column.
            rows = array.GetUpperBound(0) - array.GetLowerBound(0) + 1;
            if (array.Rank == 2)
                cols = array.GetUpperBound(1) - array.GetLowerBound(1) + 1;
            else
                cols = 1;
            // Empty dimensions are rejected.
            return rows >= 1 && cols >= 1;
        }

        internal static object FirstValue(Array arr)
        {
            IEnumerator e = arr.GetEnumerator();
            // Null for an empty array.
            return e.MoveNext() ? e.Current : null;
        }

        //
        // variant datatype conversion routines:
        //
        // Either converts a double real (array) and imaginary (array) categories 
        // to corresponding engine types - double, Complex, or MatVal intergral types...
        // MatVals can be passed int directly by the caller...
        // Null is a valid value for either real or imaginary; Bcos we must 
        //  determine what 'type' should be, we do so as follows:
        //
        //        Dimension check:                          Returned Datatype:  
        //
        //      1. onlyOne(real == null, imag == null)    -> MatVal/2d-Array
        //      2. bothNull(imag == null, real == null)   -> Double
        //      3. neitherNull(imag == null, real == null) -> Complex/MatVal
        //
        internal static object VariantToEngine(object real, object imag)
        {
            // A string real part wins, and imag is ignored.
            string str = real as string;
            if (str != null)
                return str;

            // one or both are arrays...
            if ((real is Array) || (imag is Array))
            {
                // With or without transpose, dimensions must be matched, that is:
                // row(real) = row(imag)
                // col(real) = col(imag)...
                int rows = 0, cols = 0;
                // When both parts are given, both must be arrays of exactly the same shape. When
                // only one is given, its shape sets the matrix.
                if (real != null && imag != null)
                {
                    if (!GetDimensions(real, out rows, out cols))
                        throw new ArgumentException();
                    int rows2, cols2;
                    if (!GetDimensions(imag, out rows2, out cols2))
                        throw new ArgumentException();
                    if (rows != rows2 || cols != cols2)
                        throw new ArgumentException();
                }
                else
                {
                    if (real != null && !GetDimensions(real, out rows, out cols))
                        throw new ArgumentException();
                    if (imag != null && !GetDimensions(imag, out rows, out cols))
                        throw new ArgumentException();
                }
                
                // Imaginary storage is allocated only when an imaginary input is present.
                Mcd.MatVal mat = new Mcd.MatVal(rows, cols, imag != null ? true : false);

                IEnumerator realList = (real != null) ? ((Array)real).GetEnumerator() : null;
                IEnumerator imgList = (imag != null) ? ((Array)imag).GetEnumerator() : null;

                // The matrix is filled row by row in the source's enumeration order. For a 2-D
                // .NET array that order is row-major, matching [row, col].
                for (int row = 0; row < rows; row++)
                    for (int col = 0; col < cols; col++)
                    {
                        if (real != null) realList.MoveNext();
                        if (imag != null) imgList.MoveNext();
                        // Each element is converted recursively, and an absent part is passed as
                        // 0.
                        mat[row, col] = 
                            VariantToEngine(
                                (real != null) ? realList.Current : 0, 
                                (imag != null) ? imgList.Current : 0);
                    }
                return mat;
            }

            // Attempt to convert real and imag to double values...
                return new Mcd.NumVal(Convert.ToDouble(real), Convert.ToDouble(imag));
        }

        // -----------------------------
        // Convert compile syms to automation values.  Ignore graphs...
        // -----------------------------
        public static object ToAutomation(object o, string sig)
        {
            return EngineToAutomation(o, sig);
        }

        // -----------------------------
        // Convert automation values to compile syms.  Ignore graphs...
        // -----------------------------
        public static object FromAutomation(object o)
        {
            return Instance.AutomationToEngine(o);
        }

        internal static object EngineToAutomation(object eng, string signature)
        {
            return EngineToAutomation(eng, Mcd.Type.Parse(signature));
        }

        internal static object EngineToAutomation(object eng, Mcd.Type type)
        {
            // Uses the engine's current unit system.
            return EngineToAutomation(eng, type, Mcd.RuntimeOptions.the_unit_system);
        }

        internal static object EngineToAutomation(object eng, Mcd.Type type,
            Mcd.UnitSystem unitSystem)
        {
            // Numbers, matrices and ranges are tested before the "Expr" check, so they are never
            // wrapped as symbolic values.
            if (eng == null)
                return null;
            Mcd.NumVal val = eng as Mcd.NumVal;
            if (val != null)
                return new NumericValue(val, type, unitSystem);

            Mcd.MatVal mat = eng as Mcd.MatVal;
            if (mat != null)
            {
                // The engine matrix is flagged immutable before it is shared. A later IsComplex
                // change through the wrapper then builds a new matrix instead of editing this one.
                mat.Immutable = true;
                return new MatrixValue(mat, type, unitSystem);
            }

            Mpl.Range range = eng as Mpl.Range;
            if (range != null)
            {
                mat = RangeToVector(range);
                // A range becomes a vector. A type variable becomes "V{name}", while for an
                // application the first part of type[1] is set to the constant V, editing the
                // passed type object.
                if (type is Mcd.Type.Variable)
                    type = 
                        Mcd.Type.Parse(
                            String.Format("V{{{0}}}", type.Name));
                else if (type[1] is Mcd.Type.Application)
                    (type[1])[0] = new Mcd.Type.Constant("V");
                return new MatrixValue(mat, type, unitSystem);
            }

            if ("Expr".Equals(type.Name))
                return new SymbolicValue(eng);
            
            string what = eng as string;
            if (what != null)
                return new StringValue(what);
            
            Mpl.Run.Function fun = eng as Mpl.Run.Function;
            if (fun != null)
                return new FunctionValue(fun, type);

            // Any other engine object is rejected.
            throw new InvalidCastException();
        }

        // -----------------------------
        // Note:  Real and Imaginary may be *array* values...
        // Both dbl and complex types map to the Real member.
        // Complex type maps additionally to Imag member...
        // -----------------------------
        public virtual object VariantToAutomation(object real, object imag)
        {
            // The result is wrapped with the generic "V{}" type and the current unit system.
            return EngineToAutomation(VariantToEngine(real, imag));
        }

        // -----------------------------
        // Convert engine values to automation values.  Ignore graphs...
        // -----------------------------
        public virtual object EngineToAutomation(object eng)
        {
            return EngineToAutomation(eng, Mcd.Type.Parse("V{}"));
        }

        // -----------------------------
        // Convert automation values to engine values.  Ignore graphs...
        // -----------------------------
        public virtual object AutomationToEngine(object auto)
        {
            if (auto == null)
                return null;
            Value val = auto as Value;
            // Returns the wrapper's own core, not a copy.
            if (val != null)
                return val.Core;
            throw new InvalidCastException();
        }

        // -----------------------------
        // Treat Complex values as maps to real and imag for
        // both dbl and Complex type returns...
        // -----------------------------
        public virtual void AutomationToVariant(object auto,
							out object real, out object imag)
        {
            // Try to unambiguate...
            Mcd.NumVal num = auto as Mcd.NumVal;
            // Accepts either a raw engine value or its wrapper; the same applies to matrices and
            // strings below.
            if (num == null)
            {
                NumericValue val = auto as NumericValue;
                if (val != null)
                    num = val.Number;
            }
            if (num != null)
            {
                real = num.Data.rp;
                imag = num.Data.ip;
                return;
            }
            
            Mcd.MatVal mat = auto as Mcd.MatVal;
            if (mat == null)
            {
                MatrixValue val = auto as MatrixValue;
                if (val != null)
                    mat = val.Matrix;
            }
            if (mat != null)
            {
                // Matrices with nested pointers go through object arrays. Plain numeric ones are
                // transposed from column-major storage.
                if (mat.HasPtrs)
                    ToObjectArrays(mat, out real, out imag);
                else
                {
                    // Transpose m_rarr, m_iarr, both of which are column major at the engine...
                    real = TransposeArray(mat.m_rarr, mat.Rows, mat.Cols);
                    // Null for a real-only matrix.
                    imag = TransposeArray(mat.m_iarr, mat.Rows, mat.Cols);
                }
                return;
            }

            string str = auto as string;
            if (str == null)
            {
                StringValue val = auto as StringValue;
                if (val != null)
                    str = val.String;
            }
            // A string is returned through real, with imag null.
            if (str != null)
            { real = str; imag = null; return; }
            
            // Any other input, including null, throws.
            throw new ArgumentException();
        }


        // Used for internal communication...
        public virtual object WrapperToAutomation(object wrap)
        {
            throw new NotImplementedException();
        }
        public virtual object VSDataToAutomation(object vs)
        {
            throw new NotImplementedException();
        }

        // This is used as a hook to the app engine's value-type space...
        // Due to the circular include ref problem, we need this intergal of 
        // the engine and the parser....
        public virtual object AutomationToWrapper(object auto)
        {
            throw new NotImplementedException();
        }
        public virtual object AutomationToVSData(object auto)
        {
            throw new NotImplementedException();
        }
    }
}
