/*
 * Supplies two kinds of helpers: fifteen dimension rules, wl through wz, which share one body and
 * take their result from the first Dim alone, and twelve cell maps that build a new MatVal by
 * combining matrix cells one at a time. The cell maps form four families, Dchisq, Dexp, Dgamma and
 * Dgeom, with three members each. In each family, one member pairs every cell with a single
 * operand, one does the same through mostly Swapped helpers, and one pairs the cells of two
 * matrices index by index. Every cell map sizes its result from its first argument and walks
 * columns outer, rows inner. Each cell goes to one of four helpers, chosen by whether each side is
 * a NumVal or a MatVal; any other content goes to AppException.Raise, and a null cell is stored if
 * Raise returns.
 */
using System;
using Lorrevex;
using Mpl.Run;
partial class Module1
{
  /// <summary>
  /// Returns dim unchanged when it equals Dim.identity, and otherwise returns whatever Dim.Id(dim,
  /// 2) gives. other never shapes the return value; it only decides whether Dim.Id is first called
  /// on it with 1. For example, wl(Dim.identity, d) with d not identity calls Dim.Id(d, 1) and then
  /// returns Dim.identity without calling Dim.Id on dim.
  /// </summary>
  internal static Dim wl(Dim dim, Dim other)
  {
Dim result;

    // This test looks at other alone. When other equals Dim.identity, the method makes one Dim.Id
    // call if dim is not identity, and none if both are identity.
    if (other != Dim.identity)
      Dim.Id(other, 1);
    // The identity test comes before any call on dim, so an identity input is handed back as the
    // same value and Dim.Id(dim, 2) is skipped.
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Runs the same steps as wl: an optional Dim.Id call on other with 1, then identity passthrough
  /// or Dim.Id(dim, 2) for dim, always in that order.
  /// </summary>
  internal static Dim wm(Dim dim, Dim other)
  {
Dim result;

    // The call on other always comes first, so whatever Dim.Id does with other happens before dim
    // is examined.
    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl and wm: dim alone selects between passthrough and Dim.Id(dim, 2).
  /// </summary>
  internal static Dim wn(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl. A call with two non-identity arguments makes two Dim.Id calls, the first
  /// with 1 on other and the second with 2 on dim.
  /// </summary>
  internal static Dim wo(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. Only the value of dim reaches the caller.
  /// </summary>
  internal static Dim wp(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl: other is handed to Dim.Id with 1 only when it is not Dim.identity.
  /// </summary>
  internal static Dim wq(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. Dim.identity as dim is returned directly, whatever other is.
  /// </summary>
  internal static Dim wr(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl. The return value comes from dim alone, through passthrough or Dim.Id(dim,
  /// 2).
  /// </summary>
  internal static Dim ws(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. Both Dim.Id calls are skipped when both arguments equal Dim.identity.
  /// </summary>
  internal static Dim wt(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl. The optional call on other with 1 precedes any work on dim.
  /// </summary>
  internal static Dim wu(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. A non-identity dim is always passed through Dim.Id with 2.
  /// </summary>
  internal static Dim wv(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl. Passing Dim.identity as other means Dim.Id is called at most once, on dim.
  /// </summary>
  internal static Dim ww(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. The second argument affects only which calls are made, never which value
  /// comes back.
  /// </summary>
  internal static Dim wx(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same steps as wl: identity dim comes back as itself, and any other dim goes through
  /// Dim.Id(dim, 2).
  /// </summary>
  internal static Dim wy(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same body as wl. wz, like every other rule here, calls Dim.Id on other before it decides about
  /// dim.
  /// </summary>
  internal static Dim wz(Dim dim, Dim other)
  {
Dim result;

    if (other != Dim.identity)
      Dim.Id(other, 1);
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Combines every cell of matrix with the one operand into a new matrix of the same shape, and
  /// only the result is written. Cells and operand may each be a number or a vector, which gives
  /// four cases: number-number DchisqScalars, number-vector DchisqVectorScalarSwapped, vector-number DchisqVectorScalar, vector-vector DchisqVectors.
  /// </summary>
  internal static MatVal aaj(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The result's size comes from matrix alone; operand does not affect how many cells are
    // produced.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    // A fresh MatVal receives every result, while matrix itself is only read here, through GetAt.
    result = new MatVal(rows, cols);
    {
      // Columns form the outer loop and rows the inner one. A 2x3 matrix is therefore visited at
      // (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
      col = 0;
      // A do-while would run its body once even at zero, so this guard makes a matrix with no
      // columns return the empty result without reading a cell.
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            // The same guard applies to rows: with rows equal to 0, no cell is read and the result
            // stays an empty 0-by-cols MatVal.
            if (0 < rows)
            {
              do
              {
                // A cell is typed object because it may hold a NumVal or a MatVal. The tests below
                // pick one of four helpers from the pair of runtime types.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  // A null operand fails both this test and the MatVal test, so it ends in the
                  // Raise branch below.
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers go to DchisqScalars, cell first and operand second. aap uses the
                    // same helper for two number cells.
                    value = DchisqScalars(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The vector goes first even though it is the operand. DchisqVectorScalarSwapped always takes
                    // (vector, number), and aam calls it the other way round, with the cell's
                    // vector and the operand number.
                    value = DchisqVectorScalarSwapped(vectorOperand, scalarElement);
                  }
                  else
                  {
                    // If Raise returns instead of throwing, the null assigned next is what gets
                    // stored in this cell.
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // A vector cell with a number operand is the only case here that reaches
                    // DchisqVectorScalar, with no width check on the cell.
                    value = DchisqVectorScalar(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = DchisqVectors(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // Any other cell content, null included, ends here. This Raise passes 1, whereas
                  // the operand-side failures above pass 2.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // Each result lands at the same row and column it was read from, so the output
                // keeps the input's layout.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    // The returned matrix always has the same row and column counts as matrix, even when every
    // cell failed.
    return result;
  }

  /// <summary>
  /// Same shape, order and empty-matrix rule as aaj, but with the helpers DchisqScalarsSwapped, DchisqVectorScalar3, DchisqVectorScalarSwapped and DchisqVectorsSwapped. Of
  /// the vector cases, only number-cell with vector-operand checks the width here.
  /// </summary>
  internal static MatVal aam(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // As in aaj, the result takes matrix's shape. A zero row or column count returns it without
    // visiting any cell.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // Cells are read in the same column-major order as aaj, so the helpers run in that
                // order too.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Number-number cells use DchisqScalarsSwapped, where aaj uses DchisqScalars
                    // with the same argument order.
                    value = DchisqScalarsSwapped(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // A vector here must be a single column, so a 3x2 operand is reported before
                    // DchisqVectorScalar3. No else follows, so DchisqVectorScalar3 still runs if Raise returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // Example: a 4x1 operand passes the check and reaches DchisqVectorScalar3 as
                    // (operand, cell number).
                    value = DchisqVectorScalar3(vectorOperand, scalarElement);
                  }
                  else
                  {
                    // In aam, an operand of neither type raises with 1 and a cell of neither type
                    // raises with 2, the reverse of the pairing in aaj.
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // This is the same DchisqVectorScalarSwapped that aaj uses, again with the vector first.
                    value = DchisqVectorScalarSwapped(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Vector-vector cells go to DchisqVectorsSwapped without a width check in this method.
                    value = DchisqVectorsSwapped(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 2);
                  value = null;
                }
                // A null value is stored whenever one of the type-mismatch Raise calls above
                // returns.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    // The result has matrix's size whatever the operand was.
    return result;
  }

  /// <summary>
  /// Pairs left and right cell by cell through the Dchisq helpers. Only the two mixed number/vector
  /// combinations check vector width.
  /// </summary>
  internal static MatVal aap(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

    // Rows and columns come only from left. right is read at the same indices, and its own size is
    // never checked here.
    int rows = left.Data.m_rows;
    int cols = left.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // At each index, right is read before left, and both reads happen before any type
                // test.
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    // Two number cells use DchisqScalars with left first, the same helper aaj uses
                    // for a number cell with a number operand.
                    value = DchisqScalars(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // Only the mixed number/vector cases check width. In the vector-vector case
                    // both cells go to DchisqVectors unchecked here.
                    if (rightVector.Data.m_cols != 1)
                    {
                      // The test counts columns only. A 5x1 cell passes, a 1x5 cell with five
                      // columns is reported, and a cell with no rows but one column also passes.
                      AppException.Raise("must be vector", 2);
                    }
                    // Each mixed case has its own helper, DchisqVectorScalarSwapped2 here and DchisqVectorScalar2 below, and both take the
                    // vector first. Which side the number came from is carried by the choice of
                    // helper, not by argument order.
                    value = DchisqVectorScalarSwapped2(rightVector, leftScalar);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (leftElement is MatVal)
                {
                  MatVal leftVector = (MatVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    if (leftVector.Data.m_cols != 1)
                    {
                      // Raise passes 1 when the left cell is too wide and 2 when the right cell
                      // is, so the code tracks which side failed.
                      AppException.Raise("must be vector", 1);
                    }
                    // Example: a 3x1 left cell with a number right cell runs
                    // DchisqVectorScalar2(leftVector, rightScalar).
                    value = DchisqVectorScalar2(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // This is the same DchisqVectors that aaj uses for a vector cell with a vector operand.
                    value = DchisqVectors(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A left cell of neither type is reported before the right cell's type is looked
                  // at, although the right cell has already been read.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // Every index of left receives one value, either a helper result or null after a
                // returning Raise.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aaj with DexpScalars, DexpVectorScalarSwapped, DexpVectorScalar and DexpVectors. No width check is made here on either mixed case.
  /// </summary>
  internal static MatVal aat(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix, and an empty matrix yields an empty result with no helper call.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // The same four-way split as aaj: the runtime types of cell and operand choose
                // among the Dexp helpers.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // DexpScalars also serves two number cells in aaz, always with the left or
                    // cell number first.
                    value = DexpScalars(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // DexpVectorScalarSwapped takes (vector, number); aaw calls it with the cell's vector and the
                    // operand number.
                    value = DexpVectorScalarSwapped(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Among the methods here, only aat calls DexpVectorScalar, and it does so
                    // without checking the cell's width.
                    value = DexpVectorScalar(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Vector-vector cells go to DexpVectors, which aaz also uses.
                    value = DexpVectors(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // Cells that are neither NumVal nor MatVal, including null, raise with 1 and
                  // leave a null result if Raise returns.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // The value is written at the index it was read from, so the layout of matrix
                // carries over to the result.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aam with DexpScalarsSwapped, DexpVectorScalar4, DexpVectorScalarSwapped and DexpVectorsSwapped. Only number-cell with vector-operand checks
  /// that the operand is one column wide.
  /// </summary>
  internal static MatVal aaw(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // As with aam, the result matches matrix's shape, and the loops below do nothing when either
    // count is 0.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // Cells go column by column, rows inner, as in every cell map here.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers go to DexpScalarsSwapped here, whereas aat sends the same pair
                    // in the same order to DexpScalars.
                    value = DexpScalarsSwapped(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before DexpVectorScalar4. No else follows, so DexpVectorScalar4 still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // Example: a 2x1 operand passes the width test and is handed to
                    // DexpVectorScalar4 together with the cell's number.
                    value = DexpVectorScalar4(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // This is the same DexpVectorScalarSwapped that aat uses, with the vector first.
                    value = DexpVectorScalarSwapped(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // A vector cell with a vector operand goes to DexpVectorsSwapped, cell first,
                    // with no width check on either side.
                    value = DexpVectorsSwapped(vectorElement, vectorOperand);
                  }
                  else
                  {
                    // In aaw, an operand of neither type raises with 1, while a cell of neither
                    // type, below, raises with 2.
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 2);
                  value = null;
                }
                // The result gets exactly one write per index, in the same column-major order as
                // the reads.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Like aap but with DexpScalars, DexpVectorScalarSwapped2, DexpVectorScalar2 and DexpVectors. right is read at every index of left, so it must be at
  /// least as large.
  /// </summary>
  internal static MatVal aaz(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

    // Only left's counts size the result; right's own size is never compared with them.
    int rows = left.Data.m_rows;
    int cols = left.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // right is read first at each index, then left. Both are read even when the left
                // cell will fail its type test.
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    // Two number cells use DexpScalars, left first, matching aat's number-number
                    // case.
                    value = DexpScalars(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only where one side is a number; vector-vector
                    // cells go to DexpVectors unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      // A right-side width failure raises with 2, and the matching left-side check
                      // below raises with 1.
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; DexpVectorScalarSwapped2 and DexpVectorScalar2 tell apart which side held the number.
                    value = DexpVectorScalarSwapped2(rightVector, leftScalar);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (leftElement is MatVal)
                {
                  MatVal leftVector = (MatVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    if (leftVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 1);
                    }
                    // Example: a 2x1 left cell with a number right cell runs
                    // DexpVectorScalar2(leftVector, rightScalar); a 2x3 left cell is reported
                    // first.
                    value = DexpVectorScalar2(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // Two vector cells go to DexpVectors left first, with neither width checked
                    // here.
                    value = DexpVectors(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A left cell of neither type is reported here with 1, whatever the right cell
                  // held.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // The result cell is written at the same row and column from which both inputs
                // were read.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aaj with DgammaScalars, DgammaVectorScalarSwapped, DgammaVectorScalar and DgammaVectors. Neither mixed case checks width here.
  /// </summary>
  internal static MatVal abd(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape is copied from matrix; a matrix with zero rows or columns returns an equally empty
    // result.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // The cell type, then the operand type, picks one of the four Dgamma helpers.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers go to DgammaScalars, cell first, the same helper abj uses for
                    // two number cells.
                    value = DgammaScalars(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // DgammaVectorScalarSwapped takes (vector, number) and is shared with abg.
                    value = DgammaVectorScalarSwapped(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // A vector cell with a number operand reaches DgammaVectorScalar with no width
                    // check on the cell.
                    value = DgammaVectorScalar(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Two vectors go to DgammaVectors, cell first, the same helper abj uses.
                    value = DgammaVectors(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A null or foreign cell raises with 1; operand-side failures in abd raise with
                  // 2.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // Every index of matrix receives exactly one value in the result.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aam with DgammaScalarsSwapped, DgammaVectorScalar4, DgammaVectorScalarSwapped and DgammaVectorsSwapped. Only number-cell with vector-operand checks
  /// width.
  /// </summary>
  internal static MatVal abg(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // As in aam and aaw, matrix fixes the result's size, and the loops are skipped when either
    // count is 0.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // Cells are visited column-major, rows inner.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers use DgammaScalarsSwapped here, while abd sends the same pair to
                    // DgammaScalars.
                    value = DgammaScalarsSwapped(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before DgammaVectorScalar4. No else follows, so DgammaVectorScalar4 still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // Example: a 6x1 operand passes the test and reaches DgammaVectorScalar4 as
                    // (operand, cell number).
                    value = DgammaVectorScalar4(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // This is the same DgammaVectorScalarSwapped that abd uses, with the vector first.
                    value = DgammaVectorScalarSwapped(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Two vectors reach DgammaVectorsSwapped with the cell first and no width
                    // check in this method.
                    value = DgammaVectorsSwapped(vectorElement, vectorOperand);
                  }
                  else
                  {
                    // As in aam and aaw, an operand of neither type raises with 1 and a cell of
                    // neither type raises with 2.
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 2);
                  value = null;
                }
                // The stored value is null only when one of the type-mismatch Raise calls above
                // returned.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Like aap but with DgammaScalars, DgammaVectorScalarSwapped2, DgammaVectorScalar2 and DgammaVectors. The shape comes from left, so right must cover every
  /// index of left.
  /// </summary>
  internal static MatVal abj(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

    // left alone decides the result's size; right is indexed with the same row and col without a
    // size comparison.
    int rows = left.Data.m_rows;
    int cols = left.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // right's cell is fetched before left's at every index.
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    // Two number cells use DgammaScalars with left first, as abd does for a number
                    // cell with a number operand.
                    value = DgammaScalars(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only in the mixed cases; vector-vector cells go
                    // to DgammaVectors unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      // A right cell with more than one column raises with 2. A left cell of that
                      // kind, checked further down, raises with 1.
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; DgammaVectorScalarSwapped2 and DgammaVectorScalar2 tell apart which side held the number.
                    value = DgammaVectorScalarSwapped2(rightVector, leftScalar);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (leftElement is MatVal)
                {
                  MatVal leftVector = (MatVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    if (leftVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 1);
                    }
                    // Example: a 4x1 left cell with a number right cell runs
                    // DgammaVectorScalar2(leftVector, rightScalar).
                    value = DgammaVectorScalar2(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // Vector pairs go to DgammaVectors left first, unchecked for width.
                    value = DgammaVectors(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A left cell of neither type is reported before the right cell's type is
                  // examined.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // One write per index of left, in column-major order.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aaj with DgeomScalars, DgeomVectorScalarSwapped, DgeomVectorScalar and DgeomVectors. Neither mixed case checks width here.
  /// </summary>
  internal static MatVal abn(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // Like the other single-operand maps, the result copies matrix's row and column counts, and an
    // empty matrix skips all work.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // The cell's runtime type, then the operand's, selects among the Dgeom helpers.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers go to DgeomScalars, cell first, the same helper abt uses for two
                    // number cells.
                    value = DgeomScalars(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // DgeomVectorScalarSwapped takes (vector, number) and is shared with abq.
                    value = DgeomVectorScalarSwapped(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // A vector cell with a number operand goes to DgeomVectorScalar with no width
                    // check here.
                    value = DgeomVectorScalar(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Two vectors go to DgeomVectors, the helper abt also uses for vector pairs.
                    value = DgeomVectors(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A null or foreign cell raises with 1, while the operand-side failures above
                  // raise with 2.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // The result cell sits at the same index as its source cell.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Same pattern as aam with DgeomScalarsSwapped, DgeomVectorScalar4, DgeomVectorScalarSwapped and DgeomVectorsSwapped. Only number-cell with vector-operand checks
  /// width.
  /// </summary>
  internal static MatVal abq(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // matrix sets the result's size, and zero rows or columns return an empty result without
    // calling any helper.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // The column-major walk matches every other cell map here.
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // Two numbers use DgeomScalarsSwapped, where abn passes the same pair to
                    // DgeomScalars.
                    value = DgeomScalarsSwapped(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before DgeomVectorScalar4. No else follows, so DgeomVectorScalar4 still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // Example: a 3x1 operand passes the test and goes to DgeomVectorScalar4
                    // together with the cell's number.
                    value = DgeomVectorScalar4(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    // This is the same DgeomVectorScalarSwapped that abn uses, with the vector first.
                    value = DgeomVectorScalarSwapped(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Two vectors reach DgeomVectorsSwapped, cell first, without a width check in
                    // this method.
                    value = DgeomVectorsSwapped(vectorElement, vectorOperand);
                  }
                  else
                  {
                    // An operand of neither type raises with 1 here, and a foreign cell below
                    // raises with 2.
                    AppException.Raise("must be a scalar or a vector", 1);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 2);
                  value = null;
                }
                // A null is stored only when a type-mismatch Raise returned.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

  /// <summary>
  /// Like aap but with DgeomScalars, DgeomVectorScalarSwapped2, DgeomVectorScalar2 and DgeomVectors. The shape comes from left, so right must cover every
  /// index of left.
  /// </summary>
  internal static MatVal abt(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

    // The size comes from left only; right must supply a cell at every index of left.
    int rows = left.Data.m_rows;
    int cols = left.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      if (0 < cols)
      {
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                // At each index, right is read before left.
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    // Two number cells use DgeomScalars, left first, matching abn's number-number
                    // case.
                    value = DgeomScalars(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only in the mixed cases; vector-vector cells go
                    // to DgeomVectors unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      // A too-wide right cell raises with 2, and a too-wide left cell below raises
                      // with 1.
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; DgeomVectorScalarSwapped2 and DgeomVectorScalar2 tell apart which side held the number.
                    value = DgeomVectorScalarSwapped2(rightVector, leftScalar);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else if (leftElement is MatVal)
                {
                  MatVal leftVector = (MatVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    if (leftVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 1);
                    }
                    // Example: a 5x1 left cell with a number right cell runs
                    // DgeomVectorScalar2(leftVector, rightScalar); a 5x2 left cell is reported
                    // first.
                    value = DgeomVectorScalar2(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // Vector pairs go to DgeomVectors, left first, with no width check on either
                    // side.
                    value = DgeomVectors(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  // A left cell of neither type, null included, raises with 1 regardless of the
                  // right cell.
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // Each index of left gets exactly one value, written at the index both inputs were
                // read from.
                result.SetAt(row, col, value);
                row = row + 1;
              } while (row < rows);
            }
          }
          col = col + 1;
        } while (col < cols);
      }
    }
    return result;
  }

}
