/*
 * Maps named math and string functions onto Module1 routines according to each argument's runtime
 * type. A NumVal goes to a scalar routine, a MatVal goes to a vector or matrix routine, and any
 * other value goes to a per-function reporter, after which the method returns null. Two-argument
 * functions test the left operand first and then the right, so each operation has four typed
 * routines. The routine that gets called, not the argument position, records which side the scalar
 * came from. nthroot and rootn compute two scalars inline and give the result a Dim, and send
 * vector cases to MatVal.vectorize. The comparisons, string converters and parse wrappers accept
 * only real scalars or strings, and parsing always uses the invariant culture.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using Lorrevex;

namespace Efi
{
    public partial struct Core
    {
        /// <summary>
        /// Returns AbsScalar's result for a NumVal and AbsVector's result for a MatVal. A null
        /// argument fails both `as` casts, so it reaches AbsElementError like any other type. The
        /// method then yields null if that call returns.
        /// </summary>
        public static object abs(object value)
        {
            MatVal matrix;
            object result;
            // The NumVal test comes before the MatVal test. The matrix local is only assigned on
            // the else path, which is why it is declared without a value above.
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AbsScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AbsVector(matrix);
                }
                else
                {
                    // The reporter here takes no argument index because a unary function has only
                    // one argument position to blame.
                    Module1.AbsElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Three-way split with the Acos routines. The return type is object, so one signature can
        /// carry either the scalar routine's result or the vector routine's result, and callers
        /// must cast.
        /// </summary>
        public static object acos(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcosScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcosVector(matrix);
                }
                else
                {
                    // Reached for null, strings or any other type. The null assigned after this is
                    // only returned if AcosElementError returns normally.
                    Module1.AcosElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Scalars go to AcoshScalar and MatVals go to AcoshVector. No domain check happens here,
        /// so values such as 0.5 are passed through unchanged for the routine to handle.
        /// </summary>
        public static object acosh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcoshScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcoshVector(matrix);
                }
                else
                {
                    Module1.AcoshElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to AcotScalar or AcotVector. A MatVal of any shape is passed on, because this
        /// method never inspects rows or columns.
        /// </summary>
        public static object acot(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcotScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcotVector(matrix);
                }
                else
                {
                    Module1.AcotElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Same dispatch as acot, but the MatVal path calls AcothVectorElement. Keep that exact
        /// name if the Acoth routines are renamed.
        /// </summary>
        public static object acoth(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcothScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcothVectorElement(matrix);
                }
                else
                {
                    Module1.AcothElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Scalar input goes to AcscScalar and MatVal input goes to AcscVectorElement. Every other
        /// type is handed to AcscElementError.
        /// </summary>
        public static object acsc(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcscScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcscVectorElement(matrix);
                }
                else
                {
                    Module1.AcscElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to AcschScalar or AcschVectorElement. An argument of zero is not intercepted
        /// here.
        /// </summary>
        public static object acsch(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AcschScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AcschVectorElement(matrix);
                }
                else
                {
                    Module1.AcschElementError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Selects one of four Add routines from both operand types, checking the left one first.
        /// add(2, v) with v a MatVal runs AddScalarToMatrix(v, 2), while add(v, 2) runs
        /// AddMatrixScalar(v, 2). Both calls receive the matrix first.
        /// </summary>
        public static object add(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    // Both operands are NumVal, so the scalar routine gets them in their original
                    // left-right order.
                    return Module1.AddScalars(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // The matrix is passed first even though it was the right operand. The
                    // scalar-on-the-left case is identified by calling AddScalarToMatrix, not by
                    // argument order, so do not swap these arguments.
                    return Module1.AddScalarToMatrix(rightMatrix, leftNumber);
                }
                // The right operand was neither type, so position 2 is reported. If the reporter
                // returns, execution continues at the left-MatVal test, which fails for a NumVal,
                // and then reaches the position-1 report.
                Module1.AddOperandError(Module1.AddOperandIndex(2ul));
            }
            // Reached when left is not a NumVal, or after the position-2 report above returns.
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.AddMatrixScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // Both operands are matrices and go to AddMatricesChecked. Any shape agreement
                    // between the two is that routine's business, not this method's.
                    return Module1.AddMatricesChecked(leftMatrix, rightMatrix);
                }
                Module1.AddOperandError(Module1.AddOperandIndex(2ul));
            }
            // Reached when left is neither NumVal nor MatVal, including null. The operand position
            // goes through AddOperandIndex before AddOperandError.
            Module1.AddOperandError(Module1.AddOperandIndex(1ul));
            return null;
        }

        /// <summary>
        /// Dispatches on both operand types to ff (two NumVals), fd (NumVal left, MatVal right), fe
        /// (MatVal left, NumVal right) and fc (two MatVals). Type failures pass the operand
        /// position through fb into fa.
        /// </summary>
        public static object angle(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.ff(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // As in add, the right-hand matrix is passed first and the left scalar second.
                    // Which routine is chosen, fd rather than fe, preserves the operand order.
                    return Module1.fd(rightMatrix, leftNumber);
                }
                Module1.fa(Module1.fb(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.fe(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.fc(leftMatrix, rightMatrix);
                }
                Module1.fa(Module1.fb(2ul));
            }
            // The left operand is unusable, so position 1 is sent through fb to fa. As everywhere
            // here, null is returned only if fa returns.
            Module1.fa(Module1.fb(1ul));
            return null;
        }

        /// <summary>
        /// Uses gx for a NumVal and gw for a MatVal. gv takes no arguments and is called for every
        /// other input.
        /// </summary>
        public static object arg(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.gx(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.gw(matrix);
                }
                else
                {
                    Module1.gv();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses he for scalars, hd for MatVals and hc otherwise. The null result only matters if hc
        /// returns.
        /// </summary>
        public static object asec(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.he(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.hd(matrix);
                }
                else
                {
                    Module1.hc();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses hl for scalars and hk for MatVals. hj is the reporter for any other argument type.
        /// </summary>
        public static object asech(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.hl(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.hk(matrix);
                }
                else
                {
                    Module1.hj();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses hs and hr for the scalar and vector paths and hq for anything else. No range check
        /// on the input happens before dispatch.
        /// </summary>
        public static object asin(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.hs(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.hr(matrix);
                }
                else
                {
                    Module1.hq();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends NumVals to AsinhScalar and MatVals to AsinhVector. hx is the reporter for the
        /// remaining types.
        /// </summary>
        public static object asinh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AsinhScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AsinhVector(matrix);
                }
                else
                {
                    Module1.hx();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to AtanScalar or AtanVector. This one-argument form is separate from atan2,
        /// and its reporter, ReportAtanElement, takes no position.
        /// </summary>
        public static object atan(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AtanScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AtanVector(matrix);
                }
                else
                {
                    Module1.ReportAtanElement();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument dispatch over the Atan2 routines. atan2(y, v) with v a MatVal calls
        /// Atan2ScalarVector(v, y), so in that routine the vector comes first even though it was
        /// the second operand.
        /// </summary>
        public static object atan2(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.Atan2Scalars(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.Atan2ScalarVector(rightMatrix, leftNumber);
                }
                // The position passes through KeepArgumentIndex before ReportAtan2Element, so both
                // operand failures share one reporter and differ only in the 1 or 2 given.
                Module1.ReportAtan2Element(Module1.KeepArgumentIndex(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.Atan2VectorScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // Two MatVals go to Atan2Vectors in original order, which keeps the first
                    // operand in the first position for this element-wise pair.
                    return Module1.Atan2Vectors(leftMatrix, rightMatrix);
                }
                Module1.ReportAtan2Element(Module1.KeepArgumentIndex(2ul));
            }
            Module1.ReportAtan2Element(Module1.KeepArgumentIndex(1ul));
            return null;
        }

        /// <summary>
        /// Sends NumVals to AtanhScalar and MatVals to AtanhVector. Inputs at ±1 are not
        /// special-cased here.
        /// </summary>
        public static object atanh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.AtanhScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.AtanhVector(matrix);
                }
                else
                {
                    Module1.AtanhNotScalarOrVector();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// One-argument ceiling. C# names are case-sensitive, so ceil and the two-argument Ceil are
        /// distinct entry points with their own reporter families.
        /// </summary>
        public static object ceil(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CeilUnaryScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CeilUnaryVector(matrix);
                }
                else
                {
                    // This reporter has the First suffix and takes no index, unlike
                    // CeilNotScalarOrVector, which the two-argument form uses with a position.
                    Module1.CeilNotScalarOrVectorFirst();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument ceiling over the four typed routines. Ceil(x, v) with v a MatVal calls
        /// CeilScalarVector(v, x), so the routine name carries the fact that the scalar was on the
        /// left.
        /// </summary>
        public static object Ceil(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.CeilScalarScalar(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.CeilScalarVector(rightMatrix, leftNumber);
                }
                // Position 2 is wrapped by CeilArgumentIndex before CeilNotScalarOrVector. The
                // same pair is reused below for position 1.
                Module1.CeilNotScalarOrVector(Module1.CeilArgumentIndex(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.CeilVectorScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // Both operands are vectors and are passed in original order to
                    // CeilVectorVector.
                    return Module1.CeilVectorVector(leftMatrix, rightMatrix);
                }
                Module1.CeilNotScalarOrVector(Module1.CeilArgumentIndex(2ul));
            }
            Module1.CeilNotScalarOrVector(Module1.CeilArgumentIndex(1ul));
            return null;
        }

        /// <summary>
        /// Fuzzy one-argument ceiling, dispatched to CeilFuzzyUnaryScalar or CeilFuzzyUnaryVector.
        /// Any tolerance is applied inside those routines, not here.
        /// </summary>
        public static object ceilFuzzy(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CeilFuzzyUnaryScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CeilFuzzyUnaryVector(matrix);
                }
                else
                {
                    Module1.CeilFuzzyNotScalarOrVectorFirst();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument fuzzy ceiling. CeilFuzzy(x, v) becomes CeilFuzzyScalarVector(v, x), and
        /// CeilFuzzy(v, x) becomes CeilFuzzyVectorScalar(v, x).
        /// </summary>
        public static object CeilFuzzy(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.CeilFuzzyScalarScalar(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.CeilFuzzyScalarVector(rightMatrix, leftNumber);
                }
                Module1.CeilFuzzyNotScalarOrVector(Module1.CeilFuzzyArgumentIndex(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.CeilFuzzyVectorScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.CeilFuzzyVectorVector(leftMatrix, rightMatrix);
                }
                Module1.CeilFuzzyNotScalarOrVector(Module1.CeilFuzzyArgumentIndex(2ul));
            }
            // Left operand rejected. CeilFuzzyArgumentIndex(1) is the value handed to the
            // reporter.
            Module1.CeilFuzzyNotScalarOrVector(Module1.CeilFuzzyArgumentIndex(1ul));
            return null;
        }

        /// <summary>
        /// Routes scalars to CnormScalar and MatVals to CnormVector. Unsupported types go to
        /// CnormShapeError.
        /// </summary>
        public static object cnorm(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CnormScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CnormVector(matrix);
                }
                else
                {
                    Module1.CnormShapeError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Scalars go to ConjugateScalar, while a MatVal goes to ConjugateMatrix rather than to a
        /// vector-named routine. This method itself places no column-count restriction on the
        /// matrix.
        /// </summary>
        public static object conjugate(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.ConjugateScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ConjugateMatrix(matrix);
                }
                else
                {
                    Module1.ConjugateShapeError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to CosScalar or CosVector. CosShapeError handles every other argument type.
        /// </summary>
        public static object cos(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CosScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CosVector(matrix);
                }
                else
                {
                    Module1.CosShapeError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to CoshScalar or CoshVector. CoshShapeError covers any remaining type.
        /// </summary>
        public static object cosh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CoshScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CoshVector(matrix);
                }
                else
                {
                    Module1.CoshShapeError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches to CotScalar or CotVector. Arguments where the cotangent is undefined are not
        /// screened before the call.
        /// </summary>
        public static object cot(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.CotScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.CotVector(matrix);
                }
                else
                {
                    Module1.CotShapeError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses qg for scalars and qf for MatVals. qe is the no-argument reporter for any other
        /// type.
        /// </summary>
        public static object coth(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.qg(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.qf(matrix);
                }
                else
                {
                    Module1.qe();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses qn for scalars, qm for MatVals and ql otherwise.
        /// </summary>
        public static object csc(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.qn(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.qm(matrix);
                }
                else
                {
                    Module1.ql();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses qv for scalars and qu for MatVals. qt handles the remaining types.
        /// </summary>
        public static object csch(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.qv(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.qu(matrix);
                }
                else
                {
                    Module1.qt();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses rc for scalars and rb for MatVals. ra is called for anything else.
        /// </summary>
        public static object csign(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.rc(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.rb(matrix);
                }
                else
                {
                    Module1.ra();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument dispatch. rn takes two NumVals, rl takes (matrix, scalar) when the scalar
        /// was on the left, rm takes (matrix, scalar) when the scalar was on the right, and rk
        /// takes two MatVals. Type failures go through rj into ri.
        /// </summary>
        public static object delta(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.rn(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // Same argument order as rm's call below, so rl and rm can only be told apart
                    // by name. Swapping them would switch which operand is treated as first.
                    return Module1.rl(rightMatrix, leftNumber);
                }
                Module1.ri(Module1.rj(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.rm(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.rk(leftMatrix, rightMatrix);
                }
                Module1.ri(Module1.rj(2ul));
            }
            Module1.ri(Module1.rj(1ul));
            return null;
        }

        /// <summary>
        /// Uses tl for scalars and tk for MatVals. th is the reporter here; note that erfc's
        /// reporter, tg, sits next to it in naming.
        /// </summary>
        public static object erf(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.tl(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.tk(matrix);
                }
                else
                {
                    Module1.th();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses tj and ti for the scalar and vector paths and tg for other types. Do not mix these
        /// with erf's tl and tk, which are named alongside them.
        /// </summary>
        public static object erfc(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.tj(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ti(matrix);
                }
                else
                {
                    Module1.tg();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses tx for scalars and tw for MatVals. tv is the reporter for other inputs.
        /// </summary>
        public static object exp(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.tx(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.tw(matrix);
                }
                else
                {
                    Module1.tv();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses ue for scalars and ud for MatVals. Non-integer or negative inputs are not screened
        /// before the call.
        /// </summary>
        public static object fact(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.ue(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ud(matrix);
                }
                else
                {
                    Module1.uc();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// One-argument floor. vb handles scalars, va handles MatVals, and up reports other types.
        /// Floor with a capital F is the separate two-argument form.
        /// </summary>
        public static object floor(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.vb(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.va(matrix);
                }
                else
                {
                    Module1.up();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument floor. uz takes two scalars, ux takes (matrix, scalar) for a left scalar,
        /// uy takes (matrix, scalar) for a right scalar, and uw takes two matrices. Failures pass
        /// through uo into un with the position.
        /// </summary>
        public static object Floor(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.uz(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.ux(rightMatrix, leftNumber);
                }
                Module1.un(Module1.uo(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.uy(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.uw(leftMatrix, rightMatrix);
                }
                Module1.un(Module1.uo(2ul));
            }
            Module1.un(Module1.uo(1ul));
            return null;
        }

        /// <summary>
        /// One-argument fuzzy floor, using uv for scalars, uu for MatVals and um as the reporter.
        /// </summary>
        public static object floorFuzzy(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.uv(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.uu(matrix);
                }
                else
                {
                    Module1.um();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument fuzzy floor. ut, ur, us and uq cover the four type pairs in the same layout
        /// as Floor, with ul and uk reporting the failing position.
        /// </summary>
        public static object FloorFuzzy(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.ut(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // The right-hand matrix goes first, so ur must accept the matrix before the
                    // scalar even though the scalar was the left operand.
                    return Module1.ur(rightMatrix, leftNumber);
                }
                Module1.uk(Module1.ul(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.us(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.uq(leftMatrix, rightMatrix);
                }
                Module1.uk(Module1.ul(2ul));
            }
            Module1.uk(Module1.ul(1ul));
            return null;
        }

        /// <summary>
        /// Routes scalars to HeavisideScalar and MatVals to HeavisideVector. What value the step
        /// takes at zero is decided in those routines.
        /// </summary>
        public static object heaviside(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.HeavisideScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.HeavisideVector(matrix);
                }
                else
                {
                    Module1.HeavisideArgError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Imaginary-part extraction dispatch: afe for scalars, afd for MatVals, afb otherwise. re
        /// uses the neighbouring afg, aff and afc.
        /// </summary>
        public static object im(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.afe(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.afd(matrix);
                }
                else
                {
                    Module1.afb();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Separate from log. It sends scalars to Log0Scalar and MatVals to Log0Vector, and reports
        /// with Log0ArgError.
        /// </summary>
        public static object log0(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.Log0Scalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.Log0Vector(matrix);
                }
                else
                {
                    Module1.Log0ArgError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses LogScalar and LogVector. Zero and negative arguments are passed through to them
        /// unchanged.
        /// </summary>
        public static object log(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.LogScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.LogVector(matrix);
                }
                else
                {
                    Module1.LogArgError();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument logarithm. logb(b, v) with v a MatVal calls LogbVectorBase(v, b), and
        /// logb(v, x) calls LogbVectorValue(v, x). Both put the vector first and let the routine
        /// name say which role the scalar plays.
        /// </summary>
        public static object logb(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.LogbScalars(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.LogbVectorBase(rightMatrix, leftNumber);
                }
                // The shared ScalarOrVectorError reporter is given ArgIndex(2). The same pair
                // reports position 1 at the end of the method.
                Module1.ScalarOrVectorError(Module1.ArgIndex(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.LogbVectorValue(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.LogbVectors(leftMatrix, rightMatrix);
                }
                Module1.ScalarOrVectorError(Module1.ArgIndex(2ul));
            }
            Module1.ScalarOrVectorError(Module1.ArgIndex(1ul));
            return null;
        }

        /// <summary>
        /// Modulo dispatch. ModScalars, ModScalarVector(matrix, scalar), ModVectorScalar(matrix,
        /// scalar) and ModVectors cover the four pairs, and a zero divisor is not checked here.
        /// </summary>
        public static object mod(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.ModScalars(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.ModScalarVector(rightMatrix, leftNumber);
                }
                // ModOperand maps the position to the value that ReportModOperand receives.
                Module1.ReportModOperand(Module1.ModOperand(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.ModVectorScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.ModVectors(leftMatrix, rightMatrix);
                }
                Module1.ReportModOperand(Module1.ModOperand(2ul));
            }
            Module1.ReportModOperand(Module1.ModOperand(1ul));
            return null;
        }

        /// <summary>
        /// Negation: NegateScalar for NumVals, NegateArray for MatVals, ReportNegateOperand
        /// otherwise.
        /// </summary>
        public static object neg(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.NegateScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.NegateArray(matrix);
                }
                else
                {
                    Module1.ReportNegateOperand();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Computes the degree-th root of value. Two scalars are handled inline. Every other
        /// accepted mix of NumVal and single-column MatVal goes to MatVal.vectorize with
        /// NthManaged.NthFunction, which receives the original argument objects in (value, degree)
        /// order.
        /// </summary>
        public static object nthroot(object value, object degree)
        {
            object result;
            NumVal valueNumber = value as NumVal;
            if (valueNumber == null)
            {
                MatVal valueMatrix = value as MatVal;
                if (valueMatrix == null)
                {
                    // Value is neither type, so degree is never examined. Only position 1 is
                    // reported before null is returned.
                    Module1.bp("must be a scalar or a vector", 1ul);
                    return null;
                }
                // A MatVal value must have exactly one column. A 3x2 matrix reports "must be
                // vector" for position 1, and this test has no return of its own, so the method
                // continues if bp returns.
                if (valueMatrix.Data.m_cols != 1)
                {
                    Module1.bp("must be vector", 1ul);
                }
                // When degree is a NumVal this block is skipped, and the vectorize call below
                // pairs the whole value vector with that one scalar degree.
                if (!(degree is NumVal))
                {
                    MatVal degreeMatrix = degree as MatVal;
                    if (degreeMatrix == null)
                    {
                        // Degree has an unusable type. Position 2 is reported first, then position
                        // 1, and null is returned.
                        Module1.bp("must be a scalar or a vector", 2ul);
                        Module1.bp("must be a scalar or a vector", 1ul);
                        return null;
                    }
                    // A MatVal degree needs a single column as well. Its failure is reported
                    // against position 2.
                    if (degreeMatrix.Data.m_cols != 1)
                    {
                        Module1.bp("must be vector", 2ul);
                    }
                    // Vector value with vector degree. vectorize receives both MatVals as the
                    // untouched objects, and any pairing of their lengths happens inside
                    // vectorize.
                    result = MatVal.vectorize(NthManaged.NthFunction, new object[]
                        {
                            value,
                            degree
                        });
                    return result;
                }
                result = MatVal.vectorize(NthManaged.NthFunction, new object[]
                    {
                        value,
                        degree
                    });
            }
            else
            {
                NumVal degreeNumber = degree as NumVal;
                if (degreeNumber != null)
                {
                    // Scalar-scalar path. mcnthroot writes the root into this fresh NumVal's Data
                    // by ref and reads value and degree Data by ref as well, so the result object
                    // is always new and separate from the inputs.
                    NumVal root = new NumVal();
                    Module1.mcnthroot(ref root.Data, ref valueNumber.Data, ref degreeNumber.Data);
                    Dim dimension = valueNumber.m_dim;
                    // Dim.Id is given the degree's Dim with 2, the degree's position in this
                    // parameter list. rootn passes 1 because its degree comes first.
                    Dim.Id(degreeNumber.m_dim, 2u);
                    // If value's Dim is the shared Dim.identity instance, found by a reference
                    // test rather than equality, it is reused. Otherwise Dim.Root gets that Dim
                    // and the degree's real part rp, so a complex degree's imaginary part never
                    // affects the dimension. For example, degree 2 with a non-identity Dim calls
                    // Dim.Root(dim, 2.0).
                    root.m_dim = (object.ReferenceEquals(dimension, Dim.identity) ? dimension : Dim.Root(dimension, degreeNumber.Data.rp));
                    return root;
                }
                // Scalar value with a non-scalar degree. The degree must still be a single-column
                // MatVal before vectorizing.
                MatVal degreeMatrix = degree as MatVal;
                if (degreeMatrix == null)
                {
                    Module1.bp("must be a scalar or a vector", 2ul);
                    Module1.bp("must be a scalar or a vector", 1ul);
                    return null;
                }
                if (degreeMatrix.Data.m_cols != 1)
                {
                    Module1.bp("must be vector", 2ul);
                }
                // Scalar value with vector degree. vectorize receives the NumVal and the MatVal,
                // still in (value, degree) order.
                result = MatVal.vectorize(NthManaged.NthFunction, new object[]
                    {
                        value,
                        degree
                    });
            }
            return result;
        }

        /// <summary>
        /// Mirror of nthroot with the parameters reversed. Degree comes first, so shape failures
        /// report position 1 for degree and 2 for value, and RootNManaged.RootNFunction receives
        /// (degree, value).
        /// </summary>
        public static object rootn(object degree, object value)
        {
            object result;
            NumVal degreeNumber = degree as NumVal;
            if (degreeNumber == null)
            {
                MatVal degreeMatrix = degree as MatVal;
                if (degreeMatrix == null)
                {
                    Module1.bp("must be a scalar or a vector", 1ul);
                    return null;
                }
                // The single-column rule applies to a MatVal degree here, and failures are charged
                // to position 1.
                if (degreeMatrix.Data.m_cols != 1)
                {
                    Module1.bp("must be vector", 1ul);
                }
                if (!(value is NumVal))
                {
                    MatVal valueMatrix = value as MatVal;
                    if (valueMatrix == null)
                    {
                        Module1.bp("must be a scalar or a vector", 2ul);
                        Module1.bp("must be a scalar or a vector", 1ul);
                        return null;
                    }
                    if (valueMatrix.Data.m_cols != 1)
                    {
                        Module1.bp("must be vector", 2ul);
                    }
                    // Both arguments are vectors, passed in (degree, value) order. This is the
                    // reverse of nthroot's array, so the two managed functions must not be
                    // swapped.
                    result = MatVal.vectorize(RootNManaged.RootNFunction, new object[]
                        {
                            degree,
                            value
                        });
                    return result;
                }
                result = MatVal.vectorize(RootNManaged.RootNFunction, new object[]
                    {
                        degree,
                        value
                    });
            }
            else
            {
                NumVal valueNumber = value as NumVal;
                if (valueNumber != null)
                {
                    NumVal root = new NumVal();
                    // mcrootn takes degree before value, matching this method's parameter order.
                    // mcnthroot takes value first.
                    Module1.mcrootn(ref root.Data, ref degreeNumber.Data, ref valueNumber.Data);
                    Dim dimension = valueNumber.m_dim;
                    // Index 1 is given with the degree's Dim because degree is this method's first
                    // parameter.
                    Dim.Id(degreeNumber.m_dim, 1u);
                    // The dimension still comes from value, which is the second parameter here.
                    // The degree's real part supplies Dim.Root's second argument exactly as in
                    // nthroot.
                    root.m_dim = (object.ReferenceEquals(dimension, Dim.identity) ? dimension : Dim.Root(dimension, degreeNumber.Data.rp));
                    return root;
                }
                MatVal valueMatrix = value as MatVal;
                if (valueMatrix == null)
                {
                    Module1.bp("must be a scalar or a vector", 2ul);
                    Module1.bp("must be a scalar or a vector", 1ul);
                    return null;
                }
                // Scalar degree with vector value. The value must be a single column, and a
                // failure is reported as position 2.
                if (valueMatrix.Data.m_cols != 1)
                {
                    Module1.bp("must be vector", 2ul);
                }
                result = MatVal.vectorize(RootNManaged.RootNFunction, new object[]
                    {
                        degree,
                        value
                    });
            }
            return result;
        }

        /// <summary>
        /// Real-part dispatch: afg for scalars, aff for MatVals, afc for anything else.
        /// </summary>
        public static object re(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.afg(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.aff(matrix);
                }
                else
                {
                    Module1.afc();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Lower-case two-argument round. afy, afw(matrix, scalar), afx(matrix, scalar) and afv
        /// cover the four type pairs, and afq and afp report the position.
        /// </summary>
        public static object round(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.afy(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.afw(rightMatrix, leftNumber);
                }
                Module1.afp(Module1.afq(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.afx(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.afv(leftMatrix, rightMatrix);
                }
                Module1.afp(Module1.afq(2ul));
            }
            Module1.afp(Module1.afq(1ul));
            return null;
        }

        /// <summary>
        /// Capital-R Round is a separate method with its own routines: afu, afs, aft and afr. Its
        /// failures go through afo into afn.
        /// </summary>
        public static object Round(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.afu(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // As in the other binary forms, the left scalar travels second. Only the
                    // choice of afs over aft records that it was on the left.
                    return Module1.afs(rightMatrix, leftNumber);
                }
                Module1.afn(Module1.afo(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.aft(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.afr(leftMatrix, rightMatrix);
                }
                Module1.afn(Module1.afo(2ul));
            }
            Module1.afn(Module1.afo(1ul));
            return null;
        }

        /// <summary>
        /// Uses aje for scalars, ajd for MatVals and ajc as the reporter.
        /// </summary>
        public static object sec(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.aje(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ajd(matrix);
                }
                else
                {
                    Module1.ajc();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses ajl for scalars, ajk for MatVals and ajj for other types.
        /// </summary>
        public static object sech(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.ajl(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ajk(matrix);
                }
                else
                {
                    Module1.ajj();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// One-argument sign: ajs for scalars, ajr for MatVals, ajq otherwise. signum below is a
        /// separate two-argument function.
        /// </summary>
        public static object sign(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.ajs(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ajr(matrix);
                }
                else
                {
                    Module1.ajq();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument dispatch over akc (two NumVals), aka (matrix, scalar) for a left scalar,
        /// akb (matrix, scalar) for a right scalar and ajz (two MatVals). Failures pass through ajy
        /// into ajx.
        /// </summary>
        public static object signum(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.akc(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.aka(rightMatrix, leftNumber);
                }
                Module1.ajx(Module1.ajy(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.akb(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.ajz(leftMatrix, rightMatrix);
                }
                Module1.ajx(Module1.ajy(2ul));
            }
            Module1.ajx(Module1.ajy(1ul));
            return null;
        }

        /// <summary>
        /// Routes to SinScalar or SinVector. SinNotScalarOrVector handles every other type.
        /// </summary>
        public static object sin(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.SinScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.SinVector(matrix);
                }
                else
                {
                    Module1.SinNotScalarOrVector();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Routes to SincScalar or SincVector. The zero argument is not special-cased at this
        /// level.
        /// </summary>
        public static object sinc(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.SincScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.SincVector(matrix);
                }
                else
                {
                    Module1.SincNotScalarOrVector();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Routes to SinhScalar or SinhVector, with SinhNotScalarOrVector as the reporter.
        /// </summary>
        public static object sinh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.SinhScalar(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.SinhVector(matrix);
                }
                else
                {
                    Module1.SinhNotScalarOrVector();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses amw for scalars and amv for MatVals. Negative inputs are passed on unchanged, and
        /// amu reports unsupported types.
        /// </summary>
        public static object sqrt(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.amw(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.amv(matrix);
                }
                else
                {
                    Module1.amu();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Subtraction over anj (two scalars), anh (matrix, scalar) for a left scalar, ani (matrix,
        /// scalar) for a right scalar and ang (two matrices). Failures go through anf into ane.
        /// </summary>
        public static object sub(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.anj(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    // Subtraction is not commutative, yet anh and ani get identical argument
                    // orders. Only the routine chosen tells whether this is scalar minus vector or
                    // vector minus scalar, so these two calls must not be swapped.
                    return Module1.anh(rightMatrix, leftNumber);
                }
                Module1.ane(Module1.anf(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.ani(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.ang(leftMatrix, rightMatrix);
                }
                Module1.ane(Module1.anf(2ul));
            }
            Module1.ane(Module1.anf(1ul));
            return null;
        }

        /// <summary>
        /// Uses aoy for scalars, aox for MatVals and aow otherwise.
        /// </summary>
        public static object tan(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.aoy(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.aox(matrix);
                }
                else
                {
                    Module1.aow();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses apf for scalars, ape for MatVals and apd as the reporter.
        /// </summary>
        public static object tanh(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.apf(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.ape(matrix);
                }
                else
                {
                    Module1.apd();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// One-argument truncation: aqb for scalars, aqa for MatVals, app for other types. Trunc
        /// with a capital T is the two-argument form.
        /// </summary>
        public static object trunc(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.aqb(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.aqa(matrix);
                }
                else
                {
                    Module1.app();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument truncation with apz, apx(matrix, scalar), apy(matrix, scalar) and apw. apo
        /// maps the position for the apn reporter.
        /// </summary>
        public static object Trunc(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.apz(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.apx(rightMatrix, leftNumber);
                }
                Module1.apn(Module1.apo(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.apy(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.apw(leftMatrix, rightMatrix);
                }
                Module1.apn(Module1.apo(2ul));
            }
            Module1.apn(Module1.apo(1ul));
            return null;
        }

        /// <summary>
        /// One-argument fuzzy truncation: apv for scalars, apu for MatVals, apm otherwise.
        /// </summary>
        public static object truncFuzzy(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.apv(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.apu(matrix);
                }
                else
                {
                    Module1.apm();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-argument fuzzy truncation with apt, apr, aps and apq in the usual four-pair layout.
        /// Failures pass through apl into apk.
        /// </summary>
        public static object TruncFuzzy(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.apt(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.apr(rightMatrix, leftNumber);
                }
                Module1.apk(Module1.apl(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.aps(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.apq(leftMatrix, rightMatrix);
                }
                Module1.apk(Module1.apl(2ul));
            }
            Module1.apk(Module1.apl(1ul));
            return null;
        }

        /// <summary>
        /// Dispatch for sleep. amp handles a NumVal, amo a MatVal, and SleepNotScalarOrVector every
        /// other type. Any waiting happens in those routines, and the result is whatever they
        /// return.
        /// </summary>
        public static object sleep(object value)
        {
            MatVal matrix;
            object result;
            NumVal number = value as NumVal;
            if (number != null)
            {
                result = Module1.amp(number);
            }
            else
            {
                matrix = (value as MatVal);
                if (matrix != null)
                {
                    result = Module1.amo(matrix);
                }
                else
                {
                    Module1.SleepNotScalarOrVector();
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns boxed true when left &gt; right and null otherwise, never false. For example,
        /// gthan(3, 2) gives true, while gthan(2, 3) and gthan(2, 2) give null. Only scalars are
        /// accepted, so a MatVal on either side is reported.
        /// </summary>
        public static object gthan(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            // Only a NumVal whose imaginary part ip is exactly 0.0 counts as real. -0.0 passes
            // because it compares equal to 0.0, while an ip of 1e-300 is rejected.
            if (leftNumber != null && leftNumber.Data.ip == 0.0)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null && rightNumber.Data.ip == 0.0)
                {
                    object result;
                    // If either real part is NaN the > comparison is false, so the result is null
                    // rather than a report.
                    if (leftNumber.Data.rp > rightNumber.Data.rp)
                    {
                        result = true;
                    }
                    else
                    {
                        result = null;
                    }
                    return result;
                }
                // Right operand not a real NumVal. After this position-2 report, execution reaches
                // the position-1 report below if bp returns.
                Module1.bp("must be real", 2ul);
            }
            Module1.bp("must be real", 1ul);
            return null;
        }

        /// <summary>
        /// Counterpart of gthan using &lt;. lthan(2, 3) gives true, and equal values or a NaN real
        /// part give null.
        /// </summary>
        public static object lthan(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            // The same realness rule as gthan: a NumVal with ip exactly 0.0, either sign of zero.
            if (leftNumber != null && leftNumber.Data.ip == 0.0)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null && rightNumber.Data.ip == 0.0)
                {
                    object result;
                    if (leftNumber.Data.rp < rightNumber.Data.rp)
                    {
                        result = true;
                    }
                    else
                    {
                        result = null;
                    }
                    return result;
                }
                Module1.bp("must be real", 2ul);
            }
            Module1.bp("must be real", 1ul);
            return null;
        }

        /// <summary>
        /// Parses a string argument into a complex NumVal using the invariant culture, and reports
        /// "invalid argument" for position 1 when parsing fails.
        /// </summary>
        public static object str2num(object value)
        {
            NumVal number = null;
            Error.StringArgError error = default(Error.StringArgError);
            // anc receives the argument, position 1, the message "must be string" and the error
            // record by ref, and returns the string. Trimming keeps leading and trailing
            // whitespace, as in "  4  ", away from the parser.
            string text = Module1.anc(value, 1u, "must be string", ref error).Trim();
            // Resets number right before the call so the ref parameter always starts out null.
            number = null;
            // The invariant culture, whose decimal separator is '.', is passed explicitly, so the
            // machine's current culture plays no part in parsing.
            if (!Core.try_parse_complex(CultureInfo.InvariantCulture, text, ref number))
            {
                Module1.bp("invalid argument", 1ul);
            }
            // On failure the reporter runs first, then number is returned as try_parse_complex
            // left it, which may still be null.
            return number;
        }

        /// <summary>
        /// Turns a string into a MatVal of its UTF-16 code units as doubles. Unlike str2num, the
        /// text is not trimmed, so spaces become elements too.
        /// </summary>
        public static object str2vec(object value)
        {
            object result;
            Error.StringArgError error = default(Error.StringArgError);
            string text = Module1.anc(value, 1u, "must be string", ref error);
            // The length is widened to ulong for the zero test and cast back with (int) for the
            // array size. It always fits, because it came from an int.
            ulong length = (ulong)text.Length;
            if (length != 0uL)
            {
                char[] characters = text.ToCharArray();
                double[] codes = new double[(int)length];
                // Array.CopyTo applies a widening char-to-double conversion to each element. "AB"
                // gives [65, 66], and a character outside the Basic Multilingual Plane contributes
                // two elements, one per surrogate.
                characters.CopyTo(codes, 0);
                result = new MatVal(codes);
            }
            else
            {
                // An empty string yields the scalar NumVal.Zero rather than an empty MatVal, so
                // callers may receive either type.
                result = NumVal.Zero;
            }
            return result;
        }

        /// <summary>
        /// Product dispatch: MultiplyScalars, MultiplyScalarByArray(matrix, scalar) for a left
        /// scalar, MultiplyArrayByScalar(matrix, scalar) for a right scalar, and MultiplyArrays for
        /// two MatVals. Whether MultiplyArrays is element-wise or a matrix product is set inside
        /// that routine.
        /// </summary>
        public static object mult(object left, object right)
        {
            NumVal leftNumber = left as NumVal;
            if (leftNumber != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.MultiplyScalars(leftNumber, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.MultiplyScalarByArray(rightMatrix, leftNumber);
                }
                // ProductOperand converts the position 2 before ReportProductOperand receives it.
                // The same pair reports position 1 at the end.
                Module1.ReportProductOperand(Module1.ProductOperand(2ul));
            }
            MatVal leftMatrix = left as MatVal;
            if (leftMatrix != null)
            {
                NumVal rightNumber = right as NumVal;
                if (rightNumber != null)
                {
                    return Module1.MultiplyArrayByScalar(leftMatrix, rightNumber);
                }
                MatVal rightMatrix = right as MatVal;
                if (rightMatrix != null)
                {
                    return Module1.MultiplyArrays(leftMatrix, rightMatrix);
                }
                Module1.ReportProductOperand(Module1.ProductOperand(2ul));
            }
            Module1.ReportProductOperand(Module1.ProductOperand(1ul));
            return null;
        }

        /// <summary>
        /// Passes x to Module1._isnan and returns its int unchanged. No conversion to bool happens
        /// here.
        /// </summary>
        public static int isnan(double x)
        {
            return Module1._isnan(x);
        }

        /// <summary>
        /// Pointer-taking overload that fixes the culture to invariant. The caller must supply a
        /// writable double* for the parsed value, and the int result comes straight from the
        /// culture overload.
        /// </summary>
        public static unsafe int try_parse_number(string text, double* number)
        {
            return Core.try_parse_number(CultureInfo.InvariantCulture, text, number);
        }

        /// <summary>
        /// MarshalAs U1 makes the bool return travel as a single byte when this method is called
        /// through interop marshaling. The parsed NumVal comes back through the ref parameter, with
        /// the invariant culture always passed on.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool try_parse_complex(string text, ref NumVal number)
        {
            return Core.try_parse_complex(CultureInfo.InvariantCulture, text, ref number);
        }
    }
}
