internal partial class Module1
{
  /// <summary>
  /// Dispatches a matrix-by-matrix operation. When neither operand reports HasPtrs, it picks one of
  /// four routines from which operands have a null m_iarr: both null goes to ln, only b's set goes
  /// to jr, only a's set goes to js, both set goes to jt. It then overwrites the result's m_dim
  /// with a unit derived from b alone. Otherwise both operands go unchanged to jq. ge, gj and gm
  /// follow the same steps with their own routines.
  /// </summary>
  internal static Lorrevex.MatVal gb(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if (!(a.HasPtrs || b.HasPtrs)) {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      // The result unit comes from the right operand only: an identity dimension is copied as is,
      // and any other is passed through Dim.Id with 2U. The left dimension never reaches
      // resultDim.
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.m_iarr == null) {
          result = ln(a, b);
        }
        else {
          result = jr(a, b);
        }
      }
      else if (b.m_iarr == null) {
        result = js(a, b);
      }
      else {
        result = jt(a, b);
      }
            // m_dim is assigned after the chosen routine returns, so any dimension that routine
            // produced is replaced by resultDim.
            result.m_dim = resultDim;
      return result;
    }
    // The HasPtrs path skips both the dimension rule and the m_iarr split, so jq receives the
    // original operands and sets its own m_dim.
    return jq(a, b);
  }

  /// <summary>
  /// Dispatches a matrix-by-scalar operation with the same unit rule as gb: resultDim comes from
  /// the scalar's m_dim, kept if identity and otherwise passed through Dim.Id with 2U. For an a
  /// without HasPtrs, a null a.m_iarr with b.Data.ip exactly 0.0 goes to lq, and a null a.m_iarr
  /// with nonzero ip goes to jv. A set a.m_iarr goes to jw whatever ip is. gh and gk repeat this
  /// shape.
  /// </summary>
  internal static Lorrevex.MatVal gc(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return ju(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        // The test is exact equality, so an ip of -0.0 also counts as zero, while a tiny value
        // such as 1e-300 routes to jv.
        if (b.Data.ip == 0.0) {
          result = lq(a, ref b.Data);
        }
        else {
          result = jv(a, ref b.Data);
        }
      }
      else {
        result = jw(a, ref b.Data);
      }
            // resultDim replaces whatever m_dim lq, jv or jw set. The HasPtrs path through ju
            // never reaches this assignment.
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Has the same dispatch shape as gc, but the unit rule is mirrored. resultDim is derived from
  /// the matrix a, kept if identity and otherwise passed through Dim.Id with 2U. The scalar's
  /// dimension only goes to Dim.Id with 1U. Swapping a call between gc and gd therefore changes
  /// which operand's unit the result carries. gi and gl follow this mirrored rule.
  /// </summary>
  internal static Lorrevex.MatVal gd(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return jx(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      Lorrevex.Dim resultDim;
      if (rightDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(rightDim, 1U);
      }
      // Example: an a with a non-identity unit and a b with identity yields Dim.Id(a.m_dim, 2U).
      // Under gc the same pair gives identity, because b's identity dimension is copied.
      if (leftDim == Lorrevex.Dim.identity) {
        resultDim = leftDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(leftDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.Data.ip == 0.0) {
          result = md(a, ref b.Data);
        }
        else {
          result = jy(a, ref b.Data);
        }
      }
      else {
        result = jz(a, ref b.Data);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same structure as gb. For operands without HasPtrs there is a four-way m_iarr split into lp,
  /// kb, kc and kd. ka handles the case where either operand has HasPtrs. The result unit is taken
  /// from b.
  /// </summary>
  internal static Lorrevex.MatVal ge(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if (!(a.HasPtrs || b.HasPtrs)) {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.m_iarr == null) {
          result = lp(a, b);
        }
        else {
          result = kb(a, b);
        }
      }
      else if (b.m_iarr == null) {
        result = kc(a, b);
      }
      else {
        result = kd(a, b);
      }
            result.m_dim = resultDim;
      return result;
    }
    return ka(a, b);
  }

  /// <summary>
  /// Dispatches a unary operation. An mx without HasPtrs goes to lr when m_iarr is null and to kf
  /// otherwise, and an mx with HasPtrs goes to ke untouched. The result unit is mx's own: kept if
  /// identity, otherwise passed through Dim.Id with 1U, whereas the binary dispatchers use 2U for
  /// the side whose unit survives.
  /// </summary>
  internal static Lorrevex.MatVal gf(Lorrevex.MatVal mx)
  {
    if (mx.HasPtrs) {
      return ke(mx);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim sourceDim;
      sourceDim = mx.m_dim;
      Lorrevex.Dim resultDim;
      if (sourceDim == Lorrevex.Dim.identity) {
        resultDim = sourceDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(sourceDim, 1U);
      }
      // In this unary case m_iarr alone picks the routine; there is no imaginary-part test like
      // the one in the scalar dispatchers.
      if (mx.m_iarr == null) {
        result = lr(mx);
      }
      else {
        result = kf(mx);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same as gf, with ls and kh for mx without HasPtrs and kg when HasPtrs is set; the unit comes
  /// from mx through Dim.Id with 1U.
  /// </summary>
  internal static Lorrevex.MatVal gg(Lorrevex.MatVal mx)
  {
    if (mx.HasPtrs) {
      return kg(mx);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim sourceDim;
      sourceDim = mx.m_dim;
      Lorrevex.Dim resultDim;
      if (sourceDim == Lorrevex.Dim.identity) {
        resultDim = sourceDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(sourceDim, 1U);
      }
      if (mx.m_iarr == null) {
        result = ls(mx);
      }
      else {
        result = kh(mx);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same shape as gc. For a without HasPtrs, lu handles a null a.m_iarr with zero ip, kj a null
  /// a.m_iarr with nonzero ip, and kk a set a.m_iarr. ki handles HasPtrs, and the unit comes from
  /// the scalar b.
  /// </summary>
  internal static Lorrevex.MatVal gh(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return ki(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.Data.ip == 0.0) {
          result = lu(a, ref b.Data);
        }
        else {
          result = kj(a, ref b.Data);
        }
      }
      else {
        result = kk(a, ref b.Data);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Mirror of gd: the unit comes from the matrix a. me, km and kn handle an a without HasPtrs,
  /// split by a.m_iarr and b's ip; kl handles HasPtrs.
  /// </summary>
  internal static Lorrevex.MatVal gi(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return kl(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      Lorrevex.Dim resultDim;
      if (rightDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(rightDim, 1U);
      }
      if (leftDim == Lorrevex.Dim.identity) {
        resultDim = leftDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(leftDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.Data.ip == 0.0) {
          result = me(a, ref b.Data);
        }
        else {
          result = km(a, ref b.Data);
        }
      }
      else {
        result = kn(a, ref b.Data);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same as gb, with lt, kp, kq and kr for operands without HasPtrs and ko for HasPtrs; the unit
  /// again comes from b.
  /// </summary>
  internal static Lorrevex.MatVal gj(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if (!(a.HasPtrs || b.HasPtrs)) {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.m_iarr == null) {
          result = lt(a, b);
        }
        else {
          result = kp(a, b);
        }
      }
      else if (b.m_iarr == null) {
        result = kq(a, b);
      }
      else {
        result = kr(a, b);
      }
            result.m_dim = resultDim;
      return result;
    }
    return ko(a, b);
  }

  /// <summary>
  /// Same as gc, with lw, kt and ku for a without HasPtrs and ks for HasPtrs; the unit comes from
  /// the scalar b.
  /// </summary>
  internal static Lorrevex.MatVal gk(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return ks(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.Data.ip == 0.0) {
          result = lw(a, ref b.Data);
        }
        else {
          result = kt(a, ref b.Data);
        }
      }
      else {
        result = ku(a, ref b.Data);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same as gd, with mf, kw and kx for a without HasPtrs and kv for HasPtrs; the unit comes from
  /// the matrix a.
  /// </summary>
  internal static Lorrevex.MatVal gl(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return kv(a, b);
    }
    else {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      Lorrevex.Dim resultDim;
      if (rightDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(rightDim, 1U);
      }
      if (leftDim == Lorrevex.Dim.identity) {
        resultDim = leftDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(leftDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.Data.ip == 0.0) {
          result = mf(a, ref b.Data);
        }
        else {
          result = kw(a, ref b.Data);
        }
      }
      else {
        result = kx(a, ref b.Data);
      }
            result.m_dim = resultDim;
      return result;
    }
  }

  /// <summary>
  /// Same as gb, with lv, kz, la and lb for operands without HasPtrs and ky for HasPtrs; the unit
  /// comes from b.
  /// </summary>
  internal static Lorrevex.MatVal gm(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if (!(a.HasPtrs || b.HasPtrs)) {
      Lorrevex.MatVal result;
      Lorrevex.Dim rightDim;
      rightDim = b.m_dim;
      Lorrevex.Dim resultDim;
      Lorrevex.Dim leftDim;
      leftDim = a.m_dim;
      if (leftDim != Lorrevex.Dim.identity) {
        Lorrevex.Dim.Id(leftDim, 1U);
      }
      if (rightDim == Lorrevex.Dim.identity) {
        resultDim = rightDim;
      }
      else {
        resultDim = Lorrevex.Dim.Id(rightDim, 2U);
      }
      if (a.m_iarr == null) {
        if (b.m_iarr == null) {
          result = lv(a, b);
        }
        else {
          result = kz(a, b);
        }
      }
      else if (b.m_iarr == null) {
        result = la(a, b);
      }
      else {
        result = lb(a, b);
      }
            result.m_dim = resultDim;
      return result;
    }
    return ky(a, b);
  }

  /// <summary>
  /// Applies the dimension rule alone, matching gd, gi and gl rather than gb. The result is a if a
  /// is identity, otherwise Dim.Id(a, 2U). b's only use is a Dim.Id call with 1U when it is not
  /// identity. Methods gn through gv share this exact body, so a change to the rule must be
  /// repeated in all nine to keep them in step.
  /// </summary>
  internal static Lorrevex.Dim gn(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  /// <summary>
  /// Identical to gn: the first argument's dimension decides the result.
  /// </summary>
  internal static Lorrevex.Dim go(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gp(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gq(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gr(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gs(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gt(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gu(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  internal static Lorrevex.Dim gv(Lorrevex.Dim a, Lorrevex.Dim b)
  {
    if (b != Lorrevex.Dim.identity) {
      Lorrevex.Dim.Id(b, 1U);
    }
    Lorrevex.Dim result;
    if (a == Lorrevex.Dim.identity) {
      result = a;
    }
    else {
      result = Lorrevex.Dim.Id(a, 2U);
    }
    return result;
  }

  /// <summary>
  /// Applies an operation element by element over a, whose entries read through GetAt must be
  /// NumVal or MatVal objects, against the single right operand b. It walks column by column with
  /// rows inner and fills a new MatVal of a's row and column counts. Two scalars go to dw, a scalar
  /// element with a MatVal right goes to dy, a matrix element with a scalar right goes to dx, and
  /// two matrices go to dz.
  /// </summary>
  internal static Lorrevex.MatVal hg(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    // b is held as object so that the same type tests used on elements can classify the right
    // operand.
    object right = b;
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object element = a.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal) {
          Lorrevex.NumVal scalar = (Lorrevex.NumVal)element;
          if (right is Lorrevex.NumVal) {
            value = dw(scalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            // dy always takes the matrix first and the scalar second, so here the right operand is
            // passed before the element.
            value = dy((Lorrevex.MatVal)right, scalar);
          }
          else {
            // An operand of any other type stops the walk. If Raise returns, the result comes back
            // with only the cells visited so far filled. A bad right operand passes 2U and a bad
            // element passes 1U.
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else if (element is Lorrevex.MatVal) {
          Lorrevex.MatVal matrix = (Lorrevex.MatVal)element;
          if (right is Lorrevex.NumVal) {
            value = dx(matrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = dz(matrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
          return result;
        }
        // Each value lands at the same (row, col) it was read from, so the output keeps a's
        // layout.
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Uses the same walk as hg with a different routine table: mg for two scalars, ni for a scalar
  /// element with a MatVal right, dy for a matrix element with a scalar right, and mi for two
  /// matrices. Unlike hg, a MatVal right paired with a scalar element must have exactly one column.
  /// </summary>
  internal static Lorrevex.MatVal hj(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    object right = b;
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object element = a.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal) {
          Lorrevex.NumVal scalar = (Lorrevex.NumVal)element;
          if (right is Lorrevex.NumVal) {
            value = mg(scalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            Lorrevex.MatVal vector = (Lorrevex.MatVal)right;
            // Example: a right operand of 3 rows and 1 column passes on to ni, while a 3-by-2 one
            // raises "must be vector" before ni is called.
            if (vector.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = ni(vector, scalar);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
        }
        else if (element is Lorrevex.MatVal) {
          Lorrevex.MatVal matrix = (Lorrevex.MatVal)element;
          if (right is Lorrevex.NumVal) {
            // dy gets the matrix element first and the scalar second, the same order hg uses, so
            // both methods share dy for the matrix-with-scalar pairing.
            value = dy(matrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = mi(matrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Pairs a and b cell by cell at the same (row, col), iterating over a's row and column counts,
  /// so b is indexed with a's shape. Mixed pairs need the MatVal side to be a single column. A
  /// scalar left with a vector right goes to fk, and a vector left with a scalar right goes to fj.
  /// Two scalars use dw, and two matrices use dz without a column check.
  /// </summary>
  internal static Lorrevex.MatVal hm(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        object value;
        if (left is Lorrevex.NumVal) {
          Lorrevex.NumVal leftScalar = (Lorrevex.NumVal)left;
          if (right is Lorrevex.NumVal) {
            value = dw(leftScalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            Lorrevex.MatVal rightVector = (Lorrevex.MatVal)right;
            if (rightVector.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            // fk receives the vector first and the left scalar second, reversing the operands'
            // positions.
            value = fk(rightVector, leftScalar);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else if (left is Lorrevex.MatVal) {
          Lorrevex.MatVal leftMatrix = (Lorrevex.MatVal)left;
          if (right is Lorrevex.NumVal) {
            if (leftMatrix.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            // fj receives the left vector first and the right scalar second, so fj and fk both
            // take the vector first.
            value = fj(leftMatrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = dz(leftMatrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same as hg, with ea, ec, eb and ed in place of dw, dy, dx and dz. ec takes the matrix first
  /// and the scalar second here and in ht.
  /// </summary>
  internal static Lorrevex.MatVal hq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    object right = b;
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object element = a.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal) {
          Lorrevex.NumVal scalar = (Lorrevex.NumVal)element;
          if (right is Lorrevex.NumVal) {
            value = ea(scalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = ec((Lorrevex.MatVal)right, scalar);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else if (element is Lorrevex.MatVal) {
          Lorrevex.MatVal matrix = (Lorrevex.MatVal)element;
          if (right is Lorrevex.NumVal) {
            value = eb(matrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = ed(matrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same as hj, with mj, nk, ec and ml. A MatVal right paired with a scalar element must be a
  /// single column before nk is called.
  /// </summary>
  internal static Lorrevex.MatVal ht(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    object right = b;
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object element = a.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal) {
          Lorrevex.NumVal scalar = (Lorrevex.NumVal)element;
          if (right is Lorrevex.NumVal) {
            value = mj(scalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            Lorrevex.MatVal vector = (Lorrevex.MatVal)right;
            if (vector.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = nk(vector, scalar);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
        }
        else if (element is Lorrevex.MatVal) {
          Lorrevex.MatVal matrix = (Lorrevex.MatVal)element;
          if (right is Lorrevex.NumVal) {
            value = ec(matrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = ml(matrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Same as hm, with ea, fn, fm and ed. The single-column checks guard fn and fm, while two
  /// matrices go to ed without a check.
  /// </summary>
  internal static Lorrevex.MatVal hw(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        object value;
        if (left is Lorrevex.NumVal) {
          Lorrevex.NumVal leftScalar = (Lorrevex.NumVal)left;
          if (right is Lorrevex.NumVal) {
            value = ea(leftScalar, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            Lorrevex.MatVal rightVector = (Lorrevex.MatVal)right;
            if (rightVector.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 2U);
              return result;
            }
            value = fn(rightVector, leftScalar);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else if (left is Lorrevex.MatVal) {
          Lorrevex.MatVal leftMatrix = (Lorrevex.MatVal)left;
          if (right is Lorrevex.NumVal) {
            if (leftMatrix.Data.m_cols != 1) {
              Mpl.Run.AppException.Raise("must be vector", 1U);
              return result;
            }
            value = fm(leftMatrix, (Lorrevex.NumVal)right);
          }
          else if (right is Lorrevex.MatVal) {
            value = ed(leftMatrix, (Lorrevex.MatVal)right);
          }
          else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", 2U);
            return result;
          }
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Walks every element of x: NumVal entries go to ee, MatVal entries must have exactly one column
  /// and go to fp, and anything else raises. The output keeps x's row and column counts, filled
  /// column by column.
  /// </summary>
  internal static Lorrevex.MatVal ia(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int cols = x.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++) {
      for (int row = 0; row < rows; row++) {
        object element = x.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal) {
          value = ee((Lorrevex.NumVal)element);
        }
        else if (element is Lorrevex.MatVal) {
          Lorrevex.MatVal vector = (Lorrevex.MatVal)element;
          if (vector.Data.m_cols != 1) {
            Mpl.Run.AppException.Raise("must be vector", 1U);
            return result;
          }
          value = fp(vector);
        }
        else {
          Mpl.Run.AppException.Raise("must be a scalar or a vector", 1U);
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  /// <summary>
  /// Converts every element of a stored matrix through Gamma and packs the results into a new dense
  /// matrix with the same row and column counts. The source may be a view whose columns lie m_anr
  /// apart in the shared arrays, starting at m_offset. The output is always packed with a column
  /// stride of rows.
  /// </summary>
  internal static Lorrevex.MatVal ib(Lorrevex.MatVal x)
  {
    // rows is also the output column stride, so element (r, c) lands at target index c*rows + r.
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] realParts = new double[count];
    double[] imagParts = null;
    // With zero rows or zero columns nothing is read, and the result gets an empty real array and
    // a null imaginary array.
    if (count != 0) {
      double[] sourceReal = x.m_rarr;
      double[] sourceImag = x.m_iarr;
      int target = 0;
      int columnEnd = rows;
      int source = x.m_offset;
      // Both num_val buffers are reused on every pass; input is refilled from the source arrays
      // before each Gamma call.
      Lorrevex.num_val converted = default(Lorrevex.num_val);
      Lorrevex.num_val input = default(Lorrevex.num_val);
      while (true) {
        input.rp = sourceReal[source];
        input.ip = sourceImag[source];
        // source advances one slot per element within a column; the jump between columns is
        // applied at the column boundary below.
        source = source + 1;
        Gamma(ref converted, ref input);
        double imag = converted.ip;
        double real = converted.rp;
        // An infinite real or imaginary part raises "floating point error". NaN does not satisfy
        // IsInfinity and passes through.
        if (double.IsInfinity(real) || double.IsInfinity(imag)) {
          Mpl.Run.AppException.Raise("floating point error");
        }
        realParts[target] = real;
        // The imaginary array is created only at the first nonzero imaginary part, so it stays
        // null when every converted imaginary part is zero. Slots before that point keep the 0.0
        // default of a new array.
        if (imag != 0.0) {
          if (imagParts == null) {
            imagParts = new double[count];
          }
          imagParts[target] = imag;
        }
        target = target + 1;
        // columnEnd marks where the current output column ends. Reaching it either ends the loop
        // once all count cells are written or moves on to the next column.
        if (target >= columnEnd) {
          if (target >= count) {
            break;
          }
          columnEnd = columnEnd + rows;
          // At a column's end, source sits rows past that column's start, so adding m_anr - rows
          // lands on the next column's start. Example: offset 2, rows 3 and m_anr 5 read slots 2,
          // 3, 4, then 7, 8, 9, then 12, 13, 14.
          source = source + (x.Data.m_anr - rows);
        }
      }
    }
    // The column count is taken from the source, for example 4 when count is 12 and rows is 3.
    return new Lorrevex.MatVal(realParts, imagParts, rows, x.Data.m_cols);
  }
}
