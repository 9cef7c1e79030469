using Mpl.Run;
internal partial class Module1
{
/// <summary>
/// Applies one binary operation to every entry of matrix against operand and returns a new matrix
/// of the same shape. A scalar entry with a scalar operand goes to sq, and with a matrix operand to
/// ss. A nested-matrix entry goes to sr or st. An entry of any other type raises against argument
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
     value = sq(elementNum,operandNum);
    } else if (operandMat != null) {
     // The operand matrix is passed first and the scalar entry second, the reverse of the
     // scalar-scalar call above. This form applies no single-column check to the operand.
     value = ss(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     // value is unassigned on this path, so the method has to leave before the set call. If Raise
     // returns, the caller gets a partly filled result.
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = sr(elementMat,operandNum);
    } else if (operandMat != null) {
     value = st(elementMat,operandMat);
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
/// operand. A nested-matrix entry against a scalar operand reuses ss, the routine afu uses for a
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
     value = amq(elementNum,operandNum);
    } else if (operandMat != null) {
     // This is checked on every scalar entry rather than once, so if the matrix has no scalar
     // entries, a multi-column operand is never rejected. Example: a 3×1 operand passes and a 3×2
     // raises "must be vector" for argument 2.
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = aoo(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     // Same routine and argument order as the call for a scalar entry against a matrix operand in
     // afu.
     value = ss(elementMat,operandNum);
    } else if (operandMat != null) {
     value = ams(elementMat,operandMat);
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
/// many rows and columns. Scalar-scalar and matrix-matrix pairs use sq and st, as afu does, so
/// those results match afu's. In a mixed pair the matrix side must be a single column before vk or
/// vj is called.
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
     value = sq(elementNum,otherNum);
    } else if (otherMat != null) {
     // Example: a 3×1 entry of other paired with a scalar is accepted, and a 1×3 one raises "must
     // be vector" for argument 2.
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = vk(otherMat,elementNum);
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
     value = vj(elementMat,otherNum);
    } else if (otherMat != null) {
     // When both entries are matrices, neither side gets a column check.
     value = st(elementMat,otherMat);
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
/// Same scheme as afu. It uses su for two scalars, sw and sv for a scalar against a matrix, and sx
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
     value = su(elementNum,operandNum);
    } else if (operandMat != null) {
     value = sw(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = sv(elementMat,operandNum);
    } else if (operandMat != null) {
     value = sx(elementMat,operandMat);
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
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses sw, which age uses for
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
     value = amt(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = aoq(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = sw(elementMat,operandNum);
    } else if (operandMat != null) {
     value = amv(elementMat,operandMat);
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
/// Same scheme as aga, sharing su and sx with age so those pairs match age. vn and vm take the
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
     value = su(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = vn(otherMat,elementNum);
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
     value = vm(elementMat,otherNum);
    } else if (otherMat != null) {
     value = sx(elementMat,otherMat);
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
/// Same scheme as afu, with sy, ta, sz and tb in the places of sq, ss, sr and st.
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
     value = sy(elementNum,operandNum);
    } else if (operandMat != null) {
     value = ta(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = sz(elementMat,operandNum);
    } else if (operandMat != null) {
     value = tb(elementMat,operandMat);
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
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses ta, which ago uses for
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
     value = amw(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = aos(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = ta(elementMat,operandNum);
    } else if (operandMat != null) {
     value = amy(elementMat,operandMat);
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
/// Same scheme as aga, sharing sy and tb with ago. vq and vp take the mixed pairs after the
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
     value = sy(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = vq(otherMat,elementNum);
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
     value = vp(elementMat,otherNum);
    } else if (otherMat != null) {
     value = tb(elementMat,otherMat);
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
/// Same scheme as afu, with tc, te, td and tf in the places of sq, ss, sr and st.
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
     value = tc(elementNum,operandNum);
    } else if (operandMat != null) {
     value = te(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = td(elementMat,operandNum);
    } else if (operandMat != null) {
     value = tf(elementMat,operandMat);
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
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses te, which agy uses for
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
     value = amz(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = aou(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = te(elementMat,operandNum);
    } else if (operandMat != null) {
     value = anb(elementMat,operandMat);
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
/// Same scheme as aga, sharing tc and tf with agy. vt and vs take the mixed pairs after the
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
     value = tc(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = vt(otherMat,elementNum);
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
     value = vs(elementMat,otherNum);
    } else if (otherMat != null) {
     value = tf(elementMat,otherMat);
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
/// Same scheme as afu, with tg, ti, th and tj in the places of sq, ss, sr and st.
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
     value = tg(elementNum,operandNum);
    } else if (operandMat != null) {
     value = ti(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",2);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = th(elementMat,operandNum);
    } else if (operandMat != null) {
     value = tj(elementMat,operandMat);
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
/// Same scheme as afx. A nested-matrix entry against a scalar operand reuses ti, which ahi uses for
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
     value = anc(elementNum,operandNum);
    } else if (operandMat != null) {
     if (operandMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = aow(operandMat,elementNum);
    } else {
     AppException.Raise("must be a scalar or a vector",1);
     return result;
    }
   } else if (elementMat != null) {
    if (operandNum != null) {
     value = ti(elementMat,operandNum);
    } else if (operandMat != null) {
     value = anf(elementMat,operandMat);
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
/// Same scheme as aga, sharing tg and tj with ahi. vw and vv take the mixed pairs after the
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
     value = tg(elementNum,otherNum);
    } else if (otherMat != null) {
     if (otherMat.Data.m_cols != 1) {
      AppException.Raise("must be vector",2);
      return result;
     }
     value = vw(otherMat,elementNum);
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
     value = vv(elementMat,otherNum);
    } else if (otherMat != null) {
     value = tj(elementMat,otherMat);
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
