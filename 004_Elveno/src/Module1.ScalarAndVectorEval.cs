internal partial class Module1 {
    /// <summary>
    /// Builds a new matrix shaped like a and fills each cell by combining a's cell with b's cell at
    /// the same row and column. Each cell must hold either a NumVal or a nested MatVal, and the
    /// four possible pairings each go to their own two-letter routine. Because b is read with a's
    /// coordinates, b needs at least a's rows and columns; b's own size is never compared here.
    /// </summary>
    internal static Lorrevex.MatVal ApplyElementwise(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        // The shape of the result comes from a alone, so a 2×3 a always yields a 2×3 result,
        // whatever b's shape.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        // Columns form the outer loop and rows the inner one. For a 2×3 a the cells are visited in
        // the order (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                // Both cells are fetched before any type test, so b's cell is read even when a's
                // cell later turns out to be neither type.
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal leftNum = left as Lorrevex.NumVal;
                if (leftNum != null) {
                    Lorrevex.NumVal rightNum = right as Lorrevex.NumVal;
                    if (rightNum != null) {
                        // Number paired with number: ww receives the pair in operand order, left
                        // first.
                        value = ww(leftNum, rightNum);
                    } else {
                        Lorrevex.MatVal rightMat = right as Lorrevex.MatVal;
                        if (rightMat == null) {
                            // A right cell that is neither a NumVal nor a MatVal raises with code
                            // 1. If Raise returns, the partly filled result is returned at once
                            // and every later cell is left as the constructor made it.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // The operand order is swapped here: the matrix cell from b goes first and
                        // the number from a goes second.
                        value = wx(rightMat, leftNum);
                    }
                } else {
                    Lorrevex.MatVal leftMat = left as Lorrevex.MatVal;
                    if (leftMat == null) {
                        // A left cell of any other type raises with code 2, even though it comes
                        // from a. The right cell is not examined in this case.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal rightNum = right as Lorrevex.NumVal;
                    if (rightNum != null) {
                        // Matrix paired with number keeps operand order: the matrix from a, then
                        // the number from b.
                        value = hv(leftMat, rightNum);
                    } else {
                        Lorrevex.MatVal rightMat = right as Lorrevex.MatVal;
                        if (rightMat == null) {
                            // This is the same right-cell failure as above, with the same code 1,
                            // reached here after a matrix on the left.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Matrix paired with matrix: both nested values go to wy in operand order.
                        value = wy(leftMat, rightMat);
                    }
                }
                // Every path that reaches this line has assigned value, so each visited cell is
                // written exactly once, at the position it was read from.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Applies a two-argument kernel to a single pair of numbers and returns a fresh NumVal. The
    /// dimension of the result is derived from b only, and the numeric parts are checked for
    /// overflow to infinity after the kernel runs.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar1(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            // A first-operand dimension that is not the shared identity instance goes through
            // Dim.Id with 1u, while an identity dimension skips the call entirely.
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        // The test is by reference and not by value: only the exact Dim.identity object is reused
        // as is. Any other Dim object, even an equal one, goes through Dim.Id with 2u, and what
        // that call returns becomes the result's dimension.
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // All three Data values are passed by ref, so the kernel writes its output straight into
        // result.Data and reads a and b in place.
        BesselJScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        // Only infinities raise. A NaN in rp or ip passes this check unchanged, while a single
        // infinite part is enough, e.g. a finite rp with ip = +∞ still raises.
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// Validates that both operands are single-column matrices of equal length before passing them
    /// on to VectorKernel1. Two 5×1 inputs pass. A 5×2 a fails the first test with code 1, a 5×2 b
    /// fails the second with code 2, and a 5×1 and 4×1 pair fails the length test with
    /// uint.MaxValue.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector1(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        // The row count is compared only after both column checks, so a shape fault in a single
        // operand is reported before any length mismatch.
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // By this point both operands have one column and the same number of rows.
        return VectorKernel1(a, b);
    }

    /// <summary>
    /// Same as EvalScalar1, but with the BesselJOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar2(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        // The body repeats the EvalScalar1 steps line for line; only the kernel call below
        // differs.
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel is expected to fill result.Data, since result starts as a new NumVal and
        // nothing else writes its Data.
        BesselJOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// This is the same vector gate as EvalVector1, with the same codes, ending in VectorKernel2.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector2(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        // Equal row counts are the only size rule here; a 0×1 and 0×1 pair passes all three tests.
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return VectorKernel2(a, b);
    }

    /// <summary>
    /// Same template as EvalScalar1, with the BesselYScaledOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar3(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        // The first operand's dimension never reaches the result, because result.m_dim is set from
        // secondDim alone.
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel receives output, first operand and second operand in that order, matching the
        // other scalar evaluators.
        BesselYScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// The checks run in the same order as in the other vector gates: a's columns, then b's
    /// columns, then the row counts.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector3(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // Control reaches VectorKernel3 only after every check, or if Raise returns without
        // throwing.
        return VectorKernel3(a, b);
    }

    /// <summary>
    /// Same template, with the BesselYOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar4(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The result is checked only after the kernel has written it, so an infinite value is
        // produced first and then raised on.
        BesselYOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// This vector gate ends in VectorKernel4 and is otherwise the same as the others.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector4(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return VectorKernel4(a, b);
    }

    /// <summary>
    /// Same template, with the SphericalBesselJOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar5(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // A result whose parts are finite or NaN is returned as is; only an infinite rp or ip
        // stops it.
        SphericalBesselJOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// The shape is checked the same way here, and then VectorKernel5 does the work.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector5(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return VectorKernel5(a, b);
    }

    /// <summary>
    /// Same template, with the SphericalBesselYOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar6(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel is called the same way as in EvalScalar1.
        SphericalBesselYOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// This gate follows the same pattern and ends in VectorKernel6.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector6(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return VectorKernel6(a, b);
    }

    /// <summary>
    /// Same template, with the BesselIScaledOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar7(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // If neither operand has a non-identity dimension, the result shares the identity instance
        // taken from b.
        BesselIScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// This gate ends in VectorKernel7.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector7(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return VectorKernel7(a, b);
    }

    /// <summary>
    /// Same template, with the BesselIOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar8(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // This is the overflow check shared by every scalar evaluator.
        BesselIOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    /// <summary>
    /// The three checks are the same as in the other gates, but the last step calls adt rather than
    /// a VectorKernel method.
    /// </summary>
    internal static Lorrevex.MatVal EvalVector8(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // The validated pair goes to adt unchanged.
        return adt(a, b);
    }

    /// <summary>
    /// Same template, with the BesselKScaledOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar9(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel writes through the ref into result.Data, as in the other scalar evaluators.
        BesselKScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector9(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls adu.
        return adu(a, b);
    }

    /// <summary>
    /// Same template, with the BesselKOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar10(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel's output is checked for infinity right after this call.
        BesselKOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector10(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls adv.
        return adv(a, b);
    }

    /// <summary>
    /// Same template, with the HankelH1ScaledOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar11(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // A kernel result with an infinite part raises before the value is returned.
        HankelH1ScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector11(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls adw.
        return adw(a, b);
    }

    /// <summary>
    /// Same template, with the HankelH1OfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar12(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // result.m_dim is already set before the kernel runs.
        HankelH1OfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector12(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls adx.
        return adx(a, b);
    }

    /// <summary>
    /// Same template, with the HankelH2ScaledOfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar13(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // Only the kernel call differs from EvalScalar1.
        HankelH2ScaledOfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector13(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls ady.
        return ady(a, b);
    }

    /// <summary>
    /// Same template, with the HankelH2OfOrder kernel.
    /// </summary>
    internal static Lorrevex.NumVal EvalScalar14(Lorrevex.NumVal a, Lorrevex.NumVal b) {
        Lorrevex.NumVal result = new Lorrevex.NumVal();
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        result.m_dim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        // The kernel fills result.Data from a.Data and b.Data.
        HankelH2OfOrder(ref result.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip)) {
            Mpl.Run.AppException.Raise("floating point error");
        }
        return result;
    }

    internal static Lorrevex.MatVal EvalVector14(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (b.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (a.Data.m_rows != b.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        // After the same three checks, this gate calls adz, the last of the gates in this group.
        return adz(a, b);
    }

    /// <summary>
    /// Combines two validated column vectors. Operands with HasPtrs take a separate route; for the
    /// rest, the result dimension is computed first, one of four routines is chosen by which
    /// operands carry an m_iarr array, and the dimension is then stamped onto the matrix that
    /// routine returns.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel1(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        // A HasPtrs flag on either operand sends the whole pair to aea, and its matrix is returned
        // as is. That path skips the dimension steps below, so m_dim is not set here.
        if (a.HasPtrs || b.HasPtrs) {
            return aea(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        // This is the same dimension rule as in the scalar evaluators: b's identity instance is
        // reused as is, and anything else goes through Dim.Id with 2u.
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        // The routine is chosen from which operands have an m_iarr. If neither has one, sx is
        // used; if only b has one, aeb; if only a has one, aec; if both have one, aed.
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? sx(a, b) : aeb(a, b);
        } else {
            result = b.m_iarr == null ? aec(a, b) : aed(a, b);
        }
        // The dimension is assigned after the routine returns, so it replaces any m_dim that the
        // routine itself may have set.
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure as VectorKernel1. Pairs with HasPtrs go to aee; otherwise sz,
    /// aef, aeg or aeh is picked by whether a and b carry m_iarr.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel2(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.HasPtrs || b.HasPtrs) {
            return aee(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? sz(a, b) : aef(a, b);
        } else {
            result = b.m_iarr == null ? aeg(a, b) : aeh(a, b);
        }
        // The dimension is set on the result only after the routine has built the matrix.
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure, with aei for HasPtrs pairs and tf, aej, aek or ael chosen from
    /// the m_iarr of a and b.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel3(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.HasPtrs || b.HasPtrs) {
            return aei(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        // If a has no m_iarr, the choice depends only on b: tf when b has none, aej when it has
        // one.
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? tf(a, b) : aej(a, b);
        } else {
            result = b.m_iarr == null ? aek(a, b) : ael(a, b);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure, with aem for HasPtrs pairs and th, aen, aeo or aep as the four
    /// routines.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel4(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.HasPtrs || b.HasPtrs) {
            return aem(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? th(a, b) : aen(a, b);
        } else {
            // If a carries m_iarr, aeo is used when b has none and aep when both have one.
            result = b.m_iarr == null ? aeo(a, b) : aep(a, b);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure, with aeq for HasPtrs pairs and tl, aer, aes or aet as the four
    /// routines.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel5(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.HasPtrs || b.HasPtrs) {
            return aeq(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? tl(a, b) : aer(a, b);
        } else {
            result = b.m_iarr == null ? aes(a, b) : aet(a, b);
        }
        // As in the other kernels, the precomputed resultDim overrides the routine's m_dim.
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure, with aeu for HasPtrs pairs and tn, aev, aew or aex as the four
    /// routines.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel6(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        if (a.HasPtrs || b.HasPtrs) {
            return aeu(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        if (a.m_iarr == null) {
            // If a has no m_iarr, tn is used when b also has none and aev when b has one.
            result = b.m_iarr == null ? tn(a, b) : aev(a, b);
        } else {
            result = b.m_iarr == null ? aew(a, b) : aex(a, b);
        }
        result.m_dim = resultDim;
        return result;
    }

    /// <summary>
    /// This has the same structure, with aey for HasPtrs pairs and tr, aez, afa or afb as the four
    /// routines.
    /// </summary>
    internal static Lorrevex.MatVal VectorKernel7(Lorrevex.MatVal a, Lorrevex.MatVal b) {
        // The HasPtrs test runs first, so a pair in which either operand has it never reaches
        // Dim.Id here.
        if (a.HasPtrs || b.HasPtrs) {
            return aey(a, b);
        }
        Lorrevex.Dim secondDim = b.m_dim;
        Lorrevex.Dim firstDim = a.m_dim;
        if (!object.ReferenceEquals(firstDim, Lorrevex.Dim.identity)) {
            Lorrevex.Dim.Id(firstDim, 1u);
        }
        Lorrevex.Dim resultDim = object.ReferenceEquals(secondDim, Lorrevex.Dim.identity) ? secondDim : Lorrevex.Dim.Id(secondDim, 2u);
        Lorrevex.MatVal result;
        if (a.m_iarr == null) {
            result = b.m_iarr == null ? tr(a, b) : aez(a, b);
        } else {
            // If a carries m_iarr, afa is used when b has none and afb when both have one.
            result = b.m_iarr == null ? afa(a, b) : afb(a, b);
        }
        // The dimension step comes last, as in every kernel in this group.
        result.m_dim = resultDim;
        return result;
    }
}
