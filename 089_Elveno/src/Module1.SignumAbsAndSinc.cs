/*
 * Applies unary maps and binary operations to column vectors held in MatVal, plus scalar routines
 * that work on doubles and num_val records passed by ref. Each vector entry point first checks
 * that its matrix argument has exactly one column, and for two vectors that their row counts
 * match, reporting failures through AppException.Raise with an operand position. It then
 * dispatches: vectors with HasPtrs set are walked cell by cell, and other vectors go to one of two
 * routines chosen by whether m_iarr is null. The element walkers build a new MatVal of the same
 * shape. They handle NumVal cells with a scalar routine and nested MatVal cells by recursing into
 * a vector entry point, so every nesting level is checked and dispatched again. Binary operations
 * come in a binary and a binary2 family, and the two families share some kernels and entry points.
 */
using Mpl.Run;
using Lorrevex;

partial class Module1
{
    /// <summary>
    /// Routes a one-column MatVal to one of three routines by its storage kind and returns whatever
    /// that routine builds.
    /// </summary>
    internal static MatVal signum(MatVal mx)
    {
        // Only a single-column matrix is accepted: a 3x1 input passes, while a 3x2 input reports
        // "must be vector" against argument 1.
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        // HasPtrs is tested first, so an element-stored vector never reaches ajc or ajb. Otherwise
        // the null-ness of m_iarr picks between two routines that take the whole vector.
        if (mx.HasPtrs)
            return signumElements(mx);
        else
            if (mx.m_iarr == null)
            return ajc(mx);
        else
            return ajb(mx);
    }

    /// <summary>
    /// Builds a new MatVal with x's row and column counts and fills it cell by cell. NumVal cells
    /// go through aiy, and nested MatVal cells go back through signum, so they are shape-checked
    /// and dispatched again. Any other cell stops the walk.
    /// </summary>
    internal static MatVal signumElements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        // Columns form the outer loop and rows the inner one, so a 3x1 input is visited at (0,0),
        // (1,0) and then (2,0).
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = aiy(v);
                else if ((r = y as MatVal) != null)
                    t = signum(r);
                else
                {
                    // A cell that is neither NumVal nor MatVal, including null because as yields
                    // null, is reported against argument 1. If Raise returns, the partly filled
                    // result is returned and later cells are never set by this loop.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                // The cell receives the object produced by aiy or by the recursive call, so a
                // nested vector stays nested in the result.
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Uses the same shape check and three-way dispatch as signum, with absElements, ajh and ajg as
    /// the targets.
    /// </summary>
    internal static MatVal abs(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return absElements(mx);
        else
            if (mx.m_iarr == null)
            return ajh(mx);
        else
            return ajg(mx);
    }

    /// <summary>
    /// Element walker for abs: NumVal cells are passed to ajd, nested MatVal cells go back to abs,
    /// and the result keeps x's dimensions.
    /// </summary>
    internal static MatVal absElements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = ajd(v);
                else if ((r = y as MatVal) != null)
                    t = abs(r);
                else
                {
                    // A cell of any other type is reported against argument 1, and the walk
                    // returns early.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Returns the three-way sign of a double: 2.5 gives 1.0 and -0.1 gives -1.0. Both 0.0 and -0.0
    /// give 0.0, and so does NaN, because NaN fails both comparisons.
    /// </summary>
    internal static double sign(double y)
    {
        if (y > 0.0)
            return 1.0;
        else if (y < 0.0)
            return -1.0;
        else
            return 0.0;
    }

    /// <summary>
    /// Another vector map with the standard guard. Element-stored vectors go to mapVectorElements,
    /// and others go to ajn when m_iarr is null or to ajm when it is not.
    /// </summary>
    internal static MatVal mapVector(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return mapVectorElements(mx);
        else
            if (mx.m_iarr == null)
            return ajn(mx);
        else
            return ajm(mx);
    }

    /// <summary>
    /// Walks x cell by cell, applying ajj to NumVal cells and recursing through mapVector for
    /// nested vectors.
    /// </summary>
    internal static MatVal mapVectorElements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = ajj(v);
                else if ((r = y as MatVal) != null)
                    t = mapVector(r);
                else
                {
                    // An unusable cell is reported against argument 1, and the partial result is
                    // returned.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Writes a sign-like value of a into r. When a.ip is zero, only the sign of a.rp matters.
    /// Otherwise both components are scaled by the rp that mcabs writes into a scratch value. b is
    /// read only when a is exactly zero.
    /// </summary>
    internal static void mcsignum(ref num_val r, ref num_val a, ref num_val b)
    {
        // Inputs with a zero ip component take this branch: a = (-3, 0) gives r = (-1, 0), and a =
        // (7, 0) gives r = (1, 0).
        if (a.ip == 0.0)
        {
            if (a.rp > 0.0)
            {
                r.rp = 1.0;
                r.ip = 0.0;
            }
            else if (a.rp < 0.0)
            {
                r.rp = -1.0;
                r.ip = 0.0;
            }
            else
            {
                // Both components are zero here, including a -0.0 rp. r becomes a copy of b's two
                // components, so the caller supplies the value at the origin; for example, b = (0,
                // 0) yields (0, 0).
                r.rp = b.rp;
                r.ip = b.ip;
            }
        }
        else
        {
            // A fresh num_val serves as the output slot for mcabs, and only its rp is read
            // afterwards.
            num_val h;
            h = new num_val();
            mcabs(ref h,ref a);
            // Both components are divided by the same h.rp. For example, if mcabs leaves 5 there
            // for a = (3, 4), r becomes (0.6, 0.8).
            r.rp = a.rp / h.rp;
            r.ip = a.ip / h.rp;
        }
    }

    /// <summary>
    /// Entry for a vector on the left and a scalar on the right. It checks a's shape as argument 1,
    /// then hands both operands to binaryDispatchScalar in the same order.
    /// </summary>
    internal static MatVal binaryMatScalar(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return binaryDispatchScalar(a, b);
    }

    /// <summary>
    /// Entry for a scalar on the left and a vector on the right. The vector is checked as argument
    /// 2 and then passed first to binaryDispatchScalarSwapped, which uses a different kernel set
    /// (akj, akb, akc, akk) from binaryDispatchScalar.
    /// </summary>
    internal static MatVal binaryScalarMat(NumVal a, MatVal b)
    {
        if (b.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        return binaryDispatchScalarSwapped(b, a);
    }

    /// <summary>
    /// Has the same body as binaryMatScalar; binaryElementsScalar calls it when a nested vector
    /// cell meets the scalar.
    /// </summary>
    internal static MatVal binaryMatScalarFirst(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        return binaryDispatchScalar(a, b);
    }

    /// <summary>
    /// Checks the vector as argument 2 and sends it down the same swapped path as binaryScalarMat,
    /// with the vector still passed first. Several element walkers call it when a nested vector
    /// meets a NumVal.
    /// </summary>
    internal static MatVal binaryMatScalarSecond(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        return binaryDispatchScalarSwapped(a, b);
    }

    /// <summary>
    /// Vector-vector entry: both operands must be single columns with equal row counts. A 4x1
    /// operand against a 3x1 operand reports "array size mismatch" with uint.MaxValue as the
    /// position instead of 1 or 2.
    /// </summary>
    internal static MatVal binaryMatMat(MatVal a, MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return binaryDispatchMat(a, b);
    }

    /// <summary>
    /// Chooses a kernel for vector a and scalar b. Element-stored vectors go to
    /// binaryElementsScalar. Otherwise, a null m_iarr with a zero b.Data.ip selects aki, a null
    /// m_iarr with a nonzero ip selects ajy, and a non-null m_iarr selects ajz regardless of b.
    /// b.Data is passed by ref rather than as a copy.
    /// </summary>
    internal static MatVal binaryDispatchScalar(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
            return binaryElementsScalar(a, b);
        if (a.m_iarr == null)
        {
            // For example, a plain vector with b.Data = (2, 0) runs aki, while b.Data = (2, 1)
            // runs ajy.
            if (b.Data.ip == 0.0)
                return aki(a, ref b.Data);
            else
                return ajy(a, ref b.Data);
        }
        else
            return ajz(a, ref b.Data);
    }

    /// <summary>
    /// Mirrors binaryDispatchScalar for the swapped order with its own routines:
    /// binaryElementsScalarSwapped, akj, akb and akc sit in the matching positions.
    /// </summary>
    internal static MatVal binaryDispatchScalarSwapped(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
            return binaryElementsScalarSwapped(a, b);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
                return akj(a, ref b.Data);
            else
                return akb(a, ref b.Data);
        }
        else
            return akc(a, ref b.Data);
    }

    /// <summary>
    /// Kernels are used only when neither vector has HasPtrs. Each of the four m_iarr null/non-null
    /// combinations gets its own routine; for example, a null for a and non-null for b picks ake.
    /// </summary>
    internal static MatVal binaryDispatchMat(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                    return akh(a, b);
                else
                    return ake(a, b);
            }
            else
            {
                if (b.m_iarr == null)
                    return akf(a, b);
                else
                    return akg(a, b);
            }
        }
        // Reached when at least one operand has HasPtrs, so both vectors are read cell by cell
        // through their indexers, even if only one of them is element-stored.
        return binaryElementsMat(a, b);
    }

    /// <summary>
    /// Walks an element-stored vector a against scalar b and builds a result of a's shape. NumVal
    /// cells combine with b through ajq. Nested vector cells go through binaryMatScalarFirst, which
    /// re-checks their shape and dispatches them again.
    /// </summary>
    internal static MatVal binaryElementsScalar(MatVal a, NumVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object y;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = a[i, j];
                if ((v = y as NumVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = ajq(v, bs);
                    else if ((bm = (object)b as MatVal) != null)
                        t = binaryMatScalarSecond(bm, v);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 2);
                        return matval;
                    }
                }
                else if ((m = y as MatVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = binaryMatScalarFirst(m, bs);
                    else if ((bm = (object)b as MatVal) != null)
                        t = binaryMatMat(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 2);
                        return matval;
                    }
                }
                else
                {
                    // A cell that is neither NumVal nor MatVal is reported against argument 1, the
                    // vector side of this operation.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Swapped-order walker: NumVal cells go through akk, and nested vector cells go through
    /// binaryMatScalarSecond. As a result, nested vectors stay within the swapped kernel family at
    /// every depth.
    /// </summary>
    internal static MatVal binaryElementsScalarSwapped(MatVal a, NumVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object y;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = a[i, j];
                if ((v = y as NumVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = akk(v, bs);
                    else if ((bm = (object)b as MatVal) != null)
                    {
                        if (bm.Data.m_cols != 1)
                        {
                            AppException.Raise("must be vector", 2);
                            return matval;
                        }
                        t = binary2DispatchScalar(bm, v);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else if ((m = y as MatVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = binaryMatScalarSecond(m, bs);
                    else if ((bm = (object)b as MatVal) != null)
                        t = binary2MatMat(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else
                {
                    // Unlike the forward walker, an unusable cell here is reported against
                    // argument 2, which matches binaryScalarMat's numbering where the vector is
                    // the second operand.
                    AppException.Raise("must be a scalar or a vector", 2);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Pairs the cells at the same (i, j) of a and b, looping over a's dimensions after
    /// binaryMatMat has compared both shapes. Two NumVals go through ajq, and a NumVal against a
    /// nested vector goes through binaryDispatchScalarSwapped. A nested vector against a NumVal
    /// goes through binaryDispatchScalar, and two nested vectors recurse through binaryMatMat.
    /// </summary>
    internal static MatVal binaryElementsMat(MatVal a, MatVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object ya, yb;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                yb = b[i, j];
                ya = a[i, j];
                if ((v = ya as NumVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                        t = ajq(v, bs);
                    else if ((bm = yb as MatVal) != null)
                    {
                        // This nested vector bypasses binaryMatScalarSecond, so its one-column
                        // check is made inline and reported against argument 2 before dispatching.
                        if (bm.Data.m_cols != 1)
                        {
                            AppException.Raise("must be vector", 2);
                            return matval;
                        }
                        t = binaryDispatchScalarSwapped(bm, v);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 2);
                        return matval;
                    }
                }
                else if ((m = ya as MatVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                    {
                        // The inline check mirrors the one above for a nested vector on the a
                        // side, reporting argument 1.
                        if (m.Data.m_cols != 1)
                        {
                            AppException.Raise("must be vector", 1);
                            return matval;
                        }
                        t = binaryDispatchScalar(m, bs);
                    }
                    else if ((bm = yb as MatVal) != null)
                        t = binaryMatMat(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 2);
                        return matval;
                    }
                }
                else
                {
                    // An unusable cell in a is reported against argument 1, while unusable cells
                    // in b raise with argument 2 in the branches above.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Entry into the binary2 family for a vector and a scalar. The vector's shape is reported as
    /// argument 2, and binary2DispatchScalar then chooses the kernel.
    /// </summary>
    internal static MatVal binary2MatScalar(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        return binary2DispatchScalar(a, b);
    }

    /// <summary>
    /// Vector-vector entry of the binary2 family. It makes the same three checks as binaryMatMat
    /// and ends in binary2DispatchMat.
    /// </summary>
    internal static MatVal binary2MatMat(MatVal a, MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return binary2DispatchMat(a, b);
    }

    /// <summary>
    /// Shares aki with binaryDispatchScalar for a plain vector and a zero-ip scalar. It uses akq
    /// and akr where that method uses ajy and ajz, and binary2ElementsScalar for element-stored
    /// vectors.
    /// </summary>
    internal static MatVal binary2DispatchScalar(MatVal a, NumVal b)
    {
        if (a.HasPtrs)
            return binary2ElementsScalar(a, b);
        if (a.m_iarr == null)
        {
            if (b.Data.ip == 0.0)
                return aki(a, ref b.Data);
            else
                return akq(a, ref b.Data);
        }
        else
            return akr(a, ref b.Data);
    }

    /// <summary>
    /// Makes the same four-way split as binaryDispatchMat over akw, akt, aku and akv, and falls
    /// back to binary2ElementsMat when either vector has HasPtrs.
    /// </summary>
    internal static MatVal binary2DispatchMat(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                    return akw(a, b);
                else
                    return akt(a, b);
            }
            else
            {
                if (b.m_iarr == null)
                    return aku(a, b);
                else
                    return akv(a, b);
            }
        }
        return binary2ElementsMat(a, b);
    }

    /// <summary>
    /// Walker for the binary2 vector-scalar case. NumVal cells combine with b through akx. Nested
    /// vectors go through binary2MatScalar, which checks their shape as argument 2 and dispatches
    /// them within this family.
    /// </summary>
    internal static MatVal binary2ElementsScalar(MatVal a, NumVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object y;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = a[i, j];
                if ((v = y as NumVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = akx(v, bs);
                    else if ((bm = (object)b as MatVal) != null)
                        t = binaryMatScalarSecond(bm, v);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else if ((m = y as MatVal) != null)
                {
                    if ((bs = b as NumVal) != null)
                        t = binary2MatScalar(m, bs);
                    else if ((bm = (object)b as MatVal) != null)
                        t = binary2MatMatAlt(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else
                {
                    // Here a cell of the wrong type is reported as argument 2, consistent with
                    // binary2MatScalar's numbering.
                    AppException.Raise("must be a scalar or a vector", 2);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Cell-pairing walker of the binary2 family. Two NumVals go through akk, which is also used by
    /// the swapped scalar walker. A NumVal against a nested vector goes through binary2MatScalar,
    /// while a nested vector against a NumVal goes through binaryMatScalarSecond from the first
    /// family. Two nested vectors recurse through binary2MatMat.
    /// </summary>
    internal static MatVal binary2ElementsMat(MatVal a, MatVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object ya, yb;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                yb = b[i, j];
                ya = a[i, j];
                if ((v = ya as NumVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                        t = akk(v, bs);
                    else if ((bm = yb as MatVal) != null)
                        t = binary2MatScalar(bm, v);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else if ((m = ya as MatVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                        t = binaryMatScalarSecond(m, bs);
                    else if ((bm = yb as MatVal) != null)
                        t = binary2MatMat(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else
                {
                    // Unusable cells of a raise with argument 2 and those of b with argument 1,
                    // which is the reverse of binaryElementsMat.
                    AppException.Raise("must be a scalar or a vector", 2);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// A third vector-vector entry with the usual single-column and equal-length checks. It is
    /// reached from binary2ElementsScalar and from its own element walker, and it dispatches
    /// through binary2DispatchMatAlt.
    /// </summary>
    internal static MatVal binary2MatMatAlt(MatVal a, MatVal b)
    {
        if (a.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (b.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 2);
        }
        if (a.Data.m_rows != b.Data.m_rows)
        {
            AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return binary2DispatchMatAlt(a, b);
    }

    /// <summary>
    /// When both m_iarr are null, it reuses akh from binaryDispatchMat. The other combinations use
    /// alb, alc and ald, and any HasPtrs operand sends both vectors to binary2ElementsMatAlt.
    /// </summary>
    internal static MatVal binary2DispatchMatAlt(MatVal a, MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            if (a.m_iarr == null)
            {
                if (b.m_iarr == null)
                    return akh(a, b);
                else
                    return alb(a, b);
            }
            else
            {
                if (b.m_iarr == null)
                    return alc(a, b);
                else
                    return ald(a, b);
            }
        }
        return binary2ElementsMatAlt(a, b);
    }

    /// <summary>
    /// Pairs cells as binaryElementsMat does. Two NumVals use akx, and a NumVal against a nested
    /// vector uses binaryDispatchScalarSwapped after an inline shape check. A nested vector against
    /// a NumVal uses binary2DispatchScalar after its own inline check, and two nested vectors
    /// recurse through binary2MatMatAlt, which keeps this path at every depth.
    /// </summary>
    internal static MatVal binary2ElementsMatAlt(MatVal a, MatVal b)
    {
        int i, j, nrow = a.Data.m_rows, ncol = a.Data.m_cols;
        object t;
        object ya, yb;
        NumVal v, bs;
        MatVal m, bm;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                yb = b[i, j];
                ya = a[i, j];
                if ((v = ya as NumVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                        t = akx(v, bs);
                    else if ((bm = yb as MatVal) != null)
                    {
                        if (bm.Data.m_cols != 1)
                        {
                            AppException.Raise("must be vector", 2);
                            return matval;
                        }
                        t = binaryDispatchScalarSwapped(bm, v);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else if ((m = ya as MatVal) != null)
                {
                    if ((bs = yb as NumVal) != null)
                    {
                        if (m.Data.m_cols != 1)
                        {
                            AppException.Raise("must be vector", 2);
                            return matval;
                        }
                        t = binary2DispatchScalar(m, bs);
                    }
                    else if ((bm = yb as MatVal) != null)
                        t = binary2MatMatAlt(m, bm);
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1);
                        return matval;
                    }
                }
                else
                {
                    AppException.Raise("must be a scalar or a vector", 2);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// One-argument map with the standard guard. Element-stored vectors go to mapVector2Elements,
    /// and others go to alj when m_iarr is null and to ali otherwise.
    /// </summary>
    internal static MatVal mapVector2(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return mapVector2Elements(mx);
        else
            if (mx.m_iarr == null)
            return alj(mx);
        else
            return ali(mx);
    }

    /// <summary>
    /// Applies alf to NumVal cells and recurses through mapVector2 for nested vectors, preserving
    /// x's dimensions.
    /// </summary>
    internal static MatVal mapVector2Elements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = alf(v);
                else if ((r = y as MatVal) != null)
                    t = mapVector2(r);
                else
                {
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Fills s from a through mcsin, then lets mcdiv write into r from s and a. The exception is an
    /// a whose two components both lie strictly inside (-1e-12, 1e-12), which yields exactly (1, 0)
    /// without dividing.
    /// </summary>
    internal static void mcsinc(ref num_val r, ref num_val a)
    {
        // The window is open at both ends: a = (1e-13, -5e-13) returns (1, 0), while a = (1e-12,
        // 0) fails the test and takes the division path. A NaN component also fails the test.
        if (a.rp > -1e-12 && a.rp < 1e-12 && a.ip > -1e-12 && a.ip < 1e-12)
        {
            r.rp = 1.0;
            r.ip = 0.0;
        }
        else
        {
            // s is a scratch num_val that receives mcsin's output, so r is written only by mcdiv.
            num_val s;
            s = new num_val();
            mcsin(ref s, ref a);
            mcdiv(ref r, ref s, ref a);
        }
    }

    /// <summary>
    /// Standard guard and dispatch: element-stored vectors go to mapVector3Elements, and others go
    /// to alp for a null m_iarr or to alo otherwise.
    /// </summary>
    internal static MatVal mapVector3(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return mapVector3Elements(mx);
        else
            if (mx.m_iarr == null)
            return alp(mx);
        else
            return alo(mx);
    }

    /// <summary>
    /// Passes NumVal cells to the method all and sends nested vectors back through mapVector3,
    /// keeping x's dimensions.
    /// </summary>
    internal static MatVal mapVector3Elements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = all(v);
                else if ((r = y as MatVal) != null)
                    t = mapVector3(r);
                else
                {
                    // An unusable cell is reported against argument 1, and the cells filled so far
                    // are returned.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Standard guard and dispatch: element-stored vectors go to mapVector4Elements, and others go
    /// to alu for a null m_iarr or to alt otherwise.
    /// </summary>
    internal static MatVal mapVector4(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return mapVector4Elements(mx);
        else
            if (mx.m_iarr == null)
            return alu(mx);
        else
            return alt(mx);
    }

    /// <summary>
    /// Passes NumVal cells to alq and recurses through mapVector4 for nested vectors.
    /// </summary>
    internal static MatVal mapVector4Elements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = alq(v);
                else if ((r = y as MatVal) != null)
                    t = mapVector4(r);
                else
                {
                    // An unusable cell ends the walk after reporting argument 1.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }

    /// <summary>
    /// Standard guard and dispatch: element-stored vectors go to mapVector5Elements, and others go
    /// to alz for a null m_iarr or to aly otherwise.
    /// </summary>
    internal static MatVal mapVector5(MatVal mx)
    {
        if (mx.Data.m_cols != 1)
        {
            AppException.Raise("must be vector", 1);
        }
        if (mx.HasPtrs)
            return mapVector5Elements(mx);
        else
            if (mx.m_iarr == null)
            return alz(mx);
        else
            return aly(mx);
    }

    /// <summary>
    /// Passes NumVal cells to alv and recurses through mapVector5 for nested vectors, building a
    /// result of x's shape.
    /// </summary>
    internal static MatVal mapVector5Elements(MatVal x)
    {
        int i, j, nrow = x.Data.m_rows, ncol = x.Data.m_cols;
        MatVal r;
        object t;
        NumVal v;
        object y;
        var matval = new MatVal(nrow, ncol);
        for (j = 0; j < ncol; j++)
        {
            for (i = 0; i < nrow; i++)
            {
                y = x[i, j];
                if ((v = y as NumVal) != null)
                    t = alv(v);
                else if ((r = y as MatVal) != null)
                    t = mapVector5(r);
                else
                {
                    // A cell of any other type is reported against argument 1, and the partial
                    // result is returned.
                    AppException.Raise("must be a scalar or a vector", 1);
                    return matval;
                }
                matval[i, j] = t;
            }
        }
        return matval;
    }
}
