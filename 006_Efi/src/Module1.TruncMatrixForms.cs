internal partial class Module1
{
#if false // another copy of RaiseError(string, ulong); the one built is in Module1.cs
   // Passes a message to the native error reporter bp.
   private static unsafe void RaiseError(string message, ulong argNo)
   {
      byte[] text = System.Text.Encoding.ASCII.GetBytes(message + "\0");
      // The array is pinned so the pointer stays valid while bp runs.
      fixed (byte* p = text)
      {
         bp((sbyte*)p, argNo);
      }
   }
#endif

   /// <summary>
   /// Applies the operation with scalar b to every entry of a, recursing into nested matrices. A
   /// null b or a non-numeric entry is reported and ends the loop early.
   /// </summary>
   internal static Lorrevex.MatVal aqq(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  arw(aqd(2ul));
                  return z;
               }
               r = asc(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  arw(aqd(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  arw(aqd(2ul));
                  return z;
               }
               r = apr(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal aqt(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  apk(apl(2ul));
                  return z;
               }
               r = apt(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  apk(apl(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  apk(apl(2ul));
                  return z;
               }
               r = aps(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   /// <summary>
   /// A unary element-wise pass. Number entries go to apv, nested matrices to apu, and any other
   /// entry is reported through apm.
   /// </summary>
   internal static Lorrevex.MatVal aqw(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      int cols = x.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = x.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               r = apv(ln);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  apm();
                  return z;
               }
               r = apu(lm);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal aqx(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      // n counts only the logical rows*cols elements. The source may be a view whose columns lie
      // m_anr apart in the backing arrays.
      int n = x.Data.m_cols * rows;
      double[] re = new double[n];
      double[] im = null;
      if (n != 0) {
         double[] xr = x.m_rarr;
         double[] xi = x.m_iarr;
         int k = 0;
         int colEnd = rows;
         int src = x.m_offset;
         Lorrevex.num_val res = default(Lorrevex.num_val);
         Lorrevex.num_val arg = default(Lorrevex.num_val);
         // Walks the source column by column. src steps by one inside a column and then skips the
         // padding to reach the next column. Example: rows=2, m_anr=5, m_offset=0 reads indices
         // 0,1 and then 5,6.
         while (true) {
            arg.rp = xr[src];
            arg.ip = xi[src];
            src = src + 1;
            mctruncFuzzy(ref res, ref arg);
            if (double.IsInfinity(res.rp) || double.IsInfinity(res.ip)) {
               Mpl.Run.AppException.Raise("floating point error");
            }
            re[k] = res.rp;
            // The imaginary array is allocated only when some result has a nonzero imaginary part,
            // so an all-real result stays real (im is null).
            if (res.ip != 0d) {
               if (im == null) {
                  im = new double[n];
               }
               im[k] = res.ip;
            }
            k = k + 1;
            // k is checked against n only at column ends. This works because n is a whole multiple
            // of rows.
            if (k >= colEnd) {
               if (k >= n) {
                  break;
               }
               colEnd = colEnd + rows;
               // Skips the m_anr - rows padding entries between stored columns. When m_anr equals
               // rows, nothing is skipped.
               src = src + (x.Data.m_anr - rows);
            }
         }
      }

      // The result is a compact rows-by-cols matrix with no padding, even when the source was
      // strided.
      return new Lorrevex.MatVal(re, im, rows, x.Data.m_cols);
   }

   /// <summary>
   /// Both matrices are indexed with a's shape, so b must have at least as many rows and columns.
   /// </summary>
   internal static Lorrevex.MatVal aqy(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object rv = b.GetAt(i, j);
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = apz(ln, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  if (System.Object.ReferenceEquals(rm, null)) {
                     apn(apo(2ul));
                     return z;
                  }
                  r = apx(rm, ln);
               }
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  apn(apo(1ul));
                  return z;
               }
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = apy(lm, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  if (System.Object.ReferenceEquals(rm, null)) {
                     apn(apo(2ul));
                     return z;
                  }
                  r = apw(lm, rm);
               }
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal arc(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  arv(aqc(2ul));
                  return z;
               }
               r = arz(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  arv(aqc(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  arv(aqc(2ul));
                  return z;
               }
               r = apx(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal arf(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  apn(apo(2ul));
                  return z;
               }
               r = apz(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  apn(apo(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  apn(apo(2ul));
                  return z;
               }
               r = apy(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   /// <summary>
   /// Unary element-wise pass using aqb for numbers and aqa for nested matrices.
   /// </summary>
   internal static Lorrevex.MatVal arj(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      int cols = x.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = x.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               r = aqb(ln);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  app();
                  return z;
               }
               r = aqa(lm);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal ark(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] re = new double[n];
      // The imaginary array stays null unless some truncated value has a nonzero imaginary part.
      double[] im = null;
      if (n != 0) {
         double[] xr = x.m_rarr;
         double[] xi = x.m_iarr;
         int k = 0;
         int colEnd = rows;
         int src = x.m_offset;
         Lorrevex.num_val res = default(Lorrevex.num_val);
         Lorrevex.num_val arg = default(Lorrevex.num_val);
         while (true) {
            arg.rp = xr[src];
            arg.ip = xi[src];
            src = src + 1;
            // The global strict_comparisons option chooses strict or fuzzy truncation for every
            // element of this call.
            if (Lorrevex.RuntimeOptions.strict_comparisons) {
               mctruncStrict(ref res, ref arg);
            }
            else {
               mctruncFuzzy(ref res, ref arg);
            }
            if (double.IsInfinity(res.rp) || double.IsInfinity(res.ip)) {
               Mpl.Run.AppException.Raise("floating point error");
            }
            re[k] = res.rp;
            if (res.ip != 0d) {
               if (im == null) {
                  im = new double[n];
               }
               im[k] = res.ip;
            }
            k = k + 1;
            if (k >= colEnd) {
               if (k >= n) {
                  break;
               }
               colEnd = colEnd + rows;
               // Skips the stored column padding. For example, rows=3 and m_anr=4 skips one entry
               // per column.
               src = src + (x.Data.m_anr - rows);
            }
         }
      }

      return new Lorrevex.MatVal(re, im, rows, x.Data.m_cols);
   }

   internal static Lorrevex.MatVal arp(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] re = new double[n];
      // Only the real array is read, so any imaginary parts of the source do not reach the result.
      if (n != 0) {
         double[] xr = x.m_rarr;
         int k = 0;
         int colEnd = rows;
         int src = x.m_offset;
         while (true) {
            double v = xr[src];
            src = src + 1;
            double t = mctruncFuzzy(v);
            if (double.IsInfinity(t)) {
               Mpl.Run.AppException.Raise("floating point error");
            }
            re[k] = t;
            k = k + 1;
            if (k >= colEnd) {
               if (k >= n) {
                  break;
               }
               colEnd = colEnd + rows;
               src = src + (x.Data.m_anr - rows);
            }
         }
      }

      // The result is always real.
      return new Lorrevex.MatVal(re, null, rows, x.Data.m_cols);
   }

   internal static Lorrevex.MatVal ars(Lorrevex.MatVal x)
   {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] re = new double[n];
      if (n != 0) {
         double[] xr = x.m_rarr;
         int k = 0;
         int colEnd = rows;
         int src = x.m_offset;
         while (true) {
            double v = xr[src];
            src = src + 1;
            double t;
            // Rounds toward zero: negatives use Ceiling and the rest use Floor. Example: -2.7
            // gives -2, and 2.7 gives 2.
            if (v < 0d) {
               t = System.Math.Ceiling(v);
            }
            else {
               t = System.Math.Floor(v);
            }
            if (double.IsInfinity(t)) {
               Mpl.Run.AppException.Raise("floating point error");
            }
            re[k] = t;
            k = k + 1;
            if (k >= colEnd) {
               if (k >= n) {
                  break;
               }
               colEnd = colEnd + rows;
               src = src + (x.Data.m_anr - rows);
            }
         }
      }

      return new Lorrevex.MatVal(re, null, rows, x.Data.m_cols);
   }

   /// <summary>
   /// Mirrors a negative y through zero so mcFloor is only ever given a non-negative first
   /// argument. Example: y=-3 returns -mcFloor(3, x).
   /// </summary>
   internal static double art(double x, double y)
   {
      double z;
      if (y < default(double)) {
         z=-mcFloor(-y, x);
      }
      else {
         z=mcFloor(y, x);
      }

      return  z;
   }

   /// <summary>
   /// Same sign mirroring as art, but uses the fuzzy variant.
   /// </summary>
   internal static double aru(double x, double y)
   {
      double z;
      if (y < default(double)) {
         z=-mcFloorFuzzy(-y, x);
      }
      else {
         z=mcFloorFuzzy(y, x);
      }

      return  z;
   }

   // arg[0] argno to error message
   internal static void arv(ulong i)
   {
      RaiseError("must be a scalar or a vector", i);
   }

   // arg[0] argno to error message
   internal static void arw(ulong i)
   {
      RaiseError("must be a scalar or a vector", i);
   }

   internal static Lorrevex.MatVal arx(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      // Both operands must be single-column vectors of equal length. Each failure is reported
      // against its own argument number.
      if (a.Data.m_cols != 1) {
         RaiseError("must be vector", 1ul);
      }
      if (b.Data.m_cols != 1) {
         RaiseError("must be vector", 2ul);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
         // ulong.MaxValue is passed as the argument number because the mismatch belongs to both
         // operands rather than to one.
         RaiseError("array size mismatch", ulong.MaxValue);
      }
      return asf(a, b);
   }

   /// <summary>
   /// Only the matrix operand must be a vector. The number reported goes through ase because
   /// callers pass the operands in swapped order.
   /// </summary>
   internal static Lorrevex.MatVal ary(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      if (a.Data.m_cols != 1) {
         ulong argNo = ase(1ul);
         RaiseError("must be vector", argNo);
      }
      return asg(a, b);
   }

   internal static Lorrevex.NumVal arz(Lorrevex.NumVal a, Lorrevex.NumVal b)
   {
      Lorrevex.NumVal r = new Lorrevex.NumVal();
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim dim;
      // Reference equality is a shortcut for the common case of sharing one Dim object. Otherwise
      // Dim.Eq merges the two units.
      if (bDim == aDim) {
         dim = bDim;
      }
      else {
         dim = Lorrevex.Dim.Eq(bDim, aDim);
      }
        r.m_dim = dim;
      if (Lorrevex.RuntimeOptions.strict_comparisons) {
         // The operands go to the kernel as b then a. Keep this order, since the truncation takes
         // its arguments in that order.
         mcTruncStrict(ref r.Data, ref b.Data, ref a.Data);
      }
      else {
         mcTruncFuzzy(ref r.Data, ref b.Data, ref a.Data);
      }
      // An infinite real or imaginary part is raised as an application error rather than stored.
      if (double.IsInfinity(r.Data.ip) || double.IsInfinity(r.Data.rp)) {
         Mpl.Run.AppException.Raise("floating point error");
      }
      return r;
   }

   internal static Lorrevex.MatVal asa(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      if (a.Data.m_cols != 1) {
         RaiseError("must be vector", 1ul);
      }
      if (b.Data.m_cols != 1) {
         RaiseError("must be vector", 2ul);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
         RaiseError("array size mismatch", ulong.MaxValue);
      }
      return ash(a, b);
   }

   /// <summary>
   /// Like ary, but the error number goes through asd.
   /// </summary>
   internal static Lorrevex.MatVal asb(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      if (a.Data.m_cols != 1) {
         ulong argNo = asd(1ul);
         RaiseError("must be vector", argNo);
      }
      return asi(a, b);
   }

   internal static Lorrevex.NumVal asc(Lorrevex.NumVal a, Lorrevex.NumVal b)
   {
      Lorrevex.NumVal r = new Lorrevex.NumVal();
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim dim;
      if (bDim == aDim) {
         dim = bDim;
      }
      else {
         dim = Lorrevex.Dim.Eq(bDim, aDim);
      }
        r.m_dim = dim;
      // Always fuzzy, unlike arz, which honours strict_comparisons.
      mcTruncFuzzy(ref r.Data, ref b.Data, ref a.Data);
      if (double.IsInfinity(r.Data.ip) || double.IsInfinity(r.Data.rp)) {
         Mpl.Run.AppException.Raise("floating point error");
      }
      return r;
   }

   // arg[0] argno to error message
   internal static ulong asd(ulong i)
   {
      // Maps argument number 1 to 2 and 2 to 1. Callers that pass the matrix operand first, after
      // swapping the operands, use this so the message still names the position the user wrote.
      // Example: asd(1) is 2.
      return  (3U - i);
   }

   // arg[0] argno to error message
   internal static ulong ase(ulong i)
   {
      // Same 3 - i swap as asd, used on the ary and asn path.
      return  (3U - i);
   }

   internal static Lorrevex.MatVal asf(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      // Fast kernels are used only when neither matrix holds nested entries (HasPtrs). Otherwise
      // asj recurses element by element.
      if (!a.HasPtrs && !b.HasPtrs) {
         Lorrevex.Dim bDim = b.m_dim;
         Lorrevex.Dim aDim = a.m_dim;
         Lorrevex.Dim dim;
         if (bDim == aDim) {
            dim = bDim;
         }
         else {
            dim = Lorrevex.Dim.Eq(bDim, aDim);
         }
         Lorrevex.MatVal r;
         // Chooses the kernel by which operands carry an imaginary array: real/real, real/complex,
         // complex/real or complex/complex.
         if (a.m_iarr == null) {
            if (b.m_iarr == null) {
               r = TruncRealRealMatricesSwapped(a, b);
            }
            else {
               r = TruncRealComplexMatricesSwapped(a, b);
            }
         }
         else {
            if (b.m_iarr == null) {
               r = TruncComplexRealMatricesSwapped(a, b);
            }
            else {
               r = TruncComplexComplexMatricesSwapped(a, b);
            }
         }
            r.m_dim = dim;
         return r;
      }
      return asj(a, b);
   }

   internal static Lorrevex.MatVal asg(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      // A matrix with nested entries is handled element by element by asn.
      if (a.HasPtrs) {
         return asn(a, b);
      }
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim dim;
      if (aDim == bDim) {
         dim = aDim;
      }
      else {
         dim = Lorrevex.Dim.Eq(aDim, bDim);
      }
      Lorrevex.MatVal r;
      // A real matrix paired with a scalar whose imaginary part is zero takes the purely real
      // kernel TruncRealMatrixRealScalar. Any complex side takes TruncRealMatrixComplexScalarSwapped or TruncComplexMatrixScalarSwapped.
      if (a.m_iarr == null) {
         if (b.Data.ip == 0d) {
            r = TruncRealMatrixRealScalar(a, ref b.Data);
         }
         else {
            r = TruncRealMatrixComplexScalarSwapped(a, ref b.Data);
         }
      }
      else {
         r = TruncComplexMatrixScalarSwapped(a, ref b.Data);
      }
        r.m_dim = dim;
      return r;
   }

   internal static Lorrevex.MatVal ash(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      if (!a.HasPtrs && !b.HasPtrs) {
         Lorrevex.Dim bDim = b.m_dim;
         Lorrevex.Dim aDim = a.m_dim;
         Lorrevex.Dim dim;
         if (bDim == aDim) {
            dim = bDim;
         }
         else {
            dim = Lorrevex.Dim.Eq(bDim, aDim);
         }
         Lorrevex.MatVal r;
         if (a.m_iarr == null) {
            if (b.m_iarr == null) {
               r = TruncFuzzyRealRealMatricesSwapped(a, b);
            }
            else {
               r = TruncFuzzyRealComplexMatricesSwapped(a, b);
            }
         }
         else {
            if (b.m_iarr == null) {
               r = TruncFuzzyComplexRealMatricesSwapped(a, b);
            }
            else {
               r = TruncFuzzyComplexComplexMatricesSwapped(a, b);
            }
         }
            r.m_dim = dim;
         return r;
      }
      return asq(a, b);
   }

   internal static Lorrevex.MatVal asi(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      if (a.HasPtrs) {
         return asu(a, b);
      }
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim dim;
      if (aDim == bDim) {
         dim = aDim;
      }
      else {
         dim = Lorrevex.Dim.Eq(aDim, bDim);
      }
      Lorrevex.MatVal r;
      if (a.m_iarr == null) {
         if (b.Data.ip == 0d) {
            r = TruncFuzzyRealMatrixRealScalar(a, ref b.Data);
         }
         else {
            r = TruncFuzzyRealMatrixComplexScalarSwapped(a, ref b.Data);
         }
      }
      else {
         r = TruncFuzzyComplexMatrixScalarSwapped(a, ref b.Data);
      }
        r.m_dim = dim;
      return r;
   }

   /// <summary>
   /// Element-wise over nested matrices, visited column by column. Scalar/scalar pairs go to arz,
   /// and any side that is a matrix recurses through ary, apx or arx.
   /// </summary>
   internal static Lorrevex.MatVal asj(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object rv = b.GetAt(i, j);
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = arz(ln, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  // An entry that is neither a number nor a matrix is reported against its
                  // argument number. The partly filled result is returned without visiting the
                  // remaining entries.
                  if (System.Object.ReferenceEquals(rm, null)) {
                     arv(aqc(2ul));
                     return z;
                  }
                  // The matrix is passed first here, which is why ary maps the reported argument
                  // number through ase.
                  r = ary(rm, ln);
               }
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  arv(aqc(1ul));
                  return z;
               }
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = apx(lm, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  if (System.Object.ReferenceEquals(rm, null)) {
                     arv(aqc(2ul));
                     return z;
                  }
                  r = arx(lm, rm);
               }
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   internal static Lorrevex.MatVal asn(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  ata(ase(2ul));
                  return z;
               }
               r = ate(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  ata(ase(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  ata(ase(2ul));
                  return z;
               }
               r = ary(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   /// <summary>
   /// Mirrors asj but uses the fuzzy-only helpers asc, asb, apr and asa.
   /// </summary>
   internal static Lorrevex.MatVal asq(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object rv = b.GetAt(i, j);
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = asc(ln, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  if (System.Object.ReferenceEquals(rm, null)) {
                     arw(aqd(2ul));
                     return z;
                  }
                  r = asb(rm, ln);
               }
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  arw(aqd(1ul));
                  return z;
               }
               Lorrevex.NumVal rn = rv as Lorrevex.NumVal;
               if (!System.Object.ReferenceEquals(rn, null)) {
                  r = apr(lm, rn);
               }
               else {
                  Lorrevex.MatVal rm = rv as Lorrevex.MatVal;
                  if (System.Object.ReferenceEquals(rm, null)) {
                     arw(aqd(2ul));
                     return z;
                  }
                  r = asa(lm, rm);
               }
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   /// <summary>
   /// Nested-entry path for asi. Errors are numbered through asd because of the swapped operand
   /// order.
   /// </summary>
   internal static Lorrevex.MatVal asu(Lorrevex.MatVal a, Lorrevex.NumVal b)
   {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal z = new Lorrevex.MatVal(rows, cols);
      for (int j = 0; j < cols; ++j) {
         for (int i = 0; i < rows; ++i) {
            object l = a.GetAt(i, j);
            object r;
            Lorrevex.NumVal ln = l as Lorrevex.NumVal;
            if (!System.Object.ReferenceEquals(ln, null)) {
               if (System.Object.ReferenceEquals(b, null)) {
                  asz(asd(2ul));
                  return z;
               }
               r = atc(ln, b);
            }
            else {
               Lorrevex.MatVal lm = l as Lorrevex.MatVal;
               if (System.Object.ReferenceEquals(lm, null)) {
                  asz(asd(1ul));
                  return z;
               }
               if (System.Object.ReferenceEquals(b, null)) {
                  asz(asd(2ul));
                  return z;
               }
               r = asb(lm, b);
            }
            z.SetAt(i, j, r);
         }
      }

      return z;
   }

   // arg[0] argno to error message
   internal static void asz(ulong i)
   {
      RaiseError("must be a scalar or a vector", i);
   }

   // arg[0] argno to error message
   internal static void ata(ulong i)
   {
      RaiseError("must be a scalar or a vector", i);
   }

   /// <summary>
   /// Same vector and length checks as arx before calling atf.
   /// </summary>
   internal static Lorrevex.MatVal atb(Lorrevex.MatVal a, Lorrevex.MatVal b)
   {
      if (a.Data.m_cols != 1) {
         RaiseError("must be vector", 1ul);
      }
      if (b.Data.m_cols != 1) {
         RaiseError("must be vector", 2ul);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
         RaiseError("array size mismatch", ulong.MaxValue);
      }
      return atf(a, b);
   }
}
