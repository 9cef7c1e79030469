/*
 * Two-argument numeric operations over scalar NumVal and column-vector MatVal operands, in three
 * kinds of wrapper. Scalar forms let a helper fill a fresh result from both operands' Data and
 * raise "floating point error" if that result is not finite. Vector forms check shapes before
 * handing off. The uk…vm family picks a specialised routine from flags on the operands. The to…ui
 * functions compute the position value that some wrappers pass to ft.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Tty;
using Win;
#pragma warning disable 0219, 0162
using num = System.Double;
using num2 = System.Double;
using int2 = System.UInt32;
using Microsoft.Win32;
using Mpl;
using Mpl.Run;
using Fix;
using Dl;
using Chart;
using Dc;
using Mpl.Groups;
using Win.Textbox;
using Win.Button;
using Win.Std;
using Win.Chart;

internal partial class Module1
{
/// <summary>
/// A new NumVal is made, hh writes into its Data from a.Data and b.Data, and the result is then
/// screened. The same steps repeat in sd, sh, sl, sp, st, sx, tb, tf, tj and tn, each with its own
/// helper.
/// </summary>
internal static NumVal rz(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   // All three Data values go by ref, and op is the target. op is created just above, so the
   // target is a different object from a and b.
   hh(ref op.Data, ref a.Data, ref b.Data);
   // The rp and ip parts are tested separately, so a finite rp with an infinite ip still raises.
   // NaN and both signs of infinity are rejected, because double.IsInfinity covers positive and
   // negative infinity.
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   // op is reached only when the helper's result passed the finiteness test.
   return op;
}
// rz
internal static MatVal sa(MatVal a, MatVal b)
{
   // The checks run in the order a, b, size, so ft reports the first one that fails. Its second
   // argument here is the literal 1 for a and 2 for b.
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   // A row mismatch passes 4294967295U to ft in place of 1 or 2.
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return vr(a, b);
}
// sa
internal static MatVal sb(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tx(1));// of 2
   op = vs(a, b);
   return op;
}
// sb
internal static MatVal sc(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",kt(1));// of 2
   op = vt(a, b);
   return op;
}
// sc
internal static NumVal sd(NumVal a, NumVal b)
{
   // Same screening pattern as rz, with hg as the helper.
   NumVal op=new NumVal();
   hg(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// sd
internal static MatVal se(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return vu(a, b);
}
// se
internal static MatVal sf(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tw(1));// of 2
   op = vv(a, b);
   return op;
}
// sf
internal static MatVal sg(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",kv(1));// of 2
   op = vw(a, b);
   return op;
}
// sg
internal static NumVal sh(NumVal a, NumVal b)
{
   // Same screening as rz; only the helper he differs.
   NumVal op=new NumVal();
   he(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// sh
internal static MatVal si(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return vx(a, b);
}
// si
internal static MatVal sj(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tv(1));// of 2
   op = vy(a, b);
   return op;
}
// sj
internal static MatVal sk(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",kx(1));// of 2
   op = vz(a, b);
   return op;
}
// sk
internal static NumVal sl(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   hd(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// sl
internal static MatVal sm(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wa(a, b);
}
// sm
internal static MatVal sn(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tu(1));// of 2
   op = wb(a, b);
   return op;
}
// sn
internal static MatVal so(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",kz(1));// of 2
   op = wc(a, b);
   return op;
}
// so
internal static NumVal sp(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gz(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// sp
internal static MatVal sq(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wd(a, b);
}
// sq
internal static MatVal sr(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tt(1));// of 2
   op = we(a, b);
   return op;
}
// sr
internal static MatVal ss(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",lb(1));// of 2
   op = wf(a, b);
   return op;
}
// ss
internal static NumVal st(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gx(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// st
internal static MatVal su(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wg(a, b);
}
// su
internal static MatVal sv(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",ts(1));// of 2
   op = wh(a, b);
   return op;
}
// sv
internal static MatVal sw(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",ld(1));// of 2
   op = wi(a, b);
   return op;
}
// sw
internal static NumVal sx(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gw(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// sx
internal static MatVal sy(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wj(a, b);
}
// sy
internal static MatVal sz(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tr(1));// of 2
   op = wk(a, b);
   return op;
}
// sz
internal static MatVal ta(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",lf(1));// of 2
   op = wl(a, b);
   return op;
}
// ta
internal static NumVal tb(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gq(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// tb
internal static MatVal tc(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wm(a, b);
}
// tc
internal static MatVal td(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tq(1));// of 2
   op = wn(a, b);
   return op;
}
// td
internal static MatVal te(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",lh(1));// of 2
   op = wo(a, b);
   return op;
}
// te
internal static NumVal tf(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gp(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// tf
internal static MatVal tg(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return wp(a, b);
}
// tg
internal static MatVal th(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",tp(1));// of 2
   op = wq(a, b);
   return op;
}
// th
internal static MatVal ti(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",lj(1));// of 2
   op = wr(a, b);
   return op;
}
// ti
internal static NumVal tj(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gn(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// tj
internal static MatVal tk(MatVal a, MatVal b)
{
   if (a.Data.m_cols != 1)
      ft("must be vector",1); // of 2
   if (b.Data.m_cols != 1)
      ft("must be vector",2); // of 2
   if (a.Data.m_rows != b.Data.m_rows)
      ft("array size mismatch",4294967295U);
   return ws(a, b);
}
// tk
internal static MatVal tl(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",to(1));// of 2
   op = wt(a, b);
   return op;
}
// tl
internal static MatVal tm(MatVal a, NumVal b)
{
   MatVal op;
   if (a.Data.m_cols != 1)
      ft("must be vector",ll(1));// of 2
   op = wu(a, b);
   return op;
}
// tm
internal static NumVal tn(NumVal a, NumVal b)
{
   NumVal op=new NumVal();
   gm(ref op.Data, ref a.Data, ref b.Data);
   if (double.IsNaN(op.Data.ip) || double.IsInfinity(op.Data.ip) || double.IsNaN(op.Data.rp) || double.IsInfinity(op.Data.rp))
      AppException.Raise("floating point error");
   return op;
}
// tn
internal static uint to(uint i)
{
   return 3U-i;
}
// to
internal static uint tp(uint i)
{
   return 3U-i;
}
// tp
internal static uint tq(uint i)
{
   return 3U-i;
}
// tq
internal static uint tr(uint i)
{
   return 3U-i;
}
// tr
internal static uint ts(uint i)
{
   return 3U-i;
}
// ts
internal static uint tt(uint i)
{
   return 3U-i;
}
// tt
internal static uint tu(uint i)
{
   return 3U-i;
}
// tu
internal static uint tv(uint i)
{
   return 3U-i;
}
// tv
internal static uint tw(uint i)
{
   return 3U-i;
}
// tw
internal static uint tx(uint i)
{
   return 3U-i;
}
// tx
internal static uint ty(uint i)
{
   return 3U-i;
}
// ty
internal static uint tz(uint i)
{
   return 3U-i;
}
// tz
internal static uint ua(uint i)
{
   return 3U-i;
}
// ua
internal static uint ub(uint i)
{
   return 3U-i;
}
// ub
internal static uint uc(uint i)
{
   return 3U-i;
}
// uc
internal static uint ud(uint i)
{
   return 3U-i;
}
// ud
internal static uint ue(uint i)
{
   return 3U-i;
}
// ue
internal static uint uf(uint i)
{
   return 3U-i;
}
// uf
internal static uint ug(uint i)
{
   return 3U-i;
}
// ug
internal static uint uh(uint i)
{
   return 3U-i;
}
// uh
internal static uint ui(uint i)
{
   return 3U-i;
}
// ui
internal static MatVal uj(MatVal mx)
{
   return (mx.HasPtrs?aae(mx):mx.m_iarr==null?aje(mx):aaf(mx));
}
// uj
internal static MatVal uk(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajg(a,b):aah(a,b)):(b.m_iarr==null?aai(a,b):aaj(a,b))):aag(a,b));
}
// uk
internal static MatVal ul(MatVal a, NumVal b)
{
   // The comparison is exact: an ip of -0.0 also equals 0.0 and takes ajd, while NaN never does
   // and takes aal.
   return (a.HasPtrs?aak(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajd(a,ref b.Data):aal(a,ref b.Data)):aam(a,ref b.Data));
}
// ul
internal static MatVal um(MatVal a, NumVal b)
{
   return (a.HasPtrs?aan(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajf(a,ref b.Data):aao(a,ref b.Data)):aap(a,ref b.Data));
}
// um
internal static MatVal un(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?aji(a,b):aar(a,b)):(b.m_iarr==null?aas(a,b):aat(a,b))):aaq(a,b));
}
// un
internal static MatVal uo(MatVal a, NumVal b)
{
   return (a.HasPtrs?aau(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajc(a,ref b.Data):aav(a,ref b.Data)):aaw(a,ref b.Data));
}
// uo
internal static MatVal up(MatVal a, NumVal b)
{
   return (a.HasPtrs?aax(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajh(a,ref b.Data):aay(a,ref b.Data)):aaz(a,ref b.Data));
}
// up
internal static MatVal uq(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajk(a,b):abb(a,b)):(b.m_iarr==null?abc(a,b):abd(a,b))):aba(a,b));
}
// uq
internal static MatVal ur(MatVal a, NumVal b)
{
   return (a.HasPtrs?abe(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajb(a,ref b.Data):abf(a,ref b.Data)):abg(a,ref b.Data));
}
// ur
internal static MatVal us(MatVal a, NumVal b)
{
   return (a.HasPtrs?abh(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajj(a,ref b.Data):abi(a,ref b.Data)):abj(a,ref b.Data));
}
// us
internal static MatVal ut(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajm(a,b):abl(a,b)):(b.m_iarr==null?abm(a,b):abn(a,b))):abk(a,b));
}
// ut
internal static MatVal uu(MatVal a, NumVal b)
{
   return (a.HasPtrs?abo(a,b):a.m_iarr==null?(b.Data.ip==0.0?aja(a,ref b.Data):abp(a,ref b.Data)):abq(a,ref b.Data));
}
// uu
internal static MatVal uv(MatVal a, NumVal b)
{
   return (a.HasPtrs?abr(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajl(a,ref b.Data):abs(a,ref b.Data)):abt(a,ref b.Data));
}
// uv
internal static MatVal uw(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajo(a,b):abv(a,b)):(b.m_iarr==null?abw(a,b):abx(a,b))):abu(a,b));
}
// uw
internal static MatVal ux(MatVal a, NumVal b)
{
   return (a.HasPtrs?aby(a,b):a.m_iarr==null?(b.Data.ip==0.0?aiz(a,ref b.Data):abz(a,ref b.Data)):aca(a,ref b.Data));
}
// ux
internal static MatVal uy(MatVal a, NumVal b)
{
   return (a.HasPtrs?acb(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajn(a,ref b.Data):acc(a,ref b.Data)):acd(a,ref b.Data));
}
// uy
internal static MatVal uz(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajq(a,b):acf(a,b)):(b.m_iarr==null?acg(a,b):ach(a,b))):ace(a,b));
}
// uz
internal static MatVal va(MatVal a, NumVal b)
{
   return (a.HasPtrs?aci(a,b):a.m_iarr==null?(b.Data.ip==0.0?aiy(a,ref b.Data):acj(a,ref b.Data)):ack(a,ref b.Data));
}
// va
internal static MatVal vb(MatVal a, NumVal b)
{
   return (a.HasPtrs?acl(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajp(a,ref b.Data):acm(a,ref b.Data)):acn(a,ref b.Data));
}
// vb
internal static MatVal vc(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajs(a,b):acp(a,b)):(b.m_iarr==null?acq(a,b):acr(a,b))):aco(a,b));
}
// vc
internal static MatVal vd(MatVal a, NumVal b)
{
   return (a.HasPtrs?acs(a,b):a.m_iarr==null?(b.Data.ip==0.0?aix(a,ref b.Data):act(a,ref b.Data)):acu(a,ref b.Data));
}
// vd
internal static MatVal ve(MatVal a, NumVal b)
{
   return (a.HasPtrs?acv(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajr(a,ref b.Data):acw(a,ref b.Data)):acx(a,ref b.Data));
}
// ve
internal static MatVal vf(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?aju(a,b):acz(a,b)):(b.m_iarr==null?ada(a,b):adb(a,b))):acy(a,b));
}
// vf
internal static MatVal vg(MatVal a, NumVal b)
{
   return (a.HasPtrs?adc(a,b):a.m_iarr==null?(b.Data.ip==0.0?aiw(a,ref b.Data):ade(a,ref b.Data)):adf(a,ref b.Data));
}
// vg
internal static MatVal vh(MatVal a, NumVal b)
{
   return (a.HasPtrs?adg(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajt(a,ref b.Data):adh(a,ref b.Data)):adi(a,ref b.Data));
}
// vh
internal static MatVal vi(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajw(a,b):adk(a,b)):(b.m_iarr==null?adl(a,b):adm(a,b))):adj(a,b));
}
// vi
internal static MatVal vj(MatVal a, NumVal b)
{
   return (a.HasPtrs?adn(a,b):a.m_iarr==null?(b.Data.ip==0.0?aiv(a,ref b.Data):ado(a,ref b.Data)):adp(a,ref b.Data));
}
// vj
internal static MatVal vk(MatVal a, NumVal b)
{
   return (a.HasPtrs?adq(a,b):a.m_iarr==null?(b.Data.ip==0.0?ajv(a,ref b.Data):adr(a,ref b.Data)):ads(a,ref b.Data));
}
// vk
internal static MatVal vl(MatVal a, MatVal b)
{
   return (non_oo_freeQ(a) && non_oo_freeQ(b)?(a.m_iarr==null?(b.m_iarr==null?ajy(a,b):adu(a,b)):(b.m_iarr==null?adv(a,b):adw(a,b))):adt(a,b));
}
// vl
internal static MatVal vm(MatVal a, NumVal b)
{
   return (a.HasPtrs?adx(a,b):a.m_iarr==null?(b.Data.ip==0.0?aiu(a,ref b.Data):ady(a,ref b.Data)):adz(a,ref b.Data));
}
// vm
} // Module1
