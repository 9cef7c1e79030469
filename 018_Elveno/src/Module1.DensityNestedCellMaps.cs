internal partial class Module1
{
  /// <summary>
  /// Combines every entry of a with the single number b and returns a new table of a's shape; this
  /// method only reads a. Entries are visited column by column, top to bottom. For a 3-by-2 a the
  /// order is (0,0), (1,0), (2,0), (0,1), (1,1), (2,1), filling 6 result entries.
  /// </summary>
  internal static Lorrevex.MatVal apj(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
    // b is held as object and type-tested for every entry. Because b is declared NumVal, any
    // non-null b passes the number test below. A null b fails both tests and raises code 1 at the
    // first entry of a that is a number or a table.
    object right = b;
    Lorrevex.NumVal elementNum, rightNum;
    Lorrevex.MatVal elementMat, rightMat;
    int rows, cols;
    rows = a.Data.m_rows;
    cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    col = 0;
    // The guard keeps the do-while from running its body once when a has no columns. With zero
    // rows or zero columns, the empty result is returned without any helper call or error, even
    // when b is null.
    if (0 < cols)
    {
      do
      {
        row = 0;
        if (0 < rows)
        {
          do
          {
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = avq(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  // Code 1 marks a right operand that is neither a number nor a table, and code 2
                  // marks such an entry of a. If Raise returns, the return stops the walk and
                  // hands back the partly filled result. Positions after this one in column order
                  // keep whatever the MatVal constructor put there.
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // The helpers take the table first, so the side the number came from is carried by
                // the choice of helper. Here qq gets number-then-table and ale below gets
                // table-then-number. The table-by-table variant apm uses the same two helpers with
                // these cases swapped, so a change to either helper reaches both methods.
                value = qq(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 means the entry of a is itself neither a number nor a table; the right
                // operand is not examined for this entry.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = ale(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = avr(elementMat, rightMat);
              }
            }

            // Each result entry is set exactly once, at the position it was read from in a.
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
  /// Combines a and b entry by entry at matching positions and returns a new table. The result
  /// takes its shape from a alone, and b's dimensions are never read. b must therefore have at
  /// least a's rows and columns, since it is indexed at every position of a.
  /// </summary>
  internal static Lorrevex.MatVal apm(Lorrevex.MatVal a, Lorrevex.MatVal b)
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
            // b's entry is read before a's, and both are read before either is type-tested.
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = ald(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // The helper use mirrors apj with the cases swapped: ale takes number-then-table
                // and qq takes table-then-number, each given the table first.
                value = ale(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                // Code 2 is raised for a bad entry of a. b's entry at this position has already
                // been read but is not inspected.
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = qq(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = alf(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using avs, qu, alh and avt for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal apq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = avs(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // qu gets number-then-table here and alh gets table-then-number; apt uses the two
                // the other way round.
                value = qu(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alh(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = avt(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using alg, alh, qu and ali. b needs at least a's rows
  /// and columns.
  /// </summary>
  internal static Lorrevex.MatVal apt(Lorrevex.MatVal a, Lorrevex.MatVal b)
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alg(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alh takes number-then-table here, the case apq gives to qu.
                value = alh(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = qu(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = ali(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using avu, qy, alk and avv for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal apx(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = avu(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // qy gets number-then-table here and alk gets table-then-number; aqa uses the two
                // the other way round.
                value = qy(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alk(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = avv(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using alj, alk, qy and all. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alj(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alk takes number-then-table here, the case apx gives to qy.
                value = alk(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = qy(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = all(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using avw, rc, aln and avx for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqe(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = avw(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // rc gets number-then-table here and aln gets table-then-number; aqh uses the two
                // the other way round.
                value = rc(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = aln(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = avx(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using alm, aln, rc and alo. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alm(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // aln takes number-then-table here, the case aqe gives to rc.
                value = aln(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = rc(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = alo(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using avy, rg, alq and avz for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aql(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = avy(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // rg gets number-then-table here and alq gets table-then-number; aqo uses the two
                // the other way round.
                value = rg(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alq(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = avz(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using alp, alq, rg and alr. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alp(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alq takes number-then-table here, the case aql gives to rg.
                value = alq(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = rg(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = alr(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using awa, rk, alt and awb for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqs(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = awa(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // rk gets number-then-table here and alt gets table-then-number; aqv uses the two
                // the other way round.
                value = rk(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alt(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = awb(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using als, alt, rk and alu. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = als(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alt takes number-then-table here, the case aqs gives to rk.
                value = alt(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = rk(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = alu(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using awc, ro, alw and awd for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal aqz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = awc(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // ro gets number-then-table here and alw gets table-then-number; arc uses the two
                // the other way round.
                value = ro(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alw(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = awd(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using alv, alw, ro and alx. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alv(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alw takes number-then-table here, the case aqz gives to ro.
                value = alw(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = ro(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = alx(elementMat, rightMat);
              }
            }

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
  /// Same column-order walk, null-b rule and error codes as apj, using awe, ru, alz and awf for the
  /// four cases.
  /// </summary>
  internal static Lorrevex.MatVal arg(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int row, col;
    object value, element;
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
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = awe(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // ru gets number-then-table here and alz gets table-then-number; arj uses the two
                // the other way round.
                value = ru(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = alz(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = awf(elementMat, rightMat);
              }
            }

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
  /// Same position-by-position walk as apm, using aly, alz, ru and ama. b needs at least a's rows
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
            right = b.GetAt(row, col);
            element = a.GetAt(row, col);
            elementNum = element as Lorrevex.NumVal;
            if (elementNum != null)
            {
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = aly(elementNum, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                // alz takes number-then-table here, the case arg gives to ru.
                value = alz(rightMat, elementNum);
              }
            }
            else
            {
              elementMat = element as Lorrevex.MatVal;
              if (elementMat == null)
              {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                return result;
              }
              rightNum = right as Lorrevex.NumVal;
              if (rightNum != null)
              {
                value = ru(elementMat, rightNum);
              }
              else
              {
                rightMat = right as Lorrevex.MatVal;
                if (rightMat == null)
                {
                  Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                  return result;
                }
                value = ama(elementMat, rightMat);
              }
            }

            result.SetAt(row, col, value);
            row = row + 1;
          } while (row < rows);
        }

        col = col + 1;
      } while (col < cols);
    }

    return result;
  }
}
