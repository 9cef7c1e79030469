/*
 * Performs binary numeric operations on two scalars, a matrix and a scalar, or two matrices. The
 * scalar routines take the result's unit from one operand, run a polynomial kernel into a new
 * value, and raise on an infinite real or imaginary part. The vector wrappers check column shape
 * and row agreement, then forward to the matching matrix dispatcher. Each matrix dispatcher sends
 * nested operands (HasPtrs) to an element-by-element routine. Otherwise it picks a flat kernel by
 * whether m_iarr is present and, for a scalar operand, whether its imaginary part is zero, then
 * stamps the derived unit on the result.
 */
using System;
using Mpl.Run;
internal partial class Module1
{
/// <summary>
/// Combines two scalars with LegendrePolynomial. The result's unit comes from a; b's unit is only
/// passed to Dim.Id with 1 when it is not the identity.
/// </summary>
internal static Lorrevex.NumVal mz(Lorrevex.NumVal a, Lorrevex.NumVal b)
{
{
Lorrevex.NumVal c = new Lorrevex.NumVal();
Lorrevex.Dim d, r;
Lorrevex.Dim t = b.m_dim;
d = a.m_dim;
if (t != Lorrevex.Dim.identity) Lorrevex.Dim.Id(t, 1);
// A unitless a gives the result the identity unit; any other unit of a goes through Dim.Id with 2
// to produce the result unit.
if (d == Lorrevex.Dim.identity)
{
r = d;
}
else
{
r = Lorrevex.Dim.Id(d,2);
}
            c.m_dim = r;

// The kernel writes into c.Data and receives b's data ahead of a's, which is the reverse of mz's
// own parameter order.
LegendrePolynomial(ref c.Data, ref b.Data, ref a.Data);
// Tested after the kernel, so an infinite real or imaginary part raises instead of being returned.
// IsInfinity is false for NaN, so a NaN result passes this check.
if ((System.Double.IsInfinity( c.Data.ip))||(System.Double.IsInfinity( c.Data.rp))) AppException.Raise("floating point error");
return c;
}

}
/// <summary>
/// Accepts a only as a single-column matrix, then forwards to nu. A 3x1 operand passes, while a 3x2
/// one raises before any arithmetic.
/// </summary>
internal static Lorrevex.MatVal na(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 2);
return nu( a,  b);
}
/// <summary>
/// Both operands must be single-column with equal row counts. A 4x1 and a 3x1 pass both column
/// checks but raise "array size mismatch" before nv runs.
/// </summary>
internal static Lorrevex.MatVal nb(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2);
if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", uint.MaxValue);
return nv( a,  b);
}
/// <summary>
/// Same unit handling and overflow check as mz, with kernel ChebyshevFirstKind.
/// </summary>
internal static Lorrevex.NumVal nc(Lorrevex.NumVal a, Lorrevex.NumVal b)
{
{
Lorrevex.NumVal c = new Lorrevex.NumVal();
Lorrevex.Dim d, r;
Lorrevex.Dim t = b.m_dim;
d = a.m_dim;
if (t != Lorrevex.Dim.identity) Lorrevex.Dim.Id(t, 1);
if (d == Lorrevex.Dim.identity)
{
r = d;
}
else
{
r = Lorrevex.Dim.Id(d,2);
}
            c.m_dim = r;

// As in mz, b's data comes before a's in the kernel call.
ChebyshevFirstKind(ref c.Data, ref b.Data, ref a.Data);
if ((System.Double.IsInfinity( c.Data.ip))||(System.Double.IsInfinity( c.Data.rp))) AppException.Raise("floating point error");
return c;
}

}
/// <summary>
/// Same single-column check as na, forwarding to nw.
/// </summary>
internal static Lorrevex.MatVal nd(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 2);
return nw( a,  b);
}
/// <summary>
/// Same column and row-count checks as nb, forwarding to nx.
/// </summary>
internal static Lorrevex.MatVal ne(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2);
if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", uint.MaxValue);
return nx( a,  b);
}
/// <summary>
/// Same unit handling and overflow check as mz, with kernel ChebyshevSecondKind.
/// </summary>
internal static Lorrevex.NumVal nf(Lorrevex.NumVal a, Lorrevex.NumVal b)
{
{
Lorrevex.NumVal c = new Lorrevex.NumVal();
Lorrevex.Dim d, r;
Lorrevex.Dim t = b.m_dim;
d = a.m_dim;
if (t != Lorrevex.Dim.identity) Lorrevex.Dim.Id(t, 1);
if (d == Lorrevex.Dim.identity)
{
r = d;
}
else
{
r = Lorrevex.Dim.Id(d,2);
}
            c.m_dim = r;

// Argument order matches mz: result, then b, then a.
ChebyshevSecondKind(ref c.Data, ref b.Data, ref a.Data);
if ((System.Double.IsInfinity( c.Data.ip))||(System.Double.IsInfinity( c.Data.rp))) AppException.Raise("floating point error");
return c;
}

}
/// <summary>
/// Same single-column check as na, forwarding to ny.
/// </summary>
internal static Lorrevex.MatVal ng(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 2);
return ny( a,  b);
}
/// <summary>
/// Same column and row-count checks as nb, forwarding to nz.
/// </summary>
internal static Lorrevex.MatVal nh(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if (a.Data.m_cols != 1) AppException.Raise("must be vector", 1);
if (b.Data.m_cols != 1) AppException.Raise("must be vector", 2);
if (a.Data.m_rows != b.Data.m_rows) AppException.Raise("array size mismatch", uint.MaxValue);
return nz( a,  b);
}
/// <summary>
/// Matrix-by-scalar dispatcher. A nested a goes to oa; a flat a takes a kernel chosen from its
/// storage and from b's imaginary part.
/// </summary>
internal static Lorrevex.MatVal ni(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return oa( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
// The unit roles are reversed from mz. Here a's unit is only checked through Dim.Id with 1, and
// the result unit derives from scalar b.
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
// When m_iarr is null, a zero imaginary part in b selects ld and a nonzero one selects ob; when
// m_iarr is set, oc handles both cases. For example, b = 2+0i with m_iarr null runs ld.
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = ld( a, ref b.Data);
}
else
{
VeCt = ob( a, ref b.Data);
}
}
else
{
VeCt = oc( a, ref b.Data);
}
                // Only the flat paths receive r. The nested oa path returns before this
                // assignment.
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Matrix-by-matrix dispatcher. If either operand is nested, od pairs elements one by one;
/// otherwise gn merges both units and one of four kernels runs.
/// </summary>
internal static Lorrevex.MatVal nj(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gn(a.m_dim, b.m_dim);
// If neither operand has m_iarr, qn runs; only b has it, oe; only a has it, of; both have it, og.
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qn( a,  b);
}
else
{
VeCt = oe( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = of( a,  b);
}
else
{
VeCt = og( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
// The nested route returns od's result without applying the unit that gn would compute.
return od( a,  b);
}
}
/// <summary>
/// Same structure as ni, with lf, oi and oj as flat kernels and oh for a nested a.
/// </summary>
internal static Lorrevex.MatVal nk(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return oh( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lf( a, ref b.Data);
}
else
{
VeCt = oi( a, ref b.Data);
}
}
else
{
VeCt = oj( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Same structure as nj, with units merged by go and nested pairs sent to ok.
/// </summary>
internal static Lorrevex.MatVal nl(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = go(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qo( a,  b);
}
else
{
VeCt = ol( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = om( a,  b);
}
else
{
VeCt = oo( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return ok( a,  b);
}
}
/// <summary>
/// Same structure as ni, with li, oq and os as flat kernels and op for a nested a.
/// </summary>
internal static Lorrevex.MatVal nm(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return op( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = li( a, ref b.Data);
}
else
{
VeCt = oq( a, ref b.Data);
}
}
else
{
VeCt = os( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Same structure as nj, with units from gp, kernels qp, ou, ov and ow, and ot for nested operands.
/// </summary>
internal static Lorrevex.MatVal nn(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gp(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qp( a,  b);
}
else
{
VeCt = ou( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = ov( a,  b);
}
else
{
VeCt = ow( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return ot( a,  b);
}
}
/// <summary>
/// Same structure as ni, with lk, oy and oz as flat kernels and ox for a nested a.
/// </summary>
internal static Lorrevex.MatVal no(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return ox( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lk( a, ref b.Data);
}
else
{
VeCt = oy( a, ref b.Data);
}
}
else
{
VeCt = oz( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Same structure as nj, with units from gq, kernels qq, pb, pc and pd, and pa for nested operands.
/// </summary>
internal static Lorrevex.MatVal np(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gq(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qq( a,  b);
}
else
{
VeCt = pb( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = pc( a,  b);
}
else
{
VeCt = pd( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return pa( a,  b);
}
}
/// <summary>
/// Same structure as ni, with lm, pf and pg as flat kernels and pe for a nested a.
/// </summary>
internal static Lorrevex.MatVal nq(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return pe( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lm( a, ref b.Data);
}
else
{
VeCt = pf( a, ref b.Data);
}
}
else
{
VeCt = pg( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Same structure as nj, with units from gr, kernels qr, pi, pj and pk, and ph for nested operands.
/// </summary>
internal static Lorrevex.MatVal nr(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gr(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qr( a,  b);
}
else
{
VeCt = pi( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = pj( a,  b);
}
else
{
VeCt = pk( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return ph( a,  b);
}
}
/// <summary>
/// Same structure as ni, with lo, pm and pn as flat kernels and pl for a nested a.
/// </summary>
internal static Lorrevex.MatVal ns(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return pl( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lo( a, ref b.Data);
}
else
{
VeCt = pm( a, ref b.Data);
}
}
else
{
VeCt = pn( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Same structure as nj, with units from gs, kernels qs, pp, pq and pr, and po for nested operands.
/// </summary>
internal static Lorrevex.MatVal nt(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gs(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qs( a,  b);
}
else
{
VeCt = pp( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = pq( a,  b);
}
else
{
VeCt = pr( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return po( a,  b);
}
}
/// <summary>
/// Target of na. Same structure as ni, with lq, pt and pu as flat kernels and ps for a nested a.
/// </summary>
internal static Lorrevex.MatVal nu(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return ps( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lq( a, ref b.Data);
}
else
{
VeCt = pt( a, ref b.Data);
}
}
else
{
VeCt = pu( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Target of nb. Same structure as nj, with units from gt, kernels qt, pw, px and py, and pv for
/// nested operands.
/// </summary>
internal static Lorrevex.MatVal nv(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gt(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qt( a,  b);
}
else
{
VeCt = pw( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = px( a,  b);
}
else
{
VeCt = py( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return pv( a,  b);
}
}
/// <summary>
/// Target of nd, using lu, qa and qb as flat kernels and pz for a nested a.
/// </summary>
internal static Lorrevex.MatVal nw(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return pz( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lu( a, ref b.Data);
}
else
{
VeCt = qa( a, ref b.Data);
}
}
else
{
VeCt = qb( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Target of ne, with units from gu, kernels qu, qd, qe and qf, and qc for nested operands.
/// </summary>
internal static Lorrevex.MatVal nx(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gu(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qu( a,  b);
}
else
{
VeCt = qd( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = qe( a,  b);
}
else
{
VeCt = qf( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return qc( a,  b);
}
}
/// <summary>
/// Target of ng, using lw, qh and qi as flat kernels and qg for a nested a.
/// </summary>
internal static Lorrevex.MatVal ny(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
if (a.HasPtrs) 
{
 return qg( a,  b);
}
else
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim t = b.m_dim;
Lorrevex.Dim r;
Lorrevex.Dim u = a.m_dim;
if (u != Lorrevex.Dim.identity) Lorrevex.Dim.Id(u, 1);
if (t == Lorrevex.Dim.identity)
{
r = t;
}
else
{
r = Lorrevex.Dim.Id(t,2);
}
if (a.m_iarr == null)
{
if (b.Data.ip == 0) 
{
 VeCt = lw( a, ref b.Data);
}
else
{
VeCt = qh( a, ref b.Data);
}
}
else
{
VeCt = qi( a, ref b.Data);
}
                VeCt.m_dim = r;
return VeCt;
}

}
}
/// <summary>
/// Target of nh, with units from gv, kernels qv, qk, ql and qm, and qj for nested operands.
/// </summary>
internal static Lorrevex.MatVal nz(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
if ((!a.HasPtrs)&&(!b.HasPtrs)) 
{
{
Lorrevex.MatVal VeCt;
Lorrevex.Dim r = gv(a.m_dim, b.m_dim);
if (a.m_iarr == null)
{
if (b.m_iarr == null)
{
 VeCt = qv( a,  b);
}
else
{
VeCt = qk( a,  b);
}
}
else
{
if (b.m_iarr == null)
{
 VeCt = ql( a,  b);
}
else
{
VeCt = qm( a,  b);
}
}
                VeCt.m_dim = r;
return VeCt;
}

}
else
{
return qj( a,  b);
}
}
/// <summary>
/// Builds a result the size of a by walking it column by column, row by row. A scalar element is
/// combined with b through qw, and a matrix element goes through mh with b.
/// </summary>
internal static Lorrevex.MatVal oa(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
for (int col = 0; col < cols; col++)
{
for (int row = 0; row < rows; row++)
{
// GetAt returns object, so each element's kind is found at run time with as-casts.
object item = a.GetAt(row, col);
object value;
Lorrevex.NumVal itemNum = item as Lorrevex.NumVal;
if (itemNum != null)
{
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = qw( itemNum, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = dy( bMat, itemNum);
}
}
else
{
Lorrevex.MatVal itemMat = item as Lorrevex.MatVal;
if (itemMat == null)
{
// An element of a that is neither NumVal nor MatVal raises with 2, while failures tied to b raise
// with 1.
AppException.Raise("must be a scalar or a vector", 2);
return result;
}
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = mh( itemMat, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = qx( itemMat, bMat);
}
}
result.SetAt(row, col, value);
}
}
return result;
}
/// <summary>
/// Reads the elements of a and b at the same position and combines them according to their runtime
/// kinds. The loop bounds come from a's rows and columns.
/// </summary>
internal static Lorrevex.MatVal od(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
for (int col = 0; col < cols; col++)
{
for (int row = 0; row < rows; row++)
{
object itemB = b.GetAt(row, col);
object itemA = a.GetAt(row, col);
object value;
// There are four cases: two scalars use mg; scalar a with matrix b uses mh; matrix a with scalar b
// uses dy; two matrices use mi. For a = [1, [2;3]] and b = [4, 5], the first position uses mg and
// the second uses dy.
Lorrevex.NumVal aNum = itemA as Lorrevex.NumVal;
if (aNum != null)
{
Lorrevex.NumVal bNum = itemB as Lorrevex.NumVal;
if (bNum != null)
{
value = mg( aNum, bNum);
}
else
{
Lorrevex.MatVal bMat = itemB as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
// mh takes the matrix before the scalar, so the operands are swapped relative to a and b.
value = mh( bMat, aNum);
}
}
else
{
Lorrevex.MatVal aMat = itemA as Lorrevex.MatVal;
if (aMat == null)
{
AppException.Raise("must be a scalar or a vector", 2);
return result;
}
Lorrevex.NumVal bNum = itemB as Lorrevex.NumVal;
if (bNum != null)
{
value = dy( aMat, bNum);
}
else
{
Lorrevex.MatVal bMat = itemB as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = mi( aMat, bMat);
}
}
result.SetAt(row, col, value);
}
}
return result;
}
/// <summary>
/// Nested path of nk. A scalar element of a uses qy, and a matrix element uses mk.
/// </summary>
internal static Lorrevex.MatVal oh(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
for (int col = 0; col < cols; col++)
{
for (int row = 0; row < rows; row++)
{
object item = a.GetAt(row, col);
object value;
Lorrevex.NumVal itemNum = item as Lorrevex.NumVal;
if (itemNum != null)
{
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = qy( itemNum, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = ec( bMat, itemNum);
}
}
else
{
Lorrevex.MatVal itemMat = item as Lorrevex.MatVal;
if (itemMat == null)
{
AppException.Raise("must be a scalar or a vector", 2);
return result;
}
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = mk( itemMat, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = qz( itemMat, bMat);
}
}
result.SetAt(row, col, value);
}
}
return result;
}
/// <summary>
/// Nested path of nl. Two scalars use mj, mixed pairs use mk or ec with the matrix passed first,
/// and two matrices use ml.
/// </summary>
internal static Lorrevex.MatVal ok(Lorrevex.MatVal a, Lorrevex.MatVal b)
{
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
for (int col = 0; col < cols; col++)
{
for (int row = 0; row < rows; row++)
{
object itemB = b.GetAt(row, col);
object itemA = a.GetAt(row, col);
object value;
Lorrevex.NumVal aNum = itemA as Lorrevex.NumVal;
if (aNum != null)
{
Lorrevex.NumVal bNum = itemB as Lorrevex.NumVal;
if (bNum != null)
{
value = mj( aNum, bNum);
}
else
{
Lorrevex.MatVal bMat = itemB as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = mk( bMat, aNum);
}
}
else
{
Lorrevex.MatVal aMat = itemA as Lorrevex.MatVal;
if (aMat == null)
{
AppException.Raise("must be a scalar or a vector", 2);
return result;
}
Lorrevex.NumVal bNum = itemB as Lorrevex.NumVal;
if (bNum != null)
{
value = ec( aMat, bNum);
}
else
{
Lorrevex.MatVal bMat = itemB as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = ml( aMat, bMat);
}
}
result.SetAt(row, col, value);
}
}
return result;
}
/// <summary>
/// Nested path of nm. A scalar element uses ra and a matrix element uses mn, each written into a
/// new result the size of a.
/// </summary>
internal static Lorrevex.MatVal op(Lorrevex.MatVal a, Lorrevex.NumVal b)
{
int rows = a.Data.m_rows;
int cols = a.Data.m_cols;
Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
for (int col = 0; col < cols; col++)
{
for (int row = 0; row < rows; row++)
{
object item = a.GetAt(row, col);
object value;
Lorrevex.NumVal itemNum = item as Lorrevex.NumVal;
if (itemNum != null)
{
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = ra( itemNum, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = eh( bMat, itemNum);
}
}
else
{
Lorrevex.MatVal itemMat = item as Lorrevex.MatVal;
if (itemMat == null)
{
AppException.Raise("must be a scalar or a vector", 2);
return result;
}
Lorrevex.NumVal bNum = (object) b as Lorrevex.NumVal;
if (bNum != null)
{
value = mn( itemMat, bNum);
}
else
{
Lorrevex.MatVal bMat = (object) b as Lorrevex.MatVal;
if (bMat == null)
{
AppException.Raise("must be a scalar or a vector", 1);
return result;
}
value = rb( itemMat, bMat);
}
}
// Each value is stored at the same row and column it was read from, so the result keeps a's
// layout.
result.SetAt(row, col, value);
}
}
return result;
}
}
