/*
 * Helpers for a numeric runtime built on raw pointers. The first group turns boxed Lorrevex.NumVal
 * values into plain int or double results, with a flag for whether the conversion held. The second
 * group works on Managed.mcComplex as two adjacent doubles, real part then imaginary part, doing
 * copy, compare, divide, modulus and part-wise max through pointer arithmetic. mcQSORT keeps a
 * 1-based index list ordered by falling error values. The Try*Step methods each pick a step size
 * for a deriv block, write state at fixed byte offsets and pass the step to fs. RecordBestStep
 * stores the step at offset 256, and TryWidenedStep later starts from that value.
 */
using Efi;
using Mpl;
using Mpl.Run;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

unsafe partial class Module1
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* ic(uint size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void id(void* pointer);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void delete(void* pointer, uint size);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void __std_exception_copy(__std_exception_data* source, __std_exception_data* destination);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* @new(uint size);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void id(void* pointer, uint size);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void __std_exception_destroy(__std_exception_data* data);

    /// <summary>
    /// Returns nonzero when value is NaN; TryGetReal relies on this to turn down NaN inputs.
    /// </summary>
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int _isnan(double value);

    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal unsafe static extern void ei(sbyte* message, uint code);

    internal unsafe static double* RealElementAt(e* vector, int index)
    {
        // Reads the first pointer-sized field of vector as the base of a double array and returns
        // the address of element index; no bounds check is made.
        return *(double**)vector + index;
    }

    internal unsafe static void ReleaseNotCopyable(NotCopyable* instance)
    {
    }

    internal static void RaiseError(string message, uint code)
    {
        AppException.Raise(message, code);
    }

    /// <summary>
    /// Returns 0 for a value that fits in int and is integral within 1e-10, 2 above int.MaxValue, 3
    /// below int.MinValue, and 1 for a nonzero value with magnitude under 1 or a fraction beyond
    /// the tolerance.
    /// </summary>
    internal static int ClassifyInteger(double value)
    {
        if (value > 2147483647.0)
        {
            return 2;
        }
        if (value < -2147483648.0)
        {
            return 3;
        }
        // Nonzero values with magnitude under 1, such as 0.5 or -0.5, are not integers, so they
        // are caught before the rounding test.
        if ((int)Math.Floor(Math.Abs(value)) == 0 && value != 0)
        {
            return 1;
        }
        // Adding 0.1 before Floor lets values just below an integer round up: 2.99999999999 gives
        // Floor(3.09999999999) = 3 and a gap of 1e-11, so it returns 0, while 2.5 gives Floor(2.6)
        // = 2 and a gap of 0.5, so it returns 1.
        if (Math.Abs(value - Math.Floor(value + 0.1)) > 0.0000000001)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Succeeds only for a NumVal whose Data.ip is zero and whose Data.rp passes ClassifyInteger;
    /// result may be null to test without converting.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetInteger(object value, int* result)
    {
        Lorrevex.NumVal number = value as Lorrevex.NumVal;
        if (number == null)
        {
            return false;
        }
        if (number.Data.ip != 0)
        {
            return false;
        }
        double real = number.Data.rp;
        if (ClassifyInteger(real) != 0)
        {
            return false;
        }

        if (result != null)
        {
            *result = Lorrevex.NumVal.asInt(value);
        }

        return true;
    }

    internal unsafe static Managed.mcComplex* Assign(Managed.mcComplex* target, Managed.mcComplex* source)
    {
        *(double*)target = *(double*)source;
        *((double*)target + 1) = *((double*)source + 1);
        return target;
    }

    /// <summary>
    /// Returns the pointer itself rather than the value; a tie or a NaN comparison returns _Left.
    /// </summary>
    internal unsafe static double* MaxOf(double* _Left, double* _Right)
    {
        double* larger;
        if (*_Left < *_Right)
        {
            larger = _Right;
        }
        else
        {
            larger = _Left;
        }
        return larger;
    }

    /// <summary>
    /// Succeeds only for a NumVal with IsReal set and a non-NaN Data.rp; a null result pointer
    /// makes this a pure test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryGetReal(object value, double* result)
    {
        Lorrevex.NumVal number = value as Lorrevex.NumVal;
        if (number == null)
        {
            return false;
        }
        if (number.IsReal == 0)
        {
            return false;
        }
        if (_isnan(number.Data.rp) != 0)
        {
            return false;
        }

        if (result != null)
        {
            *result = number.asReal();
        }

        return true;
    }

    internal unsafe static Managed.mcComplex* SetComplex(Managed.mcComplex* target, double real, double imaginary)
    {
        *(double*)target = real;
        *((double*)target + 1) = imaginary;
        return target;
    }

    internal unsafe static mcInterval* IntervalSelf(mcInterval* interval)
    {
        return interval;
    }

    internal unsafe static void ClearComplex(Managed.mcComplex* target)
    {
        *(double*)target = 0;
        *((double*)target + 1) = 0;
    }

    internal unsafe static Managed.mcComplex* ComplexElementAt(af* vector, int index)
    {
        // Same addressing as RealElementAt, but the element stride is one mcComplex, which is two
        // doubles.
        return *(Managed.mcComplex**)vector + index;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexNotEqual(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        // Any NaN part makes the values unequal, because NaN never compares equal.
        return !(*(double*)left == *(double*)right) || !(*((double*)left + 1) == *((double*)right + 1));
    }

    /// <summary>
    /// Both operands are read into locals before result is written, so result may share storage
    /// with either operand.
    /// </summary>
    internal unsafe static Managed.mcComplex* ComplexDivide(Managed.mcComplex* result, Managed.mcComplex* numerator, Managed.mcComplex* denominator)
    {
        double denominatorReal = *(double*)denominator;
        // Only 0/0 is special-cased and gives 0; any other zero denominator still goes through the
        // ratio path below.
        if (denominatorReal == 0.0 && *((double*)denominator + 1) == 0.0 && *(double*)numerator == 0.0 && *((double*)numerator + 1) == 0.0)
        {
            *(double*)result = 0.0;
            *((double*)result + 1) = 0.0;
            return result;
        }
        double denominatorImaginary = *((double*)denominator + 1);
        // Dividing through by the larger denominator part keeps the ratio within [-1, 1]. For
        // example, (1+2i)/(3+4i) takes the else branch: ratio 0.75, scale 6.25, real 2.75/6.25 =
        // 0.44, imaginary 0.5/6.25 = 0.08.
        if (Math.Abs(denominatorReal) >= Math.Abs(denominatorImaginary))
        {
            double ratio = denominatorImaginary / denominatorReal;
            double scale = denominatorImaginary * ratio + denominatorReal;
            double numeratorImaginary = *((double*)numerator + 1);
            double numeratorReal = *(double*)numerator;
            *(double*)result = (numeratorImaginary * ratio + numeratorReal) / scale;
            *((double*)result + 1) = (numeratorImaginary - numeratorReal * ratio) / scale;
        }
        else
        {
            double ratio = denominatorReal / denominatorImaginary;
            double scale = denominatorReal * ratio + denominatorImaginary;
            double numeratorReal = *(double*)numerator;
            double numeratorImaginary = *((double*)numerator + 1);
            *(double*)result = (numeratorReal * ratio + numeratorImaginary) / scale;
            *((double*)result + 1) = (numeratorImaginary * ratio - numeratorReal) / scale;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexGreater(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        // True only when both parts are strictly greater, so 2+0i versus 1+5i is false both ways.
        return *(double*)left > *(double*)right && *((double*)left + 1) > *((double*)right + 1);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexLessOrEqual(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        return *(double*)left <= *(double*)right && *((double*)left + 1) <= *((double*)right + 1);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexAtMost(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        return *(double*)left <= *(double*)right && *((double*)left + 1) <= *((double*)right + 1);
    }

    /// <summary>
    /// Computes the modulus by factoring out the larger part, so squaring never sees the full
    /// magnitude. For 3+4i, inverseRatio = 0.75 and sqrt(1.5625)*4 = 5.
    /// </summary>
    internal unsafe static double ComplexAbs(Managed.mcComplex* z)
    {
        double realAbs;
        double imaginaryAbs;
        double imaginary = *((double*)z + 1);
        if (imaginary == 0.0)
        {
            return Math.Abs(*(double*)z);
        }
        double real = *(double*)z;
        if (real == 0.0)
        {
            return Math.Abs(imaginary);
        }
        realAbs = Math.Abs(real);
        imaginaryAbs = Math.Abs(imaginary);
        if (realAbs > imaginaryAbs)
        {
            double ratio = imaginaryAbs / realAbs;
            return Math.Sqrt(ratio * ratio + 1.0) * realAbs;
        }
        double inverseRatio = realAbs / imaginaryAbs;
        return Math.Sqrt(inverseRatio * inverseRatio + 1.0) * imaginaryAbs;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexEqual(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        return *(double*)left == *(double*)right && *((double*)left + 1) == *((double*)right + 1);
    }

    internal unsafe static Managed.mcComplex* ComplexAddAssign(Managed.mcComplex* target, Managed.mcComplex* addend)
    {
        *(double*)target = *(double*)addend + *(double*)target;
        *((double*)target + 1) = *((double*)addend + 1) + *((double*)target + 1);
        return target;
    }

    /// <summary>
    /// Takes the absolute value of each part on its own, not the modulus, so -3-4i becomes 3+4i.
    /// </summary>
    internal unsafe static Managed.mcComplex* ComplexAbsParts(Managed.mcComplex* result, Managed.mcComplex* z)
    {
        *(double*)result = Math.Abs(*(double*)z);
        *((double*)result + 1) = Math.Abs(*((double*)z + 1));
        return result;
    }

    internal unsafe static Managed.mcComplex* Assign(Managed.mcComplex* target, double real)
    {
        *(double*)target = real;
        *((double*)target + 1) = 0.0;
        return target;
    }

    /// <summary>
    /// Works like the complex-by-complex divide with the numerator's imaginary part fixed at zero.
    /// For 1/(0+2i), ratio = 0 and scale = 2, giving 0 - 0.5i. There is no 0/0 special case here.
    /// </summary>
    internal unsafe static Managed.mcComplex* ComplexDivide(Managed.mcComplex* result, double numerator, Managed.mcComplex* denominator)
    {
        double denominatorReal = *(double*)denominator;
        double denominatorImaginary = *((double*)denominator + 1);
        if (Math.Abs(denominatorReal) >= Math.Abs(denominatorImaginary))
        {
            double ratio = denominatorImaginary / denominatorReal;
            double scale = denominatorImaginary * ratio + denominatorReal;
            *(double*)result = numerator / scale;
            *((double*)result + 1) = -ratio * numerator / scale;
        }
        else
        {
            double ratio = denominatorReal / denominatorImaginary;
            double scale = denominatorReal * ratio + denominatorImaginary;
            *(double*)result = ratio * numerator / scale;
            *((double*)result + 1) = -numerator / scale;
        }
        return result;
    }

    /// <summary>
    /// Takes the larger real part and the larger imaginary part independently, which may mix the
    /// two inputs. On ties the second argument wins. The imaginary value is held in a local before
    /// result is written, so result may alias an input.
    /// </summary>
    internal unsafe static Managed.mcComplex* ComplexMaxParts(Managed.mcComplex* result, Managed.mcComplex* first, Managed.mcComplex* second)
    {
        double* firstImaginary = (double*)first + 1;
        double* secondImaginary = (double*)second + 1;
        double* largerImaginary;
        if (*secondImaginary < *firstImaginary)
        {
            largerImaginary = firstImaginary;
        }
        else
        {
            largerImaginary = secondImaginary;
        }
        double imaginary = *largerImaginary;
        double* largerReal;
        if (*(double*)second < *(double*)first)
        {
            largerReal = (double*)first;
        }
        else
        {
            largerReal = (double*)second;
        }
        *(double*)result = *largerReal;
        *((double*)result + 1) = imaginary;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ComplexGreaterOrEqual(Managed.mcComplex* left, Managed.mcComplex* right)
    {
        return *(double*)left >= *(double*)right && *((double*)left + 1) >= *((double*)right + 1);
    }

    /// <summary>
    /// Iord holds 1-based indices into Elist, kept in order of falling error, and Last is the
    /// number of entries in use. Maxerr's entry is moved to its sorted place and Last is inserted.
    /// Then Maxerr and Ermax are reset to the entry at position Nrmax.
    /// </summary>
    internal unsafe static void mcQSORT(int limit, int* Last, int* Maxerr, double* Ermax, double* Elist, int* Iord, int* Nrmax)
    {
        // With one or two entries the order is simply written as 1, 2, without comparing errors.
        if (*Last <= 2)
        {
            Iord[0] = 1;
            Iord[1] = 2;
        }
        else
        {
            double errmax = Elist[*Maxerr - 1];
            if (*Nrmax != 1)
            {
                // Maxerr's error may now exceed those ahead of it. Each larger-error predecessor
                // is shifted down by one, and Nrmax moves up until a predecessor's error is at
                // least as large.
                int ido = *Nrmax - 1;
                for (int i = 1; i <= ido; i++)
                {
                    int isucc = Iord[*Nrmax - 2];
                    if (errmax <= Elist[isucc - 1])
                    {
                        break;
                    }
                    Iord[*Nrmax - 1] = isucc;
                    *Nrmax -= 1;
                }
            }
            int jupbn = *Last;
            // Past about half of limit, only the first limit - Last + 3 positions are kept sorted.
            // For example, limit 10 and Last 8 give jupbn 5, while Last 7 leaves jupbn at 7.
            if (*Last > limit / 2 + 2)
            {
                jupbn = limit - *Last + 3;
            }
            double errmin = Elist[*Last - 1];
            int jbnd = jupbn - 1;
            int position = *Nrmax + 1;
            bool inserted = false;
            // Scans down from just after Nrmax, shifting each entry up one slot while its error is
            // above errmax, until Maxerr's slot is found.
            for (; position <= jbnd; position++)
            {
                int isucc = Iord[position - 1];
                if (errmax >= Elist[isucc - 1])
                {
                    inserted = true;
                    break;
                }
                Iord[position - 2] = isucc;
            }
            if (!inserted)
            {
                // No slot was found, so Maxerr and Last go into the last two positions of the
                // sorted range.
                Iord[jbnd - 1] = *Maxerr;
                Iord[jupbn - 1] = *Last;
            }
            else
            {
                Iord[position - 2] = *Maxerr;
                int k = jbnd;
                bool placed = false;
                // Inserts Last from the bottom of the range upward, shifting entries down one slot
                // until one with a larger error than errmin is found. If none is found, Last lands
                // right after Maxerr.
                for (int j = position; j <= jbnd; j++)
                {
                    int isucc = Iord[k - 1];
                    if (errmin < Elist[isucc - 1])
                    {
                        Iord[k] = *Last;
                        placed = true;
                        break;
                    }
                    Iord[k] = isucc;
                    k--;
                }
                if (!placed)
                {
                    Iord[position - 1] = *Last;
                }
            }
        }
        *Maxerr = Iord[*Nrmax - 1];
        *Ermax = Elist[*Maxerr - 1];
    }

    /// <summary>
    /// The state's error field at offset 248 keeps the smallest err seen so far. The int at offset
    /// 224 counts calls and forces the first call to record, even when err is NaN.
    /// </summary>
    internal unsafe static void RecordBestStep(deriv* state, double err, double hh, double eps1)
    {
        byte* fields = (byte*)state;
        // When err improves, it is stored along with hh and eps1, and the values at 192 and 200
        // are copied into 232 and 240.
        if (err < *(double*)(fields + 248) || *(int*)(fields + 224) == 0)
        {
            *(double*)(fields + 248) = err;
            *(double*)(fields + 232) = *(double*)(fields + 192);
            *(double*)(fields + 240) = *(double*)(fields + 200);
            *(double*)(fields + 256) = hh;
            *(double*)(fields + 264) = eps1;
        }
        *(int*)(fields + 224) = *(int*)(fields + 224) + 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryTunedStep(deriv* state, F<object, object> f)
    {
        byte* fields = (byte*)state;
        int order = *(int*)state;
        *(double*)(fields + 80) = Math.Pow(2.220446049250313E-16, 1.0 / (order * 30)) * order;
        int attempts = 0;
        double point = *(double*)(fields + 8);
        try
        {
            // Makes up to five probes that compare f(point+step) with f(point) and scale the step
            // by 1.25 until the difference falls in a band. After the fifth probe the current step
            // is used as is.
            while (true)
            {
                int attempt = attempts;
                attempts = attempt + 1;
                if (attempt > 4)
                {
                    return fs(state, *(double*)(fields + 80), f);
                }
                // Only the real part at offset 8 is shifted. If f returns something other than a
                // NumVal, the member access throws and the catch returns false.
                double shifted = (f.Invoke((object)new Lorrevex.NumVal(point + *(double*)(fields + 80))) as Lorrevex.NumVal).Real;
                double baseValue = (f.Invoke((object)new Lorrevex.NumVal(point)) as Lorrevex.NumVal).Real;
                // When either value is near zero, both are shifted by 1 so the band below still
                // has a nonzero width.
                if (Math.Abs(baseValue) < 2.220446049250313E-16 || Math.Abs(shifted) < 2.220446049250313E-16)
                {
                    baseValue += 1.0;
                    shifted += 1.0;
                }
                double difference = Math.Abs(shifted - baseValue);
                baseValue = Math.Abs(baseValue);
                double upper;
                double lower;
                // The band is 0.1 to 0.5 of |f(point)| for order 1, and 0.3 to 1.0 of it
                // otherwise. For example, base 10, shifted 12 and order 1 give a difference of 2,
                // inside (1, 5), so that step is accepted.
                if (*(int*)state == 1)
                {
                    lower = baseValue * 0.1;
                    upper = baseValue * 0.5;
                }
                else
                {
                    lower = baseValue * 0.3;
                    upper = baseValue;
                }
                if (difference < upper && difference > lower)
                {
                    return fs(state, *(double*)(fields + 80), f);
                }
                if (difference > upper)
                {
                    *(double*)(fields + 80) = *(double*)(fields + 80) / 1.25;
                    continue;
                }
                // A difference equal to a band edge fits neither case, so the loop stops and the
                // current step is used.
                if (!(difference < lower))
                {
                    break;
                }
                *(double*)(fields + 80) = *(double*)(fields + 80) * 1.25;
            }
            return fs(state, *(double*)(fields + 80), f);
        }
        catch (Exception)
        {
            return false;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryMagnitudeStep(deriv* state, F<object, object> f)
    {
        byte* fields = (byte*)state;
        *(double*)(fields + 272) = 1.410274626492373;
        // Uses integer division, so order 2 gives a ceiling of 1e154 and order 3 gives 1e102.
        double ceiling = Math.Pow(10.0, (double)(308 / *(int*)state));
        double realAbs = Math.Abs(*(double*)(fields + 8));
        double imaginaryAbs = Math.Abs(*(double*)(fields + 16));
        // The step is based on the larger of the point's two parts at offsets 8 and 16, and is
        // clamped at the ceiling.
        double magnitude = realAbs > imaginaryAbs ? realAbs : imaginaryAbs;
        double step;
        if (magnitude >= ceiling)
        {
            step = ceiling;
        }
        else if (magnitude < 1E-15)
        {
            step = 0.027172649945531;
        }
        else
        {
            step = magnitude * 0.229415733870562;
        }
        return fs(state, step, f);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryExponentStep(deriv* state, double exponent, F<object, object> f)
    {
        byte* fields = (byte*)state;
        *(double*)(fields + 272) = 1.410274626492373;
        double realAbs = Math.Abs(*(double*)(fields + 8));
        double imaginaryAbs = Math.Abs(*(double*)(fields + 16));
        double magnitude = realAbs > imaginaryAbs ? realAbs : imaginaryAbs;
        double step;
        // Otherwise the step is a power of ten. For example, magnitude 100 times 0.229415733870562
        // is about 22.9, whose log10 floors to 1, so exponent -3 gives 1e-2.
        if (magnitude == 0.0)
        {
            step = Math.Pow(10.0, exponent) * 0.027172649945531;
        }
        else
        {
            step = Math.Pow(10.0, Math.Floor(Math.Log10(magnitude * 0.229415733870562)) + exponent);
        }
        return fs(state, step, f);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryZeroPointStep(deriv* state, F<object, object> f)
    {
        byte* fields = (byte*)state;
        double realAbs = Math.Abs(*(double*)(fields + 8));
        double imaginaryAbs = Math.Abs(*(double*)(fields + 16));
        double magnitude = realAbs > imaginaryAbs ? realAbs : imaginaryAbs;
        // Acts only when both parts of the point are zero. It then seeds the step at offset 80,
        // copies offset 168 into 152 and sets offset 272 to 50 before calling fs; otherwise it
        // returns false without calling fs.
        if (magnitude == 0.0)
        {
            *(double*)(fields + 80) = 2.7172649945531003E-17;
            *(double*)(fields + 152) = *(double*)(fields + 168);
            *(double*)(fields + 272) = 50.0;
            return fs(state, 2.7172649945531003E-17, f);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryWidenedStep(deriv* state, F<object, object> f)
    {
        byte* fields = (byte*)state;
        *(double*)(fields + 272) = 1.25;
        // Starts from the step saved at offset 256 by RecordBestStep. It tries start times 2, 4,
        // 8, 16 and 32, then start divided by 1.5, 2.25 and so on for five steps, stopping at the
        // first step fs accepts.
        double start = *(double*)(fields + 256);
        double step = start;
        for (int attempt = 0; attempt < 5; attempt++)
        {
            step *= 2.0;
            if (fs(state, step, f))
            {
                return true;
            }
        }
        step = start;
        for (int attempt = 0; attempt < 5; attempt++)
        {
            step /= 1.5;
            if (fs(state, step, f))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the first pointer field of holder and passes it to delete with size 16 when it is
    /// non-null. The field itself is left unchanged.
    /// </summary>
    internal unsafe static void FreeBuffer(std.av* holder)
    {
        void* buffer = *(void**)holder;
        if (buffer != null)
        {
            delete(buffer, 16u);
        }
    }

    /// <summary>
    /// Returns false and leaves result unchanged for anything but a NumVal; test is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetNumber(object value, ref Efi.Error.p test, ref Lorrevex.NumVal result)
    {
        Lorrevex.NumVal number = value as Lorrevex.NumVal;
        if (number == null)
        {
            return false;
        }
        result = number;
        return true;
    }

    /// <summary>
    /// Returns the larger absolute part rather than the modulus, so 3-4i gives 4.
    /// </summary>
    internal unsafe static double ComplexMaxNorm(Managed.mcComplex* z)
    {
        double realAbs = Math.Abs(*(double*)z);
        double imaginaryAbs = Math.Abs(*((double*)z + 1));
        return realAbs > imaginaryAbs ? realAbs : imaginaryAbs;
    }

    internal unsafe static Managed.mcComplex* ComplexDivideAssign(Managed.mcComplex* target, double divisor)
    {
        // 0 divided by 0 leaves the zero value in place. Any other case divides both parts, so
        // (6+3i)/3 becomes 2+1i.
        if (divisor == 0.0 && *(double*)target == 0.0 && *((double*)target + 1) == 0.0)
        {
            return target;
        }
        *(double*)target = *(double*)target / divisor;
        *((double*)target + 1) = *((double*)target + 1) / divisor;
        return target;
    }
}
