/*
 * Checks calls whose operands may each be a plain scalar (NumVal) or a matrix (MatVal), reports
 * bad operands through ft with the 1-based argument position, and forwards valid calls to a
 * handler chosen by where the matrix sits. Each three-argument method runs the same steps: cast
 * every argument, report nested matrices (HasPtrs), report values that are neither kind, then pick
 * one of four handlers for the all-scalar, matrix-first, matrix-second or matrix-third case. Two
 * or more matrices match no handler and reach ft with UInt32.MaxValue in place of a position. The
 * four-argument methods jg and jq require scalar middle arguments through lm and allow a matrix
 * only at the first or last position. Any path that reaches the end of a method after an ft call
 * returns null.
 */
using System;
using Elveno;
using Lorrevex;

static partial class Module1
{
/// <summary>
/// Dispatcher that accepts at most one matrix among three operands; my, mz, na and nb receive the
/// arguments already cast to NumVal or MatVal, with the matrix left in the position it had on
/// input.
/// </summary>
internal static object ja(object arg1, object arg2, object arg3)
  {
  // The scalar cast comes first and the matrix cast is tried only when it fails, so for each
  // position at most one of numN and matN is set and the dispatch tests below never see both.
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  // These stay null when the matching argument is a scalar, which is what the dispatch conditions
  // rely on to tell the four cases apart.
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    // A matrix with HasPtrs set is reported as nested with its position; nesting is tested for all
    // three arguments before any argument is tested for being of neither kind.
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  // A null argument, or one of any other type, leaves both casts null and is reported here with
  // its position.
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  // At most one branch can match, because each position holds either a scalar or a matrix; for
  // example scalar, matrix, scalar sets num1, mat2 and num3 and goes to na.
  if (num1 != null && num2 != null && num3 != null)
    return my(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return mz(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return na(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nb(num1, num2, mat3);
  // Reached when two or three arguments are matrices: matrix, matrix, scalar sets mat1, mat2 and
  // num3, which fits none of the four patterns. It is also reached if an earlier ft call returned
  // while an argument was still unset.
  ft("illegal context", UInt32.MaxValue);
  // Only reached when ft returns, in which case the caller gets null instead of a handler result.
  return null;
  }

/// <summary>
/// Same validation and dispatch as ja, routed to nc for three scalars and to nd, ne or nf when the
/// single matrix is in position 1, 2 or 3.
/// </summary>
internal static object jb(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  // Matrix, scalar, scalar sets mat1, num2 and num3, fails the first test and goes to nd.
  if (num1 != null && num2 != null && num3 != null)
    return nc(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return nd(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return ne(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nf(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja; ng takes three scalars, while nh, ni and nj take the single matrix in
/// position 1, 2 or 3.
/// </summary>
internal static object jc(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  // Scalar, scalar, matrix sets num1, num2 and mat3, fails the first three tests and reaches nj.
  if (num1 != null && num2 != null && num3 != null)
    return ng(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return nh(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return ni(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nj(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to nk, nl, nm or nn by where the matrix sits.
/// </summary>
internal static object jd(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  // Three matrices leave every numN null, so no branch matches and the call falls through to the
  // illegal-context report.
  if (num1 != null && num2 != null && num3 != null)
    return nk(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return nl(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return nm(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nn(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to no for three scalars and to np, nq or nr for a single matrix
/// in position 1, 2 or 3.
/// </summary>
internal static object je(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  // The third argument is cast to a matrix only after its scalar cast failed, as for the first
  // two.
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return no(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return np(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return nq(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nr(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to ns, nt, nu or nv.
/// </summary>
internal static object jf(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return ns(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return nt(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return nu(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return nv(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Four-operand dispatcher: arguments 2 and 3 must convert to scalars through lm, while arguments 1
/// and 4 may each be a scalar or a matrix but not both matrices; nw, nx and ny take the all-scalar,
/// first-matrix and last-matrix cases.
/// </summary>
internal static object jg(object arg1, object arg2, object arg3, object arg4)
  {
  // num2 and num3 start null and are set only through lm's ref parameter, so they stay null unless
  // lm assigns them, and a null here rules out every dispatch branch below.
  NumVal num2 = null, num3 = null;
  MatVal mat1 = null;
  MatVal mat4 = null;
  var num1 = arg1 as NumVal;
  var num4 = arg4 as NumVal;
  // One default error position is passed by reference to both lm calls; this method does not read
  // it afterwards.
  Error.p errorPos = default(Error.p);
  // lm's bool result decides success; on false, argument 2 is reported as not a scalar, whereas
  // the three-argument dispatchers would accept a matrix in this position.
  if (!lm(arg2, ref errorPos, ref num2))
    ft("must be scalar", 2);
  if (!lm(arg3, ref errorPos, ref num3))
    ft("must be scalar", 3);
  // Unlike the three-argument methods, both casts are made for arguments 1 and 4 whether or not
  // the scalar cast succeeded.
  mat1 = arg1 as MatVal;
  mat4 = arg4 as MatVal;
  // Nesting is checked only for the outer arguments, and only after the middle arguments have been
  // checked for being scalars.
  if (mat1 != null && mat1.HasPtrs)
    ft("may not be nested", 1);
  if (mat4 != null && mat4.HasPtrs)
    ft("may not be nested", 4);
  // Scalar, scalar, scalar, matrix sets num1, num2, num3 and mat4 and goes to ny; matrix, scalar,
  // scalar, matrix matches none of the first three branches and reaches the both-matrices report
  // on argument 1.
  if (num1 != null && num2 != null && num3 != null && num4 != null)
    return nw(num1, num2, num3, num4);
  else if (mat1 != null && num2 != null && num3 != null && num4 != null)
    return nx(mat1, num2, num3, num4);
  else if (num1 != null && num2 != null && num3 != null && mat4 != null)
    return ny(num1, num2, num3, mat4);
  else if (mat1 != null && mat4 != null)
    ft("must be scalar",1);
  else if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  // Runs on every path through the chain that does not return, including after the two ft calls
  // above if ft returns, so argument 4 is named in those cases too.
  ft("must be a scalar or a matrix", 4);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to nz for three scalars and to oa, ob or oc for a single matrix
/// in position 1, 2 or 3.
/// </summary>
internal static object jh(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  // Because these kind checks come after all three nesting checks, a nested matrix in a later
  // position is reported before an unusable value in an earlier one.
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return nz(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return oa(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return ob(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return oc(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to od, oe, of or og by where the matrix sits.
/// </summary>
internal static object ji(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return od(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return oe(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return of(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return og(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to oh for three scalars and to oi, oj or ok for a single matrix.
/// </summary>
internal static object jj(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  // Scalar, matrix, matrix sets num1, mat2 and mat3, matches no branch and reaches the
  // illegal-context report.
  if (num1 != null && num2 != null && num3 != null)
    return oh(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return oi(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return oj(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return ok(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja; ol takes three scalars, while om, oo and op take the single matrix in
/// position 1, 2 or 3.
/// </summary>
internal static object jk(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return ol(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return om(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return oo(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return op(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to oq, os, ot or ou by where the matrix sits.
/// </summary>
internal static object jl(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return oq(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return os(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return ot(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return ou(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to ov for three scalars and to ow, ox or oy for a single matrix.
/// </summary>
internal static object jm(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return ov(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return ow(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return ox(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return oy(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to oz, pa, pb or pc by where the matrix sits.
/// </summary>
internal static object jn(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return oz(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return pa(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return pb(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pc(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to pd for three scalars and to pe, pf or pg for a single matrix
/// in position 1, 2 or 3.
/// </summary>
internal static object jo(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return pd(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return pe(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return pf(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pg(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to ph, pi, pj or pk by where the matrix sits.
/// </summary>
internal static object jp(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return ph(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return pi(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return pj(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pk(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same four-operand rules as jg, with pl for four scalars, pm for a matrix first and pn for a
/// matrix last.
/// </summary>
internal static object jq(object arg1, object arg2, object arg3, object arg4)
  {
  NumVal num2 = null, num3 = null;
  MatVal mat1 = null;
  MatVal mat4 = null;
  var num1 = arg1 as NumVal;
  var num4 = arg4 as NumVal;
  Error.p errorPos = default(Error.p);
  // As in jg, the middle arguments must pass lm and are never taken as matrices.
  if (!lm(arg2, ref errorPos, ref num2))
    ft("must be scalar", 2);
  if (!lm(arg3, ref errorPos, ref num3))
    ft("must be scalar", 3);
  mat1 = arg1 as MatVal;
  mat4 = arg4 as MatVal;
  if (mat1 != null && mat1.HasPtrs)
    ft("may not be nested", 1);
  if (mat4 != null && mat4.HasPtrs)
    ft("may not be nested", 4);
  if (num1 != null && num2 != null && num3 != null && num4 != null)
    return pl(num1, num2, num3, num4);
  else if (mat1 != null && num2 != null && num3 != null && num4 != null)
    return pm(mat1, num2, num3, num4);
  else if (num1 != null && num2 != null && num3 != null && mat4 != null)
    return pn(num1, num2, num3, mat4);
  else if (mat1 != null && mat4 != null)
    ft("must be scalar", 1);
  else if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  ft("must be a scalar or a matrix", 4);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to po for three scalars and to pp, pq or pr for a single matrix.
/// </summary>
internal static object jr(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return po(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return pp(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return pq(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pr(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to ps, pt, pu or pv by where the matrix sits.
/// </summary>
internal static object js(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return ps(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return pt(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return pu(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pv(num1, num2, mat3);
  ft("illegal context", UInt32.MaxValue);
  return null;
  }

/// <summary>
/// Same checks as ja, dispatching to pw for three scalars and to px, py or pz for a single matrix
/// in position 1, 2 or 3.
/// </summary>
internal static object jt(object arg1, object arg2, object arg3)
  {
  var num1 = arg1 as NumVal;
  var num2 = arg2 as NumVal;
  var num3 = arg3 as NumVal;
  MatVal mat1 = null;
  MatVal mat2 = null;
  MatVal mat3 = null;
  if (num1 == null)
    {
    mat1 = arg1 as MatVal;
    if (mat1 != null && mat1.HasPtrs)
      ft("may not be nested", 1);
    }
  if (num2 == null)
    {
    mat2 = arg2 as MatVal;
    if (mat2 != null && mat2.HasPtrs)
      ft("may not be nested", 2);
    }
  if (num3 == null)
    {
    mat3 = arg3 as MatVal;
    if (mat3 != null && mat3.HasPtrs)
      ft("may not be nested", 3);
    }
  if (num1 == null && mat1 == null)
    ft("must be a scalar or a matrix", 1);
  if (num2 == null && mat2 == null)
    ft("must be a scalar or a matrix", 2);
  if (num3 == null && mat3 == null)
    ft("must be a scalar or a matrix", 3);
  if (num1 != null && num2 != null && num3 != null)
    return pw(num1, num2, num3);
  else if (mat1 != null && num2 != null && num3 != null)
    return px(mat1, num2, num3);
  else if (num1 != null && mat2 != null && num3 != null)
    return py(num1, mat2, num3);
  else if (num1 != null && num2 != null && mat3 != null)
    return pz(num1, num2, mat3);
  // Any combination with two or more matrices reaches this report, and null is returned if ft
  // returns.
  ft("illegal context", UInt32.MaxValue);
  return null;
  }
}
