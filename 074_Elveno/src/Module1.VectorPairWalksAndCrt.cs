/*
 * Combines two matrices of boxed cells position by position, and also holds runtime-support
 * helpers for loading, unloading and exiting the C++ module. Each of the thirteen pair walks sizes
 * its result from left and visits cells column by column. For each cell it picks one of four
 * helpers, depending on whether each operand cell is a NumVal or a nested MatVal; any other kind
 * of cell triggers a short fixed series of calls and an early return of the partly built result.
 * The other methods write raw 16-byte complex values, convert native GUIDs, filter C++ exceptions
 * and keep the module's lifetime flags and counters. DomainUnload and Cleanup share
 * ModuleInitCount, and both run CallAppExitCallback before ReleaseStartupLockIfHeld.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Threading;


#pragma warning disable    614, 8500, 8605, 9081

internal unsafe partial class Module1
{
    /// <summary>
    /// Builds a matrix of left's shape in which each cell combines the left and right cells at the
    /// same position. Only left's dimensions bound the walk, and right is read at the same row and
    /// column. A NumVal with a NumVal goes to ayl, a NumVal with a MatVal to rn, a MatVal with a
    /// NumVal to anb, and two MatVals to ayk. For a left with 2 rows and 3 columns, cells are
    /// visited in the order (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
    /// </summary>
    internal static Lorrevex.MatVal bbl(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        // cnt is left's row count and bounds the inner loop over cndx. off, set on the next line,
        // is the column count and bounds the outer loop over rndx.
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        // The result is allocated before the walk, so every early return hands back this same
        // object, with SetAt done only for the cells visited before the one that stopped the walk.
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        // The guards in front of the do-while loops make them pre-tested. With zero rows or zero
        // columns, GetAt is never called and the zero-sized result is returned at once.
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        // Both cells are fetched before any type test, so right's cell is read
                        // even when left's cell turns out to be neither a NumVal nor a MatVal.
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            // Both cells are numbers, so the pair goes to ayl in left-then-right
                            // order.
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayl(nt, dn);
                            }
                            else
                            {
                                // right's cell is neither a NumVal nor a MatVal. axh is called
                                // with aok(2u) twice and then with aok(1u), and the walk ends
                                // here.
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axh(Module1.aok(2u));
                                    Module1.axh(Module1.aok(2u));
                                    Module1.axh(Module1.aok(1u));
                                    return ret;
                                }
                                // The matrix from right is passed first and the number from left
                                // second. The mirrored case below also passes its matrix first, so
                                // both mixed calls put the matrix before the number.
                                dr = Module1.rn(tv, nt);
                            }
                        }
                        else
                        {
                            // left's cell is neither kind. A single axh call with aok(1u) follows,
                            // and right's cell is never type-tested.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axh(Module1.aok(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                // A matrix from left and a number from right go to anb, with the
                                // matrix first.
                                dr = Module1.anb(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    // Here the sequence is aok(2u) then aok(1u), one call shorter
                                    // than the failure after a numeric left cell.
                                    Module1.axh(Module1.aok(2u));
                                    Module1.axh(Module1.aok(1u));
                                    return ret;
                                }
                                dr = Module1.ayk(mv, sv);
                            }
                        }

                        // SetAt runs only once a helper has produced dr, so the position that
                        // stops the walk is never written.
                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                // The column index moves on only after every row of the current column has been
                // stored.
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same column-by-column walk as bbl, with ayn for two numbers, rs for a number with a matrix,
    /// amy for a matrix with a number and aym for two matrices. Failures go through axi with aol
    /// arguments, in the same call patterns as bbl.
    /// </summary>
    internal static Lorrevex.MatVal bbp(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayn(nt, dn);
                            }
                            else
                            {
                                // The number on the left is kept, but the right cell fits neither
                                // kind, so the calls are aol(2u), aol(2u), aol(1u) and then an
                                // early return.
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axi(Module1.aol(2u));
                                    Module1.axi(Module1.aol(2u));
                                    Module1.axi(Module1.aol(1u));
                                    return ret;
                                }
                                // rs receives the right-hand matrix before the left-hand number.
                                dr = Module1.rs(tv, nt);
                            }
                        }
                        else
                        {
                            // The left cell is neither kind, so only axi(aol(1u)) runs before the
                            // partial result is returned.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axi(Module1.aol(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amy(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axi(Module1.aol(2u));
                                    Module1.axi(Module1.aol(1u));
                                    return ret;
                                }
                                dr = Module1.aym(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl; its helpers are ayp, rx, amv and ayo, and failures are reported through
    /// axj with aom arguments.
    /// </summary>
    internal static Lorrevex.MatVal bbt(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayp(nt, dn);
                            }
                            else
                            {
                                // Three axj calls, the last with aom(1u), end the walk when
                                // right's cell fits neither kind.
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axj(Module1.aom(2u));
                                    Module1.axj(Module1.aom(2u));
                                    Module1.axj(Module1.aom(1u));
                                    return ret;
                                }
                                // rx gets the matrix from right first and the number from left
                                // second.
                                dr = Module1.rx(tv, nt);
                            }
                        }
                        else
                        {
                            // left's cell fails both type tests, so the method stops after one axj
                            // call, without testing right's cell.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axj(Module1.aom(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amv(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axj(Module1.aom(2u));
                                    Module1.axj(Module1.aom(1u));
                                    return ret;
                                }
                                dr = Module1.ayo(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, built on ayr, sb, ams and ayq. Failures call axk with aon arguments.
    /// </summary>
    internal static Lorrevex.MatVal bbx(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayr(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axk(Module1.aon(2u));
                                    Module1.axk(Module1.aon(2u));
                                    Module1.axk(Module1.aon(1u));
                                    return ret;
                                }
                                // sb takes the matrix first even though the number came from left.
                                dr = Module1.sb(tv, nt);
                            }
                        }
                        else
                        {
                            // When left's cell is neither kind, one axk(aon(1u)) call is made and
                            // the cells already stored stay in the returned matrix.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axk(Module1.aon(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ams(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axk(Module1.aon(2u));
                                    Module1.axk(Module1.aon(1u));
                                    return ret;
                                }
                                dr = Module1.ayq(mv, sv);
                            }
                        }

                        // Only successfully combined cells are stored, in column-major visiting
                        // order.
                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, using ayt, sf, amp and ays. Failures call axl with aoo arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcb(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayt(nt, dn);
                            }
                            else
                            {
                                // right's cell fits neither kind after a numeric left cell:
                                // aoo(2u), aoo(2u), aoo(1u), then return.
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axl(Module1.aoo(2u));
                                    Module1.axl(Module1.aoo(2u));
                                    Module1.axl(Module1.aoo(1u));
                                    return ret;
                                }
                                // sf receives the right-hand matrix before the left-hand number.
                                dr = Module1.sf(tv, nt);
                            }
                        }
                        else
                        {
                            // A left cell of any other kind stops the walk after a single
                            // axl(aoo(1u)) call.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axl(Module1.aoo(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amp(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axl(Module1.aoo(2u));
                                    Module1.axl(Module1.aoo(1u));
                                    return ret;
                                }
                                dr = Module1.ays(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, with ayv, sj, amm and ayu as the helpers. Failures call axm with aop
    /// arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcf(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayv(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axm(Module1.aop(2u));
                                    Module1.axm(Module1.aop(2u));
                                    Module1.axm(Module1.aop(1u));
                                    return ret;
                                }
                                // sj is handed the matrix from right first and the number from
                                // left second.
                                dr = Module1.sj(tv, nt);
                            }
                        }
                        else
                        {
                            // left's cell is neither kind, so one axm call with aop(1u) precedes
                            // the early return.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axm(Module1.aop(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amm(mv, bv);
                            }
                            else
                            {
                                // After a matrix on the left, a right cell of any other kind gives
                                // aop(2u) then aop(1u).
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axm(Module1.aop(2u));
                                    Module1.axm(Module1.aop(1u));
                                    return ret;
                                }
                                dr = Module1.ayu(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl; its helpers are ayx, sn, amj and ayw, and failures go through axn with aoq
    /// arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcj(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayx(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axn(Module1.aoq(2u));
                                    Module1.axn(Module1.aoq(2u));
                                    Module1.axn(Module1.aoq(1u));
                                    return ret;
                                }
                                // sn takes the matrix first and the number second, the reverse of
                                // their left and right positions.
                                dr = Module1.sn(tv, nt);
                            }
                        }
                        else
                        {
                            // A left cell of any other kind ends the walk after axn(aoq(1u)).
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axn(Module1.aoq(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amj(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axn(Module1.aoq(2u));
                                    Module1.axn(Module1.aoq(1u));
                                    return ret;
                                }
                                dr = Module1.ayw(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, built on ayz, sr, amg and ayy. Failures call axo with aor arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcn(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ayz(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axo(Module1.aor(2u));
                                    Module1.axo(Module1.aor(2u));
                                    Module1.axo(Module1.aor(1u));
                                    return ret;
                                }
                                // sr receives the matrix from right before the number from left.
                                dr = Module1.sr(tv, nt);
                            }
                        }
                        else
                        {
                            // When left's cell is neither kind, only one axo(aor(1u)) call is made
                            // before returning.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axo(Module1.aor(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amg(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axo(Module1.aor(2u));
                                    Module1.axo(Module1.aor(1u));
                                    return ret;
                                }
                                dr = Module1.ayy(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, using azb, sv, amd and aza. Failures call axp with aos arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcr(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.azb(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axp(Module1.aos(2u));
                                    Module1.axp(Module1.aos(2u));
                                    Module1.axp(Module1.aos(1u));
                                    return ret;
                                }
                                // sv gets the right-hand matrix first and the left-hand number
                                // second.
                                dr = Module1.sv(tv, nt);
                            }
                        }
                        else
                        {
                            // left's cell fails both type tests, so the result is returned after a
                            // single axp(aos(1u)) call.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axp(Module1.aos(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.amd(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axp(Module1.aos(2u));
                                    Module1.axp(Module1.aos(1u));
                                    return ret;
                                }
                                dr = Module1.aza(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, with azd, sz, ama and azc as the helpers. Failures go through axq with aot
    /// arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcv(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.azd(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axq(Module1.aot(2u));
                                    Module1.axq(Module1.aot(2u));
                                    Module1.axq(Module1.aot(1u));
                                    return ret;
                                }
                                // sz is called with the matrix from right first.
                                dr = Module1.sz(tv, nt);
                            }
                        }
                        else
                        {
                            // A left cell of any other kind stops the walk after one axq call with
                            // aot(1u).
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axq(Module1.aot(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.ama(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axq(Module1.aot(2u));
                                    Module1.axq(Module1.aot(1u));
                                    return ret;
                                }
                                dr = Module1.azc(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl; its helpers are azf, td, alx and aze, and failures call axr with aou
    /// arguments.
    /// </summary>
    internal static Lorrevex.MatVal bcz(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.azf(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axr(Module1.aou(2u));
                                    Module1.axr(Module1.aou(2u));
                                    Module1.axr(Module1.aou(1u));
                                    return ret;
                                }
                                // td takes the right-hand matrix before the left-hand number.
                                dr = Module1.td(tv, nt);
                            }
                        }
                        else
                        {
                            // If left's cell is neither kind, axr(aou(1u)) runs once and the
                            // partial result is returned.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axr(Module1.aou(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.alx(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axr(Module1.aou(2u));
                                    Module1.axr(Module1.aou(1u));
                                    return ret;
                                }
                                dr = Module1.aze(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, built on azh, th, alu and azg. Failures call axs with aov arguments.
    /// </summary>
    internal static Lorrevex.MatVal bdd(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.azh(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axs(Module1.aov(2u));
                                    Module1.axs(Module1.aov(2u));
                                    Module1.axs(Module1.aov(1u));
                                    return ret;
                                }
                                // th receives the matrix from right first and the number from left
                                // second.
                                dr = Module1.th(tv, nt);
                            }
                        }
                        else
                        {
                            // A left cell of any other kind ends the walk after a single
                            // axs(aov(1u)) call.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axs(Module1.aov(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.alu(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axs(Module1.aov(2u));
                                    Module1.axs(Module1.aov(1u));
                                    return ret;
                                }
                                dr = Module1.azg(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Same walk as bbl, using azj, tl, alr and azi. Failures go through axt with aow arguments.
    /// </summary>
    internal static Lorrevex.MatVal bdh(Lorrevex.MatVal left, Lorrevex.MatVal right)
    {
        int cndx, rndx;
        object dr, ins;
        Lorrevex.MatVal mv;
        Lorrevex.NumVal nt;
        int off;
        int cnt = left.Data.m_rows;
        off = left.Data.m_cols;
        Lorrevex.MatVal tv;
        Lorrevex.NumVal bv;
        Lorrevex.MatVal sv;
        Lorrevex.NumVal dn;
        object iv;
        Lorrevex.MatVal ret = new Lorrevex.MatVal(cnt, off);
        rndx = 0;
        if (0 < off)
        {
            do
            {
                cndx = 0;
                if (0 < cnt)
                {
                    do
                    {
                        ins = right.GetAt(cndx, rndx);
                        iv = left.GetAt(cndx, rndx);
                        nt = iv as Lorrevex.NumVal;
                        if (nt is not null)
                        {
                            if ((dn = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.azj(nt, dn);
                            }
                            else
                            {
                                if ((tv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axt(Module1.aow(2u));
                                    Module1.axt(Module1.aow(2u));
                                    Module1.axt(Module1.aow(1u));
                                    return ret;
                                }
                                // tl is handed the matrix first, although the number came from the
                                // left operand.
                                dr = Module1.tl(tv, nt);
                            }
                        }
                        else
                        {
                            // left's cell fails both type tests, so one axt(aow(1u)) call precedes
                            // the early return.
                            if ((mv = iv as Lorrevex.MatVal) is null)
                            {
                                Module1.axt(Module1.aow(1u));
                                return ret;
                            }
                            if ((bv = ins as Lorrevex.NumVal) is not null)
                            {
                                dr = Module1.alr(mv, bv);
                            }
                            else
                            {
                                if ((sv = ins as Lorrevex.MatVal) is null)
                                {
                                    Module1.axt(Module1.aow(2u));
                                    Module1.axt(Module1.aow(1u));
                                    return ret;
                                }
                                dr = Module1.azi(mv, sv);
                            }
                        }

                        ret.SetAt(cndx, rndx, dr);
                        cndx = cndx + 1;
                    }
                    while (cndx < cnt);
                }
                rndx = rndx + 1;
            }
            while (rndx < off);
        }

        return ret;
    }

    /// <summary>
    /// Returns true only when v is a Lorrevex.MatVal or a subclass of it. Null and every other type
    /// give false.
    /// </summary>
    internal static bool bdl(object v)
    {
        bool ret;
        if (v as Lorrevex.MatVal is not null)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Tries to view v as a MatVal. On success it stores the matrix in ret and returns true.
    /// Otherwise it returns false and leaves ret exactly as the caller passed it.
    /// </summary>
    internal static bool bdm(object v, ref Elveno.Error.s test, ref Lorrevex.MatVal ret)
    {
        Lorrevex.MatVal matrix = v as Lorrevex.MatVal;
        if (matrix is null)
        {
            return false;
        }
        ret = matrix;
        return true;
    }
    internal static void bdn(NotCopyable* value)
    {
    }

    /// <summary>
    /// Writes r into the first eight bytes at value and i into the next eight, then returns value
    /// so calls can be nested. value must point to at least 16 writable bytes.
    /// </summary>
    internal static Elveno.Managed.mcComplex* bdo(Elveno.Managed.mcComplex* value, double r, double i)
    {
        *(double*)value = r;
        *(double*)((byte*)value + 8) = i;
        return value;
    }

    /// <summary>
    /// Copies both eight-byte doubles from source to target and returns target. Each half is read
    /// just before it is written, so passing the same pointer twice leaves the value unchanged.
    /// </summary>
    internal static Elveno.Managed.mcComplex* bdp(Elveno.Managed.mcComplex* target, Elveno.Managed.mcComplex* source)
    {
        *(double*)target = *(double*)source;
        *(double*)((byte*)target + 8) = *(double*)((byte*)source + 8);
        return target;
    }
    /// <summary>
    /// Zeroes both doubles, so a later read of either half through bdp or a direct cast gives 0.0.
    /// </summary>
    internal static void bds(Elveno.Managed.mcComplex* value)
    {
        *(double*)value = 0.0;
        *(double*)((byte*)value + 8) = 0.0;
    }

    /// <summary>
    /// Serves as an exception filter. It returns 0 for every exception record whose code differs
    /// from the constant below, so those exceptions keep looking for another handler.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
    internal static int CxxExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* pExcRec = pExPtrs->ExceptionRecord;
        // Only this single exception code is handled; every other code leaves the filter without
        // touching any state.
        if (pExcRec->ExceptionCode != 0xE06D7363)
        {
            return 0;
        }

        *__current_exception() = pExcRec;
        *__current_exception_context() = pExPtrs->ContextRecord;
        // Before terminate is called, the record and the context are stored through
        // __current_exception and __current_exception_context, so those slots hold this exception
        // when terminate runs.
        terminate();
        // Reached only if terminate returns, in which case the filter reports 0, as in the
        // non-matching case.
        return 0;
    }

    /// <summary>
    /// Never returns. It wraps both the exception that made the load fail and the one raised while
    /// handling it. Cleanup calls it and may pass null as nestedException.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws a ModuleLoadException carrying errorMessage. The overload below also keeps
    /// innerException as the cause.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the module uninitializer's handler list; RegisterUnloadEvents uses it for
    /// DomainUnload.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        // Passes handler on to the shared _ModuleUninitializer instance. No null or duplicate
        // check happens here.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static Guid GuidFromNative(_GUID* guid)
    {
        byte* bytes = (byte*)guid;
        // Reads the 16 bytes at guid as a four-byte value at offset 0, two two-byte values at
        // offsets 4 and 6, and eight single bytes at offsets 8 through 15, in the order the Guid
        // constructor takes them. The multi-byte fields are read in the machine's byte order.
        Guid ret = new Guid(*(uint*)bytes, *(ushort*)(bytes + 4), *(ushort*)(bytes + 6), bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15]);
        return ret;
    }

    /// <summary>
    /// Returns false when __scrt_native_dllmain_reason is 0 or 1, and true for every other value,
    /// including any value the switch does not name.
    /// </summary>
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint e = Module1.__scrt_native_dllmain_reason;
        bool ret;
        switch (e)
        {
        case 0:
        case 1:
        {
            ret = false;
            break;
        }
        default:
        {
            ret = true;
            break;
        }
        }

        return ret;
    }

    [SecuritySafeCritical]
    internal static int KeepAliveCallback(void* cookie)
    {
        // cookie is ignored. GC.KeepAlive is called on a boxed constant, and the callback always
        // reports 0.
        GC.KeepAlive(0x7FFFFFFF);
        return 0;
    }

    [SecuritySafeCritical]
    internal static bool IsInitializationNeeded()
    {
        int ret;
        // && binds tighter than ||. The test is (CheckManagedStartup() and not ManagedStartupDone)
        // or (CheckNativeStartup() and not NativeStartupDone and startup state 0).
        if (Module1.CheckManagedStartup() && !Module1.ManagedStartupDone || Module1.CheckNativeStartup() && !Module1.NativeStartupDone && Module1.__scrt_current_native_startup_state is 0)
        {
            // Either half of the condition is enough. For example, if ManagedStartupDone is true
            // but CheckNativeStartup is true, NativeStartupDone is false and the native state is
            // 0, the result is still 1.
            ret = 1;
        }
        else
        {
            ret = 0;
        }

        // The int holds only 1 or 0 here, so the comparison turns it back into the same truth
        // value.
        return ret is not 0;
    }

    internal static bool IsLoadComplete()
    {
        // Reports the LoadComplete flag as it stands; nothing in this class sets it.
        return Module1.LoadComplete;
    }

    internal static void ResetInitialized()
    {
        // After this reset, DomainUnload does nothing until initialized becomes nonzero again.
        Module1.initialized = 0;
    }

    internal static void ResetUninitialized()
    {
        // Setting uninitialized back to 0 lets the next DomainUnload that finds initialized
        // nonzero win the exchange and run the cleanup again.
        Module1.uninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        // Clears isDefaultDomain only; no other flag or counter changes.
        Module1.isDefaultDomain = false;
    }

    internal static void ResetShutdownProgress()
    {
        // Zeroes ShutdownProgress alone; the other three progress counters keep their values until
        // their own Reset method runs.
        Module1.ShutdownProgress = 0;
    }

    internal static void ResetUnloadProgress()
    {
        // Zeroes UnloadProgress only.
        Module1.UnloadProgress = 0;
    }

    internal static void ResetInitProgress()
    {
        // Zeroes InitProgress only.
        Module1.InitProgress = 0;
    }

    internal static void ResetExitProgress()
    {
        // Zeroes ExitProgress only.
        Module1.ExitProgress = 0;
    }

    [SecuritySafeCritical]
    internal static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* support)
    {
        // SetStringRoot receives this stage's message before RunDefaultAppDomainInit runs.
        Module1.SetStringRoot((StringRoot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        // The default-domain initialization starts only after SetStringRoot has returned, and
        // nothing else in this method follows it.
        Module1.RunDefaultAppDomainInit();
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        // Same pattern as InitializeDefaultAppDomain, then DomainUnload is registered to run on
        // module unload.
        Module1.SetStringRoot((StringRoot*)support, "The C++ module failed to load during registration for the unload events.\n");
        // A new EventHandler wrapping DomainUnload is handed to RegisterModuleUninitializer.
        // SetStringRoot runs first, so its message is set before the registration is attempted.
        Module1.RegisterModuleUninitializer(new EventHandler(Module1.DomainUnload));
    }

    [SecurityCritical]
    internal static void CallAppExitCallback()
    {
        // Forwards to _app_exit_callback. DomainUnload and Cleanup each call it once per decrement
        // of ModuleInitCount, whether or not the count reaches zero.
        Module1._app_exit_callback();
    }

    /// <summary>
    /// _exit_callback runs first and ManagedStartupDone is cleared for every caller. _cexit and the
    /// reset of the startup state happen only while CrtInitialized is set, and CrtInitialized is
    /// cleared with them, so this part runs at most once until CrtInitialized is set again.
    /// </summary>
    [SecurityCritical]
    internal static int NativeExitCallback(void* cookie)
    {
        // _exit_callback runs before this method changes any of the flags below.
        Module1._exit_callback();
        Module1.ManagedStartupDone = false;
        if (Module1.CrtInitialized)
        {
            Module1._cexit();
            // With the state back at 0 and NativeStartupDone cleared below, IsInitializationNeeded
            // can report true again whenever CheckNativeStartup does.
            Module1.__scrt_current_native_startup_state = 0;
            Module1.CrtInitialized = false;
        }

        // NativeStartupDone is cleared whether or not the _cexit branch ran.
        Module1.NativeStartupDone = false;
        // The result is 0 whichever branch ran.
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void DomainUnload(object sender, EventArgs e)
    {
        // Runs only while initialized is nonzero, and the exchange lets only the first caller that
        // sees uninitialized at 0 through. A repeated unload event therefore skips the decrement
        // and cleanup below. ResetInitialized and ResetUninitialized zero initialized and
        // uninitialized again.
        if (Module1.initialized != 0 && Interlocked.Exchange(ref Module1.uninitialized, 1) == 0)
        {
            // The result of the decrement is taken before CallAppExitCallback runs, so the
            // ReleaseStartupLockIfHeld decision rests on this call's own decrement. For example,
            // ModuleInitCount at 2 drops to 1 and only CallAppExitCallback runs, while
            // ModuleInitCount at 1 drops to 0 and both run.
            bool atZero = Interlocked.Decrement(ref Module1.ModuleInitCount) == 0;
            // CallAppExitCallback always runs before ReleaseStartupLockIfHeld, even when the count
            // does not reach zero.
            Module1.CallAppExitCallback();
            if (atZero)
            {
                Module1.ReleaseStartupLockIfHeld();
            }
        }
    }

    /// <summary>
    /// Same decrement-then-cleanup sequence as DomainUnload, but with no initialized/uninitialized
    /// guard. It runs after a load has already failed with innerException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void Cleanup(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
    {
        // The try also covers the decrement, so a throw from CallAppExitCallback or
        // ReleaseStartupLockIfHeld becomes a nested module load exception that carries
        // innerException.
        try
        {
            // Zero after the decrement means ReleaseStartupLockIfHeld also runs, after
            // CallAppExitCallback, exactly as in DomainUnload.
            bool atZero = Interlocked.Decrement(ref Module1.ModuleInitCount) == 0;
            Module1.CallAppExitCallback();
            if (atZero)
            {
                Module1.ReleaseStartupLockIfHeld();
            }
        }
        catch (Exception ex)
        {
            // ThrowNestedModuleLoadException always throws, so a failure inside the try never lets
            // Cleanup return normally, while a clean pass through the try does.
            Module1.ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            // This catches throws that are not Exception objects; ThrowNestedModuleLoadException
            // then gets null for the nested exception.
            Module1.ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Hands support to AllocStringRoot and returns the same pointer unchanged.
    /// </summary>
    [SecurityCritical]
    internal static CrtImplementationDetails.LanguageSupport* CreateLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        Module1.AllocStringRoot((StringRoot*)support);
        return support;
    }
}
