/*
 * Checks Efi.Affine's conversions by round trips: HMS and FIF read text into a number and their
 * inverses format it back, while DMS builds an angle from degrees, minutes and seconds and
 * DMS_inverse returns those three as a column. Each test first calls SyncToThread on fresh
 * RuntimeOptions, and a failure is checked through the message and argument index of its
 * AppException.
 */
using System;
using System.Linq;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // Affine (013): the forward functions and the inverses 111 declares with them
    // (op_declare_inverse), each inverse giving back what its forward function reads.
    public class AffineTests
    {
        public AffineTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void EachInverseGivesBackWhatItsFunctionReads()
        {
            var time = (NumVal)Efi.Affine.HMS(new StrVal("-1:02:05.5"), null, null);
            // -1:02:05.5 gives -(3600 + 2·60 + 5.5) = -3725.5, so the sign applies to the whole
            // value and not only to the hours.
            Assert.Equal(-3725.5, time.Real);
            Assert.Equal("-1:02:05.5", Efi.Affine.HMS_inverse(time).ToString());
            Assert.Equal(3725.5, ((NumVal)Efi.Affine.HMS(new NumVal(1), new NumVal(2), new NumVal(5.5))).Real);

            Assert.Equal("5' 3 1/2\"", Efi.Affine.FIF_inverse(Efi.Affine.FIF(new StrVal("5' 3 1/2\""), null, null)).ToString());

            var angle = (NumVal)Efi.Affine.DMS(new NumVal(30), new NumVal(15), new NumVal(36));
            // 30 + 15/60 + 36/3600 = 30.26 degrees, compared in radians to 12 places.
            Assert.Equal(30.26 * Math.PI / 180.0, angle.Real, 12);
            var dms = (MatVal)Efi.Affine.DMS_inverse(angle);
            Assert.Equal(new[] { 30.0, 15.0, 36.0 }, new[] { 0, 1, 2 }.Select(i => ((NumVal)dms.GetAt(i, 0)).Real));
        }

        [Fact]
        public void TimeTextOutsideHoursMinutesSecondsIsReported()
        {
            var e = AppException.asAppException(Record.Exception(() => Efi.Affine.HMS(new StrVal("1:02"), null, null)));
            Assert.Equal("bad_hms_string", e.Message);
            // Argument 1 marks the first parameter, the text, as the bad one.
            Assert.Equal(1u, e.Argument);
        }
    }
}
