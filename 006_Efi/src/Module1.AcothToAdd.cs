internal partial class Module1
{
#if false // another copy of RaiseError(string, ulong); the one built is in Module1.cs
  /// <summary>
  /// The message is passed as a null-terminated ASCII byte string. argumentIndex selects which
  /// argument the error is attached to, and ulong.MaxValue marks none.
  /// </summary>
  private static unsafe void RaiseError(string message, ulong argumentIndex)
  {
    byte[] text = System.Text.Encoding.ASCII.GetBytes(message + "\0");
    fixed (byte* pointer = text)
    {
      // The array stays pinned only inside the fixed block, so bp must not keep the pointer after
      // it returns.
      bp((sbyte*)pointer, argumentIndex);
    }
  }
#endif

  internal static Lorrevex.MatVal AcotNested(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int cols = x.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = x.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal scalar)
        {
          value = AcotScalar(scalar);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          value = AcotVector(matrix);
        }
        else
        {
          AcotElementError();
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  internal static Lorrevex.MatVal AcotComplexArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      double[] sourceImag = x.m_iarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      while (true)
      {
        argument.rp = sourceReal[source];
        argument.ip = sourceImag[source];
        source++;
        mcacot(ref value, ref argument);
        // An infinite real or imaginary part aborts the whole conversion. No partial matrix is
        // returned.
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          // The imaginary array is allocated lazily on the first nonzero imaginary result. Earlier
          // entries keep their default 0.0, which is their correct imaginary part.
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          // Jump over the padding between columns: storage is column-major with leading dimension
          // m_anr, so after each full column of rows elements the source index moves by m_anr -
          // rows. Example: rows 3, m_anr 5, offset 0 reads 0,1,2 then 5,6,7.
          source += x.Data.m_anr - rows;
        }
      }
    }
    // When no element has a nonzero imaginary part, imag stays null and the result is a real
    // matrix. An empty input gives count 0, so the loop is skipped and a zero-length real array is
    // returned.
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  internal static Lorrevex.MatVal AcotRealArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      argument.ip = 0.0;
      while (true)
      {
        argument.rp = sourceReal[source];
        source++;
        mcacot(ref value, ref argument);
        if (double.IsInfinity(value.rp))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, null, rows, x.Data.m_cols);
  }

  internal static void mcacoth(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
  {
    double im = a.ip;
    double re = a.rp;
    // For a real argument with |re| > 1, acoth(x) = atanh(1/x), which stays real. Example: re = 2
    // gives atanh(0.5) ≈ 0.5493.
    if (im == 0.0 && System.Math.Abs(re) > 1.0)
    {
      Lorrevex.num_val inverse = default(Lorrevex.num_val);
      inverse.rp = 1.0 / re;
      inverse.ip = 0.0;
      mcatanh(ref res, ref inverse);
      return;
    }
    // For a purely imaginary argument with a huge magnitude, acoth tends to 0. The result is set
    // to 0 directly so that squaring im below cannot overflow.
    if (re == 0.0 && System.Math.Abs(im) > 1E+153)
    {
      res.rp = 0.0;
      res.ip = 0.0;
    }
    else if (!(System.Math.Abs(re) > 1E+153) && !(System.Math.Abs(im) > 1E+153))
    {
      // acoth has poles at ±1 on the real axis, where (x+1)/(x-1) divides by zero or takes the log
      // of zero.
      if (im == 0.0 && (re == 1.0 || re == -1.0))
      {
        RaiseError("singularity", ulong.MaxValue);
      }
      // The code computes (z+1)/(z-1) as (z+1)·conj(z-1)/|z-1|². The real part of that product is
      // (re+1)(re-1) + im², and the imaginary part is (re-1)·im - (re+1)·im = -2·im.
      double numeratorRe = re + 1.0;
      double denominatorRe = re - 1.0;
      double imSquared = im * im;
      double denominatorNorm = denominatorRe * denominatorRe + imSquared;
      double quotientRe = numeratorRe * denominatorRe + imSquared;
      double quotientIm = denominatorRe * im - numeratorRe * im;
      // This second check catches a zero denominator reached through underflow of the squared
      // terms as well as the exact pole at 1.
      if (denominatorNorm == 0.0)
      {
        RaiseError("singularity", ulong.MaxValue);
      }
      Lorrevex.num_val quotient = default(Lorrevex.num_val);
      quotient.rp = quotientRe / denominatorNorm;
      quotient.ip = quotientIm / denominatorNorm;
      Lorrevex.num_val logarithm = default(Lorrevex.num_val);
      mclog(ref logarithm, ref quotient);
      // acoth(z) = ½·ln((z+1)/(z-1)), so both parts of the logarithm are halved.
      res.rp = logarithm.rp * 0.5;
      res.ip = logarithm.ip * 0.5;
    }
    else
    {
      res.rp = 0.0;
      res.ip = 0.0;
    }
  }

  internal static void AcothElementError()
  {
    RaiseError("must be a scalar or a vector", 1ul);
  }

  internal static Lorrevex.MatVal AcothVectorElement(Lorrevex.MatVal mx)
  {
    // A nested element that is itself a matrix must be a single column. Anything wider is reported
    // against argument 1.
    if (mx.Data.m_cols != 1)
    {
      RaiseError("must be vector", 1ul);
    }
    return AcothMatrix(mx);
  }

  internal static Lorrevex.NumVal AcothScalar(Lorrevex.NumVal a)
  {
    Lorrevex.NumVal result = new Lorrevex.NumVal();
    Lorrevex.Dim dim = a.m_dim;
    // The result dimension is identity when the input is dimensionless. Otherwise Dim.Id is
    // applied with 1u, which is expected to reject or normalize units, since an inverse hyperbolic
    // function needs a dimensionless argument.
    result.m_dim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    mcacoth(ref result.Data, ref a.Data);
    if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
    {
      Mpl.Run.AppException.Raise("floating point error");
    }
    return result;
  }

  internal static Lorrevex.MatVal AcothMatrix(Lorrevex.MatVal mx)
  {
    // Matrices that hold pointers, meaning nested elements, are mapped element by element. Flat
    // matrices go to the real or complex array loops.
    if (mx.HasPtrs)
    {
      return AcothNested(mx);
    }
    Lorrevex.Dim dim = mx.m_dim;
    // The result dimension is computed before the array work and assigned afterwards, because the
    // array helpers build a new MatVal without units.
    Lorrevex.Dim resultDim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    Lorrevex.MatVal result;
    if (mx.m_iarr == null)
    {
      result = AcothRealArray(mx);
    }
    else
    {
      result = AcothComplexArray(mx);
    }
    result.m_dim = resultDim;
    return result;
  }

  internal static Lorrevex.MatVal AcothNested(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int cols = x.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = x.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal scalar)
        {
          value = AcothScalar(scalar);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          value = AcothVectorElement(matrix);
        }
        else
        {
          // An element that is neither a scalar nor a matrix stops the walk. The partially filled
          // result is returned only if the error call comes back.
          AcothElementError();
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  internal static Lorrevex.MatVal AcothComplexArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      double[] sourceImag = x.m_iarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      while (true)
      {
        argument.rp = sourceReal[source];
        argument.ip = sourceImag[source];
        source++;
        mcacoth(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  /// <summary>
  /// Unlike acot, acoth of a real argument can be complex, for example when |x| &lt; 1. So this
  /// real-input path still collects imaginary parts lazily.
  /// </summary>
  internal static Lorrevex.MatVal AcothRealArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      argument.ip = 0.0;
      while (true)
      {
        argument.rp = sourceReal[source];
        source++;
        mcacoth(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  internal static void mcacsc(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
  {
    Lorrevex.num_val quotient = default(Lorrevex.num_val);
    // Zero has no inverse cosecant. It is rejected before the division 1/a, which would otherwise
    // produce an infinity.
    if (a.ip == 0.0 && a.rp == 0.0)
    {
      RaiseError("singularity", ulong.MaxValue);
    }
    Lorrevex.num_val one = new Lorrevex.num_val(1.0);
    // The value is computed as acsc(z) = asin(1/z).
    mcdiv(ref quotient, ref one, ref a);
    mcasin(ref res, ref quotient);
  }

  internal static void AcscElementError()
  {
    RaiseError("must be a scalar or a vector", 1ul);
  }

  internal static Lorrevex.MatVal AcscVectorElement(Lorrevex.MatVal mx)
  {
    if (mx.Data.m_cols != 1)
    {
      RaiseError("must be vector", 1ul);
    }
    return AcscMatrix(mx);
  }

  internal static Lorrevex.NumVal AcscScalar(Lorrevex.NumVal a)
  {
    Lorrevex.NumVal result = new Lorrevex.NumVal();
    Lorrevex.Dim dim = a.m_dim;
    result.m_dim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    mcacsc(ref result.Data, ref a.Data);
    if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
    {
      Mpl.Run.AppException.Raise("floating point error");
    }
    return result;
  }

  internal static Lorrevex.MatVal AcscMatrix(Lorrevex.MatVal mx)
  {
    if (mx.HasPtrs)
    {
      return AcscNested(mx);
    }
    Lorrevex.Dim dim = mx.m_dim;
    Lorrevex.Dim resultDim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    Lorrevex.MatVal result;
    if (mx.m_iarr == null)
    {
      result = AcscRealArray(mx);
    }
    else
    {
      result = AcscComplexArray(mx);
    }
    result.m_dim = resultDim;
    return result;
  }

  internal static Lorrevex.MatVal AcscNested(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int cols = x.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = x.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal scalar)
        {
          value = AcscScalar(scalar);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          value = AcscVectorElement(matrix);
        }
        else
        {
          AcscElementError();
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  internal static Lorrevex.MatVal AcscComplexArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      double[] sourceImag = x.m_iarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      while (true)
      {
        argument.rp = sourceReal[source];
        argument.ip = sourceImag[source];
        source++;
        mcacsc(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  /// <summary>
  /// The real-input path can give complex results because asin(1/x) is complex for |x| &lt; 1.
  /// </summary>
  internal static Lorrevex.MatVal AcscRealArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      argument.ip = 0.0;
      while (true)
      {
        argument.rp = sourceReal[source];
        source++;
        mcacsc(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  internal static void mcacsch(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
  {
    Lorrevex.num_val quotient = default(Lorrevex.num_val);
    if (a.ip == 0.0 && a.rp == 0.0)
    {
      RaiseError("singularity", ulong.MaxValue);
    }
    Lorrevex.num_val one = new Lorrevex.num_val(1.0);
    // The value is computed as acsch(z) = asinh(1/z). Zero was rejected above as a singularity.
    mcdiv(ref quotient, ref one, ref a);
    mcasinh(ref res, ref quotient);
  }

  internal static void AcschElementError()
  {
    RaiseError("must be a scalar or a vector", 1ul);
  }

  internal static Lorrevex.MatVal AcschVectorElement(Lorrevex.MatVal mx)
  {
    if (mx.Data.m_cols != 1)
    {
      RaiseError("must be vector", 1ul);
    }
    return AcschMatrix(mx);
  }

  internal static Lorrevex.NumVal AcschScalar(Lorrevex.NumVal a)
  {
    Lorrevex.NumVal result = new Lorrevex.NumVal();
    Lorrevex.Dim dim = a.m_dim;
    result.m_dim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    mcacsch(ref result.Data, ref a.Data);
    if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
    {
      Mpl.Run.AppException.Raise("floating point error");
    }
    return result;
  }

  internal static Lorrevex.MatVal AcschMatrix(Lorrevex.MatVal mx)
  {
    if (mx.HasPtrs)
    {
      return AcschNested(mx);
    }
    Lorrevex.Dim dim = mx.m_dim;
    Lorrevex.Dim resultDim = ReferenceEquals(dim, Lorrevex.Dim.identity) ? dim : Lorrevex.Dim.Id(dim, 1u);
    Lorrevex.MatVal result;
    if (mx.m_iarr == null)
    {
      result = AcschRealArray(mx);
    }
    else
    {
      result = AcschComplexArray(mx);
    }
    result.m_dim = resultDim;
    return result;
  }

  internal static Lorrevex.MatVal AcschNested(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int cols = x.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = x.GetAt(row, col);
        object value;
        if (element is Lorrevex.NumVal scalar)
        {
          value = AcschScalar(scalar);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          value = AcschVectorElement(matrix);
        }
        else
        {
          AcschElementError();
          return result;
        }
        result.SetAt(row, col, value);
      }
    }
    return result;
  }

  internal static Lorrevex.MatVal AcschComplexArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      double[] sourceImag = x.m_iarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      while (true)
      {
        argument.rp = sourceReal[source];
        argument.ip = sourceImag[source];
        source++;
        mcacsch(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  internal static Lorrevex.MatVal AcschRealArray(Lorrevex.MatVal x)
  {
    int rows = x.Data.m_rows;
    int count = x.Data.m_cols * rows;
    double[] real = new double[count];
    double[] imag = null;
    if (count != 0)
    {
      double[] sourceReal = x.m_rarr;
      int source = x.m_offset;
      int columnEnd = rows;
      int index = 0;
      Lorrevex.num_val argument = default(Lorrevex.num_val);
      Lorrevex.num_val value = default(Lorrevex.num_val);
      argument.ip = 0.0;
      while (true)
      {
        argument.rp = sourceReal[source];
        source++;
        mcacsch(ref value, ref argument);
        if (double.IsInfinity(value.rp) || double.IsInfinity(value.ip))
        {
          Mpl.Run.AppException.Raise("floating point error");
        }
        real[index] = value.rp;
        if (value.ip != 0.0)
        {
          if (imag == null)
          {
            imag = new double[count];
          }
          imag[index] = value.ip;
        }
        index++;
        if (index >= columnEnd)
        {
          if (index >= count)
            break;
          columnEnd += rows;
          source += x.Data.m_anr - rows;
        }
      }
    }
    return new Lorrevex.MatVal(real, imag, rows, x.Data.m_cols);
  }

  internal static void mcadd(ref Lorrevex.num_val res, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
  {
    double sumReal = a.rp + b.rp;
    res.rp = sumReal;
    // If the real sum is NaN, the imaginary part is forced to 0. The result is then reported as a
    // single real NaN rather than a complex value with a leftover imaginary part.
    if (double.IsNaN(sumReal))
    {
      res.ip = 0.0;
    }
    else
    {
      res.ip = a.ip + b.ip;
    }
  }

  internal static void AddOperandError(ulong operandIndex)
  {
    RaiseError("must be a scalar or a matrix", operandIndex);
  }

  internal static ulong AddOperandIndex(ulong operandIndex)
  {
    return operandIndex;
  }

  internal static Lorrevex.MatVal AddMatricesChecked(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Element-wise addition requires identical row and column counts. Any mismatch raises an error
    // with no operand index (ulong.MaxValue).
    if (a.Data.m_rows == b.Data.m_rows && a.Data.m_cols == b.Data.m_cols)
    {
      return AddMatrices(a, b);
    }
    RaiseError("array size mismatch", ulong.MaxValue);
    // This is reached only if RaiseError returns without throwing.
    return null;
  }

  /// <summary>
  /// In this variant the scalar comes first in the original expression and the matrix second. Its
  /// nested path reports errors with reversed operand indices.
  /// </summary>
  internal static Lorrevex.MatVal AddScalarToMatrix(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs)
    {
      return AddScalarToNestedMatrix(a, b);
    }
    Lorrevex.Dim scalarDim = b.m_dim;
    Lorrevex.Dim matrixDim = a.m_dim;
    // Both operands must carry equal dimensions. The fast reference check avoids calling Dim.Eq
    // when they share the same Dim object.
    Lorrevex.Dim resultDim = ReferenceEquals(scalarDim, matrixDim) ? scalarDim : Lorrevex.Dim.Eq(scalarDim, matrixDim);
    Lorrevex.MatVal result;
    if (a.m_iarr == null)
    {
      // The helper is chosen by operand kinds: real matrix with a real scalar, real matrix with a
      // complex scalar, or complex matrix with any scalar.
      if (b.Data.ip == 0.0)
      {
        result = AddRealScalarRealMatrix(a, ref b.Data);
      }
      else
      {
        result = AddComplexScalarRealMatrix(a, ref b.Data);
      }
    }
    else
    {
      result = AddScalarComplexMatrix(a, ref b.Data);
    }
    result.m_dim = resultDim;
    return result;
  }

  /// <summary>
  /// In this variant the matrix is the left operand and the scalar the right one. Operand indices
  /// are reported as given.
  /// </summary>
  internal static Lorrevex.MatVal AddMatrixScalar(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs)
    {
      return AddMatrixScalarNested(a, b);
    }
    Lorrevex.Dim scalarDim = b.m_dim;
    Lorrevex.Dim matrixDim = a.m_dim;
    Lorrevex.Dim resultDim = ReferenceEquals(matrixDim, scalarDim) ? matrixDim : Lorrevex.Dim.Eq(matrixDim, scalarDim);
    Lorrevex.MatVal result;
    if (a.m_iarr == null)
    {
      if (b.Data.ip == 0.0)
      {
        result = AddRealMatrixRealScalar(a, ref b.Data);
      }
      else
      {
        result = AddRealMatrixComplexScalar(a, ref b.Data);
      }
    }
    else
    {
      result = AddComplexMatrixScalar(a, ref b.Data);
    }
    result.m_dim = resultDim;
    return result;
  }

  internal static Lorrevex.NumVal AddScalars(Lorrevex.NumVal a, Lorrevex.NumVal b)
  {
    Lorrevex.NumVal result = new Lorrevex.NumVal();
    Lorrevex.Dim rightDim = b.m_dim;
    Lorrevex.Dim leftDim = a.m_dim;
    result.m_dim = ReferenceEquals(leftDim, rightDim) ? leftDim : Lorrevex.Dim.Eq(leftDim, rightDim);
    mcadd(ref result.Data, ref a.Data, ref b.Data);
    if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
    {
      Mpl.Run.AppException.Raise("floating point error");
    }
    return result;
  }

  internal static Lorrevex.MatVal AddMatrices(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    // Only when neither side is nested do the flat helpers run. Otherwise elements are paired one
    // by one, and each pair may mix scalars and matrices.
    if (!a.HasPtrs && !b.HasPtrs)
    {
      Lorrevex.Dim rightDim = b.m_dim;
      Lorrevex.Dim leftDim = a.m_dim;
      Lorrevex.Dim resultDim = ReferenceEquals(leftDim, rightDim) ? leftDim : Lorrevex.Dim.Eq(leftDim, rightDim);
      Lorrevex.MatVal result;
      if (a.m_iarr == null)
      {
        if (b.m_iarr == null)
        {
          result = AddRealRealMatrices(a, b);
        }
        else
        {
          result = AddRealComplexMatrices(a, b);
        }
      }
      else
      {
        if (b.m_iarr == null)
        {
          result = AddComplexRealMatrices(a, b);
        }
        else
        {
          result = AddComplexComplexMatrices(a, b);
        }
      }
      result.m_dim = resultDim;
      return result;
    }
    return AddNestedMatrices(a, b);
  }

  internal static Lorrevex.MatVal AddScalarToNestedMatrix(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = a.GetAt(row, col);
        object sum;
        if (element is Lorrevex.NumVal scalar)
        {
          if (b is null)
          {
            ReversedAddOperandError(ReversedOperandIndex(2ul));
            ReversedAddOperandError(ReversedOperandIndex(2ul));
            ReversedAddOperandError(ReversedOperandIndex(1ul));
            return result;
          }
          sum = eh(scalar, b);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          if (b is null)
          {
            ReversedAddOperandError(ReversedOperandIndex(2ul));
            ReversedAddOperandError(ReversedOperandIndex(1ul));
            return result;
          }
          sum = AddScalarToMatrix(matrix, b);
        }
        else
        {
          ReversedAddOperandError(ReversedOperandIndex(1ul));
          return result;
        }
        result.SetAt(row, col, sum);
      }
    }
    return result;
  }

  internal static Lorrevex.MatVal AddMatrixScalarNested(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object element = a.GetAt(row, col);
        object sum;
        if (element is Lorrevex.NumVal scalar)
        {
          if (b is null)
          {
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(1ul));
            return result;
          }
          sum = AddScalars(scalar, b);
        }
        else if (element is Lorrevex.MatVal matrix)
        {
          if (b is null)
          {
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(1ul));
            return result;
          }
          sum = AddMatrixScalar(matrix, b);
        }
        else
        {
          AddOperandError(AddOperandIndex(1ul));
          return result;
        }
        result.SetAt(row, col, sum);
      }
    }
    return result;
  }

  /// <summary>
  /// This routine walks the shape of a only. It relies on the caller, such as AddMatricesChecked,
  /// having matched the sizes of a and b first.
  /// </summary>
  internal static Lorrevex.MatVal AddNestedMatrices(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal result = new Lorrevex.MatVal(rows, cols);
    for (int col = 0; col < cols; col++)
    {
      for (int row = 0; row < rows; row++)
      {
        object right = b.GetAt(row, col);
        object left = a.GetAt(row, col);
        object sum;
        if (left is Lorrevex.NumVal leftScalar)
        {
          if (right is Lorrevex.NumVal rightScalar)
          {
            sum = AddScalars(leftScalar, rightScalar);
          }
          else if (right is Lorrevex.MatVal rightMatrix)
          {
            // A scalar on the left with a matrix on the right is added by broadcasting the scalar
            // over that matrix.
            sum = AddScalarToMatrix(rightMatrix, leftScalar);
          }
          else
          {
            // When the right element has an unsupported kind, operand 2 is reported and then
            // operand 1, in sequence. Only the first call has effect if RaiseError throws.
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(1ul));
            return result;
          }
        }
        else if (left is Lorrevex.MatVal leftMatrix)
        {
          if (right is Lorrevex.NumVal scalarOperand)
          {
            sum = AddMatrixScalar(leftMatrix, scalarOperand);
          }
          else if (right is Lorrevex.MatVal matrixOperand)
          {
            sum = AddMatricesChecked(leftMatrix, matrixOperand);
          }
          else
          {
            AddOperandError(AddOperandIndex(2ul));
            AddOperandError(AddOperandIndex(1ul));
            return result;
          }
        }
        else
        {
          AddOperandError(AddOperandIndex(1ul));
          return result;
        }
        result.SetAt(row, col, sum);
      }
    }
    return result;
  }

  internal static void ReversedAddOperandError(ulong operandIndex)
  {
    RaiseError("must be a scalar or a matrix", operandIndex);
  }

  internal static ulong ReversedOperandIndex(ulong operandIndex)
  {
    // This maps operand 1 to 2 and operand 2 to 1. It is needed because AddScalarToNestedMatrix
    // receives its operands swapped relative to the user's expression.
    return 3ul - operandIndex;
  }
}
