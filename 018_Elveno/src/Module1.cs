/*
 * Evaluates three- and four-argument numeric functions over scalar and matrix arguments. Each
 * entry point passes its arguments, plus callbacks or fixed Phypergeom methods, to a dispatcher.
 * The dispatcher checks that every argument is a scalar or a matrix that is not nested, and passes
 * each argument's dimension to Dim.Id. It then picks the method that matches which single argument
 * is a matrix and applies the dimension taken from the last argument to the result. Errors go
 * through Mpl.Run.AppException.Raise with the position of the argument at fault.
 */
using System;

internal partial class Module1 {
    /// <summary>
    /// Shared dispatcher for the three-argument functions. At most one argument may be a matrix;
    /// each of the four callbacks covers one allowed pattern of scalars and one matrix.
    /// </summary>
    private static object ApplyElementwise(object first, object second, object third,
        Func<Lorrevex.NumVal, Lorrevex.NumVal, Lorrevex.NumVal, Lorrevex.DimVal> allScalars,
        Func<Lorrevex.MatVal, Lorrevex.NumVal, Lorrevex.NumVal, Lorrevex.DimVal> firstMatrix,
        Func<Lorrevex.NumVal, Lorrevex.MatVal, Lorrevex.NumVal, Lorrevex.DimVal> secondMatrix,
        Func<Lorrevex.NumVal, Lorrevex.NumVal, Lorrevex.MatVal, Lorrevex.DimVal> thirdMatrix) {
        // A failed `as` cast gives null, so a null NumVal here means the argument is not a scalar.
        Lorrevex.NumVal firstNum = first as Lorrevex.NumVal;
        Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
        Lorrevex.NumVal thirdNum = third as Lorrevex.NumVal;
        Lorrevex.MatVal firstMat = null;
        Lorrevex.MatVal secondMat = null;
        Lorrevex.MatVal thirdMat = null;
        // An argument is tried as a matrix only when it is not a scalar. A matrix with HasPtrs set
        // is raised as nested, against that argument's position.
        if (ReferenceEquals(firstNum, null)) {
            firstMat = first as Lorrevex.MatVal;
            if (!ReferenceEquals(firstMat, null) && firstMat.HasPtrs) {
                Mpl.Run.AppException.Raise("may not be nested", 1u);
            }
        }
        if (ReferenceEquals(secondNum, null)) {
            secondMat = second as Lorrevex.MatVal;
            if (!ReferenceEquals(secondMat, null) && secondMat.HasPtrs) {
                Mpl.Run.AppException.Raise("may not be nested", 2u);
            }
        }
        if (ReferenceEquals(thirdNum, null)) {
            thirdMat = third as Lorrevex.MatVal;
            if (!ReferenceEquals(thirdMat, null) && thirdMat.HasPtrs) {
                Mpl.Run.AppException.Raise("may not be nested", 3u);
            }
        }
        // An argument that is neither a NumVal nor a MatVal is reported here, after all three
        // nesting checks have run.
        if (ReferenceEquals(firstNum, null) && ReferenceEquals(firstMat, null)) {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
        }
        if (ReferenceEquals(secondNum, null) && ReferenceEquals(secondMat, null)) {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
        }
        if (ReferenceEquals(thirdNum, null) && ReferenceEquals(thirdMat, null)) {
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 3u);
        }
        Lorrevex.Dim thirdDim = ((Lorrevex.DimVal)third).m_dim;
        Lorrevex.Dim secondDim = ((Lorrevex.DimVal)second).m_dim;
        Lorrevex.Dim firstDim = ((Lorrevex.DimVal)first).m_dim;
        // The first two dimensions go to Dim.Id only when they are not Dim.identity, and the
        // return values are discarded. Only the third argument's dimension is kept for the result.
        if (!ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        if (!ReferenceEquals(secondDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(secondDim, 2u);
        }
        // If the third dimension is the identity, it is used directly; otherwise the value
        // returned by Dim.Id is used.
        Lorrevex.Dim resultDim = ReferenceEquals(thirdDim, Lorrevex.Dim.identity) ? thirdDim : Lorrevex.Dim.Id(thirdDim, 3u);
        Lorrevex.DimVal result;
        // Dispatch picks a callback by which argument is a matrix. For example, a matrix, a scalar
        // and a scalar select firstMatrix; three scalars select allScalars.
        if (!ReferenceEquals(firstNum, null) && !ReferenceEquals(secondNum, null) && !ReferenceEquals(thirdNum, null)) {
            result = allScalars(firstNum, secondNum, thirdNum);
        } else if (!ReferenceEquals(firstMat, null) && !ReferenceEquals(secondNum, null) && !ReferenceEquals(thirdNum, null)) {
            result = firstMatrix(firstMat, secondNum, thirdNum);
        } else if (!ReferenceEquals(firstNum, null) && !ReferenceEquals(secondMat, null) && !ReferenceEquals(thirdNum, null)) {
            result = secondMatrix(firstNum, secondMat, thirdNum);
        } else if (!ReferenceEquals(firstNum, null) && !ReferenceEquals(secondNum, null) && !ReferenceEquals(thirdMat, null)) {
            result = thirdMatrix(firstNum, secondNum, thirdMat);
        } else {
            // Reached when two or three arguments are matrices. Raise is given uint.MaxValue
            // because no single argument is at fault.
            Mpl.Run.AppException.Raise("illegal context", uint.MaxValue);
            // The return here gives this branch an exit, since result is never assigned on it.
            return null;
        }
        // Whichever callback ran, its value is passed through dv with the dimension taken from the
        // third argument.
        return result.dv(resultDim);
    }

    /// <summary>
    /// The numbered wrappers differ only in which family of four callbacks they pass to
    /// ApplyElementwise.
    /// </summary>
    internal static object ElementwiseFunction1(object first, object second, object third) {
        return ApplyElementwise(first, second, third, DnormScalars, DnormFirstMatrix, DnormSecondMatrix, DnormThirdMatrix);
    }

    internal static object ElementwiseFunction2(object first, object second, object third) {
        return ApplyElementwise(first, second, third, DunifScalars, DunifFirstMatrix, DunifSecondMatrix, DunifThirdMatrix);
    }

    internal static object ElementwiseFunction3(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PbetaScalars, PbetaFirstMatrix, PbetaSecondMatrix, PbetaThirdMatrix);
    }

    internal static object ElementwiseFunction4(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PbinomScalars, PbinomFirstMatrix, PbinomSecondMatrix, PbinomThirdMatrix);
    }

    internal static object ElementwiseFunction5(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PcauchyScalars, PcauchyFirstMatrix, PcauchySecondMatrix, PcauchyThirdMatrix);
    }

    internal static object ElementwiseFunction6(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PFScalars, PFFirstMatrix, PFSecondMatrix, PFThirdMatrix);
    }

    /// <summary>
    /// Four-argument variant with fixed Phypergeom methods. Only source and fourth may be matrices;
    /// second and third must always be scalars.
    /// </summary>
    internal static object ScalarParametersFunction(object source, object second, object third, object fourth) {
        Lorrevex.NumVal sourceNum = source as Lorrevex.NumVal;
        Lorrevex.NumVal secondNum = second as Lorrevex.NumVal;
        // The scalar checks on second and third come before any check on source or fourth.
        if (ReferenceEquals(secondNum, null)) {
            Mpl.Run.AppException.Raise("must be scalar", 2u);
        }
        Lorrevex.NumVal thirdNum = third as Lorrevex.NumVal;
        if (ReferenceEquals(thirdNum, null)) {
            Mpl.Run.AppException.Raise("must be scalar", 3u);
        }
        Lorrevex.NumVal fourthNum = fourth as Lorrevex.NumVal;
        Lorrevex.MatVal sourceMat = source as Lorrevex.MatVal;
        Lorrevex.MatVal fourthMat = fourth as Lorrevex.MatVal;
        // The nesting checks cover only source and fourth, the two positions that accept matrices.
        if (!ReferenceEquals(sourceMat, null) && sourceMat.HasPtrs) {
            Mpl.Run.AppException.Raise("may not be nested", 1u);
        }
        if (!ReferenceEquals(fourthMat, null) && fourthMat.HasPtrs) {
            Mpl.Run.AppException.Raise("may not be nested", 4u);
        }
        Lorrevex.Dim fourthDim = ((Lorrevex.DimVal)fourth).m_dim;
        Lorrevex.Dim thirdDim = ((Lorrevex.DimVal)third).m_dim;
        Lorrevex.Dim secondDim = ((Lorrevex.DimVal)second).m_dim;
        Lorrevex.Dim sourceDim = ((Lorrevex.DimVal)source).m_dim;
        // As in ApplyElementwise, the dimensions of the first three arguments go to Dim.Id only
        // for its effect, and the result takes the fourth argument's dimension.
        if (!ReferenceEquals(sourceDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(sourceDim, 1u);
        }
        if (!ReferenceEquals(secondDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(secondDim, 2u);
        }
        if (!ReferenceEquals(thirdDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(thirdDim, 3u);
        }
        Lorrevex.Dim resultDim = ReferenceEquals(fourthDim, Lorrevex.Dim.identity) ? fourthDim : Lorrevex.Dim.Id(fourthDim, 4u);
        Lorrevex.DimVal result;
        // Three combinations are accepted: both scalars, source as matrix with fourth scalar, or
        // source scalar with fourth as matrix.
        if (!ReferenceEquals(sourceNum, null) && !ReferenceEquals(fourthNum, null)) {
            result = PhypergeomScalars(sourceNum, secondNum, thirdNum, fourthNum);
        } else if (!ReferenceEquals(sourceMat, null) && !ReferenceEquals(fourthNum, null)) {
            result = PhypergeomFirstMatrix(sourceMat, secondNum, thirdNum, fourthNum);
        } else if (!ReferenceEquals(sourceNum, null) && !ReferenceEquals(fourthMat, null)) {
            result = PhypergeomFourthMatrix(sourceNum, secondNum, thirdNum, fourthMat);
        } else {
            // Errors are tried in a fixed order. Two matrices are reported against argument 1. A
            // source that is neither type is also reported against argument 1. Any other case,
            // such as a scalar source with an invalid fourth argument, falls through to the
            // message for argument 4.
            if (!ReferenceEquals(sourceMat, null) && !ReferenceEquals(fourthMat, null)) {
                Mpl.Run.AppException.Raise("must be scalar", 1u);
            }
            if (ReferenceEquals(sourceNum, null) && ReferenceEquals(sourceMat, null)) {
                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", 4u);
            return null;
        }
        return result.dv(resultDim);
    }

    /// <summary>
    /// Same wrapper pattern as above, passing the Plnorm callback family.
    /// </summary>
    internal static object ElementwiseFunction7(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PlnormScalars, PlnormFirstMatrix, PlnormSecondMatrix, PlnormThirdMatrix);
    }

    internal static object ElementwiseFunction8(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PlogisScalars, PlogisFirstMatrix, PlogisSecondMatrix, PlogisThirdMatrix);
    }

    internal static object ElementwiseFunction9(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PnbinomScalars, PnbinomFirstMatrix, PnbinomSecondMatrix, PnbinomThirdMatrix);
    }

    internal static object ElementwiseFunction10(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PnormScalars, PnormFirstMatrix, PnormSecondMatrix, PnormThirdMatrix);
    }

    internal static object ElementwiseFunction11(object first, object second, object third) {
        return ApplyElementwise(first, second, third, PunifScalars, PunifFirstMatrix, PunifSecondMatrix, PunifThirdMatrix);
    }
}
