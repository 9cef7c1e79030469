/*
 * Maps each entry of a matrix a into a new matrix with a's row and column count. Each entry is
 * paired either with one number b or with the entry of a second matrix b at the same position, and
 * the pair goes to a helper chosen by family and by the kinds of the two values. The methods come
 * in eight pairs, one per helper family: the first of each pair takes a number as b and the second
 * takes a matrix. Each value is tested as a number or as a nested matrix, so one matrix can mix
 * both kinds, and each helper result is stored as returned. Any value of neither kind calls
 * AppException.Raise with code 1 for the b side or code 2 for the a side; if that call returns,
 * the method hands back the result filled so far, having written only to that new matrix.
 */
using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// Builds a matrix shaped like a in which each entry is the helper result for a's entry at that
    /// position and the single number b. A number entry goes to PgammaScalars2 and a nested matrix
    /// entry goes to PgammaVectorScalar3, in both cases with a's entry first and b second. If a has
    /// zero rows or zero columns, the loops do no work and the empty result comes back without any
    /// helper call.
    /// </summary>
    internal static Lorrevex.MatVal arn(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // Only a's size sets the result's size and the loop bounds; b adds no dimension.
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is held as object and tested against both kinds at every position, just as the entries
        // of a are. A null b fails both tests, so the first entry of a that is a number or a
        // matrix ends in code 1.
        object operand = b;
        // The result is filled in place by SetAt, so positions not reached before an error keep
        // whatever the constructor put there.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        // The walk is column-major: for a 2 by 3 a the positions come in the order (0,0), (1,0),
        // (0,1), (1,1), (0,2), (1,2). Helpers are called, and errors can be met, in that same
        // order.
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // Each entry is read as object because a can hold numbers and nested matrices side
                // by side; the tests below pick the helper by the entry's runtime kind.
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // A number with a number: the returned object is stored without any
                        // conversion, so it need not be a number.
                        value = PgammaScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        // When b is a matrix, it goes first and a's number second.
                        // PgammaVectorScalarSwapped is the helper arq uses for a matrix in a with
                        // a number in b.
                        value = PgammaVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        // Code 1 marks a b that is neither a number nor a matrix. Because b is
                        // only tested inside the loop, this error first appears at the first
                        // number entry of a.
                        AppException.Raise("must be a scalar or a vector", 1u);
                        // If Raise returns, the method leaves at once with only the entries
                        // written so far.
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // The nested entry is handed over whole with the scalar, with the matrix
                        // first. PgammaVectorScalar3 also serves arq when a number in a meets a matrix in b, so a
                        // change to PgammaVectorScalar3 affects both methods.
                        value = PgammaVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PgammaVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 marks an entry of a that is neither kind, null included. The entry is
                    // tested before b, so a bad entry gives code 2 even when b is also bad.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // Each result is stored at the row and column it came from, so the result lines up
                // with a position for position.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Pairs each entry of a with the entry of b at the same row and column and stores the helper
    /// result there. For two numbers this calls PgammaScalarsSwapped, not the PgammaScalars2 that
    /// arn uses for the same pair of kinds. The loops run over a's bounds only, so a with zero rows
    /// or columns gives an empty result and b is never read.
    /// </summary>
    internal static Lorrevex.MatVal arq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        // The size comes from a alone, so if b has more rows or columns, its extra entries are
        // never read.
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's entry is read before a's at each position, but both are read before either
                // is tested. The order of the tests below, not the order of the reads, decides
                // which error code is raised.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                // The left value is tested first: if it is neither kind, null included, code 2
                // follows without the right value being examined.
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers: a's number is passed first and b's second.
                        value = PgammaScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Mixed pairs always pass the matrix first and the number second,
                        // whichever side each came from. This call shares PgammaVectorScalar3 with arn, and the
                        // matrix-with-number call below shares PgammaVectorScalarSwapped with it.
                        value = PgammaVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        // Code 1: a number in a met a value in b that is neither a number nor a
                        // matrix.
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = PgammaVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Two nested matrices at the same position go to PgammaVectorsSwapped as they are. No shape
                        // check is made on them here.
                        value = PgammaVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        // Code 1 is raised here too, so the code shows only which side was bad,
                        // not what kind the left value was.
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // Each position is written once, in the column-first order the loops give.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to PgeomScalars2 with the
    /// scalar, and nested entries go to PgeomVectorScalar3. PgeomVectorScalar3 is also used by arx for mixed pairs, so a change
    /// there reaches both methods.
    /// </summary>
    internal static Lorrevex.MatVal aru(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b does not change, but it is still tested afresh at each position, so a b of neither
        // kind is reported at the first entry of a that is a number or a matrix.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // For a 1 by 2 a of two numbers, PgeomScalars2 is called twice, first for
                        // column 0 and then for column 1, each time with the same b.
                        value = PgeomScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PgeomVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // A nested entry is passed whole: for a 1 by 1 a holding a nested 2 by 2
                        // matrix, the result is 1 by 1 and its single entry is whatever
                        // PgeomVectorScalar3 returns.
                        value = PgeomVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PgeomVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2: the entry of a is neither a number nor a matrix, whatever b holds.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to PgeomScalarsSwapped and two nested matrices
    /// go to PgeomVectorsSwapped. Mixed pairs go to PgeomVectorScalar3 or PgeomVectorScalarSwapped with the matrix first, in either case.
    /// </summary>
    internal static Lorrevex.MatVal arx(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's entry is fetched at a's position, b's size is never compared with a's, and
                // the loops stop at a's bounds.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to PgeomScalarsSwapped, a different helper from the
                        // PgeomScalars2 that aru uses for the same pair of kinds.
                        value = PgeomScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // A number from a meets a matrix from b: the matrix from b goes first, so
                        // its place in the call does not show which side it came from.
                        value = PgeomVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = PgeomVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = PgeomVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // The left value is neither kind, so code 2 is raised before the right value
                    // is tested.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to PpoisScalars2 with the
    /// scalar, and nested entries go to PpoisVectorScalar3. PpoisVectorScalar3 is shared with ase's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asb(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        object operand = b;
        // A new matrix is made on each call; only it is written, through SetAt below.
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // Entries may differ in kind within one a: for a 2 by 1 a holding a number above a
                // nested matrix, PpoisScalars2 is called for (0,0) and then PpoisVectorScalar3 for
                // (1,0).
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        value = PpoisScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PpoisVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        // If Raise returns, the method stops here, and every later position in the
                        // walk keeps what the constructor put there.
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        value = PpoisVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PpoisVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // The result at each position is stored as returned, so numbers and nested values
                // can end up mixed in the result.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to PpoisScalarsSwapped and two nested matrices
    /// go to PpoisVectorsSwapped. Mixed pairs go to PpoisVectorScalar3 or PpoisVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal ase(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // For a 2 by 2 a, b is read at (0,0), (1,0), (0,1), (1,1), the same column-first
                // order as the writes to the result.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to PpoisScalarsSwapped with a's number first; asb uses
                        // PpoisScalars2 for that pair instead.
                        value = PpoisScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = PpoisVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = PpoisVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Both nested matrices are passed on whole, and this method makes no check
                        // on their sizes.
                        value = PpoisVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        // Code 1 is raised for a bad right value whether the left value was a
                        // number or a matrix.
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to PtScalars2 with the
    /// scalar, and nested entries go to PtVectorScalar3. PtVectorScalar3 is shared with asl's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asi(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is declared a number, but only its runtime value decides the branch: a null b passes
        // neither test and leads to code 1.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // PtScalars2 receives the entry first and b second, the reverse of the
                        // reading order in asl, where b is fetched first.
                        value = PtScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PtVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // Every nested entry is paired with the same b, so a 1 by 3 a holding
                        // three nested matrices makes three PtVectorScalar3 calls, one per column.
                        value = PtVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PtVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 stops the walk at the first entry of a that is neither kind.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // The helper result is stored as object, so the result may mix numbers and nested
                // values just as a can.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to PtScalarsSwapped and two nested matrices
    /// go to PtVectorsSwapped. Mixed pairs go to PtVectorScalar3 or PtVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal asl(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // Only positions inside a's rows and columns are read from b.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to PtScalarsSwapped with the left number first.
                        value = PtScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // When the matrix came from b, the call is PtVectorScalar3. When it came
                        // from a, the call below is PtVectorScalarSwapped. The matrix goes first
                        // in both, so the choice of helper is the only thing that records where
                        // the matrix came from.
                        value = PtVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = PtVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = PtVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2: the left value is neither kind, and the right value is not examined.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to PweibullScalars2 with the
    /// scalar, and nested entries go to PweibullVectorScalar3. PweibullVectorScalar3 is shared with ass's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asp(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is tested at each position; for a 3 by 1 a, that is three tests, made in the order
        // rows 0, 1, 2 of column 0.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // For a 3 by 1 a of numbers, PweibullScalars2 runs for rows 0, 1 and 2 of
                        // column 0, in that order.
                        value = PweibullScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PweibullVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // The nested entry is not opened here; PweibullVectorScalar3 receives it
                        // whole with b.
                        value = PweibullVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = PweibullVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // An entry of a of neither kind stops the walk with code 2, even if b would
                    // have passed its test.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // The result is written only after a helper returns, so an error leaves that
                // position unwritten.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to PweibullScalarsSwapped and two nested matrices
    /// go to PweibullVectorsSwapped. Mixed pairs go to PweibullVectorScalar3 or PweibullVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal ass(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // The two matrices are never compared in size; the walk follows a's rows and
                // columns.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to PweibullScalarsSwapped, not to the PweibullScalars2
                        // that asp uses.
                        value = PweibullScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = PweibullVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = PweibullVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Two nested matrices at one position go to PweibullVectorsSwapped with
                        // a's matrix first.
                        value = PweibullVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 comes from the left value alone; the right value was read but is not
                    // tested.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to QchisqScalars2 with the
    /// scalar, and nested entries go to QchisqVectorScalar3. QchisqVectorScalar3 is shared with asz's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asw(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is tested again at every position, so a b of neither kind is caught at the first
        // usable entry of a.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // A number with a number: QchisqScalars2 gets a's entry first and b
                        // second.
                        value = QchisqScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QchisqVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // For a 2 by 2 a whose four entries are all nested matrices,
                        // QchisqVectorScalar3 is called four times, at (0,0), (1,0), (0,1), (1,1).
                        value = QchisqVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QchisqVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2: the entry of a is neither a number nor a matrix.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // The result keeps a's shape: a 2 by 3 a always gives a 2 by 3 result if no error
                // is raised.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to QchisqScalarsSwapped and two nested matrices
    /// go to QchisqVectorsSwapped. Mixed pairs go to QchisqVectorScalar3 or QchisqVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal asz(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's entry is read before a's, at a position bounded by a's size.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to QchisqScalarsSwapped; asw uses QchisqScalars2 for the
                        // same pair of kinds.
                        value = QchisqScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // A number in a with a matrix in b: the matrix is passed first and a's
                        // number second.
                        value = QchisqVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = QchisqVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Two nested matrices go to QchisqVectorsSwapped with no size check made
                        // here.
                        value = QchisqVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 is raised for a bad left value before the right value is examined.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to QexpScalars2 with the
    /// scalar, and nested entries go to QexpVectorScalar3. QexpVectorScalar3 is shared with atg's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal atd(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is held as object so it can be tested by kind at each position; a null b ends in code
        // 1.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // Number entries give QexpScalars2 calls in column-first order: for a 2 by
                        // 2 a, the calls are at (0,0), (1,0), (0,1), then (1,1).
                        value = QexpScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QexpVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // The nested entry is passed whole with b, so the result entry at this
                        // position is whatever QexpVectorScalar3 returns.
                        value = QexpVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QexpVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2: the entry of a is neither kind; if Raise returns, the result is
                    // returned with only the earlier positions filled.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to QexpScalarsSwapped and two nested matrices
    /// go to QexpVectorsSwapped. Mixed pairs go to QexpVectorScalar3 or QexpVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal atg(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // Only a's bounds limit the loops, so entries of b beyond a's rows or columns are
                // never read.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to QexpScalarsSwapped, not to the QexpScalars2 that atd
                        // uses.
                        value = QexpScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = QexpVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // A matrix in a with a number in b goes to QexpVectorScalarSwapped, with
                        // the matrix first.
                        value = QexpVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = QexpVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 is raised for a bad left value whatever the right value holds.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to QgammaScalars2 with the
    /// scalar, and nested entries go to QgammaVectorScalar3. QgammaVectorScalar3 is shared with atn's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal atk(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // b is tested by kind at every position in the loop, not once before it.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // A number with a number: QgammaScalars2 gets a's entry first and b
                        // second, and its result is stored as returned.
                        value = QgammaScalars2(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QgammaVectorScalarSwapped(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // For a 1 by 1 a holding a nested matrix, the result is 1 by 1 and its one
                        // entry is what QgammaVectorScalar3 returns.
                        value = QgammaVectorScalar3(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = QgammaVectors2(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2 marks an entry of a that is neither a number nor a matrix, null
                    // included.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to QgammaScalarsSwapped and two nested matrices
    /// go to QgammaVectorsSwapped. Mixed pairs go to QgammaVectorScalar3 or QgammaVectorScalarSwapped, always with the matrix first.
    /// </summary>
    internal static Lorrevex.MatVal atn(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                // b's entry is read at a's position; b's own size never enters the loop bounds.
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        // Two numbers go to QgammaScalarsSwapped; atk uses QgammaScalars2 for that
                        // pair.
                        value = QgammaScalarsSwapped(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = QgammaVectorScalar3(rightMatrix, leftNumber);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else if (left is Lorrevex.MatVal leftMatrix)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = QgammaVectorScalarSwapped(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Two nested matrices go to QgammaVectorsSwapped as they are, with no
                        // shape check in this method.
                        value = QgammaVectorsSwapped(leftMatrix, rightMatrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Code 2: the left value is neither kind, so the right value is not examined.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // Each result is stored at the row and column of its inputs, so the result has a's
                // shape.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }
}
