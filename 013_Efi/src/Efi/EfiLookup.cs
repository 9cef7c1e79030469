// The lookup half of EfiLookup (match, lookup, hlookup, vlookup and vhlookup), written from its
// callers in matrix++.cs and the comparison predicates there.
using System.Collections.Generic;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    public partial struct EfiLookup
    {
        /// <summary>
        /// The positions in A (origin o) whose elements match z: a vector of indices for a
        /// vector A, a vector of [row, column] pairs for a matrix.
        /// </summary>
        public static object Match(int o, double t, object z, object A, object mod)
        {
            MatVal a = Module1.ha(A, 2);
            List<int[]> hits = Find(t, z, mod, a, Cells(a), 1, 3);
            if (hits.Count == 0)
                return NotFound();
            MatVal ret = new MatVal(hits.Count, 1);
            for (int k = 0; k < hits.Count; k++)
            {
                if (a.Cols == 1)
                {
                    ret.SetAt(k, 0, Index(hits[k][0], o));
                }
                else
                {
                    MatVal pair = new MatVal(2, 1);
                    pair.SetAt(0, 0, Index(hits[k][0], o));
                    pair.SetAt(1, 0, Index(hits[k][1], o));
                    ret.SetAt(k, 0, pair);
                }
            }
            return ret;
        }

        /// <summary>
        /// The elements of B at the positions where A matches z.
        /// </summary>
        public static object Lookup(int o, double t, object z, object A, object B, object mod)
        {
            MatVal a = Module1.ha(A, 2);
            MatVal b = Module1.ha(B, 3);
            if (a.Rows != b.Rows || a.Cols != b.Cols)
                AppException.Raise("array size mismatch", 3);
            return Gather(Find(t, z, mod, a, Cells(a), 1, 4), b, -1, -1);
        }

        /// <summary>
        /// Looks for z in the first row of A and returns the elements of row `row` in the
        /// matching columns.
        /// </summary>
        public static object Hlookup(int o, double t, object z, object A, object row, object mod)
        {
            MatVal a = Module1.ha(A, 2);
            int r = IndexArg(row, o, a.Rows, 3);
            List<int[]> cells = new List<int[]>();
            for (int j = 0; j < a.Cols; j++)
                cells.Add(new[] { 0, j });
            return Gather(Find(t, z, mod, a, cells, 1, 4), a, r, -1);
        }

        /// <summary>
        /// Looks for z in the first column of A and returns the elements of column `col` in the
        /// matching rows.
        /// </summary>
        public static object Vlookup(int o, double t, object z, object A, object col, object mod)
        {
            MatVal a = Module1.ha(A, 2);
            int c = IndexArg(col, o, a.Cols, 3);
            List<int[]> cells = new List<int[]>();
            for (int i = 0; i < a.Rows; i++)
                cells.Add(new[] { i, 0 });
            return Gather(Find(t, z, mod, a, cells, 1, 4), a, -1, c);
        }

        /// <summary>
        /// Looks for z1 in the first column and z2 in the first row of A, and returns the
        /// elements where a matching row meets a matching column.
        /// </summary>
        public static object VHlookup(int o, double t, object z1, object z2, object A, object mod)
        {
            MatVal a = Module1.ha(A, 3);
            List<int[]> rows = new List<int[]>(), cols = new List<int[]>();
            for (int i = 0; i < a.Rows; i++)
                rows.Add(new[] { i, 0 });
            for (int j = 0; j < a.Cols; j++)
                cols.Add(new[] { 0, j });
            List<int[]> hits = new List<int[]>();
            List<int[]> cs = Find(t, z2, mod, a, cols, 2, 4);
            foreach (int[] r in Find(t, z1, mod, a, rows, 1, 4))
                foreach (int[] c in cs)
                    hits.Add(new[] { r[0], c[1] });
            return Gather(hits, a, -1, -1);
        }

        // ---- helpers

        static List<int[]> Cells(MatVal a)
        {
            List<int[]> cells = new List<int[]>();
            for (int j = 0; j < a.Cols; j++)
                for (int i = 0; i < a.Rows; i++)
                    cells.Add(new[] { i, j });
            return cells;
        }

        static NumVal Index(int i, int o)
        {
            return new NumVal(i + o, 0.0, Dim.identity);
        }

        static object NotFound()
        {
            return new NumVal(double.NaN, 0.0, Dim.identity);
        }

        static int IndexArg(object v, int o, int n, uint param)
        {
            DimVal d = v as DimVal;
            if (d == null)
                AppException.Raise("must be integer", param);
            int i = d.asInt(param) - o;
            if (i < 0 || i >= n)
                AppException.Raise("index out of range", param);
            return i;
        }

        // The elements of m at the hits; a fixed row or column replaces the hit's own.
        static object Gather(List<int[]> hits, MatVal m, int row, int col)
        {
            if (hits.Count == 0)
                return NotFound();
            MatVal ret = new MatVal(hits.Count, 1);
            for (int k = 0; k < hits.Count; k++)
                ret.SetAt(k, 0, m.GetAt(row >= 0 ? row : hits[k][0], col >= 0 ? col : hits[k][1]));
            return ret;
        }

        /// <summary>
        /// The cells of a whose elements satisfy the mode: "eq" and "neq" compare each element
        /// with z; "near", "lt", "gt", "leq" and "geq" pick the best real element first (the
        /// closest, the largest below, the smallest above) and match every element equal to it.
        /// </summary>
        static List<int[]> Find(double t, object z, object mod, MatVal a, List<int[]> cells, uint zarg, uint modarg)
        {
            string mode = Module1.gq(mod, modarg, "must be string");
            comparison_pred pred = null;
            switch (mode)
            {
                case "eq": pred = new eq_pred(z, t); break;
                case "neq": pred = new neq_pred(z, t); break;
                case "near":
                case "lt":
                case "gt":
                case "leq":
                case "geq":
                    NumVal n = z as NumVal;
                    if (n == null || n.Data.ip != 0.0 || !Module1.kn(n.Data.rp))
                        AppException.Raise("must be real", zarg);
                    bool found = false;
                    double best = 0.0;
                    foreach (int[] c in cells)
                    {
                        NumVal e = a.GetAt(c[0], c[1]) as NumVal;
                        if (e == null || !Dim.Eq_b(a.get_2_dim(c[0], c[1]), n.m_dim) || !Module1.kn(e.Data.rp))
                            continue;
                        double x = e.Data.rp, zr = n.Data.rp;
                        bool better;
                        switch (mode)
                        {
                            case "near": better = !found || System.Math.Abs(x - zr) < System.Math.Abs(best - zr); break;
                            case "lt": better = x < zr && (!found || x > best); break;
                            case "leq": better = x <= zr && (!found || x > best); break;
                            case "gt": better = x > zr && (!found || x < best); break;
                            default: better = x >= zr && (!found || x < best); break;
                        }
                        if (better)
                        {
                            best = x;
                            found = true;
                        }
                    }
                    if (!found)
                        return new List<int[]>();
                    pred = new eq_ignoreIp_pred(best, n.m_dim, t);
                    break;
                default:
                    AppException.Raise("must be \"eq\", \"neq\", \"near\", \"lt\", \"gt\", \"leq\" or \"geq\"", modarg);
                    break;
            }
            List<int[]> hits = new List<int[]>();
            foreach (int[] c in cells)
                if (pred.evalElem(a.GetAt(c[0], c[1]), a.get_2_dim(c[0], c[1])))
                    hits.Add(c);
            return hits;
        }
    }
}
