using System;
using Lorrevex;
using Microsoft.VisualBasic;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The finance worksheet functions (the function table reaches them as IxnoRen.x). Each public
    /// method takes its arguments as untyped objects and reads them with Module1's TryGetReal and
    /// TryGetInt, as the native routines declare them: a double is any real number, an unsigned
    /// count or period a whole number of at least 1, the payment type (0 at the end of a period,
    /// anything else at its start) a whole number, and a cash-flow list a real vector. An optional
    /// argument left out arrives as null: fv and pv default to 0, type to 0 and guess to 0.1.
    /// Annuities, rates and cash-flow measures hand on to the Framework's Financial; the
    /// compounding formulas without a counterpart there are computed here.
    /// </summary>
    public struct Finance
    {
        static unsafe double Real(object v, uint arg)
        {
            double r;
            if (!Module1.TryGetReal(v, &r)) AppException.Raise("must be real", arg);
            return r;
        }

        static double Real(object v, uint arg, double missing) => v == null ? missing : Real(v, arg);

        static unsafe int Int(object v, uint arg)
        {
            int r;
            if (!Module1.TryGetInt(v, &r)) AppException.Raise("must be integer", arg);
            return r;
        }

        static int Count(object v, uint arg)
        {
            int n = Int(v, arg);
            if (n < 1) AppException.Raise("must be positive integer", arg);
            return n;
        }

        static DueDate Type(object v, uint arg) =>
            v == null || Int(v, arg) == 0 ? DueDate.EndOfPeriod : DueDate.BegOfPeriod;

        static double[] Flows(object v, uint arg)
        {
            MatVal m = v as MatVal;
            if (m == null || !m.IsRealVector) AppException.Raise("must be real vector", arg);
            return m.real_column(0);
        }

        static object Result(double r)
        {
            if (double.IsNaN(r) || double.IsInfinity(r)) AppException.Raise("floating point error");
            return NumVal.NumDv(r, 0d);
        }

        /// <summary>The current system time in seconds since 1970, to the millisecond; z is a dummy.</summary>
        public static object time(object z) =>
            NumVal.NumDv((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / TimeSpan.TicksPerMillisecond / 1000.0, 0d);

        public static object pv(object rate, object nper, object pmt, object fv, object type) =>
            Result(Financial.PV(Real(rate, 1), Count(nper, 2), Real(pmt, 3), Real(fv, 4, 0d), Type(type, 5)));

        public static object fv(object rate, object nper, object pmt, object pv, object type) =>
            Result(Financial.FV(Real(rate, 1), Count(nper, 2), Real(pmt, 3), Real(pv, 4, 0d), Type(type, 5)));

        public static object pmt(object rate, object nper, object pv, object fv, object type) =>
            Result(Financial.Pmt(Real(rate, 1), Count(nper, 2), Real(pv, 3), Real(fv, 4, 0d), Type(type, 5)));

        public static object ipmt(object rate, object per, object nper, object pv, object fv, object type) =>
            Result(Financial.IPmt(Real(rate, 1), Count(per, 2), Count(nper, 3), Real(pv, 4), Real(fv, 5, 0d), Type(type, 6)));

        public static object ppmt(object rate, object per, object nper, object pv, object fv, object type) =>
            Result(Financial.PPmt(Real(rate, 1), Count(per, 2), Count(nper, 3), Real(pv, 4), Real(fv, 5, 0d), Type(type, 6)));

        public static object nper(object rate, object pmt, object pv, object fv, object type) =>
            Result(Financial.NPer(Real(rate, 1), Real(pmt, 2), Real(pv, 3), Real(fv, 4, 0d), Type(type, 5)));

        public static object rate(object nper, object pmt, object pv, object fv, object type, object guess) =>
            Result(Financial.Rate(Real(nper, 1), Real(pmt, 2), Real(pv, 3), Real(fv, 4, 0d), Type(type, 5), Real(guess, 6, 0.1)));

        public static object npv(object rate, object v)
        {
            double r = Real(rate, 1);
            double[] flows = Flows(v, 2);
            return Result(Financial.NPV(r, ref flows));
        }

        public static object irr(object v, object guess)
        {
            double[] flows = Flows(v, 1);
            return Result(Financial.IRR(ref flows, Real(guess, 2, 0.1)));
        }

        public static object mirr(object v, object fin_rate, object rein_rate)
        {
            double[] flows = Flows(v, 1);
            return Result(Financial.MIRR(ref flows, Real(fin_rate, 2), Real(rein_rate, 3)));
        }

        /// <summary>Cumulative interest paid from period start to end: the sum of ipmt over them.</summary>
        public static object cumint(object rate, object nper, object pv, object start, object end, object type) =>
            Cumulative(Financial.IPmt, rate, nper, pv, start, end, type);

        /// <summary>Cumulative principal paid from period start to end: the sum of ppmt over them.</summary>
        public static object cumprn(object rate, object nper, object pv, object start, object end, object type) =>
            Cumulative(Financial.PPmt, rate, nper, pv, start, end, type);

        static object Cumulative(Func<double, double, double, double, double, DueDate, double> payment,
            object rate, object nper, object pv, object start, object end, object type)
        {
            double r = Real(rate, 1), p = Real(pv, 3);
            int n = Count(nper, 2), first = Count(start, 4), last = Count(end, 5);
            DueDate due = Type(type, 6);
            double sum = 0d;
            for (int per = first; per <= last; per++) sum += payment(r, per, n, p, 0d, due);
            return Result(sum);
        }

        /// <summary>Periods for pv to grow to fv at rate a period: ln(fv/pv) / ln(1 + rate).</summary>
        public static object cnper(object rate, object pv, object fv) =>
            Result(Math.Log(Real(fv, 3) / Real(pv, 2)) / Math.Log(1d + Real(rate, 1)));

        /// <summary>Rate a period for pv to grow to fv over nper periods: (fv/pv)^(1/nper) - 1.</summary>
        public static object crate(object nper, object pv, object fv)
        {
            int n = Count(nper, 1);
            return Result(Math.Pow(Real(fv, 3) / Real(pv, 2), 1d / n) - 1d);
        }

        /// <summary>Effective annual rate of a nominal rate compounded nper times: (1 + rate/nper)^nper - 1.</summary>
        public static object eff(object rate, object nper)
        {
            double r = Real(rate, 1);
            int n = Count(nper, 2);
            return Result(Math.Pow(1d + r / n, n) - 1d);
        }

        /// <summary>Nominal rate of an effective rate compounded nper times: nper ((1 + rate)^(1/nper) - 1).</summary>
        public static object nom(object rate, object nper)
        {
            double r = Real(rate, 1), n = Real(nper, 2);
            return Result(n * (Math.Pow(1d + r, 1d / n) - 1d));
        }

        /// <summary>Future value of a principal under the varying period rates v: prin times the product of (1 + v[i]).</summary>
        public static object fvadj(object prin, object v)
        {
            double p = Real(prin, 1);
            foreach (double r in Flows(v, 2)) p *= 1d + r;
            return Result(p);
        }

        /// <summary>Future value at the last period of the cash flows v paid at the end of each period.</summary>
        public static object fvc(object rate, object v)
        {
            double r = Real(rate, 1), sum = 0d;
            foreach (double flow in Flows(v, 2)) sum = sum * (1d + r) + flow;
            return Result(sum);
        }
    }
}
