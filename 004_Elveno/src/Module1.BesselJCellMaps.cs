internal partial class Module1 {
    /// <summary>
    /// Builds a matrix of x's shape by visiting each cell column by column and storing a converted
    /// value at the same position. A NumVal cell goes through fe and a single-column MatVal cell
    /// goes through ih. Any other cell, or a matrix cell with more than one column, leads to
    /// AppException.Raise with 1u. If Raise returns, the walk stops and the partly filled y is
    /// returned. For a 2-by-3 x, the cells are read in the order (0,0), (1,0), (0,1), (1,1), (0,2),
    /// (1,2).
    /// </summary>
    internal static Lorrevex.MatVal ln(Lorrevex.MatVal x) {
        int i, l;
        Lorrevex.MatVal r;
        int c;
        int nr = x.Data.m_rows;
        c = x.Data.m_cols;
        object lc;
        Lorrevex.NumVal nm;
        object val;
        // y is sized from x before any cell is read, so an x with zero rows or zero columns yields
        // an empty matrix of that shape and never calls fe or ih.
        Lorrevex.MatVal y = new Lorrevex.MatVal(nr, c);
        l = 0;
        // A do-while runs its body before it tests the condition, so this guard is what stops a
        // zero column count from reading column 0.
        if (0 < c) {
            do {
                i = 0;
                // This guard does the same for the rows, so a matrix with columns but no rows adds
                // nothing to y.
                if (0 < nr) {
                    do {
                        val = x.GetAt(i,l);
                        // The as-cast gives null for a null cell as well as for a cell of another
                        // type. Such a cell falls into the else branch, fails the MatVal cast too,
                        // and is rejected there.
                        nm = val as Lorrevex.NumVal;
                        if (nm != null) {
                            lc = fe(nm);
                        } else {
                            r = val as Lorrevex.MatVal;
                            if (r == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return y;
                            }
                            // Only the column count is tested, so a one-column matrix with zero
                            // rows passes and goes on to ih.
                            if (r.Data.m_cols != 1) {
                                Mpl.Run.AppException.Raise("must be vector", 1u);
                                return y;
                            }
                            lc = ih(r);
                        }
                        // The helper's result goes back at the (row, column) it was read from, so
                        // y lines up cell for cell with x.
                        y.SetAt(i,l,lc);
                        i = i+1;
                    } while (i<nr);
                }
                l = l+1;
            } while (l<c);
        }
        return y;
    }
    /// <summary>
    /// Applies BesselJ1Scaled to every element of a numeric matrix, passing real and imaginary parts together,
    /// and returns the results in a new matrix of the same shape.
    /// </summary>
    internal static Lorrevex.MatVal lo(Lorrevex.MatVal ma) {
        int r, j;
        int nr = ma.Data.m_rows;
        // len is rows times columns of the result. An input with zero rows or zero columns gives
        // len 0, so the loop is skipped and an empty real array with a null imaginary array is
        // returned.
        int len = ma.Data.m_cols * nr;
        double[] ii;
        double iv;
        int mr;
        double rv;
        // rr gets one slot per element. ii stays null until a result with a nonzero imaginary part
        // appears, so results with no imaginary parts carry no imaginary array.
        double[] rr = new double[len];
        ii = null;
        if (len != 0) {
            long nn;
            double[] ri;
            // The storage arrays are read directly rather than through GetAt, starting at
            // m_offset. The jump at each column end adds m_anr - nr, so m_anr acts as the distance
            // between the starts of consecutive columns in that storage.
            double[] rv1 = ma.m_rarr;
            ri = ma.m_iarr;
            j = 0;
            // mr is the output index at which the current column ends. It starts at nr and grows
            // by nr after each finished column.
            mr = nr;
            r = ma.m_offset;
            Lorrevex.num_val yy, xx;
            xx = new Lorrevex.num_val();
            yy = default(Lorrevex.num_val);
            while (true) {
                // Real and imaginary parts are read at the same storage index r, and r advances
                // once per element within a column.
                xx.rp = rv1[r];
                xx.ip = ri[r];
                r = r+1;
                // yy receives BesselJ1Scaled's result through ref. xx is reused for every element, and both of
                // its fields are set before each call, so nothing carries over from the previous
                // element.
                BesselJ1Scaled(ref yy,ref xx);
                iv = yy.ip;
                // nn flags an infinite imaginary part and is ORed with the flag for the real part,
                // so an infinity in either part raises the error. NaN is not infinite, so a NaN
                // result passes into rr or ii unchanged.
                nn = double.IsInfinity(iv) ? 1L : 0L;
                rv = yy.rp;
                if (((double.IsInfinity(rv) ? 1L : 0L) | nn) != 0)
                    Mpl.Run.AppException.Raise("floating point error");
                // The real part is stored for every element, zero included, so rr holds every
                // result's real part.
                rr[j] = rv;
                // Zero imaginary parts are never written. When ii is created late, its earlier
                // slots keep the default 0.0, which matches the skipped zeros. For results 1+0i
                // then 2+3i, the first leaves ii null and the second creates ii and sets ii[1] to
                // 3, leaving ii[0] at 0.
                if (iv != 0d)
                {
                    if (ii == null)
                        ii = new double[len];
                    ii[j] = iv;
                }
                j = j+1;
                // As a worked case, take nr 2, m_anr 5, m_offset 0 and 3 columns, so len is 6.
                // Storage indices 0 and 1 are read, then r goes from 2 to 5 for indices 5 and 6,
                // then to 10 for 10 and 11. After that j reaches 6 and the loop ends.
                if (j>=mr) {
                    if (j>=len) {
                        // This is the loop's only break. Because len is a multiple of nr, j
                        // reaches len exactly at the end of a column, after every output slot is
                        // written.
                        break;
                    } else {
                        mr = mr+nr;
                        // Adding m_anr - nr moves r past the storage between the end of this
                        // column and the start of the next one.
                        r = r+(ma.Data.m_anr-nr);
                    }
                }
            }
        }
        // The column count is read from ma, so an input with no rows keeps its columns. rr and
        // ii hold the values column after column with no gaps, whatever m_anr the input had.
        return new Lorrevex.MatVal(rr,ii,nr,ma.Data.m_cols);
    }
    /// <summary>
    /// Pairs each cell of x with the single scalar y, visiting the cells column by column into a
    /// result of x's shape. A NumVal cell with y goes to ff(cell, y) and a MatVal cell goes to
    /// fg(cell, y). A cell of any other type raises with 1u. Unlike ln, a matrix cell is passed to
    /// fg without a check that it has one column.
    /// </summary>
    internal static Lorrevex.MatVal lp(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int m, r;
        object cc;
        Lorrevex.MatVal ll;
        Lorrevex.NumVal nn;
        int nc;
        int nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm;
        Lorrevex.MatVal kk;
        Lorrevex.NumVal rm;
        object nb;
        // z is pre-sized to x's dimensions, so an empty x returns an empty z without touching y.
        Lorrevex.MatVal z = new Lorrevex.MatVal(nr, nc);
        r = 0;
        if (0 < nc) {
            do {
                m = 0;
                if (0 < nr) {
                    do {
                        nb = x.GetAt(m,r);
                        nn = nb as Lorrevex.NumVal;
                        if (nn != null) {
                            // rm is y itself, so for a non-null y every numeric cell takes the ff
                            // branch. For a null y, the MatVal cast of y is null as well, and the
                            // branch raises with 2u.
                            rm = y;
                            if (rm != null) {
                                cc = ff(nn, rm);
                            } else {
                                kk = (object)y as Lorrevex.MatVal;
                                if (kk == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // fh takes the matrix argument first and the scalar second, the
                                // reverse of the order in which cell and y arrive here.
                                cc = fh(kk, nn);
                            }
                        } else {
                            // A cell that is neither a NumVal nor a MatVal ends up here with a
                            // null ll and is rejected with 1u.
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // fg receives the whole matrix cell together with the same scalar
                                // y that every other cell gets.
                                cc = fg(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                cc = fi(ll, mm);
                            }
                        }
                        // The result object from whichever helper ran is stored at the cell's own
                        // position in z.
                        z.SetAt(m,r,cc);
                        m = m+1;
                    } while (m<nr);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
    /// <summary>
    /// Walks x column by column like lp and pairs each cell with the scalar y, using different
    /// helpers: vj(cell, y) for a NumVal cell and fh(cell, y) for a MatVal cell. The Raise codes
    /// are the reverse of lp's. A cell of the wrong type raises with 2u, and a missing y raises
    /// with 1u. The result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal ls(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int nr, r;
        object cc;
        Lorrevex.MatVal ll, rr;
        Lorrevex.NumVal pr;
        int nc;
        // Here pc holds the row count and nr the row index, which is the reverse of the naming in
        // lp.
        int pc = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm, rm;
        object nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(pc, nc);
        r = 0;
        if (0 < nc) {
            do {
                nr = 0;
                if (0 < pc) {
                    do {
                        nb = x.GetAt(nr,r);
                        pr = nb as Lorrevex.NumVal;
                        if (pr != null) {
                            // When y is non-null, each numeric cell is combined with it through
                            // vj.
                            rm = y;
                            if (rm != null) {
                                cc = vj(pr, rm);
                            } else {
                                // This branch runs only when y is null. The MatVal cast of a null
                                // y yields null, so the 1u raise follows.
                                rr = (object)y as Lorrevex.MatVal;
                                if (rr == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                // This single-column check applies to the matrix taken from y, not
                                // to the cell. A matrix cell in the else branch is passed to fh
                                // with no such check.
                                if (rr.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 2u);
                                    return z;
                                }
                                // wz takes the matrix first and the numeric cell second.
                                cc = wz(rr,pr);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // fh is the helper that lp calls for a numeric cell paired with a
                                // matrix, here given a matrix cell and the scalar y.
                                cc = fh(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                cc = vl(ll,mm);
                            }
                        }
                        // Results are stored at the cell's position, so z matches x's layout.
                        z.SetAt(nr,r,cc);
                        nr = nr+1;
                    } while (nr<pc);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
    /// <summary>
    /// Pairs the cells of x and y at the same (row, column), with the bounds taken only from x.
    /// Each of the four type combinations has its own helper: ff for two numbers, ij for a number
    /// in x with a matrix in y, ii for a matrix in x with a number in y, and fi for two matrices. A
    /// single-column check applies only where a matrix meets a number. Cells that are neither type
    /// raise with 1u for x and 2u for y.
    /// </summary>
    internal static Lorrevex.MatVal lv(Lorrevex.MatVal x, Lorrevex.MatVal y) {
        int r, c;
        Lorrevex.MatVal ll;
        object cc;
        Lorrevex.MatVal nn;
        Lorrevex.NumVal kk;
        int nc;
        int nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.NumVal cm;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal pp;
        object tt, nb;
        // The result takes x's shape. y is asked for each of x's positions, and its own size plays
        // no part in the bounds.
        Lorrevex.MatVal z = new Lorrevex.MatVal(nr, nc);
        c = 0;
        if (0 < nc) {
            do {
                r = 0;
                if (0 < nr) {
                    do {
                        // y's cell is fetched before x's cell at each position.
                        tt = y.GetAt(r,c);
                        nb = x.GetAt(r,c);
                        kk = nb as Lorrevex.NumVal;
                        if (kk != null) {
                            pp = tt as Lorrevex.NumVal;
                            if (pp != null) {
                                // ff gets x's number first and y's number second.
                                cc = ff(kk, pp);
                            } else {
                                nn = tt as Lorrevex.MatVal;
                                if (nn == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // The one-column rule here applies to the matrix from y and raises
                                // with 2u.
                                if (nn.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 2u);
                                    return z;
                                }
                                // ij takes y's matrix first and x's number second, swapping the
                                // order in which x and y come in.
                                cc = ij(nn,kk);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return z;
                            }
                            cm = tt as Lorrevex.NumVal;
                            if (cm != null) {
                                // Here the one-column rule applies to the matrix from x and raises
                                // with 1u, which mirrors the check in the numeric-x branch.
                                if (ll.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 1u);
                                    return z;
                                }
                                // ii takes x's one-column matrix and y's number, in that order.
                                cc = ii(ll,cm);
                            } else {
                                rm = tt as Lorrevex.MatVal;
                                if (rm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // Two matrices go to fi with no column or size check at this
                                // level.
                                cc = fi(ll, rm);
                            }
                        }
                        // Each result is written back at the position shared by the two cells it
                        // came from.
                        z.SetAt(r,c,cc);
                        r = r+1;
                    } while (r<nr);
                }
                c = c+1;
            } while (c<nc);
        }
        return z;
    }
    /// <summary>
    /// Same walk and dispatch as lp, pairing each cell of x with the scalar y but through another
    /// set of helpers: fj for a numeric cell and fk for a matrix cell. A cell of any other type
    /// raises with 1u, and the result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal lz(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int m, r;
        object cc;
        Lorrevex.MatVal ll;
        Lorrevex.NumVal nn;
        int nc;
        int nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm;
        Lorrevex.MatVal kk;
        Lorrevex.NumVal rm;
        object nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(nr, nc);
        r = 0;
        if (0 < nc) {
            do {
                m = 0;
                if (0 < nr) {
                    do {
                        nb = x.GetAt(m,r);
                        nn = nb as Lorrevex.NumVal;
                        if (nn != null) {
                            // For a non-null y, every numeric cell goes to fj with y as the second
                            // argument.
                            rm = y;
                            if (rm != null) {
                                cc = fj(nn, rm);
                            } else {
                                // For a null y, this cast is null too, so the branch raises with
                                // 2u before fl is reached.
                                kk = (object)y as Lorrevex.MatVal;
                                if (kk == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // fl takes the matrix first and the number second. mc calls the
                                // same helper for a matrix cell with a scalar y.
                                cc = fl(kk, nn);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // A matrix cell reaches fk without a column-count check.
                                cc = fk(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                cc = fm(ll, mm);
                            }
                        }
                        // Results go back at the cell's own row and column.
                        z.SetAt(m,r,cc);
                        m = m+1;
                    } while (m<nr);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
    /// <summary>
    /// Same walk as ls, pairing each cell of x with the scalar y through vm for a numeric cell and
    /// fl for a matrix cell. As in ls, a cell of the wrong type raises with 2u and a missing y
    /// raises with 1u. The result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mc(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int nr, r;
        object cc;
        Lorrevex.MatVal ll, rr;
        Lorrevex.NumVal pr;
        int nc;
        int pc = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm, rm;
        object nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(pc, nc);
        r = 0;
        if (0 < nc) {
            do {
                nr = 0;
                if (0 < pc) {
                    do {
                        nb = x.GetAt(nr,r);
                        pr = nb as Lorrevex.NumVal;
                        if (pr != null) {
                            // With a non-null y, each numeric cell is combined with it through vm.
                            rm = y;
                            if (rm != null) {
                                cc = vm(pr, rm);
                            } else {
                                rr = (object)y as Lorrevex.MatVal;
                                if (rr == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                // The one-column rule applies to the matrix taken from y, and it
                                // raises with 2u.
                                if (rr.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 2u);
                                    return z;
                                }
                                // xb takes the matrix first and the numeric cell second.
                                cc = xb(rr,pr);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // fl receives the matrix cell and the scalar y. lz calls it too,
                                // for a numeric cell with a matrix y.
                                cc = fl(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                cc = vo(ll,mm);
                            }
                        }
                        // The result is stored at the cell's position, keeping z aligned with x.
                        z.SetAt(nr,r,cc);
                        nr = nr+1;
                    } while (nr<pc);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
    /// <summary>
    /// Cell-by-cell pairing of x and y as in lv, with the bounds taken from x. The helpers are fj
    /// for two numbers, im for a number in x with a one-column matrix in y, il for a one-column
    /// matrix in x with a number in y, and fm for two matrices. The Raise codes match lv: 1u for
    /// problems with x's cell and 2u for y's.
    /// </summary>
    internal static Lorrevex.MatVal mf(Lorrevex.MatVal x, Lorrevex.MatVal y) {
        int r, c;
        Lorrevex.MatVal ll;
        object cc;
        Lorrevex.MatVal nn;
        Lorrevex.NumVal kk;
        int nc;
        int nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.NumVal cm;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal pp;
        object tt, nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(nr, nc);
        c = 0;
        if (0 < nc) {
            do {
                r = 0;
                if (0 < nr) {
                    do {
                        // y's cell is read first, at the same position as x's, so y is asked for
                        // every position that x has.
                        tt = y.GetAt(r,c);
                        nb = x.GetAt(r,c);
                        kk = nb as Lorrevex.NumVal;
                        if (kk != null) {
                            pp = tt as Lorrevex.NumVal;
                            if (pp != null) {
                                cc = fj(kk, pp);
                            } else {
                                nn = tt as Lorrevex.MatVal;
                                if (nn == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                if (nn.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 2u);
                                    return z;
                                }
                                // im takes y's matrix first and x's number second.
                                cc = im(nn,kk);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return z;
                            }
                            cm = tt as Lorrevex.NumVal;
                            if (cm != null) {
                                // The column check is on x's matrix here, and it raises with 1u.
                                if (ll.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 1u);
                                    return z;
                                }
                                cc = il(ll,cm);
                            } else {
                                rm = tt as Lorrevex.MatVal;
                                if (rm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // Two matrices reach fm with no shape check at this level.
                                cc = fm(ll, rm);
                            }
                        }
                        z.SetAt(r,c,cc);
                        r = r+1;
                    } while (r<nr);
                }
                c = c+1;
            } while (c<nc);
        }
        return z;
    }
    /// <summary>
    /// Same cell walk as ln, with fn converting numeric cells and iq converting one-column matrix
    /// cells. A cell of another type, or a matrix with more than one column, raises with 1u. The
    /// result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mj(Lorrevex.MatVal x) {
        int i, l;
        Lorrevex.MatVal r;
        int c;
        int nr = x.Data.m_rows;
        c = x.Data.m_cols;
        object lc;
        Lorrevex.NumVal nm;
        object val;
        Lorrevex.MatVal y = new Lorrevex.MatVal(nr, c);
        l = 0;
        if (0 < c) {
            do {
                i = 0;
                if (0 < nr) {
                    do {
                        val = x.GetAt(i,l);
                        nm = val as Lorrevex.NumVal;
                        // Numeric cells go to fn directly and skip the column check.
                        if (nm != null) {
                            lc = fn(nm);
                        } else {
                            r = val as Lorrevex.MatVal;
                            if (r == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return y;
                            }
                            // Only the column count is tested, so a one-column matrix with no rows
                            // still goes to iq.
                            if (r.Data.m_cols != 1) {
                                Mpl.Run.AppException.Raise("must be vector", 1u);
                                return y;
                            }
                            lc = iq(r);
                        }
                        // The converted value is stored at the position it was read from.
                        y.SetAt(i,l,lc);
                        i = i+1;
                    } while (i<nr);
                }
                l = l+1;
            } while (l<c);
        }
        return y;
    }
    /// <summary>
    /// Same strided walk, infinity check and lazy imaginary array as lo, with BesselJ0 applied to each
    /// element.
    /// </summary>
    internal static Lorrevex.MatVal mk(Lorrevex.MatVal ma) {
        int r, j;
        int nr = ma.Data.m_rows;
        int len = ma.Data.m_cols * nr;
        double[] ii;
        double iv;
        int mr;
        double rv;
        double[] rr = new double[len];
        ii = null;
        if (len != 0) {
            long nn;
            double[] ri;
            double[] rv1 = ma.m_rarr;
            ri = ma.m_iarr;
            j = 0;
            mr = nr;
            r = ma.m_offset;
            Lorrevex.num_val yy, xx;
            xx = new Lorrevex.num_val();
            yy = default(Lorrevex.num_val);
            while (true) {
                xx.rp = rv1[r];
                xx.ip = ri[r];
                r = r+1;
                // BesselJ0 writes its result into yy through ref. yy is read right after the call,
                // so each element's result is taken before the next call overwrites it.
                BesselJ0(ref yy,ref xx);
                iv = yy.ip;
                nn = double.IsInfinity(iv) ? 1L : 0L;
                rv = yy.rp;
                // An infinite real or imaginary part raises the error. NaN passes through.
                if (((double.IsInfinity(rv) ? 1L : 0L) | nn) != 0)
                    Mpl.Run.AppException.Raise("floating point error");
                rr[j] = rv;
                if (iv != 0d)
                {
                    if (ii == null)
                        ii = new double[len];
                    ii[j] = iv;
                }
                j = j+1;
                if (j>=mr) {
                    if (j>=len) {
                        break;
                    } else {
                        mr = mr+nr;
                        // This skips the storage gap between the end of one column and the start
                        // of the next, using m_anr as the column stride.
                        r = r+(ma.Data.m_anr-nr);
                    }
                }
            }
        }
        // ii is still null here when every imaginary result was zero, and rr is laid out column
        // after column with no gaps.
        return new Lorrevex.MatVal(rr,ii,nr,ma.Data.m_cols);
    }
    /// <summary>
    /// Same cell walk as ln, with fo for numeric cells and ir for one-column matrix cells. Other
    /// cells raise with 1u, and the result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal ml(Lorrevex.MatVal x) {
        int i, l;
        Lorrevex.MatVal r;
        int c;
        int nr = x.Data.m_rows;
        c = x.Data.m_cols;
        object lc;
        Lorrevex.NumVal nm;
        object val;
        Lorrevex.MatVal y = new Lorrevex.MatVal(nr, c);
        l = 0;
        if (0 < c) {
            do {
                i = 0;
                if (0 < nr) {
                    do {
                        val = x.GetAt(i,l);
                        nm = val as Lorrevex.NumVal;
                        if (nm != null) {
                            lc = fo(nm);
                        } else {
                            r = val as Lorrevex.MatVal;
                            if (r == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return y;
                            }
                            // A matrix cell with more than one column is rejected before ir runs.
                            // A one-column matrix with no rows passes.
                            if (r.Data.m_cols != 1) {
                                Mpl.Run.AppException.Raise("must be vector", 1u);
                                return y;
                            }
                            lc = ir(r);
                        }
                        // The result of fo or ir is stored at the same position in y.
                        y.SetAt(i,l,lc);
                        i = i+1;
                    } while (i<nr);
                }
                l = l+1;
            } while (l<c);
        }
        return y;
    }
    /// <summary>
    /// Same walk as lo, with BesselJ1 applied to each element.
    /// </summary>
    internal static Lorrevex.MatVal mm(Lorrevex.MatVal ma) {
        int r, j;
        int nr = ma.Data.m_rows;
        int len = ma.Data.m_cols * nr;
        double[] ii;
        double iv;
        int mr;
        double rv;
        double[] rr = new double[len];
        ii = null;
        if (len != 0) {
            long nn;
            double[] ri;
            double[] rv1 = ma.m_rarr;
            ri = ma.m_iarr;
            j = 0;
            mr = nr;
            r = ma.m_offset;
            Lorrevex.num_val yy, xx;
            xx = new Lorrevex.num_val();
            yy = default(Lorrevex.num_val);
            while (true) {
                xx.rp = rv1[r];
                xx.ip = ri[r];
                r = r+1;
                // yy receives BesselJ1's result through ref and is read before the next element is
                // loaded.
                BesselJ1(ref yy,ref xx);
                iv = yy.ip;
                nn = double.IsInfinity(iv) ? 1L : 0L;
                rv = yy.rp;
                // Either part being infinite raises the error, and NaN results are kept as they
                // are.
                if (((double.IsInfinity(rv) ? 1L : 0L) | nn) != 0)
                    Mpl.Run.AppException.Raise("floating point error");
                rr[j] = rv;
                if (iv != 0d)
                {
                    if (ii == null)
                        ii = new double[len];
                    ii[j] = iv;
                }
                j = j+1;
                if (j>=mr) {
                    if (j>=len) {
                        break;
                    } else {
                        mr = mr+nr;
                        // This moves r from the end of the finished column to the start of the
                        // next one, m_anr - nr elements further on.
                        r = r+(ma.Data.m_anr-nr);
                    }
                }
            }
        }
        return new Lorrevex.MatVal(rr,ii,nr,ma.Data.m_cols);
    }
    /// <summary>
    /// Same cell walk as ln, with fp for numeric cells and it for one-column matrix cells. Other
    /// cells raise with 1u, and the result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mn(Lorrevex.MatVal x) {
        int i, l;
        Lorrevex.MatVal r;
        int c;
        int nr = x.Data.m_rows;
        c = x.Data.m_cols;
        object lc;
        Lorrevex.NumVal nm;
        object val;
        Lorrevex.MatVal y = new Lorrevex.MatVal(nr, c);
        l = 0;
        if (0 < c) {
            do {
                i = 0;
                if (0 < nr) {
                    do {
                        val = x.GetAt(i,l);
                        nm = val as Lorrevex.NumVal;
                        if (nm != null) {
                            lc = fp(nm);
                        } else {
                            r = val as Lorrevex.MatVal;
                            if (r == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return y;
                            }
                            // The one-column rule applies only to matrix cells. Numeric cells go
                            // to fp without it.
                            if (r.Data.m_cols != 1) {
                                Mpl.Run.AppException.Raise("must be vector", 1u);
                                return y;
                            }
                            lc = it(r);
                        }
                        // The value from fp or it is written back at the cell's own row and
                        // column.
                        y.SetAt(i,l,lc);
                        i = i+1;
                    } while (i<nr);
                }
                l = l+1;
            } while (l<c);
        }
        return y;
    }
    /// <summary>
    /// Same walk as lo, with BesselY0Scaled applied to each element.
    /// </summary>
    internal static Lorrevex.MatVal mo(Lorrevex.MatVal ma) {
        int r, j;
        int nr = ma.Data.m_rows;
        int len = ma.Data.m_cols * nr;
        double[] ii;
        double iv;
        int mr;
        double rv;
        double[] rr = new double[len];
        ii = null;
        if (len != 0) {
            long nn;
            double[] ri;
            double[] rv1 = ma.m_rarr;
            ri = ma.m_iarr;
            j = 0;
            mr = nr;
            r = ma.m_offset;
            Lorrevex.num_val yy, xx;
            xx = new Lorrevex.num_val();
            yy = default(Lorrevex.num_val);
            while (true) {
                xx.rp = rv1[r];
                xx.ip = ri[r];
                r = r+1;
                // yy receives BesselY0Scaled's result through ref. Both fields of xx are set just
                // before the call, so nothing from the previous element reaches it.
                BesselY0Scaled(ref yy,ref xx);
                iv = yy.ip;
                nn = double.IsInfinity(iv) ? 1L : 0L;
                rv = yy.rp;
                // An infinite part in either component raises the error, while NaN passes into the
                // result.
                if (((double.IsInfinity(rv) ? 1L : 0L) | nn) != 0)
                    Mpl.Run.AppException.Raise("floating point error");
                rr[j] = rv;
                if (iv != 0d)
                {
                    if (ii == null)
                        ii = new double[len];
                    ii[j] = iv;
                }
                j = j+1;
                if (j>=mr) {
                    if (j>=len) {
                        break;
                    } else {
                        mr = mr+nr;
                        // This adds the gap between columns in the source storage, so the read
                        // continues at the next column's start.
                        r = r+(ma.Data.m_anr-nr);
                    }
                }
            }
        }
        // The imaginary array is passed as null when all results were real, and rr holds the
        // values column after column with no gaps.
        return new Lorrevex.MatVal(rr,ii,nr,ma.Data.m_cols);
    }
    /// <summary>
    /// Same cell walk as ln, with fq for numeric cells and iu for one-column matrix cells. Other
    /// cells raise with 1u, and the result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mp(Lorrevex.MatVal x) {
        int i, l;
        Lorrevex.MatVal r;
        int c;
        int nr = x.Data.m_rows;
        c = x.Data.m_cols;
        object lc;
        Lorrevex.NumVal nm;
        object val;
        Lorrevex.MatVal y = new Lorrevex.MatVal(nr, c);
        l = 0;
        if (0 < c) {
            do {
                i = 0;
                if (0 < nr) {
                    do {
                        val = x.GetAt(i,l);
                        nm = val as Lorrevex.NumVal;
                        if (nm != null) {
                            lc = fq(nm);
                        } else {
                            r = val as Lorrevex.MatVal;
                            if (r == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return y;
                            }
                            // Matrix cells wider than one column are rejected here, before iu is
                            // called.
                            if (r.Data.m_cols != 1) {
                                Mpl.Run.AppException.Raise("must be vector", 1u);
                                return y;
                            }
                            lc = iu(r);
                        }
                        // The converted value goes back at the cell's original position.
                        y.SetAt(i,l,lc);
                        i = i+1;
                    } while (i<nr);
                }
                l = l+1;
            } while (l<c);
        }
        return y;
    }
    /// <summary>
    /// Same walk as lo, with BesselY1Scaled applied to each element.
    /// </summary>
    internal static Lorrevex.MatVal mq(Lorrevex.MatVal ma) {
        int r, j;
        int nr = ma.Data.m_rows;
        int len = ma.Data.m_cols * nr;
        double[] ii;
        double iv;
        int mr;
        double rv;
        double[] rr = new double[len];
        ii = null;
        if (len != 0) {
            long nn;
            double[] ri;
            double[] rv1 = ma.m_rarr;
            ri = ma.m_iarr;
            j = 0;
            mr = nr;
            r = ma.m_offset;
            Lorrevex.num_val yy, xx;
            xx = new Lorrevex.num_val();
            yy = default(Lorrevex.num_val);
            while (true) {
                xx.rp = rv1[r];
                xx.ip = ri[r];
                r = r+1;
                // yy receives BesselY1Scaled's result through ref and is read right away, before
                // the next element overwrites it.
                BesselY1Scaled(ref yy,ref xx);
                iv = yy.ip;
                nn = double.IsInfinity(iv) ? 1L : 0L;
                rv = yy.rp;
                // The error is raised when either part of the result is infinite. NaN is not
                // caught here.
                if (((double.IsInfinity(rv) ? 1L : 0L) | nn) != 0)
                    Mpl.Run.AppException.Raise("floating point error");
                rr[j] = rv;
                if (iv != 0d)
                {
                    if (ii == null)
                        ii = new double[len];
                    ii[j] = iv;
                }
                j = j+1;
                if (j>=mr) {
                    if (j>=len) {
                        break;
                    } else {
                        mr = mr+nr;
                        // This skips from the end of the finished column to the start of the next
                        // one in the source storage.
                        r = r+(ma.Data.m_anr-nr);
                    }
                }
            }
        }
        // ii is still null when every result had a zero imaginary part.
        return new Lorrevex.MatVal(rr,ii,nr,ma.Data.m_cols);
    }
    /// <summary>
    /// Same walk and dispatch as lp, pairing each cell of x with the scalar y through fr for a
    /// numeric cell and fs for a matrix cell. A cell of any other type raises with 1u, and the
    /// result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mr(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int m, r;
        object cc;
        Lorrevex.MatVal ll;
        Lorrevex.NumVal nn;
        int nc;
        int nr = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm;
        Lorrevex.MatVal kk;
        Lorrevex.NumVal rm;
        object nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(nr, nc);
        r = 0;
        if (0 < nc) {
            do {
                m = 0;
                if (0 < nr) {
                    do {
                        nb = x.GetAt(m,r);
                        nn = nb as Lorrevex.NumVal;
                        if (nn != null) {
                            // For a non-null y, every numeric cell goes to fr with y as the second
                            // argument.
                            rm = y;
                            if (rm != null) {
                                cc = fr(nn, rm);
                            } else {
                                // A null y makes this cast null as well, so the branch raises with
                                // 2u.
                                kk = (object)y as Lorrevex.MatVal;
                                if (kk == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                // ft takes the matrix first and the number second. mu calls the
                                // same helper for a matrix cell with a scalar y.
                                cc = ft(kk, nn);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // The matrix cell is handed to fs without any check on its column
                                // count.
                                cc = fs(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                    return z;
                                }
                                cc = fu(ll, mm);
                            }
                        }
                        // Each result is stored at its cell's position in z.
                        z.SetAt(m,r,cc);
                        m = m+1;
                    } while (m<nr);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
    /// <summary>
    /// Same walk as ls, pairing each cell of x with the scalar y through vp for a numeric cell and
    /// ft for a matrix cell. As in ls, a cell of the wrong type raises with 2u and a missing y
    /// raises with 1u. The result has x's shape.
    /// </summary>
    internal static Lorrevex.MatVal mu(Lorrevex.MatVal x, Lorrevex.NumVal y) {
        int nr, r;
        object cc;
        Lorrevex.MatVal ll, rr;
        Lorrevex.NumVal pr;
        int nc;
        int pc = x.Data.m_rows;
        nc = x.Data.m_cols;
        Lorrevex.MatVal mm;
        Lorrevex.NumVal cm, rm;
        object nb;
        Lorrevex.MatVal z = new Lorrevex.MatVal(pc, nc);
        r = 0;
        if (0 < nc) {
            do {
                nr = 0;
                if (0 < pc) {
                    do {
                        nb = x.GetAt(nr,r);
                        pr = nb as Lorrevex.NumVal;
                        if (pr != null) {
                            rm = y;
                            if (rm != null) {
                                // With a non-null y, each numeric cell is combined with it through
                                // vp.
                                cc = vp(pr, rm);
                            } else {
                                rr = (object)y as Lorrevex.MatVal;
                                if (rr == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                // The one-column rule applies to the matrix taken from y, and it
                                // raises with 2u.
                                if (rr.Data.m_cols != 1) {
                                    Mpl.Run.AppException.Raise("must be vector", 2u);
                                    return z;
                                }
                                // xd takes the matrix first and the numeric cell second.
                                cc = xd(rr,pr);
                            }
                        } else {
                            ll = nb as Lorrevex.MatVal;
                            if (ll == null) {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 2u);
                                return z;
                            }
                            cm = y;
                            if (cm != null) {
                                // ft receives the matrix cell and the scalar y, the same helper mr
                                // uses for a numeric cell with a matrix y.
                                cc = ft(ll, cm);
                            } else {
                                mm = (object)y as Lorrevex.MatVal;
                                if (mm == null) {
                                    Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                    return z;
                                }
                                cc = vr(ll,mm);
                            }
                        }
                        // The result lands at the cell's own row and column, so z stays aligned
                        // with x.
                        z.SetAt(nr,r,cc);
                        nr = nr+1;
                    } while (nr<pc);
                }
                r = r+1;
            } while (r<nc);
        }
        return z;
    }
}
