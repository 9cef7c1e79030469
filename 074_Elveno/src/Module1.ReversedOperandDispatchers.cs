/*
 * Routes two-operand operations on NumVal scalars and MatVal matrices to routines chosen by
 * operand kind and storage. The scalar entry points pass their operands to the kernels in reversed
 * order, b before a, and reject a result that has an infinite part. The vector entry points
 * require single-column inputs before handing off to a matrix dispatcher. Each matrix-by-matrix
 * dispatcher picks one of four routines from which operands carry an m_iarr array, unless either
 * operand HasPtrs, in which case a per-element routine such as aqn takes over. Each
 * matrix-by-scalar dispatcher branches the same way on the matrix and also on whether the scalar's
 * ip is zero.
 */
using Mpl;
using Mpl.Run;
using Lorrevex;

internal partial class Module1
{
  /// <summary>
  /// Creates a fresh result and lets hy fill it, with b passed before a. The kernel therefore sees
  /// the operands in the reverse of this method's parameter order. anv, any and aob repeat this
  /// pattern with other kernels.
  /// </summary>
  internal static NumVal ans(NumVal a, NumVal b)
  {
    NumVal n = new NumVal();
    Module1.hy(ref n.Data, ref b.Data, ref a.Data);
    num_val num_val = n.Data;
    // The result is rejected only when its ip or rp part is infinite. For example, an rp of
    // double.PositiveInfinity raises "floating point error", while any other value, NaN included,
    // is returned unchanged.
    bool flag = double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp);
    if (flag)
    {
      AppException.Raise("floating point error");
    } /* end if */
    return n;
  }

  /// <summary>
  /// Requires both arguments to be single columns (m_cols of 1) of equal m_rows before delegating
  /// to aqh. For example, a 3×1 and a 4×1 pass both column checks but fail the row comparison.
  /// </summary>
  internal static MatVal ant(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
    {
      // a is reported with 1u and b with 2u, matching their order as parameters here.
      Module1.ft("must be vector", 1u);
    } /* end if */
    if (b.Data.m_cols != 1)
    {
      Module1.ft("must be vector", 2u);
    } /* end if */
    bool flag = a.Data.m_rows != b.Data.m_rows;
    if (flag)
    {
      // 4294967295u is uint.MaxValue, so a length mismatch is reported with neither the 1 nor the
      // 2 used when a single operand is at fault.
      Module1.ft("array size mismatch", 4294967295u);
    } /* end if */
    // aqh receives the operands in the same order this method got them, and dispatches on HasPtrs
    // and m_iarr.
    return Module1.aqh(a, b);
  }

  /// <summary>
  /// Vector-by-scalar counterpart of ant: only a must be a single column, and the scalar b is
  /// handed to aqi unchanged.
  /// </summary>
  internal static MatVal anu(MatVal a, NumVal b)
  {
    bool flag = a.Data.m_cols != 1;
    if (flag)
    {
      // aoe(1u) evaluates to 3 - 1 = 2, so the column error names position 2 for a, unlike ant,
      // which passes 1u directly for a.
      uint i = Module1.aoe(1u);
      Module1.ft("must be vector", i);
    } /* end if */
    return Module1.aqi(a, b);
  }

  /// <summary>
  /// Same shape as ans, using ie as the kernel, again with b passed before a.
  /// </summary>
  internal static NumVal anv(NumVal a, NumVal b)
  {
    NumVal n = new NumVal();
    Module1.ie(ref n.Data, ref b.Data, ref a.Data);
    num_val num_val = n.Data;
    bool flag = double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp);
    if (flag)
    {
      AppException.Raise("floating point error");
    } /* end if */
    return n;
  }

  /// <summary>
  /// Same column and length checks as ant, delegating to aqj instead.
  /// </summary>
  internal static MatVal anw(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
    {
      Module1.ft("must be vector", 1u);
    } /* end if */
    if (b.Data.m_cols != 1)
    {
      Module1.ft("must be vector", 2u);
    } /* end if */
    bool flag = a.Data.m_rows != b.Data.m_rows;
    if (flag)
    {
      Module1.ft("array size mismatch", 4294967295u);
    } /* end if */
    return Module1.aqj(a, b);
  }

  /// <summary>
  /// Like anu, but the reported position comes from aod(1u), which is also 2, and the work goes to
  /// aqk.
  /// </summary>
  internal static MatVal anx(MatVal a, NumVal b)
  {
    bool flag = a.Data.m_cols != 1;
    if (flag)
    {
      uint i = Module1.aod(1u);
      Module1.ft("must be vector", i);
    } /* end if */
    return Module1.aqk(a, b);
  }

  /// <summary>
  /// Scalar form using ig, with the operands reversed and the same infinity check as ans.
  /// </summary>
  internal static NumVal any(NumVal a, NumVal b)
  {
    NumVal n = new NumVal();
    Module1.ig(ref n.Data, ref b.Data, ref a.Data);
    num_val num_val = n.Data;
    bool flag = double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp);
    if (flag)
    {
      AppException.Raise("floating point error");
    } /* end if */
    return n;
  }

  /// <summary>
  /// Same column and length checks as ant; aql does the combining.
  /// </summary>
  internal static MatVal anz(MatVal a, MatVal b)
  {
    if (a.Data.m_cols != 1)
    {
      Module1.ft("must be vector", 1u);
    } /* end if */
    if (b.Data.m_cols != 1)
    {
      Module1.ft("must be vector", 2u);
    } /* end if */
    bool flag = a.Data.m_rows != b.Data.m_rows;
    if (flag)
    {
      Module1.ft("array size mismatch", 4294967295u);
    } /* end if */
    return Module1.aql(a, b);
  }

  /// <summary>
  /// Reports position aoc(1u) = 2 when a is not a single column, then defers to aqm.
  /// </summary>
  internal static MatVal aoa(MatVal a, NumVal b)
  {
    bool flag = a.Data.m_cols != 1;
    if (flag)
    {
      uint i = Module1.aoc(1u);
      Module1.ft("must be vector", i);
    } /* end if */
    return Module1.aqm(a, b);
  }

  /// <summary>
  /// Scalar form using ii, with b placed before a in the call and the same infinity check as ans.
  /// </summary>
  internal static NumVal aob(NumVal a, NumVal b)
  {
    NumVal n = new NumVal();
    Module1.ii(ref n.Data, ref b.Data, ref a.Data);
    num_val num_val = n.Data;
    bool flag = double.IsInfinity(num_val.ip) || double.IsInfinity(num_val.rp);
    if (flag)
    {
      AppException.Raise("floating point error");
    } /* end if */
    return n;
  }

  /// <summary>
  /// Swaps positions 1 and 2 by computing 3 - i: 1 gives 2 and 2 gives 1. The calls shown pass only
  /// 1u. An input of 0 would give 3, and an input above 3 takes the uint subtraction below zero.
  /// </summary>
  internal static uint aoc(uint i)
  {
    return 3u - i;
  }

  /// <summary>
  /// aod and each following method through aow compute the same 3 - i mapping as aoc.
  /// </summary>
  internal static uint aod(uint i)
  {
    return 3u - i;
  }

  internal static uint aoe(uint i)
  {
    return 3u - i;
  }

  internal static uint aof(uint i)
  {
    return 3u - i;
  }

  internal static uint aog(uint i)
  {
    return 3u - i;
  }

  internal static uint aoh(uint i)
  {
    return 3u - i;
  }

  internal static uint aoi(uint i)
  {
    return 3u - i;
  }

  internal static uint aoj(uint i)
  {
    return 3u - i;
  }

  internal static uint aok(uint i)
  {
    return 3u - i;
  }

  internal static uint aol(uint i)
  {
    return 3u - i;
  }

  internal static uint aom(uint i)
  {
    return 3u - i;
  }

  internal static uint aon(uint i)
  {
    return 3u - i;
  }

  internal static uint aoo(uint i)
  {
    return 3u - i;
  }

  internal static uint aop(uint i)
  {
    return 3u - i;
  }

  internal static uint aoq(uint i)
  {
    return 3u - i;
  }

  internal static uint aor(uint i)
  {
    return 3u - i;
  }

  internal static uint aos(uint i)
  {
    return 3u - i;
  }

  internal static uint aot(uint i)
  {
    return 3u - i;
  }

  internal static uint aou(uint i)
  {
    return 3u - i;
  }

  internal static uint aov(uint i)
  {
    return 3u - i;
  }

  internal static uint aow(uint i)
  {
    return 3u - i;
  }

  /// <summary>
  /// Matrix-by-matrix dispatcher. When neither operand HasPtrs, the m_iarr combination picks the
  /// routine: awe when both lack it, aqo when only b has it, aqp when only a has it, and aqq when
  /// both have it.
  /// </summary>
  internal static MatVal aox(MatVal a, MatVal b)
  {
    // One operand with HasPtrs is enough to send both to aqn, even if the other is plain.
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awe(a, b) : Module1.aqo(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.aqp(a, b) : Module1.aqq(a, b);
      } /* end if */
    }
    else
    {
      // aqn visits each element, so it handles mixed NumVal and MatVal contents that the
      // storage-specific routines are not asked to.
      matVal = Module1.aqn(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Matrix-by-scalar partner of aox. A matrix that HasPtrs goes to aqr, which receives b as a
  /// whole NumVal; the other routines receive b.Data by ref.
  /// </summary>
  internal static MatVal aoy(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aqr(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        // For a matrix without m_iarr, a scalar whose ip equals 0.0 takes akt; -0.0 also compares
        // equal here. Any nonzero ip, even 1e-300, takes aqs. A matrix with m_iarr goes to aqt
        // whatever b holds.
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akt(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aqs(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.aqt(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Same four-way choice as aox: awf, aqv, aqw or aqx for plain operands, and aqu when either
  /// HasPtrs.
  /// </summary>
  internal static MatVal aoz(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awf(a, b) : Module1.aqv(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.aqw(a, b) : Module1.aqx(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.aqu(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Same branching as aoy: aqy for a HasPtrs matrix, akr or aqz by b's ip when m_iarr is absent,
  /// and ara when m_iarr is present.
  /// </summary>
  internal static MatVal apa(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aqy(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akr(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aqz(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.ara(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Plain operands go to awg, arc, ard or are by their m_iarr combination; pointer-holding ones go
  /// to arb.
  /// </summary>
  internal static MatVal apb(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awg(a, b) : Module1.arc(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ard(a, b) : Module1.are(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.arb(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// HasPtrs goes to arf; without m_iarr, a zero ip takes akp and a nonzero ip takes arg; with
  /// m_iarr, arh.
  /// </summary>
  internal static MatVal apc(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.arf(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akp(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.arg(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.arh(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Four-way m_iarr choice among awh, arj, ark and arl; ari covers the HasPtrs case.
  /// </summary>
  internal static MatVal apd(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awh(a, b) : Module1.arj(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ark(a, b) : Module1.arl(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.ari(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// arm for HasPtrs; akn or arn by ip when m_iarr is absent; aro when it is present.
  /// </summary>
  internal static MatVal ape(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.arm(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akn(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.arn(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.aro(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awi, arq, arr or ars by m_iarr presence; arp when either operand HasPtrs.
  /// </summary>
  internal static MatVal apf(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awi(a, b) : Module1.arq(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.arr(a, b) : Module1.ars(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.arp(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// art for HasPtrs; akl for a zero ip and aru otherwise without m_iarr; arv with m_iarr.
  /// </summary>
  internal static MatVal apg(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.art(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akl(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aru(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.arv(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awj, arx, ary or arz by m_iarr presence; arw when either operand HasPtrs.
  /// </summary>
  internal static MatVal aph(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awj(a, b) : Module1.arx(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ary(a, b) : Module1.arz(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.arw(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// asa for HasPtrs; akj or asb by ip when m_iarr is absent; asc when it is present.
  /// </summary>
  internal static MatVal api(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.asa(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akj(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.asb(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.asc(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awk, ase, asf or asg by m_iarr presence; asd when either operand HasPtrs.
  /// </summary>
  internal static MatVal apj(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awk(a, b) : Module1.ase(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.asf(a, b) : Module1.asg(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.asd(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// ash for HasPtrs; akh or asi by ip when m_iarr is absent; asj when it is present.
  /// </summary>
  internal static MatVal apk(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.ash(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akh(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.asi(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.asj(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awl, asl, asm or asn by m_iarr presence; ask when either operand HasPtrs.
  /// </summary>
  internal static MatVal apl(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awl(a, b) : Module1.asl(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.asm(a, b) : Module1.asn(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.ask(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// aso for HasPtrs; akf or asp by ip when m_iarr is absent; asq when it is present.
  /// </summary>
  internal static MatVal apm(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aso(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akf(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.asp(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.asq(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awm, ass, ast or asu by m_iarr presence; asr when either operand HasPtrs.
  /// </summary>
  internal static MatVal apn(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awm(a, b) : Module1.ass(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ast(a, b) : Module1.asu(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.asr(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// asv for HasPtrs; akd or asw by ip when m_iarr is absent; asx when it is present.
  /// </summary>
  internal static MatVal apo(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.asv(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akd(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.asw(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.asx(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awn, asz, ata or atb by m_iarr presence; asy when either operand HasPtrs.
  /// </summary>
  internal static MatVal app(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awn(a, b) : Module1.asz(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ata(a, b) : Module1.atb(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.asy(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// atc for HasPtrs; akb or atd by ip when m_iarr is absent; ate when it is present.
  /// </summary>
  internal static MatVal apq(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.atc(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.akb(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.atd(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.ate(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awo, atg, ath or ati by m_iarr presence; atf when either operand HasPtrs.
  /// </summary>
  internal static MatVal apr(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awo(a, b) : Module1.atg(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ath(a, b) : Module1.ati(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.atf(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// atj for HasPtrs; ajz or atk by ip when m_iarr is absent; atl when it is present.
  /// </summary>
  internal static MatVal aps(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.atj(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajz(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.atk(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.atl(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awp, atn, ato or atp by m_iarr presence; atm when either operand HasPtrs.
  /// </summary>
  internal static MatVal apt(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awp(a, b) : Module1.atn(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ato(a, b) : Module1.atp(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.atm(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// atq for HasPtrs; ajx or atr by ip when m_iarr is absent; ats when it is present.
  /// </summary>
  internal static MatVal apu(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.atq(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajx(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.atr(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.ats(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awq, atu, atv or atw by m_iarr presence; att when either operand HasPtrs.
  /// </summary>
  internal static MatVal apv(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awq(a, b) : Module1.atu(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.atv(a, b) : Module1.atw(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.att(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// atx for HasPtrs; ajv or aty by ip when m_iarr is absent; atz when it is present.
  /// </summary>
  internal static MatVal apw(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.atx(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajv(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aty(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.atz(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awr, aub, auc or aud by m_iarr presence; aua when either operand HasPtrs.
  /// </summary>
  internal static MatVal apx(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awr(a, b) : Module1.aub(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.auc(a, b) : Module1.aud(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.aua(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// aue for HasPtrs; ajt or auf by ip when m_iarr is absent; aug when it is present.
  /// </summary>
  internal static MatVal apy(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aue(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajt(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.auf(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.aug(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// aws, aui, auj or auk by m_iarr presence; auh when either operand HasPtrs.
  /// </summary>
  internal static MatVal apz(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.aws(a, b) : Module1.aui(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.auj(a, b) : Module1.auk(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.auh(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// aul for HasPtrs; ajr or aum by ip when m_iarr is absent; aun when it is present.
  /// </summary>
  internal static MatVal aqa(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aul(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajr(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aum(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.aun(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awt, aup, auq or aur by m_iarr presence; auo when either operand HasPtrs.
  /// </summary>
  internal static MatVal aqb(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awt(a, b) : Module1.aup(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.auq(a, b) : Module1.aur(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.auo(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// aus for HasPtrs; ajp or aut by ip when m_iarr is absent; auu when it is present.
  /// </summary>
  internal static MatVal aqc(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.aus(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajp(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.aut(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.auu(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awu, auw, aux or auy by m_iarr presence; auv when either operand HasPtrs.
  /// </summary>
  internal static MatVal aqd(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awu(a, b) : Module1.auw(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.aux(a, b) : Module1.auy(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.auv(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// auz for HasPtrs; ajn or ava by ip when m_iarr is absent; avb when it is present.
  /// </summary>
  internal static MatVal aqe(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.auz(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajn(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.ava(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.avb(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// awv, avd, ave or avf by m_iarr presence; avc when either operand HasPtrs.
  /// </summary>
  internal static MatVal aqf(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awv(a, b) : Module1.avd(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.ave(a, b) : Module1.avf(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.avc(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// avg for HasPtrs; ajl or avh by ip when m_iarr is absent; avi when it is present.
  /// </summary>
  internal static MatVal aqg(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.avg(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajl(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.avh(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.avi(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Dispatcher that ant reaches after its vector checks: aww, avk, avl or avm by m_iarr presence,
  /// and avj when either operand HasPtrs.
  /// </summary>
  internal static MatVal aqh(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.aww(a, b) : Module1.avk(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.avl(a, b) : Module1.avm(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.avj(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Target of anu: avn for HasPtrs; ajj or avo by ip when m_iarr is absent; avp when it is
  /// present.
  /// </summary>
  internal static MatVal aqi(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.avn(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajj(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.avo(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.avp(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Target of anw: awx, avr, avs or avt by m_iarr presence; avq when either operand HasPtrs.
  /// </summary>
  internal static MatVal aqj(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awx(a, b) : Module1.avr(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.avs(a, b) : Module1.avt(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.avq(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Target of anx: avu for HasPtrs; ajh or avv by ip when m_iarr is absent; avw when it is
  /// present.
  /// </summary>
  internal static MatVal aqk(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.avu(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajh(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.avv(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.avw(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Target of anz: awy, avy, avz or awa by m_iarr presence; avx when either operand HasPtrs.
  /// </summary>
  internal static MatVal aql(MatVal a, MatVal b)
  {
    bool flag = !a.HasPtrs && !b.HasPtrs;
    MatVal matVal;
    if (flag)
    {
      bool flag2 = a.m_iarr == null;
      if (flag2)
      {
        matVal = b.m_iarr == null ? Module1.awy(a, b) : Module1.avy(a, b);
      }
      else
      {
        matVal = b.m_iarr == null ? Module1.avz(a, b) : Module1.awa(a, b);
      } /* end if */
    }
    else
    {
      matVal = Module1.avx(a, b);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Target of aoa: awb for HasPtrs; ajf or awc by ip when m_iarr is absent; awd when it is
  /// present.
  /// </summary>
  internal static MatVal aqm(MatVal a, NumVal b)
  {
    bool hasPtrs = a.HasPtrs;
    MatVal matVal;
    if (hasPtrs)
    {
      matVal = Module1.awb(a, b);
    }
    else
    {
      bool flag = a.m_iarr == null;
      if (flag)
      {
        bool flag2 = b.Data.ip == 0.0;
        if (flag2)
        {
          matVal = Module1.ajf(a, ref b.Data);
          return matVal;
        } /* end if */
        matVal = Module1.awc(a, ref b.Data);
        return matVal;
      } /* end if */
      matVal = Module1.awd(a, ref b.Data);
    } /* end if */
    return matVal;
  }

  /// <summary>
  /// Per-element fallback used by aox when an operand HasPtrs. The result takes a's rows and cols,
  /// and b is read at the same row and column indices. Elements are visited column by column, and
  /// each pair is combined by whether each side is a NumVal or a MatVal.
  /// </summary>
  internal static MatVal aqn(MatVal a, MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    MatVal result = new MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        object value;
        NumVal leftNum = left as NumVal;
        if (leftNum != null)
        {
          NumVal rightNum = right as NumVal;
          if (rightNum != null)
          {
            // Both elements are scalars, so als receives them in a-then-b order.
            value = Module1.als(leftNum, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if (rightMat == null)
            {
              // The left element is a NumVal but the right is neither kind. akv is called three
              // times, with to(2u), to(2u) and to(1u), and result is returned with only the
              // earlier elements set.
              Module1.akv(Module1.to(2u));
              Module1.akv(Module1.to(2u));
              Module1.akv(Module1.to(1u));
              return result;
            } /* end if */
            // Scalar on the left and matrix on the right: alr gets the matrix first, matching the
            // matrix-then-scalar order of the MatVal-by-NumVal dispatchers here.
            value = Module1.alr(rightMat, leftNum);
          } /* end if */
        }
        else
        {
          MatVal leftMat = left as MatVal;
          if (leftMat == null)
          {
            // The left element is neither kind: akv runs once with to(1u), and the partly filled
            // result is returned without examining right.
            Module1.akv(Module1.to(1u));
            return result;
          } /* end if */
          NumVal rightNum = right as NumVal;
          if (rightNum != null)
          {
            // Matrix on the left with a scalar on the right goes to tl; two matrices go to alq
            // further down.
            value = Module1.tl(leftMat, rightNum);
          }
          else
          {
            MatVal rightMat = right as MatVal;
            if (rightMat == null)
            {
              // Left MatVal with an unsupported right element: akv is called with to(2u) and then
              // to(1u), followed by an early return like the other failure paths.
              Module1.akv(Module1.to(2u));
              Module1.akv(Module1.to(1u));
              return result;
            } /* end if */
            value = Module1.alq(leftMat, rightMat);
          } /* end if */
        } /* end if */
        // This is reached only after als, alr, tl or alq produced value, so every stored element
        // comes from a supported pair.
        result.SetAt(row, col, value);
      }
    }
    // With zero rows or zero columns the loops never run, and an empty result shaped like a is
    // returned.
    return result;
  }
} /* end class Module1 */
