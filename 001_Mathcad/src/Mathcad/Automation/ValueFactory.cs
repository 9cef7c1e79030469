/*
 * Converts between engine values, automation Value wrappers and plain .NET data.
 * EngineToAutomation dispatches on the engine type, with symbolic as the fallback, and
 * AutomationToEngine unwraps Value.Core. VariantToEngine builds strings, numbers or matrices from
 * scalars and 1-D or 2-D arrays, and AutomationToVariant turns numbers, matrices and strings back
 * into plain data. The static helpers route through the shared Instance, and the wrapper and VS
 * data conversions throw NotSupportedException.
 */
using System;
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class ValueFactory : MathcadAutomationPrivate.IValueFactory
    {
        /// <summary>
        /// Ranges become real vectors marked as ranges and immutable. An IsComplex change on the
        /// resulting MatrixValue therefore builds a new matrix instead of altering this one.
        /// </summary>
        internal static Mcd.MatVal RangeToVector(Mcd.RngVal range)
        {
            Mcd.MatVal m = range.asRealVector();
            m.IsRange = true;
            m.Immutable = true;
            return m;
        }

        /// <summary>
        /// Reads values in column order (index column*rows + row) into a [rows, cols] array. With
        /// rows=2 and cols=3, values[3] lands at result[1,1]. A single row is returned as a cloned
        /// 1-D array, because its column order equals its row order. Null input, such as a missing
        /// imaginary part, gives null.
        /// </summary>
        internal static object TransposeArray(double[] values, int rows, int cols)
        {
            if (values == null)
            {
                return null;
            }
            if (rows == 1)
            {
                return values.Clone();
            }
            double[,] result = new double[rows, cols];
            for (int column = 0; column < cols; column++)
            {
                for (int row = 0; row < rows; row++)
                {
                    result[row, column] = values[column * rows + row];
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts only 1-D or 2-D arrays and computes extents from the actual bounds, so arrays
        /// that are not zero-based work. A 1-D array of 3 becomes 3 rows by 1 column. An empty
        /// dimension returns false.
        /// </summary>
        internal static bool GetDimensions(object o, out int rows, out int cols)
        {
            rows = cols = 0;
            var arr = o as System.Array;
            if (arr == null || arr.Rank < 1 || arr.Rank > 2)
            {
                return false;
            }
            rows = arr.GetUpperBound(0) - arr.GetLowerBound(0) + 1;
            if (arr.Rank == 2)
            {
                cols = arr.GetUpperBound(1) - arr.GetLowerBound(1) + 1;
            }
            else
            {
                cols = 1;
            }
            return rows >= 1 && cols >= 1;
        }

        /// <summary>
        /// Returns the first element in enumeration order, or null for an empty array.
        /// </summary>
        internal static object FirstValue(System.Array arr)
        {
            System.Collections.IEnumerator e = arr.GetEnumerator();
            if (e.MoveNext())
            {
                return e.Current;
            }
            return null;
        }

        internal static object VariantToEngine(object real, object imag)
        {
            // Strings pass through as is, and any imaginary argument is ignored.
            if (real is string)
            {
                return real;
            }
            if (real is System.Array || imag is System.Array)
            {
                int rows = 0, cols = 0;
                // When both parts are arrays, their shapes must match exactly.
                if (real != null && imag != null)
                {
                    if (!GetDimensions(real, out rows, out cols))
                    {
                        throw new ArgumentException();
                    }
                    int rows2, cols2;
                    if (!GetDimensions(imag, out rows2, out cols2))
                    {
                        throw new ArgumentException();
                    }
                    if (rows != rows2 || cols != cols2)
                    {
                        throw new ArgumentException();
                    }
                }
                else
                {
                    // With only one array present, its shape alone sets the matrix size.
                    if (real != null && !GetDimensions(real, out rows, out cols))
                    {
                        throw new ArgumentException();
                    }
                    if (imag != null && !GetDimensions(imag, out rows, out cols))
                    {
                        throw new ArgumentException();
                    }
                }
                // Imaginary storage is allocated only when an imaginary part was supplied.
                Mcd.MatVal result = new Mcd.MatVal(rows, cols, imag != null);
                System.Collections.IEnumerator e1 = (real == null) ? null : ((System.Array)real).GetEnumerator();
                System.Collections.IEnumerator e2 = (imag == null) ? null : ((System.Array)imag).GetEnumerator();
                // Fills row by row while advancing each array's enumerator. A 2-D .NET array also
                // enumerates row by row, so positions line up. Each element is converted
                // recursively, and a missing part is passed as 0.
                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < cols; column++)
                    {
                        if (real != null)
                        {
                            e1.MoveNext();
                        }
                        if (imag != null)
                        {
                            e2.MoveNext();
                        }
                        result.mcd_set_2(row, column,
                            VariantToEngine((real == null) ? 0 : e1.Current, (imag == null) ? 0 : e2.Current));
                    }
                }
                return result;
            }
            else
            {
                // Scalar case. A null part converts to 0, so a real-only value gets a zero
                // imaginary part.
                return new Mcd.NumVal(Convert.ToDouble(real), Convert.ToDouble(imag));
            }
        }

        public static object ToAutomation(object o, string sig)
        {
            return ToAutomation(o, sig, Mcd.RuntimeOptions.SaveThreadOptions());
        }

        public static object ToAutomation(object o, string sig, Mcd.RuntimeOptions options)
        {
            try
            {
                // Attaches a unit parsed from sig, and only when the value has none yet. This
                // changes the passed engine object itself.
                Mcd.DimVal raw = o as Mcd.DimVal;
                if (raw != null && raw.m_dim == null)
                {
                    ((Mcd.DimVal)o).m_dim = Mcd.Dim.Parse(sig);
                }
            }
            catch
            {
                // do nothing: just add the unit if possible, and otherwise move on
            }
            return Instance.EngineToAutomation(o, options);
        }

        public static object FromAutomation(object o)
        {
            return Instance.AutomationToEngine(o);
        }

        /// <summary>
        /// A public, assignable static field. The static helpers and MatrixValue convert through
        /// it, so a subclass assigned here changes their behaviour.
        /// </summary>
        public static ValueFactory Instance = new ValueFactory();

        public ValueFactory() { }

        public virtual object EngineToAutomation(object eng)
        {
            // Captures the calling thread's runtime options at the moment of the call.
            return EngineToAutomation(eng, Mcd.RuntimeOptions.SaveThreadOptions());
        }

        public virtual object EngineToAutomation(object eng, Mcd.RuntimeOptions options)
        {
            if (eng == null)
            {
                return null;
            }
            // This assumes that there's a flow through object model in the engine.
            Mcd.NumVal num = eng as Mcd.NumVal;
            if (num != null)
            {
                return new NumericValue(num, options);
            }
            Mcd.MatVal mat = eng as Mcd.MatVal;
            if (mat != null)
            {
                // The engine matrix is marked immutable before wrapping, so a later IsComplex
                // change replaces the core instead of altering the engine's matrix.
                mat.Immutable = true;
                return new MatrixValue(mat, options);
            }
            Mcd.RngVal rng = eng as Mcd.RngVal;
            if (rng != null)
            {
                mat = ValueFactory.RangeToVector(rng);
                return new MatrixValue(mat, options);
            }
            Mcd.StrVal str = eng as Mcd.StrVal;
            if (str != null)
            {
                return new StringValue(str.m_string, options);
            }
            Mcd.NotAVal nav = eng as Mcd.NotAVal;
            if (nav != null)
            {
                // A not-a-value engine result becomes a numeric NaN.
                return new NumericValue(Mcd.NumVal.mcNaN, options);
            }
            string s = eng as string;
            if (s != null)
            {
                return new StringValue(s, options);
            }
            Mpl.Run.Function f = eng as Mpl.Run.Function;
            if (f != null)
            {
                return new FunctionValue(f, options);
            }

            // Any engine type not matched above becomes a symbolic value.
            return new SymbolicValue(eng, options);
        }

        public virtual object AutomationToEngine(object auto)
        {
            if (auto == null)
            {
                return null;
            }
            Value v = auto as Value;
            if (v != null)
            {
                return v.Core;
            }
            // Any non-null object that is not a Value wrapper is rejected.
            throw new InvalidCastException();
        }

        #region IValueFactory members
        /// <summary>
        /// These explicit members forward to the public virtual methods, so subclass overrides also
        /// apply through the private interface.
        /// </summary>
        object MathcadAutomationPrivate.IValueFactory.EngineToAutomation(object a) { return EngineToAutomation(a); }
        object MathcadAutomationPrivate.IValueFactory.VariantToAutomation(object a, object c) { return VariantToAutomation(a, c); }
        object MathcadAutomationPrivate.IValueFactory.WrapperToAutomation(object a) { return WrapperToAutomation(a); }
        object MathcadAutomationPrivate.IValueFactory.VSDataToAutomation(object a) { return VSDataToAutomation(a); }
        object MathcadAutomationPrivate.IValueFactory.AutomationToEngine(object a) { return AutomationToEngine(a); }
        object MathcadAutomationPrivate.IValueFactory.AutomationToWrapper(object a) { return AutomationToWrapper(a); }
        object MathcadAutomationPrivate.IValueFactory.AutomationToVSData(object a) { return AutomationToVSData(a); }
        #endregion

        public virtual object VariantToAutomation(object real, object imag)
        {
            // Builds the engine value first, then wraps it with the current thread options.
            return EngineToAutomation(VariantToEngine(real, imag));
        }

        /// <summary>
        /// Numbers give their real and imaginary parts. Matrices give arrays rebuilt by
        /// TransposeArray, with imag null when the matrix is real. Strings give the text with imag
        /// null. Anything else throws ArgumentException.
        /// </summary>
        public virtual void AutomationToVariant(object auto, out object real, out object imag)
        {
            NumericValue num = auto as NumericValue;
            if (num != null)
            {
                var e = num.Number;
                real = e.Data.rp;
                imag = e.Data.ip;
                return;
            }
            MatrixValue mat = auto as MatrixValue;
            if (mat != null)
            {
                Mcd.MatVal m = mat.Matrix;
                real = TransposeArray(m.m_rarr, m.Rows, m.Cols);
                imag = TransposeArray(m.m_iarr, m.Rows, m.Cols);
                return;
            }
            StringValue str = auto as StringValue;
            if (str != null)
            {
                real = str.String;
                imag = null;
                return;
            }
            throw new ArgumentException();
        }

        public virtual object WrapperToAutomation(object wrap)
        {
            throw new System.NotSupportedException();
        }

        public virtual object AutomationToWrapper(object auto)
        {
            throw new System.NotSupportedException();
        }

        public virtual object VSDataToAutomation(object vs)
        {
            throw new System.NotSupportedException();
        }

        public virtual object AutomationToVSData(object auto)
        {
            throw new System.NotSupportedException();
        }
    }
}
