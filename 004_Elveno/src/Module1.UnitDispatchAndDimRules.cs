/*
 * Dispatches element-wise matrix operations to type-specific kernels and sets the Dim tag each
 * result carries. Each MatVal dispatcher first sends an operand that has HasPtrs to a general
 * fallback. Otherwise it picks a kernel by whether each operand's m_iarr is null and, for a NumVal
 * operand, whether its ip part is zero. It then overwrites the kernel result's m_dim with a tag
 * derived from the operands' tags through Dim.Id. The Dim-only helpers compute that same tag on
 * bare tags. ll converts every element of an object matrix through fd or ig, and lm applies
 * BesselJ0Scaled element by element, packing strided column storage into a dense result.
 */
using System;
using System.Runtime;
using System.Security;
using System.Runtime.CompilerServices;
using CrtImplementationDetails;
using Mpl;
using Mpl.Run;
using Lorrevex;
using C = System.Console;
partial class Module1
{
   /// <summary>
   /// Binary MatVal dispatcher: a pair where either operand has HasPtrs goes whole to py, and every
   /// other pair goes to tz, pz, qa or qb. The result tag comes from b's tag, not a's. For example,
   /// when b.m_dim is Dim.identity the result is tagged identity whatever a carries.
   /// </summary>
   internal static MatVal jx (MatVal a, MatVal b)
   {
      // Both operands must lack HasPtrs to take this path. One operand with pointers is enough to
      // send the pair to py, and then no tag is assigned in this method.
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
// a's tag is fetched only to be passed through the Dim.Id call below.
Dim vp_commaxsz = a.m_dim;
// Dim.Id runs on a's tag only when that tag is not identity, and its return value is discarded, so
// a's tag never reaches the result.
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
// An identity tag on b passes through unchanged. Any other tag T becomes Dim.Id(T, 2u).
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // The kernel is chosen by storage: m_iarr is the array lm reads as
                        // imaginary parts. The four branches are (a null, b null) tz, (a null, b
                        // set) pz, (a set, b null) qa and (both set) qb.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = tz(a, b);
                        }
else
                        {
vr_al1 = pz(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = qa(a, b);
                        }
else
                        {
vr_al2 = qb(a, b);
                        }
vr_block = vr_al2;
                        }
            // This is assigned after the kernel returns, so any tag the kernel set is replaced by
            // the one derived above.
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
// Reached only when at least one operand has HasPtrs.
return py(a, b);
   }
   /// <summary>
   /// MatVal-by-NumVal dispatcher in which the scalar's tag decides the result: the result tag
   /// comes from b.m_dim, while a's tag only goes through the discarded Dim.Id call. When a has
   /// HasPtrs, qc receives the pair unchanged.
   /// </summary>
   internal static MatVal jy (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return qc(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_rowsz = b.m_dim;
vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // For a null a.m_iarr the scalar's imaginary part picks the kernel: an ip
                        // of exactly 0d picks uc and any other value picks qd. A matrix with
                        // m_iarr set goes to qe whatever b holds, so qe receives scalars with zero
                        // and non-zero ip alike.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        // The comparison is exact. A tiny ip such as 1e-300 still goes to qd, -0d
                        // compares equal to 0d and goes to uc, and NaN compares unequal and goes
                        // to qd.
                        if (b.Data.ip == 0d)
                        {
// b.Data is passed by ref, so the kernel works on the scalar's own storage rather than a copy of
// the struct.
vr_al1 = uc(a, ref b.Data);
                        }
else
                        {
vr_al1 = qd(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = qe(a, ref b.Data);
                        }
        // This replaces whatever tag uc, qd or qe set.
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Mirror of jy with the tag roles swapped: the scalar's tag gets the discarded Dim.Id(…, 1u)
   /// call and the result tag comes from a.m_dim. The fallback is qf, the kernels for a null m_iarr
   /// are ve and qg, and the kernel for a set m_iarr is qh.
   /// </summary>
   internal static MatVal jz (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return qf(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
// Here vp_commaxsz holds the scalar's tag and vp_rowsz holds the matrix's tag, the reverse of jy.
vp_commaxsz = b.m_dim;
vp_rowsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
// For example, a matrix tagged identity gives identity for any scalar tag, and a non-identity
// matrix tag T gives Dim.Id(T, 2u).
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        // As in jy, only an ip of exactly 0d selects the first kernel, ve.
                        if (b.Data.ip == 0d)
                        {
vr_al1 = ve(a, ref b.Data);
                        }
else
                        {
vr_al1 = qg(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = qh(a, ref b.Data);
                        }
        // This overwrites the kernel's tag with the one derived from a.
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same dispatch shape and tag rule as jx. The fallback is qi, and the kernels in branch order
   /// (a null, b null), (a null, b set), (a set, b null), (both set) are ub, qj, qk and ql.
   /// </summary>
   internal static MatVal ka (MatVal a, MatVal b)
   {
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // Only the null state of m_iarr matters here. The contents of the arrays
                        // never affect which kernel runs.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = ub(a, b);
                        }
else
                        {
vr_al1 = qj(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = qk(a, b);
                        }
else
                        {
vr_al2 = ql(a, b);
                        }
vr_block = vr_al2;
                        }
            // This tag comes from b alone, as in jx.
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
// The HasPtrs path; the operands arrive unchanged.
return qi(a, b);
   }
   /// <summary>
   /// Unary dispatcher: HasPtrs sends mx to qm. Otherwise ud handles a null m_iarr and qn a set
   /// one. The result tag is identity when mx's tag is identity, and Dim.Id(tag, 1u) otherwise.
   /// </summary>
   internal static MatVal kb (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return qm(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
// Unlike the binary dispatchers, the unary tag rule uses 1u and keeps the value Dim.Id returns.
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = ud(mx);
                        }
else
                        {
vr_block = qn(mx);
                        }
        // This replaces the tag ud or qn produced.
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same as kb with fallback qo and kernels ue for a null m_iarr and qp for a set one.
   /// </summary>
   internal static MatVal kc (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return qo(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = ue(mx);
                        }
else
                        {
vr_block = qp(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same shape as jy, with the result tag taken from the scalar: the fallback is qq, the kernels
   /// for a null m_iarr are ug (ip exactly 0d) and qr, and the kernel for a set m_iarr is qs.
   /// </summary>
   internal static MatVal kd (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return qq(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_rowsz = b.m_dim;
vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // When a has no m_iarr, the scalar's ip chooses between ug and qr;
                        // otherwise qs takes every scalar.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = ug(a, ref b.Data);
                        }
else
                        {
vr_al1 = qr(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = qs(a, ref b.Data);
                        }
        // Set last, so it holds even if the kernel tagged its result differently.
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same shape as jz, with the result tag taken from the matrix a: the fallback is qt, the
   /// kernels for a null m_iarr are vf (ip exactly 0d) and qu, and the kernel for a set m_iarr is
   /// qv.
   /// </summary>
   internal static MatVal ke (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return qt(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
// The roles are swapped against kd: the scalar's tag is the one that only reaches the discarded
// Dim.Id call.
vp_commaxsz = b.m_dim;
vp_rowsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = vf(a, ref b.Data);
                        }
else
                        {
vr_al1 = qu(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = qv(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same as jx with fallback qw and branch kernels uf, qx, qy and qz in the order (a null, b
   /// null), (a null, b set), (a set, b null), (both set).
   /// </summary>
   internal static MatVal kf (MatVal a, MatVal b)
   {
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // A set a.m_iarr sends the pair to qy or qz regardless of b, and b's
                        // m_iarr then only splits those two.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = uf(a, b);
                        }
else
                        {
vr_al1 = qx(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = qy(a, b);
                        }
else
                        {
vr_al2 = qz(a, b);
                        }
vr_block = vr_al2;
                        }
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
return qw(a, b);
   }
   /// <summary>
   /// Same shape as jy: the result tag comes from b, the fallback is ra, the kernels for a null
   /// m_iarr are ui (ip exactly 0d) and rb, and the kernel for a set m_iarr is rc.
   /// </summary>
   internal static MatVal kg (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return ra(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_rowsz = b.m_dim;
vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = ui(a, ref b.Data);
                        }
else
                        {
vr_al1 = rb(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = rc(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same shape as jz: the result tag comes from a, the fallback is rd, the kernels for a null
   /// m_iarr are vg (ip exactly 0d) and re, and the kernel for a set m_iarr is rf.
   /// </summary>
   internal static MatVal kh (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return rd(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_commaxsz = b.m_dim;
vp_rowsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        // A NaN ip is not equal to 0d, so such a scalar reaches re rather than vg.
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = vg(a, ref b.Data);
                        }
else
                        {
vr_al1 = re(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = rf(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same as jx with fallback rg and branch kernels uh, rh, ri and rj.
   /// </summary>
   internal static MatVal ki (MatVal a, MatVal b)
   {
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = uh(a, b);
                        }
else
                        {
vr_al1 = rh(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = ri(a, b);
                        }
else
                        {
vr_al2 = rj(a, b);
                        }
vr_block = vr_al2;
                        }
            // The tag is derived before the kernel runs but written only after it returns.
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
return rg(a, b);
   }
   /// <summary>
   /// Same logic as jy, written with initialisers: the result tag comes from b, the fallback is rk,
   /// the kernels for a null m_iarr are uk (ip exactly 0d) and rl, and the kernel for a set m_iarr
   /// is rm.
   /// </summary>
   internal static MatVal kj (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return rk(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = uk(a, ref b.Data);
                        }
else
                        {
vr_al1 = rl(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = rm(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same shape as jz: the result tag comes from a, the fallback is rn, the kernels for a null
   /// m_iarr are vh (ip exactly 0d) and ro, and the kernel for a set m_iarr is rq.
   /// </summary>
   internal static MatVal kk (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return rn(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_commaxsz = b.m_dim;
vp_rowsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = vh(a, ref b.Data);
                        }
else
                        {
vr_al1 = ro(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = rq(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same as jx with fallback rr and branch kernels uj, rs, rt and ru.
   /// </summary>
   internal static MatVal kl (MatVal a, MatVal b)
   {
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = uj(a, b);
                        }
else
                        {
vr_al1 = rs(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = rt(a, b);
                        }
else
                        {
vr_al2 = ru(a, b);
                        }
vr_block = vr_al2;
                        }
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
return rr(a, b);
   }
   /// <summary>
   /// Same as kj: the result tag comes from b, the fallback is rv, the kernels for a null m_iarr
   /// are um (ip exactly 0d) and rw, and the kernel for a set m_iarr is rx.
   /// </summary>
   internal static MatVal km (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return rv(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = um(a, ref b.Data);
                        }
else
                        {
vr_al1 = rw(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = rx(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same shape as jz: the result tag comes from a, the fallback is ry, the kernels for a null
   /// m_iarr are vi (ip exactly 0d) and rz, and the kernel for a set m_iarr is sa.
   /// </summary>
   internal static MatVal kn (MatVal a, NumVal b)
   {
      if (a.HasPtrs)
                        {
return ry(a, b);
                        }
                        MatVal vr_block;
Dim vp_rowsz;
Dim vp_comsz;
Dim vp_commaxsz;
vp_commaxsz = b.m_dim;
vp_rowsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if (b.Data.ip == 0d)
                        {
vr_al1 = vi(a, ref b.Data);
                        }
else
                        {
vr_al1 = rz(a, ref b.Data);
                        }
vr_block = vr_al1;
                        }
else
                        {
vr_block = sa(a, ref b.Data);
                        }
        vr_block.m_dim = vp_comsz;
return vr_block;
   }
   /// <summary>
   /// Same as jx with fallback sb and branch kernels ul, sc, sd and se.
   /// </summary>
   internal static MatVal ko (MatVal a, MatVal b)
   {
      if ((a.HasPtrs || b.HasPtrs) == false)
                        {
                        MatVal vr_block;
Dim vp_rowsz = b.m_dim;
Dim vp_comsz;
Dim vp_commaxsz = a.m_dim;
if (vp_commaxsz != Dim.identity)
                        {
Dim.Id (vp_commaxsz, 1u);
                        }
if (vp_rowsz == Dim.identity)
                        {
vp_comsz = vp_rowsz;
                        }
else
                        {
vp_comsz = Dim.Id (vp_rowsz, 2u);
                        }
                        if ((a.m_iarr) == null)
                        {
                        MatVal vr_al1;
                        if ((b.m_iarr) == null)
                        {
vr_al1 = ul(a, b);
                        }
else
                        {
vr_al1 = sc(a, b);
                        }
vr_block = vr_al1;
                        }
else
                        {
                        MatVal vr_al2;
                        if ((b.m_iarr) == null)
                        {
vr_al2 = sd(a, b);
                        }
else
                        {
vr_al2 = se(a, b);
                        }
vr_block = vr_al2;
                        }
            vr_block.m_dim = vp_comsz;
return vr_block;
                        }
return sb(a, b);
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sf, un handles a null m_iarr and sg a set one.
   /// </summary>
   internal static MatVal kp (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sf(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = un(mx);
                        }
else
                        {
vr_block = sg(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sh, uo handles a null m_iarr and si a set one.
   /// </summary>
   internal static MatVal kq (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sh(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = uo(mx);
                        }
else
                        {
vr_block = si(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sj, up handles a null m_iarr and sk a set one.
   /// </summary>
   internal static MatVal kr (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sj(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = up(mx);
                        }
else
                        {
vr_block = sk(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sl, uq handles a null m_iarr and sm a set one.
   /// </summary>
   internal static MatVal ks (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sl(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = uq(mx);
                        }
else
                        {
vr_block = sm(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sn, ur handles a null m_iarr and so a set one.
   /// </summary>
   internal static MatVal kt (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sn(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = ur(mx);
                        }
else
                        {
vr_block = so(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sp, us handles a null m_iarr and sq a set one.
   /// </summary>
   internal static MatVal ku (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sp(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = us(mx);
                        }
else
                        {
vr_block = sq(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is sr, ut handles a null m_iarr and ss a set one.
   /// </summary>
   internal static MatVal kv (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return sr(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = ut(mx);
                        }
else
                        {
vr_block = ss(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Same unary shape as kb: the fallback is st, uu handles a null m_iarr and su a set one.
   /// </summary>
   internal static MatVal kw (MatVal mx)
   {
      if (mx.HasPtrs)
                        {
return st(mx);
                        }
                        MatVal vr_block;
Dim vp_dim = mx.m_dim;
Dim vp_comdim;
if (vp_dim == Dim.identity)
                        {
vp_comdim = vp_dim;
                        }
else
                        {
vp_comdim = Dim.Id (vp_dim, 1u);
                        }
if ((mx.m_iarr) == null)
                        {
vr_block = uu(mx);
                        }
else
                        {
vr_block = su(mx);
                        }
        vr_block.m_dim = vp_comdim;
return vr_block;
   }
   /// <summary>
   /// Computes on bare tags the tag the binary dispatchers assign, with the discarded Dim.Id(…, 1u)
   /// call on the second argument. So kx(b.m_dim, a.m_dim) equals the tag jx(a, b) writes, and
   /// kx(a.m_dim, b.m_dim) equals the tag jz(a, b) writes.
   /// </summary>
   internal static Dim kx (Dim a, Dim b)
   {
      // b's tag never reaches the return value, however Dim.Id treats it.
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
// An identity first argument is returned as is; any other tag T gives Dim.Id(T, 2u).
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Identical tag rule to kx: the second argument gets the discarded 1u call, and the first is
   /// returned or mapped with 2u.
   /// </summary>
   internal static Dim ky (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx, so kz(identity, anything) is identity.
   /// </summary>
   internal static Dim kz (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx; only the first argument can shape the result.
   /// </summary>
   internal static Dim la (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim lb (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx; a non-identity first argument T yields Dim.Id(T, 2u).
   /// </summary>
   internal static Dim lc (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim ld (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim le (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx; the second argument is passed to Dim.Id only when it is not identity.
   /// </summary>
   internal static Dim lf (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim lg (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim lh (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim li (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx.
   /// </summary>
   internal static Dim lj (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Same rule as kx; an identity first argument passes through unchanged.
   /// </summary>
   internal static Dim lk (Dim a, Dim b)
   {
      if (b != Dim.identity)
                        {
Dim.Id (b, 1u);
                        }
                        Dim vr_block;
if (a == Dim.identity)
                        {
vr_block = a;
                        }
else
                        {
vr_block = Dim.Id (a, 2u);
                        }
return vr_block;
   }
   /// <summary>
   /// Builds a matrix of x's shape whose elements are converted one by one: a NumVal element goes
   /// through fd and a MatVal element through ig, which this method only allows for single-column
   /// matrices. Elements are visited column by column. An x with zero rows or columns returns the
   /// new empty matrix without calling either converter.
   /// </summary>
   internal static MatVal ll (MatVal x)
   {
      int vp_nr;
      int vp_nc;
MatVal vr_mdef;
vp_nr = x.Data.m_rows;
vp_nc = x.Data.m_cols;
                        Object vr_block;
NumVal vr_ssm;
MatVal vr_ms;
// Allocated up front with x's row and column counts, so each SetAt below fills the slot at the
// same row and column as its source.
vr_mdef = new MatVal (vp_nr, vp_nc);
                        int vp_cc;
                        for (vp_cc = 0; vp_cc < vp_nc; vp_cc = vp_cc + 1)
                        {
                        int vp_rr;
                        for (vp_rr = 0; vp_rr < vp_nr; vp_rr = vp_rr + 1)
                        {
                        Object vp_item;
vp_item = x.GetAt (vp_rr, vp_cc);
// The NumVal test comes first, and anything that is not a NumVal is then tried as a MatVal.
vr_ssm = vp_item as NumVal;
                        if (vr_ssm != (null))
                        {
vr_block = fd(vr_ssm);
                        }
else
                        {
vr_ms = vp_item as MatVal;
                        if (vr_ms == (null))
                        {
// Any other element type, including a null element, raises here.
AppException.Raise ("must be a scalar or a vector", 1u);
                        }
// A one-column MatVal passes whatever its row count, so 5x1 and 0x1 are accepted while 1x3 raises.
if (vr_ms.Data.m_cols != 1)
                        {
AppException.Raise ("must be vector", 1u);
                        }
vr_block = ig(vr_ms);
                        }
// vr_block is declared Object so the same variable takes whatever fd or ig returns.
vr_mdef.SetAt (vp_rr, vp_cc, vr_block);
                        }
                        }
return vr_mdef;
   }
   /// <summary>
   /// Applies BesselJ0Scaled to every element of a complex matrix and returns a dense matrix of the results, in
   /// column-major order.
   /// </summary>
   internal static MatVal lm (MatVal x)
   {
      // The row count serves both as the step between column boundaries and as the dense result's
      // row count.
      int vp_m;
vp_m = x.Data.m_rows;
                        int vp_c;
// Total element count. A zero-row or zero-column x gives 0, skips the loop and returns an empty
// result with a null imaginary array.
vp_c = x.Data.m_cols * vp_m;
                        double[] vp_tmpx;
// vp_res receives every real part; vp_tmpx stays null until some result has a non-zero imaginary
// part.
double[] vp_res = new double [vp_c];
vp_tmpx = null;
                        if (vp_c != 0)
                        {
// Both source arrays are read without a null check, so x must carry m_iarr as well as m_rarr.
double[] vp_re = x.m_rarr;
double[] vp_im = x.m_iarr;
int vp_k;
int vp_c2;
int vp_ir;
num_val vp_p;
num_val vp_q;
vp_k = 0;
// vp_c2 is the output index at which the current column ends, starting with the first column's
// length.
vp_c2 = vp_m;
// vp_ir indexes x's backing arrays from m_offset, while vp_k indexes the packed output; the two
// drift apart whenever m_anr exceeds m_rows.
vp_ir = x.m_offset;
vp_q = default(num_val);
vp_p = default(num_val);
                        while (true)
                        {
vp_q.rp = vp_re [vp_ir];
vp_q.ip = vp_im [vp_ir];
vp_ir = vp_ir + 1;
// BesselJ0Scaled writes its result into vp_p. vp_q is reused for each element, so only its two fields are
// refreshed here.
BesselJ0Scaled(ref vp_p, ref vp_q);
// Only infinities raise; a NaN part passes this check and is stored as is.
if (Double.IsInfinity (vp_p.rp) || Double.IsInfinity (vp_p.ip))
                        {
AppException.Raise ("floating point error");
                        }
vp_res [vp_k] = vp_p.rp;
if (vp_p.ip != 0d)
                        {
// Allocated at full length on the first non-zero imaginary part. Earlier slots keep their default
// 0, which matches their results because those imaginary parts were exactly zero.
if (vp_tmpx == null)
                        {
vp_tmpx = new double [vp_c];
                        }
vp_tmpx [vp_k] = vp_p.ip;
                        }
vp_k = vp_k + 1;
                        // Column boundary. For example, a 2x3 view with m_anr 4 and m_offset 0
                        // reads indices 0 and 1, jumps by 4-2=2 to read 4 and 5, then reads 8 and
                        // 9, while vp_k runs from 0 to 5 without gaps.
                        if (vp_k >= vp_c2)
                        {
                        // Checked before advancing, so the last column ends the loop without
                        // moving vp_ir past the view.
                        if (vp_k >= vp_c)
                        {
                        break;
                        }
vp_c2 = vp_c2 + vp_m;
// Skips the m_anr - m_rows padding slots between stored columns; when m_anr equals m_rows this
// adds nothing and the reads stay contiguous.
vp_ir = vp_ir + (x.Data.m_anr - vp_m);
                        }
                        }
                        }
// The result is a new dense matrix of m_rows by m_cols, and vp_tmpx is passed as null when every
// imaginary part came out zero.
return new MatVal (vp_res, vp_tmpx, vp_m, x.Data.m_cols);
   }
}
