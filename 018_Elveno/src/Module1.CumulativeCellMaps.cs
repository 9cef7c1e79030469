internal partial class Module1
{
  /// <summary>
  /// Combines the scalar b with every cell of a and returns a new matrix of a's shape. a is only
  /// read. Each cell may be a number or a nested matrix, and the pairing picks one of four helpers:
  /// rw for number with number, ry for a matrix operand with a number cell, rx for a matrix cell
  /// with a number operand, and rz for matrix with matrix. If a has zero rows or columns, the loops
  /// never run and b is never examined. Even a null b then yields an empty result without error.
  /// </summary>
  internal static Lorrevex.MatVal adw(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    // Columns form the outer loop, so cells are visited column by column. A 2x3 matrix gives six
    // visits in the order (0,0), (1,0), (0,1), (1,1), (0,2), (1,2). If Raise returns, the method
    // returns at once, so cells later in this order are never set by this call.
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          // Because b is declared NumVal, this cast succeeds for any non-null b. Only a null b
          // reaches the MatVal test below, fails it and is reported with code 2.
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = rw(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // In this method code 2 goes with a failed test on the operand b and code 1 with a
              // failed test on a cell of a.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The helper takes the matrix first and the number second, so the operand goes ahead
            // of the cell here. rx below keeps the same order with the roles swapped.
            value = ry(operandMat, cellNum);
          }
        }
        else
        {
          // A cell that is neither a number nor a matrix, including a null cell, ends the whole
          // walk, not just this cell.
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = rx(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = rz(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with amb, aoe, ry and amd in the four slots. It adds a one-column test when
  /// a number cell meets a matrix operand. Empty a returns an empty result without looking at b.
  /// </summary>
  internal static Lorrevex.MatVal adz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = amb(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // Only this branch tests for a single column. The matrix-cell-with-number and
            // matrix-with-matrix branches below call their helpers with no width test.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = aoe(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // ry also serves adw, where the number is the cell and the matrix is b. Here the
            // matrix is the cell, still passed first.
            value = ry(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            value = amd(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Pairs each cell of a with the cell of b at the same index, rather than with one fixed operand.
  /// It uses the same number-number helper (rw) and matrix-matrix helper (rz) as adw. Mixed pairs
  /// go to uv and uu, and only after the one-column test. Codes follow adw: 1 for a's cell, 2 for
  /// b's.
  /// </summary>
  internal static Lorrevex.MatVal aec(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // b is read at every index of a, so b needs at least a's row and column counts. Extra
        // cells of b are never read, and the result always has a's shape.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = rw(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // A number cell of a may only meet a matrix cell of b if that matrix has exactly one
            // column. Only width is tested, so any row count passes, including zero.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = uv(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // This is the mirror case: a matrix cell of a paired with a number cell of b must
            // itself be one column wide.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = uu(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Two matrix cells reach rz with no shape test here, unlike the mixed pairs above.
            value = rz(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with sa, sc, sb and sd for number-number, matrix operand, matrix cell and
  /// matrix-matrix. Codes: 1 for a cell of a, 2 for b.
  /// </summary>
  internal static Lorrevex.MatVal aeg(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sa(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // sc takes the matrix first. aej calls it with a matrix cell and a number b in the
            // same argument order.
            value = sc(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sb(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sd(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with ame, aog, sc and amg. The one-column test applies only to a matrix b
  /// meeting a number cell.
  /// </summary>
  internal static Lorrevex.MatVal aej(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = ame(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = aog(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sc(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            value = amg(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing of a with b, like aec. It shares sa and sd with aeg and sends mixed pairs
  /// to uy and ux after the one-column test. b must be at least as large as a in both directions.
  /// </summary>
  internal static Lorrevex.MatVal aem(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sa(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = uy(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = ux(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sd(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with se, sg, sf and sh in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal aeq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = se(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sg(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sf(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sh(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with amh, aoi, sg and amj. sg again receives the matrix first whichever side
  /// it came from.
  /// </summary>
  internal static Lorrevex.MatVal aet(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = amh(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = aoi(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sg(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            value = amj(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares se and sh with aeq and sends mixed pairs to vb and
  /// va, each gated by the one-column test.
  /// </summary>
  internal static Lorrevex.MatVal aew(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = se(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = vb(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = va(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sh(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with si, sk, sj and sl in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal afa(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = si(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sk(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sj(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sl(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with amk, aok, sk and amm.
  /// </summary>
  internal static Lorrevex.MatVal afd(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = amk(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = aok(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sk(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            value = amm(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares si and sl with afa and sends mixed pairs to ve and vd
  /// after the one-column test.
  /// </summary>
  internal static Lorrevex.MatVal afg(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = si(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = ve(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = vd(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sl(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with sm, so, sn and sp in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal afk(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sm(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = so(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sn(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sp(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with amn, aom, so and amp.
  /// </summary>
  internal static Lorrevex.MatVal afn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = amn(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = aom(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = so(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            value = amp(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares sm and sp with afk and sends mixed pairs to vh and vg
  /// after the one-column test. Only a's size drives the loops.
  /// </summary>
  internal static Lorrevex.MatVal afq(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = sm(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = vh(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = vg(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            value = sp(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }
}
