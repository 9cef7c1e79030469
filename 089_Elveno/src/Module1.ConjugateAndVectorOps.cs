internal partial class Module1 {
    /// <summary>
    /// Builds a result with left's row and column counts and fills each cell from the two elements
    /// at the same position, choosing a routine by their runtime types: two NumVals go to nu, a
    /// NumVal with a MatVal to oc, a MatVal with a NumVal to ob, and two MatVals to nx. Right is
    /// never sized on its own; it is read at left's indices.
    /// </summary>
    internal static Lorrevex.MatVal pa(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        // Columns form the outer loop, so cells are visited column by column. For a 2x2 operand
        // the order is (0,0), (1,0), (0,1), (1,1). If an error stops the walk partway, earlier
        // cells are set and later ones are still empty.
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                // An `as` cast yields null for anything that is neither type, including a null
                // element. Such elements fall through to the error branches below rather than
                // failing on the cast.
                Lorrevex.NumVal leftNumber = leftElement as Lorrevex.NumVal;
                if (leftNumber != null) {
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = nu(leftNumber, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            // The right element is neither a NumVal nor a MatVal, so the error
                            // names argument 2. If Raise hands control back, the return ends the
                            // whole call with the partly filled result instead of carrying on to
                            // later cells.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // A nested matrix paired with a number must be exactly one column wide.
                        // Its row count is not compared with anything here.
                        if (rightMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // The matrix is passed to oc first and the number second, even though the
                        // number came from the left operand.
                        value = oc(rightMatrix, leftNumber);
                    }
                } else {
                    Lorrevex.MatVal leftMatrix = leftElement as Lorrevex.MatVal;
                    if (leftMatrix == null) {
                        // The left element is neither type, so this error names argument 1.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        // The single-column rule applies to the left nested matrix as well. It is
                        // checked only when the right element is a number.
                        if (leftMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 1u);
                            return result;
                        }
                        value = ob(leftMatrix, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                            return result;
                        }
                        // Neither nested matrix is shape-checked here. Any checks on this pairing
                        // happen inside nx.
                        value = nx(leftMatrix, rightMatrix);
                    }
                }
                // The cell receives the chosen routine's return value as an object, so the
                // result's cells may hold values of different runtime types.
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Guard in front of ps: the vector must have exactly one column, and a failure names argument
    /// 2. Nested matrices reach this from pw and pz, and the path pn, ps, pw, pn repeats at each
    /// level of nesting. Each level therefore re-checks its own column count.
    /// </summary>
    internal static Lorrevex.MatVal pn(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return ps(vector, scalar);
    }
    /// <summary>
    /// Runs three checks in order before handing off to pt: left must be one column (argument 1),
    /// right must be one column (argument 2), and the row counts must be equal. The mismatch error
    /// concerns both operands, so it carries uint.MaxValue rather than 1u or 2u. Example: a 3x1
    /// left and a 4x1 right pass the first two checks and fail the third.
    /// </summary>
    internal static Lorrevex.MatVal po(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return pt(left, right);
    }
    /// <summary>
    /// Same single-column guard as pn, with the failure naming argument 2, but it forwards to pu.
    /// It is reached from qd and qg for nested matrix elements.
    /// </summary>
    internal static Lorrevex.MatVal pq(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return pu(vector, scalar);
    }
    /// <summary>
    /// Same three checks as po, in the same order, but it forwards to pv. It is reached from qg
    /// when both nested elements are matrices.
    /// </summary>
    internal static Lorrevex.MatVal pr(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return pv(left, right);
    }
    /// <summary>
    /// Picks one of four routines. HasPtrs wins first: such a vector goes to the cell-by-cell walk
    /// in pw, whatever its m_iarr. Otherwise a null m_iarr splits on the scalar's ip, and a
    /// non-null m_iarr goes to py whatever ip is. Example: a vector with no ptrs, a null m_iarr and
    /// a scalar with ip = 0.5 reaches px.
    /// </summary>
    internal static Lorrevex.MatVal ps(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.HasPtrs) {
            return pw(vector, scalar);
        }
        Lorrevex.MatVal result;
        if (vector.m_iarr == null) {
            Lorrevex.MatVal realResult;
            // This is exact double equality. Negative zero equals 0d and so takes the pg path,
            // while NaN compares unequal and goes to px.
            if (scalar.Data.ip == 0d) {
                // scalar.Data is passed by ref, so the callee gets scalar's own field rather than
                // a copy. Any write the callee makes would show in the caller's scalar.
                realResult = pg(vector, ref scalar.Data);
            } else {
                realResult = px(vector, ref scalar.Data);
            }
            result = realResult;
        } else {
            result = py(vector, ref scalar.Data);
        }
        return result;
    }
    /// <summary>
    /// Dispatches on both operands. When neither has ptrs, the choice depends on which m_iarr is
    /// set: both null goes to qk, only right's set goes to qa, only left's set goes to qb, and both
    /// set goes to qc. No shapes are checked here; po does that before calling in.
    /// </summary>
    internal static Lorrevex.MatVal pt(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Lorrevex.MatVal result;
            if (left.m_iarr == null) {
                Lorrevex.MatVal realLeftResult;
                if (right.m_iarr == null) {
                    realLeftResult = qk(left, right);
                } else {
                    realLeftResult = qa(left, right);
                }
                result = realLeftResult;
            } else {
                Lorrevex.MatVal complexLeftResult;
                if (right.m_iarr == null) {
                    complexLeftResult = qb(left, right);
                } else {
                    complexLeftResult = qc(left, right);
                }
                result = complexLeftResult;
            }
            return result;
        }
        // Reached when either operand has ptrs, even if the other is plain. The cells are then
        // combined pair by pair in pz.
        return pz(left, right);
    }
    /// <summary>
    /// Same selection as ps, in the same order, but over pj, qe and qf, with qd as the ptrs walk.
    /// scalar.Data is again passed by ref.
    /// </summary>
    internal static Lorrevex.MatVal pu(Lorrevex.MatVal vector, Lorrevex.NumVal scalar) {
        if (vector.HasPtrs) {
            return qd(vector, scalar);
        }
        Lorrevex.MatVal result;
        if (vector.m_iarr == null) {
            Lorrevex.MatVal realResult;
            if (scalar.Data.ip == 0d) {
                realResult = pj(vector, ref scalar.Data);
            } else {
                realResult = qe(vector, ref scalar.Data);
            }
            result = realResult;
        } else {
            result = qf(vector, ref scalar.Data);
        }
        return result;
    }
    /// <summary>
    /// Same four-way choice as pt, over ql, qh, qi and qj, with qg as the fallback when either
    /// operand has ptrs.
    /// </summary>
    internal static Lorrevex.MatVal pv(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Lorrevex.MatVal result;
            if (left.m_iarr == null) {
                Lorrevex.MatVal realLeftResult;
                if (right.m_iarr == null) {
                    realLeftResult = ql(left, right);
                } else {
                    realLeftResult = qh(left, right);
                }
                result = realLeftResult;
            } else {
                Lorrevex.MatVal complexLeftResult;
                if (right.m_iarr == null) {
                    complexLeftResult = qi(left, right);
                } else {
                    complexLeftResult = qj(left, right);
                }
                result = complexLeftResult;
            }
            return result;
        }
        return qg(left, right);
    }
    /// <summary>
    /// Applies the scalar to each cell of the matrix and returns a result of the same shape. Number
    /// cells go to qm. Matrix cells go back through pn, which re-checks the single-column rule and
    /// re-enters ps, so nesting of any depth is handled by recursion through pn, ps and pw.
    /// </summary>
    internal static Lorrevex.MatVal pw(Lorrevex.MatVal matrix, Lorrevex.NumVal scalar) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    // The scalar is tested inside the loop rather than once up front. With zero
                    // rows or zero columns the body never runs, so an empty result comes back even
                    // for a null scalar.
                    if (scalar == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = qm(elementNumber, scalar);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        // A cell that is neither a number nor a matrix raises before the scalar is
                        // looked at. The error names argument 2, and the scalar test that follows
                        // names argument 1.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    if (scalar == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = pn(elementMatrix, scalar);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Pairwise fallback for pt, used when either operand has ptrs. Two numbers go to pm, and a
    /// matrix with a number goes to nq. Two matrices go to po, which checks both shapes before
    /// re-entering pt, so nested pairs recurse through po, pt and pz.
    /// </summary>
    internal static Lorrevex.MatVal pz(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                Lorrevex.NumVal leftNumber = leftElement as Lorrevex.NumVal;
                if (leftNumber != null) {
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = pm(leftNumber, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            // Here the error for a right element of the wrong type names argument
                            // 1, while the left-element error below names argument 2.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // Unlike pa, this branch has no column check of its own. pn does that
                        // check, and the number moves to the second parameter.
                        value = pn(rightMatrix, leftNumber);
                    }
                } else {
                    Lorrevex.MatVal leftMatrix = leftElement as Lorrevex.MatVal;
                    if (leftMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        // A matrix with a number goes to nq without any column check at this
                        // level.
                        value = nq(leftMatrix, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = po(leftMatrix, rightMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Counterpart of pw for the pu family. Number cells go to qo and matrix cells go to pq, so
    /// nesting recurses through pq, pu and qd. As in pw, the scalar is only tested when a cell is
    /// visited.
    /// </summary>
    internal static Lorrevex.MatVal qd(Lorrevex.MatVal matrix, Lorrevex.NumVal scalar) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    if (scalar == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = qo(elementNumber, scalar);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    if (scalar == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = pq(elementMatrix, scalar);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Pairwise fallback for pv. Two numbers go to pp, a number with a matrix goes to pq with the
    /// matrix first, and a matrix with a number goes to nw. Two matrices go to pr, which validates
    /// both shapes and recurses through pv and back here.
    /// </summary>
    internal static Lorrevex.MatVal qg(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                Lorrevex.NumVal leftNumber = leftElement as Lorrevex.NumVal;
                if (leftNumber != null) {
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = pp(leftNumber, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        // pq enforces the single-column rule for the right nested matrix before pu
                        // runs.
                        value = pq(rightMatrix, leftNumber);
                    }
                } else {
                    Lorrevex.MatVal leftMatrix = leftElement as Lorrevex.MatVal;
                    if (leftMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = nw(leftMatrix, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = pr(leftMatrix, rightMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same three checks as po, with the same argument codes, but it forwards to qq. It is reached
    /// from qs when both nested elements are matrices.
    /// </summary>
    internal static Lorrevex.MatVal qn(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return qq(left, right);
    }
    /// <summary>
    /// Same three checks again, forwarding to qr. It is reached from qw for nested matrix pairs.
    /// </summary>
    internal static Lorrevex.MatVal qp(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (left.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (right.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if (left.Data.m_rows != right.Data.m_rows) {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return qr(left, right);
    }
    /// <summary>
    /// Same four-way selection on m_iarr as pt, over pf, qt, qu and qv. qs is the fallback when
    /// either operand has ptrs.
    /// </summary>
    internal static Lorrevex.MatVal qq(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Lorrevex.MatVal result;
            if (left.m_iarr == null) {
                Lorrevex.MatVal realLeftResult;
                if (right.m_iarr == null) {
                    realLeftResult = pf(left, right);
                } else {
                    realLeftResult = qt(left, right);
                }
                result = realLeftResult;
            } else {
                Lorrevex.MatVal complexLeftResult;
                if (right.m_iarr == null) {
                    complexLeftResult = qu(left, right);
                } else {
                    complexLeftResult = qv(left, right);
                }
                result = complexLeftResult;
            }
            return result;
        }
        return qs(left, right);
    }
    /// <summary>
    /// Same four-way selection, over pi, qx, qy and qz, with qw as the ptrs fallback.
    /// </summary>
    internal static Lorrevex.MatVal qr(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        if (!left.HasPtrs && !right.HasPtrs) {
            Lorrevex.MatVal result;
            if (left.m_iarr == null) {
                Lorrevex.MatVal realLeftResult;
                if (right.m_iarr == null) {
                    realLeftResult = pi(left, right);
                } else {
                    realLeftResult = qx(left, right);
                }
                result = realLeftResult;
            } else {
                Lorrevex.MatVal complexLeftResult;
                if (right.m_iarr == null) {
                    complexLeftResult = qy(left, right);
                } else {
                    complexLeftResult = qz(left, right);
                }
                result = complexLeftResult;
            }
            return result;
        }
        return qw(left, right);
    }
    /// <summary>
    /// Pairwise fallback for qq. Two numbers go to qm, the same routine pw uses, and a number with
    /// a matrix goes to nz after a column check. A matrix with a number goes to ps after a column
    /// check, and two matrices go to qn, which recurses through qq and back here.
    /// </summary>
    internal static Lorrevex.MatVal qs(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                Lorrevex.NumVal leftNumber = leftElement as Lorrevex.NumVal;
                if (leftNumber != null) {
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = qm(leftNumber, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        if (rightMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        // nz receives the matrix first and the number second, the same swap seen
                        // in pa.
                        value = nz(rightMatrix, leftNumber);
                    }
                } else {
                    Lorrevex.MatVal leftMatrix = leftElement as Lorrevex.MatVal;
                    if (leftMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        // ps does no column check of its own, so on this path the test here is the
                        // only one before ps runs. That differs from pz, which reaches ps through
                        // pn.
                        if (leftMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = ps(leftMatrix, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = qn(leftMatrix, rightMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Pairwise fallback for qr, built like qs. It uses qo and pu for numbers and for
    /// matrix-with-number, and oc for number-with-matrix, sharing oc with pa. Two nested matrices
    /// go to qp, which recurses through qr and back here.
    /// </summary>
    internal static Lorrevex.MatVal qw(Lorrevex.MatVal left, Lorrevex.MatVal right) {
        int rows = left.Data.m_rows;
        int cols = left.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                object value;
                Lorrevex.NumVal leftNumber = leftElement as Lorrevex.NumVal;
                if (leftNumber != null) {
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        value = qo(leftNumber, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        if (rightMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = oc(rightMatrix, leftNumber);
                    }
                } else {
                    Lorrevex.MatVal leftMatrix = leftElement as Lorrevex.MatVal;
                    if (leftMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return result;
                    }
                    Lorrevex.NumVal rightNumber = rightElement as Lorrevex.NumVal;
                    if (rightNumber != null) {
                        // pu does not check column count either, so this test guards the call
                        // below.
                        if (leftMatrix.Data.m_cols != 1) {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return result;
                        }
                        value = pu(leftMatrix, rightNumber);
                    } else {
                        Lorrevex.MatVal rightMatrix = rightElement as Lorrevex.MatVal;
                        if (rightMatrix == null) {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return result;
                        }
                        value = qp(leftMatrix, rightMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Single-operand entry point. The one-column check runs before any dispatch, so a two-column
    /// input is rejected even when it has ptrs. After that, ptrs go to rc, a null m_iarr goes to
    /// rf, and anything else goes to rd.
    /// </summary>
    internal static Lorrevex.MatVal rb(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = rc(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = rf(vector);
            } else {
                plainResult = rd(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps ra over the number cells and sends each matrix cell back through rb. Every nested
    /// matrix must therefore also be one column wide, and the result keeps the input's shape.
    /// </summary>
    internal static Lorrevex.MatVal rc(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = ra(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        // A cell of any other type raises with argument 1, the only operand.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = rb(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Writes into result: rp is copied unchanged and ip is negated. Example: value rp = 2, ip = 5
    /// gives result rp = 2, ip = -5. Each field is read once before its own write, so passing the
    /// same variable for both parameters also works. An ip of 0.0 becomes negative zero.
    /// </summary>
    internal static void rg(ref Lorrevex.num_val result, ref Lorrevex.num_val value) {
        result.rp = value.rp;
        result.ip = -value.ip;
    }
    /// <summary>
    /// Unlike rb and its siblings, this entry point has no column-count check, so inputs of any
    /// shape are accepted. Ptrs go to rj, a null m_iarr to rl, and anything else to rk.
    /// </summary>
    internal static Lorrevex.MatVal rh(Lorrevex.MatVal matrix) {
        Lorrevex.MatVal result;
        if (matrix.HasPtrs) {
            result = rj(matrix);
        } else {
            Lorrevex.MatVal plainResult;
            if (matrix.m_iarr == null) {
                plainResult = rl(matrix);
            } else {
                plainResult = rk(matrix);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps ri over number cells. Matrix cells repeat rh's three-way choice inline instead of
    /// calling rh, and recurse through rj, so nested matrices of any shape are accepted. The error
    /// text says "matrix" rather than "vector", in line with the absence of any shape rule.
    /// </summary>
    internal static Lorrevex.MatVal rj(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = ri(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                        return result;
                    }
                    Lorrevex.MatVal nestedResult;
                    if (elementMatrix.HasPtrs) {
                        nestedResult = rj(elementMatrix);
                    } else {
                        Lorrevex.MatVal plainResult;
                        if (elementMatrix.m_iarr == null) {
                            plainResult = rl(elementMatrix);
                        } else {
                            plainResult = rk(elementMatrix);
                        }
                        nestedResult = plainResult;
                    }
                    value = nestedResult;
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same shape as rb: one-column check first (argument 1), then ptrs go to rq, a null m_iarr to
    /// rs, and anything else to rr.
    /// </summary>
    internal static Lorrevex.MatVal ro(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = rq(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = rs(vector);
            } else {
                plainResult = rr(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps rn over number cells and sends matrix cells back through ro, so each nested level is
    /// checked for a single column again.
    /// </summary>
    internal static Lorrevex.MatVal rq(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = rn(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = ro(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same pattern as rb, with rw for ptrs, ry for a null m_iarr and rx otherwise.
    /// </summary>
    internal static Lorrevex.MatVal rv(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = rw(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = ry(vector);
            } else {
                plainResult = rx(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps ru over number cells and recurses through rv for matrix cells, so nested matrices must
    /// be single-column too.
    /// </summary>
    internal static Lorrevex.MatVal rw(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = ru(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = rv(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same pattern as rb, with sb for ptrs, sd for a null m_iarr and sc otherwise. The column
    /// check runs before the dispatch.
    /// </summary>
    internal static Lorrevex.MatVal sa(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = sb(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = sd(vector);
            } else {
                plainResult = sc(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps rz over number cells and recurses through sa for matrix cells. A cell of any other type
    /// stops the walk with an error naming argument 1.
    /// </summary>
    internal static Lorrevex.MatVal sb(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = rz(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = sa(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same pattern as rb, with sg for ptrs, si for a null m_iarr and sh otherwise.
    /// </summary>
    internal static Lorrevex.MatVal sf(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = sg(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = si(vector);
            } else {
                plainResult = sh(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps se over number cells and recurses through sf for matrix cells. The result keeps the
    /// input's row and column counts.
    /// </summary>
    internal static Lorrevex.MatVal sg(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = se(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = sf(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same pattern as rb, with sm for ptrs, so for a null m_iarr and sn otherwise. A multi-column
    /// input is rejected before any routine runs.
    /// </summary>
    internal static Lorrevex.MatVal sl(Lorrevex.MatVal vector) {
        if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        Lorrevex.MatVal result;
        if (vector.HasPtrs) {
            result = sm(vector);
        } else {
            Lorrevex.MatVal plainResult;
            if (vector.m_iarr == null) {
                plainResult = so(vector);
            } else {
                plainResult = sn(vector);
            }
            result = plainResult;
        }
        return result;
    }
    /// <summary>
    /// Maps sk over number cells and recurses through sl for matrix cells, visiting them column by
    /// column like the other walks here.
    /// </summary>
    internal static Lorrevex.MatVal sm(Lorrevex.MatVal matrix) {
        int rows = matrix.Data.m_rows;
        int cols = matrix.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        for (int col = 0; col < cols; col++) {
            for (int row = 0; row < rows; row++) {
                object element = matrix.GetAt(row, col);
                object value;
                Lorrevex.NumVal elementNumber = element as Lorrevex.NumVal;
                if (elementNumber != null) {
                    value = sk(elementNumber);
                } else {
                    Lorrevex.MatVal elementMatrix = element as Lorrevex.MatVal;
                    if (elementMatrix == null) {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                    value = sl(elementMatrix);
                }
                result.SetAt(row, col, value);
            }
        }
        return result;
    }
}
