using System;
using Lorrevex;
using Mpl.Run;

/// <summary>
/// The scalar routines of Module1 that CoreExports forwards to and that no file holds: the
/// complex power, whose integer and general cases are afd/afe/aff/afg, and the complex log and
/// exp that afg combines.
/// </summary>
partial class Module1
{
	/// <summary>
	/// An integer exponent below int.MaxValue in size takes the exact square-and-multiply paths;
	/// any other goes through exp(b·log a), except a real base that Math.Pow or the square root
	/// handles. A part above 1e307 is an overflow.
	/// </summary>
	internal static void mcpwr(ref num_val res, ref num_val a, ref num_val b)
	{
		if (b.ip == 0.0 && Math.Abs(b.rp) < 2147483647.0 && (int)b.rp == b.rp)
		{
			int n = (int)b.rp;
			if (a.ip == 0.0)
				afd(ref res, a.rp, n);
			else if (a.rp == 0.0)
				afe(ref res, a.ip, n);
			else
				aff(ref res, ref a, n);
		}
		else if (b.ip == 0.0 && a.ip == 0.0 && a.rp > 0.0)
		{
			res.rp = Math.Pow(a.rp, b.rp);
			res.ip = 0.0;
		}
		else if (b.ip == 0.0 && a.ip == 0.0 && a.rp == 0.0)
		{
			// Zero to a positive power is 0, to a negative one a singularity; NaN carries on.
			if (b.rp < 0.0)
				AppException.Raise("singularity", uint.MaxValue);
			res.rp = b.rp > 0.0 ? 0.0 : b.rp;
			res.ip = 0.0;
		}
		else if (b.ip == 0.0 && a.ip == 0.0 && b.rp == 0.5)
		{
			res.rp = 0.0;
			res.ip = Math.Sqrt(-a.rp);
		}
		else
		{
			afg(ref res, ref a, ref b);
		}
		if (Math.Abs(res.rp) > 1E+307 || Math.Abs(res.ip) > 1E+307)
			AppException.Raise("overflow", uint.MaxValue);
	}

	/// <summary>
	/// Principal natural log: ln|a| and the angle of a. A zero argument is a domain error.
	/// </summary>
	internal static void mclog(ref num_val res, ref num_val a)
	{
		num_val abs = default(num_val);
		mcabs(ref abs, ref a);
		if (abs.rp == 0.0)
			AppException.Raise("domain error", 1);
		res.rp = Math.Log(abs.rp);
		res.ip = Math.Atan2(a.ip, a.rp);
	}

	/// <summary>
	/// exp(a.rp)·(cos a.ip + i sin a.ip). A real part above ln(double.MaxValue) overflows; an
	/// imaginary part above 1e12 has no digits left in its cosine and sine.
	/// </summary>
	internal static void mcexp(ref num_val res, ref num_val a)
	{
		if (a.rp > 709.782712893384)
			AppException.Raise("overflow", uint.MaxValue);
		double magnitude = Math.Exp(a.rp);
		if (a.ip == 0.0)
		{
			res.rp = magnitude;
			res.ip = 0.0;
			return;
		}
		if (Math.Abs(a.ip) > 1000000000000.0)
			AppException.Raise("significance lost", uint.MaxValue);
		double ip = a.ip;
		res.rp = Math.Cos(ip) * magnitude;
		res.ip = Math.Sin(ip) * magnitude;
	}
}
