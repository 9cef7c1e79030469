/*
 * Element-wise floor operations over MatVal matrices and NumVal scalars, with both exact and
 * tolerance-controlled variants. The public-facing entry points walk a matrix in column-major
 * order and pick a per-element routine by matching each element against NumVal or MatVal, so
 * nested matrices are handled by recursion back into the same family. Matrix-with-matrix and
 * matrix-with-scalar pairs go first to a fast path (xc, xd, xe, xf) that calls dense real/complex
 * kernels when no operand has HasPtrs set. Otherwise they fall back to the element-wise walkers
 * (xg, xk, xn, xr). The dense unary routines (vx, wj, wo, wr) copy values out of strided storage
 * and raise "floating point error" on any infinite result. Argument errors are reported through bp
 * with an operand position, and xa/xb swap that position when operands were passed in reversed
 * order.
 */
using System;
using Mpl.Run;
using Lorrevex;

partial class Module1
{
    /// <summary>
    /// Convenience overload for managed strings: it encodes the message as ASCII bytes and forwards
    /// a pointer to the sbyte* overload. Encoding.ASCII replaces any non-ASCII character with '?'.
    /// </summary>
    internal static unsafe void bp(string message, ulong argument)
    {
        // The explicit "\0" is required because the pointer overload builds its string by reading
        // up to the first NUL byte. Without it, the read would run past the end of the array.
        var text = System.Text.Encoding.ASCII.GetBytes(message+"\0");
        // Pinning keeps the byte array from being moved by the garbage collector while the raw
        // pointer is in use during the nested call.
        fixed (byte* p = text) {
          bp((sbyte*)p, argument);
        }
    }

    /// <summary>
    /// The error raise of the native half: the NUL-terminated message is copied to a string and
    /// raised against the argument position.
    /// </summary>
    internal static unsafe void bp(sbyte* message, ulong argument)
    {
        RaiseError(new string(message), argument);
    }

    /// <summary>
    /// Applies an operation to every element of left paired with the scalar right and returns a new
    /// matrix of left's shape. NumVal elements go to wz or wy, and MatVal elements go to ur or wx.
    /// An unexpected element or operand type is reported through wt and ends the walk early.
    /// </summary>
    internal static MatVal vq(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        // The result's shape comes only from left. Rows and columns of zero skip both loops and
        // return an empty matrix of that shape.
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        // The guarded do-while loops put columns on the outside and rows on the inside, so
        // elements are visited and stored in column-major order.
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            // The switch is on right cast to object, so the same NumVal-or-MatVal dispatch used
            // for elements is reused for the second operand.
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    value=wz(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wy(matRight,numLeft);
                    break;
                // This branch is reached when right is neither NumVal nor MatVal. Each wt call
                // raises "must be a scalar or a vector" at the position produced by vd, and the
                // result built so far is returned.
                default:
                    wt(vd(2UL));
                    wt(vd(2UL));
                    wt(vd(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=ur(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wx(matLeft,matRight);
                    break;
                default:
                    wt(vd(2UL));
                    wt(vd(1UL));
                    return result;
            }
            break;
            // Elements of any other type are reported against operand position vd(1) and stop the
            // walk.
            default:
            wt(vd(1UL));
            return result;
        }
        // The value may be a NumVal or a MatVal, so a nested matrix result is stored as a single
        // element.
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Same column-major element walk as vq, but it pairs elements with right through ut, ur, us
    /// and uq and reports type errors through uk and ul.
    /// </summary>
    internal static MatVal vt(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    value=ut(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=ur(matRight,numLeft);
                    break;
                default:
                    uk(ul(2UL));
                    uk(ul(2UL));
                    uk(ul(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=us(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=uq(matLeft,matRight);
                    break;
                default:
                    uk(ul(2UL));
                    uk(ul(1UL));
                    return result;
            }
            break;
            default:
            uk(ul(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Unary element map. Each NumVal element goes through uv and each nested MatVal through uu,
    /// and the results are stored at the same position in a new matrix of the same shape. Any other
    /// element type calls um and returns early.
    /// </summary>
    internal static MatVal vw(MatVal matrix)
    {
        int col,row;
        var result = default(MatVal);
        int cols,rows;
        rows=matrix.Data.m_rows;
        cols=matrix.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        var element = matrix.GetAt(row,col);
        object value;
        switch (element) {
            case NumVal number:
                value=uv(number);
            break;
            case MatVal inner:
                value=uu(inner);
            break;
            default:
            um();
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Dense unary pass: reads real and imaginary parts from the matrix's backing arrays and runs
    /// mcfloorFuzzy on each complex value. It returns a new matrix that is complex only if some
    /// output has a nonzero imaginary part.
    /// </summary>
    internal static MatVal vx(MatVal matrix)
    {
        int source,index,limit;
        double imagPart;
        var input = default(num_val);
        var output = default(num_val);
        double[] realIn,imagIn;
        double[] real;
        double[] imag;
        int rows,count;
        rows=matrix.Data.m_rows;
        // The total element count is rows times columns. The loop below stops by comparing the
        // output index against it.
        count=matrix.Data.m_cols*rows;
        real=new double[count];
        // The imaginary array starts as null, so a result whose imaginary parts are all zero is
        // built as a real matrix.
        imag=null;
        if (0!=count) {
          realIn=matrix.m_rarr;
          imagIn=matrix.m_iarr;
          index=0;
          limit=rows;
          // Reading starts at m_offset, because the matrix may be a view whose first element is
          // not at index 0 of the backing arrays.
          source=matrix.m_offset;
          for (;;) {
            input.rp=realIn[source];
            input.ip=imagIn[source];
            source=source+1;
            // Output and input are passed by reference as num_val pairs of real part rp and
            // imaginary part ip.
            mcfloorFuzzy(ref output,ref input);
            // Either part coming out infinite aborts the whole operation with "floating point
            // error" rather than storing the value.
            if (double.IsInfinity(output.rp)||double.IsInfinity(output.ip)) {
              AppException.Raise("floating point error");
            };
            real[index]=output.rp;
            imagPart=output.ip;
            // The imaginary array is allocated on the first nonzero imaginary part. Earlier
            // positions keep the default 0.0, so skipped slots are correct.
            if (0.0!=imagPart) {
              if (imag==null) {
                imag=new double[count];
              };
              imag[index]=imagPart;
            };
            index=index+1;
            // At each column boundary the source index skips the unused tail of the stored column.
            // For example, with rows=2, m_anr=5 and offset 0, elements 0 and 1 are read, source
            // becomes 2 and jumps by 3 to 5, then 5 and 6 are read.
            if (index>=limit) {
              // The count check comes before the jump, so the last column never advances source
              // past the data.
              if (index>=count) break;
              limit=limit+rows;
              source=source+(matrix.Data.m_anr-rows);
            };
          };
        };
        // The column count is taken from the matrix; when count is zero no elements are read and
        // real is empty.
        return new MatVal(real,imag,rows,matrix.Data.m_cols);
    }

    /// <summary>
    /// Element-wise walk over two matrices. Each (row,col) pair goes to uz, ux, uy or uw depending
    /// on whether each side is a NumVal or a MatVal, and type errors are reported through un and
    /// uo.
    /// </summary>
    internal static MatVal vy(MatVal left, MatVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,leftElement,rightElement;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        // The right element is fetched at the same (row,col) as the left one, while the loop
        // bounds come from left alone. Right must therefore cover left's shape.
        rightElement=right.GetAt(row,col);
        leftElement=left.GetAt(row,col);
        switch (leftElement) {
            case NumVal numLeft:switch (rightElement) {
                case NumVal numRight:
                    value=uz(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=ux(matRight,numLeft);
                    break;
                default:
                    un(uo(2UL));
                    un(uo(2UL));
                    un(uo(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch (rightElement) {
                case NumVal numRight:
                    value=uy(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=uw(matLeft,matRight);
                    break;
                default:
                    un(uo(2UL));
                    un(uo(1UL));
                    return result;
            }
            break;
            default:
            un(uo(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Matrix-with-scalar element walk that uses ww, wv, ux and wu. These are the routines whose
    /// scalar case checks RuntimeOptions.strict_comparisons, and errors go through ws and vc.
    /// </summary>
    internal static MatVal wc(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    value=ww(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wv(matRight,numLeft);
                    break;
                default:
                    ws(vc(2UL));
                    ws(vc(2UL));
                    ws(vc(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=ux(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wu(matLeft,matRight);
                    break;
                default:
                    ws(vc(2UL));
                    ws(vc(1UL));
                    return result;
            }
            break;
            default:
            ws(vc(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Same walk as vy, using uz, ux, uy and uw, but the second operand is the scalar right,
    /// dispatched through its object type.
    /// </summary>
    internal static MatVal wf(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    value=uz(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=ux(matRight,numLeft);
                    break;
                default:
                    un(uo(2UL));
                    un(uo(2UL));
                    un(uo(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=uy(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=uw(matLeft,matRight);
                    break;
                default:
                    un(uo(2UL));
                    un(uo(1UL));
                    return result;
            }
            break;
            default:
            un(uo(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Unary element map like vw, but it uses vb for NumVal elements, va for nested MatVal
    /// elements, and up on any other type.
    /// </summary>
    internal static MatVal wi(MatVal matrix)
    {
        int col,row;
        var result = default(MatVal);
        int cols,rows;
        rows=matrix.Data.m_rows;
        cols=matrix.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        var element = matrix.GetAt(row,col);
        object value;
        switch (element) {
            case NumVal number:
                value=vb(number);
            break;
            case MatVal inner:
                value=va(inner);
            break;
            default:
            up();
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Same strided complex pass as vx, except that each element uses mcfloorStrict or mcfloorFuzzy
    /// depending on RuntimeOptions.strict_comparisons.
    /// </summary>
    internal static MatVal wj(MatVal matrix)
    {
        int source,index,limit;
        double imagPart;
        var input = default(num_val);
        var output = default(num_val);
        double[] realIn,imagIn;
        double[] real;
        double[] imag;
        int rows,count;
        rows=matrix.Data.m_rows;
        count=matrix.Data.m_cols*rows;
        real=new double[count];
        imag=null;
        if (0!=count) {
          realIn=matrix.m_rarr;
          imagIn=matrix.m_iarr;
          index=0;
          limit=rows;
          source=matrix.m_offset;
          for (;;) {
            input.rp=realIn[source];
            input.ip=imagIn[source];
            source=source+1;
            // The option is read again for every element rather than once before the loop.
            if (RuntimeOptions.strict_comparisons) {
            mcfloorStrict(ref output,ref input);
            } else {
            mcfloorFuzzy(ref output,ref input);
            };
            if (double.IsInfinity(output.rp)||double.IsInfinity(output.ip)) {
              AppException.Raise("floating point error");
            };
            real[index]=output.rp;
            imagPart=output.ip;
            if (0.0!=imagPart) {
              if (imag==null) {
                imag=new double[count];
              };
              imag[index]=imagPart;
            };
            index=index+1;
            if (index>=limit) {
              if (index>=count) break;
              limit=limit+rows;
              source=source+(matrix.Data.m_anr-rows);
            };
          };
        };
        return new MatVal(real,imag,rows,matrix.Data.m_cols);
    }

    /// <summary>
    /// Real-only pass: reads just m_rarr, applies the double overload of mcfloorFuzzy, and always
    /// returns a matrix with a null imaginary array.
    /// </summary>
    internal static MatVal wo(MatVal matrix)
    {
        int source,index,limit;
        double value,floored;
        double[] input;
        double[] real;
        double[] imag = null;
        int rows,count;
        rows=matrix.Data.m_rows;
        count=matrix.Data.m_cols*rows;
        real=new double[count];
        if (0!=count) {
          // The imaginary backing array is never read here, so any imaginary parts of the input do
          // not appear in the result.
          input=matrix.m_rarr;
          index=0;
          limit=rows;
          source=matrix.m_offset;
          for (;;) {
            value=input[source];
            source=source+1;
            // Uses the same column-boundary stride skip as vx, so views with m_anr larger than
            // rows are read correctly.
            floored=mcfloorFuzzy(value);
            if (double.IsInfinity(floored)) {
              AppException.Raise("floating point error");
            };
            real[index]=floored;
            index=index+1;
            if (index>=limit) {
              if (index>=count) break;
              limit=limit+rows;
              source=source+(matrix.Data.m_anr-rows);
            };
          };
        };
        return new MatVal(real,imag,rows,matrix.Data.m_cols);
    }

    /// <summary>
    /// Real-only exact pass that uses System.Math.Floor with no tolerance. It walks strided storage
    /// the same way as wo and returns a real matrix.
    /// </summary>
    internal static MatVal wr(MatVal matrix)
    {
        int source,index,limit;
        double value,floored;
        double[] input;
        double[] real;
        double[] imag = null;
        int rows,count;
        rows=matrix.Data.m_rows;
        count=matrix.Data.m_cols*rows;
        real=new double[count];
        if (0!=count) {
          input=matrix.m_rarr;
          index=0;
          limit=rows;
          source=matrix.m_offset;
          for (;;) {
            value=input[source];
            source=source+1;
            // Math.Floor rounds toward negative infinity, so 2.7 becomes 2 and -2.5 becomes -3. An
            // infinite input stays infinite and triggers the error below.
            floored=System.Math.Floor(value);
            if (double.IsInfinity(floored)) {
              AppException.Raise("floating point error");
            };
            real[index]=floored;
            index=index+1;
            if (index>=limit) {
              if (index>=count) break;
              limit=limit+rows;
              source=source+(matrix.Data.m_anr-rows);
            };
          };
        };
        return new MatVal(real,imag,rows,matrix.Data.m_cols);
    }

    /// <summary>
    /// Raises "must be a scalar or a vector" at the given operand position. Callers pass positions
    /// already mapped through vc.
    /// </summary>
    internal static void ws(ulong argument)
    {
        bp("must be a scalar or a vector",argument);
    }

    /// <summary>
    /// Same message as ws, used by the walkers whose positions come from vd.
    /// </summary>
    internal static void wt(ulong argument)
    {
        bp("must be a scalar or a vector",argument);
    }

    /// <summary>
    /// Checks that both operands are single-column matrices with equal row counts before calling
    /// xc. The failing operand is reported as position 1 or 2, and a row mismatch raises "array
    /// size mismatch".
    /// </summary>
    internal static MatVal wu(MatVal left, MatVal right)
    {
        // A matrix counts as a vector here only when it has exactly one column. A row vector with
        // one row and several columns is rejected.
        if (left.Data.m_cols!=1) {
          bp("must be vector",1UL);
        };
        if (right.Data.m_cols!=1) {
          bp("must be vector",2UL);
        };
        if (left.Data.m_rows!=right.Data.m_rows) {
          bp("array size mismatch",0xffffffffffffffffUL);
        };
        return xc(left,right);
    }

    /// <summary>
    /// Checks that the matrix operand is a column vector, then combines it with the scalar through
    /// xd.
    /// </summary>
    internal static MatVal wv(MatVal left, NumVal right)
    {
        if (left.Data.m_cols!=1) {
          ulong position;
          // xb(1) returns 2. The matrix received here sat in the second operand slot at the call
          // sites in wc and xg, so the error names position 2.
          position=xb(1UL);
          bp("must be vector",position);
        };
        return xd(left,right);
    }

    /// <summary>
    /// Combines two scalars into a new NumVal. Its Dim is reused when both operands share the same
    /// Dim instance and is otherwise obtained from Dim.Eq.
    /// </summary>
    internal static NumVal ww(NumVal left, NumVal right)
    {
        var result = new NumVal();
        Dim rightDim,leftDim;
        rightDim=right.m_dim;
        leftDim=left.m_dim;
        // The ReferenceEquals check avoids calling Dim.Eq in the common case where both operands
        // carry the identical Dim object.
        result.m_dim=ReferenceEquals(rightDim,leftDim)?rightDim:Dim.Eq(rightDim,leftDim);
        if (RuntimeOptions.strict_comparisons) {
        // The data is passed in the order right, then left. xz passes the same kind of arguments
        // in the order left, then right.
        mcFloorStrict(ref result.Data,ref right.Data,ref left.Data);
        } else {
        mcFloorFuzzy(ref result.Data,ref right.Data,ref left.Data);
        };
        // An infinite real or imaginary result raises "floating point error" instead of being
        // returned.
        if (double.IsInfinity(result.Data.rp)||double.IsInfinity(result.Data.ip)) {
          AppException.Raise("floating point error");
        };
        return result;
    }

    /// <summary>
    /// The same column-vector and row-count checks as wu, but the checked pair is combined through
    /// xe with the fuzzy kernels.
    /// </summary>
    internal static MatVal wx(MatVal left, MatVal right)
    {
        if (left.Data.m_cols!=1) {
          bp("must be vector",1UL);
        };
        if (right.Data.m_cols!=1) {
          bp("must be vector",2UL);
        };
        if (left.Data.m_rows!=right.Data.m_rows) {
          bp("array size mismatch",0xffffffffffffffffUL);
        };
        return xe(left,right);
    }

    /// <summary>
    /// Column-vector check for the matrix operand followed by xf. The position is mapped with xa,
    /// so a failure reports position 2.
    /// </summary>
    internal static MatVal wy(MatVal left, NumVal right)
    {
        if (left.Data.m_cols!=1) {
          ulong position;
          position=xa(1UL);
          bp("must be vector",position);
        };
        return xf(left,right);
    }

    /// <summary>
    /// Scalar combine like ww, but it always calls mcFloorFuzzy regardless of
    /// RuntimeOptions.strict_comparisons. Data is passed in the order right, then left.
    /// </summary>
    internal static NumVal wz(NumVal left, NumVal right)
    {
        var result = new NumVal();
        Dim rightDim,leftDim;
        rightDim=right.m_dim;
        leftDim=left.m_dim;
        result.m_dim=ReferenceEquals(rightDim,leftDim)?rightDim:Dim.Eq(rightDim,leftDim);
        mcFloorFuzzy(ref result.Data,ref right.Data,ref left.Data);
        if (double.IsInfinity(result.Data.rp)||double.IsInfinity(result.Data.ip)) {
          AppException.Raise("floating point error");
        };
        return result;
    }

    /// <summary>
    /// Returns 3 minus the position, so 1 becomes 2 and 2 becomes 1. This lets error positions
    /// follow operands that were passed in reversed order.
    /// </summary>
    internal static ulong xa(ulong argument)
    {
        return 3UL-argument;
    }

    /// <summary>
    /// Same 1↔2 position swap as xa, used by the xk and wv paths.
    /// </summary>
    internal static ulong xb(ulong argument)
    {
        return 3UL-argument;
    }

    /// <summary>
    /// Fast path for two vectors. When neither operand has HasPtrs set, it picks one of four dense
    /// kernels by whether each side has an imaginary array. Otherwise it falls back to the
    /// element-wise walker xg.
    /// </summary>
    internal static MatVal xc(MatVal left, MatVal right)
    {
        // Both operands must be free of HasPtrs for the dense kernels. If either one is set, the
        // whole operation goes element by element.
        if (!left.HasPtrs&&!right.HasPtrs) {
          var result = default(MatVal);
          Dim dim, leftDim, rightDim;
          rightDim=right.m_dim;
          leftDim=left.m_dim;
          dim=ReferenceEquals(rightDim,leftDim)?rightDim:Dim.Eq(rightDim,leftDim);
          // A null m_iarr marks a real matrix. For example, a real left with a complex right
          // selects the real-complex kernel.
          if (null==left.m_iarr) {
            if (null==right.m_iarr) {
              result=FloorRealRealMatricesSwapped(left,right);result.m_dim=dim;return result;
            } else {
              result=FloorRealComplexMatricesSwapped(left,right);result.m_dim=dim;return result;
            };
          } else {
            if (null==right.m_iarr) {
              result=FloorComplexRealMatricesSwapped(left,right);result.m_dim=dim;return result;
            } else {
              result=FloorComplexComplexMatricesSwapped(left,right);result.m_dim=dim;return result;
            };
          };
        };
        // The fallback keeps the same vector checks and the same per-element routines, because xg
        // reaches wu and ww for each element.
        return xg(left,right);
    }

    /// <summary>
    /// Matrix-with-scalar fast path. A matrix with HasPtrs set goes to xk. Otherwise a dense kernel
    /// is chosen from whether the matrix and the scalar are real or complex, and the combined Dim
    /// is set on the result.
    /// </summary>
    internal static MatVal xd(MatVal left, NumVal right)
    {
        if (left.HasPtrs) {
          return xk(left,right);
        };
        var result = default(MatVal);
        Dim dim, leftDim, rightDim;
        rightDim=right.m_dim;
        leftDim=left.m_dim;
        // In this matrix-scalar path the Dim.Eq arguments are ordered left, then right. The
        // matrix-matrix path xc passes them right, then left.
        dim=ReferenceEquals(leftDim,rightDim)?leftDim:Dim.Eq(leftDim,rightDim);
        if (null==left.m_iarr) {
          // The scalar is treated as real when its imaginary part is exactly 0.0, with no
          // tolerance.
          if (0.0==right.Data.ip) {
            result=FloorRealMatrixRealScalar(left,ref right.Data);result.m_dim=dim;return result;
          } else {
            result=FloorRealMatrixComplexScalarSwapped(left,ref right.Data);result.m_dim=dim;return result;
          };
        } else {
          // A complex matrix uses a single kernel whatever the scalar's imaginary part is.
          result=FloorComplexMatrixScalarSwapped(left,ref right.Data);result.m_dim=dim;return result;
        };
    }

    /// <summary>
    /// Fuzzy counterpart of xc. Four FloorFuzzy dense kernels are chosen by the real or complex
    /// state of each side, with xn as the element-wise fallback.
    /// </summary>
    internal static MatVal xe(MatVal left, MatVal right)
    {
        if (!left.HasPtrs&&!right.HasPtrs) {
          var result = default(MatVal);
          Dim dim, leftDim, rightDim;
          rightDim=right.m_dim;
          leftDim=left.m_dim;
          dim=ReferenceEquals(rightDim,leftDim)?rightDim:Dim.Eq(rightDim,leftDim);
          if (null==left.m_iarr) {
            if (null==right.m_iarr) {
              result=FloorFuzzyRealRealMatricesSwapped(left,right);result.m_dim=dim;return result;
            } else {
              result=FloorFuzzyRealComplexMatricesSwapped(left,right);result.m_dim=dim;return result;
            };
          } else {
            if (null==right.m_iarr) {
              result=FloorFuzzyComplexRealMatricesSwapped(left,right);result.m_dim=dim;return result;
            } else {
              result=FloorFuzzyComplexComplexMatricesSwapped(left,right);result.m_dim=dim;return result;
            };
          };
        };
        // xn reaches wx and wz for each element, so the fuzzy behaviour carries down into nested
        // values.
        return xn(left,right);
    }

    /// <summary>
    /// Fuzzy counterpart of xd. It dispatches to FloorFuzzy matrix-scalar kernels, or to xr when
    /// the matrix has HasPtrs set.
    /// </summary>
    internal static MatVal xf(MatVal left, NumVal right)
    {
        if (left.HasPtrs) {
          return xr(left,right);
        };
        var result = default(MatVal);
        Dim dim, leftDim, rightDim;
        rightDim=right.m_dim;
        leftDim=left.m_dim;
        dim=ReferenceEquals(leftDim,rightDim)?leftDim:Dim.Eq(leftDim,rightDim);
        if (null==left.m_iarr) {
          if (0.0==right.Data.ip) {
            result=FloorFuzzyRealMatrixRealScalar(left,ref right.Data);result.m_dim=dim;return result;
          } else {
            result=FloorFuzzyRealMatrixComplexScalarSwapped(left,ref right.Data);result.m_dim=dim;return result;
          };
        } else {
          result=FloorFuzzyComplexMatrixScalarSwapped(left,ref right.Data);result.m_dim=dim;return result;
        };
    }

    /// <summary>
    /// Element-wise fallback for xc. It recurses through ww, wv, ux and wu, and wu can come back
    /// into xc for nested vector pairs.
    /// </summary>
    internal static MatVal xg(MatVal left, MatVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,leftElement,rightElement;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        // Both elements are fetched before dispatch. The right operand is indexed with the left
        // operand's bounds.
        rightElement=right.GetAt(row,col);
        leftElement=left.GetAt(row,col);
        switch (leftElement) {
            case NumVal numLeft:switch (rightElement) {
                case NumVal numRight:
                    value=ww(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wv(matRight,numLeft);
                    break;
                default:
                    ws(vc(2UL));
                    ws(vc(2UL));
                    ws(vc(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch (rightElement) {
                case NumVal numRight:
                    value=ux(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wu(matLeft,matRight);
                    break;
                default:
                    ws(vc(2UL));
                    ws(vc(1UL));
                    return result;
            }
            break;
            default:
            ws(vc(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Element-wise fallback for xd. It uses FloorScalars and FloorVectors directly for like-typed
    /// pairs, and wv and ux for mixed pairs, reporting errors through xx with positions swapped by
    /// xb.
    /// </summary>
    internal static MatVal xk(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    // A NumVal element with the NumVal right is handled by FloorScalars rather
                    // than ww, so this path does not check strict_comparisons.
                    value=FloorScalars(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=ux(matRight,numLeft);
                    break;
                default:
                    // xb(2) gives 1 and xb(1) gives 2, so the positions reported here are the
                    // reverse of the literal values passed.
                    xx(xb(2UL));
                    xx(xb(2UL));
                    xx(xb(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=wv(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=FloorVectors(matLeft,matRight);
                    break;
                default:
                    xx(xb(2UL));
                    xx(xb(1UL));
                    return result;
            }
            break;
            default:
            xx(xb(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Element-wise fallback for xe, walking both matrices in column-major order and calling wz,
    /// wy, ur and wx for each pair.
    /// </summary>
    internal static MatVal xn(MatVal left, MatVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,leftElement,rightElement;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        rightElement=right.GetAt(row,col);
        leftElement=left.GetAt(row,col);
        switch (leftElement) {
            case NumVal numLeft:switch (rightElement) {
                case NumVal numRight:
                    value=wz(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wy(matRight,numLeft);
                    break;
                default:
                    wt(vd(2UL));
                    wt(vd(2UL));
                    wt(vd(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch (rightElement) {
                case NumVal numRight:
                    value=ur(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=wx(matLeft,matRight);
                    break;
                default:
                    wt(vd(2UL));
                    wt(vd(1UL));
                    return result;
            }
            break;
            default:
            wt(vd(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Element-wise fallback for xf. Scalar pairs use xz, vector pairs use xy, and mixed pairs use
    /// ur and wy, with errors reported through xw and xa.
    /// </summary>
    internal static MatVal xr(MatVal left, NumVal right)
    {
        var result = default(MatVal);
        int cols,rows;
        object value,element;
        int col,row;
        rows=left.Data.m_rows;
        cols=left.Data.m_cols;
        result=new MatVal(rows,cols);
        col=0;
        if (0<cols) do {
        row=0;
        if (0<rows) do {
        element=left.GetAt(row,col);
        switch (element) {
            case NumVal numLeft:switch ((object)right) {
                case NumVal numRight:
                    value=xz(numLeft,numRight);
                    break;
                case MatVal matRight:
                    value=ur(matRight,numLeft);
                    break;
                default:
                    xw(xa(2UL));
                    xw(xa(2UL));
                    xw(xa(1UL));
                    return result;
            }
            break;
            case MatVal matLeft:switch ((object)right) {
                case NumVal numRight:
                    value=wy(matLeft,numRight);
                    break;
                case MatVal matRight:
                    value=xy(matLeft,matRight);
                    break;
                default:
                    xw(xa(2UL));
                    xw(xa(1UL));
                    return result;
            }
            break;
            default:
            xw(xa(1UL));
            return result;
        }
        result.SetAt(row,col,value);
        row=row+1;
        } while(row<rows);
        col=col+1;
        } while(col<cols);
        return result;
    }

    /// <summary>
    /// Raises "must be a scalar or a vector" at the operand position mapped by xa.
    /// </summary>
    internal static void xw(ulong argument)
    {
        bp("must be a scalar or a vector",argument);
    }

    /// <summary>
    /// Same message as xw, used by xk with positions mapped through xb.
    /// </summary>
    internal static void xx(ulong argument)
    {
        bp("must be a scalar or a vector",argument);
    }

    /// <summary>
    /// Applies the column-vector and equal-row-count checks used by wu and wx, then passes the pair
    /// to PairedMatrices.
    /// </summary>
    internal static MatVal xy(MatVal left, MatVal right)
    {
        if (left.Data.m_cols!=1) {
          bp("must be vector",1UL);
        };
        if (right.Data.m_cols!=1) {
          bp("must be vector",2UL);
        };
        if (left.Data.m_rows!=right.Data.m_rows) {
          bp("array size mismatch",0xffffffffffffffffUL);
        };
        return PairedMatrices(left,right);
    }

    /// <summary>
    /// Scalar combine for the xr path. Unlike wz, both the Dim.Eq call and the mcFloorFuzzy call
    /// take their operands in the order left, then right.
    /// </summary>
    internal static NumVal xz(NumVal left, NumVal right)
    {
        var result = default(NumVal);
        Dim rightDim,leftDim;
        result=new NumVal();
        rightDim=right.m_dim;
        leftDim=left.m_dim;
        result.m_dim=ReferenceEquals(leftDim,rightDim)?leftDim:Dim.Eq(leftDim,rightDim);
        // Always the fuzzy routine, and an infinite part in the result raises "floating point
        // error" just below.
        mcFloorFuzzy(ref result.Data,ref left.Data,ref right.Data);
        if (double.IsInfinity(result.Data.rp)||double.IsInfinity(result.Data.ip)) {
          AppException.Raise("floating point error");
        };
        return result;
    }
}
