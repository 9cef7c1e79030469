using Mpl.Run;

internal partial class Module1
{
    /// <summary>
    /// Applies one element-wise operation between every entry of a and the scalar b. The result has
    /// a's row and column counts. Entries are visited column by column, top to bottom: for a 2x3 a
    /// the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2). The first entry in that order that is
    /// neither a number nor a matrix is the one that raises.
    /// </summary>
    internal static Lorrevex.MatVal arn(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        // If a has zero rows or zero columns, both loops are skipped. An empty result of the same
        // shape comes back and no entry is checked.
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        // A null b fails both type tests below, so the first entry of a that is a number or a
        // matrix raises with code 1.
        object operand = b;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object element = a.GetAt(row, column);
                object value;
                // The entry of a is tested before the operand. A bad entry therefore raises code 2
                // even when b would also fail, and code 1 is reached only through a good entry.
                if (element is Lorrevex.NumVal number)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        value = awg(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = ry(matrix, number);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        // Without this return, value would not be definitely assigned at the store
                        // below and the method would not compile. If Raise does come back, the
                        // caller gets a result in which only the entries visited before this one
                        // are filled.
                        return result;
                    }
                }
                else if (element is Lorrevex.MatVal nested)
                {
                    if (operand is Lorrevex.NumVal scalar)
                    {
                        // The nested entry is handed over whole with the scalar, with the matrix
                        // first. amc also serves arq when a number in a meets a matrix in b, so a
                        // change to amc affects both methods.
                        value = amc(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awh(nested, matrix);
                    }
                    else
                    {
                        AppException.Raise("must be a scalar or a vector", 1u);
                        return result;
                    }
                }
                else
                {
                    // Null entries land here as well, since null fails both type tests. Across
                    // these methods, code 2 marks a failing entry of a and code 1 marks a failing
                    // b or entry of b.
                    AppException.Raise("must be a scalar or a vector", 2u);
                    return result;
                }
                // Each cell of result is written exactly once, at the same position it was read
                // from in a.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Combines a and b entry by entry at matching positions. Only a's shape sets the loop bounds
    /// and the result size. b is read at every position of a and its size is not compared here, so
    /// b needs at least a's rows and columns. A 2x2 a with a 3x3 b uses only the top-left 2x2 of b.
    /// </summary>
    internal static Lorrevex.MatVal arq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(rows, columns);
        // The same column-major walk as arn, so errors surface in the same order.
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                // The outer test is on a's entry. When both entries are bad, code 2 is raised.
                // Code 1 is raised only when a's entry is good and b's is not. A null on either
                // side counts as bad.
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amb(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Mixed pairs always pass the matrix first and the number second,
                        // whichever side each came from. This call shares amc with arn, and the
                        // matrix-with-number call below shares ry with it.
                        value = amc(rightMatrix, leftNumber);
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
                        value = ry(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        // Two nested matrices at the same position go to amd as they are. No shape
                        // check is made on them here.
                        value = amd(leftMatrix, rightMatrix);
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
                    // b's entry has already been fetched at this point but is never tested, so its
                    // type plays no part in this error.
                    return result;
                }
                // Because the result follows a's shape, any extra rows or columns of b are
                // ignored.
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awi with the
    /// scalar, and nested entries go to amf. amf is also used by arx for mixed pairs, so a change
    /// there reaches both methods.
    /// </summary>
    internal static Lorrevex.MatVal aru(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awi(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = sc(matrix, number);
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
                        value = amf(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awj(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to ame and two nested matrices
    /// go to amg. Mixed pairs go to amf or sc with the matrix first, in either case.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = ame(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amf(rightMatrix, leftNumber);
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
                        value = sc(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amg(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awk with the
    /// scalar, and nested entries go to ami. ami is shared with ase's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asb(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awk(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = sg(matrix, number);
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
                        value = ami(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awl(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amh and two nested matrices
    /// go to amj. Mixed pairs go to ami or sg, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amh(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = ami(rightMatrix, leftNumber);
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
                        value = sg(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amj(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awm with the
    /// scalar, and nested entries go to aml. aml is shared with asl's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asi(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awm(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = sk(matrix, number);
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
                        value = aml(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awn(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amk and two nested matrices
    /// go to amm. Mixed pairs go to aml or sk, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amk(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = aml(rightMatrix, leftNumber);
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
                        value = sk(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amm(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awo with the
    /// scalar, and nested entries go to amo. amo is shared with ass's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asp(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awo(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = so(matrix, number);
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
                        value = amo(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awp(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amn and two nested matrices
    /// go to amp. Mixed pairs go to amo or so, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amn(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amo(rightMatrix, leftNumber);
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
                        value = so(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amp(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awq with the
    /// scalar, and nested entries go to amr. amr is shared with asz's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal asw(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awq(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = ss(matrix, number);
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
                        value = amr(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awr(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amq and two nested matrices
    /// go to ams. Mixed pairs go to amr or ss, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amq(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amr(rightMatrix, leftNumber);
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
                        value = ss(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = ams(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to aws with the
    /// scalar, and nested entries go to amu. amu is shared with atg's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal atd(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = aws(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = sw(matrix, number);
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
                        value = amu(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awt(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amt and two nested matrices
    /// go to amv. Mixed pairs go to amu or sw, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amt(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amu(rightMatrix, leftNumber);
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
                        value = sw(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amv(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, empty-input behaviour and error codes as arn. Number entries go to awu with the
    /// scalar, and nested entries go to amx. amx is shared with atn's mixed pairs.
    /// </summary>
    internal static Lorrevex.MatVal atk(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int rows = a.Data.m_rows;
        int columns = a.Data.m_cols;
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
                        value = awu(number, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = ta(matrix, number);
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
                        value = amx(nested, scalar);
                    }
                    else if (operand is Lorrevex.MatVal matrix)
                    {
                        value = awv(nested, matrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk, shape rule and error codes as arq. Two numbers go to amw and two nested matrices
    /// go to amy. Mixed pairs go to amx or ta, always with the matrix first.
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
                object right = b.GetAt(row, column);
                object left = a.GetAt(row, column);
                object value;
                if (left is Lorrevex.NumVal leftNumber)
                {
                    if (right is Lorrevex.NumVal rightNumber)
                    {
                        value = amw(leftNumber, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amx(rightMatrix, leftNumber);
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
                        value = ta(leftMatrix, rightNumber);
                    }
                    else if (right is Lorrevex.MatVal rightMatrix)
                    {
                        value = amy(leftMatrix, rightMatrix);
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
                result.SetAt(row, column, value);
            }
        }
        return result;
    }
}
