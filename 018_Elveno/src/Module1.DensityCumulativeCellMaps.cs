internal partial class Module1
{
    #region Function/Subroutine source  
    
     /// <summary>
     /// Applies one binary operation to every cell of a, pairing each cell with the same b. The
     /// result always has a's shape, and each cell holds whatever the chosen helper returns. A cell
     /// of a must be a NumVal or a MatVal; any other type raises an error. A matrix cell goes to DpoisVectors
     /// with no column check here, unlike in acd.
     /// </summary>
     internal static Lorrevex.MatVal abx ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        // res exists before any cell is examined. If an error stops the pass, the return after
        // Raise hands back this partly filled result.
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        // Columns are the outer loop and rows the inner one, so a 2x3 a is visited as
        // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). An error at (1,1) leaves three cells written. If a
        // has zero rows or columns, no cell is visited, b is never examined, and an empty result
        // of a's shape comes back.
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                // The cast to object makes this a reference test, so no == operator defined on
                // NumVal is called.
                if (number != null)
                {
                    // b is declared NumVal, so this cast fails only when b is null. A null b then
                    // reaches the raise below.
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // In the scalar-with-scalar case the arguments keep operand order: a's
                        // cell first, then b.
                        value = DpoisScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            // This raise also covers a null b.
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            // This return is required because value is unassigned on this path,
                            // and C# definite assignment would reject the set call below. Cells
                            // already visited stay filled; later ones stay as the constructor made
                            // them.
                            return res;
                        }
                        // The vector is passed first even though it came from b. aca also calls DpoisVectorScalarSwapped
                        // with a's matrix cell and b's scalar, so any change to DpoisVectorScalarSwapped affects both
                        // methods.
                        value = DpoisVectorScalarSwapped(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        // A cell that is neither NumVal nor MatVal, including a null cell, stops
                        // the whole pass here.
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DpoisVectorScalar(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // DpoisVectors is shared with acd, where both operands come from matching cells.
                        value = DpoisVectors(matrix, vector);
                    }
                }
                // Each result cell is written once, at the same position it was read from in a.
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Walks a cell by cell like abx, with its own scalar and vector helpers. Here a vector taken
     /// from b must be a single column before DpoisVectorScalar4 is called. The matrix-cell case reuses DpoisVectorScalarSwapped, which
     /// abx uses for a scalar cell paired with a vector b.
     /// </summary>
     internal static Lorrevex.MatVal aca ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DpoisScalarsSwapped(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // Only a single-column matrix passes: 3x1 is accepted and 3x2 raises. The
                        // row count is not checked.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = DpoisVectorScalar4(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // Here DpoisVectorScalarSwapped gets a's cell first and b second, the reverse of its call in
                        // abx.
                        value = DpoisVectorScalarSwapped(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A matrix cell paired with a matrix b gets no column check before DpoisVectorsSwapped.
                        value = DpoisVectorsSwapped(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Pairs each cell of a with the cell of b at the same position. Only a's shape is walked, so
     /// extra rows or columns in b are ignored. A 2x2 a with a 3x3 b reads b only at rows 0-1,
     /// columns 0-1. If a is empty, b is never read, so even a null b gives an empty result.
     /// </summary>
     internal static Lorrevex.MatVal acd ( Lorrevex.MatVal a , Lorrevex.MatVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                // b is read at a's indices, so b must have at least a's rows and columns.
                object other = b.GetAt(i,j);
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DpoisScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The column check applies to the vector taken from b's cell, before DpoisVectorScalarSwapped2
                        // sees it.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        // DpoisVectorScalarSwapped2 takes b's vector first and a's number second. The opposite pairing
                        // goes to DpoisVectorScalar2, so each side has its own helper here, unlike DpoisVectorScalarSwapped in abx.
                        value = DpoisVectorScalarSwapped2(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // a's cell must be a single column only when it is paired with a scalar. A
                        // matrix paired with a matrix goes to DpoisVectors unchecked.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = DpoisVectorScalar2(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // DpoisVectors is the same helper abx uses when a matrix cell meets a matrix b.
                        value = DpoisVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using DtScalars, DtVectorScalarSwapped, DtVectorScalar and DtVectors. DtVectorScalarSwapped is also called from ack with a's
     /// matrix cell and b's scalar. DtVectors is shared with acn.
     /// </summary>
     internal static Lorrevex.MatVal ach ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DtScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The vector from b goes first here, the same argument order ack uses for
                        // DtVectorScalarSwapped with the sides swapped.
                        value = DtVectorScalarSwapped(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DtVectorScalar(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = DtVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses DtVectorScalarSwapped. A vector from b must be a single column
     /// before DtVectorScalar4. A matrix cell with a scalar b goes to DtVectorScalarSwapped, which ach calls with b's vector and
     /// a's number.
     /// </summary>
     internal static Lorrevex.MatVal ack ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DtScalarsSwapped(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A single column is required, as in aca: 4x1 passes and 4x2 raises.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = DtVectorScalar4(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DtVectorScalarSwapped(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before DtVectorsSwapped.
                        value = DtVectorsSwapped(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using DtScalars for two scalars and DtVectors for two
     /// matrices. b must be at least as large as a, and only a's shape is walked.
     /// </summary>
     internal static Lorrevex.MatVal acn ( Lorrevex.MatVal a , Lorrevex.MatVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object other = b.GetAt(i,j);
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DtScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before DtVectorScalarSwapped2.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = DtVectorScalarSwapped2(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // a's matrix cell is checked for a single column only when it meets a
                        // scalar, before DtVectorScalar2.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = DtVectorScalar2(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // DtVectors is shared with ach. No column check is made when both cells are
                        // matrices.
                        value = DtVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using DweibullScalars, DweibullVectorScalarSwapped, DweibullVectorScalar and DweibullVectors. DweibullVectorScalarSwapped is also called from acu with a's
     /// matrix cell and b's scalar. DweibullVectors is shared with acx.
     /// </summary>
     internal static Lorrevex.MatVal acr ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DweibullScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The vector from b goes first, matching the argument order acu uses for
                        // DweibullVectorScalarSwapped.
                        value = DweibullVectorScalarSwapped(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DweibullVectorScalar(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = DweibullVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses DweibullVectorScalarSwapped. A vector from b must be a single column
     /// before DweibullVectorScalar4 is called. A matrix cell with a scalar b goes to DweibullVectorScalarSwapped.
     /// </summary>
     internal static Lorrevex.MatVal acu ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DweibullScalarsSwapped(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A single column is required; the row count is free.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = DweibullVectorScalar4(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DweibullVectorScalarSwapped(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before DweibullVectorsSwapped.
                        value = DweibullVectorsSwapped(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using DweibullScalars for two scalars and DweibullVectors for two
     /// matrices. b must have at least a's rows and columns.
     /// </summary>
     internal static Lorrevex.MatVal acx ( Lorrevex.MatVal a , Lorrevex.MatVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object other = b.GetAt(i,j);
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = DweibullScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before DweibullVectorScalarSwapped2.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = DweibullVectorScalarSwapped2(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // a's matrix cell must be a single column when it meets a scalar, before
                        // DweibullVectorScalar2.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = DweibullVectorScalar2(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // DweibullVectors is shared with acr. Two matrix cells are passed unchecked.
                        value = DweibullVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using PchisqScalars, PchisqVectorScalarSwapped, PchisqVectorScalar and PchisqVectors. PchisqVectorScalarSwapped is also called from adf with a's
     /// matrix cell and b's scalar. PchisqVectors is shared with adi.
     /// </summary>
     internal static Lorrevex.MatVal adb ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PchisqScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The vector from b goes first, matching the argument order adf uses for
                        // PchisqVectorScalarSwapped.
                        value = PchisqVectorScalarSwapped(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PchisqVectorScalar(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = PchisqVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses PchisqVectorScalarSwapped. A vector from b must be a single column
     /// before PchisqVectorScalar4 is called. A matrix cell with a scalar b goes to PchisqVectorScalarSwapped.
     /// </summary>
     internal static Lorrevex.MatVal adf ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PchisqScalarsSwapped(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A single column is required; the row count is free.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = PchisqVectorScalar4(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PchisqVectorScalarSwapped(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before PchisqVectorsSwapped.
                        value = PchisqVectorsSwapped(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using PchisqScalars for two scalars and PchisqVectors for two
     /// matrices. b must have at least a's rows and columns, and an empty a never reads b.
     /// </summary>
     internal static Lorrevex.MatVal adi ( Lorrevex.MatVal a , Lorrevex.MatVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object other = b.GetAt(i,j);
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PchisqScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before PchisqVectorScalarSwapped2.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = PchisqVectorScalarSwapped2(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // a's matrix cell must be a single column when it meets a scalar, before
                        // PchisqVectorScalar2.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = PchisqVectorScalar2(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // PchisqVectors is shared with adb. Two matrix cells are passed unchecked.
                        value = PchisqVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using PexpScalars, PexpVectorScalarSwapped, PexpVectorScalar and PexpVectors. PexpVectorScalarSwapped is also called from adp with a's
     /// matrix cell and b's scalar. PexpVectors is shared with ads.
     /// </summary>
     internal static Lorrevex.MatVal adm ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PexpScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The vector from b goes first, matching the argument order adp uses for
                        // PexpVectorScalarSwapped.
                        value = PexpVectorScalarSwapped(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PexpVectorScalar(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = PexpVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses PexpVectorScalarSwapped. A vector from b must be a single column
     /// before PexpVectorScalar4 is called. A matrix cell with a scalar b goes to PexpVectorScalarSwapped.
     /// </summary>
     internal static Lorrevex.MatVal adp ( Lorrevex.MatVal a , Lorrevex.NumVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PexpScalarsSwapped(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A single column is required; the row count is free.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = PexpVectorScalar4(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                        return res;
                    }
                    Lorrevex.NumVal scalar = (object) b as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PexpVectorScalarSwapped(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before PexpVectorsSwapped.
                        value = PexpVectorsSwapped(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using PexpScalars for two scalars and PexpVectors for two
     /// matrices. b must have at least a's rows and columns. Extra cells of b are ignored.
     /// </summary>
     internal static Lorrevex.MatVal ads ( Lorrevex.MatVal a , Lorrevex.MatVal b   )
    {
        Lorrevex.MatVal res = new Lorrevex.MatVal(a.Data.m_rows,a.Data.m_cols);
        for (int j = 0; j < a.Data.m_cols; ++j)
        {
            for (int i = 0; i < a.Data.m_rows; ++i)
            {
                object other = b.GetAt(i,j);
                object element = a.GetAt(i,j);
                object value;
                Lorrevex.NumVal number = element as Lorrevex.NumVal;
                if (number != null)
                {
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        value = PexpScalars(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before PexpVectorScalarSwapped2.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = PexpVectorScalarSwapped2(vector, number);
                    }
                }
                else
                {
                    Lorrevex.MatVal matrix = element as Lorrevex.MatVal;
                    if (matrix == null)
                    {
                        Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                        return res;
                    }
                    Lorrevex.NumVal scalar = other as Lorrevex.NumVal;
                    if (scalar != null)
                    {
                        // a's matrix cell must be a single column when it meets a scalar, before
                        // PexpVectorScalar2.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = PexpVectorScalar2(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // PexpVectors is shared with adm. Two matrix cells are passed unchecked.
                        value = PexpVectors(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    #endregion
}    //Module1
