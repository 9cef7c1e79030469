/*
 * Routes binary operations on MatVal operands to specialised routines, and applies per-cell
 * operations across MatVal grids whose cells hold numbers or nested matrices. Each matrix-scalar
 * dispatcher tests storage in a fixed order and calls one of four routines: first a.HasPtrs, then
 * a.m_iarr, then whether the scalar's ip part equals 0.0. Each matrix-matrix dispatcher chooses by
 * the m_iarr state of both operands, unless either operand has pointers. The cell loops build a
 * result the size of the first argument and walk it column by column. For each cell they pick a
 * routine by the runtime types involved, and they stop early through error calls when a cell is of
 * neither kind.
 */
using static efifourierr.Module1;
using static efiutlr.Module1;
using static Mpl.Module1;
using static mplrun.Module1;


internal partial class Module1
{
  /// <summary>
  /// The order of tests sets precedence. A pointer-backed a takes priority and its routine receives
  /// the whole NumVal. An a with m_iarr set uses aec whatever b's ip holds. Only for the remaining
  /// storage does b's ip decide: ip == 0.0 goes to ajx, and any other value goes to aeb, including
  /// NaN, because NaN == 0.0 is false.
  /// </summary>
  internal static Lorrevex.MatVal vn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aea( a, b );
    else if( a.m_iarr != null )
      return aec( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ajx( a, ref (b).Data );
    else
      return aeb( a, ref (b).Data );
  }

  /// <summary>
  /// Pointers on either side override the m_iarr choice: if a or b HasPtrs, aed takes the pair.
  /// Otherwise the two m_iarr tests form a 2x2 table. Both set goes to aeg, only a set to aef, only
  /// b set to aee, and neither set to aka.
  /// </summary>
  internal static Lorrevex.MatVal vo(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? aeg( a, b ) : aef( a, b ))
        : (b.m_iarr != null ? aee( a, b ) : aka( a, b ));
    else
      return aed( a, b );
  }

  /// <summary>
  /// Same precedence as vn: pointer storage goes to aeh with the whole NumVal, m_iarr storage to
  /// aej, zero ip to ait and any other ip to aei.
  /// </summary>
  internal static Lorrevex.MatVal vp(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aeh( a, b );
    else if( a.m_iarr != null )
      return aej( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ait( a, ref (b).Data );
    else
      return aei( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with aek, aem, ajz for zero ip and ael for nonzero ip.
  /// </summary>
  internal static Lorrevex.MatVal vq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aek( a, b );
    else if( a.m_iarr != null )
      return aem( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ajz( a, ref (b).Data );
    else
      return ael( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: aen when either operand has pointers; otherwise aeq, aep, aeo or akc for
  /// both, only a, only b or neither holding m_iarr.
  /// </summary>
  internal static Lorrevex.MatVal vr(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? aeq( a, b ) : aep( a, b ))
        : (b.m_iarr != null ? aeo( a, b ) : akc( a, b ));
    else
      return aen( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with aer, aet, ais for zero ip and aes otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vs(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aer( a, b );
    else if( a.m_iarr != null )
      return aet( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ais( a, ref (b).Data );
    else
      return aes( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with aeu, aew, akb for zero ip and aev otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vt(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aeu( a, b );
    else if( a.m_iarr != null )
      return aew( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akb( a, ref (b).Data );
    else
      return aev( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: aex with pointers, else afa, aez, aey or ake by which operands hold m_iarr.
  /// </summary>
  internal static Lorrevex.MatVal vu(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? afa( a, b ) : aez( a, b ))
        : (b.m_iarr != null ? aey( a, b ) : ake( a, b ));
    else
      return aex( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with afb, afd, air for zero ip and afc otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vv(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afb( a, b );
    else if( a.m_iarr != null )
      return afd( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return air( a, ref (b).Data );
    else
      return afc( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with afe, afg, akd for zero ip and aff otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vw(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afe( a, b );
    else if( a.m_iarr != null )
      return afg( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akd( a, ref (b).Data );
    else
      return aff( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: afh with pointers, else afk, afj, afi or akg.
  /// </summary>
  internal static Lorrevex.MatVal vx(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? afk( a, b ) : afj( a, b ))
        : (b.m_iarr != null ? afi( a, b ) : akg( a, b ));
    else
      return afh( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with afl, afn, aiq for zero ip and afm otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vy(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afl( a, b );
    else if( a.m_iarr != null )
      return afn( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aiq( a, ref (b).Data );
    else
      return afm( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with afo, afq, akf for zero ip and afp otherwise.
  /// </summary>
  internal static Lorrevex.MatVal vz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afo( a, b );
    else if( a.m_iarr != null )
      return afq( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akf( a, ref (b).Data );
    else
      return afp( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: afr with pointers, else afu, aft, afs or aki.
  /// </summary>
  internal static Lorrevex.MatVal wa(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? afu( a, b ) : aft( a, b ))
        : (b.m_iarr != null ? afs( a, b ) : aki( a, b ));
    else
      return afr( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with afv, afx, aip for zero ip and afw otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wb(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afv( a, b );
    else if( a.m_iarr != null )
      return afx( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aip( a, ref (b).Data );
    else
      return afw( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with afy, aga, akh for zero ip and afz otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wc(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return afy( a, b );
    else if( a.m_iarr != null )
      return aga( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akh( a, ref (b).Data );
    else
      return afz( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: agb with pointers, else age, agd, agc or akk.
  /// </summary>
  internal static Lorrevex.MatVal wd(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? age( a, b ) : agd( a, b ))
        : (b.m_iarr != null ? agc( a, b ) : akk( a, b ));
    else
      return agb( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with agf, agh, aio for zero ip and agg otherwise.
  /// </summary>
  internal static Lorrevex.MatVal we(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return agf( a, b );
    else if( a.m_iarr != null )
      return agh( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aio( a, ref (b).Data );
    else
      return agg( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with agi, agk, akj for zero ip and agj otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wf(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return agi( a, b );
    else if( a.m_iarr != null )
      return agk( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akj( a, ref (b).Data );
    else
      return agj( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: agl with pointers, else ago, agn, agm or akm.
  /// </summary>
  internal static Lorrevex.MatVal wg(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? ago( a, b ) : agn( a, b ))
        : (b.m_iarr != null ? agm( a, b ) : akm( a, b ));
    else
      return agl( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with agp, agr, ain for zero ip and agq otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wh(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return agp( a, b );
    else if( a.m_iarr != null )
      return agr( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ain( a, ref (b).Data );
    else
      return agq( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with ags, agu, akl for zero ip and agt otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wi(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return ags( a, b );
    else if( a.m_iarr != null )
      return agu( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akl( a, ref (b).Data );
    else
      return agt( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: agv with pointers, else agy, agx, agw or ako.
  /// </summary>
  internal static Lorrevex.MatVal wj(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? agy( a, b ) : agx( a, b ))
        : (b.m_iarr != null ? agw( a, b ) : ako( a, b ));
    else
      return agv( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with agz, ahb, aim for zero ip and aha otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wk(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return agz( a, b );
    else if( a.m_iarr != null )
      return ahb( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aim( a, ref (b).Data );
    else
      return aha( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with ahc, ahe, akn for zero ip and ahd otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wl(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return ahc( a, b );
    else if( a.m_iarr != null )
      return ahe( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akn( a, ref (b).Data );
    else
      return ahd( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: ahf with pointers, else ahi, ahh, ahg or akq.
  /// </summary>
  internal static Lorrevex.MatVal wm(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? ahi( a, b ) : ahh( a, b ))
        : (b.m_iarr != null ? ahg( a, b ) : akq( a, b ));
    else
      return ahf( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with ahj, ahl, ail for zero ip and ahk otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return ahj( a, b );
    else if( a.m_iarr != null )
      return ahl( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return ail( a, ref (b).Data );
    else
      return ahk( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with ahm, aho, akp for zero ip and ahn otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wo(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return ahm( a, b );
    else if( a.m_iarr != null )
      return aho( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akp( a, ref (b).Data );
    else
      return ahn( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: ahp with pointers, else ahs, ahr, ahq or aks.
  /// </summary>
  internal static Lorrevex.MatVal wp(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? ahs( a, b ) : ahr( a, b ))
        : (b.m_iarr != null ? ahq( a, b ) : aks( a, b ));
    else
      return ahp( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with aht, ahv, aik for zero ip and ahu otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aht( a, b );
    else if( a.m_iarr != null )
      return ahv( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aik( a, ref (b).Data );
    else
      return ahu( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with ahw, ahy, akr for zero ip and ahx otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wr(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return ahw( a, b );
    else if( a.m_iarr != null )
      return ahy( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akr( a, ref (b).Data );
    else
      return ahx( a, ref (b).Data );
  }

  /// <summary>
  /// Same table as vo: ahz with pointers, else aic, aib, aia or aku.
  /// </summary>
  internal static Lorrevex.MatVal ws(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if( !(a.HasPtrs || b.HasPtrs) )
      return a.m_iarr != null ? (b.m_iarr != null ? aic( a, b ) : aib( a, b ))
        : (b.m_iarr != null ? aia( a, b ) : aku( a, b ));
    else
      return ahz( a, b );
  }

  /// <summary>
  /// Same precedence as vn, with aid, aif, aij for zero ip and aie otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wt(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aid( a, b );
    else if( a.m_iarr != null )
      return aif( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return aij( a, ref (b).Data );
    else
      return aie( a, ref (b).Data );
  }

  /// <summary>
  /// Same precedence as vn, with aig, aii, akt for zero ip and aih otherwise.
  /// </summary>
  internal static Lorrevex.MatVal wu(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if( a.HasPtrs )
      return aig( a, b );
    else if( a.m_iarr != null )
      return aii( a, ref (b).Data );
    else if( (b).Data.ip == 0.0 )
      return akt( a, ref (b).Data );
    else
      return aih( a, ref (b).Data );
  }

  /// <summary>
  /// Fills a new result of x's size cell by cell in column-major order. For a 2x3 x the visits run
  /// (0,0), (1,0), (0,1), (1,1), (0,2), (1,2). A number cell goes through qf and a nested matrix
  /// cell through qe. The first cell of any other kind ends the walk.
  /// </summary>
  internal static Lorrevex.MatVal aae( Lorrevex.MatVal x )
  {
    int i, j;
    int m, n;

    m = x.Data.m_rows;
    n = x.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    // The guard plus while(true) and break amount to an ordinary loop over columns 0 to n-1. With
    // n == 0 nothing runs and r is returned as created.
    if( 0 < n )
      while( true )
      {
        i = 0;
        // The row count is checked before the do-while because a do-while would otherwise run once
        // with i == 0 even when m is 0.
        if( 0 < m )
          do
          {
            // x.GetAt is called again for the cast, so each number cell is fetched twice.
            if( x.GetAt( i, j ) is Lorrevex.NumVal ) 
            { (r).SetAt( i, j, qf( (Lorrevex.NumVal) x.GetAt( i, j ) ) ); }
            else
            {
              // Any object that is neither NumVal nor MatVal, including null, fails both type
              // tests and reaches this branch.
              if( !(x.GetAt( i, j ) is Lorrevex.MatVal) )
              {
                // jv() is called once. The partly filled r is returned with only the cells visited
                // before this one set; the rest keep whatever new MatVal(m, n) gave them.
                jv();
                return r;
              }
              (r).SetAt( i, j, qe( (Lorrevex.MatVal) x.GetAt( i, j ) ) );
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Pairs a with b cell by cell, taking the sizes from a only, so b is read at every (i, j) of a.
  /// The cell types choose the routine: number/number uses qj, number/matrix uses qh, matrix/number
  /// uses qi, and matrix/matrix uses qg. In the number/matrix case qh receives the matrix first,
  /// the same argument order that qi gets for matrix/number.
  /// </summary>
  internal static Lorrevex.MatVal aag( Lorrevex.MatVal a, Lorrevex.MatVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            // Both cells are fetched once, with b's before a's, and are reused for the type tests
            // and the casts.
            object elemB = b.GetAt( i, j );
            object elemA = a.GetAt( i, j );
            if( elemA is Lorrevex.NumVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qj( (Lorrevex.NumVal) elemA, (elemB)
as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, qh( (Lorrevex.MatVal) elemB, (Lorrevex.NumVal) elemA ) ); }
              else
              {
                // A right cell of neither kind after a number left cell makes three jw(jx(...))
                // calls, with 2u, 2u, then 1u. The matrix-left branch makes two calls, and a left
                // cell of neither kind makes one. Each path returns r with only the earlier cells
                // set.
                jw( jx( 2u ) );
                jw( jx( 2u ) );
                jw( jx( 1u ) );
                return r;
              }
            }
            else if( elemA is Lorrevex.MatVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qi( (Lorrevex.MatVal) elemA,
               (elemB) as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, qg( (Lorrevex.MatVal) elemA, (Lorrevex.MatVal) elemB ) ); }
              else
              {
                jw( jx( 2u ) );
                jw( jx( 1u ) );
                return r;
              }
            }
            else
            {
              // When the left cell is of neither kind, the right cell's type is never examined.
              jw( jx( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Applies the single operand b to every cell of a. The b is NumVal test comes first, so it
  /// decides for any non-null b. A null b fails both tests and ends in the alp path at the first
  /// cell. Number cells with a number b use aob, and matrix cells with a number b use qh, the
  /// routine aag uses for number/matrix cells.
  /// </summary>
  internal static Lorrevex.MatVal aak( Lorrevex.MatVal a, Lorrevex.NumVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            object elem = a.GetAt( i, j );
            if( elem is Lorrevex.NumVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, aob( (Lorrevex.NumVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, aoa( (Lorrevex.MatVal)(object) b, (Lorrevex.NumVal) elem ) ); }
              else
              {
                // Error reporting here goes through alp(ui(...)), with three, two or one calls by
                // branch, as in aag.
                alp( ui( 2u ) );
                alp( ui( 2u ) );
                alp( ui( 1u ) );
                return r;
              }
            }
            else if( elem is Lorrevex.MatVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, qh( (Lorrevex.MatVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, anz( (Lorrevex.MatVal) elem, (Lorrevex.MatVal)(object)
b ) ); }
              else
              {
                alp( ui( 2u ) );
                alp( ui( 1u ) );
                return r;
              }
            }
            else
            {
              alp( ui( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Same walk as aak but with aag's routines, qj, qh, qi and qg, and jw(jx(...)) for errors. One b
  /// stands in for every right-hand cell. As in aag, a number cell paired with a matrix b passes b
  /// first to qh.
  /// </summary>
  internal static Lorrevex.MatVal aan( Lorrevex.MatVal a, Lorrevex.NumVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            // Only a's cell is fetched; b is the same object for every cell.
            object elem = a.GetAt( i, j );
            if( elem is Lorrevex.NumVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, qj( (Lorrevex.NumVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, qh( (Lorrevex.MatVal)(object) b, (Lorrevex.NumVal)
 elem ) ); }
              else
              {
                jw( jx( 2u ) );
                jw( jx( 2u ) );
                jw( jx( 1u ) );
                return r;
              }
            }
            else if( elem is Lorrevex.MatVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, qi( (Lorrevex.MatVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, qg( (Lorrevex.MatVal) elem, (Lorrevex.MatVal)(object)
b ) ); }
              else
              {
                jw( jx( 2u ) );
                jw( jx( 1u ) );
                return r;
              }
            }
            else
            {
              jw( jx( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Traversal and error structure match aag. Here qn handles number/number, ql number/matrix with
  /// the matrix first, qm matrix/number, and qk matrix/matrix, and jy(jz(...)) reports a cell of
  /// another kind.
  /// </summary>
  internal static Lorrevex.MatVal aaq( Lorrevex.MatVal a, Lorrevex.MatVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            // As in aag, b is indexed with a's bounds, and its own sizes are never consulted.
            object elemB = b.GetAt( i, j );
            object elemA = a.GetAt( i, j );
            if( elemA is Lorrevex.NumVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qn( (Lorrevex.NumVal) elemA, (Lorrevex.NumVal)
(elemB) as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, ql( (Lorrevex.MatVal) elemB, (Lorrevex.NumVal) elemA ) ); }
              else
              {
                // Three jy(jz(...)) calls here, two for a matrix left cell and one when the left
                // cell is of neither kind, the same counts as aag.
                jy( jz( 2u ) );
                jy( jz( 2u ) );
                jy( jz( 1u ) );
                return r;
              }
            }
            else if( elemA is Lorrevex.MatVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qm( (Lorrevex.MatVal) elemA, (Lorrevex.NumVal)
(elemB) as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, qk( (Lorrevex.MatVal) elemA, (Lorrevex.MatVal) elemB ) ); }
              else
              {
                jy( jz( 2u ) );
                jy( jz( 1u ) );
                return r;
              }
            }
            else
            {
              jy( jz( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Scalar-operand walk with its own routines: any for number/number, anx for number cell with
  /// matrix b, ql for matrix cell with number b, and anw for matrix/matrix. Errors go through
  /// alo(uh(...)). ql is the routine aaq and aax use for their number/matrix case.
  /// </summary>
  internal static Lorrevex.MatVal aau( Lorrevex.MatVal a, Lorrevex.NumVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            object elem = a.GetAt( i, j );
            if( elem is Lorrevex.NumVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, any( (Lorrevex.NumVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, anx( (Lorrevex.MatVal)(object) b, (Lorrevex.NumVal) elem ) ); }
              else
              {
                alo( uh( 2u ) );
                alo( uh( 2u ) );
                alo( uh( 1u ) );
                return r;
              }
            }
            else if( elem is Lorrevex.MatVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, ql( (Lorrevex.MatVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, anw( (Lorrevex.MatVal) elem, (Lorrevex.MatVal)(object)
b ) ); }
              else
              {
                alo( uh( 2u ) );
                alo( uh( 1u ) );
                return r;
              }
            }
            else
            {
              alo( uh( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Scalar-operand counterpart of aaq, using the same routines and error calls with b standing in
  /// for every right-hand cell. For a 3x1 a of number cells and a number b, qn is called three
  /// times, each time with the same b.
  /// </summary>
  internal static Lorrevex.MatVal aax( Lorrevex.MatVal a, Lorrevex.NumVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            object elem = a.GetAt( i, j );
            if( elem is Lorrevex.NumVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, qn( (Lorrevex.NumVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, ql( (Lorrevex.MatVal)(object) b, (Lorrevex.NumVal)
 elem ) ); }
              else
              {
                jy( jz( 2u ) );
                jy( jz( 2u ) );
                jy( jz( 1u ) );
                return r;
              }
            }
            else if( elem is Lorrevex.MatVal )
            {
              if( b is Lorrevex.NumVal )
              { (r).SetAt( i, j, qm( (Lorrevex.MatVal) elem, (Lorrevex.NumVal)
b ) ); }
              else if( (object) b is Lorrevex.MatVal )
              { (r).SetAt( i, j, qk( (Lorrevex.MatVal) elem, (Lorrevex.MatVal)(object)
b ) ); }
              else
              {
                jy( jz( 2u ) );
                jy( jz( 1u ) );
                return r;
              }
            }
            else
            {
              jy( jz( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }

  /// <summary>
  /// Cell-by-cell pairing like aag with its own routine set. It uses qr for number/number, qp with
  /// the matrix first for number/matrix, qq for matrix/number, and qo for matrix/matrix.
  /// ka(kb(...)) reports a cell of another kind.
  /// </summary>
  internal static Lorrevex.MatVal aba( Lorrevex.MatVal a, Lorrevex.MatVal b )
  {
    int i, j;
    int m, n;

    m = a.Data.m_rows;
    n = a.Data.m_cols;
    Lorrevex.MatVal r = new Lorrevex.MatVal( m, n );
    j = 0;
    if( 0 < n )
      while( true )
      {
        i = 0;
        if( 0 < m )
          do
          {
            // b is read at a's indices; b's own row and column counts are not checked here.
            object elemB = b.GetAt( i, j );
            object elemA = a.GetAt( i, j );
            if( elemA is Lorrevex.NumVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qr( (Lorrevex.NumVal) elemA, (Lorrevex.NumVal)
(elemB) as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, qp( (Lorrevex.MatVal) elemB, (Lorrevex.NumVal) elemA ) ); }
              else
              {
                // Three ka(kb(...)) calls when the left cell is a number and the right cell is of
                // neither kind, then an early return.
                ka( kb( 2u ) );
                ka( kb( 2u ) );
                ka( kb( 1u ) );
                return r;
              }
            }
            else if( elemA is Lorrevex.MatVal )
            {
              if( elemB is Lorrevex.NumVal )
              { (r).SetAt( i, j, qq( (Lorrevex.MatVal) elemA, (Lorrevex.NumVal)
(elemB) as Lorrevex.NumVal ) ); }
              else if( elemB is Lorrevex.MatVal )
              { (r).SetAt( i, j, qo( (Lorrevex.MatVal) elemA, (Lorrevex.MatVal) elemB ) ); }
              else
              {
                ka( kb( 2u ) );
                ka( kb( 1u ) );
                return r;
              }
            }
            else
            {
              ka( kb( 1u ) );
              return r;
            }
            i = i + 1;
          }
          while( !(i >= m) );
        // After the last column the loop exits. r then has every cell set, because every error
        // path returns before reaching this point.
        j = j + 1;
        if( j >= n )
          break;
      }
    return r;
  }
}
