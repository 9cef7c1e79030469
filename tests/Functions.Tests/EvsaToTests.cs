/*
 * Checks EvsaTo's coordinate transforms by round trips, Cartesian to spherical and back and
 * Cartesian to polar and back. Results are column matrices that Values flattens to doubles,
 * compared through Tolerance since exact equality would fail on rounding; a wrong-length vector is
 * checked by its message.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // EvsaTo (054), the coordinate transforms that 111's function table wraps.
    public class EvsaToTests
    {
        public EvsaToTests() { new RuntimeOptions().SyncToThread(); }

        static NumVal N(double v) { return new NumVal(v); }
        static double[] Values(object m)
        {
            var v = (MatVal)m;
            var r = new double[v.Rows];
            for (int i = 0; i < r.Length; i++) r[i] = ((NumVal)v.GetLinear(i)).Real;
            return r;
        }
        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void SphericalCoordinatesGoThereAndBack()
        {
            var s = Values(EvsaTo.values.mc_xyz2sph(N(1), N(1), N(Math.Sqrt(2))));
            // For (1, 1, sqrt 2): radius sqrt(1 + 1 + 2) = 2, azimuth atan(1/1) = pi/4, and angle
            // from the z axis acos(sqrt 2 / 2) = pi/4.
            Assert.Equal(new[] { 2.0, Math.PI / 4, Math.PI / 4 }, s, new Tolerance(1e-12));
            var xyz = Values(EvsaTo.values.mc_sph2xyz(new MatVal(s), null, null));
            Assert.Equal(new[] { 1.0, 1.0, Math.Sqrt(2) }, xyz, new Tolerance(1e-12));
            Assert.Equal("must be a 3 element vector", Raised(() => EvsaTo.values.mc_sph2xyz(new MatVal(new[] { 1.0, 2.0 }), null, null)));
        }

        [Fact]
        public void PolarAnglesBelowTheAxisAreTakenFrom0To2Pi()
        {
            // (0, -1) lies on the negative y axis, so radius 1 and angle 3pi/2, not -pi/2.
            Assert.Equal(new[] { 1.0, 1.5 * Math.PI }, Values(EvsaTo.values.mc_xy2pol(N(0), N(-1))), new Tolerance(1e-12));
            // Polar (2, 3pi/2) gives back (0, -2).
            Assert.Equal(new[] { 0.0, -2.0 }, Values(EvsaTo.values.mc_pol2xy(new MatVal(new[] { 2.0, 1.5 * Math.PI }), null)), new Tolerance(1e-12));
        }

        sealed class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            readonly double m_eps;
            public Tolerance(double eps) { m_eps = eps; }
            public bool Equals(double a, double b) { return Math.Abs(a - b) <= m_eps; }
            /// <summary>
            /// A constant hash leaves Equals as the only test, since values within m_eps of each
            /// other cannot be promised equal hashes.
            /// </summary>
            public int GetHashCode(double d) { return 0; }
        }
    }
}
