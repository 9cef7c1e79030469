/*
 * Computes element-wise rounding of matrices and scalars, going by the names of the kernels it
 * calls (RoundToPlaces… and RoundToMultiple…), and attaches a Dim to each result. Flat matrices,
 * where HasPtrs is false, go straight to a kernel chosen by whether each operand is real or
 * complex. Matrices with HasPtrs go to column-major loops that take each element, which is a
 * NumVal or a nested MatVal, and recurse through the scalar, vector-check and matrix helpers.
 * There are two Dim rules. The RoundToPlaces path passes one operand's Dim to Dim.Id with tag 1,
 * discards the return, and keeps the other Dim, tagged 2 unless it is identity. The
 * RoundToMultiple path uses Dim.Eq when the two Dims differ. Errors go through bp with an argument
 * index, which the ahq/ahr helpers flip between 1 and 2.
 */
using System.Runtime.CompilerServices;
using Lorrevex;
using Mpl.Run;

internal partial class Module1
{
  /// <summary>
  /// Matrix-by-matrix RoundToPlaces entry. The result's Dim comes from b, and a's Dim is only
  /// passed to Dim.Id with tag 1. If either operand has HasPtrs, the work goes to the element-wise
  /// loop in ags.
  /// </summary>
  internal static MatVal age(MatVal a, MatVal b)
  {
    // The direct kernels are used only when neither operand holds nested elements.
    if (!a.HasPtrs && !b.HasPtrs) {
      MatVal val;
      Dim m_dim = b.m_dim;
      Dim dim2;
      Dim m_dim1 = a.m_dim;
      // The return value of Dim.Id is discarded, so a's Dim never reaches the result. When a's Dim
      // is already identity, the call is skipped.
      if (m_dim1 != Dim.identity)
        Dim.Id(m_dim1, 1u);
      // If b's Dim is identity it is used as is. Otherwise it is passed through Dim.Id with tag 2,
      // and the return becomes the result's Dim.
      if (m_dim == Dim.identity)
        dim2 = m_dim;
      else
        dim2 = Dim.Id(m_dim, 2u);
      // A null m_iarr selects the Real variant for that operand, which gives four kernels for the
      // two operands. For example, a real a and a complex b call RoundToPlacesRealComplexMatrices.
      if (a.m_iarr == null) {
        if (b.m_iarr == null)
          val = RoundToPlacesRealRealMatrices(a, b);
        else
          val = RoundToPlacesRealComplexMatrices(a, b);
      }
      else
      {
        if (b.m_iarr == null)
          val = RoundToPlacesComplexRealMatrices(a, b);
        else
          val = RoundToPlacesComplexComplexMatrices(a, b);
      }
            // The Dim is assigned after the kernel returns, so it overwrites whatever Dim the
            // kernel set on val.
            val.m_dim = dim2;
      return val;
    }
    else
      return ags(a, b);
  }

  /// <summary>
  /// Matrix-by-scalar RoundToPlaces. Here the matrix a keeps its Dim (tagged 2) and the scalar b is
  /// checked with tag 1, the reverse of agg. If a has HasPtrs, the work goes to agw.
  /// </summary>
  internal static MatVal agf(MatVal a, NumVal b)
  {
    object obj;
    if (a.HasPtrs)
      return agw(a, b);
    MatVal val;
    // agh(a.m_dim, b.m_dim) keeps the matrix's Dim. For example, an identity matrix Dim stays
    // identity whatever the scalar's Dim is.
    Dim dim = agh(a.m_dim, b.m_dim);
    if (a.m_iarr != null) {
      // A complex matrix uses one kernel whether or not the scalar has an imaginary part.
      obj = RoundToPlacesScalarComplexMatrix(a, ref b.Data);
    }
    else
    {
      ref num_val data = ref b.Data;
      // The scalar counts as real only when its imaginary part is exactly 0.0. A complex-stored
      // scalar such as 3+0i therefore takes the real-scalar kernel.
      if (b.Data.ip == 0.0) {
        obj = RoundToPlacesRealScalarRealMatrix(a, ref data);
      }
      else
      {
        obj = RoundToPlacesComplexScalarRealMatrix(a, ref data);
      }
    }
    // The kernels return object, so the result is cast back to MatVal before its Dim is set.
    val = (MatVal) obj;
        val.m_dim = dim;
    return val;
  }

  /// <summary>
  /// Matrix-by-scalar RoundToPlaces in which the scalar b supplies the result's Dim (tagged 2) and
  /// the matrix's Dim is only checked with tag 1. If a has HasPtrs, the work goes to agz.
  /// </summary>
  internal static MatVal agg(MatVal a, NumVal b)
  {
    object obj;
    if (a.HasPtrs)
      return agz(a, b);
    MatVal val;
    Dim m_dim = b.m_dim;
    Dim dim;
    Dim m_dim1 = a.m_dim;
    // The return of Dim.Id is discarded, so the matrix's Dim never appears in the result.
    if (m_dim1 != Dim.identity)
      Dim.Id(m_dim1, 1u);
    if (m_dim == Dim.identity)
      dim = m_dim;
    else
      dim = Dim.Id(m_dim, 2u);
    if (a.m_iarr != null) {
      obj = RoundToPlacesComplexMatrixScalar(a, ref b.Data);
    }
    else
    {
      // b.Data is taken by reference, so the kernel reads the scalar's own num_val and not a copy.
      ref num_val data = ref b.Data;
      if (b.Data.ip == 0.0) {
        obj = RoundToPlacesRealMatrixRealScalar(a, ref data);
      }
      else
      {
        obj = RoundToPlacesRealMatrixComplexScalar(a, ref data);
      }
    }
    val = (MatVal) obj;
        val.m_dim = dim;
    return val;
  }

  /// <summary>
  /// Shared Dim rule: b is passed to Dim.Id with tag 1 and its return discarded, and a is returned
  /// unchanged when it is identity, otherwise as Dim.Id(a, 2). For example, if a is identity and b
  /// is not, the result is identity.
  /// </summary>
  internal static Dim agh(Dim a, Dim b)
  {
    if (b != Dim.identity)
      Dim.Id(b, 1u);
    Dim dim;
    if (a == Dim.identity)
      dim = a;
    else
      dim = Dim.Id(a, 2u);
    return dim;
  }

  /// <summary>
  /// Combines two matrices one element at a time and returns a new matrix of a's size. Columns form
  /// the outer loop and rows the inner one. b is read at the same (row, column) as a, so its layout
  /// must follow a's.
  /// </summary>
  internal static MatVal agi(MatVal a, MatVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    // With zero columns or zero rows the loops do not run, and the empty new MatVal is returned.
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            // b's element is fetched before a's, so b is indexed first at each position.
            object bItem = b.GetAt(num2, num1);
            object aItem = a.GetAt(num2, num1);
            NumVal numVal = aItem as NumVal;
            // There are four pairings. Scalar with scalar goes to afu, scalar a with matrix b goes
            // to afs (with the matrix first), matrix a with scalar b goes to aft, and matrix with
            // matrix goes to afr.
            if (numVal != null) {
              NumVal numVal1 = bItem as NumVal;
              if (numVal1 != null) {
                object obj = afu(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = bItem as MatVal;
                if (matVal == null)
                {
                  afn(afo(2));
                }
                else
                {
                  object obj = afs(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = aItem as MatVal;
              if (matVal == null)
              {
                afn(afo(1));
              }
              else
              {
                NumVal numVal1 = bItem as NumVal;
                if (numVal1 != null) {
                  object obj = aft(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal matVal1 = bItem as MatVal;
                  if (matVal1 == null)
                  {
                    afn(afo(2));
                  }
                  else
                  {
                    object obj = afr(matVal, matVal1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Combines each element of a with the single scalar b: numeric elements go to ahp and nested
  /// matrices to afs. The result has a's shape.
  /// </summary>
  internal static MatVal agm(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              // numVal1 is b itself, so every numeric element uses the same right-hand scalar and
              // the ahp (Dim.Eq) rule.
              if (numVal1 != null) {
                object obj = ahp(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  ahj(aga(2));
                }
                else
                {
                  object obj = aho(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                ahj(aga(1));
              }
              else
              {
                NumVal numVal1 = b;
                if (numVal1 != null) {
                  // A nested matrix element is passed to afs with the shared scalar b second.
                  object obj = afs(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal mat1 = (object) b as MatVal;
                  if (mat1 == null)
                  {
                    ahj(aga(2));
                  }
                  else
                  {
                    object obj = ahn(matVal, mat1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// The scalar form of agi's loop. Each element of a is paired with b, numeric elements going to
  /// afu and matrix elements to aft, the same pairing as agi.
  /// </summary>
  internal static MatVal agp(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              if (numVal1 != null) {
                object obj = afu(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  afn(afo(2));
                }
                else
                {
                  object obj = afs(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                afn(afo(1));
              }
              else
              {
                NumVal numVal1 = b;
                if (numVal1 != null) {
                  object obj = aft(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal matVal1 = (object) b as MatVal;
                  if (matVal1 == null)
                  {
                    afn(afo(2));
                  }
                  else
                  {
                    object obj = afr(matVal, matVal1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for age when either matrix has HasPtrs. It pairs scalars through afy,
  /// scalar a with matrix b through afw, matrix a with scalar b through afx, and matrices through
  /// afv.
  /// </summary>
  internal static MatVal ags(MatVal a, MatVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object bItem = b.GetAt(num2, num1);
            object aItem = a.GetAt(num2, num1);
            NumVal numVal = aItem as NumVal;
            if (numVal != null) {
              NumVal numVal1 = bItem as NumVal;
              if (numVal1 != null) {
                object obj = afy(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = bItem as MatVal;
                if (matVal == null)
                {
                  afp(afq(2));
                }
                else
                {
                  object obj = afw(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = aItem as MatVal;
              if (matVal == null)
              {
                afp(afq(1));
              }
              else
              {
                NumVal mat = bItem as NumVal;
                if (mat != null) {
                  object obj = afx(matVal, mat);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal mat1 = bItem as MatVal;
                  if (mat1 == null)
                  {
                    afp(afq(2));
                  }
                  else
                  {
                    object obj = afv(matVal, mat1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for agf. Numeric elements of a pair with the scalar b through ahm, and
  /// nested matrices go to afw with b second.
  /// </summary>
  internal static MatVal agw(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              if (numVal1 != null) {
                // ahm keeps the element's Dim and checks b's, following agh.
                object obj = ahm(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  ahi(afz(2));
                }
                else
                {
                  object obj = ahl(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                ahi(afz(1));
              }
              else
              {
                NumVal mat = b;
                if (mat != null) {
                  object obj = afw(matVal, mat);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal mat1 = (object) b as MatVal;
                  if (mat1 == null)
                  {
                    ahi(afz(2));
                  }
                  else
                  {
                    object obj = ahk(matVal, mat1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for agg. Numeric elements go to afy and nested matrices to afx, each
  /// with the same scalar b.
  /// </summary>
  internal static MatVal agz(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              if (numVal1 != null) {
                object obj = afy(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  afp(afq(2));
                }
                else
                {
                  object obj = afw(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                afp(afq(1));
              }
              else
              {
                NumVal numVal1 = b;
                if (numVal1 != null) {
                  object obj = afx(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal matVal1 = (object) b as MatVal;
                  if (matVal1 == null)
                  {
                    afp(afq(2));
                  }
                  else
                  {
                    object obj = afv(matVal, matVal1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Raises the shared "must be a scalar or a vector" error with the argument index it is given;
  /// ahj, aim and ain do the same.
  /// </summary>
  internal static void ahi(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  internal static void ahj(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  /// <summary>
  /// Validates two operands as column vectors before ahs. Each must have exactly one column and
  /// both must have the same row count. For example, 3x1 with 4x1 fails with ulong.MaxValue as the
  /// index, and 3x2 in the first position fails with index 1.
  /// </summary>
  internal static MatVal ahk(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
      bp("must be vector", 1UL);
    if (b.Data.m_cols != 1)
      bp("must be vector", 2UL);
    // The size mismatch is reported with ulong.MaxValue instead of 1 or 2.
    if (a.Data.m_rows != b.Data.m_rows)
      bp("array size mismatch", ulong.MaxValue);
    return ahs(a, b);
  }

  /// <summary>
  /// Requires a to be a single column, then goes to aht. The failure names argument ahr(1), which
  /// is 2, not 1.
  /// </summary>
  internal static MatVal ahl(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1)
    {
      ulong i = ahr(1);
      bp("must be vector", i);
    }
    return aht(a, b);
  }

  /// <summary>
  /// Scalar RoundToPlaces with b and a passed to mcround in that order. The Dim follows agh(a, b),
  /// so a keeps its Dim (tagged 2) and b is checked with tag 1. In mcround the first operand is the
  /// one checked and the second operand's Dim is kept.
  /// </summary>
  internal static NumVal ahm(NumVal a, NumVal b)
  {
    NumVal obj1 = new NumVal();
        obj1.m_dim = agh(a.m_dim, b.m_dim);
    // The result is written into obj1.Data through the first ref argument, with b.Data and a.Data
    // as the operands.
    mcround(ref obj1.Data, ref b.Data, ref a.Data);
    ref num_val local = ref obj1.Data;
    // Only infinities in the real or imaginary part raise "floating point error"; a NaN result is
    // returned as is.
    if (double.IsInfinity(local.rp) || double.IsInfinity(local.ip))
      Mpl.Run.AppException.Raise("floating point error");
    return obj1;
  }

  /// <summary>
  /// The same column-vector and equal-row checks as ahk, then ahu, which is the RoundToMultiple
  /// route.
  /// </summary>
  internal static MatVal ahn(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
      bp("must be vector", 1UL);
    if (b.Data.m_cols != 1)
      bp("must be vector", 2UL);
    if (a.Data.m_rows != b.Data.m_rows)
      bp("array size mismatch", ulong.MaxValue);
    return ahu(a, b);
  }

  /// <summary>
  /// Requires a to be a single column, reported as argument ahq(1), which is 2, then goes to ahv.
  /// </summary>
  internal static MatVal aho(MatVal a, NumVal b)
  {
    if (a.Data.m_cols != 1)
    {
      ulong i = ahq(1);
      bp("must be vector", i);
    }
    return ahv(a, b);
  }

  /// <summary>
  /// Scalar counterpart of ahu's Dim rule: equal Dims are kept, and differing ones go through
  /// Dim.Eq(b, a). mcRound gets b before a, matching the order of the Dim.Eq arguments.
  /// </summary>
  internal static NumVal ahp(NumVal a, NumVal b)
  {
    NumVal obj1 = new NumVal();
    Dim m_dim = b.m_dim;
    Dim dim;
    Dim m_dim1 = a.m_dim;
    // When the Dims are equal, the Dim.Eq call is skipped and b's Dim is used.
    if (m_dim == m_dim1)
      dim = m_dim;
    else
      dim = Dim.Eq(m_dim, m_dim1);
        obj1.m_dim = dim;
    mcRound(ref obj1.Data, ref b.Data, ref a.Data);
    ref num_val local = ref obj1.Data;
    if (double.IsInfinity(local.rp) || double.IsInfinity(local.ip))
      Mpl.Run.AppException.Raise("floating point error");
    return obj1;
  }

  /// <summary>
  /// Flips an argument index between the two positions: ahq(1) = 3 - 1 = 2 and ahq(2) = 1. ahr
  /// computes the same.
  /// </summary>
  internal static ulong ahq(ulong i)
  {
    return 3UL - i;
  }

  internal static ulong ahr(ulong i)
  {
    return 3UL - i;
  }

  /// <summary>
  /// Vector-by-vector RoundToPlaces that keeps a's Dim through agh and calls the …Swapped kernels.
  /// If either operand has HasPtrs, the work goes to ahw.
  /// </summary>
  internal static MatVal ahs(MatVal a, MatVal b)
  {
    if (!a.HasPtrs && !b.HasPtrs) {
      MatVal val;
      Dim dim = agh(a.m_dim, b.m_dim);
      // The same real/complex split as age, choosing among four …Swapped kernels.
      if (a.m_iarr == null)
      {
        if (b.m_iarr == null)
          val = RoundToPlacesRealRealMatricesSwapped(a, b);
        else
          val = RoundToPlacesRealComplexMatricesSwapped(a, b);
      }
      else
      {
        if (b.m_iarr == null)
          val = RoundToPlacesComplexRealMatricesSwapped(a, b);
        else
          val = RoundToPlacesComplexComplexMatricesSwapped(a, b);
      }
            val.m_dim = dim;
      return val;
    }
    else
      return ahw(a, b);
  }

  /// <summary>
  /// Matrix-by-scalar RoundToPlaces. The matrix's Dim is checked with tag 1 and the scalar's Dim is
  /// kept (tag 2). If a has HasPtrs, the work goes to aia.
  /// </summary>
  internal static MatVal aht(MatVal a, NumVal b)
  {
    object obj;
    if (a.HasPtrs)
      return aia(a, b);
    MatVal val;
    Dim m_dim = b.m_dim;
    Dim dim;
    Dim m_dim1 = a.m_dim;
    if (m_dim1 != Dim.identity)
      Dim.Id(m_dim1, 1u);
    if (m_dim == Dim.identity)
      dim = m_dim;
    else
      dim = Dim.Id(m_dim, 2u);
    if (a.m_iarr != null) {
      obj = RoundToPlacesComplexMatrixScalarSwapped(a, ref b.Data);
    }
    else
    {
      ref num_val data = ref b.Data;
      // For a real matrix with a real scalar this calls the same RoundToPlacesRealMatrixRealScalar
      // kernel as agg. Only the complex cases use …Swapped kernels.
      if (b.Data.ip == 0.0) {
        obj = RoundToPlacesRealMatrixRealScalar(a, ref data);
      }
      else
      {
        obj = RoundToPlacesRealMatrixComplexScalarSwapped(a, ref data);
      }
    }
    val = (MatVal) obj;
        val.m_dim = dim;
    return val;
  }

  /// <summary>
  /// Vector-by-vector RoundToMultiple. The Dim is b's when the two are equal and Dim.Eq(b, a)
  /// otherwise, and the …Swapped kernels do the work. If either operand has HasPtrs, the work goes
  /// to aid.
  /// </summary>
  internal static MatVal ahu(MatVal a, MatVal b)
  {
    if (!a.HasPtrs && !b.HasPtrs) {
      MatVal val;
      Dim m_dim = b.m_dim;
      Dim dim;
      Dim m_dim1 = a.m_dim;
      if (m_dim == m_dim1)
        dim = m_dim;
      else
        dim = Dim.Eq(m_dim, m_dim1);
      if (a.m_iarr == null)
      {
        if (b.m_iarr == null)
          val = RoundToMultipleRealRealMatricesSwapped(a, b);
        else
          val = RoundToMultipleRealComplexMatricesSwapped(a, b);
      }
      else
      {
        if (b.m_iarr == null)
          val = RoundToMultipleComplexRealMatricesSwapped(a, b);
        else
          val = RoundToMultipleComplexComplexMatricesSwapped(a, b);
      }
            val.m_dim = dim;
      return val;
    }
    else
      return aid(a, b);
  }

  /// <summary>
  /// Matrix-by-scalar RoundToMultiple. The Dim is a's when the two are equal and Dim.Eq(a, b)
  /// otherwise. If a has HasPtrs, the work goes to aih.
  /// </summary>
  internal static MatVal ahv(MatVal a, NumVal b)
  {
    object obj;
    if (a.HasPtrs)
      return aih(a, b);
    MatVal val;
    Dim m_dim = b.m_dim;
    Dim dim;
    Dim m_dim1 = a.m_dim;
    if (m_dim1 == m_dim)
      dim = m_dim1;
    else
      dim = Dim.Eq(m_dim1, m_dim);
    if (a.m_iarr != null) {
      obj = RoundToMultipleComplexMatrixScalarSwapped(a, ref b.Data);
    }
    else
    {
      ref num_val data = ref b.Data;
      if (b.Data.ip == 0.0) {
        obj = RoundToMultipleRealMatrixRealScalar(a, ref data);
      }
      else
      {
        obj = RoundToMultipleRealMatrixComplexScalarSwapped(a, ref data);
      }
    }
    val = (MatVal) obj;
        val.m_dim = dim;
    return val;
  }

  /// <summary>
  /// Element-wise fallback for ahs. It pairs scalars through ahm, scalar a with matrix b through
  /// ahl, matrix a with scalar b through afw, and matrices through ahk. ahk repeats the
  /// column-vector checks on each nested pair.
  /// </summary>
  internal static MatVal ahw(MatVal a, MatVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object bItem = b.GetAt(num2, num1);
            object aItem = a.GetAt(num2, num1);
            NumVal numVal = aItem as NumVal;
            if (numVal != null) {
              NumVal numVal1 = bItem as NumVal;
              if (numVal1 != null) {
                object obj = ahm(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = bItem as MatVal;
                if (matVal == null)
                {
                  ahi(afz(2));
                }
                else
                {
                  object obj = ahl(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = aItem as MatVal;
              if (matVal == null)
              {
                ahi(afz(1));
              }
              else
              {
                NumVal mat = bItem as NumVal;
                if (mat != null) {
                  object obj = afw(matVal, mat);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal mat1 = bItem as MatVal;
                  if (mat1 == null)
                  {
                    ahi(afz(2));
                  }
                  else
                  {
                    object obj = ahk(matVal, mat1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for aht. Numeric elements pair with b through air, and nested matrices
  /// go to ahl, which requires a single column.
  /// </summary>
  internal static MatVal aia(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              if (numVal1 != null) {
                object obj = air(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  ain(ahr(2));
                }
                else
                {
                  object obj = afw(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                ain(ahr(1));
              }
              else
              {
                NumVal numVal1 = b;
                if (numVal1 != null) {
                  object obj = ahl(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal matVal1 = (object) b as MatVal;
                  if (matVal1 == null)
                  {
                    ain(ahr(2));
                  }
                  else
                  {
                    object obj = aiq(matVal, matVal1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for ahu, using the Dim.Eq family. It pairs scalars through ahp, scalar a
  /// with matrix b through aho, matrix a with scalar b through afs, and matrices through ahn.
  /// </summary>
  internal static MatVal aid(MatVal a, MatVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object bItem = b.GetAt(num2, num1);
            object aItem = a.GetAt(num2, num1);
            NumVal numVal = aItem as NumVal;
            if (numVal != null) {
              NumVal numVal1 = bItem as NumVal;
              if (numVal1 != null) {
                object obj = ahp(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = bItem as MatVal;
                if (matVal == null)
                {
                  ahj(aga(2));
                }
                else
                {
                  object obj = aho(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = aItem as MatVal;
              if (matVal == null)
              {
                ahj(aga(1));
              }
              else
              {
                NumVal mat = bItem as NumVal;
                if (mat != null) {
                  object obj = afs(matVal, mat);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal mat1 = bItem as MatVal;
                  if (mat1 == null)
                  {
                    ahj(aga(2));
                  }
                  else
                  {
                    object obj = ahn(matVal, mat1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  /// <summary>
  /// Element-wise fallback for ahv. Numeric elements pair with b through aip and nested matrices go
  /// to aho. aho requires a single column and names it argument 2.
  /// </summary>
  internal static MatVal aih(MatVal a, NumVal b)
  {
    int num = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal val = new MatVal(num, cols);
    int num1 = 0;
    if (0 < cols) {
      while (true) {
        int num2 = 0;
        if (0 < num) {
          do {
            object item = a.GetAt(num2, num1);
            NumVal numVal = item as NumVal;
            if (numVal != null) {
              NumVal numVal1 = b;
              if (numVal1 != null) {
                object obj = aip(numVal, numVal1);
                val.SetAt(num2, num1, obj);
              }
              else
              {
                MatVal matVal = (object) b as MatVal;
                if (matVal == null)
                {
                  aim(ahq(2));
                }
                else
                {
                  object obj = afs(matVal, numVal);
                  val.SetAt(num2, num1, obj);
                }
              }
            }
            else
            {
              MatVal matVal = item as MatVal;
              if (matVal == null)
              {
                aim(ahq(1));
              }
              else
              {
                NumVal numVal1 = b;
                if (numVal1 != null) {
                  object obj = aho(matVal, numVal1);
                  val.SetAt(num2, num1, obj);
                }
                else
                {
                  MatVal matVal1 = (object) b as MatVal;
                  if (matVal1 == null)
                  {
                    aim(ahq(2));
                  }
                  else
                  {
                    object obj = aio(matVal, matVal1);
                    val.SetAt(num2, num1, obj);
                  }
                }
              }
            }
            num2++;
          }
          while (num2 < num);
        }
        num1++;
        if (num1 >= cols)
          break;
      }
    }
    return val;
  }

  internal static void aim(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  internal static void ain(ulong i)
  {
    bp("must be a scalar or a vector", i);
  }

  /// <summary>
  /// The same two single-column checks and equal-row check as ahk, then ais.
  /// </summary>
  internal static MatVal aio(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
      bp("must be vector", 1UL);
    if (b.Data.m_cols != 1)
      bp("must be vector", 2UL);
    if (a.Data.m_rows != b.Data.m_rows)
      bp("array size mismatch", ulong.MaxValue);
    return ais(a, b);
  }

  /// <summary>
  /// Scalar RoundToMultiple that passes a before b to mcRound, the reverse of ahp. The Dim is a's
  /// when the two are equal and Dim.Eq(a, b) otherwise.
  /// </summary>
  internal static NumVal aip(NumVal a, NumVal b)
  {
    NumVal obj1 = new NumVal();
    Dim m_dim = b.m_dim;
    Dim dim1;
    Dim m_dim1 = a.m_dim;
    if (m_dim1 == m_dim)
      dim1 = m_dim1;
    else
      dim1 = Dim.Eq(m_dim1, m_dim);
        obj1.m_dim = dim1;
    mcRound(ref obj1.Data, ref a.Data, ref b.Data);
    ref num_val local = ref obj1.Data;
    // As in ahm, only an infinite real or imaginary part raises; NaN does not.
    if (double.IsInfinity(local.rp) || double.IsInfinity(local.ip))
      Mpl.Run.AppException.Raise("floating point error");
    return obj1;
  }

  /// <summary>
  /// The same vector-shape checks as aio, then ait.
  /// </summary>
  internal static MatVal aiq(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
      bp("must be vector", 1UL);
    if (b.Data.m_cols != 1)
      bp("must be vector", 2UL);
    if (a.Data.m_rows != b.Data.m_rows)
      bp("array size mismatch", ulong.MaxValue);
    return ait(a, b);
  }

  /// <summary>
  /// Scalar RoundToPlaces that passes a before b to mcround. a's Dim is checked with tag 1 and b's
  /// is kept (tag 2), which mirrors ahm with the operands exchanged.
  /// </summary>
  internal static NumVal air(NumVal a, NumVal b)
  {
    NumVal obj1 = new NumVal();
    Dim m_dim = b.m_dim;
    Dim dim1;
    Dim m_dim1 = a.m_dim;
    if (m_dim1 != Dim.identity)
      Dim.Id(m_dim1, 1u);
    if (m_dim == Dim.identity)
      dim1 = m_dim;
    else
      dim1 = Dim.Id(m_dim, 2u);
        obj1.m_dim = dim1;
    mcround(ref obj1.Data, ref a.Data, ref b.Data);
    ref num_val local = ref obj1.Data;
    if (double.IsInfinity(local.rp) || double.IsInfinity(local.ip))
      Mpl.Run.AppException.Raise("floating point error");
    return obj1;
  }
}
