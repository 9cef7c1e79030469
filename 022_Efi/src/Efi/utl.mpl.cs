/*
 * Checks and converts loosely typed values into scalars, reals, integers, bools, chars, wide
 * chars, strings, vectors and matrices of several kinds. Each kind repeats one pattern. The is_
 * overloads return a bool, may copy the value out through a ref or pointer, and may also run a
 * predicate delegate on it. The as_ overloads return the value and call je with a message and
 * param when the check fails, then return null, 0 or whatever their result holds. MarshalAs(U1)
 * gives the bool results and the predicate delegates a one-byte bool when they are marshalled.
 */
using System.Runtime.InteropServices;
using Lorrevex;
using static Efi.Module1;

namespace Efi
{
    // MARK: Utl

    public struct Utl
    {
        // MARK: scalar

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_scalar(NumVal A_0);

        /// <summary>
        /// ret is assigned before p runs, so a NumVal that p rejects still comes back through ret
        /// alongside false. A value that is not a NumVal leaves ret untouched.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_scalar(object v, predicate_scalar p, ref NumVal ret)
        {
            if (v is NumVal a)
            {
                ret = a;
                return p(a);
            }

            return false;
        }

        /// <summary>
        /// Any NumVal passes, with no check of its contents, and ret is set only on success.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_scalar(object v, ref NumVal ret)
        {
            if (v is NumVal a)
            {
                ret = a;
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_scalar(object v)
        {
            // Defers to io instead of the NumVal type test used by the overloads above.
            return io(v);
        }

        public static NumVal as_scalar(object v, uint param, string msg, predicate_scalar p)
        {
            // Because && short-circuits, p is evaluated only for a NumVal. On any failure je
            // receives the caller's msg and param, and null is returned if control comes back.
            if (v is NumVal a && p(a)) { return a; }
            je(msg, param);
            return null;
        }

        public static NumVal as_scalar(object v, uint param, string msg)
        {
            // ret starts null, so a failing kf that never assigns it makes this return null.
            NumVal ret = null;
            // err starts at its default and is passed to kf by reference but never read here; the
            // outcome rests on kf's bool result alone.
            Error.NumberArgError err = default;
            if (!kf(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static NumVal as_scalar(object v, uint param)
        {
            // Takes the same path as the three-argument overload, with a fixed message.
            string msg = "must be scalar";
            NumVal ret = null;
            Error.NumberArgError err = default;
            if (!kf(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static NumVal as_scalar(object v)
        {
            string msg = "must be scalar";
            NumVal ret = null;
            Error.NumberArgError err = default;
            // With no param given, uint.MaxValue goes to je; every parameterless as_ overload in
            // this struct passes that value.
            if (!kf(v, ref err, ref ret)) { je(msg, uint.MaxValue); }
            return ret;
        }

        // MARK: real

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_real(double A_0);

        /// <summary>
        /// A non-null v is cast to DimVal, so it must be one, and null yields false before any
        /// cast. The value goes to *ret only when ret is non-null, but p sees it either way: a real
        /// 2.5 with ret null calls p(2.5) and returns its answer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_real(object v, predicate_real p, double* ret)
        {
            // IsReal is compared with zero, so any nonzero value counts as real.
            if (v != null && ((DimVal)v).IsReal != 0)
            {
                double value = ((DimVal)v).asReal();
                if (ret != null) { *ret = value; }
                return p(value);
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_real(object v, double* ret)
        {
            // The null check comes first so the cast below never sees null.
            if (v == null) { return false; }
            else if (((DimVal)v).IsReal == 0) { return false; }
            else
            {
                // A null ret turns this into a plain test; as_real and is_preal pass the address
                // of a local instead.
                if (ret != null) { *ret = ((DimVal)v).asReal(); }
                return true;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_real(object v)
        {
            // The short-circuit keeps null away from the cast, as in the overloads above.
            return v != null && ((DimVal)v).IsReal != 0;
        }

        // MARK: int

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_int(int A_0);

        /// <summary>
        /// p reads *ret once isInt succeeds, so this overload needs a non-null ret; the
        /// parameterless overload passes null instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_int(object v, predicate_int p, int* ret)
        {
            if (v != null && ((DimVal)v).isInt(ret))
            {
                return p(*ret);
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_int(object v, int* ret)
        {
            // Null gives false before the cast to DimVal; otherwise isInt alone decides.
            if (v == null) { return false; }
            else { return ((DimVal)v).isInt(ret); }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_int(object v)
        {
            if (v == null) { return false; }
            else { return ((DimVal)v).isInt(null); }
        }

        // MARK: bool

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_bool([MarshalAs(UnmanagedType.U1)] bool A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_bool(object v, predicate_bool p, bool* ret)
        {
            // it runs first, and p runs only if it succeeds, reading *ret, so ret must be non-null
            // here. The char and wchar checks below share this shape.
            if (it(v, ret) && p(*ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_bool(object v, bool* ret)
        {
            return it(v, ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_bool(object v)
        {
            // A null pointer is passed because only the yes-or-no answer is wanted.
            return it(v, null);
        }

        // MARK: char

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_char(sbyte A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_char(object v, predicate_char p, sbyte* ret)
        {
            if (iu(v, ret) && p(*ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_char(object v, sbyte* ret)
        {
            return iu(v, ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_char(object v)
        {
            return iu(v, null);
        }

        // MARK: wchar

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_wchar([MarshalAs(UnmanagedType.U2)] char A_0);

        /// <summary>
        /// Same as is_char but over two-byte chars, with the predicate's argument marshalled as U2.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_wchar(object v, predicate_wchar p, char* ret)
        {
            if (iw(v, ret) && p(*ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_wchar(object v, char* ret)
        {
            return iw(v, ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_wchar(object v)
        {
            // No predicate or pointer is given, so iw gets null and only the bool matters.
            return iw(v, null);
        }

        // MARK: string

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_string(string A_0);

        /// <summary>
        /// p reads ret as ix left it, and ret keeps that value when p rejects it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_string(object v, predicate_string p, ref string ret)
        {
            if (ix(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_string(object v, ref string ret)
        {
            return ix(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_string(object v)
        {
            // base_name only catches the ref output of ix, which is then dropped; the other
            // parameterless is_ checks below do the same.
            string base_name = null;
            return ix(v, ref base_name);
        }

        public static string as_string(object v, uint param, string msg, predicate_string p)
        {
            string ret = null;
            // Unlike the overloads below, this one checks through ix and calls je itself.
            if (ix(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static string as_string(object v, uint param, string msg)
        {
            // jq takes param, msg and a default err, and its result is returned as is; this method
            // makes no je call of its own.
            Error.StringArgError err = default;
            return jq(v, param, msg, ref err);
        }

        public static string as_string(object v, uint param)
        {
            string msg = "must be string";
            Error.StringArgError err = default;
            return jq(v, param, msg, ref err);
        }

        public static string as_string(object v)
        {
            string msg = "must be string";
            Error.StringArgError err = default;
            return jq(v, uint.MaxValue, msg, ref err);
        }


        // MARK: vector

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_vector(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_vector(object v)
        {
            return iq(v);
        }

        public static MatVal as_vector(object v, uint param, string msg)
        {
            MatVal ret = null;
            Error.MatrixArgError err = default;
            // Same shape as as_scalar with kf. err is passed but unread, and after je, ret is
            // returned as ki left it.
            if (!ki(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static MatVal as_vector(object v, uint param)
        {
            string msg = "must be vector";
            MatVal ret = null;
            Error.MatrixArgError err = default;
            if (!ki(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static MatVal as_vector(object v)
        {
            string msg = "must be vector";
            MatVal ret = null;
            Error.MatrixArgError err = default;
            if (!ki(v, ref err, ref ret)) { je(msg, uint.MaxValue); }
            return ret;
        }


        // MARK: svector

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_svector(MatVal A_0);

        /// <summary>
        /// Same shape as is_string, with iy in place of ix. The rvector, ivector, smatrix, rmatrix
        /// and imatrix families repeat it with iz, ja, jb, jc and jd.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_svector(object v, predicate_svector p, ref MatVal ret)
        {
            if (iy(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_svector(object v, ref MatVal ret)
        {
            return iy(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_svector(object v)
        {
            MatVal base_name = null;
            return iy(v, ref base_name);
        }

        public static MatVal as_svector(object v, uint param, string msg, predicate_svector p)
        {
            MatVal ret = null;
            // Checks through iy and calls je itself, like as_string with a predicate.
            if (iy(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_svector(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            // jr's result is returned as is, the way jq's is for strings. as_rvector, as_ivector,
            // as_smatrix, as_rmatrix and as_imatrix use js, jt, ju, jv and jw the same way.
            return jr(v, param, msg, ref err);
        }

        public static MatVal as_svector(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return jr(v, param, "must be scalar vector", ref err);
        }

        public static MatVal as_svector(object v)
        {
            Error.MatrixArgError err = default;
            return jr(v, uint.MaxValue, "must be scalar vector", ref err);
        }

        // MARK: rvector

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_rvector(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rvector(object v, predicate_rvector p, ref MatVal ret)
        {
            if (iz(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rvector(object v, ref MatVal ret)
        {
            return iz(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rvector(object v)
        {
            MatVal base_name = null;
            return iz(v, ref base_name);
        }

        public static MatVal as_rvector(object v, uint param, string msg, predicate_rvector p)
        {
            MatVal ret = null;
            if (iz(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_rvector(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            return js(v, param, msg, ref err);
        }

        public static MatVal as_rvector(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return js(v, param, "must be real vector", ref err);
        }

        public static MatVal as_rvector(object v)
        {
            Error.MatrixArgError err = default;
            return js(v, uint.MaxValue, "must be real vector", ref err);
        }

        // MARK: ivector

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_ivector(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_ivector(object v, predicate_ivector p, ref MatVal ret)
        {
            if (ja(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_ivector(object v, ref MatVal ret)
        {
            return ja(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_ivector(object v)
        {
            MatVal base_name = null;
            return ja(v, ref base_name);
        }

        public static MatVal as_ivector(object v, uint param, string msg, predicate_ivector p)
        {
            MatVal ret = null;
            if (ja(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_ivector(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            return jt(v, param, msg, ref err);
        }

        public static MatVal as_ivector(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return jt(v, param, "must be integer vector", ref err);
        }

        public static MatVal as_ivector(object v)
        {
            Error.MatrixArgError err = default;
            return jt(v, uint.MaxValue, "must be integer vector", ref err);
        }

        // MARK: matrix

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_matrix(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_matrix(object v, predicate_matrix p, ref MatVal ret)
        {
            // Like is_scalar but tests for MatVal: ret is set whenever v is a MatVal, even if p
            // then rejects it.
            if (v is MatVal a)
            {
                ret = a;
                return p(a);
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_matrix(object v, ref MatVal ret)
        {
            if (v is MatVal a)
            {
                ret = a;
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_matrix(object v)
        {
            // Defers to ir instead of the MatVal type test used above.
            return ir(v);
        }

        public static MatVal as_matrix(object v, uint param, string msg, predicate_matrix p)
        {
            // p runs only on a MatVal; on failure je is called and null is returned if control
            // comes back.
            if (v is MatVal a && p(a)) { return a; }
            je(msg, param);
            return null;
        }

        public static MatVal as_matrix(object v, uint param, string msg)
        {
            MatVal ret = null;
            Error.MatrixArgError err = default;
            // kj decides; err is never read, and ret is returned as kj left it.
            if (!kj(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static MatVal as_matrix(object v, uint param)
        {
            string msg = "must be matrix";
            MatVal ret = null;
            Error.MatrixArgError err = default;
            if (!kj(v, ref err, ref ret)) { je(msg, param); }
            return ret;
        }

        public static MatVal as_matrix(object v)
        {
            string msg = "must be matrix";
            MatVal ret = null;
            Error.MatrixArgError err = default;
            if (!kj(v, ref err, ref ret)) { je(msg, uint.MaxValue); }
            return ret;
        }
        // MARK: smatrix

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_smatrix(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_smatrix(object v, predicate_smatrix p, ref MatVal ret)
        {
            if (jb(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_smatrix(object v, ref MatVal ret)
        {
            return jb(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_smatrix(object v)
        {
            MatVal base_name = null;
            return jb(v, ref base_name);
        }

        public static MatVal as_smatrix(object v, uint param, string msg, predicate_smatrix p)
        {
            MatVal ret = null;
            if (jb(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_smatrix(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            return ju(v, param, msg, ref err);
        }

        public static MatVal as_smatrix(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return ju(v, param, "must be scalar matrix", ref err);
        }

        public static MatVal as_smatrix(object v)
        {
            Error.MatrixArgError err = default;
            return ju(v, uint.MaxValue, "must be scalar matrix", ref err);
        }

        // MARK: rmatrix

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_rmatrix(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rmatrix(object v, predicate_rmatrix p, ref MatVal ret)
        {
            if (jc(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rmatrix(object v, ref MatVal ret)
        {
            return jc(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_rmatrix(object v)
        {
            MatVal base_name = null;
            return jc(v, ref base_name);
        }

        public static MatVal as_rmatrix(object v, uint param, string msg, predicate_rmatrix p)
        {
            MatVal ret = null;
            if (jc(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_rmatrix(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            return jv(v, param, msg, ref err);
        }

        public static MatVal as_rmatrix(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return jv(v, param, "must be real matrix", ref err);
        }

        public static MatVal as_rmatrix(object v)
        {
            Error.MatrixArgError err = default;
            return jv(v, uint.MaxValue, "must be real matrix", ref err);
        }
        // MARK: imatrix

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_imatrix(MatVal A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_imatrix(object v, predicate_imatrix p, ref MatVal ret)
        {
            if (jd(v, ref ret) && p(ret))
            {
                return true;
            }
            else { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_imatrix(object v, ref MatVal ret)
        {
            return jd(v, ref ret);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool is_imatrix(object v)
        {
            MatVal base_name = null;
            return jd(v, ref base_name);
        }

        public static MatVal as_imatrix(object v, uint param, string msg, predicate_imatrix p)
        {
            MatVal ret = null;
            if (jd(v, ref ret) && p(ret)) { return ret; }
            je(msg, param);
            return null;
        }

        public static MatVal as_imatrix(object v, uint param, string msg)
        {
            Error.MatrixArgError err = default;
            return jw(v, param, msg, ref err);
        }

        public static MatVal as_imatrix(object v, uint param)
        {
            Error.MatrixArgError err = default;
            return jw(v, param, "must be integer matrix", ref err);
        }

        public static MatVal as_imatrix(object v)
        {
            Error.MatrixArgError err = default;
            return jw(v, uint.MaxValue, "must be integer matrix", ref err);
        }

        // MARK: natural

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_npreal(double A_0);

        /// <summary>
        /// The real-valued kinds in this group take double and the integer ones take uint, the type
        /// as_pint returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_nreal(double A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_pint(uint A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_npint(uint A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_nnint(uint A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_preal(double A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_nnreal(double A_0);

        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool predicate_nint(uint A_0);

        /// <summary>
        /// ret starts at 0.0 and is read back after is_real, so for a v that is null or not real,
        /// 0.0 is returned if control comes back from je.
        /// </summary>
        public static unsafe double as_real(object v, uint param, string msg)
        {
            double ret = 0.0;
            if (!is_real(v, &ret)) { je(msg, param); }
            return ret;
        }

        /// <summary>
        /// Forwards with the default message; as_preal and as_nnreal build on the three-argument
        /// form.
        /// </summary>
        public static double as_real(object v, uint param) { return as_real(v, param, "must be real"); }

        public static double as_real(object v) { return as_real(v, uint.MaxValue, "must be real"); }

        /// <summary>
        /// Strictly positive: 0.0 fails, and so does NaN, because NaN &gt; 0.0 is false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool is_preal(object v)
        {
            double d = 0.0;
            return is_real(v, &d) && d > 0.0;
        }

        /// <summary>
        /// The same msg serves both the realness check and the sign check, so through the
        /// two-argument overload a non-real value reports "must be positive". !(d &gt; 0.0) rejects
        /// 0.0, negatives and NaN.
        /// </summary>
        public static double as_preal(object v, uint param, string msg)
        {
            double d = as_real(v, param, msg);
            if (!(d > 0.0)) { je(msg, param); }
            return d;
        }

        public static double as_preal(object v, uint param) { return as_preal(v, param, "must be positive"); }

        /// <summary>
        /// !(d &gt;= 0.0) admits 0.0 but rejects negatives and NaN; for -0.5 je receives msg, and
        /// -0.5 is still returned if control comes back.
        /// </summary>
        public static double as_nnreal(object v, uint param, string msg)
        {
            double d = as_real(v, param, msg);
            if (!(d >= 0.0)) { je(msg, param); }
            return d;
        }

        /// <summary>
        /// With the default message, 0.0 passes and -1.0 does not.
        /// </summary>
        public static double as_nnreal(object v, uint param) { return as_nnreal(v, param, "must be non-negative"); }

        /// <summary>
        /// A positive integer; the predicate_pint delegates take it as uint.
        /// </summary>
        public static unsafe uint as_pint(object v, uint param, string msg)
        {
            int i = 0;
            // i <= 0 is tested only after is_int succeeds. For i = 5 the result is 5u; for i = -3
            // je is called, and if control returns, the cast to uint gives 4294967293 in an
            // unchecked context.
            if (!is_int(v, &i) || i <= 0) { je(msg, param); }
            return (uint)i;
        }

        /// <summary>
        /// The default message covers both non-integers and integers at or below zero.
        /// </summary>
        public static uint as_pint(object v, uint param) { return as_pint(v, param, "must be positive integer"); }
    }
}
