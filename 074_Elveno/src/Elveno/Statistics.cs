/*
 * Exposes statistical routines as static methods that take and return plain object values holding
 * Lorrevex NumVal scalars or MatVal matrices. The D-, P- and Q-prefixed methods either forward
 * three or four arguments unchanged to a Module1 member, or take two arguments and test whether
 * each is a NumVal or a MatVal to choose one of four Module1 members, calling a Module1 error path
 * and returning null when neither type fits. Var, var, mean, hmean, gmean and kurt loop over an
 * object array of scalars and matrices, count every matrix element as one more sample and keep
 * real and imaginary sums separately. var and kurt call mean first and then make a second pass
 * over the same arguments for deviations, while Var makes two passes of its own. The struct has no
 * fields, so calls share no state and need no order.
 */
using System;
using Lorrevex;

namespace Elveno
{
// Begin public module Statistics.

public struct Statistics {

/// <summary>
/// Forwards all three arguments unchanged to Module1.ju and returns its result, with no type test
/// here; any scalar-versus-matrix handling is left to the callee, as in the other three- and
/// four-argument wrappers below.
/// </summary>
public static object Dbeta(object A_0, object A_1, object A_2) {
    return Module1.ju(A_0, A_1, A_2);
}

public static object Dbinom(object A_0, object A_1, object A_2) {
    return Module1.jt(A_0, A_1, A_2);
}

public static object Dcauchy(object A_0, object A_1, object A_2) {
    return Module1.js(A_0, A_1, A_2);
}

/// <summary>
/// Chooses a Module1 member from the runtime types of the two arguments: scalar with scalar goes to
/// tn, scalar with matrix to tl, matrix with scalar to tm, and matrix with matrix to tk. An
/// argument of any other type, null included, leads to the error branch and a null result.
/// </summary>
public static object Dchisq(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.tn(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            // The matrix is passed first and the scalar second, the reverse of the call's own
            // argument order. Every two-argument dispatcher here does the same in its (scalar,
            // matrix) case, so keep that order when editing.
            v_return = Module1.tl(u_vec, t_vec);
        } else {
            // The 2 is the 1-based position of the argument that failed the type test, here the
            // second. If Module1.lk returns, the method yields null.
            Module1.lk(Module1.ll(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.tm(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.tk(w_vec, u_vec);
        } else {
            Module1.lk(Module1.ll(2));
            v_return = null;
        }
    } else {
        // Reached when the first argument is neither a NumVal nor a MatVal; the second argument is
        // never examined in this case, and position 1 is reported.
        Module1.lk(Module1.ll(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Same four-way type dispatch as Dchisq, onto tj, th, ti and tg, with Module1.lj and li on the
/// error path.
/// </summary>
public static object Dexp(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.tj(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            // Scalar-then-matrix call arguments reach th as (matrix, scalar).
            v_return = Module1.th(u_vec, t_vec);
        } else {
            Module1.li(Module1.lj(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ti(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.tg(w_vec, u_vec);
        } else {
            Module1.li(Module1.lj(2));
            v_return = null;
        }
    } else {
        Module1.li(Module1.lj(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Three-argument pass-through to Module1.jr with no type checks.
/// </summary>
public static object DF(object A_0, object A_1, object A_2) {
    return Module1.jr(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto tf, td, te and tc. An argument of any other type sends its 1-based
/// position through Module1.lh to Module1.lg, and the result is null.
/// </summary>
public static object Dgamma(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.tf(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.td(u_vec, t_vec);
        } else {
            Module1.lg(Module1.lh(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.te(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.tc(w_vec, u_vec);
        } else {
            Module1.lg(Module1.lh(2));
            v_return = null;
        }
    } else {
        Module1.lg(Module1.lh(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Dispatches like Dchisq onto tb, sz, ta and sy, with Module1.lf and le on the error path.
/// </summary>
public static object Dgeom(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.tb(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sz(u_vec, t_vec);
        } else {
            Module1.le(Module1.lf(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ta(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sy(w_vec, u_vec);
        } else {
            Module1.le(Module1.lf(2));
            v_return = null;
        }
    } else {
        Module1.le(Module1.lf(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-argument pass-through to Module1.jq; the argument types are not checked here.
/// </summary>
public static object Dhypergeom(object A_0, object A_1, object A_2, object A_3) {
    return Module1.jq(A_0, A_1, A_2, A_3);
}

/// <summary>
/// Pass-through to Module1.jp.
/// </summary>
public static object Dlnorm(object A_0, object A_1, object A_2) {
    return Module1.jp(A_0, A_1, A_2);
}

public static object Dlogis(object A_0, object A_1, object A_2) {
    return Module1.jo(A_0, A_1, A_2);
}

/// <summary>
/// Pass-through to Module1.jn.
/// </summary>
public static object Dnbinom(object A_0, object A_1, object A_2) {
    return Module1.jn(A_0, A_1, A_2);
}

public static object Dnorm(object A_0, object A_1, object A_2) {
    return Module1.jm(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto sx, sv, sw and su. For example, Dpois(NumVal, MatVal) becomes
/// Module1.sv(matrix, scalar).
/// </summary>
public static object Dpois(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sx(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sv(u_vec, t_vec);
        } else {
            Module1.lc(Module1.ld(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sw(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.su(w_vec, u_vec);
        } else {
            Module1.lc(Module1.ld(2));
            v_return = null;
        }
    } else {
        Module1.lc(Module1.ld(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto st, sr, ss and sq, with Module1.lb and la reporting the failing position.
/// </summary>
public static object Dt(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.st(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sr(u_vec, t_vec);
        } else {
            Module1.la(Module1.lb(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ss(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sq(w_vec, u_vec);
        } else {
            Module1.la(Module1.lb(2));
            v_return = null;
        }
    } else {
        Module1.la(Module1.lb(1));
        v_return = null;
    }
    return v_return;
}

public static object Dunif(object A_0, object A_1, object A_2) {
    return Module1.jl(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto sp, sn, so and sm; a bad argument yields null after Module1.ky.
/// </summary>
public static object Dweibull(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sp(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sn(u_vec, t_vec);
        } else {
            Module1.ky(Module1.kz(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.so(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sm(w_vec, u_vec);
        } else {
            Module1.ky(Module1.kz(2));
            v_return = null;
        }
    } else {
        Module1.ky(Module1.kz(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Pass-through to Module1.jk with all three arguments in their original order.
/// </summary>
public static object Pbeta(object A_0, object A_1, object A_2) {
    return Module1.jk(A_0, A_1, A_2);
}

public static object Pbinom(object A_0, object A_1, object A_2) {
    return Module1.jj(A_0, A_1, A_2);
}

public static object Pcauchy(object A_0, object A_1, object A_2) {
    return Module1.ji(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto sl, sj, sk and si, with the matrix-first swap in the mixed scalar/matrix
/// case.
/// </summary>
public static object Pchisq(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sl(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sj(u_vec, t_vec);
        } else {
            Module1.kw(Module1.kx(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sk(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.si(w_vec, u_vec);
        } else {
            Module1.kw(Module1.kx(2));
            v_return = null;
        }
    } else {
        Module1.kw(Module1.kx(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto sh, sf, sg and se, with Module1.kv and ku on the error path.
/// </summary>
public static object Pexp(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sh(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sf(u_vec, t_vec);
        } else {
            Module1.ku(Module1.kv(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sg(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.se(w_vec, u_vec);
        } else {
            Module1.ku(Module1.kv(2));
            v_return = null;
        }
    } else {
        Module1.ku(Module1.kv(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Pass-through to Module1.jh.
/// </summary>
public static object PF(object A_0, object A_1, object A_2) {
    return Module1.jh(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto sd, sb, sc and sa; position 1 or 2 is reported through Module1.kt for a
/// first or second argument of another type.
/// </summary>
public static object Pgamma(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sd(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sb(u_vec, t_vec);
        } else {
            Module1.ks(Module1.kt(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.sc(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.sa(w_vec, u_vec);
        } else {
            Module1.ks(Module1.kt(2));
            v_return = null;
        }
    } else {
        Module1.ks(Module1.kt(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto rz, rx, ry and rw.
/// </summary>
public static object Pgeom(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rz(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rx(u_vec, t_vec);
        } else {
            Module1.kq(Module1.kr(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ry(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rw(w_vec, u_vec);
        } else {
            Module1.kq(Module1.kr(2));
            v_return = null;
        }
    } else {
        Module1.kq(Module1.kr(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-argument pass-through to Module1.jg.
/// </summary>
public static object Phypergeom(object A_0, object A_1, object A_2, object A_3) {
    return Module1.jg(A_0, A_1, A_2, A_3);
}

public static object Plnorm(object A_0, object A_1, object A_2) {
    return Module1.jf(A_0, A_1, A_2);
}

public static object Plogis(object A_0, object A_1, object A_2) {
    return Module1.je(A_0, A_1, A_2);
}

public static object Pnbinom(object A_0, object A_1, object A_2) {
    return Module1.jd(A_0, A_1, A_2);
}

public static object Pnorm(object A_0, object A_1, object A_2) {
    return Module1.jc(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto rv, rs, ru and rr, with Module1.kp and ko on the error path.
/// </summary>
public static object Ppois(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rv(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rs(u_vec, t_vec);
        } else {
            Module1.ko(Module1.kp(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ru(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rr(w_vec, u_vec);
        } else {
            Module1.ko(Module1.kp(2));
            v_return = null;
        }
    } else {
        Module1.ko(Module1.kp(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto rq, rn, ro and rm.
/// </summary>
public static object Pt(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rq(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rn(u_vec, t_vec);
        } else {
            Module1.km(Module1.kn(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.ro(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rm(w_vec, u_vec);
        } else {
            Module1.km(Module1.kn(2));
            v_return = null;
        }
    } else {
        Module1.km(Module1.kn(1));
        v_return = null;
    }
    return v_return;
}

public static object Punif(object A_0, object A_1, object A_2) {
    return Module1.jb(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto rl, rj, rk and ri, with Module1.kl and kk on the error path.
/// </summary>
public static object Pweibull(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rl(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rj(u_vec, t_vec);
        } else {
            Module1.kk(Module1.kl(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rk(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.ri(w_vec, u_vec);
        } else {
            Module1.kk(Module1.kl(2));
            v_return = null;
        }
    } else {
        Module1.kk(Module1.kl(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Pass-through to Module1.ja.
/// </summary>
public static object Qbeta(object A_0, object A_1, object A_2) {
    return Module1.ja(A_0, A_1, A_2);
}

public static object Qbinom(object A_0, object A_1, object A_2) {
    return Module1.iz(A_0, A_1, A_2);
}

public static object Qcauchy(object A_0, object A_1, object A_2) {
    return Module1.iy(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto rh, rf, rg and re, with the matrix handed over first in the mixed case.
/// </summary>
public static object Qchisq(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rh(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rf(u_vec, t_vec);
        } else {
            Module1.ki(Module1.kj(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rg(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.re(w_vec, u_vec);
        } else {
            Module1.ki(Module1.kj(2));
            v_return = null;
        }
    } else {
        Module1.ki(Module1.kj(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto rd, rb, rc and ra.
/// </summary>
public static object Qexp(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rd(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.rb(u_vec, t_vec);
        } else {
            Module1.kg(Module1.kh(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.rc(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.ra(w_vec, u_vec);
        } else {
            Module1.kg(Module1.kh(2));
            v_return = null;
        }
    } else {
        Module1.kg(Module1.kh(1));
        v_return = null;
    }
    return v_return;
}

public static object QF(object A_0, object A_1, object A_2) {
    return Module1.ix(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto qz, qx, qy and qw, with Module1.kf and ke on the error path.
/// </summary>
public static object Qgamma(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qz(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qx(u_vec, t_vec);
        } else {
            Module1.ke(Module1.kf(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qy(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qw(w_vec, u_vec);
        } else {
            Module1.ke(Module1.kf(2));
            v_return = null;
        }
    } else {
        Module1.ke(Module1.kf(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto qv, qt, qu and qs.
/// </summary>
public static object Qgeom(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qv(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qt(u_vec, t_vec);
        } else {
            Module1.kc(Module1.kd(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qu(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qs(w_vec, u_vec);
        } else {
            Module1.kc(Module1.kd(2));
            v_return = null;
        }
    } else {
        Module1.kc(Module1.kd(1));
        v_return = null;
    }
    return v_return;
}

public static object Qhypergeom(object A_0, object A_1, object A_2, object A_3) {
    return Module1.iw(A_0, A_1, A_2, A_3);
}

public static object Qlnorm(object A_0, object A_1, object A_2) {
    return Module1.iv(A_0, A_1, A_2);
}

public static object Qlogis(object A_0, object A_1, object A_2) {
    return Module1.iu(A_0, A_1, A_2);
}

public static object Qnbinom(object A_0, object A_1, object A_2) {
    return Module1.it(A_0, A_1, A_2);
}

public static object Qnorm(object A_0, object A_1, object A_2) {
    return Module1.ir(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto qr, qp, qq and qo.
/// </summary>
public static object Qpois(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qr(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qp(u_vec, t_vec);
        } else {
            Module1.ka(Module1.kb(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qq(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qo(w_vec, u_vec);
        } else {
            Module1.ka(Module1.kb(2));
            v_return = null;
        }
    } else {
        Module1.ka(Module1.kb(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Four-way dispatch onto qn, ql, qm and qk, with Module1.jz and jy on the error path.
/// </summary>
public static object Qt(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qn(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.ql(u_vec, t_vec);
        } else {
            Module1.jy(Module1.jz(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qm(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qk(w_vec, u_vec);
        } else {
            Module1.jy(Module1.jz(2));
            v_return = null;
        }
    } else {
        Module1.jy(Module1.jz(1));
        v_return = null;
    }
    return v_return;
}

public static object Qunif(object A_0, object A_1, object A_2) {
    return Module1.iq(A_0, A_1, A_2);
}

/// <summary>
/// Four-way dispatch onto qj, qh, qi and qg; this is the last of the two-argument dispatchers.
/// </summary>
public static object Qweibull(object A_0, object A_1) {
    Lorrevex.MatVal w_vec;
    object v_return;
    Lorrevex.MatVal u_vec;
    Lorrevex.NumVal t_vec;
    Lorrevex.NumVal s_vec;
    if ((t_vec = (A_0 as Lorrevex.NumVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qj(t_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qh(u_vec, t_vec);
        } else {
            Module1.jw(Module1.jx(2));
            v_return = null;
        }
    } else if ((w_vec = (A_0 as Lorrevex.MatVal)) != null) {
        if ((s_vec = (A_1 as Lorrevex.NumVal)) != null) {
            v_return = Module1.qi(w_vec, s_vec);
        } else if ((u_vec = (A_1 as Lorrevex.MatVal)) != null) {
            v_return = Module1.qg(w_vec, u_vec);
        } else {
            Module1.jw(Module1.jx(2));
            v_return = null;
        }
    } else {
        Module1.jw(Module1.jx(1));
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// One-argument dispatch: a scalar goes to Module1.qf and a matrix to Module1.qe. Anything else
/// calls Module1.jv, which takes no position, and yields null.
/// </summary>
public static object rand(object A_0) {
    Lorrevex.MatVal u_vec;
    object v_return;
    Lorrevex.NumVal s_vec;
    if ((s_vec = (A_0 as Lorrevex.NumVal)) != null) {
        v_return = Module1.qf(s_vec);
    } else if ((u_vec = (A_0 as Lorrevex.MatVal)) != null) {
        v_return = Module1.qe(u_vec);
    } else {
        Module1.jv();
        v_return = null;
    }
    return v_return;
}

/// <summary>
/// Variance with divisor count - 1 over every scalar and every matrix element, with values taken as
/// complex and squared moduli of deviations summed. Example with real scalars 1, 2, 3: sum 6, count
/// 3, mean 2, squared deviations 1 + 0 + 1 = 2, result 2 / 2 = 1.
/// </summary>
public static object Var(object[] A_0) {
    // Stays true only while every sample matches the first one on both parts under
    // Module1.fuzzy_eq; it lets identical data skip the second pass.
    bool l_all_equal = true;
    int l_count = 0;
    double l_first_r = 0;
    double l_first_i = 0;
    double l_sum = 0;
    double l_sum_i = 0;
    for (int i_a = 0; i_a < A_0.Length; ++i_a) {
        object l_arg = A_0[i_a];
        Lorrevex.MatVal m_mat;
        Lorrevex.NumVal l_num;
        if ((m_mat = (l_arg as Lorrevex.MatVal)) != null) {
            // A matrix with HasPtrs set is passed to Module1.ft with its 1-based argument
            // position, and its elements are not read.
            if (m_mat.HasPtrs) {
                Module1.ft("must be scalar matrix", (uint)(i_a + 1));
            } else {
                // The reference value is seeded from element (0, 0) only when the matrix is the
                // first argument. The loop below then compares that element with itself, which
                // leaves l_all_equal unchanged.
                if (i_a == 0) {
                    Lorrevex.NumVal l_first = m_mat.aref_2(0, 0) as Lorrevex.NumVal;
                    l_first_r = l_first.Data.rp;
                    l_first_i = l_first.Data.ip;
                }
                for (int i_j = 0; i_j < m_mat.Data.m_cols; ++i_j) {
                    for (int i_i = 0; i_i < m_mat.Data.m_rows; ++i_i) {
                        Lorrevex.NumVal l_x = m_mat.aref_2(i_i, i_j) as Lorrevex.NumVal;
                        double l_x_r = l_x.Data.rp;
                        double l_x_i = l_x.Data.ip;
                        l_sum = l_x_r + l_sum;
                        l_sum_i = l_x_i + l_sum_i;
                        l_all_equal = l_all_equal && Module1.fuzzy_eq(l_first_r, l_x_r) != 0 && Module1.fuzzy_eq(l_first_i, l_x_i) != 0;
                        ++l_count;
                    }
                }
            }
        } else if ((l_num = (l_arg as Lorrevex.NumVal)) != null) {
            double l_real = l_num.Data.rp;
            double l_imag = l_num.Data.ip;
            // A scalar first argument seeds the reference value and skips the comparison, which
            // would trivially match itself.
            if (i_a == 0) {
                l_first_r = l_real;
                l_first_i = l_imag;
            } else {
                l_all_equal = l_all_equal && Module1.fuzzy_eq(l_first_r, l_real) != 0 && Module1.fuzzy_eq(l_first_i, l_imag) != 0;
            }
            l_sum = l_real + l_sum;
            l_sum_i = l_imag + l_sum_i;
            ++l_count;
        } else {
            Module1.ft("must be a scalar or a matrix", (uint)(i_a + 1));
        }
    }
    // One sample, or all samples equal within tolerance, returns a default-constructed NumVal
    // before any deviation is computed. With no arguments l_all_equal stays true, so that case
    // returns here as well.
    if (l_count == 1 || l_all_equal) {
        return new Lorrevex.NumVal();
    }
    double l_ss = 0;
    // The mean comes from the first-pass sums, and the second pass measures each deviation from
    // this final mean instead of from running sums.
    double l_mean_r = l_sum / l_count;
    double l_mean_i = l_sum_i / l_count;
    for (int i_a = 0; i_a < A_0.Length; ++i_a) {
        object l_arg = A_0[i_a];
        // Anything that is not a NumVal is read as a matrix in this pass, which relies on the
        // first pass having routed other argument types to Module1.ft.
        Lorrevex.MatVal l_mat = (l_arg as Lorrevex.MatVal);
        Lorrevex.NumVal l_num = (l_arg as Lorrevex.NumVal);
        if (l_num != null) {
            double l_x_r = l_num.Data.rp - l_mean_r;
            double l_x_i = l_num.Data.ip - l_mean_i;
            // Adds |x - mean|², the squared modulus, so imaginary parts also contribute to the
            // spread.
            l_ss = l_x_i * l_x_i + l_x_r * l_x_r + l_ss;
        } else {
            for (int i_j = 0; i_j < l_mat.Data.m_cols; ++i_j) {
                for (int i_i = 0; i_i < l_mat.Data.m_rows; ++i_i) {
                    Lorrevex.NumVal l_x = l_mat.aref_2(i_i, i_j) as Lorrevex.NumVal;
                    double l_x_r = l_x.Data.rp - l_mean_r;
                    double l_x_i = l_x.Data.ip - l_mean_i;
                    l_ss = l_x_i * l_x_i + l_x_r * l_x_r + l_ss;
                }
            }
        }
    }
    // Dividing by count - 1 gives the sample variance. count is at least 2 here, because the
    // zero-sample and one-sample cases returned above.
    double l_var = l_ss / (l_count - 1);
    // The computed value is returned only for a nonzero sum of squares that passes the ratio test;
    // otherwise the result is the same default NumVal as in the all-equal case.
    if (l_ss != 0 && !((Math.Abs(l_var) * (l_count - 1) / l_ss <= 8.881784197001252E-16))) {
        return new Lorrevex.NumVal(l_var);
    }
    return new Lorrevex.NumVal();
}

/// <summary>
/// Variance with divisor count: the mean squared modulus of the deviations from mean(A_0). Example
/// with 1, 2, 3: mean 2, squared deviations sum to 2, result 2 / 3 ≈ 0.667, where Var gives 1.
/// </summary>
public static object @var(object[] A_0) {
    int l_num_values = 0;
    double l_residual2 = 0;
    // mean walks the same arguments first, so its type checks run before this loop. The imaginary
    // part of the mean is kept so that complex samples are centred correctly.
    Lorrevex.NumVal l_mean = mean(A_0) as Lorrevex.NumVal;
    double l_mean_r = l_mean.Data.rp;
    double l_mean_i = l_mean.Data.ip;
    for (int l_k = 0; l_k < A_0.Length; ++l_k) {
        object l_arg = A_0[l_k];
        Lorrevex.MatVal m_mat = l_arg as Lorrevex.MatVal;
        Lorrevex.NumVal l_num = l_arg as Lorrevex.NumVal;
        double l_residual_r;
        double l_residual_i;
        if (l_num != null) {
            l_residual_i = l_num.Data.ip - l_mean_i;
            l_residual_r = l_num.Data.rp - l_mean_r;
            l_residual2 = l_residual_r * l_residual_r + l_residual_i * l_residual_i + l_residual2;
            ++l_num_values;
        } else if (m_mat != null) {
            // Rows are outer and columns inner; visiting order affects the sum only through
            // rounding.
            for (int i_i = 0; i_i < m_mat.Data.m_rows; ++i_i) {
                for (int i_j = 0; i_j < m_mat.Data.m_cols; ++i_j) {
                    Lorrevex.NumVal l_num_1 = m_mat.aref_2(i_i, i_j) as Lorrevex.NumVal;
                    l_residual_i = l_num_1.Data.ip - l_mean_i;
                    l_residual_r = l_num_1.Data.rp - l_mean_r;
                    l_residual2 = l_residual_r * l_residual_r + l_residual_i * l_residual_i + l_residual2;
                    ++l_num_values;
                }
            }
        } else {
            Module1.ft("must be a scalar or a matrix", (uint)(l_k + 1));
        }
    }
    // The result is real with imaginary part 0, since squared moduli are non-negative reals. With
    // no arguments both the mean and this division are 0 / 0, which is NaN in double arithmetic.
    return new Lorrevex.NumVal(l_residual2 / l_num_values, 0);
}

/// <summary>
/// Complex arithmetic mean over every scalar and every matrix element. Example: a 2x2 real matrix
/// holding 1, 2, 3, 4 plus the scalar 5 gives count 4 + 1 = 5 and real sum 15, so the result is 3 +
/// 0i.
/// </summary>
public static object mean(object[] A_0) {
    int l_num_values = 0;
    double l_sum_r = 0;
    double l_sum_i = 0;
    for (int i_k = 0; i_k < A_0.Length; ++i_k) {
        object l_arg = A_0[i_k];
        Lorrevex.MatVal m_mat;
        int l_cols;
        int l_rows;
        Lorrevex.NumVal l_num;
        if ((m_mat = (l_arg as Lorrevex.MatVal)) != null) {
            // A matrix with HasPtrs set is passed to Module1.ft with its 1-based position and adds
            // nothing to the sums or the count.
            if (m_mat.HasPtrs) {
                Module1.ft("may not be nested", (uint)(i_k + 1));
            } else {
                l_rows = m_mat.Rows;
                l_cols = m_mat.Cols;
                for (int i_i = 0; i_i < l_rows; ++i_i) {
                    // The count grows by a whole row of l_cols at a time, so each matrix adds Rows
                    // * Cols.
                    l_num_values = l_cols + l_num_values;
                    for (int i_j = 0; i_j < l_cols; ++i_j) {
                        l_sum_r = m_mat.get_real(i_i, i_j) + l_sum_r;
                    }
                }
                // Imaginary parts are read only when HasImag is set; a real matrix adds nothing to
                // l_sum_i.
                if (m_mat.HasImag) {
                    for (int i_i = 0; i_i < l_rows; ++i_i) {
                        for (int i_j = 0; i_j < l_cols; ++i_j) {
                            l_sum_i = m_mat.get_imag(i_i, i_j) + l_sum_i;
                        }
                    }
                }
            }
        } else if ((l_num = (l_arg as Lorrevex.NumVal)) != null) {
            l_sum_r = l_num.Data.rp + l_sum_r;
            l_sum_i = l_num.Data.ip + l_sum_i;
            ++l_num_values;
        } else {
            Module1.ft("must be a scalar or a matrix", (uint)(i_k + 1));
        }
    }
    // With no samples both parts become 0 / 0, which is NaN.
    double l_num_values_r = l_num_values;
    return new Lorrevex.NumVal(l_sum_r / l_num_values_r, l_sum_i / l_num_values_r);
}

/// <summary>
/// Harmonic mean of strictly positive real values: count divided by the sum of reciprocals. Example
/// with 1, 2, 4: reciprocals sum to 1 + 0.5 + 0.25 = 1.75, result 3 / 1.75 ≈ 1.714.
/// </summary>
public static object hmean(object[] A_0) {
    int l_num_values = 0;
    double l_sum_r = 0;
    for (int l_k = 0; l_k < A_0.Length; ++l_k) {
        object l_arg = A_0[l_k];
        Lorrevex.MatVal m_mat;
        int l_cols;
        int l_rows;
        Lorrevex.NumVal l_num;
        double d_real;
        if ((m_mat = (l_arg as Lorrevex.MatVal)) != null) {
            // assertRealMatrix receives the 1-based position; after it, only the real array m_rarr
            // is read.
            m_mat.assertRealMatrix((uint)(l_k + 1));
            l_cols = m_mat.Cols;
            l_rows = m_mat.Rows;
            for (int i_j = 0; i_j < l_cols; ++i_j) {
                for (int i_i = 0; i_i < l_rows; ++i_i) {
                    // Element (i, j) is read directly from storage at m_offset + Anr * j + i. Anr
                    // is the stride between columns, and each column is walked top to bottom.
                    int l_index = m_mat.Anr * i_j;
                    int l_i = m_mat.m_offset + l_index + i_i;
                    double l_real = m_mat.m_rarr[l_i];
                    // Zero or negative values go to Module1.ft; a zero would otherwise make 1 /
                    // l_real infinite.
                    if (l_real <= 0) {
                        Module1.ft("must be positive", (uint)(l_k + 1));
                    }
                    l_sum_r = 1 / l_real + l_sum_r;
                    ++l_num_values;
                }
            }
        } else if ((l_num = (l_arg as Lorrevex.NumVal)) != null) {
            // A scalar with a nonzero imaginary part is passed to Module1.ft as not real, before
            // the sign test runs.
            if (!(l_num.Data.ip == 0)) {
                Module1.ft("must be real", (uint)(l_k + 1));
            }
            d_real = l_num.Data.rp;
            if (d_real <= 0) {
                Module1.ft("must be positive", (uint)(l_k + 1));
            }
            l_sum_r = 1 / d_real + l_sum_r;
            ++l_num_values;
        } else {
            Module1.ft("must be a scalar or a matrix", (uint)(l_k + 1));
        }
    }
    // The result is real only. With no arguments the count and the reciprocal sum are both zero,
    // giving 0 / 0.
    return new Lorrevex.NumVal(l_num_values / l_sum_r);
}

/// <summary>
/// Geometric mean computed in log space as exp of the average natural log, so no running product is
/// formed. Example with 1 and 4: the logs 0 and ln 4 average to ln 2, so the result is 2.
/// </summary>
public static object gmean(object[] A_0) {
    int l_num_values = 0;
    double l_sum_r = 0;
    for (int l_k = 0; l_k < A_0.Length; ++l_k) {
        object l_arg = A_0[l_k];
        Lorrevex.MatVal m_mat;
        int l_cols;
        int l_rows;
        Lorrevex.NumVal l_num;
        double d_real;
        if ((m_mat = (l_arg as Lorrevex.MatVal)) != null) {
            m_mat.assertRealMatrix((uint)(l_k + 1));
            l_cols = m_mat.Cols;
            l_rows = m_mat.Rows;
            for (int i_j = 0; i_j < l_cols; ++i_j) {
                for (int i_i = 0; i_i < l_rows; ++i_i) {
                    // Same column-strided addressing as hmean: element (i, j) sits at m_offset +
                    // Anr * j + i in m_rarr.
                    int l_index = m_mat.Anr * i_j;
                    int l_i = m_mat.m_offset + l_index + i_i;
                    double l_real = m_mat.m_rarr[l_i];
                    // The positivity test keeps Math.Log in its real domain; Math.Log returns NaN
                    // for negatives and negative infinity for zero.
                    if (l_real <= 0) {
                        Module1.ft("must be positive", (uint)(l_k + 1));
                    }
                    l_sum_r = Math.Log(l_real) + l_sum_r;
                    ++l_num_values;
                }
            }
        } else if ((l_num = (l_arg as Lorrevex.NumVal)) != null) {
            // A scalar must have a zero imaginary part and a positive real part; each failure is
            // reported with its 1-based position.
            if (!(l_num.Data.ip == 0)) {
                Module1.ft("must be real", (uint)(l_k + 1));
            }
            d_real = l_num.Data.rp;
            if (d_real <= 0) {
                Module1.ft("must be positive", (uint)(l_k + 1));
            }
            l_sum_r = Math.Log(d_real) + l_sum_r;
            ++l_num_values;
        } else {
            Module1.ft("must be a scalar or a matrix", (uint)(l_k + 1));
        }
    }
    // The exponent is the average log; with no arguments it is 0 / 0, so the result is NaN.
    return new Lorrevex.NumVal(Math.Exp(l_sum_r / l_num_values));
}

/// <summary>
/// Sample excess kurtosis of possibly complex data, returned as a complex NumVal. After taking the
/// mean and counting samples it requires at least four, then in one pass sums the deviations d,
/// their squared moduli and their complex fourth powers d⁴, and combines these with bias-correcting
/// factors in n.
/// </summary>
public static object kurt(object[] A_0) {
    int l_num_samples = 0;
    // Calling mean first also runs mean's argument checks before any counting here.
    Lorrevex.NumVal l_mean = mean(A_0) as Lorrevex.NumVal;
    double l_mean_r = l_mean.Data.rp;
    double l_mean_i = l_mean.Data.ip;
    for (int i_i = 0; i_i < A_0.Length; ++i_i) {
        Lorrevex.MatVal l_arg = A_0[i_i] as Lorrevex.MatVal;
        if (l_arg != null) {
            // A matrix counts Rows * Cols samples; any other argument counts as one.
            l_num_samples = l_arg.Rows * l_arg.Cols + l_num_samples;
        } else {
            ++l_num_samples;
        }
    }
    // Four is the minimum because the factors below divide by n - 1, n - 2 and n - 3.
    if (!(l_num_samples < 4)) {
        double l_sum_r = 0;
        double l_residual2 = 0;
        double l_sum_i = 0;
        double l_sum_central4_r = 0;
        double l_sum_central4_i = 0;
        for (int i_i = 0; i_i < A_0.Length; ++i_i) {
            object l_item = A_0[i_i];
            Lorrevex.NumVal l_x = l_item as Lorrevex.NumVal;
            double l_central;
            double l_central_im;
            double l_central_im2;
            double l_central2_r;
            double l_central2_i;
            if (l_x != null) {
                l_central = l_x.Data.rp - l_mean_r;
                // The raw deviations are summed as well, and their squared modulus over n is
                // subtracted in the variance below; this removes the effect of rounding error in
                // the mean.
                l_sum_r = l_central + l_sum_r;
                l_central2_r = l_central * l_central;
                l_residual2 = l_central2_r + l_residual2;
                double l_imag = l_x.Data.ip;
                // The complex path runs only when the sample or the mean has an imaginary part.
                // For d = a + bi it forms d² = (a² - b²) + 2abi and builds d⁴ = (a² - b²)² -
                // (2ab)² + 2(a² - b²)(2ab)i piece by piece.
                if (!(l_imag == 0 && l_mean_i == 0)) {
                    l_central_im = l_imag - l_mean_i;
                    l_sum_i = l_central_im + l_sum_i;
                    l_central_im2 = l_central_im * l_central_im;
                    l_residual2 = l_central_im2 + l_residual2;
                    l_central2_r = l_central2_r - l_central_im2;
                    l_central2_i = l_central * 2 * l_central_im;
                    // Subtracts (2ab)², the real contribution of squaring the imaginary part of
                    // d².
                    l_sum_central4_r = l_sum_central4_r - l_central2_i * l_central2_i;
                    l_sum_central4_i = l_central2_r * 2 * l_central2_i + l_sum_central4_i;
                }
                // When the if block is skipped, l_central2_r is still a², so this adds a⁴. Moving
                // this line inside the if block would drop real samples.
                l_sum_central4_r = l_central2_r * l_central2_r + l_sum_central4_r;
            } else {
                Lorrevex.MatVal l_x_1 = l_item as Lorrevex.MatVal;
                // A real matrix still takes the complex path when the mean is complex, since its
                // deviations then have imaginary part -mean_i; a missing m_iarr is read as 0.
                bool l_has_imag = l_x_1.m_iarr != null || l_mean_i != 0;
                int l_cols = l_x_1.Cols;
                int l_rows = l_x_1.Rows;
                for (int i_j = 0; i_j < l_cols; ++i_j) {
                    for (int i_n = 0; i_n < l_rows; ++i_n) {
                        // Column-strided addressing as in hmean: element (n, j) sits at m_offset +
                        // Anr * j + n.
                        int l_index = l_x_1.Anr * i_j;
                        int l_elem = l_x_1.m_offset + l_index + i_n;
                        l_central = l_x_1.m_rarr[l_elem] - l_mean_r;
                        l_sum_r = l_central + l_sum_r;
                        l_central2_r = l_central * l_central;
                        l_residual2 = l_central2_r + l_residual2;
                        if (l_has_imag) {
                            l_central_im = (l_x_1.m_iarr != null ? l_x_1.m_iarr[l_elem] : 0) - l_mean_i;
                            l_sum_i = l_central_im + l_sum_i;
                            l_central_im2 = l_central_im * l_central_im;
                            l_residual2 = l_central_im2 + l_residual2;
                            l_central2_r = l_central2_r - l_central_im2;
                            l_central2_i = l_central * 2 * l_central_im;
                            l_sum_central4_r = l_sum_central4_r - l_central2_i * l_central2_i;
                            l_sum_central4_i = l_central2_r * 2 * l_central2_i + l_sum_central4_i;
                        }
                        // Adds (a² - b²)², or a⁴ for a real element, completing the real part of
                        // d⁴ just as the scalar path does.
                        l_sum_central4_r = l_central2_r * l_central2_r + l_sum_central4_r;
                    }
                }
            }
        }
        double l_num_values = l_num_samples;
        double l_df = l_num_values - 1;
        // Variance with divisor n - 1, computed as the sum of |d|² minus |sum of d|² / n.
        double l_variance = (l_residual2 - (l_sum_i * l_sum_i + l_sum_r * l_sum_r) / l_num_values) / l_df;
        // The factor is n(n+1) / ((n-1)(n-2)(n-3)). For n = 4 it is 20 / 6 ≈ 3.33, and the term
        // subtracted below is 3 · 3² / (1 · 2) = 13.5.
        double l_factor = (l_num_values + 1) * l_num_values / ((l_num_values - 2) * l_df * (l_num_values - 3));
        double l_sum_variance2 = l_variance * l_variance;
        // The bias-corrected excess kurtosis: factor · (sum of d⁴) / s⁴ minus 3(n-1)² /
        // ((n-2)(n-3)). The imaginary part uses the same factor but has no offset term.
        double l_return_r = l_factor * l_sum_central4_r / l_sum_variance2 - l_df * l_df / ((l_num_values - 3) * (l_num_values - 2)) * 3;
        double l_return_i = l_factor * l_sum_central4_i / l_sum_variance2;
        return new Lorrevex.NumVal(l_return_r, l_return_i);
    }
    // Fewer than four samples are reported to Module1.ft with position 1, and the method returns
    // null.
    Module1.ft("not enough sample points", 1);
    return null;
}

// End public module Statistics.

}


} // End namespace Elveno.
