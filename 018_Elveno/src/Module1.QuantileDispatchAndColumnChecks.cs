/*
 * Checks the shapes of the arguments, then dispatches to families of routines named Qbeta, Qbinom,
 * Qcauchy, QF, Qlnorm, Qlogis, Qnbinom, Qnorm and Qunif, which take three arguments, and
 * Qhypergeom, which takes four. Each argument is classed as a NumVal scalar or a MatVal matrix,
 * and the result from the chosen routine is passed through dv. Every dispatcher rejects nested
 * matrices and reads each argument's Dim. The last argument's Dim becomes the Dim of the result.
 * At most one argument may be a matrix, and its position picks the FirstMatrix, SecondMatrix,
 * ThirdMatrix or FourthMatrix routine. The two-argument methods at the end accept only a
 * one-column MatVal and always pass it first to a VectorScalar2 routine, using the Swapped2
 * routine when the scalar came first.
 */
using System;
using Mpl.Run;
using Lorrevex;
 

internal partial class Module1 {

/// <summary>
/// Routes a, b and c to one of the Qbeta routines according to which of them is a MatVal. For a =
/// matrix, b = 2, c = 3, the branch tests pick QbetaFirstMatrix(ma, nb, nc). Two or three matrices
/// match no branch and end in "illegal context".
/// </summary>
internal static Object ju(Object a, Object b, Object c) {
NumVal na = a as NumVal;
NumVal nb = b as NumVal;
NumVal nc = c as NumVal;
MatVal ma = null;
MatVal mb = null;
MatVal mc = null;
// The MatVal cast is tried only when the NumVal cast failed, so ma stays null for a scalar and the
// dispatch below can tell the two cases apart. A matrix with HasPtrs set is refused with position
// 1.
if (na == null) {
  ma = a as MatVal;
  if (ma != null && ma.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (nb == null) {
  mb = b as MatVal;
  if (mb != null && mb.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (nc == null) {
  mc = c as MatVal;
  if (mc != null && mc.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
// These type checks come after all three nesting checks. An argument that is neither a NumVal nor
// a MatVal, null included, leaves both of its locals null and is reported by its position.
if (na == null && ma == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (nb == null && mb == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (nc == null && mc == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// Each Dim is read through a cast of the raw Object to DimVal, starting with c. An argument that
// is not a DimVal would make the cast throw InvalidCastException.
Dim cd = ((DimVal)c).m_dim;
Dim df = ((DimVal)b).m_dim;
Dim ea = ((DimVal)a).m_dim;
// Dim.Id gets the Dims of a and b with positions 1 and 2, only when they differ from Dim.identity.
// Its return value is discarded, so only c's Dim reaches the result.
if (ea != Dim.identity) {
  Dim.Id(ea,1);
}
if (df != Dim.identity) {
  Dim.Id(df,2);
}
Dim eb;
// Dim.identity is kept as it is; any other Dim of c is replaced by what Dim.Id(cd, 3) returns.
if (cd == Dim.identity) {
  eb = cd;
}
else {
  eb = Dim.Id(cd,3);
}
DimVal fa;
// Each legal shape fits exactly one branch: three scalars, or one matrix with scalars in the other
// two places. For a = 1, b = matrix, c = 0.5, only the second-matrix branch holds.
if (na != null && nb != null && nc != null) {
  fa = QbetaScalars(na,nb,nc);
}
else if (ma != null && nb != null && nc != null) {
  fa = QbetaFirstMatrix(ma,nb,nc);
}
else if (na != null && mb != null && nc != null) {
  fa = QbetaSecondMatrix(na,mb,nc);
}
else if (na != null && nb != null && mc != null) {
  fa = QbetaThirdMatrix(na,nb,mc);
}
else {
  // No single argument is at fault, so uint.MaxValue is passed instead of a position. The return
  // leaves fa definitely assigned for the dv call.
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
// The Dim of the result is always the one derived from the third argument.
return fa.dv(eb);
}

/// <summary>
/// Same checks and Dim handling as ju, dispatching to the Qbinom routines. For a = 3, b = 10, c =
/// matrix, the last test calls QbinomThirdMatrix(ga, gb, gf).
/// </summary>
internal static Object jv(Object a, Object b, Object c) {
NumVal ga = a as NumVal;
NumVal gb = b as NumVal;
NumVal gc = c as NumVal;
MatVal gd = null;
MatVal ge = null;
MatVal gf = null;
if (ga == null) {
  gd = a as MatVal;
  if (gd != null && gd.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
// b is cast to MatVal only if it is not a NumVal, so ge stays null for a scalar b, and the branch
// tests rely on that.
if (gb == null) {
  ge = b as MatVal;
  if (ge != null && ge.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (gc == null) {
  gf = c as MatVal;
  if (gf != null && gf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (ga == null && gd == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (gb == null && ge == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (gc == null && gf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// ha, read from c, becomes hd. hb and hc are only handed to Dim.Id.
Dim ha = ((DimVal)c).m_dim;
Dim hb = ((DimVal)b).m_dim;
Dim hc = ((DimVal)a).m_dim;
if (hc != Dim.identity) {
  Dim.Id(hc,1);
}
if (hb != Dim.identity) {
  Dim.Id(hb,2);
}
Dim hd;
if (ha == Dim.identity) {
  hd = ha;
}
else {
  hd = Dim.Id(ha,3);
}
DimVal ie;
// If a and b are both matrices, ga and gb are null, so none of the four tests holds and the else
// branch runs.
if (ga != null && gb != null && gc != null) {
  ie = QbinomScalars(ga,gb,gc);
}
else if (gd != null && gb != null && gc != null) {
  ie = QbinomFirstMatrix(gd,gb,gc);
}
else if (ga != null && ge != null && gc != null) {
  ie = QbinomSecondMatrix(ga,ge,gc);
}
else if (ga != null && gb != null && gf != null) {
  ie = QbinomThirdMatrix(ga,gb,gf);
}
else {
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return ie.dv(hd);
}

/// <summary>
/// Qcauchy counterpart of ju: nesting checks, type checks and Dim reads, then a four-way dispatch
/// on the position of the single matrix.
/// </summary>
internal static Object jw(Object a, Object b, Object c) {
NumVal ja = a as NumVal;
NumVal jb = b as NumVal;
NumVal jc = c as NumVal;
MatVal jd = null;
MatVal je = null;
MatVal jf = null;
if (ja == null) {
  jd = a as MatVal;
  if (jd != null && jd.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (jb == null) {
  je = b as MatVal;
  if (je != null && je.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (jc == null) {
  jf = c as MatVal;
  if (jf != null && jf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (ja == null && jd == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (jb == null && je == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (jc == null && jf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// kv, the third argument's Dim, alone decides ky. kw and kx are compared with Dim.identity before
// Dim.Id sees them.
Dim kv = ((DimVal)c).m_dim;
Dim kw = ((DimVal)b).m_dim;
Dim kx = ((DimVal)a).m_dim;
if (kx != Dim.identity) {
  Dim.Id(kx,1);
}
if (kw != Dim.identity) {
  Dim.Id(kw,2);
}
Dim ky;
if (kv == Dim.identity) {
  ky = kv;
}
else {
  ky = Dim.Id(kv,3);
}
DimVal lh;
if (ja != null && jb != null && jc != null) {
  lh = QcauchyScalars(ja,jb,jc);
}
else if (jd != null && jb != null && jc != null) {
  lh = QcauchyFirstMatrix(jd,jb,jc);
}
else if (ja != null && je != null && jc != null) {
  lh = QcauchySecondMatrix(ja,je,jc);
}
else if (ja != null && jb != null && jf != null) {
  lh = QcauchyThirdMatrix(ja,jb,jf);
}
else {
  // Reached when two or more arguments are matrices.
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return lh.dv(ky);
}

/// <summary>
/// QF counterpart of ju. Here too, the result Dim mz comes from c.
/// </summary>
internal static Object jx(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
Dim mw = ((DimVal)c).m_dim;
Dim mx = ((DimVal)b).m_dim;
Dim my = ((DimVal)a).m_dim;
if (my != Dim.identity) {
  Dim.Id(my,1);
}
if (mx != Dim.identity) {
  Dim.Id(mx,2);
}
Dim mz;
if (mw == Dim.identity) {
  mz = mw;
}
else {
  mz = Dim.Id(mw,3);
}
DimVal nf;
// Example: a = matrix, b = 5, c = 10 leaves ld, lb and lc non-null, so QFFirstMatrix(ld, lb, lc)
// is called.
if (la != null && lb != null && lc != null) {
  nf = QFScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  nf = QFFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  nf = QFSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  nf = QFThirdMatrix(la,lb,lf);
}
else {
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return nf.dv(mz);
}

/// <summary>
/// Four-argument dispatcher for the Qhypergeom routines. Unlike the three-argument methods, b and c
/// must be NumVal scalars and are never tried as matrices, so only a or d may be a matrix. The
/// result Dim comes from d.
/// </summary>
internal static Object jy(Object a, Object b, Object c, Object d) {
NumVal ja = a as NumVal;
NumVal jb = b as NumVal;
// b and c are checked before any MatVal cast, so a matrix in either place is reported as "must be
// scalar".
if (jb == null) {
  AppException.Raise("must be scalar",2);
}
NumVal jc = c as NumVal;
if (jc == null) {
  AppException.Raise("must be scalar",3);
}
NumVal jd = d as NumVal;
// Both MatVal casts run whatever the NumVal casts gave, and jf and jn are then tested for nesting
// directly.
MatVal jf = a as MatVal;
MatVal jn = d as MatVal;
if (jf != null && jf.HasPtrs) {
  AppException.Raise("may not be nested",1);
}
if (jn != null && jn.HasPtrs) {
  AppException.Raise("may not be nested",4);
}
if (ja == null && jf == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (jd == null && jn == null) {
  AppException.Raise("must be a scalar or a matrix",4);
}
// All four Dims are read. Those of a, b and c go to Dim.Id with their positions and are discarded,
// while d's Dim decides ks.
Dim ko = ((DimVal)d).m_dim;
Dim kp = ((DimVal)c).m_dim;
Dim kq = ((DimVal)b).m_dim;
Dim kr = ((DimVal)a).m_dim;
if (kr != Dim.identity) {
  Dim.Id(kr,1);
}
if (kq != Dim.identity) {
  Dim.Id(kq,2);
}
if (kp != Dim.identity) {
  Dim.Id(kp,3);
}
Dim ks;
if (ko == Dim.identity) {
  ks = ko;
}
else {
  ks = Dim.Id(ko,4);
}
DimVal mc;
// There are three legal shapes: a and d both scalars, a a matrix with d a scalar, or a a scalar
// with d a matrix.
if (ja != null && jd != null) {
  mc = QhypergeomScalars(ja,jb,jc,jd);
}
else if (jf != null && jd != null) {
  mc = QhypergeomFirstMatrix(jf,jb,jc,jd);
}
else if (ja != null && jn != null) {
  mc = QhypergeomFourthMatrix(ja,jb,jc,jn);
}
else {
  // In the order written: if a and d are both matrices, argument 1 is reported as "must be
  // scalar"; if a is of neither type, argument 1 is reported as "must be a scalar or a matrix";
  // the last raise names argument 4.
  if (jf != null && jn != null) {
    AppException.Raise("must be scalar",1);
  }
  if (ja == null && jf == null) {
    AppException.Raise("must be a scalar or a matrix",1);
  }
  AppException.Raise("must be a scalar or a matrix",4);
  return null;
}
// mc is passed through dv with the Dim taken from d.
return mc.dv(ks);
}

/// <summary>
/// Qlnorm counterpart of ju, with the same checks in the same order.
/// </summary>
internal static Object jz(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// ni, read from c, is the only Dim that reaches the result. nj and nk go to Dim.Id only when they
// are not identity.
Dim ni = ((DimVal)c).m_dim;
Dim nj = ((DimVal)b).m_dim;
Dim nk = ((DimVal)a).m_dim;
if (nk != Dim.identity) {
  Dim.Id(nk,1);
}
if (nj != Dim.identity) {
  Dim.Id(nj,2);
}
Dim nl;
if (ni == Dim.identity) {
  nl = ni;
}
else {
  nl = Dim.Id(ni,3);
}
DimVal og;
// Example: a = 0.9, b = 0, c = matrix sets la, lb and lf, so QlnormThirdMatrix(la, lb, lf) is
// chosen.
if (la != null && lb != null && lc != null) {
  og = QlnormScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  og = QlnormFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  og = QlnormSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  og = QlnormThirdMatrix(la,lb,lf);
}
else {
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return og.dv(nl);
}

/// <summary>
/// Qlogis counterpart of ju. The four branches map the matrix's position, or the absence of a
/// matrix, to the routine suffix.
/// </summary>
internal static Object ka(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// ph, pi and pj hold the units of c, b and a; pk is the unit of the result. They are Dim values
// local to this method.
Dim ph = ((DimVal)c).m_dim;
Dim pi = ((DimVal)b).m_dim;
Dim pj = ((DimVal)a).m_dim;
// Dim.Id receives pj and pi with their argument positions, and its results are not stored.
if (pj != Dim.identity) {
  Dim.Id(pj,1);
}
if (pi != Dim.identity) {
  Dim.Id(pi,2);
}
Dim pk;
if (ph == Dim.identity) {
  pk = ph;
}
else {
  pk = Dim.Id(ph,3);
}
DimVal qe;
if (la != null && lb != null && lc != null) {
  qe = QlogisScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  qe = QlogisFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  qe = QlogisSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  qe = QlogisThirdMatrix(la,lb,lf);
}
else {
  // Raised with uint.MaxValue for any shape with more than one matrix.
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return qe.dv(pk);
}

/// <summary>
/// Qnbinom counterpart of ju.
/// </summary>
internal static Object kb(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
// A nested matrix in b is refused with position 2 before the scalar-or-matrix check for b.
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
Dim ra = ((DimVal)c).m_dim;
Dim rb = ((DimVal)b).m_dim;
Dim rc = ((DimVal)a).m_dim;
if (rc != Dim.identity) {
  Dim.Id(rc,1);
}
if (rb != Dim.identity) {
  Dim.Id(rb,2);
}
Dim rd;
// rd keeps Dim.identity unchanged; otherwise it is set from Dim.Id(ra, 3).
if (ra == Dim.identity) {
  rd = ra;
}
else {
  rd = Dim.Id(ra,3);
}
DimVal se;
if (la != null && lb != null && lc != null) {
  se = QnbinomScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  se = QnbinomFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  se = QnbinomSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  se = QnbinomThirdMatrix(la,lb,lf);
}
else {
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return se.dv(rd);
}

/// <summary>
/// Qnorm counterpart of ju.
/// </summary>
internal static Object kc(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// th, read from c, decides tk. ti and tj are only passed to Dim.Id.
Dim th = ((DimVal)c).m_dim;
Dim ti = ((DimVal)b).m_dim;
Dim tj = ((DimVal)a).m_dim;
if (tj != Dim.identity) {
  Dim.Id(tj,1);
}
if (ti != Dim.identity) {
  Dim.Id(ti,2);
}
Dim tk;
if (th == Dim.identity) {
  tk = th;
}
else {
  tk = Dim.Id(th,3);
}
DimVal ue;
if (la != null && lb != null && lc != null) {
  // Three scalars, for example a = 0.975, b = 0, c = 1, set la, lb and lc and go to QnormScalars.
  ue = QnormScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  ue = QnormFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  // The matrix is the second argument here, so this goes to QnormSecondMatrix.
  ue = QnormSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  ue = QnormThirdMatrix(la,lb,lf);
}
else {
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return ue.dv(tk);
}

/// <summary>
/// Qunif counterpart of ju.
/// </summary>
internal static Object kd(Object a, Object b, Object c) {
NumVal la = a as NumVal;
NumVal lb = b as NumVal;
NumVal lc = c as NumVal;
MatVal ld = null;
MatVal le = null;
MatVal lf = null;
if (la == null) {
  ld = a as MatVal;
  if (ld != null && ld.HasPtrs) {
    AppException.Raise("may not be nested",1);
  }
}
if (lb == null) {
  le = b as MatVal;
  if (le != null && le.HasPtrs) {
    AppException.Raise("may not be nested",2);
  }
}
if (lc == null) {
  lf = c as MatVal;
  if (lf != null && lf.HasPtrs) {
    AppException.Raise("may not be nested",3);
  }
}
if (la == null && ld == null) {
  AppException.Raise("must be a scalar or a matrix",1);
}
if (lb == null && le == null) {
  AppException.Raise("must be a scalar or a matrix",2);
}
if (lc == null && lf == null) {
  AppException.Raise("must be a scalar or a matrix",3);
}
// xh, read from c, is the only Dim that reaches xk.
Dim xh = ((DimVal)c).m_dim;
Dim xi = ((DimVal)b).m_dim;
Dim xj = ((DimVal)a).m_dim;
if (xj != Dim.identity) {
  Dim.Id(xj,1);
}
if (xi != Dim.identity) {
  Dim.Id(xi,2);
}
Dim xk;
if (xh == Dim.identity) {
  xk = xh;
}
else {
  xk = Dim.Id(xh,3);
}
DimVal yf;
if (la != null && lb != null && lc != null) {
  yf = QunifScalars(la,lb,lc);
}
else if (ld != null && lb != null && lc != null) {
  yf = QunifFirstMatrix(ld,lb,lc);
}
else if (la != null && le != null && lc != null) {
  yf = QunifSecondMatrix(la,le,lc);
}
else if (la != null && lb != null && lf != null) {
  yf = QunifThirdMatrix(la,lb,lf);
}
else {
  // Two or more matrices end here without an argument position.
  AppException.Raise("illegal context",uint.MaxValue);
  return null;
}
return yf.dv(xk);
}

/// <summary>
/// Accepts only a one-column matrix as argument 1 and passes it, with the scalar b, to
/// DchisqVectorScalar2. A 3x2 matrix fails the m_cols test and is reported against argument 1. The
/// row count is not checked.
/// </summary>
internal static MatVal ke(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal yq = DchisqVectorScalar2(a,b);
return yq;
}

/// <summary>
/// Scalar-first mirror of ke: the column check names argument 2, and the column is passed first, so
/// kf(s, v) calls DchisqVectorScalarSwapped2(v, s).
/// </summary>
internal static MatVal kf(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal yr = DchisqVectorScalarSwapped2(b,a);
return yr;
}

/// <summary>
/// Column-then-scalar wrapper for DexpVectorScalar2, with the same one-column rule as ke.
/// </summary>
internal static MatVal kg(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal yt = DexpVectorScalar2(a,b);
return yt;
}

/// <summary>
/// With the scalar first, the column is checked as argument 2 but handed first to
/// DexpVectorScalarSwapped2.
/// </summary>
internal static MatVal kh(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal yu = DexpVectorScalarSwapped2(b,a);
return yu;
}

/// <summary>
/// One-column check on argument 1, then DgammaVectorScalar2 with the arguments in call order.
/// </summary>
internal static MatVal ki(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal yv = DgammaVectorScalar2(a,b);
return yv;
}

/// <summary>
/// Argument order is reversed for DgammaVectorScalarSwapped2, so the column always comes first.
/// </summary>
internal static MatVal kj(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal yw = DgammaVectorScalarSwapped2(b,a);
return yw;
}

internal static MatVal kk(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal yx = DgeomVectorScalar2(a,b);
return yx;
}

/// <summary>
/// Same reversal as kf, for DgeomVectorScalarSwapped2.
/// </summary>
internal static MatVal kl(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal yy = DgeomVectorScalarSwapped2(b,a);
return yy;
}

internal static MatVal km(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal yz = DpoisVectorScalar2(a,b);
return yz;
}

/// <summary>
/// A matrix with two or more columns is rejected as argument 2 before DpoisVectorScalarSwapped2 is
/// called.
/// </summary>
internal static MatVal kn(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal ze = DpoisVectorScalarSwapped2(b,a);
return ze;
}

internal static MatVal ko(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zf = DtVectorScalar2(a,b);
return zf;
}

/// <summary>
/// Reverses (a, b) into (b, a) for DtVectorScalarSwapped2, as the other scalar-first wrappers do.
/// </summary>
internal static MatVal kp(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zg = DtVectorScalarSwapped2(b,a);
return zg;
}

internal static MatVal kq(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zh = DweibullVectorScalar2(a,b);
return zh;
}

internal static MatVal kr(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zi = DweibullVectorScalarSwapped2(b,a);
return zi;
}

/// <summary>
/// P-prefixed wrappers start here; the one-column rule and argument order are the same as for the
/// D-prefixed ones above.
/// </summary>
internal static MatVal ks(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zj = PchisqVectorScalar2(a,b);
return zj;
}

internal static MatVal kt(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zq = PchisqVectorScalarSwapped2(b,a);
return zq;
}

internal static MatVal ku(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zr = PexpVectorScalar2(a,b);
return zr;
}

/// <summary>
/// kv(s, v) calls PexpVectorScalarSwapped2(v, s) once v passes the one-column check.
/// </summary>
internal static MatVal kv(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zs = PexpVectorScalarSwapped2(b,a);
return zs;
}

internal static MatVal kw(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zt = PgammaVectorScalar2(a,b);
return zt;
}

internal static MatVal kx(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zu = PgammaVectorScalarSwapped2(b,a);
return zu;
}

/// <summary>
/// Column first: only m_cols is tested before PgeomVectorScalar2 gets a and b unchanged.
/// </summary>
internal static MatVal ky(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zv = PgeomVectorScalar2(a,b);
return zv;
}

internal static MatVal kz(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zw = PgeomVectorScalarSwapped2(b,a);
return zw;
}

internal static MatVal la(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zx = PpoisVectorScalar2(a,b);
return zx;
}

/// <summary>
/// The check names argument 2 because the column came second, even though PpoisVectorScalarSwapped2
/// receives it first.
/// </summary>
internal static MatVal lb(NumVal a, MatVal b) {
if (b.Data.m_cols != 1) {
  AppException.Raise("must be vector",2);
}
MatVal zy = PpoisVectorScalarSwapped2(b,a);
return zy;
}

/// <summary>
/// Column-then-scalar wrapper for PtVectorScalar2, with the one-column check on argument 1.
/// </summary>
internal static MatVal lc(MatVal a, NumVal b) {
if (a.Data.m_cols != 1) {
  AppException.Raise("must be vector",1);
}
MatVal zz = PtVectorScalar2(a,b);
return zz;
}
}
