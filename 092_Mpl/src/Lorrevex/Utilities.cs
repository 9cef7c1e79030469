/*
 * Numeric helpers for runtime values: scaling arrays and NumVal or MatVal quantities by a scalar,
 * mapping a unit product to normalized units through the global unit system, and detecting
 * infinite or NaN doubles, plus a two-double complex struct.
 */
using Mpl.Run;

using System;

namespace Lorrevex {
public sealed class Utilities {

         /// <summary>
         /// Divides every element in place by scalar, from the last index down; an empty array
         /// returns early because fixed would otherwise take element 0.
         /// </summary>
         public unsafe static void ScaleVector(double[] vector, double scalar) {
        if (vector.Length == 0)
            return;
        fixed (double *v = &vector[0]) {
                double *p = v;
                int i = vector.Length;
                while (--i >= 0) {
                    double *ptr = p + i; 
                    *ptr /= scalar;
                }
        }
    }

    /** divide quantity by some scalar.
     */
    public static object Divide(object value, double scalar) {
        // A factor of 1 returns value untouched, zero raises, and values other than NumVal or
        // MatVal come back unchanged.
        if (scalar != 1) {
            if (scalar == 0)
                Mpl.Run.AppException.Raise("illegal factor");
            NumVal nv = value as NumVal;
            if (nv != null) {
                return nv / scalar;
            }
            if (value is MatVal) {
                    MatVal m = (MatVal)value;
                    return m / scalar;
            }
            /* leave others unmodified */
        }
        return value;
    }

    /** multiply quantity by some scalar.
     */
    public static object Multiply(object value, double scalar) {
        // Works as division by the reciprocal, so Multiply(x, 4) calls Divide(x, 0.25).
        if (scalar != 1)
            return Divide(value, 1.0 / scalar);
        else
            return value;
    }

    /** return units corresponding to some product, or if
     *  the product is bare, then null.
     */
    public static Units GetUnits(Type.Product product)  {
        if (product.IsDimensionless || product.IsPolymorphic) {
            return null;
        }
        else {
            return RuntimeOptions.the_unit_system.Normalize(product);
        }
    }

    /// <summary>
    /// Masks the 11 IEEE 754 exponent bits in the high 32-bit word, which is the second word on
    /// little-endian layouts; all ones means infinity or NaN.
    /// </summary>
    unsafe public static bool IsFinite(double d) {
       UInt32 *v = (UInt32 *)&d;
       return !( (*(v+1) & 0x7ff00000) == 0x7ff00000);
    }

    public static void AssertFinite(double d) {
        if (!IsFinite(d))
            Mpl.Run.AppException.Raise("floating point error");
    }

    public static void AssertFinite(num_val v) {
        AssertFinite(v.rp);
        AssertFinite(v.ip);
    }
}

/* a structure for complex numbers */
[Serializable]
public struct num_val {
    public double rp;
    public double ip;

    public num_val(double r) { rp = r; ip = 0; }
    public num_val(double r, double i) { rp = r; ip = i; }
}

} /* end namespace */
