/*
 * Runs two-operand operations, each routed by operand shape and storage to a specific routine. The
 * vector entry points check that both MatVal arguments are single-column with equal row counts and
 * then hand the pair to a dispatcher further down. The scalar entry points build a new NumVal
 * through a by-reference call and raise an AppException when ip or rp comes out infinite. Each
 * MatVal dispatcher picks a per-element routine when either operand reports HasPtrs; otherwise it
 * picks one of four routines by whether each operand's m_iarr is null. The per-element routines
 * walk a's shape column by column, combine each pair of cells by their runtime types, and return
 * early when a cell is neither NumVal nor MatVal.
 */
using System;
using Lorrevex;
using Mpl.Run;

partial class Module1
{
    /// <summary>
    /// Accepts only two column vectors of the same length. For example, 3x1 with 3x1 passes, a 3x2
    /// first argument fails the first test with position 1, and 3x1 with 4x1 fails the size test.
    /// After the checks the pair goes to bac, which makes the storage-based choice.
    /// </summary>
    internal static MatVal aze(MatVal a, MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            // The number given to ft is the position of the operand that failed: 1 here, 2 in the
            // next test.
            ft("must be vector", 1);
        };
        if ((b.Data.m_cols != 1))
        {
            ft("must be vector", 2);
        };
        // Only row counts are compared here; the column counts were tested separately just above.
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            // The position is UInt32.MaxValue rather than 1 or 2, because the mismatch concerns
            // both operands rather than one.
            ft("array size mismatch", UInt32.MaxValue);
        };
        return bac(a, b);
    }

    /// <summary>
    /// Creates a new NumVal and passes its Data by reference to gp together with a's and b's Data.
    /// It then inspects that same field before returning c, so callers never get back a value with
    /// an infinite part unless AppException.Raise returns normally.
    /// </summary>
    internal static NumVal azf(NumVal a, NumVal b)
    {
        NumVal c = new NumVal();
        gp(ref c.Data, ref a.Data, ref b.Data);
        // Views c.Data through a read-only reference, so the test below sees the field as it
        // stands after gp returns.
        ref readonly num_val value = ref c.Data;
        // Rejects the value when either ip or rp is positive or negative infinity. NaN is not an
        // infinity, so a NaN part passes this test. The non-short-circuit | evaluates both tests,
        // which does not change the outcome.
        if ((Double.IsInfinity(value.ip) | Double.IsInfinity(value.rp)))
        {
            AppException.Raise("floating point error");
        };
        return c;
    }

    /// <summary>
    /// Applies the same column-vector and equal-length checks as aze, then hands the checked pair
    /// to bad instead of bac.
    /// </summary>
    internal static MatVal azg(MatVal a, MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            ft("must be vector", 1);
        };
        if ((b.Data.m_cols != 1))
        {
            ft("must be vector", 2);
        };
        // Here too, only the row counts are compared, and the position argument is
        // UInt32.MaxValue.
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            ft("array size mismatch", UInt32.MaxValue);
        };
        return bad(a, b);
    }

    /// <summary>
    /// Same steps as azf, with gn making the call on the three Data fields, followed by the same
    /// infinity test.
    /// </summary>
    internal static NumVal azh(NumVal a, NumVal b)
    {
        NumVal c = new NumVal();
        gn(ref c.Data, ref a.Data, ref b.Data);
        ref readonly num_val value = ref c.Data;
        // An infinite ip or rp raises the same "floating point error" as in azf.
        if ((Double.IsInfinity(value.ip) | Double.IsInfinity(value.rp)))
        {
            AppException.Raise("floating point error");
        };
        return c;
    }

    /// <summary>
    /// Third vector entry point. It makes the same three checks in the same order and hands the
    /// pair to bae.
    /// </summary>
    internal static MatVal azi(MatVal a, MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            ft("must be vector", 1);
        };
        if ((b.Data.m_cols != 1))
        {
            ft("must be vector", 2);
        };
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            ft("array size mismatch", UInt32.MaxValue);
        };
        return bae(a, b);
    }

    /// <summary>
    /// Same steps as azf and azh, with gm as the call that receives c.Data, a.Data and b.Data.
    /// </summary>
    internal static NumVal azj(NumVal a, NumVal b)
    {
        NumVal c = new NumVal();
        gm(ref c.Data, ref a.Data, ref b.Data);
        ref readonly num_val value = ref c.Data;
        // The guard is the same as in the other two scalar paths, so all three scalar entry points
        // reject infinities in the same way.
        if ((Double.IsInfinity(value.ip) | Double.IsInfinity(value.rp)))
        {
            AppException.Raise("floating point error");
        };
        return c;
    }

    /// <summary>
    /// Selects one of five routines for the pair. If either operand has HasPtrs set, the pair goes
    /// to baf. Otherwise the m_iarr fields decide: both null goes to ajg, only b's set goes to bag,
    /// only a's set goes to bah, and both set goes to bai. The shapes of a and b are not checked
    /// here.
    /// </summary>
    internal static MatVal azk(MatVal a, MatVal b)
    {
        // Both operands must lack HasPtrs to reach the four m_iarr routes; one operand with
        // HasPtrs is enough to send the pair to the per-element routine.
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                // With a's m_iarr null, b's m_iarr alone chooses between the two remaining
                // routines.
                if ((b.m_iarr == null))
                {
                    return ajg(a, b);
                }
                else
                {
                    return bag(a, b);
                };
            }
            else
            {
                // With a's m_iarr set, the same test on b chooses between the last two routines.
                if ((b.m_iarr == null))
                {
                    return bah(a, b);
                }
                else
                {
                    return bai(a, b);
                };
            };
        }
        else
        {
            return baf(a, b);
        };
    }

    /// <summary>
    /// Uses the same four-way selection as azk. The m_iarr routes are aji, bak, bal and bam, in the
    /// order both null, only b set, only a set, both set; baj handles pairs where either operand
    /// has HasPtrs.
    /// </summary>
    internal static MatVal azl(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aji(a, b);
                }
                else
                {
                    return bak(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bal(a, b);
                }
                else
                {
                    return bam(a, b);
                };
            };
        }
        else
        {
            // baj reads both operands cell by cell through GetAt.
            return baj(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajk, bao, bap and baq, with ban as the HasPtrs route.
    /// </summary>
    internal static MatVal azm(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajk(a, b);
                }
                else
                {
                    return bao(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bap(a, b);
                }
                else
                {
                    return baq(a, b);
                };
            };
        }
        else
        {
            // ban is the per-element routine defined below for this dispatcher.
            return ban(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajm, bas, bat and bau, with bar handling any operand that has
    /// HasPtrs.
    /// </summary>
    internal static MatVal azn(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajm(a, b);
                }
                else
                {
                    return bas(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bat(a, b);
                }
                else
                {
                    return bau(a, b);
                };
            };
        }
        else
        {
            return bar(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajo, baw, bax and bay, with bav as the per-element fallback.
    /// </summary>
    internal static MatVal azo(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajo(a, b);
                }
                else
                {
                    return baw(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bax(a, b);
                }
                else
                {
                    return bay(a, b);
                };
            };
        }
        else
        {
            return bav(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajq, bba, bbb and bbc, with baz as the HasPtrs route.
    /// </summary>
    internal static MatVal azp(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajq(a, b);
                }
                else
                {
                    return bba(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbb(a, b);
                }
                else
                {
                    return bbc(a, b);
                };
            };
        }
        else
        {
            return baz(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajs, bbe, bbf and bbg, with bbd as the HasPtrs route.
    /// </summary>
    internal static MatVal azq(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajs(a, b);
                }
                else
                {
                    return bbe(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbf(a, b);
                }
                else
                {
                    return bbg(a, b);
                };
            };
        }
        else
        {
            return bbd(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over aju, bbi, bbj and bbk, with bbh as the HasPtrs route.
    /// </summary>
    internal static MatVal azr(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aju(a, b);
                }
                else
                {
                    return bbi(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbj(a, b);
                }
                else
                {
                    return bbk(a, b);
                };
            };
        }
        else
        {
            return bbh(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajw, bbm, bbn and bbo, with bbl as the HasPtrs route.
    /// </summary>
    internal static MatVal azs(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajw(a, b);
                }
                else
                {
                    return bbm(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbn(a, b);
                }
                else
                {
                    return bbo(a, b);
                };
            };
        }
        else
        {
            return bbl(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ajy, bbq, bbr and bbs, with bbp as the HasPtrs route.
    /// </summary>
    internal static MatVal azt(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ajy(a, b);
                }
                else
                {
                    return bbq(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbr(a, b);
                }
                else
                {
                    return bbs(a, b);
                };
            };
        }
        else
        {
            return bbp(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over aka, bbu, bbv and bbw, with bbt as the HasPtrs route.
    /// </summary>
    internal static MatVal azu(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aka(a, b);
                }
                else
                {
                    return bbu(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbv(a, b);
                }
                else
                {
                    return bbw(a, b);
                };
            };
        }
        else
        {
            return bbt(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over akc, bby, bbz and bca, with bbx as the HasPtrs route.
    /// </summary>
    internal static MatVal azv(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return akc(a, b);
                }
                else
                {
                    return bby(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bbz(a, b);
                }
                else
                {
                    return bca(a, b);
                };
            };
        }
        else
        {
            return bbx(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ake, bcc, bcd and bce, with bcb as the HasPtrs route.
    /// </summary>
    internal static MatVal azw(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ake(a, b);
                }
                else
                {
                    return bcc(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bcd(a, b);
                }
                else
                {
                    return bce(a, b);
                };
            };
        }
        else
        {
            return bcb(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over akg, bcg, bch and bci, with bcf as the HasPtrs route.
    /// </summary>
    internal static MatVal azx(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return akg(a, b);
                }
                else
                {
                    return bcg(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bch(a, b);
                }
                else
                {
                    return bci(a, b);
                };
            };
        }
        else
        {
            return bcf(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over aki, bck, bcl and bcm, with bcj as the HasPtrs route.
    /// </summary>
    internal static MatVal azy(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aki(a, b);
                }
                else
                {
                    return bck(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bcl(a, b);
                }
                else
                {
                    return bcm(a, b);
                };
            };
        }
        else
        {
            return bcj(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over akk, bco, bcp and bcq, with bcn as the HasPtrs route.
    /// </summary>
    internal static MatVal azz(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return akk(a, b);
                }
                else
                {
                    return bco(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bcp(a, b);
                }
                else
                {
                    return bcq(a, b);
                };
            };
        }
        else
        {
            return bcn(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over akm, bcs, bct and bcu, with bcr as the HasPtrs route.
    /// </summary>
    internal static MatVal baa(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return akm(a, b);
                }
                else
                {
                    return bcs(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bct(a, b);
                }
                else
                {
                    return bcu(a, b);
                };
            };
        }
        else
        {
            return bcr(a, b);
        };
    }

    /// <summary>
    /// Same selection pattern, over ako, bcw, bcx and bcy, with bcv as the HasPtrs route.
    /// </summary>
    internal static MatVal bab(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return ako(a, b);
                }
                else
                {
                    return bcw(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bcx(a, b);
                }
                else
                {
                    return bcy(a, b);
                };
            };
        }
        else
        {
            return bcv(a, b);
        };
    }

    /// <summary>
    /// The dispatcher reached from aze, so on that path both operands are already known to be
    /// column vectors of equal length. It selects akq, bda, bdb or bdc by m_iarr, or bcz when
    /// either operand has HasPtrs.
    /// </summary>
    internal static MatVal bac(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return akq(a, b);
                }
                else
                {
                    return bda(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bdb(a, b);
                }
                else
                {
                    return bdc(a, b);
                };
            };
        }
        else
        {
            return bcz(a, b);
        };
    }

    /// <summary>
    /// The dispatcher reached from azg after its vector checks. It selects aks, bde, bdf or bdg by
    /// m_iarr, with bdd as the HasPtrs route.
    /// </summary>
    internal static MatVal bad(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aks(a, b);
                }
                else
                {
                    return bde(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bdf(a, b);
                }
                else
                {
                    return bdg(a, b);
                };
            };
        }
        else
        {
            return bdd(a, b);
        };
    }

    /// <summary>
    /// The dispatcher reached from azi after its vector checks. It selects aku, bdi, bdj or bdk by
    /// m_iarr, with bdh as the HasPtrs route.
    /// </summary>
    internal static MatVal bae(MatVal a, MatVal b)
    {
        if (((!a.HasPtrs) && (!b.HasPtrs)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aku(a, b);
                }
                else
                {
                    return bdi(a, b);
                };
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return bdj(a, b);
                }
                else
                {
                    return bdk(a, b);
                };
            };
        }
        else
        {
            return bdh(a, b);
        };
    }

    /// <summary>
    /// Builds a new matrix shaped like a and fills it cell by cell. Columns run in the outer loop
    /// and rows in the inner, so a 2x3 a is visited (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). Two
    /// NumVals go to axv, a NumVal with a MatVal goes to qh, a MatVal with a NumVal goes to aoa,
    /// and two MatVals go to axu. Sizes are never compared, so b must accept every index that is
    /// valid for a.
    /// </summary>
    internal static MatVal baf(MatVal a, MatVal b)
    {
        // The shape comes from a alone; b's m_rows and m_cols are not read.
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                // Cells are fetched as object because a cell may hold either a NumVal or a nested
                // MatVal; the branches below test for exactly those two types. b's cell is read
                // before a's on every pass.
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                // The branch is chosen on the left cell's type first, and then on the right cell's
                // type.
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = axv(leftNum, rightNum);
                    }
                    else
                    {
                        // A right cell of any other type, including null, ends the walk. awz is
                        // called with aoc results, and the partly filled result is returned, so
                        // cells not yet reached stay as the MatVal constructor left them.
                        if (!(right is MatVal rightMat))
                        {
                            awz(aoc(2));
                            awz(aoc(2));
                            awz(aoc(1));
                            return result;
                        };
                        // The matrix goes in the first slot and the scalar in the second, the
                        // reverse of the left-right order of the cells.
                        value = qh(rightMat, leftNum);
                    };
                }
                else
                {
                    // A left cell that is neither NumVal nor MatVal stops the walk at once with
                    // aoc(1), before the right cell's type is tested.
                    if (!(left is MatVal leftMat))
                    {
                        awz(aoc(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        // For a matrix on the left and a scalar on the right, the arguments keep
                        // their cell order.
                        value = aoa(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            awz(aoc(2));
                            awz(aoc(1));
                            return result;
                        };
                        // When both cells are MatVal, the pair is combined by axu and the returned
                        // value is stored as the cell.
                        value = axu(leftMat, rightMat);
                    };
                };
                // Only cells reached before any early return are written.
                result.SetAt(row, col, value);
            };
        };
        // With zero rows or zero columns, neither loop runs and the empty matrix is returned as
        // constructed.
        return result;
    }

    /// <summary>
    /// Same column-major walk as baf, with a different set of routines. Two NumVals go to axx, a
    /// scalar with a matrix goes to ql with the matrix first, a matrix with a scalar goes to anx,
    /// and two matrices go to axw. A cell of any other type goes through aod and axa before the
    /// early return.
    /// </summary>
    internal static MatVal baj(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = axx(leftNum, rightNum);
                    }
                    else
                    {
                        // If the right cell is neither NumVal nor MatVal, the partly built result
                        // comes back at once.
                        if (!(right is MatVal rightMat))
                        {
                            axa(aod(2));
                            axa(aod(2));
                            axa(aod(1));
                            return result;
                        };
                        value = ql(rightMat, leftNum);
                    };
                }
                else
                {
                    // The left cell's type is tested before any work is done on the right cell.
                    if (!(left is MatVal leftMat))
                    {
                        axa(aod(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = anx(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axa(aod(2));
                            axa(aod(1));
                            return result;
                        };
                        value = axw(leftMat, rightMat);
                    };
                };
                // Each result cell is indexed by the same row and column as its inputs.
                result.SetAt(row, col, value);
            };
        };
        return result;
    }

    /// <summary>
    /// Same column-major walk as baf. Two NumVals go to axz, a scalar with a matrix goes to qp with
    /// the matrix first, a matrix with a scalar goes to anu, and two MatVals go to axy. A cell of
    /// any other type goes through aoe and axb, and the walk ends early.
    /// </summary>
    internal static MatVal ban(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = axz(leftNum, rightNum);
                    }
                    else
                    {
                        // An unrecognised right cell returns the partial result; no further rows
                        // or columns are visited.
                        if (!(right is MatVal rightMat))
                        {
                            axb(aoe(2));
                            axb(aoe(2));
                            axb(aoe(1));
                            return result;
                        };
                        value = qp(rightMat, leftNum);
                    };
                }
                else
                {
                    // Position 1 is given to aoe when the left cell is the one of unknown type.
                    if (!(left is MatVal leftMat))
                    {
                        axb(aoe(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = anu(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axb(aoe(2));
                            axb(aoe(1));
                            return result;
                        };
                        value = axy(leftMat, rightMat);
                    };
                };
                // The result keeps a's dimensions even when b is larger.
                result.SetAt(row, col, value);
            };
        };
        return result;
    }

    /// <summary>
    /// Same walk as baf. NumVal pairs go to ayb, a scalar with a matrix goes to qt with the matrix
    /// first, a matrix with a scalar goes to anr, and MatVal pairs go to aya. A cell of any other
    /// type is handled through aof and axc, followed by an early return.
    /// </summary>
    internal static MatVal bar(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = ayb(leftNum, rightNum);
                    }
                    else
                    {
                        // A right cell of any other type stops the loop and returns result as
                        // filled so far.
                        if (!(right is MatVal rightMat))
                        {
                            axc(aof(2));
                            axc(aof(2));
                            axc(aof(1));
                            return result;
                        };
                        value = qt(rightMat, leftNum);
                    };
                }
                else
                {
                    // An unknown left cell ends processing here, with position 1 given to aof.
                    if (!(left is MatVal leftMat))
                    {
                        axc(aof(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = anr(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axc(aof(2));
                            axc(aof(1));
                            return result;
                        };
                        value = aya(leftMat, rightMat);
                    };
                };
                // Stores the combined value at the same coordinates it was read from.
                result.SetAt(row, col, value);
            };
        };
        return result;
    }

    /// <summary>
    /// Same walk as baf. NumVal pairs go to ayd, a scalar with a matrix goes to qx with the matrix
    /// first, a matrix with a scalar goes to ano, and MatVal pairs go to ayc. A cell of any other
    /// type goes through aog and axd before the early return.
    /// </summary>
    internal static MatVal bav(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = ayd(leftNum, rightNum);
                    }
                    else
                    {
                        // If the right cell has an unexpected type, the partly filled matrix is
                        // returned immediately.
                        if (!(right is MatVal rightMat))
                        {
                            axd(aog(2));
                            axd(aog(2));
                            axd(aog(1));
                            return result;
                        };
                        value = qx(rightMat, leftNum);
                    };
                }
                else
                {
                    // An unexpected left cell type stops the walk immediately, with position 1
                    // given to aog.
                    if (!(left is MatVal leftMat))
                    {
                        axd(aog(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = ano(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axd(aog(2));
                            axd(aog(1));
                            return result;
                        };
                        value = ayc(leftMat, rightMat);
                    };
                };
                result.SetAt(row, col, value);
            };
        };
        // Reached only when every cell of a's shape has been processed without an unknown type.
        return result;
    }

    /// <summary>
    /// Same walk as baf. NumVal pairs go to ayf, a scalar with a matrix goes to rb with the matrix
    /// first, a matrix with a scalar goes to anl, and MatVal pairs go to aye. A cell of any other
    /// type goes through aoh and axe before the early return.
    /// </summary>
    internal static MatVal baz(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = ayf(leftNum, rightNum);
                    }
                    else
                    {
                        // A right cell of any type other than NumVal or MatVal ends the walk here.
                        if (!(right is MatVal rightMat))
                        {
                            axe(aoh(2));
                            axe(aoh(2));
                            axe(aoh(1));
                            return result;
                        };
                        value = rb(rightMat, leftNum);
                    };
                }
                else
                {
                    // An unexpected left cell type ends the walk with position 1 given to aoh.
                    if (!(left is MatVal leftMat))
                    {
                        axe(aoh(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = anl(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axe(aoh(2));
                            axe(aoh(1));
                            return result;
                        };
                        value = aye(leftMat, rightMat);
                    };
                };
                result.SetAt(row, col, value);
            };
        };
        return result;
    }

    /// <summary>
    /// Same walk as baf. NumVal pairs go to ayh, a scalar with a matrix goes to rf with the matrix
    /// first, a matrix with a scalar goes to ani, and MatVal pairs go to ayg. A cell of any other
    /// type goes through aoi and axf before the early return.
    /// </summary>
    internal static MatVal bbd(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = ayh(leftNum, rightNum);
                    }
                    else
                    {
                        // The right cell is checked for MatVal only after it has failed the NumVal
                        // test.
                        if (!(right is MatVal rightMat))
                        {
                            axf(aoi(2));
                            axf(aoi(2));
                            axf(aoi(1));
                            return result;
                        };
                        value = rf(rightMat, leftNum);
                    };
                }
                else
                {
                    // An unexpected left cell type ends the walk with position 1 given to aoi.
                    if (!(left is MatVal leftMat))
                    {
                        axf(aoi(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = ani(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axf(aoi(2));
                            axf(aoi(1));
                            return result;
                        };
                        value = ayg(leftMat, rightMat);
                    };
                };
                result.SetAt(row, col, value);
            };
        };
        return result;
    }

    /// <summary>
    /// Same walk as baf. NumVal pairs go to ayj, a scalar with a matrix goes to rj with the matrix
    /// first, a matrix with a scalar goes to anf, and MatVal pairs go to ayi. A cell of any other
    /// type goes through aoj and axg before the early return.
    /// </summary>
    internal static MatVal bbh(MatVal a, MatVal b)
    {
        Int32 rows = (a.Data).m_rows;
        Int32 cols = (a.Data).m_cols;
        MatVal result = new MatVal(rows, cols);
        for (Int32 col = 0; col < cols; col++)
        {
            for (Int32 row = 0; row < rows; row++)
            {
                object right = b.GetAt(row, col);
                object left = a.GetAt(row, col);
                object value;
                if (left is NumVal leftNum)
                {
                    if (right is NumVal rightNum)
                    {
                        value = ayj(leftNum, rightNum);
                    }
                    else
                    {
                        // An unrecognised right cell type ends the walk and returns result with
                        // any unvisited cells left as constructed.
                        if (!(right is MatVal rightMat))
                        {
                            axg(aoj(2));
                            axg(aoj(2));
                            axg(aoj(1));
                            return result;
                        };
                        value = rj(rightMat, leftNum);
                    };
                }
                else
                {
                    // An unexpected left cell type ends the walk with position 1 given to aoj.
                    if (!(left is MatVal leftMat))
                    {
                        axg(aoj(1));
                        return result;
                    };
                    if (right is NumVal rightNum)
                    {
                        value = anf(leftMat, rightNum);
                    }
                    else
                    {
                        if (!(right is MatVal rightMat))
                        {
                            axg(aoj(2));
                            axg(aoj(1));
                            return result;
                        };
                        value = ayi(leftMat, rightMat);
                    };
                };
                result.SetAt(row, col, value);
            };
        };
        // The finished matrix always has a's row and column counts.
        return result;
    }
}
