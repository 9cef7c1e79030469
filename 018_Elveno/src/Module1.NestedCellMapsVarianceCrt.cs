internal partial class Module1 {
    /// <summary>
    /// Combines a and b cell by cell into a new matrix shaped like a. Only a's rows and columns are
    /// read, so b must have at least that many of each. Cells are visited column by column, top to
    /// bottom. A scalar cell paired with a scalar cell uses PgeomScalars2. A scalar paired with a
    /// single-column matrix uses PgeomVectorScalarSwapped2 or PgeomVectorScalar4. Two matrix cells use PgeomVectors2. On any argument error the
    /// partly filled result is returned at once, and cells not yet visited stay as the constructor
    /// left them.
    /// </summary>
    internal static global::Lorrevex.MatVal azn( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // The loops below are bounded only by a's size. If a has 0 rows or 0 columns, neither loop
        // body runs, b is never read, and the empty c is returned.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // c takes a's shape, so result cell (i, j) always lines up with position (i, j) in both a
        // and b.
        c = new global::Lorrevex.MatVal(rows, cols);
        // Columns are the outer loop and rows the inner one. For a 2x2 a the visit order is (0,0),
        // (1,0), (0,1), (1,1), and an early return cuts the fill at that point in this order.
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                // b's cell is fetched before a's cell, and both are fetched with a's indices i and
                // j.
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                // The as cast gives null instead of throwing when the cell is not a NumVal. So h
                // serves as the type test that picks the scalar-a branch.
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // Example: a cell 3 and b cell 5, both NumVal, give PgeomScalars2(3, 5),
                        // with a's value passed first.
                        o = PgeomScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Only the column count of b's cell is checked, so any row count is
                        // accepted. A 4x1 cell passes, while a 1x4 or 4x2 cell stops the method.
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The arguments are swapped relative to the cells: the single-column
                        // matrix from b goes first and a's scalar goes second.
                        o = PgeomVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    // This branch is reached only when a's cell is not a NumVal. It must then be a
                    // MatVal, or the method stops with the error below.
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // Here the width check falls on a's cell, because a holds the matrix. The
                        // scalar from b needs no check.
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // Example: a 3x1 cell in a paired with 7 in b gives PgeomVectorScalar4 of
                        // the 3x1 cell and 7. The vector comes first, as in the swapped call for
                        // the opposite pairing.
                        o = PgeomVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Two matrix cells get no row or column check in this method, so any
                        // shapes are passed straight to PgeomVectors2.
                        o = PgeomVectors2(d, m);
                    }
                }
                // A cell is stored only after its operation has returned. On an early return,
                // every cell before this one in column-major order holds a result and the rest do
                // not.
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with PpoisScalars2, PpoisVectorScalarSwapped2, PpoisVectorScalar4 and PpoisVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal azr( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // a alone decides the result shape. For a 3x2 a, six cells are computed and b is read at
        // the same six positions.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                // Example: a is 1x1 holding a 5x1 matrix and b is 1x1 holding 0.5. The cell takes
                // the matrix branch, passes the width check and becomes PpoisVectorScalar4(matrix,
                // 0.5).
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = PpoisScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // A scalar in a paired with a 2x3 cell in b stops here. With a 2x1 cell in
                        // b the method goes on to the swapped call.
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = PpoisVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    // A cell that is neither NumVal nor MatVal fails both casts in a row and ends
                    // up at this error.
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // Each matrix-and-scalar pairing, in either order, calls a function whose
                        // first argument is the single-column matrix.
                        o = PpoisVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        o = PpoisVectors2(d, m);
                    }
                }
                // o was assigned on every path that reaches this store, because every branch above
                // either sets it or returns.
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with PtScalars2, PtVectorScalarSwapped2, PtVectorScalar4 and PtVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal azv( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // The sizes are read once, before the loops, so the bounds stay fixed for the whole fill.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                // Example: a is 1x2 with cells [1, M], where M is 4x1, and b is 1x2 with cells [2,
                // N], where N is 4x1. Column 0 gives PtScalars2(1, 2) and column 1 gives
                // PtVectors2(M, N).
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = PtScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Under the same rule, a 1x1 matrix in b counts as a vector and passes.
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = PtVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // If a's cell has 2 columns and b's cell is a scalar, the method stops
                        // here. Any cells after this one in column-major order stay as
                        // constructed.
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = PtVectorScalar4(d, e);
                    }
                    else
                    {
                        // A null from b.GetAt fails both the NumVal and the MatVal cast and is
                        // reported as a wrong type.
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Both matrix cells go to PtVectors2 in a-then-b order.
                        o = PtVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with PweibullScalars2, PweibullVectorScalarSwapped2, PweibullVectorScalar4 and PweibullVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal azz( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // The row count comes from a.Data.m_rows and the column count from a.Data.m_cols. b's own
        // counts are never compared with them.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                // Only the cell at (i, j) of b is read on each step. Positions in b beyond a's
                // shape are never read.
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // Scalar with scalar is the only pairing that makes no shape check at all.
                        o = PweibullScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // The check is made only when a's cell is a scalar and b's cell is a
                        // matrix. It tests the matrix from b.
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = PweibullVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // Example: a holds a 2x1 matrix and b holds 1.5 at the same position. The
                        // result cell is PweibullVectorScalar4 of that matrix and 1.5.
                        o = PweibullVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        o = PweibullVectors2(d, m);
                    }
                }
                // Whatever object the operation returns is stored unchanged in c.
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QchisqScalars2, QchisqVectorScalarSwapped2, QchisqVectorScalar4 and QchisqVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bad( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // Example: a 2x2 a whose cell at (0,1) fails a check leaves (0,0) and (1,0) filled, while
        // (0,1) and (1,1) keep what the constructor put there.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // A scalar with a scalar goes to QchisqScalars2, with a's value first.
                        o = QchisqScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The matrix from b has passed the single-column check before it reaches
                        // QchisqVectorScalarSwapped2.
                        o = QchisqVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = QchisqVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // No width check is made for two matrix cells, so a 3x2 cell in a can meet
                        // a 1x5 cell in b here.
                        o = QchisqVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QexpScalars2, QexpVectorScalarSwapped2, QexpVectorScalar4 and QexpVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bah( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        // Only a's row and column counts bound the loops. A larger b simply has unread cells.
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // The arguments keep their cell order: a's value first, then b's value.
                        o = QexpScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The single-column matrix from b is passed first and a's scalar second.
                        o = QexpVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // Example: a 6x1 cell in a and 0.9 in b give QexpVectorScalar4 of the 6x1
                        // cell and 0.9.
                        o = QexpVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        o = QexpVectors2(d, m);
                    }
                }
                // The result cell at (i, j) is written only once, here.
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QgammaScalars2, QgammaVectorScalarSwapped2, QgammaVectorScalar4 and QgammaVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bal( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // The result has the same row and column counts as a, whatever size b has.
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // Only the Qgamma calls differ from azn. The checks, messages and visit
                        // order are the same.
                        o = QgammaScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = QgammaVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        // A matrix cell in a that has more than one column cannot be paired with a
                        // scalar from b.
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = QgammaVectorScalar4(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // The two matrix cells are passed in a-then-b order.
                        o = QgammaVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QgeomScalars2, QgeomVectorScalarSwapped2, QgeomVectorScalar3 and QgeomVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bap( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // c is allocated before any cell is read. Even an error on the first cell returns a matrix
        // of a's full shape.
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = QgeomScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Example: a scalar in a with a 3x1 cell in b passes this check and gives
                        // QgeomVectorScalarSwapped2 of that cell and the scalar.
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = QgeomVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // For the opposite pairing, a's single-column matrix goes first and b's
                        // scalar second.
                        o = QgeomVectorScalar3(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        o = QgeomVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QpoisScalars2, QpoisVectorScalarSwapped2, QpoisVectorScalar3 and QpoisVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bat( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // The visit goes column by column, so with a 3x2 a all three rows of column 0 are done
        // before column 1 starts.
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = QpoisScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The matrix argument comes first here even though it came from b.
                        o = QpoisVectorScalarSwapped2(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        o = QpoisVectorScalar3(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // Two matrices from the same position in a and b are handed on as they
                        // are.
                        o = QpoisVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QtScalars2, QtVectorScalarSwapped, QtVectorScalar2 and QtVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bax( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // A 1x1 a gives a single-cell result, and only b's cell at (0,0) is read.
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = QtScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // Example: 4 in a and a 2x1 matrix in b give QtVectorScalarSwapped of the
                        // 2x1 matrix and 4.
                        o = QtVectorScalarSwapped(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The width check just above ensures this call only ever gets a
                        // single-column matrix from a.
                        o = QtVectorScalar2(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        o = QtVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }

    /// <summary>
    /// Same cell-by-cell dispatch as azn, with QweibullScalars2, QweibullVectorScalarSwapped, QweibullVectorScalar2 and QweibullVectors2 as the four cell operations.
    /// </summary>
    internal static global::Lorrevex.MatVal bbb( global::Lorrevex.MatVal a
                                          , global::Lorrevex.MatVal b
                                          )
    {
        int rows;
        int cols;
        int i;
        int j;
        global::Lorrevex.MatVal c;
        global::Lorrevex.MatVal d;
        global::Lorrevex.MatVal m;
        global::Lorrevex.NumVal e;
        global::Lorrevex.NumVal h;
        object o;
        object oi;
        object ai;
        rows = a.Data.m_rows;
        cols = a.Data.m_cols;
        // The new matrix has a's shape, and cells are filled only when an operation succeeds.
        c = new global::Lorrevex.MatVal(rows, cols);
        for (j = 0; j < cols; j = j + 1)
        {
            for (i = 0; i < rows; i = i + 1)
            {
                oi = b.GetAt(i, j);
                ai = a.GetAt(i, j);
                h = ai as global::Lorrevex.NumVal;
                if (h != null)
                {
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        o = QweibullScalars2(h, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        if (m.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // The single-column matrix from b is passed first, followed by a's scalar.
                        o = QweibullVectorScalarSwapped(m, h);
                    }
                }
                else
                {
                    d = ai as global::Lorrevex.MatVal;
                    if (d == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                        return c;
                    }
                    e = oi as global::Lorrevex.NumVal;
                    if (e != null)
                    {
                        if (d.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector", 2u);
                            return c;
                        }
                        // a's matrix and b's scalar are passed in that order once the width check
                        // has passed.
                        o = QweibullVectorScalar2(d, e);
                    }
                    else
                    {
                        m = oi as global::Lorrevex.MatVal;
                        if (m == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                            return c;
                        }
                        // For two matrix cells, neither cell's width is checked before this call.
                        o = QweibullVectors2(d, m);
                    }
                }
                c.SetAt(i, j, o);
            }
        }
        return c;
    }
    
    /// <summary>
    /// Reads the first 8 bytes at handle as a pointer and passes that pointer to FreeGCHandle. The
    /// handle must therefore point to at least a 64-bit value.
    /// </summary>
    internal static unsafe void FreeGcRoot(global::GcRoot* handle)
    {
        FreeGCHandle((void*)*(long*)handle);
    }

    /// <summary>
    /// Computes the spread of every number in args around their mean. Each element adds the squared
    /// distance between its complex value and the mean's complex value. The total is then divided
    /// by the count minus one when opt is 0, or by the count otherwise. Scalars count once each and
    /// matrices count once per cell.
    /// </summary>
    internal static object var_imp( object[] args
                                  , global::SP opt
                                  )
    {
        int e = 0;
        global::Lorrevex.MatVal f;
        int g;
        double h = 0D;
        int j;
        int i;
        global::Lorrevex.NumVal l;
        double m;
        double n;
        // The mean of all the arguments comes from Efi.Statistics.mean. Its real and imaginary
        // parts are the centre for every distance below.
        global::Lorrevex.NumVal q = global::Efi.Statistics.mean(args) as global::Lorrevex.NumVal;
        int r;
        global::Lorrevex.NumVal s;
        object item;
        double rp;
        double imagp;
        double meanRp;
        double meanIp;
        meanRp = q.Data.rp;
        meanIp = q.Data.ip;
        // Each argument is handled in order, and its position g is used to number the error.
        for (g = 0; g < args.Length; g = g + 1)
        {
            item = args[g];
            f = item as global::Lorrevex.MatVal;
            l = item as global::Lorrevex.NumVal;
            // An argument that is neither a MatVal nor a NumVal, including null, fails both casts.
            if (f == null && l == null)
            {
                // The number passed with the message is g + 1, so the first argument is reported
                // as 1. If Raise returns, break leaves the loop, and the result below is built
                // only from the elements counted before this argument.
                Mpl.Run.AppException.Raise("must be a scalar or a matrix", (uint)(g + 1));
                break;
            }

            if (l != null)
            {
                rp = l.Data.rp;
                imagp = l.Data.ip;
                m = imagp - meanIp;
                n = rp - meanRp;
                // Each element adds n*n + m*m, the squared modulus of its difference from the
                // mean. Example: element 1+2i with mean 0+0i adds 1 + 4 = 5.
                h = n * n + m * m + h;
                // e counts the elements added into h, and it becomes the divisor below.
                e = e + 1;
            }
            else
            {
                // The cells of a matrix argument are read row by row. Each cell adds to h and e
                // just as a scalar argument does.
                for (i = 0; i < f.Data.m_rows; i = i + 1)
                {
                    for (j = 0; j < f.Data.m_cols; j = j + 1)
                    {
                        // aref_2 fetches cell (i, j) of the matrix, and the cell is read as a
                        // NumVal.
                        s = f.aref_2(i, j) as global::Lorrevex.NumVal;
                        rp = s.Data.rp;
                        imagp = s.Data.ip;
                        m = imagp - meanIp;
                        n = rp - meanRp;
                        h = n * n + m * m + h;
                        e = e + 1;
                    }
                }
            }
        }

        if (opt == 0)
        {
            // With opt equal to 0 the divisor is e - 1. It falls back to 1 when e is 0 or 1, so a
            // single element gives h / 1. Example: scalars 1 and 3 with a mean of 2 give h = 1 + 1
            // = 2 and e = 2, so r = 1 and the result is 2.
            r = e > 1 ? e - 1 : 1;
        }
        else
        {
            // Otherwise the divisor is the full count. The same example gives r = 2 and a result
            // of 1. If no elements were counted, r is 0 and 0.0 / 0 in double arithmetic is NaN.
            r = e;
        }

        // The result is a real value: its imaginary part is 0 and its dimension is the mean's
        // dimension raised to the power 2.
        return new global::Lorrevex.NumVal(h / r, 0D, global::Lorrevex.Dim.Pwr(q.m_dim, 2D));
    }

    /// <summary>
    /// Returns true when the DllMain reason is uint.MaxValue, when the vcclrit reason is not
    /// uint.MaxValue, or when the DllMain reason is neither 0 nor 1. Example: reasons 1 and
    /// uint.MaxValue give false, and a DllMain reason of 2 gives true.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CheckDllMainReason()
    {
        return __native_dllmain_reason == uint.MaxValue
            || __native_vcclrit_reason != uint.MaxValue
            || (__native_dllmain_reason != 1u && __native_dllmain_reason != 0u);
    }

    /// <summary>
    /// Always throws. The exception carries both the first exception and the one raised after it.
    /// </summary>
    internal static unsafe void ThrowNestedModuleLoadException( global::System.Exception innerException
                                  , global::System.Exception nestedException
                                  )
    {
        throw new global::CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws a ModuleLoadException that carries only the message.
    /// </summary>
    internal static unsafe void ThrowModuleLoadException(string errorMessage)
    {
        throw new global::CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Always throws, like the one-argument overload, but keeps innerException as the cause.
    /// </summary>
    internal static unsafe void ThrowModuleLoadException( string errorMessage
                                   , global::System.Exception innerException
                                   )
    {
        throw new global::CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static unsafe void RegisterModuleUninitializer(global::System.EventHandler handler)
    {
        // DomainUnload is registered through this method, so this is how the unload event reaches
        // it.
        global::CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// cookie is not read, and the method always returns 0.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe int KeepAliveCallback(void* cookie)
    {
        global::System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [global::System.Security.SecuritySafeCritical]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInitializationNeeded()
    {
        // True if CheckManagedStartup holds and ManagedStartupDone is clear. Otherwise it is true
        // only if CheckNativeStartup holds, NativeStartupDone is clear and the native startup state
        // is still 0.
        return (CheckManagedStartup() && !ManagedStartupDone) || (CheckNativeStartup() && !NativeStartupDone && __native_startup_state == 0);
    }

    /// <summary>
    /// Reports the LoadComplete flag as it stands, marshalled as a single byte.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLoadComplete()
    {
        return LoadComplete;
    }

    internal static unsafe void ResetInitialized()
    {
        // These reset methods each set one piece of module state back to 0 or false. DomainUnload
        // requires initialized to be nonzero, so once initialized is reset here, DomainUnload does
        // nothing.
        initialized = 0;
    }

    internal static unsafe void ResetUninitialized()
    {
        // Resetting uninitialized to 0 lets the single-run guard in DomainUnload pass again.
        uninitialized = 0;
    }

    /// <summary>
    /// Only the isDefaultDomain flag is cleared here. No other module state is changed.
    /// </summary>
    internal static unsafe void ResetIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    /// <summary>
    /// The four ResetProgressState methods each return only their own field to NotStarted.
    /// </summary>
    internal static unsafe void ResetProgressState1()
    {
        ProgressState1 = global::CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static unsafe void ResetProgressState3()
    {
        ProgressState3 = global::CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static unsafe void ResetProgressState4()
    {
        ProgressState4 = global::CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static unsafe void ResetProgressState2()
    {
        ProgressState2 = global::CrtImplementationDetails.Progress.State.NotStarted;
    }

    /// <summary>
    /// The languageSupport address is passed to SetStringRoot as a StringRoot pointer.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static unsafe void InitializeDefaultAppDomain(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The failure message is registered before RunDefaultAppDomainInit runs, so an error raised
        // during that step is reported with this text.
        SetStringRoot((global::StringRoot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainInit();
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The failure message is registered before DomainUnload is added as an unload handler, so a
        // failure while registering is reported with this text.
        SetStringRoot((global::StringRoot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // DomainUnload is wrapped in an EventHandler and passed to RegisterModuleUninitializer,
        // which adds it to _ModuleUninitializer.
        RegisterModuleUninitializer(new global::System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// DomainUnload calls this once, on its single allowed run, before any lock release.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static void CallAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback first. _cexit runs only when CrtInitialized is set, and CrtInitialized
    /// is then cleared so a repeat call skips it. The startup state is reset to 0 in the same step.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static unsafe int NativeExitCallback(void* cookie)
    {
        _exit_callback();
        // ManagedStartupDone is cleared whether or not CrtInitialized is set.
        // IsInitializationNeeded can then report true again if CheckManagedStartup holds.
        ManagedStartupDone = false;
        if (CrtInitialized)
        {
            _cexit();
            __native_startup_state = 0;
            CrtInitialized = false;
        }

        // NativeStartupDone is cleared last, after the exit work has been done.
        NativeStartupDone = false;
        return 0;
    }

    /// <summary>
    /// These attributes mark the method for constrained execution: it is prepared ahead of time and
    /// declares that it will not corrupt state and will succeed.
    /// </summary>
    [global::System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SecurityCritical]
    internal static void DomainUnload( object source
                           , global::System.EventArgs arguments
                           )
    {
        // Runs at most once. initialized must be nonzero, and the exchange lets only the first
        // caller that finds uninitialized at 0 continue; later calls do nothing.
        if (initialized != 0 && global::System.Threading.Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            // Only the caller that brings ModuleInitCount down to 0 runs ReleaseStartupLockIfHeld,
            // and it does so after CallAppExitCallback.
            bool d = global::System.Threading.Interlocked.Decrement(ref ModuleInitCount) == 0;
            // The exit callback runs on the single allowed pass even when ModuleInitCount is still
            // above 0 after the decrement.
            CallAppExitCallback();
            if (d)
            {
                // The lock release waits until after the exit callback, and only the caller that
                // brought the count to 0 does it.
                ReleaseStartupLockIfHeld();
            }
        }
    }
}
