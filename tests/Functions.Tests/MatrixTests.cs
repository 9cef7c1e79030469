/*
 * Exercises Efi.Matrix's linear algebra, sorting and lookup functions, and Efi.Affine.FIF, on
 * small matrices built row by row with Dim.identity units. Near compares results element by
 * element to nine places. Decompositions are checked by multiplying their blocks back together,
 * units by the identity of the resulting Dim, and failures by the AppException message. Slot wraps
 * a one-argument function with DelegateFunction.make, so inv is also called through Call_1.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // Efi.Matrix, EfiLookup and Affine (013) as 111's function table binds them: each function
    // wrapped by DelegateFunction.make and called through Function.
    public class MatrixTests
    {
        public MatrixTests() { new RuntimeOptions().SyncToThread(); }

        static Function Slot(F<object, object> f) { return DelegateFunction.make(f, 1); }

        // A matrix from its rows.
        static MatVal Rows(int cols, params double[] v)
        {
            var m = new MatVal(v.Length / cols, cols);
            m.m_dim = Dim.identity;
            for (int k = 0; k < v.Length; k++) m.SetAt(k / cols, k % cols, new NumVal(v[k], 0.0, Dim.identity));
            return m;
        }

        static double At(object m, int i, int j) { return ((NumVal)((MatVal)m).GetAt(i, j)).Real; }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        /// <summary>
        /// The shape is checked first so the element loop cannot index past either matrix.
        /// </summary>
        static void Near(MatVal expected, object actual)
        {
            var a = (MatVal)actual;
            Assert.Equal(expected.Rows, a.Rows);
            Assert.Equal(expected.Cols, a.Cols);
            for (int i = 0; i < a.Rows; i++)
                for (int j = 0; j < a.Cols; j++)
                    Assert.Equal(At(expected, i, j), At(a, i, j), 9);
        }

        [Fact]
        public void InverseSlotInvertsAMatrixAndTheProductGivesTheIdentity()
        {
            var a = Rows(2, 4, 7, 2, 6);
            var inv = Slot(Efi.Matrix.inv).Call_1<object, object>(a);
            // [[4, 7], [2, 6]] has determinant 24 - 14 = 10, so its inverse is [[6, -7], [-2, 4]]
            // / 10.
            Near(Rows(2, 0.6, -0.7, -0.2, 0.4), inv);
            Near(Rows(2, 1, 0, 0, 1), Efi.Matrix.mult(inv, a));
        }

        [Fact]
        public void DecompositionsReassembleTheMatrix()
        {
            var a = Rows(3, 4, 12, -16, 12, 37, -43, -16, -43, 98);
            // block takes every row and the n columns starting at c0, since submatrix's row and
            // column bounds here are inclusive.
            Func<object, int, int, object> block = (m, c0, n) => Efi.Matrix.submatrix(0, m, new NumVal(0), new NumVal(((MatVal)m).Rows - 1), new NumVal(c0), new NumVal(c0 + n - 1));

            var plu = Efi.Matrix.lu(a);
            // lu returns three 3 x 3 blocks side by side, checked as the first times A equals the
            // second times the third.
            Near((MatVal)Efi.Matrix.mult(block(plu, 0, 3), a), Efi.Matrix.mult(block(plu, 3, 3), block(plu, 6, 3)));

            var qr = Efi.Matrix.qr(a);
            // qr returns two 3 x 3 blocks side by side whose product must give back A.
            Near(a, Efi.Matrix.mult(block(qr, 0, 3), block(qr, 3, 3)));

            var l = Efi.Matrix.cholesky(a);
            // Each entry follows from A = L·Lᵀ: 2 = sqrt 4, 6 = 12/2, 1 = sqrt(37 - 36), -8 =
            // -16/2, 5 = (-43 + 48)/1, 3 = sqrt(98 - 64 - 25).
            Near(Rows(3, 2, 0, 0, 6, 1, 0, -8, 5, 3), l);

            var uv = (MatVal)Efi.Matrix.svd(a);
            Assert.Equal(6, uv.Rows);
            // The result has six rows for a 3 x 3 input; the block in rows 3 to 5 must have
            // orthonormal columns, so its transpose times itself is the identity.
            Near(Rows(3, 1, 0, 0, 0, 1, 0, 0, 0, 1), Efi.Matrix.mult(Efi.Matrix.transpose(Efi.Matrix.submatrix(0, uv, new NumVal(3), new NumVal(5), new NumVal(0), new NumVal(2))), Efi.Matrix.submatrix(0, uv, new NumVal(3), new NumVal(5), new NumVal(0), new NumVal(2))));
        }

        [Fact]
        public void UnitsFollowTheOperation()
        {
            var length = Dim.Parse("V{Length 60000}");
            var a = (MatVal)Rows(2, 2, 0, 0, 4).dv(length);
            // After dv(length) on diag(2, 4), det must be 2·4 = 8 in length squared, and
            // Assert.Same demands the very Dim that Dim.Pwr gives, not an equal copy.
            Assert.Same(Dim.Pwr(length, 2), ((NumVal)Efi.Matrix.det_f(a)).m_dim);
            Assert.Equal(8.0, ((NumVal)Efi.Matrix.det_f(a)).Real);
            // Each entry of the inverse carries length to the power -1.
            Assert.Same(Dim.Pwr(length, -1), ((NumVal)((MatVal)Efi.Matrix.inv(a)).GetAt(0, 0)).m_dim);
        }

        [Fact]
        public void WrongShapesRaise()
        {
            var wide = Rows(3, 1, 2, 3, 4, 5, 6);
            Assert.Equal("must be square", Raised(() => Efi.Matrix.inv(wide)));
            Assert.Equal("must be square", Raised(() => Efi.Matrix.det_f(wide)));
            Assert.Equal("array size mismatch", Raised(() => Efi.Matrix.mult(wide, wide)));
            // augment needs equal row counts, and wide has 2 rows against 1.
            Assert.Equal("array size mismatch", Raised(() => Efi.Matrix.augment(new object[] { wide, Rows(1, 1, 2, 3) })));
            Assert.Equal("must be vector", Raised(() => Efi.Matrix.sort(wide)));
            // Row 3 lies past the rows of wide.
            Assert.Equal("index out of range", Raised(() => Efi.Matrix.submatrix(1, wide, new NumVal(1), new NumVal(3), new NumVal(1), new NumVal(1))));
            // [[1, 2], [2, 4]] has determinant 1·4 - 2·2 = 0.
            Assert.Equal("singular matrix", Raised(() => Efi.Matrix.inv(Rows(2, 1, 2, 2, 4))));
            // [[1, 2], [2, 1]] has eigenvalues 3 and -1, so it is not positive definite.
            Assert.Equal("must be positive definite", Raised(() => Efi.Matrix.cholesky(Rows(2, 1, 2, 2, 1))));
            // max is given no arguments at all.
            Assert.Equal("must be a scalar or a matrix", Raised(() => Efi.Matrix.max(new object[0])));
        }

        [Fact]
        public void SortsOrderByTheKeyAndReverseFlipsRows()
        {
            var a = Rows(2, 3, 30, 1, 10, 2, 20);
            // csort orders the rows of a by column 1 (30, 10, 20); rsort below orders the columns
            // of its matrix by row 0.
            Near(Rows(2, 1, 10, 2, 20, 3, 30), Efi.Matrix.csort(1, a, new NumVal(1)));
            Near(Rows(3, 1, 2, 3, 10, 20, 30), Efi.Matrix.rsort(0, Rows(3, 3, 1, 2, 30, 10, 20), new NumVal(0)));
            // reverse only flips the row order, so the last row (2, 20) comes first.
            Near(Rows(2, 2, 20, 1, 10, 3, 30), Efi.Matrix.reverse(a));
            Near(Rows(1, 1, 2, 3), Efi.Matrix.sort(Rows(1, 3, 1, 2)));
            // max and min look across the matrix and the scalar together, so -1 is the minimum.
            Assert.Equal(30.0, ((NumVal)Efi.Matrix.max(new object[] { a, new NumVal(-1) })).Real, 9);
            Assert.Equal(-1.0, ((NumVal)Efi.Matrix.min(new object[] { a, new NumVal(-1) })).Real, 9);
        }

        [Fact]
        public void LookupsFindEqualNearestAndBoundingValues()
        {
            var v = Rows(1, 1, 2.0004, 3, 2);
            // v is (1, 2.0004, 3, 2); with tolerance 0.001 both 2.0004 and 2 equal 2, at indices 1
            // and 3.
            Near(Rows(1, 1, 3), Efi.Matrix.Match(0, 0.001, new NumVal(2), v, null));
            // For 2.6, lt gives index 1, the largest value below it (2.0004 beats 2).
            Near(Rows(1, 1), Efi.Matrix.Match(0, 0.0, new NumVal(2.6), v, new StrVal("lt")));
            Near(Rows(1, 2), Efi.Matrix.Match(0, 0.0, new NumVal(2.6), v, new StrVal("gt")));
            // near picks 3, which is 0.4 away, over 2.0004, which is 0.5996 away.
            Near(Rows(1, 2), Efi.Matrix.Match(0, 0.0, new NumVal(2.6), v, new StrVal("near")));
            // No entry equals 9, so the result is a NaN scalar rather than a matrix.
            Assert.True(double.IsNaN(((NumVal)Efi.Matrix.Match(0, 0.0, new NumVal(9), v, null)).Real));

            var table = Rows(3, 1, 10, 100, 2, 20, 200);
            // table has rows (1, 10, 100) and (2, 20, 200); with 1 as first argument numbers count
            // from 1, so Vlookup finds 2 in column 1 and returns column 3.
            Near(Rows(1, 200), Efi.Matrix.Vlookup(1, 0.0, new NumVal(2), table, new NumVal(3), null));
            Near(Rows(1, 20), Efi.Matrix.Hlookup(1, 0.0, new NumVal(10), table, new NumVal(2), null));
            var pair = (MatVal)((MatVal)Efi.Matrix.Match(1, 0.0, new NumVal(20), table, null)).GetAt(0, 0);
            // 20 sits at row 2, column 2 when counting from 1.
            Assert.Equal(new[] { 2.0, 2.0 }, new[] { At(pair, 0, 0), At(pair, 1, 0) });
            Assert.Equal("must be \"eq\", \"neq\", \"near\", \"lt\", \"gt\", \"leq\" or \"geq\"", Raised(() => Efi.Matrix.Match(0, 0.0, new NumVal(2), v, new StrVal("xx"))));
        }

        [Fact]
        public void FeetInchFractionTextGivesALength()
        {
            var len = (NumVal)Efi.Affine.FIF(new StrVal("5' 3 1/2\""), null, null);
            // 5 ft 3.5 in is 63.5 in, and 63.5 × 0.0254 = 1.6129 m.
            Assert.Equal(1.6129, len.Real, 9);
            Assert.Equal("bad_fif_string", Raised(() => Efi.Affine.FIF(new StrVal("five feet"), null, null)));
        }
    }
}
