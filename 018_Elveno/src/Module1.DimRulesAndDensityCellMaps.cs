using System;
using Lorrevex;
using Mpl.Run;
partial class Module1
{
  /// <summary>
  /// Returns dim's dimension and only checks other. Both tests compare references through Object,
  /// so only the shared Dim.identity instance skips Dim.Id; an equal but separate instance still
  /// goes through it.
  /// </summary>
  internal static Dim wl(Dim dim, Dim other)
  {
Dim result;

    // The return value is discarded, so this call runs only for its effect and other never changes
    // the result.
    if (other != Dim.identity)
      Dim.Id(other, 1);
    // Identity is returned as is, without a call to Dim.Id.
    if (dim == Dim.identity)
      result = (dim);
    else
      result = Dim.Id(dim, 2);
    return result;
  }

  /// <summary>
  /// Same rule as wl: dim passes through, other is only checked.
  /// </summary>
  internal static Dim wm(Dim dim, Dim other)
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// Same rule as wl: dim passes through, other is only checked.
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
  /// four cases: number-number qk, number-vector qm, vector-number ql, vector-vector qn.
  /// </summary>
  internal static MatVal aaj(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix alone. With zero rows or zero columns the loops never run, and
    // an empty result of that shape is returned.
    int rows = matrix.Data.m_rows;
    int cols = matrix.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      // A do-while body runs once before its test, so without this guard an empty matrix would
      // still be read at row 0, column 0.
      if (0 < cols)
      {
        // The order is column-major, with all rows of one column before the next column, so the
        // first bad cell reported is the first in that order.
        do
        {
          {
            row = 0;
            if (0 < rows)
            {
              do
              {
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = qk(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The vector goes first even though it is the operand. qm always takes
                    // (vector, number), and aam calls it the other way round, with the cell's
                    // vector and the operand number.
                    value = qm(vectorOperand, scalarElement);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    // The null only satisfies C# definite assignment of value. If Raise returns,
                    // this null is what gets stored in the cell.
                    value = null;
                  }
                }
                else if (element is MatVal)
                {
                  MatVal vectorElement = (MatVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = ql(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = qn(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // Each cell of the result is written exactly once, in the same position it was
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

  /// <summary>
  /// Same shape, order and empty-matrix rule as aaj, but with the helpers ala, anm, qm and alc. Of
  /// the vector cases, only number-cell with vector-operand checks the width here.
  /// </summary>
  internal static MatVal aam(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix alone; a 0-by-n or n-by-0 input returns an empty result.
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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = ala(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // A vector here must be a single column, so a 3x2 operand is reported before
                    // anm. No else follows, so anm still runs if Raise returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    value = anm(vectorOperand, scalarElement);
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
                    // This is the same qm that aaj uses, again with the vector first.
                    value = qm(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Vector-vector cells go to alc without a width check in this method.
                    value = alc(vectorElement, vectorOperand);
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
  /// Combines left and right cell by cell. The shape comes from left only, and right is read at
  /// every index of left, so right needs at least left's rows and columns. For example, with a 2x3
  /// left, right is read at rows 0..1 and columns 0..2.
  /// </summary>
  internal static MatVal aap(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

    int rows = left.Data.m_rows;
    int cols = left.Data.m_cols;
    result = new MatVal(rows, cols);
    {
      col = 0;
      // Same guard as aaj: it stops the do-while from reading cell (0,0) of an empty matrix.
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
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    value = qk(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // Only the mixed number/vector cases check width. In the vector-vector case
                    // both cells go to qn unchecked here.
                    if (rightVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // Each mixed case has its own helper, tu here and tt below, and both take the
                    // vector first. Which side the number came from is carried by the choice of
                    // helper, not by argument order.
                    value = tu(rightVector, leftScalar);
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
                    value = tt(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // This is the same qn that aaj uses for a vector cell with a vector operand.
                    value = qn(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
                // The result cell takes whatever the helper returned; left and right are only
                // read.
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
  /// Same pattern as aaj with qo, qq, qp and qr. No width check is made here on either mixed case.
  /// </summary>
  internal static MatVal aat(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix alone; empty input gives an empty result.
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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = qo(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // qq takes (vector, number); aaw calls it with the cell's vector and the
                    // operand number.
                    value = qq(vectorOperand, scalarElement);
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
                    value = qp(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // Vector-vector cells go to qr, which aaz also uses.
                    value = qr(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
  /// Same pattern as aam with ald, ano, qq and alf. Only number-cell with vector-operand checks
  /// that the operand is one column wide.
  /// </summary>
  internal static MatVal aaw(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = ald(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before ano. No else follows, so ano still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    value = ano(vectorOperand, scalarElement);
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
                    // This is the same qq that aat uses, with the vector first.
                    value = qq(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = alf(vectorElement, vectorOperand);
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
  /// Like aap but with qo, tx, tw and qr. right is read at every index of left, so it must be at
  /// least as large.
  /// </summary>
  internal static MatVal aaz(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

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
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    value = qo(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only where one side is a number; vector-vector
                    // cells go to qr unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; tx and tw tell apart which side held the number.
                    value = tx(rightVector, leftScalar);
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
                    value = tw(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    value = qr(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
  /// Same pattern as aaj with qs, qu, qt and qv. Neither mixed case checks width here.
  /// </summary>
  internal static MatVal abd(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix alone; empty input gives an empty result.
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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = qs(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // qu takes (vector, number) and is shared with abg.
                    value = qu(vectorOperand, scalarElement);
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
                    value = qt(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = qv(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
  /// Same pattern as aam with alg, anq, qu and ali. Only number-cell with vector-operand checks
  /// width.
  /// </summary>
  internal static MatVal abg(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = alg(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before anq. No else follows, so anq still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    value = anq(vectorOperand, scalarElement);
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
                    // This is the same qu that abd uses, with the vector first.
                    value = qu(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = ali(vectorElement, vectorOperand);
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
  /// Like aap but with qs, ua, tz and qv. The shape comes from left, so right must cover every
  /// index of left.
  /// </summary>
  internal static MatVal abj(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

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
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    value = qs(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only in the mixed cases; vector-vector cells go
                    // to qv unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; ua and tz tell apart which side held the number.
                    value = ua(rightVector, leftScalar);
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
                    value = tz(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    value = qv(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
  /// Same pattern as aaj with qw, qy, qx and qz. Neither mixed case checks width here.
  /// </summary>
  internal static MatVal abn(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

    // The shape comes from matrix alone; empty input gives an empty result.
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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = qw(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // qy takes (vector, number) and is shared with abq.
                    value = qy(vectorOperand, scalarElement);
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
                    value = qx(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = qz(vectorElement, vectorOperand);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
  /// Same pattern as aam with alj, ans, qy and all. Only number-cell with vector-operand checks
  /// width.
  /// </summary>
  internal static MatVal abq(MatVal matrix, NumVal operand)
  {
MatVal result;
int row, col;
object value;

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
                object element = matrix.GetAt(row, col);
                if (element is NumVal)
                {
                  NumVal scalarElement = (NumVal)element;
                  if (operand is NumVal)
                  {
                    NumVal scalarOperand = operand;
                    value = alj(scalarElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    // The width is checked before ans. No else follows, so ans still runs if Raise
                    // returns.
                    if (vectorOperand.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    value = ans(vectorOperand, scalarElement);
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
                    // This is the same qy that abn uses, with the vector first.
                    value = qy(vectorElement, scalarOperand);
                  }
                  else if ((object)operand is MatVal)
                  {
                    MatVal vectorOperand = (object)operand as MatVal;
                    value = all(vectorElement, vectorOperand);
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
  /// Like aap but with qw, ud, uc and qz. The shape comes from left, so right must cover every
  /// index of left.
  /// </summary>
  internal static MatVal abt(MatVal left, MatVal right)
  {
MatVal result;
int row, col;
object value;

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
                object rightElement = right.GetAt(row, col);
                object leftElement = left.GetAt(row, col);
                if (leftElement is NumVal)
                {
                  NumVal leftScalar = (NumVal)leftElement;
                  if (rightElement is NumVal)
                  {
                    NumVal rightScalar = (NumVal)rightElement;
                    value = qw(leftScalar, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    // A single column is required only in the mixed cases; vector-vector cells go
                    // to qz unchecked.
                    if (rightVector.Data.m_cols != 1)
                    {
                      AppException.Raise("must be vector", 2);
                    }
                    // The vector is passed first; ud and uc tell apart which side held the number.
                    value = ud(rightVector, leftScalar);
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
                    value = uc(leftVector, rightScalar);
                  }
                  else if (rightElement is MatVal)
                  {
                    MatVal rightVector = (MatVal)rightElement;
                    value = qz(leftVector, rightVector);
                  }
                  else
                  {
                    AppException.Raise("must be a scalar or a vector", 2);
                    value = null;
                  }
                }
                else
                {
                  AppException.Raise("must be a scalar or a vector", 1);
                  value = null;
                }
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
