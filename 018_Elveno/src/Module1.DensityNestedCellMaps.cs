internal partial class Module1
{
  /// <summary>
  /// Builds a new table with a's row and column counts and fills each cell from the cell of a at
  /// the same position, paired with the single number b. A number cell goes with b to DexpScalars2,
  /// and a table cell goes with b to DexpVectorScalar3, table first. Cells of a may themselves be
  /// tables, and each result cell holds whatever its helper returns. For example, a 2x2 a holding
  /// 1, 2, a 3-cell table and 4 gives four helper calls, three of them to DexpScalars2. a must not
  /// be null, since a.Data is read before any check.
  /// </summary>
  internal static Lorrevex.MatVal apj(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // row and col index the cell being filled. col drives the outer loop, so cells are visited
    // column by column: for a 2x3 a the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
    int row, col;
    object value, element;
    // b is held as object so that the same NumVal and MatVal tests used on cells can run on it.
    // Any non-null b passes the NumVal test at every cell. A null b fails both tests and raises
    // code 1 at the first cell, unless that cell raises code 2 first.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    // The shape comes from a alone and is read once. The result is sized before any cell is
    // computed, so it has a's shape even when an error ends the walk early.
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    // Each cell of result is written once, in visiting order, and is never read back here.
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // A do-while runs its body before its test, so these guards stop a table with zero columns or
    // zero rows from reading cell (0,0). Such an a yields a result of the same empty shape, with
    // no helper or error call.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Each cell of a is fetched once per visit and tested first as a number, then as a
            // table. A null cell fails both tests.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = DexpScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Code 1 marks a bad right-hand operand and code 2 a bad cell of a. The message
                  // text is the same for both, so the code is the only thing that tells them
                  // apart.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  // If Raise returns, the method stops here and hands back result with only the
                  // cells visited before this one filled. This cell and all later ones are left
                  // unset by this method.
                  return result;
                }
                // The helpers take the table first, so the side the number came from is carried by
                // the choice of helper. Here DexpVectorScalarSwapped gets number-then-table and DexpVectorScalar3 below gets
                // table-then-number. The table-by-table variant apm uses the same two helpers with
                // these cases swapped, so a change to either helper reaches both methods.
                value = DexpVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Reached when the cell of a is neither a number nor a table, including a null
                // cell. Because this test comes before any look at b, a bad cell is reported as
                // code 2 even when b is null.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // With a non-null b, every table cell of a ends here, with the nested table first
                // and b second.
                value = DexpVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = DexpVectors2(elementMat, rightMat);
              }
            }

            // The value goes to the same (row, col) it came from, so positions in the result match
            // positions in a.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Combines a and b cell by cell: the cell of a at (row, col) meets the cell of b at the same
  /// position, and one of four Dexp helpers is chosen from the kinds of both cells. The result has
  /// a's shape. b's own size is never read, so b needs at least a's rows and columns, and any extra
  /// cells of b are ignored. For example, with a 2x2 a and a 3x3 b, only the four cells of b whose
  /// row and column are below 2 are read. Unlike apj, the number-number and table-table cases go to
  /// DexpScalarsSwapped and DexpVectorsSwapped.
  /// </summary>
  internal static Lorrevex.MatVal apm(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    // right has no starting value here because, unlike apj, it changes at every cell and is
    // fetched inside the inner loop.
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    // Only a's counts bound the walk; nothing here compares them with b's counts.
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // With zero rows or columns in a, neither a's cells nor b are ever touched, so even a null b
    // goes through without error in that case.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // b's cell is read before a's cell at each position, so any failure or side effect of
            // reading b at a position comes before the one from reading a.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Both cells are numbers. This walk uses DexpScalarsSwapped here where apj uses
                // DexpScalars2.
                value = DexpScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Code 1 here means that the cell of b at this position, not b itself, is
                  // neither a number nor a table; a null cell in b lands here.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // The helper use mirrors apj with the cases swapped: DexpVectorScalar3 takes number-then-table
                // and DexpVectorScalarSwapped takes table-then-number, each given the table first.
                value = DexpVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                // b's cell at this position has already been read when this code 2 is raised,
                // because the read of b comes first.
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = DexpVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Two nested tables at the same position go to DexpVectorsSwapped. This walk does
                // not compare their sizes; only the helper sees both tables.
                value = DexpVectorsSwapped(elementMat, rightMat);
              }
            }

            // Exactly one SetAt per visited position. For an r by c a, that is r times c writes,
            // matched by r times c reads from each of a and b.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    // Reached only after every position has been filled, or as an empty table when a has no cells.
    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using DgammaScalars2, DgammaVectorScalarSwapped, DgammaVectorScalar3 and DgammaVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal apq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    // The locals mirror apj: row and col walk columns in the outer loop, and the typed locals hold
    // the results of the as-tests.
    int row, col;
    object value, element;
    // A non-null b always passes the NumVal test below, so every number cell goes to
    // DgammaScalars2 and every table cell to DgammaVectorScalar3.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // With a 0x4 a, no cell is read and a 0x4 result comes back without any Dgamma call.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // For a 1x2 a holding a number, then a 2-cell table, with a non-null b: the first
            // visit calls DgammaScalars2, the second calls DgammaVectorScalar3, and the result is
            // a 1x2 table of their two returns.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = DgammaScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Only a null b reaches this raise. If Raise returns, result is handed back with
                  // just the cells before this one set.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DgammaVectorScalarSwapped gets number-then-table here and DgammaVectorScalar3 gets table-then-number; apt uses the two
                // the other way round.
                value = DgammaVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 is raised for the first cell of a, in column order, that is neither kind.
                // For a 2x2 a whose (1,0) cell is bad, only (0,0) has been filled by then.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = DgammaVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // As in apj, this table-with-table call needs a right-hand table, which the
                // NumVal-typed b can only fail to supply.
                value = DgammaVectors2(elementMat, rightMat);
              }
            }

            // Results stay at their source positions, so a nested table in a at (1,2) yields the
            // helper's return at (1,2).
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using DgammaScalarsSwapped, DgammaVectorScalar3, DgammaVectorScalarSwapped and DgammaVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal apt(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Per-cell state only: right, element and value are overwritten at every position, and nothing
    // carries from one cell to the next.
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Both tables are read at the same (row, col). For a 2x1 a and a 2x3 b, only b's
            // column 0 is read.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // For a 2x1 a holding a number, then a table, and a 2x1 b holding a table, then a
                // number: (0,0) goes to DgammaVectorScalar3 with b's table first, and (1,0) goes
                // to DgammaVectorScalarSwapped with a's table first.
                value = DgammaScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // A null cell or any other non-table, non-number cell of b at this position
                  // raises code 1.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DgammaVectorScalar3 takes number-then-table here, the case apq gives to DgammaVectorScalarSwapped.
                value = DgammaVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 is raised after b's cell has already been fetched at this position.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // A table cell of a paired with a number cell of b; a's nested table comes first.
                value = DgammaVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Both cells are tables; their sizes are left to DgammaVectorsSwapped.
                value = DgammaVectorsSwapped(elementMat, rightMat);
              }
            }

            // Each position is written once, after both of its cells have passed their tests.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    // The returned table always has a's counts, whatever b's counts are.
    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using DgeomScalars2, DgeomVectorScalarSwapped, DgeomVectorScalar3 and DgeomVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal apx(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // right never changes during the walk; the same b is tested again at every cell.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // The outer guard checks columns and the inner one checks rows, matching the column-major
    // order of the walk.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // With a 3x1 a, the visits run (0,0), (1,0), (2,0), because col stays 0 while row
            // climbs.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b: DgeomScalars2 receives the cell first and b second.
                value = DgeomScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // If Raise returns, the early return skips the SetAt for this cell and for all
                  // later cells.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DgeomVectorScalarSwapped gets number-then-table here and DgeomVectorScalar3 gets table-then-number; aqa uses the two
                // the other way round.
                value = DgeomVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // For a 2x2 a whose (1,0) cell is neither kind, (0,0) is filled, then code 2 is
                // raised at (1,0), and (0,1) and (1,1) are never visited.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // A nested table of a paired with b; the table is passed first.
                value = DgeomVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Needs a table on the right, which here can only come from b itself.
                value = DgeomVectors2(elementMat, rightMat);
              }
            }

            // The helper's return is stored as is, so a result cell may be a number or a table,
            // depending on what DgeomVectorScalar3 and the others return.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    // Returns the new table; a itself is only read by this method.
    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using DgeomScalarsSwapped, DgeomVectorScalar3, DgeomVectorScalarSwapped and DgeomVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal aqa(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // For a 1x3 a and a 2x4 b, b is read at (0,0), (0,1) and (0,2) only; its second row
            // and last column are never touched.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number in both tables at this position: DgeomScalarsSwapped receives a's cell
                // first and b's cell second.
                value = DgeomScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Raised when b's cell is null or of another kind while a's cell is a number.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DgeomVectorScalar3 takes number-then-table here, the case apx gives to DgeomVectorScalarSwapped.
                value = DgeomVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // The check on a's cell follows the read of b, so a bad cell in a is reported only
                // after b's cell at that position was fetched.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Table from a, number from b, with the table first.
                value = DgeomVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Both cells are nested tables, passed a's first.
                value = DgeomVectorsSwapped(elementMat, rightMat);
              }
            }

            // Writes by position, so result matches a cell for cell.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    // Returns a table with a's counts even when b has more rows or columns.
    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using DpoisScalars2, DpoisVectorScalarSwapped, DpoisVectorScalar3 and DpoisVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqe(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // b is fixed for the whole walk; only the cell of a changes between visits.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Cells are fetched in column order; for a 2x2 a, that is (0,0), (1,0), (0,1), (1,1).
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b: DpoisScalars2 receives the cell, then b.
                value = DpoisScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DpoisVectorScalarSwapped gets number-then-table here and DpoisVectorScalar3 gets table-then-number; aqh uses the two
                // the other way round.
                value = DpoisVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // A null cell of a ends the walk here with code 2.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Table cell of a with b, table first; with a non-null b, every table cell of a
                // comes here.
                value = DpoisVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = DpoisVectors2(elementMat, rightMat);
              }
            }

            // Stores the helper's return at the cell's own position.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using DpoisScalarsSwapped, DpoisVectorScalar3, DpoisVectorScalarSwapped and DpoisVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal aqh(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // b is read at the same position as a; b smaller than a in either direction leaves
            // positions for which GetAt is asked about cells outside b.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Both cells are numbers; DpoisScalarsSwapped gets a's number first.
                value = DpoisScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // For a 1x1 a holding a number and a 1x1 b holding a null cell, the walk stops
                  // here with code 1 and result's only cell is left unset.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DpoisVectorScalar3 takes number-then-table here, the case aqe gives to DpoisVectorScalarSwapped.
                value = DpoisVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2: a's cell at this position is neither a number nor a table.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // a's table first, then b's number.
                value = DpoisVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Two nested tables; their sizes are left to DpoisVectorsSwapped.
                value = DpoisVectorsSwapped(elementMat, rightMat);
              }
            }

            // One write per position.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using DtScalars2, DtVectorScalarSwapped, DtVectorScalar3 and DtVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aql(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // A non-null b makes the NumVal test pass at every visit, so only DtScalars2 and
    // DtVectorScalar3 are called in that case.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // With a 0x5 a, the outer loop is skipped by this guard. With a 5x0 a, the same guard stops
    // it, because the column count is zero.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Each of a's cells is read exactly once.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b.
                value = DtScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DtVectorScalarSwapped gets number-then-table here and DtVectorScalar3 gets table-then-number; aqo uses the two
                // the other way round.
                value = DtVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 stops the walk at the first bad cell in column order.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Table cell of a paired with b, table first.
                value = DtVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Needs a right-hand table that the NumVal-typed b never supplies.
                value = DtVectors2(elementMat, rightMat);
              }
            }

            // The result cell takes the position of its source cell.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using DtScalarsSwapped, DtVectorScalar3, DtVectorScalarSwapped and DtVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal aqo(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // b's cell is fetched first, then a's cell at the same (row, col).
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number in both: DtScalarsSwapped, a's first.
                value = DtScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // b's cell is neither kind while a's cell is a number; code 1.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DtVectorScalar3 takes number-then-table here, the case aql gives to DtVectorScalarSwapped.
                value = DtVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // a's cell is neither kind; code 2, whatever b's cell holds.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // a's table paired with b's number.
                value = DtVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Two tables at one position: DtVectorsSwapped gets a's table first.
                value = DtVectorsSwapped(elementMat, rightMat);
              }
            }

            // Written once per position; no cell is revisited.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using DweibullScalars2, DweibullVectorScalarSwapped, DweibullVectorScalar3 and DweibullVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqs(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // b is tested at each cell but never changes between visits.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // For a 3x1 a, cells are read in the order (0,0), (1,0), (2,0).
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b, cell first.
                value = DweibullScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DweibullVectorScalarSwapped gets number-then-table here and DweibullVectorScalar3 gets table-then-number; aqv uses the two
                // the other way round.
                value = DweibullVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // A null or foreign cell in a raises code 2 here.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // A nested table of a with b, table first.
                value = DweibullVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Reached only with a table cell in a and a right-hand table, which a NumVal-typed
                // b cannot be.
                value = DweibullVectors2(elementMat, rightMat);
              }
            }

            // Result cell at the source position.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using DweibullScalarsSwapped, DweibullVectorScalar3, DweibullVectorScalarSwapped and DweibullVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal aqv(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // For an r by c a, the walk makes r times c reads of b and as many of a; a 2x3 a gives
            // 12 reads, 6 helper calls and 6 writes.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Both cells are numbers; a's goes first.
                value = DweibullScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Code 1 for a bad cell of b at this position.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // DweibullVectorScalar3 takes number-then-table here, the case aqs gives to DweibullVectorScalarSwapped.
                value = DweibullVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 for a bad cell of a, raised after b's cell was read.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // a's table with b's number.
                value = DweibullVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Two nested tables, a's first.
                value = DweibullVectorsSwapped(elementMat, rightMat);
              }
            }

            // Placed at the position both cells came from.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using PchisqScalars2, PchisqVectorScalarSwapped, PchisqVectorScalar3 and PchisqVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // Fixed right-hand operand, tested again at every cell of a.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // With a 3x2 a, the visits run (0,0), (1,0), (2,0), (0,1), (1,1), (2,1).
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // One read per cell of a.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b.
                value = PchisqScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // PchisqVectorScalarSwapped gets number-then-table here and PchisqVectorScalar3 gets table-then-number; arc uses the two
                // the other way round.
                value = PchisqVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 for a cell of a that is neither kind.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // A nested table of a with b, table first.
                value = PchisqVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Table with table, which needs a right-hand table.
                value = PchisqVectors2(elementMat, rightMat);
              }
            }

            // The result keeps a's positions.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using PchisqScalarsSwapped, PchisqVectorScalar3, PchisqVectorScalarSwapped and PchisqVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal arc(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Same position in both tables; b's extra rows or columns are not read.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Both cells are numbers: PchisqScalarsSwapped, a's first.
                value = PchisqScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // b's cell is neither kind; code 1.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // PchisqVectorScalar3 takes number-then-table here, the case aqz gives to PchisqVectorScalarSwapped.
                value = PchisqVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // a's cell is neither kind; code 2.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // a's table, then b's number.
                value = PchisqVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Both cells are tables; PchisqVectorsSwapped receives a's first.
                value = PchisqVectorsSwapped(elementMat, rightMat);
              }
            }

            // One write per position.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same column-order walk, null-b rule and error codes as apj, using PexpScalars2, PexpVectorScalarSwapped, PexpVectorScalar3 and PexpVectors2 for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal arg(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // With a non-null b, only PexpScalars2 and PexpVectorScalar3 run.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // An a with no columns or no rows returns an empty result without any read.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // Cells are fetched in column-major order.
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Number cell with number b, cell first.
                value = PexpScalars2(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // PexpVectorScalarSwapped gets number-then-table here and PexpVectorScalar3 gets table-then-number; arj uses the two
                // the other way round.
                value = PexpVectorScalarSwapped(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 ends the walk at the first cell of a that is neither kind.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Table cell of a with b, table first.
                value = PexpVectorScalar3(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Needs a right-hand table.
                value = PexpVectors2(elementMat, rightMat);
              }
            }

            // Result cell at its source position.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }

  /// <summary>
  /// Same position-by-position walk as apm, using PexpScalarsSwapped, PexpVectorScalar3, PexpVectorScalarSwapped and PexpVectorsSwapped. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal arj(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int row, col;
    object value, element, right;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            // b is read at each of a's positions, before a.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // Both numbers: PexpScalarsSwapped, a's first.
                value = PexpScalarsSwapped(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Code 1 for a bad cell of b.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // PexpVectorScalar3 takes number-then-table here, the case arg gives to PexpVectorScalarSwapped.
                value = PexpVectorScalar3(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 for a bad cell of a.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                // a's table with b's number.
                value = PexpVectorScalarSwapped(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // Two tables at one position, a's first.
                value = PexpVectorsSwapped(elementMat, rightMat);
              }
            }

            // One write per position, matching a cell for cell.
            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    // Returns a table with a's shape, every cell filled when no error was raised.
    return result;
  }
}
