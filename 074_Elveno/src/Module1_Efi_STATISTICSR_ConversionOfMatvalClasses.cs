internal partial class Module1
{

    /// <summary>
    /// Builds a new matrix shaped like a by pairing each cell of a with the single value b. Each
    /// pair goes to a helper chosen by the runtime types of the two operands. A cell may hold a
    /// NumVal or a nested MatVal, which gives four cases: ayr for number with number, sb for a
    /// matrix b with a number cell, ams for a matrix cell with a number b, and ayq for two
    /// matrices. a is only read; every computed value goes into result.
    /// </summary>
    internal static Lorrevex.MatVal atc(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // The row and column counts come from a alone, so result always has a's shape. With zero
        // rows or zero columns the loops below never run, and this empty-shaped matrix is returned
        // without any helper or error call.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        // Declared once outside the loops and overwritten on every pass. It is typed object
        // because a cell can hold either value class.
        object a_ij = default;

        // Column is the outer loop and row the inner one, so cells are visited column by column.
        // For 2 rows and 3 columns the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2), six
        // visits in all. Both bounds run from 0 to count minus 1 inclusive.
        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // The cell is fetched once per position and then only tested and passed on, never
                // written back into a.
                a_ij = a.GetAt(row, col);
                // switch (true) with case var x when x == (test) matches the first case whose type
                // test is true, so the cases act as an if / else-if chain checked from the top. A
                // null cell fails both is tests and falls to the default.
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // b is cast to object so that the later is MatVal test compiles
                            // whatever the relation between NumVal and MatVal. The tests then
                            // depend only on the runtime type of the object b refers to.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                // Because b's declared type is NumVal, any non-null b passes this
                                // test, so this is the branch a number cell takes in normal use.
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell with number b: the cell is passed first and
                                        // b second, matching their positions.
                                        result.SetAt(row, col, ayr(argm, argm2));
                                        break;
                                    }

                                // Reached only when b is not a NumVal at runtime but is a MatVal.
                                // The matrix then goes in as the first argument and the number
                                // cell as the second.
                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        result.SetAt(row, col, sb(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // A null b lands here. Code 2 marks that the cell's type
                                        // was recognised but the other operand's was not. If axk
                                        // returns, break moves on to the next cell, and this cell
                                        // of result is not written here.
                                        axk(aon(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    // A cell holding a nested matrix. The same two tests on b follow, now pairing
                    // that inner matrix with b.
                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {
                            var argm4 = a_ij as Lorrevex.MatVal;
                            var argm5 = (object)b;
                            switch (true)
                            {
                                case var case4 when case4 == (argm5 is Lorrevex.NumVal):
                                    {
                                        var argm6 = argm5 as Lorrevex.NumVal;
                                        // Matrix cell with number b: the matrix comes first, as in
                                        // the other mixed branch. The two mixed cases still use
                                        // different helpers, ams here and sb above.
                                        result.SetAt(row, col, ams(argm4, argm6));
                                        break;
                                    }

                                case var case5 when case5 == (argm5 is Lorrevex.MatVal):
                                    {
                                        var argm7 = argm5 as Lorrevex.MatVal;
                                        // Both operands are matrices: the cell's matrix is passed
                                        // first and b, viewed as a MatVal, second.
                                        result.SetAt(row, col, ayq(argm4, argm7));
                                        break;
                                    }

                                default:
                                    {
                                        axk(aon(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1 marks a cell of a that is neither a NumVal nor a MatVal, null
                            // included. b is not examined for such a cell.
                            axk(aon(1));
                            break;
                        }
                }
            }
        }

        // Each cell for which a helper ran now holds that helper's return value. result is the
        // object created at the top, not a.
        return result;
    }


    /// <summary>
    /// Pairs two matrices cell by cell. At each position it reads the cells of a and b at the same
    /// row and column, picks a helper from their runtime types, and stores the return value at that
    /// position in a new matrix shaped like a. The mixed cases always pass the matrix first: ams
    /// gets (b's matrix, a's number) and sb gets (a's matrix, b's number). Type failures go to ale
    /// with tx(1) or tx(2).
    /// </summary>
    internal static Lorrevex.MatVal asy(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Only a's size is read, and the loops index b with a's bounds. b is therefore read at
        // every position of a; what GetAt does beyond b's own size is up to MatVal.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // Both cells are read before any test. A null or unrecognised cell in b is
                // therefore reported only after a's cell has passed its own test.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers: a's cell first, b's cell second, in
                                        // position order.
                                        result.SetAt(row, col, amt(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // A number in a facing a matrix in b: the order is swapped
                                        // so the matrix from b leads. For a's cell 5 and b's cell
                                        // a 2 by 2 matrix M, the call is ams(M, 5).
                                        result.SetAt(row, col, ams(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Reached when b's cell is null or of another type while
                                        // a's cell is a number.
                                        ale(tx(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // A matrix in a facing a number in b: here the positions
                                        // already put the matrix first.
                                        result.SetAt(row, col, sb(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Both cells are nested matrices, passed in a-then-b
                                        // order.
                                        result.SetAt(row, col, amr(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        ale(tx(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // a's cell is unrecognised, so code 1 is reported regardless of what
                            // b's already-read cell holds.
                            ale(tx(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The same cell-by-cell pairing of two matrices as asy, with its own helpers. amw takes two
    /// numbers, amv a number in a against a matrix in b, rx a matrix in a against a number in b,
    /// and amu two matrices. Type failures go to alf with ty(1) or ty(2).
    /// </summary>
    internal static Lorrevex.MatVal atf(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Example: with a and b both 2 by 2 and every cell a number, amw runs four times, for
        // (0,0), (1,0), (0,1), (1,1), and each return value fills the matching cell.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // b is indexed with a's row and column counts, so a larger b has its extra rows
                // and columns ignored.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        result.SetAt(row, col, amw(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // The number sits in a and the matrix in b, yet the matrix
                                        // is passed first. amv receives the same argument order in
                                        // the matrix-cell branch of atj.
                                        result.SetAt(row, col, amv(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // b's cell failed both type tests, null included, after
                                        // a's cell was found to be a number.
                                        alf(ty(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b: rx gets them in position
                                        // order. atj calls rx with a matrix b and a number cell in
                                        // the same order.
                                        result.SetAt(row, col, rx(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, passed in a-then-b order.
                                        result.SetAt(row, col, amu(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Same code 2 as in the number branch: the failing operand
                                        // is b's cell, whatever a's cell type.
                                        alf(ty(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is neither value class, so no helper runs for this
                            // position.
                            alf(ty(1));
                            break;
                        }
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Applies one number b to every cell of a, like atc, using ayp for a number cell, rx when b is
    /// a matrix and the cell a number, amv for a matrix cell with number b, and ayo for two
    /// matrices. Failures go to axj with aom(1) or aom(2). rx and amv are the same helpers atf uses
    /// for its mixed cases.
    /// </summary>
    internal static Lorrevex.MatVal atj(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // Shape comes from a, and b adds no size constraint since it is a single value.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // The object view of b lets the MatVal test below compile. Both tests
                            // look only at the runtime object.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell and number b: ayp receives the cell first.
                                        // For a 1 by 2 matrix with cells x and y, the calls are
                                        // ayp(x, b) and then ayp(y, b).
                                        result.SetAt(row, col, ayp(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Taken only if the object in b is a MatVal at runtime.
                                        // The matrix leads and the number cell follows.
                                        result.SetAt(row, col, rx(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // A null b fails both tests and ends here with code 2.
                                        axj(aom(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // This branch tests b directly rather than through an object copy.
                                // For a non-null b the outcome is the same as in the number-cell
                                // branch, because b's declared type is NumVal.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b: the matrix is passed first.
                                        result.SetAt(row, col, amv(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                // The inline object cast is needed for the MatVal test to compile.
                                // The test reports the runtime type of b.
                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        result.SetAt(row, col, ayo(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 again: the cell was a matrix but b was null or of
                                        // neither type.
                                        axj(aom(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1 covers a null cell in a as well as any other type; b is not
                            // tested.
                            axj(aom(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices position by position into a new matrix shaped like a. amz handles two
    /// numbers, amy a number in a with a matrix in b, rs a matrix in a with a number in b, and amx
    /// two matrices. Failures go to alg with tz(1) or tz(2).
    /// </summary>
    internal static Lorrevex.MatVal atm(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // An example with a nested cell: if a is 1 by 1 holding a matrix M and b is 1 by 1 holding
        // the number 4, the only call is rs(M, 4), and its return value becomes result's single
        // cell.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // Both cells at (row, col) are fetched before any test, so b must be readable at
                // every position of a.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers, in a-then-b order.
                                        result.SetAt(row, col, amz(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix from b is passed
                                        // first, the same order atq uses when a matrix cell meets
                                        // the number b.
                                        result.SetAt(row, col, amy(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // A null or unrecognised cell in b beside a number in a
                                        // gives code 2.
                                        alg(tz(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b, in position order; atq calls
                                        // rs the same way for a number cell and a matrix b.
                                        result.SetAt(row, col, rs(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Both nested matrices, passed in a-then-b order.
                                        result.SetAt(row, col, amx(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: a's cell was a matrix but b's cell matched
                                        // neither class.
                                        alg(tz(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is unrecognised. The cell of b fetched above is not
                            // used.
                            alg(tz(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayn handles a number cell, rs a matrix b with
    /// a number cell, amy a matrix cell with number b, and aym two matrices. Failures go to axi
    /// with aol(1) or aol(2).
    /// </summary>
    internal static Lorrevex.MatVal atq(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // The new matrix copies a's dimensions, so zero rows or columns return at once with no
        // calls.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // Casting to object is what allows the MatVal pattern below to compile
                            // against a NumVal value.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell and number b: ayn gets the cell first. Over
                                        // a 2 by 1 matrix it is called for row 0 and then row 1.
                                        result.SetAt(row, col, ayn(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Only when b's runtime object is a MatVal: the matrix is
                                        // passed first and the cell second.
                                        result.SetAt(row, col, rs(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 for a null b or a b of neither class.
                                        axi(aol(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // b is tested directly here. A non-null b always passes, since its
                                // declared type is NumVal.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell and number b: the matrix goes first.
                                        result.SetAt(row, col, amy(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // Both operands as matrices: the cell's matrix, then b
                                        // viewed as a MatVal.
                                        result.SetAt(row, col, aym(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: the cell was a matrix, but b matched neither
                                        // test.
                                        axi(aol(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is neither class, null included, and b is not
                            // tested.
                            axi(aol(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices cell by cell into a new matrix shaped like a. anc takes two numbers, anb
    /// a number in a with a matrix in b, rn a matrix in a with a number in b, and ana two matrices.
    /// Failures go to alh with ua(1) or ua(2).
    /// </summary>
    internal static Lorrevex.MatVal att(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Only a's size shapes the result. The loops read b with a's bounds.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // b's cell is read first, but the tests examine a's cell first.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in position order. Example: for a =
                                        // [[1],[2]] and b = [[3],[4]], the calls are anc(1, 3) and
                                        // then anc(2, 4).
                                        result.SetAt(row, col, anc(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix leads. atx calls
                                        // anb with a matrix cell and a number b in the same order.
                                        result.SetAt(row, col, anb(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // b's cell is null or of another type while a's is a
                                        // number.
                                        alh(ua(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a and number in b, already in the matrix-first
                                        // order that rn also receives in atx.
                                        result.SetAt(row, col, rn(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, a's first.
                                        result.SetAt(row, col, ana(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch: b's cell failed both
                                        // tests.
                                        alh(ua(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell failed both tests, so the pair is not dispatched.
                            alh(ua(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayl handles a number cell, rn a matrix b with
    /// a number cell, anb a matrix cell with number b, and ayk two matrices. Failures go to axh
    /// with aok(1) or aok(2).
    /// </summary>
    internal static Lorrevex.MatVal atx(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // result takes a's shape. b, being one value, puts no bound on the loops.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // The object-typed copy of b lets both runtime type tests compile.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // The usual path for a number cell: ayl(cell, b).
                                        result.SetAt(row, col, ayl(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Only when the runtime object in b is a MatVal: matrix
                                        // first, then the number cell.
                                        result.SetAt(row, col, rn(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // A null b fails both tests and gives code 2.
                                        axh(aok(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // A direct test of b, true for any non-null b because of its
                                // declared type.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b, matrix first. Example: a 1 by
                                        // 1 matrix whose cell is a matrix M gives one call, anb(M,
                                        // b).
                                        result.SetAt(row, col, anb(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // Both as matrices: the cell's matrix first, then b viewed
                                        // as a MatVal.
                                        result.SetAt(row, col, ayk(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: the cell was a matrix but b matched neither
                                        // class.
                                        axh(aok(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1 for any cell that is neither class. b is not examined.
                            axh(aok(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices position by position into a new matrix shaped like a. ang handles two
    /// numbers, anf a number in a with a matrix in b, rj a matrix in a with a number in b, and ane
    /// two matrices. Failures go to ali with ub(1) or ub(2).
    /// </summary>
    internal static Lorrevex.MatVal aua(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // a alone fixes the size. A 0 by n or n by 0 a returns an empty result with no reads from
        // b.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // Both cells are fetched with a's indices before any test runs.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in position order.
                                        result.SetAt(row, col, ang(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix is passed first.
                                        // aue passes anf a matrix cell and a number b in the same
                                        // order.
                                        result.SetAt(row, col, anf(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: b's cell matched neither class beside a number
                                        // in a.
                                        ali(ub(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b, matrix first as positioned.
                                        // aue calls rj the same way.
                                        result.SetAt(row, col, rj(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, in a-then-b order.
                                        result.SetAt(row, col, ane(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch of a.
                                        ali(ub(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is unrecognised, whatever b's cell holds.
                            ali(ub(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayj handles a number cell, rj a matrix b with
    /// a number cell, anf a matrix cell with number b, and ayi two matrices. Failures go to axg
    /// with aoj(1) or aoj(2).
    /// </summary>
    internal static Lorrevex.MatVal aue(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // Shape is taken from a, and cells are visited column by column.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // The object view of b allows the MatVal pattern to compile. Only the
                            // runtime type decides the branch.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell with non-null number b: ayj(cell, b).
                                        result.SetAt(row, col, ayj(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Taken only when b's runtime object is a MatVal: the
                                        // matrix leads.
                                        result.SetAt(row, col, rj(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 when b is null or matches neither class.
                                        axg(aoj(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // b is tested directly. For a non-null b this agrees with the
                                // object-based test in the number branch.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b, matrix first.
                                        result.SetAt(row, col, anf(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // The cell's matrix, then b viewed as a MatVal.
                                        result.SetAt(row, col, ayi(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: the cell was a matrix but b failed both tests.
                                        axg(aoj(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: the cell of a is null or of another class.
                            axg(aoj(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices cell by cell into a new matrix shaped like a. anj takes two numbers, ani
    /// a number in a with a matrix in b, rf a matrix in a with a number in b, and anh two matrices.
    /// Failures go to alj with uc(1) or uc(2).
    /// </summary>
    internal static Lorrevex.MatVal auh(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Only a's rows and columns are used, for both the result and the reads from b.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // b's cell is read with the same indices as a's, so positions pair one to one.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in a-then-b order.
                                        result.SetAt(row, col, anj(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix from b leads. aul
                                        // calls ani with a matrix cell and a number b in that
                                        // order.
                                        result.SetAt(row, col, ani(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: b's cell beside a number in a matched neither
                                        // class.
                                        alj(uc(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b, as positioned. aul calls rf
                                        // the same way.
                                        result.SetAt(row, col, rf(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, passed a first.
                                        result.SetAt(row, col, anh(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch.
                                        alj(uc(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell matched neither class, so its pair with b's cell is
                            // not dispatched.
                            alj(uc(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayh handles a number cell, rf a matrix b with
    /// a number cell, ani a matrix cell with number b, and ayg two matrices. Failures go to axf
    /// with aoi(1) or aoi(2).
    /// </summary>
    internal static Lorrevex.MatVal aul(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // result takes a's dimensions, so one helper call or error report happens per cell.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // Casting b to object keeps the MatVal test compilable.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell with number b: ayh(cell, b).
                                        result.SetAt(row, col, ayh(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Only when the runtime object in b is a MatVal: the
                                        // matrix is passed first.
                                        result.SetAt(row, col, rf(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 for a null b or one of neither class.
                                        axf(aoi(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // A direct test of b, which passes for any non-null b.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b: matrix first.
                                        result.SetAt(row, col, ani(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // Both as matrices, the cell's first.
                                        result.SetAt(row, col, ayg(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: the cell was a matrix, b failed both tests.
                                        axf(aoi(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: the cell of a is null or another type.
                            axf(aoi(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices cell by cell into a new matrix shaped like a. anm takes two numbers, anl
    /// a number in a with a matrix in b, rb a matrix in a with a number in b, and ank two matrices.
    /// Failures go to alk with ud(1) or ud(2).
    /// </summary>
    internal static Lorrevex.MatVal auo(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Shape comes from a; b is read at each of a's positions.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // Both cells are fetched up front, so b is read even when a's cell later fails its
                // test.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in position order.
                                        result.SetAt(row, col, anm(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix leads. aus gives
                                        // anl a matrix cell and a number b in the same order.
                                        result.SetAt(row, col, anl(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 beside a number in a.
                                        alk(ud(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b: rb gets them as positioned, as
                                        // in aus.
                                        result.SetAt(row, col, rb(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, a first.
                                        result.SetAt(row, col, ank(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: b's cell failed both tests beside a matrix in a.
                                        alk(ud(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1 for an unrecognised cell in a.
                            alk(ud(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayf handles a number cell, rb a matrix b with
    /// a number cell, anl a matrix cell with number b, and aye two matrices. Failures go to axe
    /// with aoh(1) or aoh(2).
    /// </summary>
    internal static Lorrevex.MatVal aus(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // result copies a's shape. With 3 rows and 2 columns there are six dispatches, column 0
        // first.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // The object copy of b lets the MatVal pattern compile against a
                            // NumVal.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell with number b: ayf(cell, b).
                                        result.SetAt(row, col, ayf(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Only when b's runtime object is a MatVal: matrix first.
                                        result.SetAt(row, col, rb(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 for a null b or one of neither class.
                                        axe(aoh(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // A direct test of b, true for any non-null b.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b, matrix first.
                                        result.SetAt(row, col, anl(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // Both as matrices, the cell's first.
                                        result.SetAt(row, col, aye(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch.
                                        axe(aoh(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is neither class.
                            axe(aoh(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices cell by cell into a new matrix shaped like a. anp takes two numbers, ano
    /// a number in a with a matrix in b, qx a matrix in a with a number in b, and ann two matrices.
    /// Failures go to all with ue(1) or ue(2).
    /// </summary>
    internal static Lorrevex.MatVal auv(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // a alone fixes the result's size and the loop bounds.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // Both cells at (row, col) are read before dispatch.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in a-then-b order.
                                        result.SetAt(row, col, anp(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix from b leads. auz
                                        // gives ano a matrix cell and a number b in that order.
                                        result.SetAt(row, col, ano(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 beside a number in a.
                                        all(ue(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b, as positioned. auz calls qx
                                        // the same way.
                                        result.SetAt(row, col, qx(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, a first.
                                        result.SetAt(row, col, ann(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch.
                                        all(ue(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is null or another type.
                            all(ue(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the single value b to every cell of a. ayd handles a number cell, qx a matrix b with
    /// a number cell, ano a matrix cell with number b, and ayc two matrices. Failures go to axd
    /// with aog(1) or aog(2).
    /// </summary>
    internal static Lorrevex.MatVal auz(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // result takes a's shape.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {
                            var argm = a_ij as Lorrevex.NumVal;
                            // The object view of b keeps the MatVal test compilable.
                            var argm1 = (object)b;
                            switch (true)
                            {
                                case var case1 when case1 == (argm1 is Lorrevex.NumVal):
                                    {
                                        var argm2 = argm1 as Lorrevex.NumVal;
                                        // Number cell with number b: ayd(cell, b).
                                        result.SetAt(row, col, ayd(argm, argm2));
                                        break;
                                    }

                                case var case2 when case2 == (argm1 is Lorrevex.MatVal):
                                    {
                                        var argm3 = argm1 as Lorrevex.MatVal;
                                        // Only when b's runtime object is a MatVal: the matrix
                                        // leads.
                                        result.SetAt(row, col, qx(argm3, argm));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 for a null b or one of neither class.
                                        axd(aog(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                // A direct test of b, which passes whenever b is not null.
                                case var case4 when case4 == (b is Lorrevex.NumVal):
                                    {
                                        // Matrix cell with number b, matrix first.
                                        result.SetAt(row, col, ano(a_ij as Lorrevex.MatVal, b as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == ((object)b is Lorrevex.MatVal):
                                    {
                                        // Both as matrices, the cell's first.
                                        result.SetAt(row, col, ayc(a_ij as Lorrevex.MatVal, (object)b as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch.
                                        axd(aog(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell matched neither class.
                            axd(aog(1));
                            break;
                        }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pairs two matrices cell by cell into a new matrix shaped like a. ans takes two numbers, anr
    /// a number in a with a matrix in b, qt a matrix in a with a number in b, and anq two matrices.
    /// Failures go to alm with uf(1) or uf(2).
    /// </summary>
    internal static Lorrevex.MatVal avc(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // Only a's size is used for the result and the loops.
        var result = new Lorrevex.MatVal(a.Data.m_rows, a.Data.m_cols);
        object a_ij = default;
        object b_ij = default;

        for (var col = 0; col <= a.Data.m_cols - 1; col += 1)
        {
            for (var row = 0; row <= a.Data.m_rows - 1; row += 1)
            {
                // b's cell is read with a's indices, ahead of a's own cell.
                b_ij = b.GetAt(row, col);
                a_ij = a.GetAt(row, col);
                switch (true)
                {
                    case var @case when @case == (a_ij is Lorrevex.NumVal):
                        {

                            switch (true)
                            {
                                case var case1 when case1 == (b_ij is Lorrevex.NumVal):
                                    {

                                        // Two numbers in position order. For 1 by 1 matrices
                                        // holding 2 and 7, the single call is ans(2, 7).
                                        result.SetAt(row, col, ans(a_ij as Lorrevex.NumVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case2 when case2 == (b_ij is Lorrevex.MatVal):
                                    {

                                        // Number in a, matrix in b: the matrix from b is passed
                                        // first.
                                        result.SetAt(row, col, anr(b_ij as Lorrevex.MatVal, a_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2: b's cell failed both tests beside a number in a.
                                        alm(uf(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    case var case3 when case3 == (a_ij is Lorrevex.MatVal):
                        {

                            switch (true)
                            {
                                case var case4 when case4 == (b_ij is Lorrevex.NumVal):
                                    {
                                        // Matrix in a, number in b, matrix first as positioned.
                                        result.SetAt(row, col, qt(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.NumVal));
                                        break;
                                    }

                                case var case5 when case5 == (b_ij is Lorrevex.MatVal):
                                    {
                                        // Two nested matrices, a first.
                                        result.SetAt(row, col, anq(a_ij as Lorrevex.MatVal, b_ij as Lorrevex.MatVal));
                                        break;
                                    }

                                default:
                                    {
                                        // Code 2 from the matrix branch.
                                        alm(uf(2));
                                        break;
                                    }
                            }

                            break;
                        }

                    default:
                        {
                            // Code 1: a's cell is neither class. If alm returns, the cell stays
                            // unwritten and the loop continues.
                            alm(uf(1));
                            break;
                        }
                }
            }
        }

        return result;
    }
}
