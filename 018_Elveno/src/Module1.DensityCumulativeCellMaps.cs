internal partial class Module1
{
    #region Function/Subroutine source  
    
     /// <summary>
     /// Applies one binary operation to every cell of a, pairing each cell with the same b. The
     /// result always has a's shape, and each cell holds whatever the chosen helper returns. A cell
     /// of a must be a NumVal or a MatVal; any other type raises an error. A matrix cell goes to rd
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
                        value = ra(number, scalar);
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
                        // The vector is passed first even though it came from b. aca also calls rc
                        // with a's matrix cell and b's scalar, so any change to rc affects both
                        // methods.
                        value = rc(vector, number);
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
                        value = rb(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rd is shared with acd, where both operands come from matching cells.
                        value = rd(matrix, vector);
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
     /// from b must be a single column before anu is called. The matrix-cell case reuses rc, which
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
                        value = alm(number, scalar);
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
                        value = anu(vector, number);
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
                        // Here rc gets a's cell first and b second, the reverse of its call in
                        // abx.
                        value = rc(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // A matrix cell paired with a matrix b gets no column check before alo.
                        value = alo(matrix, vector);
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
                        value = ra(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // The column check applies to the vector taken from b's cell, before ug
                        // sees it.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        // ug takes b's vector first and a's number second. The opposite pairing
                        // goes to uf, so each side has its own helper here, unlike rc in abx.
                        value = ug(vector, number);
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
                        // matrix paired with a matrix goes to rd unchecked.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = uf(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rd is the same helper abx uses when a matrix cell meets a matrix b.
                        value = rd(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using re, rg, rf and rh. rg is also called from ack with a's
     /// matrix cell and b's scalar. rh is shared with acn.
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
                        value = re(number, scalar);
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
                        // rg with the sides swapped.
                        value = rg(vector, number);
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
                        value = rf(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = rh(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses rg. A vector from b must be a single column
     /// before anw. A matrix cell with a scalar b goes to rg, which ach calls with b's vector and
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
                        value = alp(number, scalar);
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
                        value = anw(vector, number);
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
                        value = rg(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before alr.
                        value = alr(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using re for two scalars and rh for two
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
                        value = re(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before uj.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = uj(vector, number);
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
                        // scalar, before ui.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = ui(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rh is shared with ach. No column check is made when both cells are
                        // matrices.
                        value = rh(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using ri, rk, rj and rl. rk is also called from acu with a's
     /// matrix cell and b's scalar. rl is shared with acx.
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
                        value = ri(number, scalar);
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
                        // rk.
                        value = rk(vector, number);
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
                        value = rj(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = rl(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses rk. A vector from b must be a single column
     /// before any is called. A matrix cell with a scalar b goes to rk.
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
                        value = als(number, scalar);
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
                        value = any(vector, number);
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
                        value = rk(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before alu.
                        value = alu(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using ri for two scalars and rl for two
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
                        value = ri(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before um.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = um(vector, number);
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
                        // ul.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = ul(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rl is shared with acr. Two matrix cells are passed unchecked.
                        value = rl(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using rm, ro, rn and rq. ro is also called from adf with a's
     /// matrix cell and b's scalar. rq is shared with adi.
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
                        value = rm(number, scalar);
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
                        // ro.
                        value = ro(vector, number);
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
                        value = rn(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = rq(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses ro. A vector from b must be a single column
     /// before aoa is called. A matrix cell with a scalar b goes to ro.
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
                        value = alv(number, scalar);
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
                        value = aoa(vector, number);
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
                        value = ro(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before alx.
                        value = alx(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using rm for two scalars and rq for two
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
                        value = rm(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before up.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = up(vector, number);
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
                        // uo.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = uo(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rq is shared with adb. Two matrix cells are passed unchecked.
                        value = rq(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Same walk and checks as abx, using rr, ru, rs and rv. ru is also called from adp with a's
     /// matrix cell and b's scalar. rv is shared with ads.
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
                        value = rr(number, scalar);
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
                        // ru.
                        value = ru(vector, number);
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
                        value = rs(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        value = rv(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Counterpart of aca for the family that uses ru. A vector from b must be a single column
     /// before aoc is called. A matrix cell with a scalar b goes to ru.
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
                        value = aly(number, scalar);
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
                        value = aoc(vector, number);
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
                        value = ru(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = (object) b as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
                            return res;
                        }
                        // No column check is made on either matrix before ama.
                        value = ama(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    
     /// <summary>
     /// Cell-by-cell pairing of a with b, like acd, using rr for two scalars and rv for two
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
                        value = rr(number, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // b's matrix cell must be a single column before us.
                        if (vector.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",2);
                            return res;
                        }
                        value = us(vector, number);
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
                        // ur.
                        if (matrix.Data.m_cols != 1)
                        {
                            Mpl.Run.AppException.Raise("must be vector",1);
                            return res;
                        }
                        value = ur(matrix, scalar);
                    }
                    else
                    {
                        Lorrevex.MatVal vector = other as Lorrevex.MatVal;
                        if (vector == null)
                        {
                            Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
                            return res;
                        }
                        // rv is shared with adm. Two matrix cells are passed unchecked.
                        value = rv(matrix, vector);
                    }
                }
                res.SetAt(i,j,value);
            }
        }
        return res;
    }
    #endregion
}    //Module1
