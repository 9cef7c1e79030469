internal partial class Module1
{
    /// <summary>
    /// Builds a matrix the same size as a by visiting its cells column by column. For each cell,
    /// the runtime types of the cell and of b choose one helper: a number cell with a number b goes
    /// to anv, a number cell with a matrix b goes to anu, a matrix cell with a number b goes to qp,
    /// and a matrix cell with a matrix b goes to ant. Each helper's return value is stored at the
    /// same row and column of the result. The error step at the end runs before the result is
    /// returned.
    /// </summary>
    internal static Lorrevex.MatVal abe(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // Only a's shape sets the size of the result and the range of the walk; b plays no part in
        // the dimensions.
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        // errorStage records which type check failed. 0 means none failed. 1 means a cell was
        // neither NumVal nor MatVal, null included. 2 means a matrix cell met an unusable b. 3
        // means a number cell met an unusable b.
        int errorStage = 0;
        // The errorStage test here is what ends the walk, because each break below only leaves the
        // row loop. Example: in a 2×3 matrix with a bad cell at row 1, column 1, the walk fills
        // (0,0), (1,0) and (0,1), then stops, and never sets (1,1), (0,2) or (1,2).
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                // The cast to object makes this a plain reference test against null, so any ==
                // operator that NumVal defines is not used.
                if ((object)number != null)
                {
                    // b is declared NumVal, so this test succeeds whenever b is non-null. A null b
                    // falls through to the MatVal test below.
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = anv(number, scalar);
                    }
                    else
                    {
                        // Going through object lets the compiler accept a MatVal test on a value
                        // declared NumVal. The test only succeeds if the runtime object is a
                        // MatVal. A null b fails it and ends the walk with stage 3.
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // The matrix goes first and the cell's number second. The nested branch
                        // below also passes its matrix first.
                        value = anu(matrix, number);
                    }
                }
                else
                {
                    // Anything that is not a NumVal, including a null cell, must be a MatVal or
                    // the walk stops with stage 1.
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // abh also calls qp, for a number cell with a matrix b, with a MatVal
                        // first and a NumVal second as here.
                        value = qp(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = ant(nested, matrix);
                    }
                }
                // Each visited cell is written exactly once. After a break, the cell that failed
                // is left unset.
                result.SetAt(row, col, value);
            }
        }
        // These checks add up rather than exclude each other. Stage 3 makes all three calls, stage
        // 2 makes the last two, stage 1 makes only the last, and 0 makes none. So stage 3 calls
        // aln(ug(2u)) twice and then aln(ug(1u)).
        if (errorStage >= 3) aln(ug(2u));
        if (errorStage >= 2) aln(ug(2u));
        if (errorStage >= 1) aln(ug(1u));
        return result;
    }
    /// <summary>
    /// Uses the same column-major walk and error stages as abe, but with its own helpers. A number
    /// cell with a number b goes to qr, with a matrix b to qp; a matrix cell with a number b goes
    /// to qq, with a matrix b to qo. Failures are reported through ka(kb(...)).
    /// </summary>
    internal static Lorrevex.MatVal abh(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        // Row varies fastest. For a 3×2 matrix the visits run (0,0), (1,0), (2,0), (0,1), (1,1),
        // (2,1). A failure at any of them ends the walk after its row loop breaks.
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Both operands here are numbers, so qr receives the cell first and b
                        // second.
                        value = qr(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // Reached when b is not a MatVal at runtime, a null b included, while
                            // the current cell holds a number.
                            errorStage = 3;
                            break;
                        }
                        value = qp(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        // A null cell or one of any other type stops the walk here, whatever b is.
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // For a matrix cell with a number b, qq takes the cell's matrix first, the
                        // same order qo uses with two matrices.
                        value = qq(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = qo(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Worked stage 2: a matrix cell with a null b leads to ka(kb(2u)) and then ka(kb(1u)), two
        // calls in that order.
        if (errorStage >= 3) ka(kb(2u));
        if (errorStage >= 2) ka(kb(2u));
        if (errorStage >= 1) ka(kb(1u));
        return result;
    }
    /// <summary>
    /// Pairs each cell of a with the cell at the same row and column of b. The two cells' runtime
    /// types pick qv, qt, qu or qs, and failures are reported through kc(kd(...)). The walk follows
    /// a's dimensions only and never checks b's size, so it relies on b having every position a
    /// has. abr uses the same four helpers and reporting with a single b.
    /// </summary>
    internal static Lorrevex.MatVal abk(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's cell is fetched before a's at every position, even when a's cell will fail
                // its type test.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    // The type test is on b's cell, not on b as a whole, so the partner type can
                    // change from cell to cell. Example: with 1×2 matrices a = [1, M] and b = [N,
                    // 2], where M and N are matrices, cell (0,0) goes to qt(N, 1) and cell (0,1)
                    // goes to qu(M, 2).
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = qv(number, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            // A b cell that is neither NumVal nor MatVal, including null, sitting
                            // beside a number in a gives stage 3.
                            errorStage = 3;
                            break;
                        }
                        // b's matrix goes first and a's number second, so qt always receives the
                        // matrix argument first.
                        value = qt(otherMatrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = qu(nested, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            // A matrix cell in a whose partner in b fails both type tests gives
                            // stage 2.
                            errorStage = 2;
                            break;
                        }
                        value = qs(nested, otherMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls kc(kd(2u)) twice and then kc(kd(1u)), the same sequence abr produces.
        if (errorStage >= 3) kc(kd(2u));
        if (errorStage >= 2) kc(kd(2u));
        if (errorStage >= 1) kc(kd(1u));
        return result;
    }
    /// <summary>
    /// Walks a against a single b, using ans, anr and anq for three of the cases and reporting
    /// through alm(uf(...)). A matrix cell with a number b goes to qt, the same helper abr and abk
    /// call for a number paired with a matrix. That matches qt's matrix-then-number argument order.
    /// </summary>
    internal static Lorrevex.MatVal abo(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        // The column test runs before the first column. So a zero-column a skips the walk and
        // returns a new result with no cell set, and zero rows run an empty row loop in each
        // column.
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Both values are numbers, so ans receives the cell first and b second.
                        value = ans(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // This reuses the matrix-first argument order of the other MatVal and
                        // NumVal helpers.
                        value = anr(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        // Stage 1 is decided by the cell alone, before b is examined in this
                        // branch.
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = qt(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices reach anq with the cell's matrix first and b second.
                        value = anq(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 1 calls only alm(uf(1u)). Stage 2 calls alm(uf(2u)) then alm(uf(1u)).
        if (errorStage >= 3) alm(uf(2u));
        if (errorStage >= 2) alm(uf(2u));
        if (errorStage >= 1) alm(uf(1u));
        return result;
    }
    /// <summary>
    /// Same helpers as abk (qv, qt, qu, qs) and the same kc(kd(...)) reporting. The difference is
    /// that every cell of a is paired with the one value b instead of a matching cell of a second
    /// matrix. With a number b, number cells go to qv and matrix cells go to qu.
    /// </summary>
    internal static Lorrevex.MatVal abr(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = qv(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // With a null b, the first cell visited decides the stage, because the
                            // walk stops there. If a(0,0) is a number the stage is 3; if it is a
                            // matrix the stage is 2.
                            errorStage = 3;
                            break;
                        }
                        value = qt(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // qu here receives the same argument types abk gives it when a's matrix
                        // meets a number in b.
                        value = qu(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = qs(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // The result is returned only after these calls; cells past the failing one keep whatever
        // the constructor gave them.
        if (errorStage >= 3) kc(kd(2u));
        if (errorStage >= 2) kc(kd(2u));
        if (errorStage >= 1) kc(kd(1u));
        return result;
    }
    /// <summary>
    /// Pairs a and b cell by cell over a's dimensions, reporting failures through ke(kf(...)). Two
    /// numbers go to qz. b's matrix with a's number goes to qx. a's matrix with b's number goes to
    /// qy. Two matrices go to qw. acb is the single-b counterpart with identical helpers and
    /// reporting.
    /// </summary>
    internal static Lorrevex.MatVal abu(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // As in abk, b is read first at each position and its size is assumed to cover
                // a's.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        // qz gets a's number first and b's number second.
                        value = qz(number, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // b's matrix is passed ahead of a's number, keeping the matrix-first
                        // order.
                        value = qx(otherMatrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        // Stage 1 stops the walk even if b's cell at this position was usable.
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = qy(nested, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices reach qw with a's matrix first.
                        value = qw(nested, otherMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 2 calls ke(kf(2u)) then ke(kf(1u)). Stage 1 calls only ke(kf(1u)).
        if (errorStage >= 3) ke(kf(2u));
        if (errorStage >= 2) ke(kf(2u));
        if (errorStage >= 1) ke(kf(1u));
        return result;
    }
    /// <summary>
    /// Relates to acb the way abo relates to abr. A matrix cell with a number b goes to qx, the
    /// helper acb and abu use when a number meets a matrix. The other cases go to anp, ano and ann,
    /// and failures are reported through all(ue(...)).
    /// </summary>
    internal static Lorrevex.MatVal aby(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Two numbers go to anp with the cell first.
                        value = anp(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // The matrix leads here, and the nested branch also passes the cell's
                        // matrix first. So every mixed call in this method puts the MatVal
                        // argument ahead of the NumVal.
                        value = ano(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Same helper and argument order as acb uses for a number cell with a
                        // matrix b.
                        value = qx(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = ann(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls all(ue(2u)) twice and then all(ue(1u)).
        if (errorStage >= 3) all(ue(2u));
        if (errorStage >= 2) all(ue(2u));
        if (errorStage >= 1) all(ue(1u));
        return result;
    }
    /// <summary>
    /// Uses qz, qx, qy and qw with one shared b in place of abu's matching cells, with the same
    /// ke(kf(...)) reporting. Example: for a = [1, M] and a number b, cell (0,0) goes to qz(1, b)
    /// and cell (0,1) goes to qy(M, b).
    /// </summary>
    internal static Lorrevex.MatVal acb(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = qz(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // Reached for a number cell when b is not a MatVal at runtime, a null
                            // b included.
                            errorStage = 3;
                            break;
                        }
                        value = qx(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = qy(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // Reached for a matrix cell under the same condition on b.
                            errorStage = 2;
                            break;
                        }
                        value = qw(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls ke(kf(2u)) twice and then ke(kf(1u)).
        if (errorStage >= 3) ke(kf(2u));
        if (errorStage >= 2) ke(kf(2u));
        if (errorStage >= 1) ke(kf(1u));
        return result;
    }
    /// <summary>
    /// Pairs a and b cell by cell with rd for two numbers, rb for b's matrix with a's number, rc
    /// for a's matrix with b's number, and ra for two matrices. Failures are reported through
    /// kg(kh(...)). acl applies the same helpers and reporting against a single b.
    /// </summary>
    internal static Lorrevex.MatVal ace(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's cell is read first, and b's dimensions are never checked against a's.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rd(number, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // rb gets the matrix first, which is the order aci also uses for its
                        // matrix cells.
                        value = rb(otherMatrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        // Once a cell fails both type tests, the walk stops without filling later
                        // rows or columns.
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rc(nested, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = ra(nested, otherMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 2 calls kg(kh(2u)) then kg(kh(1u)).
        if (errorStage >= 3) kg(kh(2u));
        if (errorStage >= 2) kg(kh(2u));
        if (errorStage >= 1) kg(kh(1u));
        return result;
    }
    /// <summary>
    /// Walks a against one b with anm, anl and ank, reporting through alk(ud(...)). A matrix cell
    /// with a number b goes to rb, the helper acl and ace use for a number paired with a matrix.
    /// That fits rb's matrix-then-number argument order.
    /// </summary>
    internal static Lorrevex.MatVal aci(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Two numbers go to anm with the cell first and b second.
                        value = anm(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // The matrix leads, matching the argument order of the other mixed
                        // helpers.
                        value = anl(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rb(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices go to ank with the cell's matrix first.
                        value = ank(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls alk(ud(2u)) twice and then alk(ud(1u)).
        if (errorStage >= 3) alk(ud(2u));
        if (errorStage >= 2) alk(ud(2u));
        if (errorStage >= 1) alk(ud(1u));
        return result;
    }
    /// <summary>
    /// Uses ace's helpers rd, rb, rc and ra with one shared b, reporting through kg(kh(...)). With
    /// a matrix b, number cells go to rb(b, cell) and matrix cells go to ra(cell, b).
    /// </summary>
    internal static Lorrevex.MatVal acl(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rd(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // Only a number cell can produce stage 3, and the walk ends at the
                            // first such cell.
                            errorStage = 3;
                            break;
                        }
                        value = rb(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // rc receives the cell's matrix and b, the same pair of types ace gives
                        // it.
                        value = rc(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = ra(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 1 calls only kg(kh(1u)).
        if (errorStage >= 3) kg(kh(2u));
        if (errorStage >= 2) kg(kh(2u));
        if (errorStage >= 1) kg(kh(1u));
        return result;
    }
    /// <summary>
    /// Pairs a and b cell by cell with rh for two numbers, rf for b's matrix with a's number, rg
    /// for a's matrix with b's number, and re for two matrices. Failures are reported through
    /// ki(kj(...)). acv applies the same helpers and reporting against one b.
    /// </summary>
    internal static Lorrevex.MatVal aco(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's value at this position is fetched before a's and is assumed to exist for
                // every position of a.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rh(number, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // b's matrix is passed before a's number.
                        value = rf(otherMatrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rg(nested, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices reach re with a's matrix first.
                        value = re(nested, otherMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls ki(kj(2u)) twice and then ki(kj(1u)).
        if (errorStage >= 3) ki(kj(2u));
        if (errorStage >= 2) ki(kj(2u));
        if (errorStage >= 1) ki(kj(1u));
        return result;
    }
    /// <summary>
    /// Walks a against one b with anj, ani and anh, reporting through alj(uc(...)). A matrix cell
    /// with a number b goes to rf, the helper acv and aco use when a number meets a matrix.
    /// </summary>
    internal static Lorrevex.MatVal acs(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Two numbers go to anj with the cell first.
                        value = anj(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // ani takes the matrix first and the cell's number second.
                        value = ani(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rf(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices go to anh with the cell's matrix first.
                        value = anh(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 2 calls alj(uc(2u)) then alj(uc(1u)).
        if (errorStage >= 3) alj(uc(2u));
        if (errorStage >= 2) alj(uc(2u));
        if (errorStage >= 1) alj(uc(1u));
        return result;
    }
    /// <summary>
    /// Uses aco's helpers rh, rf, rg and re with one shared b, reporting through ki(kj(...)).
    /// Example: for a = [1, M] and a matrix b, cell (0,0) goes to rf(b, 1) and cell (0,1) goes to
    /// re(M, b).
    /// </summary>
    internal static Lorrevex.MatVal acv(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rh(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        value = rf(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        // A null cell stops the walk here with stage 1, even when b is valid.
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rg(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = re(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 1 calls only ki(kj(1u)).
        if (errorStage >= 3) ki(kj(2u));
        if (errorStage >= 2) ki(kj(2u));
        if (errorStage >= 1) ki(kj(1u));
        return result;
    }
    /// <summary>
    /// Pairs a and b cell by cell with rl for two numbers, rj for b's matrix with a's number, rk
    /// for a's matrix with b's number, and ri for two matrices. Failures are reported through
    /// kk(kl(...)). adg is the single-b counterpart with the same helpers and reporting.
    /// </summary>
    internal static Lorrevex.MatVal acy(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                // As in the other two-matrix walks, b is read first and its size is taken to cover
                // a's.
                object other = b.GetAt(row, col);
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rl(number, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // The matrix from b leads, and a's number follows.
                        value = rj(otherMatrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal otherNumber = other as Lorrevex.NumVal;
                    if ((object)otherNumber != null)
                    {
                        value = rk(nested, otherNumber);
                    }
                    else
                    {
                        Lorrevex.MatVal otherMatrix = other as Lorrevex.MatVal;
                        if ((object)otherMatrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices reach ri with a's matrix first.
                        value = ri(nested, otherMatrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls kk(kl(2u)) twice and then kk(kl(1u)).
        if (errorStage >= 3) kk(kl(2u));
        if (errorStage >= 2) kk(kl(2u));
        if (errorStage >= 1) kk(kl(1u));
        return result;
    }
    /// <summary>
    /// Walks a against one b with ang, anf and ane, reporting through ali(ub(...)). A matrix cell
    /// with a number b goes to rj, the helper adg and acy use for a number paired with a matrix.
    /// That fits rj's matrix-then-number argument order.
    /// </summary>
    internal static Lorrevex.MatVal adc(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        // Two numbers go to ang with the cell first and b second.
                        value = ang(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 3;
                            break;
                        }
                        // anf takes the matrix first and the cell's number second.
                        value = anf(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rj(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        // Two matrices go to ane with the cell's matrix first.
                        value = ane(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 3 calls ali(ub(2u)) twice and then ali(ub(1u)).
        if (errorStage >= 3) ali(ub(2u));
        if (errorStage >= 2) ali(ub(2u));
        if (errorStage >= 1) ali(ub(1u));
        return result;
    }
    /// <summary>
    /// Uses acy's helpers rl, rj, rk and ri with one shared b, reporting through kk(kl(...)). With
    /// a number b, number cells go to rl(cell, b) and matrix cells go to rk(cell, b).
    /// </summary>
    internal static Lorrevex.MatVal adg(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int cols = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
        int errorStage = 0;
        for (int col = 0; col < cols && errorStage == 0; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, col);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if ((object)number != null)
                {
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rl(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            // With a null b, this stage is hit if the first cell visited, a(0,0),
                            // is a number. Stage 2 follows instead if that cell is a matrix.
                            errorStage = 3;
                            break;
                        }
                        value = rj(matrix, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal nested = element as Lorrevex.MatVal;
                    if ((object)nested == null)
                    {
                        errorStage = 1;
                        break;
                    }
                    Lorrevex.NumVal scalar = b as Lorrevex.NumVal;
                    if ((object)scalar != null)
                    {
                        value = rk(nested, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal matrix = (object)b as Lorrevex.MatVal;
                        if ((object)matrix == null)
                        {
                            errorStage = 2;
                            break;
                        }
                        value = ri(nested, matrix);
                    }
                }
                result.SetAt(row, col, value);
            }
        }
        // Stage 2 calls kk(kl(2u)) then kk(kl(1u)), and the result is returned after these calls.
        if (errorStage >= 3) kk(kl(2u));
        if (errorStage >= 2) kk(kl(2u));
        if (errorStage >= 1) kk(kl(1u));
        return result;
    }
}
