/*
 * Performs element-wise addition and a real two-argument angle on scalars, matrices, and matrices
 * that hold nested values. Each operation is split into three parts: a shape check (equal sizes
 * for addition, equal-length column vectors for the angle), a dispatcher that picks a kernel from
 * whether each operand has an m_iarr array or a nonzero imaginary part, and an element walker used
 * when HasPtrs is set. The walker sends each cell back through the scalar, scalar-matrix or
 * matrix-matrix entry points. The methods come in parallel families that differ in the order
 * operands reach mcadd, mcangle and the kernels, and in whether a reported operand index is passed
 * as is or swapped between 1 and 2. Addition results take the operands' dimension, unified by
 * Dim.Eq when they differ, while the angle dispatchers and scalar angle methods set Dim.identity.
 * Walkers stop at the first cell that is neither a NumVal nor a MatVal and report that operand's
 * index.
 */
using Lorrevex;
using Mpl.Run;

partial class Module1
{
  /// <summary>
  /// Both row and column counts must match before the operands reach ei. On a mismatch, bp gets the
  /// size message with index 18446744073709551615 (ulong.MaxValue), and null is returned once bp
  /// comes back.
  /// </summary>
  internal static MatVal ef(MatVal a, MatVal b)
  {
    if(((a.Data).m_rows == (b.Data).m_rows) & ((a.Data).m_cols == (b.Data).m_cols))
    {
      return ei(a, b);
    }
    bp("array size mismatch", 18446744073709551615uL);
    return null;
  }

  /// <summary>
  /// Adds scalar b to matrix a. A HasPtrs matrix goes to ej, which walks its cells. Otherwise the
  /// kernel is chosen by whether a has an m_iarr and, for an a without one, by b's imaginary part.
  /// The result takes the unified dimension.
  /// </summary>
  internal static MatVal eg(MatVal a, NumVal b)
  {
    if(a.HasPtrs)
    {
      return ej(a, b);
    }
    MatVal rv;
    Dim dim;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    // When the dims compare equal, a's dim is kept as is; only differing dims are passed to
    // Dim.Eq, whose result becomes the result's dimension.
    if(aDim == bDim)
    {
      dim = aDim;
    }
    else
    {
      dim = Dim.Eq(aDim, bDim);
    }
    if(a.m_iarr == null)
    {
      MatVal tm;
      // A scalar with a zero imaginary part takes the AddRealMatrixRealScalar path; any other scalar takes AddRealMatrixComplexScalarSwapped. The path
      // depends only on the scalar, not on a.
      if((b.Data).ip == 0)
      {
        tm = AddRealMatrixRealScalar(a, ref b.Data);
      }
      else
      {
        tm = AddRealMatrixComplexScalarSwapped(a, ref b.Data);
      }
      rv = tm;
    }
    else
    {
      rv = AddComplexMatrixScalarSwapped(a, ref b.Data);
    }
        // The dimension is written onto the kernel's result afterwards, replacing whatever m_dim
        // the kernel left on it.
        rv.m_dim = dim;
    return rv;
  }

  /// <summary>
  /// Adds two scalars with mcadd, passing b before a; eu is the mirror that passes a before b. The
  /// dim is b's when the two compare equal, otherwise Dim.Eq(bDim, aDim).
  /// </summary>
  internal static NumVal eh(NumVal a, NumVal b)
  {
    NumVal rv = new NumVal();
    Dim bDim = b.m_dim;
    Dim dim;
    Dim aDim = a.m_dim;
    if(bDim == aDim)
    {
      dim = bDim;
    }
    else
    {
      dim = Dim.Eq(bDim, aDim);
    }
        rv.m_dim = dim;
    mcadd(ref rv.Data, ref b.Data, ref a.Data);
    // An infinite real or imaginary part raises a floating point error instead of returning the
    // value; e.g. adding 1e308 to 1e308 gives infinity and so raises.
    if(System.Double.IsInfinity(rv.Data.rp) | System.Double.IsInfinity(rv.Data.ip))
    {
      AppException.Raise("floating point error");
    }
    return rv;
  }

  /// <summary>
  /// Adds two matrices of the same size, as checked by ef. If either operand holds nested values,
  /// the walker em takes over. Otherwise one of four kernels is chosen by which sides have an
  /// m_iarr; e.g. a real a with a complex b goes to AddRealComplexMatricesSwapped.
  /// </summary>
  internal static MatVal ei(MatVal a, MatVal b)
  {
    if((a.HasPtrs) | (b.HasPtrs))
    {
      return em(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim dim;
    Dim aDim = a.m_dim;
    if(bDim == aDim)
    {
      dim = bDim;
    }
    else
    {
      dim = Dim.Eq(bDim, aDim);
    }
    if(a.m_iarr == null)
    {
      MatVal vo;
      if(b.m_iarr == null)
      {
        vo = AddRealRealMatricesSwapped(a, b);
      }
      else
      {
        vo = AddRealComplexMatricesSwapped(a, b);
      }
      rv = vo;
    }
    else
    {
      MatVal qu;
      if(b.m_iarr == null)
      {
        qu = AddComplexRealMatricesSwapped(a, b);
      }
      else
      {
        qu = AddComplexComplexMatricesSwapped(a, b);
      }
      rv = qu;
    }
        rv.m_dim = dim;
    return rv;
  }

  /// <summary>
  /// Adds scalar b to every cell of a HasPtrs matrix a and builds a result of a's size, column by
  /// column. Scalar cells go through eu, and nested matrix cells go back through eg, so deeper
  /// nesting is handled by recursion.
  /// </summary>
  internal static MatVal ej(MatVal a, NumVal b)
  {
    int rows = ((a.Data).m_rows);
    int cols = ((a.Data).m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    // The inner break leaves only the row loop. The failure == 0 test in the column loop is what
    // ends the whole walk after the first bad cell, so later cells are never set.
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object element = a.GetAt(row, col);
        NumVal num = element as NumVal;
        if(num != null)
        {
          // b is typed NumVal, so the cast goes through object. If it gives null, the code tries b
          // as a MatVal, and failure 3 is set when that also fails.
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = eu(num, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 3;
              break;
            }
            item = AddScalarToMatrix(matrix, num);
          }
        }
        else
        {
          MatVal mat = element as MatVal;
          if(mat == null)
          {
            // Failure 1 marks a cell of a that is neither a NumVal nor a MatVal.
            failure = 1;
            break;
          }
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = eg(mat, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 2;
              break;
            }
            item = et(mat, matrix);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    // The checks fall through, so failure 3 reaches all three er calls in turn unless one does not
    // return. Since es maps 2 to 1 and 1 to 2, a bad cell of a reports index 2 and a bad b reports
    // index 1.
    if(failure >= 3)
    {
      er(es(2uL));
    }
    if(failure >= 2)
    {
      er(es(2uL));
    }
    if(failure >= 1)
    {
      er(es(1uL));
    }
    return rv;
  }

  /// <summary>
  /// Walks two HasPtrs matrices cell by cell, reading b at a's row and column; when reached through
  /// ef, the sizes already match. Scalar with scalar goes to eh, scalar with matrix goes to eg with
  /// the matrix first, matrix with scalar goes to AddScalarToMatrix, and matrix with matrix goes
  /// back through ef.
  /// </summary>
  internal static MatVal em(MatVal a, MatVal b)
  {
    int rows = ((a.Data).m_rows);
    int cols = ((a.Data).m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        NumVal leftNum = left as NumVal;
        if(leftNum != null)
        {
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = eh(leftNum, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 3;
              break;
            }
            item = eg(rightMat, leftNum);
          }
        }
        else
        {
          MatVal leftMat = left as MatVal;
          if(leftMat == null)
          {
            failure = 1;
            break;
          }
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = AddScalarToMatrix(leftMat, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 2;
              break;
            }
            item = ef(leftMat, rightMat);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    // Failure codes mean the same as in ej: 1 for a bad left cell, 2 or 3 for a bad right cell.
    // They are reported through ReversedAddOperandError and ReversedOperandIndex rather than er
    // and es.
    if(failure >= 3)
    {
      ReversedAddOperandError(ReversedOperandIndex(2uL));
    }
    if(failure >= 2)
    {
      ReversedAddOperandError(ReversedOperandIndex(2uL));
    }
    if(failure >= 1)
    {
      ReversedAddOperandError(ReversedOperandIndex(1uL));
    }
    return rv;
  }

  internal static void er(ulong i)
  {
    bp("must be a scalar or a matrix", i);
  }

  /// <summary>
  /// Swaps operand indices 1 and 2: 3 - 1 = 2 and 3 - 2 = 1.
  /// </summary>
  internal static ulong es(ulong i)
  {
    return 3 - i;
  }

  /// <summary>
  /// Makes the same size check as ef, but hands matching operands to ev, the family that keeps a
  /// before b in its kernels and walker.
  /// </summary>
  internal static MatVal et(MatVal a, MatVal b)
  {
    if(((a.Data).m_rows == (b.Data).m_rows) & ((a.Data).m_cols == (b.Data).m_cols))
    {
      return ev(a, b);
    }
    bp("array size mismatch", 18446744073709551615uL);
    return null;
  }

  /// <summary>
  /// Scalar addition with mcadd given a then b. The dim is a's when the two compare equal,
  /// otherwise Dim.Eq(aDim, bDim). Overflow to infinity raises as in eh.
  /// </summary>
  internal static NumVal eu(NumVal a, NumVal b)
  {
    NumVal rv = new NumVal();
    Dim dim;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim == bDim)
    {
      dim = aDim;
    }
    else
    {
      dim = Dim.Eq(aDim, bDim);
    }
        rv.m_dim = dim;
    mcadd(ref rv.Data, ref a.Data, ref b.Data);
    if(System.Double.IsInfinity(rv.Data.rp) | System.Double.IsInfinity(rv.Data.ip))
    {
      AppException.Raise("floating point error");
    }
    return rv;
  }

  /// <summary>
  /// Counterpart of ei. Nested operands go to ew, and the four kernels are the non-swapped or
  /// SwappedInner forms; e.g. two real arrays use AddRealRealMatrices.
  /// </summary>
  internal static MatVal ev(MatVal a, MatVal b)
  {
    if((a.HasPtrs) | (b.HasPtrs))
    {
      return ew(a, b);
    }
    MatVal rv;
    Dim dim;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim == bDim)
    {
      dim = aDim;
    }
    else
    {
      dim = Dim.Eq(aDim, bDim);
    }
    if(a.m_iarr == null)
    {
      MatVal to;
      if(b.m_iarr == null)
      {
        to = AddRealRealMatrices(a, b);
      }
      else
      {
        to = AddRealComplexMatricesSwappedInner(a, b);
      }
      rv = to;
    }
    else
    {
      MatVal oo;
      if(b.m_iarr == null)
      {
        oo = AddComplexRealMatricesSwappedInner(a, b);
      }
      else
      {
        oo = AddComplexComplexMatricesSwappedInner(a, b);
      }
      rv = oo;
    }
        rv.m_dim = dim;
    return rv;
  }

  /// <summary>
  /// Element walker for ev. Scalar with scalar uses eu, scalar with matrix uses AddScalarToMatrix
  /// with the matrix first, matrix with scalar uses eg, and matrix with matrix goes back through
  /// et.
  /// </summary>
  internal static MatVal ew(MatVal a, MatVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        NumVal leftNum = left as NumVal;
        if(leftNum != null)
        {
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = eu(leftNum, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 3;
              break;
            }
            item = AddScalarToMatrix(rightMat, leftNum);
          }
        }
        else
        {
          MatVal leftMat = left as MatVal;
          if(leftMat == null)
          {
            failure = 1;
            break;
          }
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = eg(leftMat, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 2;
              break;
            }
            item = et(leftMat, rightMat);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    // As in ej, es swaps the index: failure 1 (bad cell of a) reports 2, and failures 2 or 3 (bad
    // cell of b) report 1.
    if(failure >= 3)
    {
      er(es(2uL));
    }
    if(failure >= 2)
    {
      er(es(2uL));
    }
    if(failure >= 1)
    {
      er(es(1uL));
    }
    return rv;
  }

  /// <summary>
  /// Computes the angle of the point whose x is a.rp and whose y is b.rp. Each input must have a
  /// zero imaginary part, and bp gets index 1 or 2 for the one that does not. The point (0, 0) gets
  /// a domain error.
  /// </summary>
  internal static void mcangle(ref num_val res, ref num_val a, ref num_val b)
  {
    if(a.ip != 0)
    {
      bp("must be real", 1uL);
    }
    if(b.ip != 0)
    {
      bp("must be real", 2uL);
    }
    double angle, result;
    double x = a.rp;
    if((x == 0) & (b.rp == 0))
    {
      bp("domain error", 18446744073709551615uL);
    }
    double y = b.rp;
    // RealAtan2 takes y first, then x, so b supplies y.
    angle = RealAtan2(y, x);
    // A negative angle is shifted up by 2π so the result is not negative; e.g. -π/2 becomes 3π/2,
    // about 4.712.
    if(angle < 0)
    {
      result = angle + System.Math.PI * 2;
    }
    else
    {
      result = angle;
    }
    res.rp = result;
    res.ip = 0d;
  }

  internal static void fa(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  /// <summary>
  /// Returns i unchanged, so fa reports the operand index as given; fg and gb instead swap 1 and 2.
  /// </summary>
  internal static ulong fb(ulong i)
  {
    return i;
  }

  /// <summary>
  /// Both operands must be column vectors (exactly one column) with equal row counts before fh
  /// runs. For example, 3x1 with 3x1 passes, 3x2 fails the column check with index 1 or 2, and 3x1
  /// with 4x1 gets the size error.
  /// </summary>
  internal static MatVal fc(MatVal a, MatVal b)
  {
    if((a.Data).m_cols != 1)
    {
      bp("must be vector", 1uL);
    }
    if((b.Data).m_cols != 1)
    {
      bp("must be vector", 2uL);
    }
    if((a.Data).m_rows != (b.Data).m_rows)
    {
      bp("array size mismatch", 18446744073709551615uL);
    }
    return fh(a, b);
  }

  /// <summary>
  /// Checks that a is a column vector, then passes it with b to fi. The column error reports fg(1)
  /// = 2, the second operand position, whereas fe reports fb(1) = 1.
  /// </summary>
  internal static MatVal fd(MatVal a, NumVal b)
  {
    if((a.Data).m_cols != 1)
    {
      ulong pn = fg(1uL);
      bp("must be vector", pn);
    }
    return fi(a, b);
  }

  /// <summary>
  /// Makes the same column check as fd, but reports index 1 and continues to fj.
  /// </summary>
  internal static MatVal fe(MatVal a, NumVal b)
  {
    if((a.Data).m_cols != 1)
    {
      ulong pn = fb(1uL);
      bp("must be vector", pn);
    }
    return fj(a, b);
  }

  /// <summary>
  /// Scalar angle from a then b via mcangle. Dim.Eq runs only when the dims differ, and its result
  /// is not kept; the result dimension is always Dim.identity.
  /// </summary>
  internal static NumVal ff(NumVal a, NumVal b)
  {
    NumVal rv = new NumVal();
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
        rv.m_dim = Dim.identity;
    mcangle(ref rv.Data, ref a.Data, ref b.Data);
    if(System.Double.IsInfinity(rv.Data.ip) | System.Double.IsInfinity(rv.Data.rp))
    {
      AppException.Raise("floating point error");
    }
    return rv;
  }

  internal static ulong fg(ulong i)
  {
    return 3 - i;
  }

  /// <summary>
  /// Computes a vector-vector angle after fc's shape check. Nested operands go to fk. Otherwise one
  /// of four Angle kernels is chosen by which sides have an m_iarr, and the result gets
  /// Dim.identity whatever the inputs' dims were.
  /// </summary>
  internal static MatVal fh(MatVal a, MatVal b)
  {
    if((a.HasPtrs) | (b.HasPtrs))
    {
      return fk(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
    Dim oq = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal pq;
      if(b.m_iarr == null)
      {
        pq = AngleRealRealMatrices(a, b);
      }
      else
      {
        pq = AngleRealComplexMatrices(a, b);
      }
      rv = pq;
    }
    else
    {
      MatVal sq;
      if(b.m_iarr == null)
      {
        sq = AngleComplexRealMatrices(a, b);
      }
      else
      {
        sq = AngleComplexComplexMatrices(a, b);
      }
      rv = sq;
    }
        rv.m_dim = oq;
    return rv;
  }

  /// <summary>
  /// Angle of matrix a with scalar b using the scalar-first kernels such as
  /// AngleRealScalarRealMatrix; HasPtrs matrices go to the walker fo.
  /// </summary>
  internal static MatVal fi(MatVal a, NumVal b)
  {
    if(a.HasPtrs)
    {
      return fo(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(bDim != aDim)
    {
      Dim.Eq(bDim, aDim);
    }
    Dim dq = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal kq;
      // A real scalar takes the AngleRealScalarRealMatrix path and a complex one takes AngleComplexScalarRealMatrix. mcangle rejects complex input,
      // so that path can still fail further down.
      if((b.Data).ip == 0)
      {
        kq = AngleRealScalarRealMatrix(a, ref b.Data);
      }
      else
      {
        kq = AngleComplexScalarRealMatrix(a, ref b.Data);
      }
      rv = kq;
    }
    else
    {
      rv = AngleScalarComplexMatrix(a, ref b.Data);
    }
        rv.m_dim = dq;
    return rv;
  }

  /// <summary>
  /// Works like fi but with the matrix-first kernels such as AngleRealMatrixRealScalar, and with fr
  /// as the walker for nested arrays.
  /// </summary>
  internal static MatVal fj(MatVal a, NumVal b)
  {
    if(a.HasPtrs)
    {
      return fr(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
    Dim dq = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal lq;
      // A b with ip == 0 takes the real-scalar kernel; any nonzero imaginary part takes
      // AngleRealMatrixComplexScalar.
      if((b.Data).ip == 0)
      {
        lq = AngleRealMatrixRealScalar(a, ref b.Data);
      }
      else
      {
        lq = AngleRealMatrixComplexScalar(a, ref b.Data);
      }
      rv = lq;
    }
    else
    {
      rv = AngleComplexMatrixScalar(a, ref b.Data);
    }
        rv.m_dim = dq;
    return rv;
  }

  /// <summary>
  /// Element walker for fh. Scalar pairs use ff, a scalar left with a matrix right uses fd with the
  /// matrix first, and a matrix left with a scalar right uses fe. Matrix pairs go back through fc
  /// for their own vector check.
  /// </summary>
  internal static MatVal fk(MatVal a, MatVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        NumVal leftNum = left as NumVal;
        if(leftNum != null)
        {
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = ff(leftNum, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 3;
              break;
            }
            item = fd(rightMat, leftNum);
          }
        }
        else
        {
          MatVal leftMat = left as MatVal;
          if(leftMat == null)
          {
            failure = 1;
            break;
          }
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = fe(leftMat, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 2;
              break;
            }
            item = fc(leftMat, rightMat);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    // fb keeps indices as they are: a bad left cell reports 1, and a bad right cell reports 2.
    if(failure >= 3)
    {
      fa(fb(2uL));
    }
    if(failure >= 2)
    {
      fa(fb(2uL));
    }
    if(failure >= 1)
    {
      fa(fb(1uL));
    }
    return rv;
  }

  /// <summary>
  /// Walker for the nested case of fi. Scalar cells use ga, which passes b before a to mcangle.
  /// Matrix cells use fd, and a b that is a MatVal would route through fz or fy.
  /// </summary>
  internal static MatVal fo(MatVal a, NumVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object element = a.GetAt(row, col);
        NumVal num = element as NumVal;
        if(num != null)
        {
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = ga(num, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 3;
              break;
            }
            item = fz(matrix, num);
          }
        }
        else
        {
          MatVal mat = element as MatVal;
          if(mat == null)
          {
            failure = 1;
            break;
          }
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = fd(mat, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 2;
              break;
            }
            item = fy(mat, matrix);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    // fg swaps the index, so a bad cell of a reports 2 and a bad b reports 1.
    if(failure >= 3)
    {
      fx(fg(2uL));
    }
    if(failure >= 2)
    {
      fx(fg(2uL));
    }
    if(failure >= 1)
    {
      fx(fg(1uL));
    }
    return rv;
  }

  /// <summary>
  /// Walker for the nested case of fj. It mirrors fo but keeps a first: scalar cells use ff, matrix
  /// cells use fe, and fb leaves indices unswapped.
  /// </summary>
  internal static MatVal fr(MatVal a, NumVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object element = a.GetAt(row, col);
        NumVal num = element as NumVal;
        if(num != null)
        {
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = ff(num, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 3;
              break;
            }
            item = fd(matrix, num);
          }
        }
        else
        {
          MatVal mat = element as MatVal;
          if(mat == null)
          {
            failure = 1;
            break;
          }
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = fe(mat, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 2;
              break;
            }
            item = fc(mat, matrix);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    if(failure >= 3)
    {
      fa(fb(2uL));
    }
    if(failure >= 2)
    {
      fa(fb(2uL));
    }
    if(failure >= 1)
    {
      fa(fb(1uL));
    }
    return rv;
  }

  internal static void fx(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  /// <summary>
  /// Makes the same vector and size checks as fc, then continues to gc instead of fh.
  /// </summary>
  internal static MatVal fy(MatVal a, MatVal b)
  {
    if((a.Data).m_cols != 1)
    {
      bp("must be vector", 1uL);
    }
    if((b.Data).m_cols != 1)
    {
      bp("must be vector", 2uL);
    }
    if((a.Data).m_rows != (b.Data).m_rows)
    {
      bp("array size mismatch", 18446744073709551615uL);
    }
    return gc(a, b);
  }

  /// <summary>
  /// Makes the column check as in fd, reporting gb(1) = 2, then continues to gd.
  /// </summary>
  internal static MatVal fz(MatVal a, NumVal b)
  {
    if((a.Data).m_cols != 1)
    {
      ulong pn = gb(1uL);
      bp("must be vector", pn);
    }
    return gd(a, b);
  }

  /// <summary>
  /// Passes b before a to mcangle, so ga(a, b) takes the same steps as ff(b, a). For example, a = 1
  /// and b = 0 call RealAtan2(1, 0).
  /// </summary>
  internal static NumVal ga(NumVal a, NumVal b)
  {
    NumVal rv = new NumVal();
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(bDim != aDim)
    {
      Dim.Eq(bDim, aDim);
    }
        rv.m_dim = Dim.identity;
    mcangle(ref rv.Data, ref b.Data, ref a.Data);
    if(System.Double.IsInfinity(rv.Data.ip) | System.Double.IsInfinity(rv.Data.rp))
    {
      AppException.Raise("floating point error");
    }
    return rv;
  }

  internal static ulong gb(ulong i)
  {
    return 3 - i;
  }

  /// <summary>
  /// Counterpart of fh that uses the Swapped Angle kernels and ge as the nested walker; the result
  /// dimension is Dim.identity.
  /// </summary>
  internal static MatVal gc(MatVal a, MatVal b)
  {
    if((a.HasPtrs) | (b.HasPtrs))
    {
      return ge(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(bDim != aDim)
    {
      Dim.Eq(bDim, aDim);
    }
    Dim hr = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal ir;
      if(b.m_iarr == null)
      {
        ir = AngleRealRealMatricesSwapped(a, b);
      }
      else
      {
        ir = AngleRealComplexMatricesSwapped(a, b);
      }
      rv = ir;
    }
    else
    {
      MatVal jr;
      if(b.m_iarr == null)
      {
        jr = AngleComplexRealMatricesSwapped(a, b);
      }
      else
      {
        jr = AngleComplexComplexMatricesSwapped(a, b);
      }
      rv = jr;
    }
        rv.m_dim = hr;
    return rv;
  }

  /// <summary>
  /// Same as fj, except that complex scalars go to AngleRealMatrixComplexScalarSwapped and arrays with m_iarr set go to AngleComplexMatrixScalarSwapped.
  /// </summary>
  internal static MatVal gd(MatVal a, NumVal b)
  {
    if(a.HasPtrs)
    {
      return gi(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
    Dim kr = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal lr;
      // A b with ip == 0 still uses AngleRealMatrixRealScalar, the same kernel fj picks.
      if((b.Data).ip == 0)
      {
        lr = AngleRealMatrixRealScalar(a, ref b.Data);
      }
      else
      {
        lr = AngleRealMatrixComplexScalarSwapped(a, ref b.Data);
      }
      rv = lr;
    }
    else
    {
      rv = AngleComplexMatrixScalarSwapped(a, ref b.Data);
    }
        rv.m_dim = kr;
    return rv;
  }

  /// <summary>
  /// Walker for gc. Scalar pairs use ga, a scalar left with a matrix right uses fz, a matrix left
  /// with a scalar right uses fd, and matrix pairs use fy. Through fx and fg, a bad left cell
  /// reports 2 and a bad right cell reports 1.
  /// </summary>
  internal static MatVal ge(MatVal a, MatVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        NumVal leftNum = left as NumVal;
        if(leftNum != null)
        {
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = ga(leftNum, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 3;
              break;
            }
            item = fz(rightMat, leftNum);
          }
        }
        else
        {
          MatVal leftMat = left as MatVal;
          if(leftMat == null)
          {
            failure = 1;
            break;
          }
          NumVal rightNum = right as NumVal;
          if(rightNum != null)
          {
            item = fd(leftMat, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if(rightMat == null)
            {
              failure = 2;
              break;
            }
            item = fy(leftMat, rightMat);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    if(failure >= 3)
    {
      fx(fg(2uL));
    }
    if(failure >= 2)
    {
      fx(fg(2uL));
    }
    if(failure >= 1)
    {
      fx(fg(1uL));
    }
    return rv;
  }

  /// <summary>
  /// Walker for the nested case of gd. Scalar cells go to go and matrix cells to fz, each keeping
  /// a's cell before b. Errors go through gm with gb's swap of 1 and 2.
  /// </summary>
  internal static MatVal gi(MatVal a, NumVal b)
  {
    int rows = (a.Data.m_rows);
    int cols = (a.Data.m_cols);
    MatVal rv = new MatVal(rows, cols);
    int failure = 0;
    for(int col = 0; col < cols && failure == 0; col++)
    {
      for(int row = 0; row < rows; row++)
      {
        object item;
        object element = a.GetAt(row, col);
        NumVal num = element as NumVal;
        if(num != null)
        {
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = go(num, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 3;
              break;
            }
            item = fd(matrix, num);
          }
        }
        else
        {
          MatVal mat = element as MatVal;
          if(mat == null)
          {
            failure = 1;
            break;
          }
          NumVal scalar = (object)b as NumVal;
          if(scalar != null)
          {
            item = fz(mat, scalar);
          }
          else
          {
            MatVal matrix = (object)b as MatVal;
            if(matrix == null)
            {
              failure = 2;
              break;
            }
            item = gn(mat, matrix);
          }
        }
        rv.SetAt(row, col, item);
      }
    }
    if(failure >= 3)
    {
      gm(gb(2uL));
    }
    if(failure >= 2)
    {
      gm(gb(2uL));
    }
    if(failure >= 1)
    {
      gm(gb(1uL));
    }
    return rv;
  }

  internal static void gm(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  /// <summary>
  /// Makes the same vector and size checks as fc and fy, then continues to gp.
  /// </summary>
  internal static MatVal gn(MatVal a, MatVal b)
  {
    if((a.Data).m_cols != 1)
    {
      bp("must be vector", 1uL);
    }
    if((b.Data).m_cols != 1)
    {
      bp("must be vector", 2uL);
    }
    if((a.Data).m_rows != (b.Data).m_rows)
    {
      bp("array size mismatch", 18446744073709551615uL);
    }
    return gp(a, b);
  }

  /// <summary>
  /// Takes the same steps as ff: mcangle gets a before b, and the result dimension is Dim.identity.
  /// </summary>
  internal static NumVal go(NumVal a, NumVal b)
  {
    NumVal rv = new NumVal();
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
        rv.m_dim = Dim.identity;
    mcangle(ref rv.Data, ref a.Data, ref b.Data);
    if(System.Double.IsInfinity(rv.Data.rp) | System.Double.IsInfinity(rv.Data.ip))
    {
      AppException.Raise("floating point error");
    }
    return rv;
  }

  /// <summary>
  /// Two real arrays use the plain AngleRealRealMatrices kernel, while mixed and complex pairs use
  /// the SwappedInner forms. HasPtrs operands are handed to gq.
  /// </summary>
  internal static MatVal gp(MatVal a, MatVal b)
  {
    if((a.HasPtrs) | (b.HasPtrs))
    {
      return gq(a, b);
    }
    MatVal rv;
    Dim bDim = b.m_dim;
    Dim aDim = a.m_dim;
    if(aDim != bDim)
    {
      Dim.Eq(aDim, bDim);
    }
    Dim ii = Dim.identity;
    if(a.m_iarr == null)
    {
      MatVal ji;
      if(b.m_iarr == null)
      {
        ji = AngleRealRealMatrices(a, b);
      }
      else
      {
        ji = AngleRealComplexMatricesSwappedInner(a, b);
      }
      rv = ji;
    }
    else
    {
      MatVal ki;
      if(b.m_iarr == null)
      {
        ki = AngleComplexRealMatricesSwappedInner(a, b);
      }
      else
      {
        ki = AngleComplexComplexMatricesSwappedInner(a, b);
      }
      rv = ki;
    }
        rv.m_dim = ii;
    return rv;
  }
}
