/*
 * Holds an exact fraction as a pair of ints. The two-int constructor divides both by their
 * greatest common divisor and moves the sign into the numerator. A double is turned into a
 * fraction by a continued-fraction expansion of its fractional part, which stops once the result
 * is within a tolerance. Equality compares the two fields directly, while the ordering operators
 * convert both sides to double first.
 */
using System;

namespace Lorrevex
{

    // Rational numbers framework to avoid problems from accumulated floating point
    // roundoff errors when doing exact differentiation.

    [Serializable()]
    public struct Rational
    {
        public readonly int Numerator;
        public readonly int Denominator;

        public Rational(int numerator)
        {
            Numerator = numerator;
            Denominator = 1;
        }

        /// <summary>
        /// GCD is always non-negative, so negating it when the denominator is negative moves the
        /// sign into the numerator. Example: (4, -6) gives a GCD of 2, which becomes -2, so the
        /// result is -2/3.
        /// </summary>
        public Rational(int numerator, int denominator)
        {
            int gcd1 = GCD(numerator, denominator);
            if (denominator < 0)
                gcd1 = -gcd1;

            Numerator = numerator / gcd1;
            Denominator = denominator / gcd1;
        }

        public Rational(double xx) : this(xx, 1.0e-5) { }

        /// <summary>
        /// Expands the fractional part of |xx| as a continued fraction, keeping the last two
        /// convergents pn/qn and pn1/qn1. Example: 0.5 gives a first term of 2, so the convergent
        /// becomes 1/2, which matches exactly; the loop stops and the result is 1/2.
        /// </summary>
        public Rational(double xx, double err)
        {
            double scratch = System.Math.Abs(xx);
            double ip = System.Math.Floor(scratch);
            double fp = scratch - ip;
            double goal = err;

            double tmp, omT, qT;

            double fp0 = fp;

            double pn = 1, qn = 0;
            double pn1 = 0, qn1 = 1;

            // Stops once the convergent is within goal, or once the remaining fraction is under
            // 2^-30 and would not be inverted.
            while (System.Math.Abs(pn1 / qn1 - fp0) > goal && fp > 1.0/(1u << 30))
            {
                fp = 1/fp;
                tmp = System.Math.Floor(fp);

                fp -= tmp;
                omT = tmp*pn1 + pn;             // -- don't let new terms get too large
                qT = tmp*qn1 + qn;

                // Breaking here keeps the previous convergent, so the int casts below stay in
                // range.
                if( System.Math.Max(pn1 + ip*qT, qT) > int.MaxValue)
                      break;

                pn = pn1;
                qn = qn1;

                pn1 = omT;
                qn1 = qT;
            }

            // Adds the whole part back: an input of 2.5 gives (1 + 2*2)/2 = 5/2.
            Numerator = (int)(pn1 + ip*qn1);
            Denominator = (int)qn1;

            // The sign is applied only at the end because the expansion works on the absolute
            // value.
            if (xx < 0)
                Numerator *= -1;
        }

        public bool IsIntegral
        {
            get { return Denominator == 1; }
        }

        public static implicit operator Rational(int i)
        {
            return new Rational(i);
        }

        public static implicit operator Rational(double d)
        {
            return new Rational(d);
        }

        public static implicit operator double(Rational r)
        {
            return r.Numerator / (double)r.Denominator;
        }

        public static explicit operator int(Rational r)
        {
            // Integer division truncates toward zero, so -7/2 becomes -3.
            return r.Numerator / r.Denominator;
        }

        /// <summary>
        /// Field comparison matches numeric equality only when both values are in reduced form with
        /// a positive denominator.
        /// </summary>
        public static bool operator ==(Rational a, Rational b)
        {
            return a.Numerator == b.Numerator && a.Denominator == b.Denominator;
        }

        public static bool operator !=(Rational a, Rational b)
        {
            return a.Numerator != b.Numerator || a.Denominator != b.Denominator;
        }

        public static bool operator <=(Rational a, Rational b)
        {
            double A = a, B = b;
            return A <= B;
        }

        public static bool operator >=(Rational a, Rational b)
        {
            double A = a, B = b;
            return A >= B;
        }

        public static bool operator <(Rational a, Rational b)
        {
            double A = a, B = b;
            return A < B;
        }

        public static bool operator >(Rational a, Rational b)
        {
            double A = a, B = b;
            return A > B;
        }

        public static Rational operator *(Rational a, int b)
        {
            return new Rational(a.Numerator * b, a.Denominator);
        }

        public static Rational operator /(Rational a, int b)
        {
            return new Rational(a.Numerator, a.Denominator * b);
        }

        public static Rational operator *(Rational a, Rational b)
        {
            return new Rational(a.Numerator*b.Numerator, a.Denominator*b.Denominator);
        }

        public static Rational operator /(Rational a, Rational b)
        {
            return new Rational(a.Numerator * b.Denominator, a.Denominator*b.Numerator);
        }

        public override bool Equals(object o)
        {
            return o is Rational && this == (Rational)o;
        }

        /// <summary>
        /// Uses the truncated integer part, so equal fields always give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return Numerator/Denominator;
        }

        public override string ToString()
        {
            if (IsIntegral) return Numerator.ToString();

            else return String.Format("{0}/{1}", Numerator, Denominator);
        }

        /// <summary>
        /// Euclid's algorithm; GCD(0, 0) returns 0.
        /// </summary>
        public static int GCD(int m, int n)
        {
            while (n != 0)
            {
                int tmp = m;
                m = n;
                n = tmp % n;
            }
            return Math.Abs(m);
        }
    }
}
