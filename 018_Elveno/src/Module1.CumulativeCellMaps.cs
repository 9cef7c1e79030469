internal partial class Module1
{
  /// <summary>
  /// Combines the scalar b with every cell of a and returns a new matrix of a's shape. a is only
  /// read. Each cell may be a number or a nested matrix, and the pairing picks one of four helpers:
  /// PgammaScalars for number with number, PgammaVectorScalarSwapped for a matrix operand with a number cell, PgammaVectorScalar for a matrix cell
  /// with a number operand, and PgammaVectors for matrix with matrix. If a has zero rows or columns, the loops
  /// never run and b is never examined. Even a null b then yields an empty result without error.
  /// </summary>
  internal static Lorrevex.MatVal adw(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Rows and columns come from a alone, and b never contributes to the size. A 2 by 3 a yields a
    // 2 by 3 result whatever b holds, and the same two counts bound both loops below.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    // b is widened to object so that the same as-tests used on the cells can classify it. Those
    // tests run again for every cell, so the helper is chosen per pair, not once for the whole
    // call.
    object operand = b;
    // The result is allocated at full size before any cell is read. It is the value returned on
    // every exit path, including the early returns after a raised error. In that case only the
    // cells already visited have been set.
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    // Columns form the outer loop and rows the inner one, so cells are visited column by column.
    // For a 2 by 3 a the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2). Any error ends the
    // walk at the first failing cell in that order.
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // Each cell of a is read once by position. Values are written only into the separate
        // result matrix, never back into a.
        object cell = a.GetAt(row, col);
        object value;
        // The as-cast yields null for anything that is not a NumVal, including a null cell. Such a
        // cell falls through to the matrix branch, where it must pass a second test.
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // With both sides plain numbers, the cell goes first and b second.
            value = PgammaScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // The operand is neither a number nor a matrix. In this walk 2U marks b as the
              // unusable argument, and 1U further down marks a's cell.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              // If Raise hands control back, the partly filled result is returned at once. The
              // walk does not go on with an unset value.
              return result;
            }
            // The helper takes the matrix first and the number second, so the operand goes ahead
            // of the cell here. PgammaVectorScalar below keeps the same order with the roles swapped.
            value = PgammaVectorScalarSwapped(operandMat, cellNum);
          }
        }
        else
        {
          // A cell that failed the number test must be a matrix. A null cell or a value of any
          // other type fails here as well.
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // Code 1U points at a, the first argument, because the unusable value came from one of
            // its cells.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // No column-count test guards this call, unlike the mixed pairs in adz and aec. The
            // cell matrix is passed on whatever its shape.
            value = PgammaVectorScalar(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Both sides are matrices and no sizes are compared here. Any agreement between the
            // two shapes is left to PgammaVectors.
            value = PgammaVectors(cellMat, operandMat);
          }
        }
        // The helper's value is stored at the same row and column it came from. A position in a
        // therefore maps one to one onto the same position in the result.
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with PgammaScalarsSwapped, PgammaVectorScalar4, PgammaVectorScalarSwapped and PgammaVectorsSwapped in the four slots. It adds a one-column test when
  /// a number cell meets a matrix operand. Empty a returns an empty result without looking at b.
  /// </summary>
  internal static Lorrevex.MatVal adz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // As in adw, the result's shape and the loop bounds are taken from a only.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    object operand = b;
    // Allocated before the walk and returned as is on every early exit, so a failure leaves the
    // cells after the failing one unset.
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
            // The call order matches adw's, cell first and b second; only the helper differs.
            value = PgammaScalarsSwapped(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // This walk reverses adw's codes. A b that is not a matrix reports 1U here, and an
              // unusable cell below reports 2U. The one-column failure on b still reports 2U.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // Only a matrix with exactly one column passes. A 4 by 1 b goes on to
            // PgammaVectorScalar4, while a 1 by 4 b or a zero-column b raises "must be vector".
            // Because b is the same for every cell, each number cell gets the same outcome.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // The one-column matrix b goes first and the number cell second.
            value = PgammaVectorScalar4(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // 2U here, where adw reports 1U for the same kind of unusable cell.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // PgammaVectorScalarSwapped also serves adw, where the number is the cell and the matrix is b. Here the
            // matrix is the cell, still passed first.
            value = PgammaVectorScalarSwapped(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // Matrix cell with matrix b goes to the swapped matrix helper with the cell first. No
            // shape test is made on either side.
            value = PgammaVectorsSwapped(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    // Returned with every cell set when all cells were usable.
    return result;
  }

  /// <summary>
  /// Pairs each cell of a with the cell of b at the same index, rather than with one fixed operand.
  /// It uses the same number-number helper (PgammaScalars) and matrix-matrix helper (PgammaVectors) as adw. Mixed pairs
  /// go to PgammaVectorScalarSwapped2 and PgammaVectorScalar2, and only after the one-column test. Codes follow adw: 1 for a's cell, 2 for
  /// b's.
  /// </summary>
  internal static Lorrevex.MatVal aec(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // The loop bounds come from a only, and b is read at each of a's positions. For a 2 by 2 a, b
    // is read at its first two rows and columns, and anything beyond them is ignored.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    // One result matrix of a's shape, filled in the same column-major order as the fixed-operand
    // walks.
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // Unlike adw, the operand is fetched fresh for every position, and it is read before the
        // cell. Either value may be a number or a matrix, so all four pairings can occur within
        // one call.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // Number with number uses the same helper and argument order as adw.
            value = PgammaScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The test reads the matrix found in b's cell, so it can pass at one position and fail
            // at another. A 3 by 1 cell of b passes, while a 3 by 2 cell raises with code 2U.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // Reached only with a one-column matrix from b, which is passed first, and the number
            // from a second.
            value = PgammaVectorScalarSwapped2(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // Code 1U, because the value came from a's cell.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The mirror of the earlier test, applied to a's own cell and reported with 1U. It
            // runs only when b's value is a number, so a matrix-matrix pair never reaches it.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            // a's one-column cell goes first, b's number second.
            value = PgammaVectorScalar2(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Two matrix cells reach PgammaVectors with no shape test here, unlike the mixed pairs above.
            value = PgammaVectors(cellMat, operandMat);
          }
        }
        // Each result cell depends only on the pair found at that one position.
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with PgeomScalars, PgeomVectorScalarSwapped, PgeomVectorScalar and PgeomVectors for number-number, matrix operand, matrix cell and
  /// matrix-matrix. Codes: 1 for a cell of a, 2 for b.
  /// </summary>
  internal static Lorrevex.MatVal aeg(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Sized from a; b is only consulted per cell, as in adw.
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
            // Both numbers go to the number helper, cell first.
            value = PgeomScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // 2U blames b. The same code is used in the matrix-cell branch below, so the message
              // alone does not say which branch raised it.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // PgeomVectorScalarSwapped takes the matrix first. aej calls it with a matrix cell and a number b in the
            // same argument order.
            value = PgeomVectorScalarSwapped(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // A cell that is neither a number nor a matrix stops the walk with code 1U.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // No one-column test here either. The matrix cell is passed on unchecked, the same as
            // in adw.
            value = PgeomVectorScalar(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix with matrix, with no size comparison made at this level.
            value = PgeomVectors(cellMat, operandMat);
          }
        }
        // Stored at the cell's own position, so the result keeps a's layout.
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with PgeomScalarsSwapped, PgeomVectorScalar4, PgeomVectorScalarSwapped and PgeomVectorsSwapped. The one-column test applies only to a matrix b
  /// meeting a number cell.
  /// </summary>
  internal static Lorrevex.MatVal aej(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    // Held as object so that it can be tested as either type, even though the parameter is
    // declared as a number.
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
            // Same argument order as aeg's number pair, but with the swapped number helper.
            value = PgeomScalarsSwapped(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // As in adz, a b that is not a matrix reports 1U in this walk.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // The one-column rule for b. Because b does not change between cells, either every
            // number cell passes it or the first number cell in column-major order raises.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // The one-column b first, then the number cell.
            value = PgeomVectorScalar4(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // An unusable cell reports 2U here, the reverse of aeg.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The matrix cell goes first and b's number second, the same order in which aeg hands
            // b's matrix and a number cell to this helper.
            value = PgeomVectorScalarSwapped(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // The swapped matrix helper receives the cell first and b second, with no shape test.
            value = PgeomVectorsSwapped(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing of a with b, like aec. It shares PgeomScalars and PgeomVectors with aeg and sends mixed pairs
  /// to PgeomVectorScalarSwapped2 and PgeomVectorScalar2 after the one-column test. b must be at least as large as a in both directions.
  /// </summary>
  internal static Lorrevex.MatVal aem(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Only a's size drives the walk. Each position of a is looked up in b as well.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // b's value at this position is read before a's cell.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The number pair shares aeg's helper and argument order.
            value = PgeomScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The test is applied per position to b's own cell, with code 2U.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // b's one-column cell goes first, and a's number second.
            value = PgeomVectorScalarSwapped2(operandMat, cellNum);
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
            // a's matrix cell must have exactly one column when it meets a number from b. A 1 by 5
            // cell raises "must be vector" with code 1U.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = PgeomVectorScalar2(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix pairs pass straight to the shared helper with no shape test.
            value = PgeomVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with PpoisScalars, PpoisVectorScalarSwapped, PpoisVectorScalar and PpoisVectors in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal aeq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Sized from a alone. An empty a returns an empty result without b being examined.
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
            // Both values are numbers, so the cell goes first and b second.
            value = PpoisScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // A b that is neither type stops the walk with code 2U at the first number cell.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The matrix b is passed first, and with no column-count test in this walk.
            value = PpoisVectorScalarSwapped(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // Code 1U marks a's cell as the unusable value.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The matrix cell goes first, and no one-column test is made.
            value = PpoisVectorScalar(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix with matrix, with no size comparison here.
            value = PpoisVectors(cellMat, operandMat);
          }
        }
        // Stored at the visited position in the result.
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with PpoisScalarsSwapped, PpoisVectorScalar4, PpoisVectorScalarSwapped and PpoisVectorsSwapped. PpoisVectorScalarSwapped again receives the matrix first whichever side
  /// it came from.
  /// </summary>
  internal static Lorrevex.MatVal aet(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // a's row and column counts fix both the result's size and the loop bounds.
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
            // Swapped number helper, with the cell first and b second.
            value = PpoisScalarsSwapped(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // Codes follow adz's pattern: 1U for a b that is neither type.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // Exactly one column is required of b. A 6 by 1 b passes and a 6 by 2 b raises with
            // 2U.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = PpoisVectorScalar4(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // An unusable cell reports 2U in this walk.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The matrix cell goes first, with no one-column test on this side.
            value = PpoisVectorScalarSwapped(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // The swapped matrix helper gets the cell first.
            value = PpoisVectorsSwapped(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares PpoisScalars and PpoisVectors with aeq and sends mixed pairs to PpoisVectorScalarSwapped2 and
  /// PpoisVectorScalar2, each gated by the one-column test.
  /// </summary>
  internal static Lorrevex.MatVal aew(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Bounds from a; b is indexed at a's positions.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // b's cell is fetched per position, so the helper choice can change from one position to
        // the next.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The shared number helper, same as aeq's.
            value = PpoisScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // b's cell must have exactly one column before it is paired with a's number.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // b's matrix first, then a's number.
            value = PpoisVectorScalarSwapped2(operandMat, cellNum);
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
            // a's matrix cell faces the same one-column rule, reported with 1U.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = PpoisVectorScalar2(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Two matrix cells reach the shared helper with no shape test.
            value = PpoisVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with PtScalars, PtVectorScalarSwapped, PtVectorScalar and PtVectors in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal afa(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // The result takes a's shape, and the loops cover every cell of a once.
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
            // Both numbers go to the number helper, cell first.
            value = PtScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The matrix b is passed first, with no column-count test.
            value = PtVectorScalarSwapped(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // Code 1U for an unusable cell of a.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The matrix cell goes first and b's number second, unchecked for shape.
            value = PtVectorScalar(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix pair, with no size comparison made here.
            value = PtVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with PtScalarsSwapped, PtVectorScalar4, PtVectorScalarSwapped and PtVectorsSwapped.
  /// </summary>
  internal static Lorrevex.MatVal afd(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Sized from a only, as in adz.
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
            // Swapped number helper, cell first.
            value = PtScalarsSwapped(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // 1U here for a b that is neither type, following adz.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // b must be a single-column matrix. Since b is fixed, the outcome is the same for
            // every number cell.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // The single-column b goes first, then the number cell.
            value = PtVectorScalar4(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // 2U for an unusable cell in this walk.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = PtVectorScalarSwapped(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // The swapped matrix helper gets the cell first, with no shape test.
            value = PtVectorsSwapped(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares PtScalars and PtVectors with afa and sends mixed pairs to PtVectorScalarSwapped2 and PtVectorScalar2
  /// after the one-column test.
  /// </summary>
  internal static Lorrevex.MatVal afg(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Only a's dimensions drive the loops; b is read at the same indices.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // b's value is read before a's at each position.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // Number pair, with the same helper as afa.
            value = PtScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // b's cell must have exactly one column; otherwise the walk stops with 2U.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // b's matrix first, a's number second.
            value = PtVectorScalarSwapped2(operandMat, cellNum);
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
            // a's matrix cell must have one column when b's cell is a number; failure reports 1U.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = PtVectorScalar2(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix pair, passed on without a shape test.
            value = PtVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adw, with PweibullScalars, PweibullVectorScalarSwapped, PweibullVectorScalar and PweibullVectors in the four slots.
  /// </summary>
  internal static Lorrevex.MatVal afk(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Shape and loop bounds come from a alone.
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
            // Number pair, cell first.
            value = PweibullScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix b first, with no column-count test.
            value = PweibullVectorScalarSwapped(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // Code 1U for an unusable cell.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            // The matrix cell goes first, unchecked for shape.
            value = PweibullVectorScalar(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Matrix pair with no size comparison here.
            value = PweibullVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same walk as adz, with PweibullScalarsSwapped, PweibullVectorScalar4, PweibullVectorScalarSwapped and PweibullVectorsSwapped.
  /// </summary>
  internal static Lorrevex.MatVal afn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // Sized from a, as in adz.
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
            // Swapped number helper, cell first.
            value = PweibullScalarsSwapped(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              // A b that is neither type reports 1U in this walk.
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // b must have exactly one column. A 2 by 1 b passes, while a 2 by 3 b raises with 2U
            // at the first number cell.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = PweibullVectorScalar4(operandMat, cellNum);
          }
        }
        else
        {
          Lorrevex.MatVal cellMat = cell as Lorrevex.MatVal;
          if (cellMat == null)
          {
            // 2U for an unusable cell, the reverse of afk.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = PweibullVectorScalarSwapped(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
              return result;
            }
            // Swapped matrix helper, with the cell first and no shape test.
            value = PweibullVectorsSwapped(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Cell-by-cell pairing like aec. It shares PweibullScalars and PweibullVectors with afk and sends mixed pairs to PweibullVectorScalarSwapped2 and PweibullVectorScalar2
  /// after the one-column test. Only a's size drives the loops.
  /// </summary>
  internal static Lorrevex.MatVal afq(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Loop bounds from a; b only has to answer at a's positions.
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        // b's cell is fetched at each position and read before a's.
        object operand = b.GetAt(row, col);
        object cell = a.GetAt(row, col);
        object value;
        Lorrevex.NumVal cellNum = cell as Lorrevex.NumVal;
        if (cellNum != null)
        {
          Lorrevex.NumVal operandNum = operand as Lorrevex.NumVal;
          if (operandNum != null)
          {
            value = PweibullScalars(cellNum, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // The one-column test on b's cell, with code 2U on failure.
            if (operandMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = PweibullVectorScalarSwapped2(operandMat, cellNum);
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
            // The one-column test on a's cell when b's is a number, with code 1U on failure.
            if (cellMat.Data.m_cols != 1)
            {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = PweibullVectorScalar2(cellMat, operandNum);
          }
          else
          {
            Lorrevex.MatVal operandMat = operand as Lorrevex.MatVal;
            if (operandMat == null)
            {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
              return result;
            }
            // Two matrix cells go to the shared matrix helper without a shape test.
            value = PweibullVectors(cellMat, operandMat);
          }
        }
        result.SetAt(row, col, value);
      }
    }
    // Every cell has been set if no error was raised along the way.
    return result;
  }
}
