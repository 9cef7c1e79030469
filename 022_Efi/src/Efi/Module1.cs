// The argument checks that Efi.Utl and Efi.Fdelegate call through `using static Efi.Module1`.
// The native module that held them is not in the tree (the global Module1 in src/Module1.cs is
// the C++/CLI start-up half and stays out of the build): these are written from their callers.
using System.Runtime.InteropServices;
using Lorrevex;
using Mpl.Run;

namespace Efi.Error
{
    // Error details that the checks hand back, one type per kind of argument checked (a number, a
    // string, a matrix); the callers only pass them on.
    internal struct NumberArgError { }
    internal struct StringArgError { }
    internal struct MatrixArgError { }
}

namespace Efi
{
    internal static class Module1
    {
        // Raises msg against argument number param.
        internal static void je(string msg, uint param)
        {
            AppException.Raise(msg, param);
        }

        /// <summary>
        /// The bool result of each predicate is marked to marshal as a one-byte value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool io(object v)
        {
            return v is NumVal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ir(object v)
        {
            return v is MatVal;
        }

        // A real number that is 0 or 1.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool it(object v, bool* ret)
        {
            // A complex number, or a real other than 0 and 1, fails the test. For example, 1 gives
            // true with *ret true, while 0.5 returns false.
            if (!(v is NumVal n) || n.Data.ip != 0.0 || (n.Data.rp != 0.0 && n.Data.rp != 1.0))
                return false;
            // ret may be null when the caller only needs the test, so each pointer variant checks
            // it before writing.
            if (ret != null)
                *ret = n.Data.rp != 0.0;
            return true;
        }

        // A string of one character that fits a signed byte.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool iu(object v, sbyte* ret)
        {
            char c;
            // Builds on iw. A character above 127 would not fit the signed byte, so 'é' (233)
            // fails while 'A' (65) passes and is stored as 65.
            if (!iw(v, &c) || c > 127)
                return false;
            if (ret != null)
                *ret = (sbyte)c;
            return true;
        }

        // A string of exactly one character.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool iw(object v, char* ret)
        {
            string s = null;
            // Empty strings, multi-character strings and any non-string value all fail the test.
            if (!ix(v, ref s) || s.Length != 1)
                return false;
            if (ret != null)
                *ret = s[0];
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ix(object v, ref string ret)
        {
            // A plain string is taken as it is. Otherwise a DimVal supplies its IsString value,
            // and a null there, or any other type, fails.
            string s = v as string ?? (v as DimVal)?.IsString;
            if (s == null)
                return false;
            // ret is written only on success and is left untouched when the check fails.
            ret = s;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool kf(object v, ref Error.NumberArgError err, ref NumVal ret)
        {
            // Accepts any NumVal, real or complex, with no further check on its value.
            if (!(v is NumVal n))
                return false;
            ret = n;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool iq(object v)
        {
            // iq is the vector test that ki, iy, iz and ja build on.
            return v is MatVal m && m.IsVector;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ki(object v, ref Error.MatrixArgError err, ref MatVal ret)
        {
            // Any vector passes, with no check on its elements.
            if (!iq(v))
                return false;
            ret = (MatVal)v;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool kj(object v, ref Error.MatrixArgError err, ref MatVal ret)
        {
            // Any matrix passes, whatever its shape or element type.
            if (!(v is MatVal m))
                return false;
            ret = m;
            return true;
        }

        // Vector of scalars.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool iy(object v, ref MatVal ret)
        {
            // iy, iz and ja each put the vector test in front of the matching matrix check (jb,
            // jc, jd), and that matrix check is what fills ret.
            return v is MatVal m && m.IsVector && jb(v, ref ret);
        }

        // Real vector.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool iz(object v, ref MatVal ret)
        {
            return v is MatVal m && m.IsVector && jc(v, ref ret);
        }

        // Real vector of integers.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ja(object v, ref MatVal ret)
        {
            return v is MatVal m && m.IsVector && jd(v, ref ret);
        }

        // Matrix of scalars of one unit.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool jb(object v, ref MatVal ret)
        {
            if (!(v is MatVal m) || !m.IsUniformScalar)
                return false;
            ret = m;
            return true;
        }

        // Real matrix.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool jc(object v, ref MatVal ret)
        {
            if (!(v is MatVal m) || !m.IsRealMatrix)
                return false;
            ret = m;
            return true;
        }

        // Real matrix whose elements are all integers.
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool jd(object v, ref MatVal ret)
        {
            MatVal m = null;
            // The real-matrix test runs first, so a complex matrix never reaches the element loop.
            if (!jc(v, ref m))
                return false;
            int i;
            // Walks the matrix column by column and wraps each element in a NumVal so isInt
            // decides. The first non-integer, such as 2.5, fails the whole matrix, and a matrix
            // with no rows or columns passes.
            for (int c = 0; c < m.Cols; c++)
                for (int r = 0; r < m.Rows; r++)
                    if (!new NumVal(m.get_real(r, c)).isInt(&i))
                        return false;
            // ret is set only after every element has passed, so a failed check leaves the
            // caller's value as it was.
            ret = m;
            return true;
        }

        internal static string jq(object v, uint param, string msg, ref Error.StringArgError err)
        {
            string ret = null;
            // When the check fails, je reports msg against param, and ret stays null.
            if (!ix(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal jr(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            // jr through jw repeat this pattern with iy, iz, ja, jb, jc and jd in turn, so each
            // helper accepts exactly what its predicate accepts.
            if (!iy(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal js(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            if (!iz(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal jt(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            if (!ja(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal ju(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            if (!jb(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal jv(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            if (!jc(v, ref ret)) je(msg, param);
            return ret;
        }

        internal static MatVal jw(object v, uint param, string msg, ref Error.MatrixArgError err)
        {
            MatVal ret = null;
            if (!jd(v, ref ret)) je(msg, param);
            return ret;
        }
    }
}
