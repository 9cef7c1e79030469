using Mpl.Run;
internal partial class Module1
{
/// <summary>
/// Applies one binary operation to every entry of matrix against operand and returns a new matrix
/// of the same shape. A scalar entry with a scalar operand goes to QchisqScalars, and with a matrix operand to
/// QchisqVectorScalarSwapped. A nested-matrix entry goes to QchisqVectorScalar or QchisqVectors. An entry of any other type raises against argument
/// 1, and an operand of any other type raises against argument 2.
/// </summary>
internal static Lorrevex.MatVal afu(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 // Columns are the outer loop and rows the inner one, so the first failing entry in column-major
 // order decides which error is raised. With zero rows or columns the body never runs, so an
 // operand of the wrong type goes unreported and an empty result comes back.
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QchisqScalars(elementNum,operandNum);
    } else if (operandMat != null) {
     // The operand matrix is passed first and the scalar entry second, the reverse of the
     // scalar-scalar call above. This form applies no single-column check to the operand.
     value = QchisqVectorScalarSwapped(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     // value is unassigned on this path, so the method has to leave before the set call. If Raise
     // returns, the caller gets a partly filled result.
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QchisqVectorScalar(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QchisqVectors(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   // Each cell is written once. Cells after a raised error stay as the constructor left them.
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Second form of the scheme. A scalar entry against a matrix operand needs a single-column
/// operand. A nested-matrix entry against a scalar operand reuses QchisqVectorScalarSwapped, the routine afu uses for a
/// scalar entry against a matrix operand, with the matrix first in both. Errors here name the
/// operand as argument 1 and the entry as argument 2, the reverse of afu.
/// </summary>
internal static Lorrevex.MatVal afx(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QchisqScalarsSwapped(elementNum,operandNum);
    } else if (operandMat != null) {
     // This is checked on every scalar entry rather than once, so if the matrix has no scalar
     // entries, a multi-column operand is never rejected. Example: a 3×1 operand passes and a 3×2
     // raises "must be vector" for argument 2.
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QchisqVectorScalar4(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     // Same routine and argument order as the call for a scalar entry against a matrix operand in
     // afu.
     value = QchisqVectorScalarSwapped(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QchisqVectorsSwapped(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",2);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Pairs matrix with other cell by cell and sizes both by matrix, so other must have at least as
/// many rows and columns. Scalar-scalar and matrix-matrix pairs use QchisqScalars and QchisqVectors, as afu does, so
/// those results match afu's. In a mixed pair the matrix side must be a single column before QchisqVectorScalarSwapped2 or
/// QchisqVectorScalar2 is called.
/// </summary>
internal static Lorrevex.MatVal aga(Lorrevex.MatVal matrix,Lorrevex.MatVal other) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object otherElement = other.GetAt(row,col);
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   Lorrevex.NumVal otherNum = otherElement as Lorrevex.NumVal;
   Lorrevex.MatVal otherMat = otherElement as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (otherNum != null) {
     value = QchisqScalars(elementNum,otherNum);
    } else if (otherMat != null) {
     // Example: a 3×1 entry of other paired with a scalar is accepted, and a 1×3 one raises "must
     // be vector" for argument 2.
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QchisqVectorScalarSwapped2(otherMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (otherNum != null) {
     // Here the nested entry of matrix is the vector side, so the error names argument 1.
     if (elementMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",1);
      return result;
     }
     value = QchisqVectorScalar2(elementMat,otherNum);
    } else if (otherMat != null) {
     // When both entries are matrices, neither side gets a column check.
     value = QchisqVectors(elementMat,otherMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afu. It uses QexpScalars for two scalars, QexpVectorScalarSwapped and QexpVectorScalar for a scalar against a matrix, and QexpVectors
/// for two matrices.
/// </summary>
internal static Lorrevex.MatVal age(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QexpScalars(elementNum,operandNum);
    } else if (operandMat != null) {
     value = QexpVectorScalarSwapped(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QexpVectorScalar(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QexpVectors(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses QexpVectorScalarSwapped, which age uses for
/// a scalar entry against a matrix operand.
/// </summary>
internal static Lorrevex.MatVal agh(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QexpScalarsSwapped(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QexpVectorScalar4(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QexpVectorScalarSwapped(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QexpVectorsSwapped(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",2);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as aga, sharing QexpScalars and QexpVectors with age so those pairs match age. QexpVectorScalarSwapped2 and QexpVectorScalar2 take the
/// mixed pairs after the single-column check.
/// </summary>
internal static Lorrevex.MatVal agk(Lorrevex.MatVal matrix,Lorrevex.MatVal other) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object otherElement = other.GetAt(row,col);
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   Lorrevex.NumVal otherNum = otherElement as Lorrevex.NumVal;
   Lorrevex.MatVal otherMat = otherElement as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (otherNum != null) {
     value = QexpScalars(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QexpVectorScalarSwapped2(otherMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (otherNum != null) {
     if (elementMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",1);
      return result;
     }
     value = QexpVectorScalar2(elementMat,otherNum);
    } else if (otherMat != null) {
     value = QexpVectors(elementMat,otherMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afu, with QgammaScalars, QgammaVectorScalarSwapped, QgammaVectorScalar and QgammaVectors in the places of QchisqScalars, QchisqVectorScalarSwapped, QchisqVectorScalar and QchisqVectors.
/// </summary>
internal static Lorrevex.MatVal ago(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QgammaScalars(elementNum,operandNum);
    } else if (operandMat != null) {
     value = QgammaVectorScalarSwapped(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QgammaVectorScalar(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QgammaVectors(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses QgammaVectorScalarSwapped, which ago uses for
/// a scalar entry against a matrix operand.
/// </summary>
internal static Lorrevex.MatVal agr(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QgammaScalarsSwapped(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QgammaVectorScalar4(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QgammaVectorScalarSwapped(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QgammaVectorsSwapped(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",2);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as aga, sharing QgammaScalars and QgammaVectors with ago. QgammaVectorScalarSwapped2 and QgammaVectorScalar2 take the mixed pairs after the
/// single-column check.
/// </summary>
internal static Lorrevex.MatVal agu(Lorrevex.MatVal matrix,Lorrevex.MatVal other) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object otherElement = other.GetAt(row,col);
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   Lorrevex.NumVal otherNum = otherElement as Lorrevex.NumVal;
   Lorrevex.MatVal otherMat = otherElement as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (otherNum != null) {
     value = QgammaScalars(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QgammaVectorScalarSwapped2(otherMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (otherNum != null) {
     if (elementMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",1);
      return result;
     }
     value = QgammaVectorScalar2(elementMat,otherNum);
    } else if (otherMat != null) {
     value = QgammaVectors(elementMat,otherMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afu, with QgeomScalars, QgeomVectorScalarSwapped, QgeomVectorScalar and QgeomVectors in the places of QchisqScalars, QchisqVectorScalarSwapped, QchisqVectorScalar and QchisqVectors.
/// </summary>
internal static Lorrevex.MatVal agy(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QgeomScalars(elementNum,operandNum);
    } else if (operandMat != null) {
     value = QgeomVectorScalarSwapped(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QgeomVectorScalar(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QgeomVectors(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses QgeomVectorScalarSwapped, which agy uses for
/// a scalar entry against a matrix operand.
/// </summary>
internal static Lorrevex.MatVal ahb(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QgeomScalarsSwapped(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QgeomVectorScalar3(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QgeomVectorScalarSwapped(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QgeomVectorsSwapped(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",2);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as aga, sharing QgeomScalars and QgeomVectors with agy. QgeomVectorScalarSwapped2 and QgeomVectorScalar2 take the mixed pairs after the
/// single-column check.
/// </summary>
internal static Lorrevex.MatVal ahe(Lorrevex.MatVal matrix,Lorrevex.MatVal other) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object otherElement = other.GetAt(row,col);
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   Lorrevex.NumVal otherNum = otherElement as Lorrevex.NumVal;
   Lorrevex.MatVal otherMat = otherElement as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (otherNum != null) {
     value = QgeomScalars(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QgeomVectorScalarSwapped2(otherMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (otherNum != null) {
     if (elementMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",1);
      return result;
     }
     value = QgeomVectorScalar2(elementMat,otherNum);
    } else if (otherMat != null) {
     value = QgeomVectors(elementMat,otherMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afu, with QpoisScalars, QpoisVectorScalarSwapped, QpoisVectorScalar and QpoisVectors in the places of QchisqScalars, QchisqVectorScalarSwapped, QchisqVectorScalar and QchisqVectors.
/// </summary>
internal static Lorrevex.MatVal ahi(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QpoisScalars(elementNum,operandNum);
    } else if (operandMat != null) {
     value = QpoisVectorScalarSwapped(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QpoisVectorScalar(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QpoisVectors(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses QpoisVectorScalarSwapped, which ahi uses for
/// a scalar entry against a matrix operand.
/// </summary>
internal static Lorrevex.MatVal ahl(Lorrevex.MatVal matrix,Lorrevex.NumVal operand) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 Lorrevex.NumVal operandNum = operand;
 Lorrevex.MatVal operandMat = (object)operand as Lorrevex.MatVal;
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (operandNum != null) {
     value = QpoisScalarsSwapped(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QpoisVectorScalar3(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = QpoisVectorScalarSwapped(elementMat,operandNum);
    } else if (operandMat != null) {
     value = QpoisVectorsSwapped(elementMat,operandMat);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",2);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
/// <summary>
/// Same scheme as aga, sharing QpoisScalars and QpoisVectors with ahi. QpoisVectorScalarSwapped2 and QpoisVectorScalar2 take the mixed pairs after the
/// single-column check.
/// </summary>
internal static Lorrevex.MatVal aho(Lorrevex.MatVal matrix,Lorrevex.MatVal other) {
 int rows = matrix.Data.m_rows;
 int cols = matrix.Data.m_cols;
 Lorrevex.MatVal result = new Lorrevex.MatVal(rows,cols);
 for (int col = 0; col < cols; col++) {
  for (int row = 0; row < rows; row++) {
   object otherElement = other.GetAt(row,col);
   object element = matrix.GetAt(row,col);
   Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
   Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
   Lorrevex.NumVal otherNum = otherElement as Lorrevex.NumVal;
   Lorrevex.MatVal otherMat = otherElement as Lorrevex.MatVal;
   object value;
   if (elementNum != null) {
    if (otherNum != null) {
     value = QpoisScalars(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = QpoisVectorScalarSwapped2(otherMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (otherNum != null) {
     if (elementMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",1);
      return result;
     }
     value = QpoisVectorScalar2(elementMat,otherNum);
    } else if (otherMat != null) {
     value = QpoisVectors(elementMat,otherMat);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else {
    AppException.Raise("must be a scalar or a vector",1);
    return result;
   }
   result.SetAt(row,col,value);
  }
 }
 return result;
}
}
