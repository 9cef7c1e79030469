//*****************************************************************************
// ari.cs
//
// binary arithmetic operators
//*****************************************************************************
using System;using System.Runtime.InteropServices;using Mpl.Run;using NUM=Lorrevex.NumVal;using MAT=Lorrevex.MatVal;
#pragma warning disable 109,169
internal partial class Module1
{
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minus(MAT a,MAT  b)
{
  // Chooses a subtraction routine from how the operands are stored. When neither operand reports
  // HasPtrs, whether each m_iarr is null selects one of the four _RR/_RI/_IR/_II variants, with
  // the first letter following a and the second following b.
  if( !(a.HasPtrs) )
  {
    if( !(b.HasPtrs) )
    {
      if( a.m_iarr == null )
      {
        // For example, when both a.m_iarr and b.m_iarr are null the pair goes to minus_RR, and
        // when only b has an m_iarr it goes to minus_RI.
        if( b.m_iarr == null )
          return minus_RR(a,b);
        else
          return minus_RI(a,b);
      }
      else
      {
        if( b.m_iarr == null )
          return minus_IR(a,b);
        else
          return minus_II(a,b);
      }
    }
  }
  // Reached whenever a or b has HasPtrs, including the mixed case where only one of them does.
  // minus_CC then works element by element through get instead of a specialised variant.
  return minus_CC(a,b);
}
//------------------------------------------
// MATVAL + SCALARVAL
//------------------------------------------
internal static MAT plus(MAT a,NUM  b)
{
  // Builds a new matrix with a's rows and columns and fills it element by element, leaving a
  // untouched. Each element is an object that may be a NUM or a nested MAT, and the runtime type
  // of the element and of b together pick the overload that combines them.
  int r,c,rows,cols;object  o;MAT  cobj;NUM   cnum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  // The loop runs column-outer and row-inner, so for a 2x3 a the visits are
  // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). Each result is written back at the same (r,c).
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    // o starts as a's element and is overwritten with the combined value before ret.set stores it.
    o = a.get(r,c);
    cnum = o as NUM;
    // A scalar element gets plain scalar addition with b, or goes to plusBroadcast with b passed
    // first when b is a MAT.
    if( cnum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = plus(cnum,bnum);
      else
      {
        bobj = b as MAT;
        if( bobj != null )
          o = plusBroadcast(bobj,cnum);
        else
          AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    else
    {
      // A nested matrix element gets b added through plusScalar, or is paired with b through
      // plusEach when b is a MAT.
      cobj = o as MAT;
      if( cobj != null )
      {
        bnum = b as NUM;
        if( bnum != null )
          o = plusScalar(cobj,bnum);
        else
        {
          bobj = b as MAT;
          if( bobj != null )
            o = plusEach(cobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",2U);
        }
      }
      else
      {
        // An element that is neither a NUM nor a MAT cannot take part in the addition, so it
        // raises an error.
        AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    ret.set(r,c,o);
  }  
  return ret;
}
//------------------------------------------
// MATVAL + SCALARVAL
//------------------------------------------
internal static MAT plusRow(MAT a,NUM  b)
{
  // Follows the same walk as plus(MAT,NUM). Scalar elements go through plusRow, while nested
  // matrices go through plusBroadcast, or through plusRowVector when b is a MAT.
  int r,c,rows,cols;object  o;MAT  aobj;NUM   anum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = a.get(r,c);
    anum = o as NUM;
    if( anum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = plusRow(anum,bnum);
      else 
      {
        bobj = b as MAT;
        if( bobj != null )
        {
          // A MAT b is accepted here only if it has exactly one column. For example, a 4x1 b
          // reaches plusColumn, but a 4x2 b raises first.
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = plusColumn(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      aobj = o as MAT;
      if( aobj != null )
      {
        bnum = b as NUM;
        if( bnum != null )
          o = plusBroadcast(aobj,bnum);
        else
        {
          bobj = b as MAT;
          // plusRowVector further requires aobj and bobj to both be single-column with equal row
          // counts, such as 3x1 and 3x1.
          if( bobj != null )
            o = plusRowVector(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
// MATVAL + MATVAL
//------------------------------------------
internal static MAT plus_CC(MAT a,MAT  b)
{
  // Pairs a and b element by element at the same (r,c). The result takes a's shape, and nothing
  // here compares b's rows or columns with a's.
  int r,c,rows,cols;object  o,elem;MAT  aobj,bobj;NUM   bnum;NUM  anum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    // o first holds b's element and elem holds a's. o is then replaced by the combined value.
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    // A scalar from a with a scalar from b is added directly. A scalar from a with a MAT from b
    // goes to rplusVector, which receives the vector first, and only after that element passes the
    // single-column check.
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = plus(anum,bnum);
      else
      {
        bobj = o as MAT;
        if( bobj != null )
        {
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = rplusVector(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
        {
          // A matrix from a paired with a scalar from b must be single-column before plusVector
          // runs. A 2x1 element passes, while a 2x2 element raises "must be vector".
          if( aobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",1U);
          o = plusVector(aobj,bnum);
        }
        else
        {
          bobj = o as MAT;
          // Two nested matrices are passed to plusEach with no shape check at this level.
          if( bobj != null )
            o = plusEach(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",2U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minus(MAT a,NUM  b)
{
  // Subtraction counterpart of plus(MAT,NUM). It uses the same column-outer walk and type
  // dispatch, calling minus, minusBroadcast, minusScalar and minusEach in the matching branches.
  int r,c,rows,cols;object o;MAT  cobj;NUM   cnum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = a.get(r,c);
    cnum = o as NUM;
    if( cnum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = minus(cnum,bnum);
      else
      {
        bobj = b as MAT;
        // minusBroadcast receives b first and the scalar element second, which is the reverse of
        // the operand order. Because subtraction is not symmetric, how that method orders its
        // operands decides the sign of each result.
        if( bobj != null )
          o = minusBroadcast(bobj,cnum);
        else 
          AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    else
    {
      cobj = o as MAT;
      if( cobj != null )
      {
        bnum = b as NUM;
        if( bnum != null )
          o = minusScalar(cobj,bnum);
        else
        {
          bobj = b as MAT;
          if( bobj != null )
            o = minusEach(cobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",2U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusRow(MAT a,NUM  b)
{
  // Subtraction counterpart of plusRow(MAT,NUM). Scalar elements use minusRow or minusColumn, and
  // nested matrices use minusBroadcast or minusRowVector.
  int r,c,rows,cols;object o;MAT  cobj;NUM   cnum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = a.get(r,c);
    cnum = o as NUM;
    if( cnum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = minusRow(cnum,bnum);
      else
      {
        bobj = b as MAT;
        if( bobj != null )
        {
          // As in plusRow, a MAT b must have exactly one column before minusColumn is reached. A
          // 3x1 b is accepted, while a 3x2 b raises.
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = minusColumn(bobj,cnum);
        }
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      cobj = o as MAT;
      if( cobj != null )
      {
        bnum = b as NUM;
        if( bnum != null )
          o = minusBroadcast(cobj,bnum);
        else
        {
          bobj = b as MAT;
          if( bobj != null )
            o = minusRowVector(cobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minus_CC(MAT a,MAT  b)
{
  // Subtraction counterpart of plus_CC. It uses a's shape for the result, reads b at the same
  // indices, and performs no overall shape check.
  int r,c,rows,cols;object o,elem;MAT  aobj,bobj;NUM   anum,bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = minus(anum,bnum);
      else
      {
        bobj = o as MAT;
        if( bobj != null )
        {
          // A scalar from a paired with a matrix from b requires that matrix to be single-column.
          // rminusVector then receives the vector first and the scalar second.
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = rminusVector(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
        {
          // A matrix from a paired with a scalar from b must itself be single-column before
          // minusVector runs.
          if( aobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",1U);
          o = minusVector(aobj,bnum);
        }
        else
        {
          bobj = o as MAT;
          // Two nested matrices are subtracted by minusEach with no shape check here.
          if( bobj != null )
            o = minusEach(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",2U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
// MATVALRC + SCALARVAL
//------------------------------------------
internal static MAT plusColumnVector(MAT a,NUM  b)
{
  // Guards plusColumn by requiring a to have exactly one column. A 5x1 a proceeds, while a 5x2 a
  // raises "must be vector".
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  return plusColumn(a,b);
}
//------------------------------------------
// MATVALRC + MATVALRC
//------------------------------------------
internal static MAT plusRowVector(MAT a,MAT  b)
{
  // Both operands must be single-column with equal row counts. A 3x1 with a 3x1 reaches plusRow,
  // while a 3x1 with a 4x1 raises the size mismatch, which carries UInt32.MaxValue rather than 1U
  // or 2U.
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",1U);
  if( b.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  if( a.Data.m_rows != b.Data.m_rows )
    AppException.Raise("array size mismatch",UInt32.MaxValue);
  return plusRow(a,b);
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusColumnVector(MAT a,NUM  b)
{
  // Applies the same single-column guard as plusColumnVector(MAT,NUM) before handing off to
  // minusColumn.
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  return minusColumn(a,b);
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusRowVector(MAT a,MAT  b)
{
  // Applies the same column and row-count checks as plusRowVector before minusRow runs, so a 2x1
  // paired with a 3x1 raises the size mismatch.
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",1U);
  if( b.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  if( a.Data.m_rows != b.Data.m_rows )
    AppException.Raise("array size mismatch",UInt32.MaxValue);
  return minusRow(a,b);
}
//------------------------------------------
// MATVALRC + SCALARVAL
//------------------------------------------
internal static MAT plusColumn(MAT a,NUM  b)
{
  // If a has HasPtrs, the work goes straight to plusColumn_CC. Otherwise a non-null m_iarr selects
  // _CR, and a null m_iarr lets the ip field of b.Data choose _RR when it is zero or _RC when it
  // is not.
  if( a.HasPtrs)
    return plusColumn_CC(a,b);
  else
  {
    if( a.m_iarr == null )
    {
      // b.Data is passed by ref, so the callee works on b's own Data rather than a copy.
      if( b.Data.ip == 0 )
        return plusColumn_RR(a,ref b.Data);
      else
        return plusColumn_RC(a,ref b.Data);
    }
    else
      return plusColumn_CR(a,ref b.Data);
  }
}
//------------------------------------------
// MATVALRC + MATVALRC
//------------------------------------------
internal static MAT plusRow(MAT a,MAT  b)
{
  // Uses the same storage dispatch as minus(MAT,MAT): the four typed variants apply only when
  // neither operand has HasPtrs, and everything else goes to plusRow_CC.
  if( !(a.HasPtrs) )
  {
    if( !(b.HasPtrs) )
    {
      if( a.m_iarr == null )
      {
        if( b.m_iarr == null )
          return plusRow_RR(a,b);
        else
          return plusRow_RI(a,b);
      }
      else
      {
        if( b.m_iarr == null )
          return plusRow_IR(a,b);
        else
          return plusRow_II(a,b);
      }
    }
  }
  return plusRow_CC(a,b);
}
//------------------------------------------
// minus
//------------------------------------------
internal static MAT minusColumn(MAT a,NUM  b)
{
  // Mirrors plusColumn(MAT,NUM). HasPtrs selects minusColumn_CC, and otherwise m_iarr and then
  // b.Data.ip choose among the _CR, _RR and _RC variants.
  if( a.HasPtrs)
    return minusColumn_CC(a,b);
  else
  {
    if( a.m_iarr == null )
    {
      if( b.Data.ip == 0 )
        return minusColumn_RR(a,ref b.Data);
      else
        return minusColumn_RC(a,ref b.Data);
    }
    else
      return minusColumn_CR(a,ref b.Data);
  }
}
//------------------------------------------
// minus
//------------------------------------------
internal static MAT minusRow(MAT a,MAT  b)
{
  // Uses the same four-way storage choice as plusRow(MAT,MAT), with minusRow_CC as the fallback
  // whenever either operand has HasPtrs.
  if( !(a.HasPtrs) )
  {
    if( !(b.HasPtrs) )
    {
      if( a.m_iarr == null )
      {
        if( b.m_iarr == null )
          return minusRow_RR(a,b);
        else
          return minusRow_RI(a,b);
      }
      else
      {
        if( b.m_iarr == null )
          return minusRow_IR(a,b);
        else
          return minusRow_II(a,b);
      }
    }
  }
  return minusRow_CC(a,b);
}
//------------------------------------------
// MATVAL + SCALARVAL
//------------------------------------------
internal static MAT plusColumn_CC(MAT a ,NUM  b)
{
  // Element-wise fallback for plusColumn. Scalar elements are combined with b through plusColumn,
  // and nested matrices go through plusColumnVector, which requires them to be single-column.
  int r,c,rows,cols;object  o;MAT  cobj;NUM   cnum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = a.get(r,c);
    cnum = o as NUM;
    if( cnum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = plusColumn(cnum,bnum);
      else
      {
        bobj = b as MAT;
        if( bobj != null )
          o = plusBroadcast(bobj,cnum);
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      cobj = o as MAT;
      if( cobj != null )
      {
        bnum = b as NUM;
        // With a NUM, plusColumnVector checks only that cobj has one column. The MAT overload it
        // would call for a MAT b also checks that the row counts match.
        if( bnum != null )
          o = plusColumnVector(cobj,bnum);
        else
        {
          bobj = b as MAT;
          if( bobj != null )
            o = plusColumnVector(cobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
// MATVAL + MATVAL
//------------------------------------------
internal static MAT plusRow_CC(MAT a,MAT  b)
{
  // Element-wise fallback for plusRow(MAT,MAT). Each (r,c) pair of a and b is dispatched by type,
  // and a nested matrix reaching plusColumnVector or plusRowVector re-enters the storage dispatch,
  // so this can recurse through nested levels.
  int r,c,rows,cols;object  o,elem;MAT  aobj,bobj;NUM   anum,bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = plusRow(anum,bnum);
      else
      {
        bobj = o as MAT;
        // In this branch the vector from b is passed first and a's scalar second.
        if( bobj != null )
          o = plusColumnVector(bobj,anum);
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
          o = plusBroadcast(aobj,bnum);
        else
        {
          bobj = o as MAT;
          if( bobj != null )
            o = plusRowVector(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    // The result keeps a's shape, and b is indexed with the same (r,c) without any size
    // comparison.
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusColumn_CC(MAT a ,NUM  b)
{
  // Subtraction counterpart of plusColumn_CC(MAT,NUM). It has the same branch structure, using
  // minusColumn, minusBroadcast and minusColumnVector.
  int r,c,rows,cols;object  o;MAT  cobj;NUM   cnum;MAT   bobj;NUM  bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = a.get(r,c);
    cnum = o as NUM;
    if( cnum != null )
    {
      bnum = b as NUM;
      if( bnum != null )
        o = minusColumn(cnum,bnum);
      else
      {
        bobj = b as MAT;
        // b is passed before the scalar element here as well, so the operand order inside
        // minusBroadcast fixes the sign.
        if( bobj != null )
          o = minusBroadcast(bobj,cnum);
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      cobj = o as MAT;
      if( cobj != null )
      {
        bnum = b as NUM;
        if( bnum != null )
          o = minusColumnVector(cobj,bnum);
        else
        {
          bobj = b as MAT;
          if( bobj != null )
            o = minusColumnVector(cobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusRow_CC(MAT a,MAT  b)
{
  // Subtraction counterpart of plusRow_CC. It differs in the scalar-from-a, matrix-from-b case,
  // which checks for a single-column element and then uses rminusVector.
  int r,c,rows,cols;object  o,elem;MAT  aobj,bobj;NUM   anum,bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = minusRow(anum,bnum);
      else
      {
        bobj = o as MAT;
        if( bobj != null )
        {
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          // rminusVector receives b's vector first and a's scalar second.
          o = rminusVector(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
          o = minusBroadcast(aobj,bnum);
        else
        {
          bobj = o as MAT;
          if( bobj != null )
            o = minusRowVector(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
// MATVALRC + MATVALRC
//------------------------------------------
internal static MAT plusColumnVector(MAT a,MAT  b)
{
  // Requires both operands to have one column and the same number of rows. A 6x1 with a 6x1 is
  // accepted, and a 6x1 with a 5x1 raises "array size mismatch".
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",1U);
  if( b.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  if( a.Data.m_rows != b.Data.m_rows )
    AppException.Raise("array size mismatch",UInt32.MaxValue);
  return plusColumn(a,b);
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusColumnVector(MAT a,MAT  b)
{
  // Applies the same two-column checks and row-count check as plusColumnVector(MAT,MAT) before
  // minusColumn runs.
  if( a.Data.m_cols != 1 )
    AppException.Raise("must be vector",1U);
  if( b.Data.m_cols != 1 )
    AppException.Raise("must be vector",2U);
  if( a.Data.m_rows != b.Data.m_rows )
    AppException.Raise("array size mismatch",UInt32.MaxValue);
  return minusColumn(a,b);
}
//------------------------------------------
// MATVALRC + MATVALRC
//------------------------------------------
internal static MAT plusColumn(MAT a,MAT  b)
{
  // Uses the same storage dispatch as plusRow(MAT,MAT), with plusColumn_CC handling any operand
  // that has HasPtrs.
  if( !(a.HasPtrs) )
  {
    if( !(b.HasPtrs) )
    {
      if( a.m_iarr == null )
      {
        if( b.m_iarr == null )
          return plusColumn_RR(a,b);
        else
          return plusColumn_RI(a,b);
      }
      else
      {
        if( b.m_iarr == null )
          return plusColumn_IR(a,b);
        else
          return plusColumn_II(a,b);
      }
    }
  }
  return plusColumn_CC(a,b);
}
//------------------------------------------
// minus
//------------------------------------------
internal static MAT minusColumn(MAT a,MAT  b)
{
  // Uses the same storage dispatch. When both m_iarr are null it returns minus_RR, and the other
  // three typed cases use the minusColumn_ variants.
  if( !(a.HasPtrs) )
  {
    if( !(b.HasPtrs) )
    {
      if( a.m_iarr == null )
      {
        if( b.m_iarr == null )
          return minus_RR(a,b);
        else
          return minusColumn_RI(a,b);
      }
      else
      {
        if( b.m_iarr == null )
          return minusColumn_IR(a,b);
        else
          return minusColumn_II(a,b);
      }
    }
  }
  return minusColumn_CC(a,b);
}
//------------------------------------------
// MATVAL + MATVAL
//------------------------------------------
internal static MAT plusColumn_CC(MAT a,MAT  b)
{
  // Element-wise fallback for plusColumn(MAT,MAT) that pairs a and b at each (r,c). A nested
  // matrix may reach plusColumn or plusColumnVector again, which re-dispatches on its own storage
  // and can lead back here.
  int r,c,rows,cols;object  o,elem;MAT  aobj,bobj;NUM   anum,bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = plusColumn(anum,bnum);
      else
      {
        bobj = o as MAT;
        if( bobj != null )
        {
          // A matrix element from b paired with a scalar from a must be single-column. It is then
          // passed to rplusVector ahead of the scalar.
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = rplusVector(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
        {
          // A matrix element from a paired with a scalar from b must have one column.
          // plusColumn(MAT,NUM) then chooses its variant from that element's storage and the
          // scalar's Data.
          if( aobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = plusColumn(aobj,bnum);
        }
        else
        {
          bobj = o as MAT;
          // Two nested matrices must both be single-column with equal row counts, which
          // plusColumnVector checks before adding.
          if( bobj != null )
            o = plusColumnVector(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
//------------------------------------------
//  minus
//------------------------------------------
internal static MAT minusColumn_CC(MAT a,MAT  b)
{
  // Subtraction counterpart of plusColumn_CC(MAT,MAT), with minusColumn, rminusVector and
  // minusColumnVector taking the places of the addition routines.
  int r,c,rows,cols;object  o,elem;MAT  aobj,bobj;NUM   anum,bnum;
  rows    = a.Data.m_rows;
  cols    = a.Data.m_cols;
  MAT  ret = new MAT(rows,cols);
  for(c=0; c < cols; ++c)
  for(r=0; r < rows; ++r)
  {
    o = b.get(r,c);
    elem= a.get(r,c);
    anum= elem as NUM;
    if( anum != null )
    {
      bnum = o as NUM;
      if( bnum != null )
        o = minusColumn(anum,bnum);
      else
      {
        bobj = o as MAT;
        if( bobj != null )
        {
          if( bobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          // The single-column matrix from b goes first to rminusVector, with a's scalar second.
          o = rminusVector(bobj,anum);
        }
        else
          AppException.Raise("must be a scalar or a vector",1U);
      }
    }
    else
    {
      aobj = elem as MAT;
      if( aobj != null )
      {
        bnum = o as NUM;
        if( bnum != null )
        {
          // A matrix element from a must be single-column before minusColumn(MAT,NUM)
          // re-dispatches on its storage. For example, a 4x1 element is accepted, while a 4x3
          // element raises.
          if( aobj.Data.m_cols != 1 )
            AppException.Raise("must be vector",2U);
          o = minusColumn(aobj,bnum);
        }
        else
        {
          bobj = o as MAT;
          // minusColumnVector checks the column counts and the row-count match before subtracting
          // the two nested vectors.
          if( bobj != null )
            o = minusColumnVector(aobj,bobj);
          else
            AppException.Raise("must be a scalar or a vector",1U);
        }
      }
      else
      {
        AppException.Raise("must be a scalar or a vector",2U);
      }
    }
    ret.set(r,c,o);
  }
  return ret;
}
}
