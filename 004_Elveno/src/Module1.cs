/*
 * Routes unary and binary operations on MatVal to worker routines according to how each operand is
 * stored, then stamps the result with a derived Dim. Each method first sends any operand flagged
 * HasPtrs to its own routine and returns that result untouched. Otherwise it derives the result's
 * dimension: from the NumVal in the forms shaped like il, from the MatVal in those shaped like im,
 * from b in the two-matrix forms, and from the single operand in the unary forms. It then picks a
 * worker by whether m_iarr is null and, for NumVal operands, whether b.Data.ip is 0, and finally
 * writes the derived Dim into the result's m_dim.
 */
using Lorrevex;

internal partial class Module1
{
    /// <summary>
    /// In this matrix-by-number form the number's dimension decides the result. a.m_dim is only
    /// passed to Dim.Id with argument 1, while b.m_dim becomes the result's dimension through
    /// Dim.Id with 2. When a has no m_iarr, the worker is ta if b.Data.ip is 0 and ma otherwise.
    /// Whenever a has m_iarr, the worker is mb.
    /// </summary>
    internal static MatVal il(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        // An operand with HasPtrs set leaves through lz. That result is returned as is, so the
        // m_dim assignment at the end of the method never applies to it.
        if (a.HasPtrs) return lz(a, b);
        z = b.m_dim;
        t = a.m_dim;
        // Both tests against Dim.identity compare references, so a Dim that equals it in value but
        // is a different object still goes through Dim.Id. Only b's dimension feeds the result
        // below.
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        // Example: if b.m_dim is Dim.identity, x is that same object and Dim.Id is not called for
        // it. Any other Dim is replaced by Dim.Id(z, 2).
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            // ip is read only when a has no m_iarr. Once a carries m_iarr, b.Data.ip has no part
            // in choosing the worker.
            if (b.Data.ip == 0)
                r = ta(a, ref b.Data);
            else
                r = ma(a, ref b.Data);
        }
        else
            r = mb(a, ref b.Data);
        // This runs after the worker returns, so it overrides any dimension the worker set.
        // Because the Dim was computed before dispatch, an exception from Dim.Id stops the method
        // before any worker runs.
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// This mirrors il: a's dimension gives the result through Dim.Id with 2, and b's dimension is
    /// the one passed with 1. When a has no m_iarr, uw handles ip 0 and md any other ip. me handles
    /// a with m_iarr, and mc takes HasPtrs input.
    /// </summary>
    internal static MatVal im(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return mc(a, b);
        z = b.m_dim;
        t = a.m_dim;
        // The argument roles are the reverse of il's: here the NumVal's dimension takes 1.
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = uw(a, ref b.Data);
            else
                r = md(a, ref b.Data);
        }
        else
            r = me(a, ref b.Data);
        // Example: if a.m_dim is Dim.identity, the result carries that same object whichever of
        // uw, md or me built it.
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// In this matrix-by-matrix form, a HasPtrs flag on either operand sends both to mf. Otherwise
    /// b's dimension sets the result's, as in il. The worker is chosen from the four combinations
    /// of m_iarr being present on a and on b.
    /// </summary>
    internal static MatVal io(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        // Because || short-circuits, b.HasPtrs is not read when a.HasPtrs is already true.
        if (a.HasPtrs || b.HasPtrs) return mf(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        // The outer test is on a and the inner on b. Neither operand having m_iarr gives sz, only
        // b gives mg, only a gives mh, and both give mi.
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = sz(a, b);
            else
                r = mg(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = mh(a, b);
            else
                r = mi(a, b);
        }
        // Set only on the non-HasPtrs paths, after the chosen worker has returned.
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// In this single-matrix form, mx's own dimension gives the result's. It passes through Dim.Id
    /// with 1 unless it is Dim.identity by reference. HasPtrs input goes to mj, tb handles a matrix
    /// without m_iarr, and mk handles one with it.
    /// </summary>
    internal static MatVal iq(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return mj(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tb(mx);
        else
            cs = mk(mx);
        // Assigned after the worker, so the returned object carries r even if tb or mk set another
        // Dim.
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same dispatch as iq, with ml for HasPtrs input, tc without m_iarr and mm with it.
    /// </summary>
    internal static MatVal ir(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return ml(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tc(mx);
        else
            cs = mm(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq: mn for HasPtrs input, td without m_iarr, mo with it.
    /// </summary>
    internal static MatVal it(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return mn(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = td(mx);
        else
            cs = mo(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with mp, te and mq in the roles of mj, tb and mk.
    /// </summary>
    internal static MatVal iu(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return mp(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = te(mx);
        else
            cs = mq(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as il, so b's dimension decides the result. mr takes HasPtrs input, and tg, ms
    /// and mt fill the roles of ta, ma and mb.
    /// </summary>
    internal static MatVal iv(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return mr(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        // When a has no m_iarr, ip 0 picks tg and any nonzero ip picks ms. When a has m_iarr, mt
        // runs regardless of ip.
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = tg(a, ref b.Data);
            else
                r = ms(a, ref b.Data);
        }
        else
            r = mt(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, so a's dimension decides the result. mu takes HasPtrs input, then ux, mv
    /// and mw follow.
    /// </summary>
    internal static MatVal iw(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return mu(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = ux(a, ref b.Data);
            else
                r = mv(a, ref b.Data);
        }
        else
            r = mw(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same as io: my takes input with HasPtrs on either side, then tf, mz, na or nb are chosen by
    /// m_iarr on a and b.
    /// </summary>
    internal static MatVal ix(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return my(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        // The outer test on a and the inner test on b fix which mixed case goes where. Swapping
        // them would exchange the workers for a-only and b-only m_iarr.
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = tf(a, b);
            else
                r = mz(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = na(a, b);
            else
                r = nb(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as il: nc for HasPtrs input, ti when ip is 0, nd otherwise, and ne when a has
    /// m_iarr.
    /// </summary>
    internal static MatVal iy(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return nc(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = ti(a, ref b.Data);
            else
                r = nd(a, ref b.Data);
        }
        else
            r = ne(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im: nf for HasPtrs input, then uy, ng and nh.
    /// </summary>
    internal static MatVal iz(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return nf(a, b);
        z = b.m_dim;
        t = a.m_dim;
        // As in im, this call takes b's dimension, while a's dimension decides the result.
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = uy(a, ref b.Data);
            else
                r = ng(a, ref b.Data);
        }
        else
            r = nh(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as io, with ni, th, nj, nk and nl.
    /// </summary>
    internal static MatVal ja(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return ni(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = th(a, b);
            else
                r = nj(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = nk(a, b);
            else
                r = nl(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as iq, with nm, tj and nn.
    /// </summary>
    internal static MatVal jb(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return nm(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tj(mx);
        else
            cs = nn(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with no, tk and np.
    /// </summary>
    internal static MatVal jc(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return no(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tk(mx);
        else
            cs = np(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as il, with nq, tm, nr and ns.
    /// </summary>
    internal static MatVal jd(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return nq(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            // An ip of exactly 0 picks tm, and any other value picks nr.
            if (b.Data.ip == 0)
                r = tm(a, ref b.Data);
            else
                r = nr(a, ref b.Data);
        }
        else
            r = ns(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, with nt, uz, nu and nv.
    /// </summary>
    internal static MatVal je(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return nt(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = uz(a, ref b.Data);
            else
                r = nu(a, ref b.Data);
        }
        else
            r = nv(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as io, with nw, tl, nx, ny and nz.
    /// </summary>
    internal static MatVal jf(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return nw(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = tl(a, b);
            else
                r = nx(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = ny(a, b);
            else
                r = nz(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as il, with oa, to, ob and oc.
    /// </summary>
    internal static MatVal jg(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return oa(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = to(a, ref b.Data);
            else
                r = ob(a, ref b.Data);
        }
        else
            r = oc(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, with od, va, oe and of.
    /// </summary>
    internal static MatVal jh(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return od(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = va(a, ref b.Data);
            else
                r = oe(a, ref b.Data);
        }
        else
            r = of(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as io, with og, tn, oh, oi and oj.
    /// </summary>
    internal static MatVal ji(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return og(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = tn(a, b);
            else
                r = oh(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = oi(a, b);
            else
                r = oj(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as iq, with ok, tp and ol.
    /// </summary>
    internal static MatVal jj(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return ok(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tp(mx);
        else
            cs = ol(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with om, tq and oo.
    /// </summary>
    internal static MatVal jk(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return om(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tq(mx);
        else
            cs = oo(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as il, with op, ts, oq and os.
    /// </summary>
    internal static MatVal jl(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return op(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = ts(a, ref b.Data);
            else
                r = oq(a, ref b.Data);
        }
        else
            r = os(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, with ot, vb, ou and ov.
    /// </summary>
    internal static MatVal jm(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return ot(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = vb(a, ref b.Data);
            else
                r = ou(a, ref b.Data);
        }
        else
            r = ov(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as io, with ow, tr, ox, oy and oz.
    /// </summary>
    internal static MatVal jn(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return ow(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = tr(a, b);
            else
                r = ox(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = oy(a, b);
            else
                r = oz(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as il, with pa, tu, pb and pc.
    /// </summary>
    internal static MatVal jo(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return pa(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = tu(a, ref b.Data);
            else
                r = pb(a, ref b.Data);
        }
        else
            r = pc(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, with pd, vc, pe and pf.
    /// </summary>
    internal static MatVal jp(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return pd(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = vc(a, ref b.Data);
            else
                r = pe(a, ref b.Data);
        }
        else
            r = pf(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as io, with pg, tt, ph, pi and pj.
    /// </summary>
    internal static MatVal jq(MatVal a, MatVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs || b.HasPtrs) return pg(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.m_iarr == null)
                r = tt(a, b);
            else
                r = ph(a, b);
        }
        else {
            if (b.m_iarr == null)
                r = pi(a, b);
            else
                r = pj(a, b);
        }
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as iq, with pk, tv and pl.
    /// </summary>
    internal static MatVal jr(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return pk(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tv(mx);
        else
            cs = pl(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with pm, tw and pn.
    /// </summary>
    internal static MatVal js(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return pm(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tw(mx);
        else
            cs = pn(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with po, tx and pp.
    /// </summary>
    internal static MatVal jt(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return po(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = tx(mx);
        else
            cs = pp(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as iq, with pq, ty and pr.
    /// </summary>
    internal static MatVal ju(MatVal mx)
    {
        Dim z, r;
        MatVal cs;
        if (mx.HasPtrs) return pq(mx);
        z = mx.m_dim;
        if (ReferenceEquals(z, Dim.identity))
            r = z;
        else
            r = Dim.Id(z, 1);
        if (mx.m_iarr == null)
            cs = ty(mx);
        else
            cs = pr(mx);
        cs.m_dim = r;
        return cs;
    }

    /// <summary>
    /// Same shape as il, with ps, ua, pt and pu.
    /// </summary>
    internal static MatVal jv(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return ps(a, b);
        z = b.m_dim;
        t = a.m_dim;
        if (!ReferenceEquals(t, Dim.identity)) Dim.Id(t, 1);
        if (ReferenceEquals(z, Dim.identity))
            x = z;
        else
            x = Dim.Id(z, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = ua(a, ref b.Data);
            else
                r = pt(a, ref b.Data);
        }
        else
            r = pu(a, ref b.Data);
        r.m_dim = x;
        return r;
    }

    /// <summary>
    /// Same shape as im, with pv, vd, pw and px.
    /// </summary>
    internal static MatVal jw(MatVal a, NumVal b)
    {
        Dim z, t, x;
        MatVal r;
        if (a.HasPtrs) return pv(a, b);
        z = b.m_dim;
        t = a.m_dim;
        // b's dimension goes to Dim.Id with 1, and a's dimension, unless it is Dim.identity,
        // becomes the result's through Dim.Id with 2.
        if (!ReferenceEquals(z, Dim.identity)) Dim.Id(z, 1);
        if (ReferenceEquals(t, Dim.identity))
            x = t;
        else
            x = Dim.Id(t, 2);
        if (a.m_iarr == null) {
            if (b.Data.ip == 0)
                r = vd(a, ref b.Data);
            else
                r = pw(a, ref b.Data);
        }
        else
            r = px(a, ref b.Data);
        // This overwrites whatever Dim vd, pw or px left on the result.
        r.m_dim = x;
        return r;
    }
}
