/*
 * Element-wise wrappers that apply special functions to Lorrevex matrices and numbers. The cell
 * maps (ke, kg, ki, kl, ko, ks, kv, ky) build a result with a's shape, visit it column by column,
 * test each cell's runtime type, and pass numbers or single-column matrices to short-named
 * helpers, raising with an argument index when a cell fits neither. The strided walks (kf, kh, lg,
 * lr, ls) read x's backing arrays directly from m_offset, jump between columns using m_anr, and
 * raise on an infinite result. The two-number functions apply a special function with unit
 * handling, and the m-named matrix functions check vector shapes before delegating.
 */
using Mpl.Run;
using Lorrevex;

internal partial class Module1 {
  /// <summary>
  /// Maps each cell of x through ez for a number or gf for a single-column matrix, storing the
  /// result at the same (i,j) of a new r-by-c matrix. Columns form the outer loop, so cells are
  /// visited down each column in turn. Every raise here reports argument index 1, meaning x.
  /// </summary>
  internal static Lorrevex.MatVal ke(Lorrevex.MatVal x) {
    int r = x.Data.m_rows, c = x.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i)
        switch (x.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            y.SetAt(i, j, ez(n));
            break;
          case Lorrevex.MatVal m:
            // A matrix cell with zero columns, or with two or more, fails this check.
            if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
            y.SetAt(i, j, gf(m));
            break;
          // Any other object lands here, including a null cell, because type patterns never match
          // null.
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            // If Raise comes back, the partly filled y is returned.
            return y;
        }
    return y;
  }

  /// <summary>
  /// Applies LogGamma to every complex entry of x and returns a dense matrix with the same rows and
  /// columns. An empty x (m == 0) skips the loop and returns empty arrays.
  /// </summary>
  internal static Lorrevex.MatVal kf(Lorrevex.MatVal x) {
    int r = x.Data.m_rows, c = x.Data.m_cols;
    // m is the element count. For r=2 and c=3 it is 6, the length of d and of vi if vi is created.
    int n,t, m = c * r;
    var d = new double[m];
    // vi stays null until some result has a non-zero imaginary part, so an all-real result is
    // built without an imaginary array.
    double[] vi = null;
    if (m != 0) {
      uint aa;
      var ai = x.m_rarr;
      var bi = x.m_iarr;
      // t is the write index into d. n is the value of t at which the current column ends,
      // starting at r for the first column.
      t=0; n=r; 
      // i indexes m_rarr and m_iarr, where x's first element sits at m_offset.
      var i = x.m_offset;
      var xi = new num_val();
      var yi = new num_val();
      for(;;) {
        xi.rp = ai[i];
        xi.ip = bi[i];
        ++i;
        // xi and yi are reused on every step. LogGamma overwrites yi each time.
        LogGamma(ref yi, ref xi);
        var yip = yi.ip;
        var ee = double.IsInfinity(yip) ? 1u : 0;
        var yrp = yi.rp;
        // aa is non-zero when either part of the result is infinite. A NaN part passes this test
        // and is stored.
        aa = ((uint)((double.IsInfinity(yrp) ? 1 : 0) | ee));
        if (aa != 0) Mpl.Run.AppException.Raise("floating point error");
        d[t] = yrp;
        if (yip != 0d) {
          // vi is created at full size on first need. Earlier slots stay 0, which matches the real
          // results already written there.
          if (vi == null) vi = new double[m];
          vi[t] = yip;
        }
        ++t;
        // At a column end the walk stops after the last element. Otherwise n moves to the next
        // column end and i advances by m_anr - r, so each column starts m_anr after the previous
        // one. Example: r=2, c=3, m_anr=5, m_offset=0 reads indices 0,1, then 5,6, then 10,11, and
        // writes d[0] to d[5].
        if (t >= n) { if (t>=m) break; n += r; i += x.Data.m_anr-r; }
      }
    }
    // c is the column count, and it stays valid when r is zero.
    return new Lorrevex.MatVal(d, vi, r,c);
  }
  /// <summary>
  /// Same cell walk as ke, with fa for numbers and gg for single-column matrices, and argument
  /// index 1 on every raise.
  /// </summary>
  internal static Lorrevex.MatVal kg(Lorrevex.MatVal x) {
    int r = x.Data.m_rows, c = x.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i)
        switch (x.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            y.SetAt(i, j, fa(n));
            break;
          case Lorrevex.MatVal m:
            if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
            y.SetAt(i, j, gg(m));
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            return y;
        }
    return y;
  }

  /// <summary>
  /// Same walk as kf, applying Digamma instead of LogGamma.
  /// </summary>
  internal static Lorrevex.MatVal kh(Lorrevex.MatVal x) {
    int r = x.Data.m_rows, c = x.Data.m_cols;
    int n,t, m = c * r;
    var d = new double[m];
    double[] vi = null;
    if (m != 0) {
      uint aa;
      var ai = x.m_rarr;
      var bi = x.m_iarr;
      t=0; n=r; 
      var i = x.m_offset;
      var xi = new num_val();
      var yi = new num_val();
      for(;;) {
        xi.rp = ai[i];
        xi.ip = bi[i];
        ++i;
        Digamma(ref yi, ref xi);
        var yip = yi.ip;
        // Either part being infinite raises. As in kf, vi is created only when a non-zero
        // imaginary part appears.
        var ee = double.IsInfinity(yip) ? 1u : 0;
        var yrp = yi.rp;
        aa = ((uint)((double.IsInfinity(yrp) ? 1 : 0) | ee));
        if (aa != 0) Mpl.Run.AppException.Raise("floating point error");
        d[t] = yrp;
        if (yip != 0d) {
          if (vi == null) vi = new double[m];
          vi[t] = yip;
        }
        ++t;
        if (t >= n) { if (t>=m) break; n += r; i += x.Data.m_anr-r; }
      }
    }
    // vi is still null here when every Digamma result had a zero imaginary part.
    return new Lorrevex.MatVal(d, vi, r,c);
  }
  /// <summary>
  /// Pairs each cell of a with the single value b. A number and a number go to fb, a number cell
  /// with a matrix b goes to fd(b, cell), a matrix cell with a number b goes to fc(cell, b), and
  /// two matrices go to fe. No column count is checked before these calls. The cell's raise uses
  /// index 1 and b's raises use index 2.
  /// </summary>
  internal static Lorrevex.MatVal ki(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            // Casting b to object lets the switch test it against MatVal as well as NumVal. Which
            // case runs depends on b's runtime type.
            switch ((object)b) {
              case Lorrevex.NumVal m:
                ii = fb(n, m);
                break;
              case Lorrevex.MatVal m:
                // The matrix operand is passed first to fd, so the order differs from the number
                // pair sent to fb.
                ii = fd(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch ((object)b) {
              case Lorrevex.NumVal n:
                ii = fc(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = fe(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            return y;
        }
        // Control reaches this line only after a case has set ii, because every default returns.
        y.SetAt(i, j, ii);
      }
    return y;
  }
  /// <summary>
  /// Same pairing shape as ki, using nc for two numbers, nw(b, cell) for a matrix b, fd(cell, b)
  /// for a matrix cell and a number, and ne for two matrices. Only the matrix-b branch requires one
  /// column, reported as argument 2. The defaults that reject b report index 1, and the default
  /// that rejects a's cell reports index 2.
  /// </summary>
  internal static Lorrevex.MatVal kl(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            switch ((object)b) {
              case Lorrevex.NumVal m:
                ii = nc(n, m);
                break;
              case Lorrevex.MatVal m:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
                ii = nw(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch ((object)b) {
              case Lorrevex.NumVal n:
                ii = fd(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = ne(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            return y;
        }
        y.SetAt(i, j, ii);
      }
    return y;
  }

  /// <summary>
  /// Pairs cell (i,j) of a with cell (i,j) of b, using a's row and column counts for both. Two
  /// numbers go to fb and two matrices to fe. In a mixed pair the matrix must be a single column,
  /// reported with that matrix's own argument index, and then goes to gi(b cell, a cell) or gh(a
  /// cell, b cell).
  /// </summary>
  internal static Lorrevex.MatVal ko(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        // b's cell is fetched before a's cell is inspected, so it is read even when a's cell is
        // then rejected.
        var ai = b.GetAt(i, j);
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            switch (ai) {
              case Lorrevex.NumVal m:
                ii = fb(n, m);
                break;
              case Lorrevex.MatVal m:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
                ii = gi(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch (ai) {
              case Lorrevex.NumVal n:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
                ii = gh(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = fe(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            return y;
        }
        y.SetAt(i, j, ii);
      }
    return y;
  }

  /// <summary>
  /// Same dispatch as ki with other helpers: ff for two numbers, fh(b, cell) for a matrix b,
  /// fg(cell, b) for a matrix cell, and fi for two matrices. No column count is checked.
  /// </summary>
  internal static Lorrevex.MatVal ks(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            switch ((object)b) {
              case Lorrevex.NumVal m:
                ii = ff(n, m);
                break;
              case Lorrevex.MatVal m:
                ii = fh(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch ((object)b) {
              case Lorrevex.NumVal n:
                ii = fg(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = fi(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            return y;
        }
        y.SetAt(i, j, ii);
      }
    return y;
  }

  /// <summary>
  /// Same dispatch and argument indices as kl: nf for two numbers, ny(b, cell) after a
  /// single-column check on b, fh(cell, b) for a matrix cell, and nh for two matrices.
  /// </summary>
  internal static Lorrevex.MatVal kv(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            switch ((object)b) {
              case Lorrevex.NumVal m:
                ii = nf(n, m);
                break;
              case Lorrevex.MatVal m:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
                ii = ny(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch ((object)b) {
              case Lorrevex.NumVal n:
                ii = fh(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = nh(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
            return y;
        }
        y.SetAt(i, j, ii);
      }
    return y;
  }

  /// <summary>
  /// Same cell-by-cell pairing as ko: ff for two numbers, gl(b cell, a cell) or gk(a cell, b cell)
  /// for mixed pairs whose matrix must be one column, and fi for two matrices. Shape again comes
  /// from a alone.
  /// </summary>
  internal static Lorrevex.MatVal ky(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    int r = a.Data.m_rows, c = a.Data.m_cols;
    var y = new Lorrevex.MatVal(r, c);
    for (int j=0; j<c; ++j) 
      for (int i=0; i<r; ++i) {
        object ii;
        var ai = b.GetAt(i, j);
        switch (a.GetAt(i, j)) {
          case Lorrevex.NumVal n:
            switch (ai) {
              case Lorrevex.NumVal m:
                ii = ff(n, m);
                break;
              case Lorrevex.MatVal m:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
                ii = gl(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          case Lorrevex.MatVal m:
            switch (ai) {
              case Lorrevex.NumVal n:
                if (m.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
                ii = gk(m, n);
                break;
              case Lorrevex.MatVal n:
                ii = fi(m, n);
                break;
              default:
                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                return y;
            }
            break;
          default:
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
            return y;
        }
        y.SetAt(i, j, ii);
      }
    return y;
  }
  /// <summary>
  /// Real-only walk. The imaginary part of the input is fixed at 0, m_iarr is never read, and the
  /// result is created with no imaginary array. Any imaginary part that Gamma produces is dropped.
  /// </summary>
  internal static Lorrevex.MatVal lg(Lorrevex.MatVal x) {
    int r = x.Data.m_rows;
    int n,t, m = x.Data.m_cols * r;
    var d = new double[m];
    if (m != 0) {
      var ai = x.m_rarr;
      t=0; n=r; 
      var i = x.m_offset;
      var xi = new num_val { ip = 0d };
      var yi = new num_val();
      for(;;) { 
        xi.rp = ai[i]; ++i;
        Gamma(ref yi, ref xi);
        var yrp = yi.rp;
        // Only the real part is tested, because it is the only part kept.
        var ee = double.IsInfinity(yrp) ? 1u : 0;
        if (ee != 0) Mpl.Run.AppException.Raise("floating point error");
        d[t] = yrp;
        ++t;
        // Column step as in kf. For example, with r=3 and m_anr=4, i skips one backing slot after
        // every three elements read.
        if (t >= n) { if (t>=m) break; n += r; i += x.Data.m_anr-r; }
      }
    }
    // The column count is read again from x.Data here, since no local holds it.
    return new Lorrevex.MatVal(d, null, r,x.Data.m_cols);
  }
  /// <summary>
  /// Real-only form of kf, applying LogGamma. Stride handling is the same as in lg.
  /// </summary>
  internal static Lorrevex.MatVal lr(Lorrevex.MatVal x) {
    int r = x.Data.m_rows;
    int n,t, m = x.Data.m_cols * r;
    var d = new double[m];
    if (m != 0) {
      var ai = x.m_rarr;
      t=0; n=r; 
      var i = x.m_offset;
      var xi = new num_val { ip = 0d };
      var yi = new num_val();
      for(;;) { 
        xi.rp = ai[i]; ++i;
        // xi keeps ip at 0 throughout, and LogGamma overwrites yi on each step.
        LogGamma(ref yi, ref xi);
        var yrp = yi.rp;
        var ee = double.IsInfinity(yrp) ? 1u : 0;
        if (ee != 0) Mpl.Run.AppException.Raise("floating point error");
        d[t] = yrp;
        ++t;
        // Stops once t reaches m. An empty x never enters the loop, so d has length 0.
        if (t >= n) { if (t>=m) break; n += r; i += x.Data.m_anr-r; }
      }
    }
    return new Lorrevex.MatVal(d, null, r,x.Data.m_cols);
  }
  /// <summary>
  /// Real-only form of kh, applying Digamma.
  /// </summary>
  internal static Lorrevex.MatVal ls(Lorrevex.MatVal x) {
    int r = x.Data.m_rows;
    int n,t, m = x.Data.m_cols * r;
    var d = new double[m];
    if (m != 0) {
      var ai = x.m_rarr;
      t=0; n=r; 
      var i = x.m_offset;
      var xi = new num_val { ip = 0d };
      var yi = new num_val();
      for(;;) { 
        xi.rp = ai[i]; ++i;
        // Digamma overwrites yi on each step. A NaN real part is not caught by the test below and
        // is stored as is.
        Digamma(ref yi, ref xi);
        var yrp = yi.rp;
        var ee = double.IsInfinity(yrp) ? 1u : 0;
        if (ee != 0) Mpl.Run.AppException.Raise("floating point error");
        d[t] = yrp;
        ++t;
        // Same column step as kf, driven by m_anr.
        if (t >= n) { if (t>=m) break; n += r; i += x.Data.m_anr-r; }
      }
    }
    // The result is real only, with no imaginary array, whatever Digamma produced.
    return new Lorrevex.MatVal(d, null, r,x.Data.m_cols);
  }
  /// <summary>
  /// Combines two numbers through KelvinBei, which is passed the result first and then b before a. When b
  /// carries a unit other than identity, Dim.Id is called on it with argument index 1. Its result
  /// is not kept. The result takes a's unit as is when that unit is identity, and otherwise takes
  /// Dim.Id(da, 2).
  /// </summary>
  internal static Lorrevex.NumVal mg(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // t's unit is set before the call, so the raise below leaves t with its unit already chosen.
    KelvinBei(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    // Either part being infinite raises. A NaN part is returned as is.
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// Requires a to be one column, reported as argument 2, and then passes a and b unchanged to ni.
  /// </summary>
  internal static Lorrevex.MatVal mh(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return ni(a, b);
  }
  /// <summary>
  /// Both operands must be single columns with the same row count. A row mismatch reports
  /// uint.MaxValue in place of an argument index. For example, a 3-by-1 a with a 4-by-1 b passes
  /// both column checks and fails the row check. The inputs then go to nj.
  /// </summary>
  internal static Lorrevex.MatVal mi(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return nj(a, b);
  }
  /// <summary>
  /// Same unit handling and infinity check as mg, with KelvinBer.
  /// </summary>
  internal static Lorrevex.NumVal mj(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // Output first, then b, then a, as in mg.
    KelvinBer(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// The single-column check on a reports argument 2, then the call goes to nk.
  /// </summary>
  internal static Lorrevex.MatVal mk(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return nk(a, b);
  }
  /// <summary>
  /// Same shape checks as mi, in the same order: a's columns, b's columns, then row counts. It then
  /// delegates to nl.
  /// </summary>
  internal static Lorrevex.MatVal ml(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return nl(a, b);
  }
  /// <summary>
  /// As mg, with UpperIncompleteGamma.
  /// </summary>
  internal static Lorrevex.NumVal mm(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // Same argument order as mg, with b's value passed before a's.
    UpperIncompleteGamma(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// The single-column check on a, reported as argument 2, comes before nm.
  /// </summary>
  internal static Lorrevex.MatVal mn(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return nm(a, b);
  }
  /// <summary>
  /// Same column and row checks as mi, then nn.
  /// </summary>
  internal static Lorrevex.MatVal mo(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return nn(a, b);
  }
  /// <summary>
  /// As mg, with HermitePolynomial.
  /// </summary>
  internal static Lorrevex.NumVal mp(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // Same argument order as mg: the result, then b, then a.
    HermitePolynomial(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// a must be one column, reported as argument 2, before no is called.
  /// </summary>
  internal static Lorrevex.MatVal mq(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return no(a, b);
  }
  /// <summary>
  /// Same column and row checks as mi, then np.
  /// </summary>
  internal static Lorrevex.MatVal mr(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return np(a, b);
  }
  /// <summary>
  /// As mg, with RegularizedLowerIncompleteGamma.
  /// </summary>
  internal static Lorrevex.NumVal ms(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // b's value is passed before a's, as in mg.
    RegularizedLowerIncompleteGamma(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// The single-column check on a, reported as argument 2, comes before nq.
  /// </summary>
  internal static Lorrevex.MatVal mt(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return nq(a, b);
  }
  /// <summary>
  /// Same column and row checks as mi, then nr.
  /// </summary>
  internal static Lorrevex.MatVal mu(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return nr(a, b);
  }
  /// <summary>
  /// As mg, with LaguerrePolynomial.
  /// </summary>
  internal static Lorrevex.NumVal mv(Lorrevex.NumVal a, Lorrevex.NumVal b) {
    var t = new Lorrevex.NumVal();
    var db = b.m_dim;
    var da = a.m_dim;
    if (!ReferenceEquals(db, Lorrevex.Dim.identity)) Lorrevex.Dim.Id(db, 1);
        t.m_dim = ReferenceEquals(da, Lorrevex.Dim.identity) ? da : Lorrevex.Dim.Id(da, 2);
    // Same argument order as mg: the result, then b, then a.
    LaguerrePolynomial(ref t.Data, ref b.Data, ref a.Data);
    var ee = double.IsInfinity(t.Data.ip) ? 1u : 0;
    var index = ((uint)((double.IsInfinity(t.Data.rp) ? 1 : 0) | ee));
    if (index != 0) Mpl.Run.AppException.Raise("floating point error");
    return t;
  }
  /// <summary>
  /// a must be one column, reported as argument 2, before ns is called.
  /// </summary>
  internal static Lorrevex.MatVal mw(Lorrevex.MatVal a, Lorrevex.NumVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    return ns(a, b);
  }
  /// <summary>
  /// Same column and row checks as mi, then nt. Rows are compared only after both column checks.
  /// </summary>
  internal static Lorrevex.MatVal my(Lorrevex.MatVal a, Lorrevex.MatVal b) {
    if (a.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 1);
    if (b.Data.m_cols != 1) Mpl.Run.AppException.Raise("must be vector", 2);
    if (a.Data.m_rows != b.Data.m_rows) Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
    return nt(a, b);
  }
}
