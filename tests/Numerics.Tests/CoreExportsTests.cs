/*
 * Calls the exported core numeric routines directly on num_val structs passed by ref, the way
 * IsPureReal calls mcabs on a NumVal's Data. Each result is written into the first ref argument,
 * with the real part in rp and the imaginary part in ip. Errors arrive as exceptions whose
 * messages are domain error or singularity.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // Efi.CoreExports (089): 082's Util.IsPureReal calls CoreExports.mcabs(ref val, ref num.Data)
    // on a NumVal's complex data.
    public class CoreExportsTests
    {
        public CoreExportsTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void McabsGivesTheModulusOfANumValAs082CallsIt()
        {
            var num = NumVal.NumDv(3.0, -4.0);
            num_val val = new num_val(0.0);
            // |3 - 4i| is 5, written into val's real part with a zero imaginary part.
            Efi.CoreExports.mcabs(ref val, ref num.Data);
            Assert.Equal(5.0, val.rp);
            Assert.Equal(0.0, val.ip);
        }

        [Fact]
        public void McpwrTakesTheIntegerAndTheGeneralPath()
        {
            num_val r = default, a = new num_val(1.0, 1.0), b = new num_val(2.0);
            // (1 + i)^2 = 1 + 2i + i^2 = 2i.
            Efi.CoreExports.mcpwr(ref r, ref a, ref b);
            Assert.Equal(0.0, r.rp, 12);
            Assert.Equal(2.0, r.ip, 12);
            a = new num_val(-8.0);
            b = new num_val(1.0 / 3.0);
            // (-8)^(1/3) gives the principal complex root 2(cos 60° + i sin 60°) = 1 + √3 i, not
            // the real root -2.
            Efi.CoreExports.mcpwr(ref r, ref a, ref b);
            Assert.Equal(1.0, r.rp, 12);
            Assert.Equal(Math.Sqrt(3.0), r.ip, 12);
        }

        [Fact]
        public void ZeroHasNoLogAndNoNegativePower()
        {
            num_val r = default, zero = new num_val(0.0), b = new num_val(-0.5);
            Assert.Equal("domain error", AppException.asAppException(Record.Exception(() => Efi.CoreExports.mclog(ref r, ref zero))).Message);
            Assert.Equal("singularity", AppException.asAppException(Record.Exception(() => Efi.CoreExports.mcpwr(ref r, ref zero, ref b))).Message);
        }
    }
}
