/*
 * Combines two matrices cell by cell: arr and arv are identical walks that differ only in the
 * helpers they call for each pair. For every position of a, the cells of a and b are typed as
 * scalar or matrix, and the pair is sent to a scalar-scalar, scalar-vector, vector-scalar or
 * vector-matrix helper. In the mixed pairs the vector must have one column. Results fill a new
 * matrix shaped like a. asa separately tests whether a value is a real scalar that vo maps to zero
 * and, if so, reports it as an int.
 */
using System.Runtime.InteropServices;
using Lorrevex;

using Mpl;
using Mpl.Run;

internal partial class Module1 {

internal static MatVal arr(MatVal a, MatVal b) {
int row, col;
object item;
MatVal leftVec, rightVec;
NumVal leftNum;
object rightCell;
MatVal rightMat;
NumVal rightScalar, rightNum;
object leftCell;
// The output shape comes from a alone, and b is read at the same (row, col) positions.
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
MatVal result = new MatVal(rows, cols);

// The outer loop runs over columns and the inner loop over rows, so cells are visited column by
// column. An a with zero rows or columns yields an empty result.
col = 0;
if (0 < cols) { 
  do { 
    row = 0;
    if (0 < rows) { 
      do { 
        rightCell = b.GetAt(row, col);
        leftCell = a.GetAt(row, col);
        leftNum = leftCell as NumVal;
        if (leftNum != null) {
          rightNum = rightCell as NumVal;
          if (rightNum != null) {
            item = arl(leftNum, rightNum);
          }
          else {
            rightVec = rightCell as MatVal;
            if (rightVec == null) {
              AppException.Raise("must be a scalar or a vector", 1U);
            }
            if (rightVec.Data.m_cols != 1) {
              AppException.Raise("must be vector", 2U);
            }
            // The vector goes first and the scalar second, so aoy receives its operands in the
            // reverse of their cell order.
            item = aoy(rightVec, leftNum);
          }
        }
        else {
          leftVec = leftCell as MatVal;
          if (leftVec != null) {
            rightScalar = rightCell as NumVal;
            if (rightScalar != null) {
              if (leftVec.Data.m_cols != 1) {
                AppException.Raise("must be vector", 2U);
              }
              item = aqq(leftVec, rightScalar);
            }
            else {
              rightMat = rightCell as MatVal;
              if (rightMat == null) {
                AppException.Raise("must be a scalar or a vector", 1U);
              }
              // In this vector-with-matrix case, unlike the scalar pairings, no one-column check
              // is made on either operand.
              item = arm(leftVec, rightMat);
            }
          }
          else {
            AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        result.SetAt(row, col, item);
        row = row + 1;
      } while ( row < rows );
    }
    col = col + 1;
  } while ( col < cols );
}
return result;

}

internal static MatVal arv(MatVal a, MatVal b) {
int row, col;
object item;
MatVal leftVec, rightVec;
NumVal leftNum;
object rightCell;
MatVal rightMat;
NumVal rightScalar, rightNum;
object leftCell;
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
MatVal result = new MatVal(rows, cols);

col = 0;
if (0 < cols) { 
  do { 
    row = 0;
    if (0 < rows) { 
      do { 
        rightCell = b.GetAt(row, col);
        leftCell = a.GetAt(row, col);
        leftNum = leftCell as NumVal;
        if (leftNum != null) {
          rightNum = rightCell as NumVal;
          if (rightNum != null) {
            item = arn(leftNum, rightNum);
          }
          else {
            rightVec = rightCell as MatVal;
            if (rightVec == null) {
              AppException.Raise("must be a scalar or a vector", 1U);
            }
            if (rightVec.Data.m_cols != 1) {
              AppException.Raise("must be vector", 2U);
            }
            // As in arr, the vector is passed before the scalar.
            item = apb(rightVec, leftNum);
          }
        }
        else {
          leftVec = leftCell as MatVal;
          if (leftVec != null) {
            rightScalar = rightCell as NumVal;
            if (rightScalar != null) {
              if (leftVec.Data.m_cols != 1) {
                AppException.Raise("must be vector", 2U);
              }
              item = aqs(leftVec, rightScalar);
            }
            else {
              rightMat = rightCell as MatVal;
              if (rightMat == null) {
                AppException.Raise("must be a scalar or a vector", 1U);
              }
              item = aro(leftVec, rightMat);
            }
          }
          else {
            AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        result.SetAt(row, col, item);
        row = row + 1;
      } while ( row < rows );
    }
    col = col + 1;
  } while ( col < cols );
}
return result;

}

/// <summary>
/// U1 marshals the result as a single byte.
/// </summary>
[return:MarshalAs(UnmanagedType.U1)]
internal unsafe static bool asa(object v, int* ret) {
NumVal num = v as NumVal;
if (num == null) {
  return false;
}
// Any nonzero imaginary part rejects the value as an integer.
if (num.Data.ip != 0.0) {
  return false;
}
if (vo(num.Data.rp) != 0) {
  return false;
}
// A null ret makes this a pure test, and the integer is written only when a pointer is supplied.
if (ret != null) {
  *ret = NumVal.asInt(v);
}
return true;

}

}
