/*
 * Performs element-wise binary operations on matrix values through chains of dispatchers that
 * choose a helper by storage layout. A size-checking entry (ha, hs, id, iu, jo) guards a layout
 * switch (hh, hw, ie, ix, jq). That switch sends two flat matrices to one of four helpers, chosen
 * by whether each has m_iarr, and sends anything holding per-cell values to a cell-by-cell loop.
 * Scalar-with-matrix entries (gy, gz, hr, iv, iw, jp) also split on whether the scalar's ip is
 * zero, and the cell loops call back into the entries for nested matrices, so values can nest to
 * any depth. Vector-only variants first require a single column, gs and gt apply a one-operand
 * step the same way, and ik and jl shift negative kg results up by 2π.
 */
using Lorrevex;
using Mpl.Run;

internal partial class Module1 {
  /// <summary>
  /// Accepts only a single-column matrix. It then picks the per-cell loop gt when cells hold their
  /// own values, gv when m_iarr is null, and gu otherwise.
  /// </summary>
  internal static MatVal gs(MatVal mx) {
  	if (mx.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 1);
  	}
  	if (mx.HasPtrs) {
  			return gt(mx);
  	} else {
  			if (mx.m_iarr == null) {
  					return gv(mx);
  			} else {
  					return gu(mx);
  			}
  	}
  }
  
  /// <summary>
  /// Walks x column by column, handing each scalar cell to gr and each matrix cell back to gs, so a
  /// nested cell must itself be a column vector. The result has x's shape, and any other cell type
  /// raises with 1.
  /// </summary>
  internal static MatVal gt(  MatVal x) {
  	 int i, j;
  	
  	 int n = (int) x.Data.m_rows;
  	 int m = (int) x.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( j = 0; j < m; j += 1) {
  		for( i = 0; i < n; i += 1) {
  			switch (x[i, j]) {
  			case NumVal tmp0:
  			result[i, j] = gr(tmp0);
  			break;
  			case MatVal tmp1:
  			result[i, j] = gs(tmp1);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Adds two num_val values part by part into r, rp with rp and ip with ip; for example
  /// (1+2i)+(3-1i) leaves rp 4 and ip 1.
  /// </summary>
  internal static void gw(ref num_val r,  ref num_val a,  ref num_val b) {
  	r.rp = a.rp + b.rp;
  	r.ip = a.ip + b.ip;
  }
  /// <summary>
  /// Chooses a matrix-with-scalar path: the cell loop hb for per-cell storage, hi when a has no
  /// m_iarr and b's ip is exactly 0, hc when a has no m_iarr but b's ip is nonzero, and hd whenever
  /// a has m_iarr, whatever b is.
  /// </summary>
  internal static MatVal gy(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return hb(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return hi(a, ref b.Data);
  					} else {
  							return hc(a, ref b.Data);
  					}
  			} else {
  					return hd(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Uses the same layout switch as gy but with its own helpers he, hj, hf and hg. The cell loops
  /// call it with the matrix first even when the matrix was the right-hand operand, as hl does for
  /// a (NumVal, MatVal) pair.
  /// </summary>
  internal static MatVal gz(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return he(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return hj(a, ref b.Data);
  					} else {
  							return hf(a, ref b.Data);
  					}
  			} else {
  					return hg(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Requires equal row and column counts before hh, because the loop hl later indexes b with a's
  /// dimensions and relies on this check. A mismatch raises with unchecked((uint)-1), which is
  /// uint.MaxValue.
  /// </summary>
  internal static MatVal ha(  MatVal a,  MatVal b) {
  	if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols) {
  			return hh(a, b);
  	} else {
  			AppException.Raise("array size mismatch", unchecked( (uint) -1));
  	}
  	return null;
  }
  /// <summary>
  /// Cell loop for gy in which each cell of a meets the same scalar b. A scalar cell goes to gx and
  /// a matrix cell back into gy, so nested matrices are handled recursively and the result keeps
  /// a's n×m shape. The Raise code is 1 for a bad cell of a and 2 for a bad b.
  /// </summary>
  internal static MatVal hb(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = gx(tmp0, tmp1);
  			break;
  			// A matrix b is passed to gz with the matrix first and the current cell as the scalar.
  			case MatVal tmp2:
  			result[lpi, lpj] = gz(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = gy(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = ha(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Cell loop for gz, mirroring hb, with hq for scalar pairs and gz for nested matrices. Its Raise
  /// codes are swapped relative to hb (2 for a bad cell of a, 1 for b), matching gz receiving a
  /// swapped operand pair.
  /// </summary>
  internal static MatVal he(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = hq(tmp0, tmp1);
  			break;
  			case MatVal tmp2:
  			result[lpi, lpj] = hr(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = gz(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = hs(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Once sizes match, two flat matrices go to one of four helpers chosen by which of them has
  /// m_iarr: hp for neither, hm for only b, hn for only a, ho for both. If either operand stores
  /// per-cell values, hl handles them cell by cell.
  /// </summary>
  internal static MatVal hh(  MatVal a,  MatVal b) {
  	if (!a.HasPtrs && !b.HasPtrs) {
  			if (a.m_iarr == null) {
  					if (b.m_iarr == null) {
  							return hp(a, b);
  					} else {
  							return hm(a, b);
  					}
  			} else {
  					if (b.m_iarr == null) {
  							return hn(a, b);
  					} else {
  							return ho(a, b);
  					}
  			}
  	} else {
  			return hl(a, b);
  	}
  }
  /// <summary>
  /// Same part-by-part sum as gw, rp into rp and ip into ip.
  /// </summary>
  internal static void hk(ref num_val res,  ref num_val x,  ref num_val y) {
  	res.rp = x.rp + y.rp;
  	res.ip = x.ip + y.ip;
  }
  /// <summary>
  /// Pairs the cells at each position, which needs b to have a's dimensions; ha checks this before
  /// hh reaches here. A scalar pair goes to gx, a matrix against a scalar to gy, a scalar against a
  /// matrix to gz with the matrix first, and two matrices back to ha for a fresh size check.
  /// </summary>
  internal static MatVal hl(  MatVal a_,  MatVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	MatVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj], b[lpi, lpj]) {
  			case (NumVal tmp0, NumVal tmp1):
  			result[lpi, lpj] = gx(tmp0, tmp1);
  			break;
  			case (NumVal tmp2, MatVal tmp3):
  			result[lpi, lpj] = gz(tmp3, tmp2);
  			break;
  			case (MatVal tmp4, NumVal tmp5):
  			result[lpi, lpj] = gy(tmp4, tmp5);
  			break;
  			case (MatVal tmp6, MatVal tmp7):
  			result[lpi, lpj] = ha(tmp6, tmp7);
  			break;
  			// Reached when a's cell is valid but b's is neither a scalar nor a matrix, so the code
  			// is 2. The default case covers a bad cell in a, with code 1.
  			case (NumVal _, _):
  			case (MatVal _, _):
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Third matrix-with-scalar switch. It reuses hi from gy for a flat a without m_iarr and a scalar
  /// whose ip is 0, and has its own helpers ht, hu and hv for the other cases.
  /// </summary>
  internal static MatVal hr(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return ht(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return hi(a, ref b.Data);
  					} else {
  							return hu(a, ref b.Data);
  					}
  			} else {
  					return hv(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Size gate for the hw family, with the same rule and error as ha.
  /// </summary>
  internal static MatVal hs(  MatVal a,  MatVal b) {
  	if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols) {
  			return hw(a, b);
  	} else {
  			AppException.Raise("array size mismatch", unchecked( (uint) -1));
  	}
  	return null;
  }
  /// <summary>
  /// Cell loop for hr. Scalar cells go to ic, matrix cells back into hr, and matrix pairs through
  /// id; its Raise codes follow he, not hb.
  /// </summary>
  internal static MatVal ht(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = ic(tmp0, tmp1);
  			break;
  			case MatVal tmp2:
  			result[lpi, lpj] = gz(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = hr(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = id(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Layout switch of the hs family: ib, hy, hz or ia for flat pairs according to which operand has
  /// m_iarr, and hx for per-cell storage.
  /// </summary>
  internal static MatVal hw(  MatVal a,  MatVal b) {
  	if (!a.HasPtrs && !b.HasPtrs) {
  			if (a.m_iarr == null) {
  					if (b.m_iarr == null) {
  							return ib(a, b);
  					} else {
  							return hy(a, b);
  					}
  			} else {
  					if (b.m_iarr == null) {
  							return hz(a, b);
  					} else {
  							return ia(a, b);
  					}
  			}
  	} else {
  			return hx(a, b);
  	}
  }
  /// <summary>
  /// Cell-pair loop of the hs family, whose calls cross families. A scalar against a matrix goes to
  /// hr and a matrix against a scalar goes to gz, while nested matrix pairs stay with hs.
  /// </summary>
  internal static MatVal hx(  MatVal a_,  MatVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	MatVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj], b[lpi, lpj]) {
  			case (NumVal tmp0, NumVal tmp1):
  			result[lpi, lpj] = hq(tmp0, tmp1);
  			break;
  			case (NumVal tmp2, MatVal tmp3):
  			result[lpi, lpj] = hr(tmp3, tmp2);
  			break;
  			case (MatVal tmp4, NumVal tmp5):
  			result[lpi, lpj] = gz(tmp4, tmp5);
  			break;
  			case (MatVal tmp6, MatVal tmp7):
  			result[lpi, lpj] = hs(tmp6, tmp7);
  			break;
  			// Code 1 here and 2 in the default, the reverse of hl.
  			case (NumVal _, _):
  			case (MatVal _, _):
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Size gate for the ie family, with the same rule and error as ha.
  /// </summary>
  internal static MatVal id(  MatVal a,  MatVal b) {
  	if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols) {
  			return ie(a, b);
  	} else {
  			AppException.Raise("array size mismatch", unchecked( (uint) -1));
  	}
  	return null;
  }
  /// <summary>
  /// Shares hp with hh for two flat matrices without m_iarr. The other three flat combinations go
  /// to ih, ii and ij, and per-cell storage goes to ig.
  /// </summary>
  internal static MatVal ie(  MatVal a,  MatVal b) {
  	if (!a.HasPtrs && !b.HasPtrs) {
  			if (a.m_iarr == null) {
  					if (b.m_iarr == null) {
  							return hp(a, b);
  					} else {
  							return ih(a, b);
  					}
  			} else {
  					if (b.m_iarr == null) {
  							return ii(a, b);
  					} else {
  							return ij(a, b);
  					}
  			}
  	} else {
  			return ig(a, b);
  	}
  }
  /// <summary>
  /// Pairs cells like hl, using ic for scalars, gz for a scalar against a matrix, hr for a matrix
  /// against a scalar and id for nested pairs. Its Raise codes follow hx.
  /// </summary>
  internal static MatVal ig(  MatVal a_,  MatVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	MatVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj], b[lpi, lpj]) {
  			case (NumVal tmp0, NumVal tmp1):
  			result[lpi, lpj] = ic(tmp0, tmp1);
  			break;
  			case (NumVal tmp2, MatVal tmp3):
  			result[lpi, lpj] = gz(tmp3, tmp2);
  			break;
  			case (MatVal tmp4, NumVal tmp5):
  			result[lpi, lpj] = hr(tmp4, tmp5);
  			break;
  			case (MatVal tmp6, MatVal tmp7):
  			result[lpi, lpj] = id(tmp6, tmp7);
  			break;
  			case (NumVal _, _):
  			case (MatVal _, _):
  			AppException.Raise("must be a scalar or a matrix", 1);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a matrix", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Calls kg with the arguments reversed, as (y, x), and moves a negative result up by 2π
  /// (6.283185307179586). For example, -1.0 becomes about 5.2832, while 0 and positive values pass
  /// through unchanged.
  /// </summary>
  internal static  double ik(  double x,  double y) {
  	 double s = kg(y, x);
  	if (s < ( /* Float */ 0.00)) {
  			return s + ( /* Float */ 6.283185307179586);
  	} else {
  			return s;
  	}
  }
  /// <summary>
  /// Requires a to have one column, reporting 1, then defers to iv.
  /// </summary>
  internal static MatVal il(  MatVal a,  NumVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 1);
  	}
  	return iv(a, b);
  }
  /// <summary>
  /// The vector is the second operand here, so its column check reports 2. iw is called with the
  /// operands swapped so the vector comes first.
  /// </summary>
  internal static MatVal io(  NumVal a,  MatVal b) {
  	if (b.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 2);
  	}
  	return iw(b, a);
  }
  /// <summary>
  /// Same check and target as il.
  /// </summary>
  internal static MatVal ir(  MatVal a,  NumVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 1);
  	}
  	return iv(a, b);
  }
  /// <summary>
  /// Checks a, the first parameter, but reports 2, matching callers such as iy and jr that pass a
  /// right-hand vector in first place. It then goes to iw.
  /// </summary>
  internal static MatVal it(  MatVal a,  NumVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 2);
  	}
  	return iw(a, b);
  }
  /// <summary>
  /// Both operands must be single columns of equal length before ix. For example, a 3×1 and a 4×1
  /// pass both column checks but fail the row comparison.
  /// </summary>
  internal static MatVal iu(  MatVal a,  MatVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 1);
  	}
  	if (b.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 2);
  	}
  	if (a.Data.m_rows != b.Data.m_rows) {
  			AppException.Raise("array size mismatch", unchecked( (uint) -1));
  	}
  	return ix(a, b);
  }
  /// <summary>
  /// Vector-with-scalar switch: iy for per-cell storage, jj or iz for a flat a without m_iarr
  /// depending on whether the scalar's ip is 0, and ja when a has m_iarr.
  /// </summary>
  internal static MatVal iv(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return iy(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return jj(a, ref b.Data);
  					} else {
  							return iz(a, ref b.Data);
  					}
  			} else {
  					return ja(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Same switch shape as iv, with helpers jb, jk, jc and jd. Callers such as io and it pass the
  /// vector here first even when it was the right-hand operand.
  /// </summary>
  internal static MatVal iw(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return jb(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return jk(a, ref b.Data);
  					} else {
  							return jc(a, ref b.Data);
  					}
  			} else {
  					return jd(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Layout switch for two equal-length vectors: ji, jf, jg or jh for flat pairs according to
  /// m_iarr presence, and je when either operand holds per-cell values.
  /// </summary>
  internal static MatVal ix(  MatVal a,  MatVal b) {
  	if (!a.HasPtrs && !b.HasPtrs) {
  			if (a.m_iarr == null) {
  					if (b.m_iarr == null) {
  							return ji(a, b);
  					} else {
  							return jf(a, b);
  					}
  			} else {
  					if (b.m_iarr == null) {
  							return jg(a, b);
  					} else {
  							return jh(a, b);
  					}
  			}
  	} else {
  			return je(a, b);
  	}
  }
  /// <summary>
  /// Cell loop for iv. Scalar cells use iq; matrix cells go to ir, which checks that each nested
  /// matrix has one column; and matrix pairs go through iu.
  /// </summary>
  internal static MatVal iy(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = iq(tmp0, tmp1);
  			break;
  			case MatVal tmp2:
  			result[lpi, lpj] = it(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 2);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = ir(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = iu(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 2);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Cell loop for iw: scalar cells use jm, matrix cells go to it, and matrix pairs go to jo.
  /// </summary>
  internal static MatVal jb(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = jm(tmp0, tmp1);
  			break;
  			case MatVal tmp2:
  			// The column check is done inline here because jp, unlike jn, does not check.
  			if (tmp2.Data.m_cols != 1) {
  					AppException.Raise("must be vector", 2);
  			}
  			result[lpi, lpj] = jp(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = it(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = jo(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Pairs the cells of two vectors of equal length, which ix's callers have already checked. A
  /// nested matrix meeting a scalar is checked for one column inline before iw or iv, reporting its
  /// own operand position, and nested matrix pairs go through iu.
  /// </summary>
  internal static MatVal je(  MatVal a_,  MatVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	MatVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj], b[lpi, lpj]) {
  			case (NumVal tmp0, NumVal tmp1):
  			result[lpi, lpj] = iq(tmp0, tmp1);
  			break;
  			case (NumVal tmp2, MatVal tmp3):
  			if (tmp3.Data.m_cols != 1) {
  					AppException.Raise("must be vector", 2);
  			}
  			result[lpi, lpj] = iw(tmp3, tmp2);
  			break;
  			case (MatVal tmp4, NumVal tmp5):
  			if (tmp4.Data.m_cols != 1) {
  					AppException.Raise("must be vector", 1);
  			}
  			result[lpi, lpj] = iv(tmp4, tmp5);
  			break;
  			case (MatVal tmp6, MatVal tmp7):
  			result[lpi, lpj] = iu(tmp6, tmp7);
  			break;
  			case (NumVal _, _):
  			case (MatVal _, _):
  			AppException.Raise("must be a scalar or a vector", 2);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  		}
  	}
  	return result;
  }
  /// <summary>
  /// Like ik, but calls kg with x and y in the given order. The same 2π shift applies to negative
  /// results.
  /// </summary>
  internal static  double jl(  double x,  double y) {
  	 double s = kg(x, y);
  	if (s < ( /* Float */ 0.00)) {
  			return s + ( /* Float */ 6.283185307179586);
  	} else {
  			return s;
  	}
  }
  /// <summary>
  /// Checks for a single column, reporting 2, then goes to jp.
  /// </summary>
  internal static MatVal jn(  MatVal a,  NumVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 2);
  	}
  	return jp(a, b);
  }
  /// <summary>
  /// Makes the same three checks as iu, in the same order, before jq.
  /// </summary>
  internal static MatVal jo(  MatVal a,  MatVal b) {
  	if (a.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 1);
  	}
  	if (b.Data.m_cols != 1) {
  			AppException.Raise("must be vector", 2);
  	}
  	if (a.Data.m_rows != b.Data.m_rows) {
  			AppException.Raise("array size mismatch", unchecked( (uint) -1));
  	}
  	return jq(a, b);
  }
  /// <summary>
  /// Reuses jj from iv for a flat a without m_iarr and a scalar whose ip is 0; otherwise it uses
  /// jr, js or jt.
  /// </summary>
  internal static MatVal jp(  MatVal a,  NumVal b) {
  	if (a.HasPtrs) {
  			return jr(a, b);
  	} else {
  			if (a.m_iarr == null) {
  					if (b.Data.ip == ( /* Float */ 0.00)) {
  							return jj(a, ref b.Data);
  					} else {
  							return js(a, ref b.Data);
  					}
  			} else {
  					return jt(a, ref b.Data);
  			}
  	}
  }
  /// <summary>
  /// Layout switch of the jo family: jy, jv, jw or jx for flat pairs, and ju for per-cell storage.
  /// </summary>
  internal static MatVal jq(  MatVal a,  MatVal b) {
  	if (!a.HasPtrs && !b.HasPtrs) {
  			if (a.m_iarr == null) {
  					if (b.m_iarr == null) {
  							return jy(a, b);
  					} else {
  							return jv(a, b);
  					}
  			} else {
  					if (b.m_iarr == null) {
  							return jw(a, b);
  					} else {
  							return jx(a, b);
  					}
  			}
  	} else {
  			return ju(a, b);
  	}
  }
  /// <summary>
  /// Cell loop for jp. Scalar cells use jz, matrix cells go to jn, and matrix pairs go to ka; a
  /// matrix b goes to it with the current cell as the scalar.
  /// </summary>
  internal static MatVal jr(  MatVal a_,  NumVal b_) {
  	MatVal a = a_;
  	int lpi, lpj;
  	
  	NumVal b = b_;
  	 int n = (int) a.Data.m_rows;
  	 int m = (int) a.Data.m_cols;
  	 MatVal result = new MatVal(n, m);
  	for( lpj = 0; lpj < m; lpj += 1) {
  		for( lpi = 0; lpi < n; lpi += 1) {
  			switch (a[lpi, lpj]) {
  			case NumVal tmp0:
  			switch ((object) b) {
  			case NumVal tmp1:
  			result[lpi, lpj] = jz(tmp0, tmp1);
  			break;
  			case MatVal tmp2:
  			result[lpi, lpj] = it(tmp2, tmp0);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  			break;
  			case MatVal tmp3:
  			switch ((object) b) {
  			case NumVal tmp4:
  			result[lpi, lpj] = jn(tmp3, tmp4);
  			break;
  			case MatVal tmp5:
  			result[lpi, lpj] = ka(tmp3, tmp5);
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 1);
  			break;
  			}
  			break;
  			default:
  			AppException.Raise("must be a scalar or a vector", 2);
  			break;
  			}
  		}
  	}
  	return result;
  }
}
