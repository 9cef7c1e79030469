/*
 * Element-by-element Op and Times combinations on MatVal arrays whose cells may be numbers or
 * nested matrices, plus arcsine, arccosine and arctangent and their hyperbolic forms. The vector
 * entry points check that their operands are single-column and of matching length. When neither
 * operand reports HasPtrs, they hand the whole array to a specialised kernel chosen by whether
 * m_iarr is null. Otherwise they walk the cells column by column, dispatch on NumVal or MatVal,
 * and re-enter the entry point for nested matrices. mcasin and mcasinh compute the complex arcsine
 * and inverse hyperbolic sine of one value, with separate forms for inputs large enough that
 * squaring would overflow.
 */
using System;
using Mpl.Run;
using Lorrevex;

partial class Module1
{
/// <summary>
/// Pairs the cells of a and b position by position for the Op2 family. Res takes a's shape, and
/// each cell is computed from the two elements according to whether each is a NumVal or a nested
/// MatVal.
/// </summary>
static internal  MatVal DoOp2MatMat (MatVal a ,MatVal b )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL1;

  Ti3 = a.Data.m_rows ;
  Ti5 = a.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  // Columns form the outer loop and rows the inner one, matching GetAt(row, column). b is read
  // with a's index ranges, so it needs at least a's rows and columns.
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V1;
           object V2;
           V2 = b.GetAt(Ti2, Ti1);
           V1 = a.GetAt(Ti2, Ti1);
           if (V1 is NumVal)
             {
             // When only b's element is a matrix, the arguments are swapped so the matrix goes
             // first into Op2_Mat2Num. A matrix followed by a number goes to Op2_Mat1Num in its
             // original order.
             if (V2 is NumVal)
               _TL1 = Op2NumNum ((NumVal)V1 ,(NumVal)V2);
             else
               if (V2 is MatVal)
                 _TL1 = Op2_Mat2Num ((MatVal)V2 ,(NumVal)V1);
               else
                 {
                 // After Raise the method returns Res with only the cells before the bad element
                 // filled in.
                 Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                 return  Res;
                 }
             }
           else
             if (V1 is MatVal)
               {
               if (V2 is NumVal)
                 _TL1 = Op2_Mat1Num ((MatVal)V1 ,(NumVal)V2);
               else
                 if (V2 is MatVal)
                   _TL1 = Op2_Vec1Vec2 ((MatVal)V1 ,(MatVal)V2);
                 else
                   {
                   Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                   return  Res;
                   }
               }
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL1);
           }
       }
  return  Res;
}
/// <summary>
/// Guards the element-wise Op path: a and b must both be single-column and of equal length before
/// Op_MatMat pairs them. For example, a 3x1 and a 4x1 fail the row check.
/// </summary>
static internal  MatVal Op_Vec1Vec2 (MatVal a ,MatVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (b.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 2);
  if (a.Data.m_rows  !=  b.Data.m_rows)
     Mpl.Run.AppException.Raise("array size mismatch", 0xFFFFFFFFU);
  return  Op_MatMat (a ,b );
}
static internal  MatVal Op_MatMat (MatVal a ,MatVal b )
{ 
MatVal  Res;

  // With no HasPtrs on either side, the kernel is picked by which m_iarr fields are null. Both
  // null picks OpRealReal0, only a non-null picks OpComplexReal0, only b non-null picks
  // OpRealComplex0, and both non-null picks OpComplexComplex0. Otherwise DoOpMatMat handles the
  // cells one by one.
  if (!a.HasPtrs  &&  !b.HasPtrs)
    {
    if (a.m_iarr  == null )
      {
      if (b.m_iarr  == null )
         Res = OpRealReal0(a ,b );
      else
         Res = OpRealComplex0(a ,b );
      }
    else
      {
      if (b.m_iarr  == null )
         Res = OpComplexReal0(a ,b );
      else
         Res = OpComplexComplex0(a ,b );
      }
    }
  else
    Res = DoOpMatMat (a ,b );
  return  Res;
}
/// <summary>
/// Same walk as DoOp2MatMat but for the Op family. A nested matrix paired with a number must itself
/// be single-column before Op_Mat2Num or Op_Mat1Num sees it.
/// </summary>
static internal  MatVal DoOpMatMat (MatVal a ,MatVal b )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL1;

  Ti3 = a.Data.m_rows ;
  Ti5 = a.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V1;
           object V2;
           V2 = b.GetAt(Ti2, Ti1);
           V1 = a.GetAt(Ti2, Ti1);
           if (V1 is NumVal)
             {
             if (V2 is NumVal)
               _TL1 = OpNumNum ((NumVal)V1 ,(NumVal)V2);
             else
               if (V2 is MatVal)
                 {
                 MatVal V4 = (MatVal)V2;
                 // A nested matrix in b paired with a number in a has to be a column vector. A 2x3
                 // element raises against argument 2 and returns the partial result.
                 if (V4.Data.m_cols  !=  1)
                   {
                   Mpl.Run.AppException.Raise("must be vector", 2);
                   return  Res;
                   }
                 _TL1 = Op_Mat2Num (V4 ,(NumVal)V1);
                 }
               else
                 {
                 Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                 return  Res;
                 }
             }
           else
             if (V1 is MatVal)
               {
               // Two nested matrices go through Op_Vec1Vec2 and back into Op_MatMat, so the
               // recursion depth follows the nesting depth of the cells.
               MatVal V5 = (MatVal)V1;
               if (V2 is NumVal)
                 {
                 if (V5.Data.m_cols  !=  1)
                   {
                   Mpl.Run.AppException.Raise("must be vector", 2);
                   return  Res;
                   }
                 _TL1 = Op_Mat1Num (V5 ,(NumVal)V2);
                 }
               else
                 if (V2 is MatVal)
                   _TL1 = Op_Vec1Vec2 (V5 ,(MatVal)V2);
                 else
                   {
                   Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                   return  Res;
                   }
               }
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL1);
           }
       }
  return  Res;
}
/// <summary>
///  Atan2(a,b)   returns the arc whose tangent is a/b, in radians.
///            If b==0.0, it returns +[pi]/2 if a>0, or -[pi]/2 otherwise.
///            If a==0.0, it returns 0 if b>0 and [pi] if b<0.
/// </summary>
static internal  System.Double Atan2 (System.Double a, System.Double b )
{ 
double  R2; 
double  R3;
    // b is tested first, so Atan2(0, 0) takes this branch and, since a > 0 fails, yields -pi/2.
    // Atan2(-3, 0) also gives -pi/2.
    if( (b == 0) )
    {
        if( (a > 0) )
           R3 = (System.Math.PI / 2);
        else
           R3 = -(System.Math.PI / 2);
    }
    else if( (a == 0) )
    {
        if( (b > 0) )
           R2 = 0.0;
        else
           R2 = System.Math.PI;
        R3 = R2;
    }
    else 
        R3 = (System.Math.Atan2( a, b ));
    return  R3;
}
/// <summary>
/// Arcsine of a column vector. HasPtrs sends it to DoArcSin for per-cell handling. Otherwise a null
/// m_iarr selects llRC_asin and a non-null one selects RC_asin.
/// </summary>
static internal  MatVal Global_ArcSin (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcSin (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_asin(Arg1);
      else
         Res = RC_asin(Arg1);
      }
  return  Res;
}
/// <summary>
/// Numbers go to doASin and nested matrices back to Global_ArcSin, so every nested cell must also
/// be a column vector. The result has Arg1's shape.
/// </summary>
static internal  MatVal DoArcSin (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL8;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL8 = doASin ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL8 = Global_ArcSin ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL8);
           }
       }
  return  Res;
}
/// <summary>
/// Writes the complex arcsine of Arg1 into Out1, split into three cases: real input, purely
/// imaginary input and the general case. Each case has a separate form for magnitudes where
/// squaring would overflow a double.
/// </summary>
static internal  void mcasin (ref num_val Out1 ,ref num_val Arg1 )
{ 
System.Double  re;
System.Double  im;
System.Double  Ti1;
System.Double  Ti2;
System.Double  Ti3;
System.Double  Ti4;
System.Double  Ti5;
System.Double  Ti6;
System.Double  Ti7;
System.Double  Ti8;
System.Double  Ti9;
System.Double  Ti10;
System.Double  Ti11;
System.Double  r;
System.Double  i ;

  re = Arg1.rp ;
  im = Arg1.ip ;
  r = 0.0;
  i = 0.0;
  // Inside [-1, 1] a real input is plain Math.Asin, and re = 1 lands here. Outside that range the
  // real part saturates at plus or minus pi/2 and the imaginary part is a log form. For example,
  // re = 2 gives r = pi/2 and i = -log(sqrt(3) + 2) = -1.317.
  if (im == 0.0)
    {
    if (re == 0.0)
      {
      r = 0.0;
      i = 0.0;
      }
    else
      if (System.Math.Abs(re ) <= 1.0)
        {
        r = System.Math.Asin(re );
        i = 0.0;
        }
      else
        if (re >= 1.0 && re < 1.0E+153)
          {
          r = System.Math.PI / 2.0;
          i = -System.Math.Log(System.Math.Sqrt((re * re ) - 1.0) + re );
          }
        else
          if (re >= 1.0E+153)
            {
            r = System.Math.PI / 2.0;
            i = -0.6931471805599453 - System.Math.Log(re );
            }
          else
            if (re > -1.0E+153 && re < -1.0)
              {
              r = -(System.Math.PI / 2.0);
              i = System.Math.Log(System.Math.Sqrt((re * re ) - 1.0) - re );
              }
            else
              if (re <= -1.0E+153)
                {
                r = -(System.Math.PI / 2.0);
                i = System.Math.Log((- re )) + 0.6931471805599453;
                }
    }
  else
    if (re == 0.0)
      {
      r = 0.0;
      if (im >= 0.0 && im < 1.0E+153)
        i = System.Math.Log(System.Math.Sqrt((im * im ) + 1.0) + im );
      else
        if (im >= 1.0E+153)
          i = System.Math.Log(im ) + 0.6931471805599453;
        else
          if (im < 0.0 && im > -1.0E+153)
            i = -System.Math.Log(System.Math.Sqrt((im * im ) + 1.0) - im );
          else
            i = -System.Math.Log((- im )) - 0.6931471805599453;
      }
    else
      {
      // When both magnitudes are at most 1e7, Ti4 and Ti6 are the distances |z + 1| and |z - 1|.
      // Ti7 is half their difference and Ti8 is their sum.
      Ti1 = System.Math.Abs(re );
      if (!(Ti1 > 1.0E+07) && !(System.Math.Abs(im ) > 1.0E+07))
        {
        Ti2 = re + 1.0;
        Ti3 = im * im ;
        Ti4 = System.Math.Sqrt((Ti2 * Ti2 ) + Ti3 );
        Ti5 = re - 1.0;
        Ti6 = System.Math.Sqrt((Ti5 * Ti5 ) + Ti3 );
        Ti7 = Ti4 * 0.5 - Ti6 * 0.5;
        Ti8 = Ti6 + Ti4 ;
        Ti9 = Ti8 ;
        // Ti8 is at least 2 by the triangle inequality, but rounding can leave it just under. Then
        // (Ti9 - 2) would be negative and the square root NaN, so clamping to 2 gives an imaginary
        // magnitude of exactly 0.
        if (Ti9 < 2.0)
          Ti9 = 2.0;
        // log(sqrt(Ti9^2 - 4) + Ti9) - ln 2 is the inverse hyperbolic cosine of Ti9/2. For z = 1 +
        // i, Ti4 = 2.236, Ti6 = 1 and Ti8 = 3.236, so this magnitude is 1.061 before the
        // SignFactor(-im, re) factor and the negation.
        i = -((System.Math.Log(System.Math.Sqrt((Ti9 - 2.0) * (Ti9 + 2.0)) + Ti9 )
             - 0.6931471805599453) * SignFactor((- im ) ,re ));
        }
      else
        {
        Ti10 = System.Math.Abs(im );
        // Past 1e7, the components are divided by the larger magnitude before squaring and the
        // root is multiplied back. Ti4 and Ti6 are still |z + 1| and |z - 1|, but no huge value is
        // squared.
        if (Ti1 > Ti10 )
          {
          Ti2 = (re + 1.0) / re ;
          Ti11 = im / re ;
          Ti5 = (re - 1.0) / re ;
          Ti3 = Ti11 * Ti11 ;
          Ti4 = System.Math.Sqrt((Ti2 * Ti2 ) + Ti3 ) * Ti1 ;
          Ti6 = System.Math.Sqrt((Ti5 * Ti5 ) + Ti3 ) * Ti1 ;
          }
        else
          {
          Ti2 = (re + 1.0) / im ;
          Ti5 = (re - 1.0) / im ;
          Ti4 = System.Math.Sqrt((Ti2 * Ti2 ) + 1.0) * Ti10 ;
          Ti6 = System.Math.Sqrt((Ti5 * Ti5 ) + 1.0) * Ti10 ;
          }
        Ti7 = Ti4 * 0.5 - Ti6 * 0.5;
        Ti8 = Ti6 + Ti4 ;
        // For large Ti8 the inverse hyperbolic cosine of Ti8/2 is close to log(Ti8), so the plain
        // log is used.
        i = -(SignFactor((- im ) ,re ) * System.Math.Log(Ti8 ));
        }
      // Subtracting two nearly equal distances can cancel to 0. Since |z+1|^2 - |z-1|^2 = 4*re,
      // half the difference also equals 2*re / Ti8, which keeps a small real part's sign and size.
      if (Ti7 == 0.0)
        Ti7 = (re * 2.0) / Ti8 ;
      // Rounding can push Ti7 just past 1 in magnitude, where Math.Asin returns NaN, so it is
      // clamped first. For z = 1 + i, Ti7 = 0.618 gives r = 0.666.
      if (Ti7 > 1.0)
        Ti7 = 1.0;
      else
        if (Ti7 < - 1.0)
          Ti7 = -1.0;
      r = System.Math.Asin(Ti7 );
      }
  Out1.rp  = r;
  Out1.ip  = i;
  return ;
}
/// <summary>
/// Same dispatch as Global_ArcSin: a column-vector check, then DoArcSinh when HasPtrs is set, else
/// llRC_asinh for a null m_iarr and RC_asinh otherwise.
/// </summary>
static internal  MatVal Global_ArcSinh (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcSinh (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_asinh(Arg1);
      else
         Res = RC_asinh(Arg1);
      }
  return  Res;
}
/// <summary>
/// Applies doASinh to numeric cells and re-enters Global_ArcSinh for nested matrices, filling a
/// result of Arg1's shape.
/// </summary>
static internal  MatVal DoArcSinh (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL25;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL25 = doASinh ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL25 = Global_ArcSinh ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL25);
           }
       }
  return  Res;
}
/// <summary>
/// Writes the complex inverse hyperbolic sine of Arg1 into Out1, mirroring mcasin with the real and
/// imaginary axes exchanged. The general case measures distances to i and -i instead of to 1 and
/// -1.
/// </summary>
static internal  void mcasinh (ref num_val Out1 ,
 ref num_val Arg1 )
{ 
System.Double  re;
System.Double  im;
System.Double  Ti1;
System.Double  Ti2;
System.Double  Ti3;
System.Double  Ti4;
System.Double  Ti5;
System.Double  Ti6;
System.Double  Ti7;
System.Double  Ti8;
System.Double  Ti9;
System.Double  Ti10;
System.Double  Ti11;
System.Double  Ti12;
System.Double  Ti13;
System.Double  Ti14;
System.Double  r;
System.Double  i;

  re = Arg1.rp ;
  im = Arg1.ip ;
  if (re == 0.0 && im == 0.0)
    {
    r = 0.0;
    i = 0.0;
    }
      else
        if (im == 0.0)
          {
          i = 0.0;
          // Past 1e153 in magnitude, sqrt(re*re + 1) + |re| is taken as 2*|re|, giving log(|re|) +
          // ln 2 with re's sign. Below that, the negative side goes through -re to avoid
          // cancelling the root against re.
          if ((re > 1.0E+153) || (re < -1.0E+153))
            if ((re >= 0.0))
              r = System.Math.Log(re ) + 0.6931471805599453;
            else
              r = -(System.Math.Log((- re )) + 0.6931471805599453);
          else
            if ((re >= 0.0))
              r = System.Math.Log(System.Math.Sqrt((re * re ) + 1.0) + re );
            else
              r = -System.Math.Log(System.Math.Sqrt((re * re ) + 1.0) - re );
          }
      else
        if (re == 0.0)
          {
          // When |im| <= 1, r = 0 and i = Math.Asin(im). Beyond 1 the imaginary part saturates at
          // plus or minus pi/2 and the real part is a log form. For example, im = 2 gives r =
          // log(sqrt(3) + 2) = 1.317 and i = pi/2.
          if ((im < - 1.0))
            if ((im > -1.0E+153))
              {
              r = -System.Math.Log(System.Math.Sqrt((im * im ) - 1.0) - im );
              i = -(System.Math.PI / 2.0);
              }
            else
              {
              r = -System.Math.Log((- im )) - 0.6931471805599453;
              i = -(System.Math.PI / 2.0);
              }
          else
            if ((im >= - 1.0 && im <= 1.0 ))
              {
              r = 0.0;
              i = System.Math.Asin(im );
              }
            else
              if ((im < 1.0E+153))
                {
                r = System.Math.Log(System.Math.Sqrt((im * im ) - 1.0) + im );
                i = System.Math.PI / 2.0;
                }
              else
                {
                r = System.Math.Log(im ) + 0.6931471805599453;
                i = System.Math.PI / 2.0;
                }
          }
      else
        {
        Ti1 = System.Math.Abs(re );
        // With both magnitudes at most 1e153, re^2 + im^2 stays at most 2e306, below the double
        // maximum. So Ti4 = sqrt(re^2 + (im+1)^2) = |z + i| and Ti5 = |z - i| are formed directly,
        // and Ti8 is half their sum.
        if (!(Ti1 > 1.0E+153) && !(System.Math.Abs(im ) > 1.0E+153))
          {
          Ti2 = (im * im ) + (re * re );
          Ti3 = im * 2.0;
          Ti4 = System.Math.Sqrt(Ti3 + Ti2 + 1.0);
          Ti5 = System.Math.Sqrt(Ti2 - Ti3 + 1.0);
          Ti6 = Ti5 * 0.5;
          Ti7 = Ti4 * 0.5;
          Ti8 = Ti7 + Ti6 ;
          // Ti8 is at least 1 by the triangle inequality, so clamping only undoes rounding.
          // log(sqrt(Ti8^2 - 1) + Ti8) is then the inverse hyperbolic cosine of Ti8, multiplied by
          // SignFactor(re, im).
          if (Ti8 < 1.0)
            Ti8 = 1.0;
          r = System.Math.Log(System.Math.Sqrt((Ti8 * Ti8 ) - 1.0) + Ti8 ) * SignFactor(re ,im );
          }
        else
          {
          Ti9 = System.Math.Abs(im );
          // Dividing by the larger of |re| and |im| before squaring, then multiplying back, keeps
          // Ti4 and Ti5 equal to |z + i| and |z - i|. log(Ti7 + Ti6) + ln 2 equals the log of
          // their full sum.
          if ((Ti1 > Ti9 ))
            {
            Ti10 = (im + 1.0) / re ;
            Ti11 = (im - 1.0) / re ;
            Ti4 = System.Math.Sqrt((Ti10 * Ti10 ) + 1.0) * Ti1 ;
            Ti5 = System.Math.Sqrt((Ti11 * Ti11 ) + 1.0) * Ti1 ;
            }
          else
            {
            Ti12 = re / im ;
            Ti10 = (im + 1.0) / im ;
            Ti11 = (im - 1.0) / im ;
            Ti13 = Ti12 * Ti12 ;
            Ti4 = System.Math.Sqrt((Ti10 * Ti10 ) + Ti13 ) * Ti9 ;
            Ti5 = System.Math.Sqrt((Ti11 * Ti11 ) + Ti13 ) * Ti9 ;
            }
          Ti6 = Ti5 * 0.5;
          Ti7 = Ti4 * 0.5;
          r = SignFactor(re ,im ) * (System.Math.Log(Ti7 + Ti6 ) + 0.6931471805599453);
          }
        Ti14 = Ti7 - Ti6 ;
        // If half the difference cancels to 0, the identity |z+i|^2 - |z-i|^2 = 4*im gives the
        // same value as 2*im / (Ti4 + Ti5). The value is then clamped to [-1, 1] so Math.Asin
        // cannot return NaN.
        if (Ti14 == 0.0)
          Ti14 = (im * 2.0) / (Ti5 + Ti4 );
        if (Ti14 > 1.0)
          Ti14 = 1.0;
        else
          if (Ti14 < - 1.0)
            Ti14 = -1.0;
        i = System.Math.Asin(Ti14 );
        }

  Out1.rp  = r;
  Out1.ip  = i;
  return ;
}
/// <summary>
/// Arccosine entry point with the same shape: a column vector is required, DoArcCos is used for
/// HasPtrs, and llRC_acos or RC_acos is chosen by whether m_iarr is null.
/// </summary>
static internal  MatVal Global_ArcCos (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcCos (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_acos(Arg1);
      else
         Res = RC_acos(Arg1);
      }
  return  Res;
}
/// <summary>
/// Numbers go through doACos and nested matrices recurse into Global_ArcCos. A cell of any other
/// type stops the walk with Raise.
/// </summary>
static internal  MatVal DoArcCos (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL38;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL38 = doACos ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL38 = Global_ArcCos ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL38);
           }
       }
  return  Res;
}
/// <summary>
/// Inverse hyperbolic cosine entry point: a column-vector check, then DoArcCosh, llRC_acosh or
/// RC_acosh by the same HasPtrs and m_iarr tests.
/// </summary>
static internal  MatVal Global_ArcCosh (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcCosh (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_acosh(Arg1);
      else
         Res = RC_acosh(Arg1);
      }
  return  Res;
}
/// <summary>
/// Uses doACosh for numeric cells and Global_ArcCosh for nested matrices, writing each into the
/// matching cell of Res.
/// </summary>
static internal  MatVal DoArcCosh (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL57;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL57 = doACosh ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL57 = Global_ArcCosh ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL57);
           }
       }
  return  Res;
}
/// <summary>
/// Arctangent entry point: a column-vector check, then DoArcTan, llRC_atan or RC_atan by the
/// HasPtrs and m_iarr tests.
/// </summary>
static internal  MatVal Global_ArcTan (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcTan (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_atan(Arg1);
      else
         Res = RC_atan(Arg1);
      }
  return  Res;
}
/// <summary>
/// Numbers go to doATan and nested matrices back to Global_ArcTan, so nesting is handled to any
/// depth.
/// </summary>
static internal  MatVal DoArcTan (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL70;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL70 = doATan ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL70 = Global_ArcTan ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL70);
           }
       }
  return  Res;
}
/// <summary>
/// Inverse hyperbolic tangent entry point: a column-vector check, then DoArcTanh, llRC_atanh or
/// RC_atanh.
/// </summary>
static internal  MatVal Global_ArcTanh (MatVal Arg1 )
{ 
MatVal  Res;

  if (Arg1.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (Arg1.HasPtrs)
    Res = DoArcTanh (Arg1);
  else
      {
      if (Arg1.m_iarr  == null )
         Res = llRC_atanh(Arg1);
      else
         Res = RC_atanh(Arg1);
      }
  return  Res;
}
/// <summary>
/// Uses doATanh on numeric cells and Global_ArcTanh on nested matrices, with Res shaped like Arg1.
/// </summary>
static internal  MatVal DoArcTanh (MatVal Arg1 )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL75;

  Ti3 = Arg1.Data.m_rows ;
  Ti5 = Arg1.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = Arg1.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             _TL75 = doATanh ((NumVal)V2);
           else
             if (V2 is MatVal)
               _TL75 = Global_ArcTanh ((MatVal)V2);
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL75);
           }
       }
  return  Res;
}
/// <summary>
/// Both operands must be single-column and of equal length before Times_MatMat combines them. For
/// example, a 3x1 with a 3x2 fails the column check on argument 2.
/// </summary>
static internal  MatVal Times_Mat1Mat2 (MatVal a ,MatVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  if (b.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 2);
  if (a.Data.m_rows  !=  b.Data.m_rows)
     Mpl.Run.AppException.Raise("array size mismatch", 0xFFFFFFFFU);
  return  Times_MatMat (a ,b );
}
/// <summary>
/// A matrix in the first position times a scalar. HasPtrs goes to DoTimesScalar. Otherwise, a null
/// m_iarr on a picks MTRealRealScalar0 when b's imaginary part is exactly 0 and MTScalarReal0 when
/// it is not. A non-null m_iarr picks MTScalar0 whatever b holds.
/// </summary>
static internal  MatVal Times_Mat1Num (MatVal a ,NumVal b )
{ 
MatVal  Res;

  if (a.HasPtrs)
    Res = DoTimesScalar (a ,b );
  else
    {
    if (a.m_iarr  == null ) 
      {
      if (b.Data.ip  == 0.0)
         Res = MTRealRealScalar0(a ,ref b.Data );
      else
         Res = MTScalarReal0(a ,ref b.Data );
      }
    else
       Res = MTScalar0(a ,ref b.Data );
    } //ifend
  return  Res;
}
/// <summary>
/// Numeric cells go to doMultiplyMat2Mat2 with the cell first. Nested matrices go to
/// Times_Vector1NumItem, which requires a column vector and re-enters Times_Mat1Num.
/// </summary>
static internal  MatVal DoTimesScalar (MatVal a ,NumVal b )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti7;
MatVal  Res;
object  _TL84;

  Ti3 = a.Data.m_rows ;
  Ti7 = a.Data.m_cols ;
  Res = new MatVal(Ti3, Ti7);
  for (Ti1 = 0;Ti1 < Ti7 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = a.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             {
             NumVal V3 = (NumVal)V2;
             if (b is NumVal)
               _TL84 = doMultiplyMat2Mat2 (V3 ,b);
             else
               if ((object)b is MatVal)
                 {
                 MatVal V4 = (object)b as MatVal;
                 _TL84 = Times_Vector2Num (V4 ,V3);
                 }
               else
                 {
                 Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                 return  Res;
                 }
             }
           else
             if (V2 is MatVal)
               {
               MatVal V5 = (MatVal)V2;
               if (b is NumVal)
                 _TL84 = Times_Vector1NumItem (V5 ,b);
               else
                 if ((object)b is MatVal)
                   _TL84 = Times_Mat1Mat2 (V5 ,(object)b as MatVal);
                 else
                   {
                   Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                   return  Res;
                   }
               }
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL84);
           }
       }
  return  Res;
}
/// <summary>
/// Counterpart of Times_Mat1Num for a matrix from the second position; Times_NumVector2 swaps its
/// arguments into this call. It picks MTRealRealScalar20, MTRealScalar0 or MTScalar20 by the same
/// m_iarr and imaginary-part tests, or DoTimesScalar2 when HasPtrs is set.
/// </summary>
static internal  MatVal Times_Mat2Num (MatVal a ,NumVal b )
{ 
MatVal  Res;

  if (a.HasPtrs)
    Res = DoTimesScalar2 (a ,b );
  else
    {
    if (a.m_iarr  == null ) 
      {
      if (b.Data.ip  == 0.0)
         Res = MTRealRealScalar20(a ,ref b.Data );
      else
         Res = MTRealScalar0(a ,ref b.Data );
      }
    else
       Res = MTScalar20(a ,ref b.Data );
    } //ifend
  return  Res;
}
/// <summary>
/// Numeric cells go to RevTimesNumNum. Nested matrices go to Times_Vector2Num, which checks they
/// are column vectors and comes back through Times_Mat2Num, so every nesting level keeps using the
/// Rev and 2 variants.
/// </summary>
static internal  MatVal DoTimesScalar2 (MatVal a ,NumVal b )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti7;
MatVal  Res;
object  _TL125;

  Ti3 = a.Data.m_rows ;
  Ti7 = a.Data.m_cols ;
  Res = new MatVal(Ti3, Ti7);
  for (Ti1 = 0;Ti1 < Ti7 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V2;
           V2 = a.GetAt(Ti2, Ti1);
           if (V2 is NumVal)
             {
             NumVal V3 = (NumVal)V2;
             if (b is NumVal)
               _TL125 = RevTimesNumNum (V3 ,b);
             else
               if ((object)b is MatVal)
                 {
                 MatVal V4 = (object)b as MatVal;
                 if (V4.Data.m_cols  !=  1)
                    {
                    Mpl.Run.AppException.Raise("must be vector", 2);
                    return  Res;
                    }
                 _TL125 = RevTimes_MatNum (V4 ,V3);
                 }
               else
                 {
                 Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                 return  Res;
                 }
             }
           else
             if (V2 is MatVal)
               {
               MatVal V5 = (MatVal)V2;
               if (b is NumVal)
                 _TL125 = Times_Vector2Num (V5 ,b);
               else
                 if ((object)b is MatVal)
                   _TL125 = RevTimes_MatMat (V5 ,(object)b as MatVal);
                 else
                   {
                   Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
                   return  Res;
                   }
               }
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL125);
           }
       }
  return  Res;
}
/// <summary>
/// Checks that a is a column vector, reporting argument 1, ahead of Times_Mat1Num.
/// </summary>
static internal  MatVal Times_Vector1Num (MatVal a ,NumVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  return  Times_Mat1Num (a ,b );
}
/// <summary>
/// Checks the vector as argument 2, then passes it first, so Times_Mat2Num receives matrix and
/// number in matrix-first order.
/// </summary>
static internal  MatVal Times_NumVector2 (NumVal a ,MatVal b )
{ 
  if (b.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 2);
  return  Times_Mat2Num (b ,a );
}
/// <summary>
/// Same check and call as Times_Vector1Num; DoTimesScalar reaches Times_Mat1Num through this one.
/// </summary>
static internal  MatVal Times_Vector1NumItem (MatVal a ,NumVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 1);
  return  Times_Mat1Num (a ,b );
}
/// <summary>
/// Reports a non-column a against argument 2, then calls Times_Mat2Num.
/// </summary>
static internal  MatVal Times_Vector2Num (MatVal a ,NumVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 2);
  return  Times_Mat2Num (a ,b );
}
static internal  MatVal Times_MatMat (MatVal a ,MatVal b )
{ 
MatVal  Res;

  // With neither operand marked HasPtrs, one of MTRealReal0, MTRealComplex0, MTComplexReal0 or
  // MTComplexComplex0 is chosen by which m_iarr fields are null, in the same pattern as Op_MatMat.
  // Otherwise DoTimesMatMat walks the cells.
  if (!a.HasPtrs  &&  !b.HasPtrs)
    {
    if (a.m_iarr  == null )
      {
      if (b.m_iarr  == null )
         Res = MTRealReal0(a ,b );
      else
         Res = MTRealComplex0(a ,b );
      }
    else
      {
      if (b.m_iarr  == null )
         Res = MTComplexReal0(a ,b );
      else
         Res = MTComplexComplex0(a ,b );
      }
    }
  else
    Res = DoTimesMatMat (a ,b );
  return  Res;
}
/// <summary>
/// Combines cell pairs as DoOpMatMat does. Two numbers go through doMultiplyMat2Mat2. A number with
/// a nested column vector goes through Times_Mat2Num or Times_Mat1Num with the matrix first. Two
/// nested matrices go through Times_Mat1Mat2, which checks lengths and recurses into Times_MatMat.
/// </summary>
static internal  MatVal DoTimesMatMat (MatVal a ,MatVal b )
{ 
int  Ti1;
int  Ti2;
int  Ti3;
int  Ti5;
MatVal  Res;
object  _TL100;

  Ti3 = a.Data.m_rows ;
  Ti5 = a.Data.m_cols ;
  Res = new MatVal(Ti3, Ti5);
  for (Ti1 = 0;Ti1 < Ti5 ;Ti1 = Ti1 + 1)
       {
       for (Ti2 = 0;Ti2 < Ti3 ;Ti2 = Ti2 + 1)
           {
           object V1;
           object V2;
           V2 = b.GetAt(Ti2, Ti1);
           V1 = a.GetAt(Ti2, Ti1);
           if (V1 is NumVal)
             {
             if (V2 is NumVal)
               _TL100 = doMultiplyMat2Mat2 ((NumVal)V1 ,(NumVal)V2);
             else
               if (V2 is MatVal)
                 {
                 MatVal V4 = (MatVal)V2;
                 if (V4.Data.m_cols  !=  1)
                   {
                   Mpl.Run.AppException.Raise("must be vector", 2);
                   return  Res;
                   }
                 _TL100 = Times_Mat2Num (V4 ,(NumVal)V1);
                 }
               else
                 {
                 Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                 return  Res;
                 }
             }
           else
             if (V1 is MatVal)
               {
               MatVal V5 = (MatVal)V1;
               if (V2 is NumVal)
                 {
                 if (V5.Data.m_cols  !=  1)
                   {
                   Mpl.Run.AppException.Raise("must be vector", 1);
                   return  Res;
                   }
                 _TL100 = Times_Mat1Num (V5 ,(NumVal)V2);
                 }
               else
                 if (V2 is MatVal)
                   _TL100 = Times_Mat1Mat2 (V5 ,(MatVal)V2);
                 else
                   {
                   Mpl.Run.AppException.Raise("must be a scalar or a vector", 2);
                   return  Res;
                   }
               }
             else
               {
               Mpl.Run.AppException.Raise("must be a scalar or a vector", 1);
               return  Res;
               }
           Res.SetAt(Ti2, Ti1, _TL100);
           }
       }
  return  Res;
}
/// <summary>
/// Requires a single-column a, reported as argument 2, before RevTimes_MatNum.
/// </summary>
static internal  MatVal RevTimes_VectorNum (MatVal a ,NumVal b )
{ 
  if (a.Data.m_cols  !=  1)
     Mpl.Run.AppException.Raise("must be vector", 2);
  return  RevTimes_MatNum (a ,b );
}
}
