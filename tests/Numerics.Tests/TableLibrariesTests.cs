/*
 * Tests further libraries, each bound as a slot by DelegateFunction.make: fft, lsolve, readprn and
 * writeprn, Spear, convol and horzflip. Calls go through the typed Call_1, Call_2 and Call_8, and
 * some checks call the library method directly. Results are read as real columns and compared with
 * an absolute tolerance of 1e-9.
 */
using System;
using System.IO;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Numerics.Tests
{
    // The libraries that 111's function table binds and no part held (Efi.Fourier, Efi.IntelMKL,
    // Efi.IO, Efi.Data and the stand-ins Efi.Signal, Efi.Image), each through a slot made as the
    // table makes it.
    public class TableLibrariesTests
    {
        public TableLibrariesTests() { new RuntimeOptions().SyncToThread(); }

        /// <summary>
        /// The helpers fix arity 1 or 2 and call through the generic typed entry points.
        /// </summary>
        static Function Slot1(F<object, object> f) => DelegateFunction.make(f, 1);
        static Function Slot2(F<object, object, object> f) => DelegateFunction.make(f, 2);
        static object Call(Function f, object a) => f.Call_1<object, object>(a);
        static object Call(Function f, object a, object b) => f.Call_2<object, object, object>(a, b);
        static double[] Column(object m) => ((MatVal)m).real_column(0);
        static AppException Raised(Action action) => AppException.asAppException(Record.Exception(action));

        [Fact]
        public void FftSlotGivesTheHalfSpectrumAndIfftTakesItBack()
        {
            var v = new MatVal(new[] { 1.0, 2.0, 3.0, 4.0 });
            // Four real samples give a half spectrum of 4/2 + 1 = 3 rows. fft scales the sum 10 by
            // 1/sqrt(4) and FFT scales it by 1/4.
            var spectrum = (MatVal)Call(Slot1(Efi.Fourier.fft), v);
            Assert.Equal(3, spectrum.Rows);
            Assert.Equal(5.0, ((NumVal)spectrum.GetAt(0, 0)).Real, 12);       // sum / sqrt(4)
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, Column(Efi.Fourier.ifft(spectrum)), new Tolerance());
            Assert.Equal(2.5, ((NumVal)((MatVal)Efi.Fourier.FFT(v)).GetAt(0, 0)).Real, 12); // sum / 4
            // A length of 3 is not a power of two.
            Assert.Equal("must be a power of 2", Raised(() => Call(Slot1(Efi.Fourier.fft), new MatVal(new[] { 1.0, 2.0, 3.0 }))).Message);
        }

        [Fact]
        public void LsolveSlotSolvesAndRejectsASingularMatrix()
        {
            var m = new MatVal(new[] { 2.0, 1.0, 1.0, 3.0 }, null, 2, 2);
            // The system 2x + y = 4, x + 3y = 7 gives x = 1, y = 2. Both matrices are symmetric,
            // so storage order does not matter. The second matrix has determinant 1 times 4 minus
            // 2 times 2, which is 0.
            Assert.Equal(new[] { 1.0, 2.0 }, Column(Call(Slot2(Efi.IntelMKL.lsolve), m, new MatVal(new[] { 4.0, 7.0 }))), new Tolerance());
            var singular = new MatVal(new[] { 1.0, 2.0, 2.0, 4.0 }, null, 2, 2);
            Assert.Equal("singular matrix", Raised(() => Efi.IntelMKL.lsolve(singular, new MatVal(new[] { 1.0, 1.0 }))).Message);
        }

        [Fact]
        public void WriteprnAndReadprnSlotsRoundTripAMatrix()
        {
            // A new GUID per run gives each test its own directory.
            string dir = Path.Combine(Path.GetTempPath(), "prn" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // WRITEPRN takes a directory string and two ints before the worksheet arguments, so
            // the slot is typed with those and called through Call_8.
            var write = (Function)DelegateFunction.make(new F<object, string, int, int, object, object, object, object, object>(Efi.IO.WRITEPRN), 8);
            var m = new MatVal(new[] { 1.5, -2.0, 3.25, 4.0 }, null, 2, 2);
            write.Call_8<object, string, int, int, object, object, object, object, object>(dir, 4, 8, new StrVal("m.prn"), m, null, null, null);
            var read = (Function)DelegateFunction.make(new F<object, string, object>(Efi.IO.READPRN), 2);
            var back = (MatVal)read.Call_2<object, string, object>(dir, new StrVal("m.prn"));
            // The array's first two values come back as column 0, so MatVal data is column-major.
            Assert.Equal(new[] { 1.5, -2.0 }, back.real_column(0));
            Assert.Equal(new[] { 3.25, 4.0 }, back.real_column(1));
            // A missing file name raises "file not found".
            Assert.Equal("file not found", Raised(() => Efi.IO.READPRN(dir, new StrVal("none.prn"))).Message);
        }

        [Fact]
        public void SpearSlotRanksAndFilterNaNDropsRows()
        {
            var x = new MatVal(new[] { 1.0, 2.0, 3.0, 4.0 });
            var y = new MatVal(new[] { 10.0, 30.0, 20.0, 40.0 });
            // y ranks 1, 3, 2, 4 against x ranks 1 to 4, so the squared rank differences sum to 2
            // and 1 - 6 times 2 / (4 times 15) = 0.8.
            Assert.Equal(0.8, ((NumVal)Call(Slot2(Efi.Data.Spear), x, y)).Real, 12);
            // The row holding NaN is removed and the others keep their order.
            Assert.Equal(new[] { 1.0, 3.0 }, Column(Efi.Data.filterNaN(new MatVal(new[] { 1.0, double.NaN, 3.0 }))));
        }

        [Fact]
        public void ConvolSlotAndImageMirrorCompute()
        {
            // A full convolution of lengths 2 and 3 has 2 + 3 - 1 = 4 terms: 1, 1 + 2, 1 + 2, 2.
            var r = Call(Slot2(Efi.Signal.convol), new MatVal(new[] { 1.0, 2.0 }), new MatVal(new[] { 1.0, 1.0, 1.0 }));
            Assert.Equal(new[] { 1.0, 3.0, 3.0, 2.0 }, Column(r));
            // The column-major data has columns (1, 2) and (3, 4). A mirror swaps them, so column
            // 0 becomes 3, 4.
            var flipped = (MatVal)Call(Slot1(Efi.Image.horzflip), new MatVal(new[] { 1.0, 2.0, 3.0, 4.0 }, null, 2, 2));
            Assert.Equal(new[] { 3.0, 4.0 }, flipped.real_column(0));
        }

        class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// Absolute difference below 1e-9; the hash is constant so Equals decides.
            /// </summary>
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double d) => 0;
        }
    }
}
