using Lorrevex;
using Mpl;
using System;

internal partial class Module1 {
    /// <summary>
    /// Pairs the cells of a and b at each (r, c), using a's shape for both, and picks aoq, anh, aoc
    /// or aop by whether each cell is a NumVal or a MatVal; when a holds the number and b the
    /// matrix, anh receives the matrix first. badStage is 1 when a's cell is neither type, and 2 or
    /// 3 when b's cell is neither.
    /// </summary>
    internal static Lorrevex.MatVal aos (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal howto = new Lorrevex.MatVal (rows, cols);
      int badStage = 0;
      // The badStage == 0 test is what stops the outer loop, since each break leaves only the
      // inner row loop.
      for (int c = 0; c < cols && badStage == 0; c = c + 1) {
        for (int r = 0; r < rows; r = r + 1) {
          object item;
          object br = b.GetAt (r, c);
          object x = a.GetAt (r, c);
          if (x is Lorrevex.NumVal xNum) {
            if (br is Lorrevex.NumVal bNum) {
              item = aoq (xNum, bNum);
            } else if (br is Lorrevex.MatVal bMat) {
              item = anh (bMat, xNum);
            } else {
              badStage = 3;
              break;
            }
          } else if (x is Lorrevex.MatVal xMat) {
            if (br is Lorrevex.NumVal bNum) {
              item = aoc (xMat, bNum);
            } else if (br is Lorrevex.MatVal bMat) {
              item = aop (xMat, bMat);
            } else {
              badStage = 2;
              break;
            }
          } else {
            badStage = 1;
            break;
          }
          howto.SetAt (r, c, item);
        }
      }
      // These checks use >= and are not chained with else, so stage 3 enters all three blocks and
      // stage 2 enters the last two; stage 1 reports argument position 1 and the other stages
      // report position 2.
      if (badStage >= 3) {
        aon (aoo (2UL));
      }
      if (badStage >= 2) {
        aon (aoo (2UL));
      }
      if (badStage >= 1) {
        aon (aoo (1UL));
      }
      return howto;
    }

    /// <summary>
    /// Complex tangent of a into res, from tan(x+iy) = (sin 2x + i·sinh 2y) / (cos 2x + cosh 2y). A
    /// real part larger than 1e12 in magnitude is reported to bp as lost significance, with
    /// ulong.MaxValue in place of an argument position.
    /// </summary>
    internal static void mctan (ref Lorrevex.num_val res, ref Lorrevex.num_val a) {
      double r = a.rp;
      if (r != 0.0 && System.Math.Abs (r) > 1000000000000.0) {
        bp ("significance lost", 18446744073709551615UL);
      }
      double i = a.ip;
      if (i != 0.0) {
        // Beyond |y| = 25 the result is set to exactly 0 ± i with the sign of y, because the true
        // value differs from ±i by about e^(−2|y|) < 2e-22, below double resolution near 1.
        // Example: a = 1 + 30i gives 0 + 1i.
        if (System.Math.Abs (i) > 25.0) {
          res.rp = 0.0;
          double sign;
          if (a.ip > 0.0) {
            sign = 1.0;
          } else {
            sign = -1.0;
          }
          res.ip = sign;
        } else if (r != 0.0) {
          // Both parts nonzero: r2 and i2 are the doubled parts, and den is the shared
          // denominator. Example: a = 1 + 1i gives den = cosh 2 + cos 2 ≈ 3.7622 − 0.4161 =
          // 3.3461, so res ≈ 0.2718 + 1.0839i.
          double r2 = r + r;
          double i2 = i + i;
          double den = cosh (i2) + System.Math.Cos (r2);
          res.rp = System.Math.Sin (r2) / den;
          res.ip = sinh (a.ip + a.ip) / den;
        } else {
          // Pure imaginary input: tan(iy) = i·tanh(y), so the real part is exactly zero.
          res.rp = 0.0;
          res.ip = tanh (a.ip);
        }
      } else {
        // pure real
        if (System.Math.Cos (r) == 0.0) {
          // Only an exactly zero cosine is reported as a singularity; the tangent itself comes
          // from System.Math.Tan with a zero imaginary part.
          bp ("singularity", 18446744073709551615UL);
        }
        res.rp = System.Math.Tan (r);
        res.ip = 0.0;
      }
    }

    /// <summary>
    /// Reports a cell that is neither NumVal nor MatVal, with argument position 1.
    /// </summary>
    internal static void aow () {
      bp ("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Unary tangent entry for matrices: only single-column values pass the bp check before aoz
    /// does the work.
    /// </summary>
    internal static Lorrevex.MatVal aox (Lorrevex.MatVal mx) {
      if (mx.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      return aoz (mx);
    }

    /// <summary>
    /// The result keeps a's Dim when it is the identity reference, and otherwise gets Dim.Id(dim,
    /// 1u). mctan writes straight into the new value's Data, and an infinite part in either
    /// component raises a floating point error.
    /// </summary>
    internal static Lorrevex.NumVal aoy (Lorrevex.NumVal a) {
      Lorrevex.NumVal c = new Lorrevex.NumVal ();
      Lorrevex.Dim dim = a.m_dim;
        c.m_dim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      mctan (ref c.Data, ref a.Data);
      if (double.IsInfinity (c.Data.ip) | double.IsInfinity (c.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return c;
    }

    internal static Lorrevex.MatVal aoz (Lorrevex.MatVal mx) {
      // HasPtrs matrices go cell by cell through apa, and apa's result is returned without the Dim
      // step below. Flat matrices use apc when there is no imaginary array and apb otherwise. They
      // receive the derived Dim afterwards, since those kernels build a fresh MatVal.
      if (mx.HasPtrs) {
        return apa (mx);
      }
      Lorrevex.Dim dim = mx.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      Lorrevex.MatVal res;
      if (mx.m_iarr == null) {
        res = apc (mx);
      } else {
        res = apb (mx);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Cell-by-cell tangent for matrices holding objects: a NumVal cell goes to aoy and a MatVal
    /// cell to aox, so nested matrices must themselves be single columns. The first cell of any
    /// other type stops both loops and leads to aow.
    /// </summary>
    internal static Lorrevex.MatVal apa (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int cols = x.Data.m_cols;
      Lorrevex.MatVal howto = new Lorrevex.MatVal (rows, cols);
      bool bad = false;
      for (int c = 0; c < cols && !bad; c = c + 1) {
        for (int r = 0; r < rows; r = r + 1) {
          object item;
          object xrc = x.GetAt (r, c);
          if (xrc is Lorrevex.NumVal num) {
            item = aoy (num);
          } else if (xrc is Lorrevex.MatVal mat) {
            item = aox (mat);
          } else {
            bad = true;
            break;
          }
          howto.SetAt (r, c, item);
        }
      }
      if (bad) {
        aow ();
      }
      return howto;
    }

    /// <summary>
    /// Complex-input tangent over flat storage. ip walks the source from m_offset down each column
    /// and, after every rows elements, jumps by m_anr − rows to the next column, while k fills a
    /// packed result. Example: rows = 2, cols = 3, m_anr = 4, m_offset = 0 reads indices 0, 1, 4,
    /// 5, 8, 9 into k = 0..5.
    /// </summary>
    internal static Lorrevex.MatVal apb (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] res_r = new double[n];
      // Stays null until some result has a nonzero imaginary part, so an input whose tangents are
      // all real yields a real-only MatVal. Entries before the first allocation stay zero, which
      // matches their zero imaginary parts.
      double[] res_i = null;
      // With zero rows or columns nothing is read, and empty arrays are returned without indexing
      // src_r at m_offset.
      if (n != 0) {
        double[] src_r = x.m_rarr;
        double[] src_i = x.m_iarr;
        int k = 0;
        int klimit = rows;
        int ip = x.m_offset;
        Lorrevex.num_val res = default (Lorrevex.num_val);
        Lorrevex.num_val arg = default (Lorrevex.num_val);
        while (true) {
          arg.rp = src_r[ip];
          arg.ip = src_i[ip];
          ip = ip + 1;
          mctan (ref res, ref arg);
          if (double.IsInfinity (res.ip) | double.IsInfinity (res.rp)) {
            Mpl.Run.AppException.Raise ("floating point error");
          }
          res_r[k] = res.rp;
          double resip = res.ip;
          if (resip != 0.0) {
            if (res_i == null) {
              res_i = new double[n];
            }
            res_i[k] = resip;
          }
          k = k + 1;
          // k reaching klimit marks a finished column; the k >= n break ends after the last
          // column, before another stride jump.
          if (k >= klimit) {
            if (k >= n) {
              break;
            }
            klimit = klimit + rows;
            ip = ip + (x.Data.m_anr - rows);
          }
        }
      }
      // The column count is taken from the source, since rows may be 0 when n is 0.
      return new Lorrevex.MatVal (res_r, res_i, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Real-only tangent with the same column walk as apb. It calls System.Math.Tan directly, so
    /// mctan's significance and singularity checks do not apply. Only an infinite value raises an
    /// error, and the result has no imaginary array.
    /// </summary>
    internal static Lorrevex.MatVal apc (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] res_r = new double[n];
      if (n != 0) {
        double[] src_r = x.m_rarr;
        int k = 0;
        int klimit = rows;
        int ip = x.m_offset;
        while (true) {
          double xri = src_r[ip];
          ip = ip + 1;
          double value = System.Math.Tan (xri);
          if (double.IsInfinity (value)) {
            Mpl.Run.AppException.Raise ("floating point error");
          }
          res_r[k] = value;
          k = k + 1;
          if (k >= klimit) {
            if (k >= n) {
              break;
            }
            klimit = klimit + rows;
            ip = ip + (x.Data.m_anr - rows);
          }
        }
      }
      return new Lorrevex.MatVal (res_r, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Complex hyperbolic tangent of a into r, from tanh(x+iy) = (sinh 2x + i·sin 2y) / (cosh 2x +
    /// cos 2y). d holds the real part and c the imaginary part until both are stored at the end.
    /// </summary>
    internal static void mctanh (ref Lorrevex.num_val r, ref Lorrevex.num_val a) {
      double c;
      double d;
      double x = a.rp;
      double y;
      if (x != 0.0) {
        y = a.ip;
        // For |x| up to 25 the quotient is used, or tanh(x) alone when y is zero. Beyond 25 the
        // result is ±1 with the sign of x and a zero imaginary part; for example, a = 30 + 2i
        // gives 1 + 0i.
        if (!(x > 25.0) && !(x < -25.0)) {
          if (y != 0.0) {
            double x2 = (x + x);
            double y2 = (y + y);
            double den = System.Math.Cos (y2) + cosh (x2);
            d = sinh (x2) / den;
            c = System.Math.Sin (y2) / den;
          } else {
            d = tanh (x);
            c = 0.0;
          }
        } else {
          double sign;
          if (x > 0.0) {
            sign = 1.0;
          } else {
            sign = -1.0;
          }
          d = sign;
          c = 0.0;
        }
      } else {
        // Pure imaginary input: tanh(iy) = i·tan(y), computed as sin/cos, so c becomes the
        // imaginary part and d stays 0. Example: a = 0 + 1i gives 0 + 1.5574i.
        c = a.ip;
        d = 0.0;
        c = System.Math.Sin (c) / System.Math.Cos (c);
      }
      r.rp = d;
      r.ip = c;
    }

    /// <summary>
    /// Same report as aow, on the hyperbolic tangent path.
    /// </summary>
    internal static void apd () {
      bp ("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Unary hyperbolic tangent entry for matrices; it mirrors aox and hands single-column values
    /// to apg.
    /// </summary>
    internal static Lorrevex.MatVal ape (Lorrevex.MatVal mx) {
      if (mx.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      return apg (mx);
    }

    /// <summary>
    /// Scalar hyperbolic tangent with the same Dim rule and infinity check as aoy.
    /// </summary>
    internal static Lorrevex.NumVal apf (Lorrevex.NumVal a) {
      Lorrevex.NumVal c = new Lorrevex.NumVal ();
      Lorrevex.Dim dim = a.m_dim;
        c.m_dim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      mctanh (ref c.Data, ref a.Data);
      if (double.IsInfinity (c.Data.ip) | double.IsInfinity (c.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return c;
    }

    /// <summary>
    /// Dispatch for matrix hyperbolic tangent, laid out like aoz: aph for HasPtrs, apj for
    /// real-only storage and api for complex storage.
    /// </summary>
    internal static Lorrevex.MatVal apg (Lorrevex.MatVal mx) {
      if (mx.HasPtrs) {
        return aph (mx);
      }
      Lorrevex.Dim dim = mx.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      Lorrevex.MatVal res;
      if (mx.m_iarr == null) {
        res = apj (mx);
      } else {
        res = api (mx);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Cell-by-cell hyperbolic tangent: NumVal cells go to apf and MatVal cells to ape, and any
    /// other cell ends the loops and leads to apd.
    /// </summary>
    internal static Lorrevex.MatVal aph (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int cols = x.Data.m_cols;
      Lorrevex.MatVal howto = new Lorrevex.MatVal (rows, cols);
      bool bad = false;
      for (int c = 0; c < cols && !bad; c = c + 1) {
        for (int r = 0; r < rows; r = r + 1) {
          object item;
          object xrc = x.GetAt (r, c);
          if (xrc is Lorrevex.NumVal num) {
            item = apf (num);
          } else if (xrc is Lorrevex.MatVal mat) {
            item = ape (mat);
          } else {
            bad = true;
            break;
          }
          howto.SetAt (r, c, item);
        }
      }
      if (bad) {
        apd ();
      }
      return howto;
    }

    /// <summary>
    /// Same column walk and lazily allocated imaginary array as apb, with mctanh applied to each
    /// element.
    /// </summary>
    internal static Lorrevex.MatVal api (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] res_r = new double[n];
      double[] res_i = null;
      if (n != 0) {
        double[] src_r = x.m_rarr;
        double[] src_i = x.m_iarr;
        int k = 0;
        int klimit = rows;
        int ip = x.m_offset;
        Lorrevex.num_val res = default (Lorrevex.num_val);
        Lorrevex.num_val arg = default (Lorrevex.num_val);
        while (true) {
          arg.rp = src_r[ip];
          arg.ip = src_i[ip];
          ip = ip + 1;
          mctanh (ref res, ref arg);
          if (double.IsInfinity (res.ip) | double.IsInfinity (res.rp)) {
            Mpl.Run.AppException.Raise ("floating point error");
          }
          res_r[k] = res.rp;
          double resip = res.ip;
          if (resip != 0.0) {
            if (res_i == null) {
              res_i = new double[n];
            }
            res_i[k] = resip;
          }
          k = k + 1;
          if (k >= klimit) {
            if (k >= n) {
              break;
            }
            klimit = klimit + rows;
            ip = ip + (x.Data.m_anr - rows);
          }
        }
      }
      return new Lorrevex.MatVal (res_r, res_i, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Real-only hyperbolic tangent over the same column walk, calling tanh on each value; the
    /// result has no imaginary array.
    /// </summary>
    internal static Lorrevex.MatVal apj (Lorrevex.MatVal x) {
      int rows = x.Data.m_rows;
      int n = x.Data.m_cols * rows;
      double[] res_r = new double[n];
      if (n != 0) {
        double[] src_r = x.m_rarr;
        int k = 0;
        int klimit = rows;
        int ip = x.m_offset;
        while (true) {
          double xri = src_r[ip];
          ip = ip + 1;
          double value = tanh (xri);
          if (double.IsInfinity (value)) {
            Mpl.Run.AppException.Raise ("floating point error");
          }
          res_r[k] = value;
          k = k + 1;
          if (k >= klimit) {
            if (k >= n) {
              break;
            }
            klimit = klimit + rows;
            ip = ip + (x.Data.m_anr - rows);
          }
        }
      }
      return new Lorrevex.MatVal (res_r, null, rows, x.Data.m_cols);
    }

    /// <summary>
    /// Truncates toward zero, then snaps to a neighbouring integer when r lies within |r| times
    /// double machine epsilon (2^-52) of it. Example: r = 2.9999999999999996 floors to 2, but |3 −
    /// r| ≈ 4.4e-16 is below tol ≈ 6.7e-16, so 3 is returned; r = −2.9999999999999996 ceils to −2
    /// and snaps to −3 through the a − 1 test. For r = 0, tol is 0 and the strict &lt; never snaps.
    /// </summary>
    internal static double mctruncFuzzy (double r) {
      double a;
      double b;
      double c;
      if (r < 0.0) {
        a = System.Math.Ceiling (r);
      } else {
        a = System.Math.Floor (r);
      }
      b = a;
      c = a + 1.0;
      double tol = System.Math.Abs (r) * 2.220446049250313E-16;
      if (System.Math.Abs (c - r) < tol) {
        b = c;
      } else {
        c = a - 1.0;
        if (System.Math.Abs (c - r) < tol) {
          b = c;
        }
      }
      return b;
    }

    /// <summary>
    /// Truncates the real and imaginary parts toward zero independently, with no tolerance; for
    /// example, −2.7 + 3.9i becomes −2 + 3i.
    /// </summary>
    internal static void mctruncStrict (ref Lorrevex.num_val r, ref Lorrevex.num_val a) {
      double x_res;
      if (a.rp < 0.0) {
        x_res = System.Math.Ceiling (a.rp);
      } else {
        x_res = System.Math.Floor (a.rp);
      }
      r.rp = x_res;
      double y_res;
      if (a.ip < 0.0) {
        y_res = System.Math.Ceiling (a.ip);
      } else {
        y_res = System.Math.Floor (a.ip);
      }
      r.ip = y_res;
    }

    /// <summary>
    /// Applies the double overload to each part, so 2.9999999999999996 − 1.5i gives 3 − 1i.
    /// </summary>
    internal static void mctruncFuzzy (ref Lorrevex.num_val r, ref Lorrevex.num_val a) {
      r.rp = mctruncFuzzy (a.rp);
      r.ip = mctruncFuzzy (a.ip);
    }

    /// <summary>
    /// Truncates a relative to a quantum b, which must be real and nonzero; a violation goes to bp
    /// with argument position 2. A negative part is negated before mcFloor and the result negated
    /// back, so mcFloor is given the part's magnitude.
    /// </summary>
    internal static void mcTruncStrict (ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b) {
      if (b.ip != 0.0) {
        bp ("must be real", 2UL);
      }
      double qt_real = b.rp;
      if (qt_real == 0.0) {
        bp ("must be nonzero", 2UL);
      }
      double x_res;
      if (a.rp < 0.0) {
        x_res = -mcFloor (-a.rp, qt_real);
      } else {
        x_res = mcFloor (a.rp, qt_real);
      }
      res.rp = x_res;
      double y_res;
      if (a.ip < 0.0) {
        // The imaginary part uses b.rp directly, which is the same quantum as qt_real.
        y_res = -mcFloor (-a.ip, b.rp);
      } else {
        y_res = mcFloor (a.ip, b.rp);
      }
      res.ip = y_res;
    }

    /// <summary>
    /// Same steps as mcTruncStrict, with mcFloorFuzzy in place of mcFloor.
    /// </summary>
    internal static void mcTruncFuzzy (ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b) {
      if (b.ip != 0.0) {
        bp ("must be real", 2UL);
      }
      double qt_real = b.rp;
      if (qt_real == 0.0) {
        bp ("must be nonzero", 2UL);
      }
      double x_res;
      if (a.rp < 0.0) {
        x_res = -mcFloorFuzzy (-a.rp, qt_real);
      } else {
        x_res = mcFloorFuzzy (a.rp, qt_real);
      }
      res.rp = x_res;
      double y_res;
      if (a.ip < 0.0) {
        y_res = -mcFloorFuzzy (-a.ip, b.rp);
      } else {
        y_res = mcFloorFuzzy (a.ip, b.rp);
      }
      res.ip = y_res;
    }

    /// <summary>
    /// Reports with a position chosen by the caller; aqm passes it the result of apl.
    /// </summary>
    internal static void apk (ulong i) {
      bp ("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Returns i unchanged; aps and aqm pass argument positions through it, as apy does with apo.
    /// </summary>
    internal static ulong apl (ulong i) {
      return i;
    }

    internal static void apm () {
      bp ("must be a scalar or a vector", 1UL);
    }

    internal static void apn (ulong i) {
      bp ("must be a scalar or a vector", i);
    }

    internal static ulong apo (ulong i) {
      return i;
    }

    internal static void app () {
      bp ("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Fuzzy binary truncation of two matrices. Both must be single columns (positions 1 and 2)
    /// with equal row counts before aqe runs, and a row mismatch is reported with ulong.MaxValue
    /// instead of a position.
    /// </summary>
    internal static Lorrevex.MatVal apq (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      if (b.Data.m_cols != 1) {
        bp ("must be vector", 2UL);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
        bp ("array size mismatch", 18446744073709551615UL);
      }
      return aqe (a, b);
    }

    /// <summary>
    /// aqm calls this as apr(bMat, xNum) when the matrix came from the second operand, so aqd(1) =
    /// 3 − 1 = 2 reports the matrix at its original position 2. aqf then uses the scalar-first
    /// kernels.
    /// </summary>
    internal static Lorrevex.MatVal apr (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", aqd (1UL));
      }
      return aqf (a, b);
    }

    /// <summary>
    /// Here the matrix is the first operand and the scalar the second: apl(1) keeps position 1, and
    /// aqg uses the matrix-first kernels.
    /// </summary>
    internal static Lorrevex.MatVal aps (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", apl (1UL));
      }
      return aqg (a, b);
    }

    /// <summary>
    /// Scalar-by-scalar truncation to a quantum, always through mcTruncFuzzy whatever
    /// RuntimeOptions.strict_comparisons says. The result Dim is a's when both Dims are the same
    /// reference, otherwise Dim.Eq(aDim, bDim).
    /// </summary>
    internal static Lorrevex.NumVal apt (Lorrevex.NumVal a, Lorrevex.NumVal b) {
      Lorrevex.NumVal res = new Lorrevex.NumVal ();
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim bDim = b.m_dim;
        res.m_dim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
      mcTruncFuzzy (ref res.Data, ref a.Data, ref b.Data);
      if (double.IsInfinity (res.Data.ip) | double.IsInfinity (res.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return res;
    }

    /// <summary>
    /// Unary fuzzy truncation entry for matrices; it hands single-column values to aqh.
    /// </summary>
    internal static Lorrevex.MatVal apu (Lorrevex.MatVal mx) {
      if (mx.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      return aqh (mx);
    }

    /// <summary>
    /// Scalar truncation toward zero with snapping. It is fuzzy whatever the strict option says and
    /// uses the same Dim rule as aoy.
    /// </summary>
    internal static Lorrevex.NumVal apv (Lorrevex.NumVal a) {
      Lorrevex.NumVal c = new Lorrevex.NumVal ();
      Lorrevex.Dim dim = a.m_dim;
        c.m_dim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      mctruncFuzzy (ref c.Data, ref a.Data);
      if (double.IsInfinity (c.Data.ip) | double.IsInfinity (c.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return c;
    }

    /// <summary>
    /// Same checks as apq, but aqi dispatches to the Trunc* kernels and to aqy for HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal apw (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      if (b.Data.m_cols != 1) {
        bp ("must be vector", 2UL);
      }
      if (a.Data.m_rows != b.Data.m_rows) {
        bp ("array size mismatch", 18446744073709551615UL);
      }
      return aqi (a, b);
    }

    /// <summary>
    /// Reversed-operand case for the aqi family: aqc maps position 1 to 2, and aqj uses the
    /// scalar-first kernels.
    /// </summary>
    internal static Lorrevex.MatVal apx (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", aqc (1UL));
      }
      return aqj (a, b);
    }

    /// <summary>
    /// Matrix-first counterpart that goes to aqk; apo leaves position 1 unchanged.
    /// </summary>
    internal static Lorrevex.MatVal apy (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.Data.m_cols != 1) {
        bp ("must be vector", apo (1UL));
      }
      return aqk (a, b);
    }

    /// <summary>
    /// Scalar-by-scalar truncation to a quantum that follows RuntimeOptions.strict_comparisons,
    /// choosing mcTruncStrict or mcTruncFuzzy.
    /// </summary>
    internal static Lorrevex.NumVal apz (Lorrevex.NumVal a, Lorrevex.NumVal b) {
      Lorrevex.NumVal res = new Lorrevex.NumVal ();
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim bDim = b.m_dim;
        res.m_dim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
      if (Lorrevex.RuntimeOptions.strict_comparisons) {
        mcTruncStrict (ref res.Data, ref a.Data, ref b.Data);
      } else {
        mcTruncFuzzy (ref res.Data, ref a.Data, ref b.Data);
      }
      if (double.IsInfinity (res.Data.ip) | double.IsInfinity (res.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return res;
    }

    /// <summary>
    /// Unary truncation entry for matrices in the aql family; single-column values go to aql.
    /// </summary>
    internal static Lorrevex.MatVal aqa (Lorrevex.MatVal mx) {
      if (mx.Data.m_cols != 1) {
        bp ("must be vector", 1UL);
      }
      return aql (mx);
    }

    /// <summary>
    /// Unary scalar truncation that follows RuntimeOptions.strict_comparisons: exact truncation
    /// toward zero, or the snapping of mctruncFuzzy.
    /// </summary>
    internal static Lorrevex.NumVal aqb (Lorrevex.NumVal a) {
      Lorrevex.NumVal c = new Lorrevex.NumVal ();
      Lorrevex.Dim dim = a.m_dim;
        c.m_dim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      if (Lorrevex.RuntimeOptions.strict_comparisons) {
        mctruncStrict (ref c.Data, ref a.Data);
      } else {
        mctruncFuzzy (ref c.Data, ref a.Data);
      }
      if (double.IsInfinity (c.Data.ip) | double.IsInfinity (c.Data.rp)) {
        Mpl.Run.AppException.Raise ("floating point error");
      }
      return c;
    }

    /// <summary>
    /// Swaps argument positions 1 and 2 (3 − 1 = 2, 3 − 2 = 1) for calls whose operands are
    /// reversed; aqc serves apx and aqd serves apr.
    /// </summary>
    internal static ulong aqc (ulong i) {
      return 3UL - i;
    }

    internal static ulong aqd (ulong i) {
      return 3UL - i;
    }

    /// <summary>
    /// Flat operands are handled here: the kernel is chosen by whether each side has an imaginary
    /// array, and the combined Dim is set on the fresh result. If either side has HasPtrs, aqm
    /// pairs the cells instead.
    /// </summary>
    internal static Lorrevex.MatVal aqe (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      if (!a.HasPtrs && !b.HasPtrs) {
        Lorrevex.MatVal res;
        Lorrevex.Dim aDim = a.m_dim;
        Lorrevex.Dim bDim = b.m_dim;
        Lorrevex.Dim resDim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
        if (a.m_iarr == null) {
          if (b.m_iarr == null) {
            res = TruncFuzzyRealRealMatrices (a, b);
          } else {
            res = TruncFuzzyRealComplexMatrices (a, b);
          }
        } else {
          if (b.m_iarr == null) {
            res = TruncFuzzyComplexRealMatrices (a, b);
          } else {
            res = TruncFuzzyComplexComplexMatrices (a, b);
          }
        }
            res.m_dim = resDim;
        return res;
      }
      return aqm (a, b);
    }

    /// <summary>
    /// Scalar-first case with matrix a, so Dim.Eq takes b's Dim first to follow operand order. For
    /// a real matrix, the scalar's imaginary part picks the real or complex scalar kernel; a
    /// complex matrix uses a single kernel for either kind of scalar. HasPtrs matrices go to aqq.
    /// </summary>
    internal static Lorrevex.MatVal aqf (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.HasPtrs) {
        return aqq (a, b);
      }
      Lorrevex.MatVal res;
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (bDim, aDim) ? bDim : Lorrevex.Dim.Eq (bDim, aDim);
      if (a.m_iarr == null) {
        res = b.Data.ip == 0.0 ? TruncFuzzyRealScalarRealMatrix (a, ref b.Data) : TruncFuzzyComplexScalarRealMatrix (a, ref b.Data);
      } else {
        res = TruncFuzzyScalarComplexMatrix (a, ref b.Data);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Matrix-first mirror of aqf, with Dim.Eq(aDim, bDim) and aqt for HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal aqg (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.HasPtrs) {
        return aqt (a, b);
      }
      Lorrevex.MatVal res;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
      if (a.m_iarr == null) {
        res = b.Data.ip == 0.0 ? TruncFuzzyRealMatrixRealScalar (a, ref b.Data) : TruncFuzzyRealMatrixComplexScalar (a, ref b.Data);
      } else {
        res = TruncFuzzyComplexMatrixScalar (a, ref b.Data);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Dispatch for unary fuzzy matrix truncation: aqw for HasPtrs, arp for real-only storage and
    /// aqx for complex storage, with the derived Dim set afterwards.
    /// </summary>
    internal static Lorrevex.MatVal aqh (Lorrevex.MatVal mx) {
      if (mx.HasPtrs) {
        return aqw (mx);
      }
      Lorrevex.Dim dim = mx.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      Lorrevex.MatVal res;
      if (mx.m_iarr == null) {
        res = arp (mx);
      } else {
        res = aqx (mx);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Same dispatch as aqe but to the Trunc* kernels, and to aqy when either side has HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal aqi (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      if (!a.HasPtrs && !b.HasPtrs) {
        Lorrevex.MatVal res;
        Lorrevex.Dim aDim = a.m_dim;
        Lorrevex.Dim bDim = b.m_dim;
        Lorrevex.Dim resDim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
        if (a.m_iarr == null) {
          if (b.m_iarr == null) {
            res = TruncRealRealMatrices (a, b);
          } else {
            res = TruncRealComplexMatrices (a, b);
          }
        } else {
          if (b.m_iarr == null) {
            res = TruncComplexRealMatrices (a, b);
          } else {
            res = TruncComplexComplexMatrices (a, b);
          }
        }
            res.m_dim = resDim;
        return res;
      }
      return aqy (a, b);
    }

    /// <summary>
    /// Scalar-first counterpart of aqf for the aqi family, with arc for HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal aqj (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.HasPtrs) {
        return arc (a, b);
      }
      Lorrevex.MatVal res;
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (bDim, aDim) ? bDim : Lorrevex.Dim.Eq (bDim, aDim);
      if (a.m_iarr == null) {
        res = b.Data.ip == 0.0 ? TruncRealScalarRealMatrix (a, ref b.Data) : TruncComplexScalarRealMatrix (a, ref b.Data);
      } else {
        res = TruncScalarComplexMatrix (a, ref b.Data);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Matrix-first counterpart of aqg for the aqi family, with arf for HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal aqk (Lorrevex.MatVal a, Lorrevex.NumVal b) {
      if (a.HasPtrs) {
        return arf (a, b);
      }
      Lorrevex.MatVal res;
      Lorrevex.Dim aDim = a.m_dim;
      Lorrevex.Dim bDim = b.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (aDim, bDim) ? aDim : Lorrevex.Dim.Eq (aDim, bDim);
      if (a.m_iarr == null) {
        res = b.Data.ip == 0.0 ? TruncRealMatrixRealScalar (a, ref b.Data) : TruncRealMatrixComplexScalar (a, ref b.Data);
      } else {
        res = TruncComplexMatrixScalar (a, ref b.Data);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Dispatch for the unary truncation reached from aqa: arj for HasPtrs, ars for real-only
    /// storage and ark for complex storage.
    /// </summary>
    internal static Lorrevex.MatVal aql (Lorrevex.MatVal mx) {
      if (mx.HasPtrs) {
        return arj (mx);
      }
      Lorrevex.Dim dim = mx.m_dim;
      Lorrevex.Dim resDim = object.ReferenceEquals (dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id (dim, 1u);
      Lorrevex.MatVal res;
      if (mx.m_iarr == null) {
        res = ars (mx);
      } else {
        res = ark (mx);
      }
        res.m_dim = resDim;
      return res;
    }

    /// <summary>
    /// Cell-pairing loop for fuzzy truncation, laid out like aos and reading b at a's shape.
    /// Number/number cells go to apt, number/matrix to apr with the matrix first, matrix/number to
    /// aps, and matrix/matrix back through apq, so nested matrices recurse into aqe.
    /// </summary>
    internal static Lorrevex.MatVal aqm (Lorrevex.MatVal a, Lorrevex.MatVal b) {
      int rows = a.Data.m_rows;
      int cols = a.Data.m_cols;
      Lorrevex.MatVal howto = new Lorrevex.MatVal (rows, cols);
      int badStage = 0;
      for (int c = 0; c < cols && badStage == 0; c = c + 1) {
        for (int r = 0; r < rows; r = r + 1) {
          object item;
          object br = b.GetAt (r, c);
          object x = a.GetAt (r, c);
          if (x is Lorrevex.NumVal xNum) {
            if (br is Lorrevex.NumVal bNum) {
              item = apt (xNum, bNum);
            } else if (br is Lorrevex.MatVal bMat) {
              item = apr (bMat, xNum);
            } else {
              badStage = 3;
              break;
            }
          } else if (x is Lorrevex.MatVal xMat) {
            if (br is Lorrevex.NumVal bNum) {
              item = aps (xMat, bNum);
            } else if (br is Lorrevex.MatVal bMat) {
              item = apq (xMat, bMat);
            } else {
              badStage = 2;
              break;
            }
          } else {
            badStage = 1;
            break;
          }
          howto.SetAt (r, c, item);
        }
      }
      // Cumulative like the checks in aos: stage 1 reports position 1, and stages 2 and 3 report
      // position 2 through apl.
      if (badStage >= 3) {
        apk (apl (2UL));
      }
      if (badStage >= 2) {
        apk (apl (2UL));
      }
      if (badStage >= 1) {
        apk (apl (1UL));
      }
      return howto;
    }
}
