internal partial class Module1
{
    internal static void mcsqrt(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        if ((a.ip != 0))
        {
            if ((a.rp != 0))
            {
                double b;
                double c;
                double d;
                bool f;
                bool g;
                mcabs(ref res, ref a);
                d = System.Math.Sqrt(res.rp);
                b = (kg(System.Math.Abs(a.ip), System.Math.Abs(a.rp)) 
                            * 0.5);
                g = (a.rp < 0);
                f = (a.ip < 0);
                res.rp = (System.Math.Cos(b) * d);
                c = (System.Math.Sin(b) * d);
                res.ip = c;
                if (g)
                {
                    double h;
                    h = res.rp;
                    res.rp = c;
                    res.ip = h;
                }
                if (f)
                {
                    res.ip = -res.ip;
                }
            }
            else
            {
                double i;
                double j;
                i = System.Math.Sqrt((System.Math.Abs(a.ip) * 0.5));
                res.rp = i;
                if ((a.ip < 0))
                {
                    j = -i;
                }
                else
                {
                    j = i;
                }
                res.ip = j;
            }
        }
        else
        {
            if ((a.rp < 0))
            {
                res.rp = 0;
                res.ip = System.Math.Sqrt(-a.rp);
            }
            else
            {
                res.rp = System.Math.Sqrt(a.rp);
                res.ip = 0;
            }
        }
    }
    
    /// <summary>
    /// Checks that mx has exactly one column, calling Raise with operand position 1 if not, and
    /// then picks an implementation by storage: amc when mx HasPtrs, ame when m_iarr is null, amd
    /// otherwise.
    /// </summary>
    internal static Lorrevex.MatVal amb(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (mx.HasPtrs)
        {
            return amc(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                return ame(mx);
            }
            else
            {
                return amd(mx);
            }
        }
    }
    
    /// <summary>
    /// Builds a result of the same shape as x by visiting every element, column by column with j
    /// outer and i inner. Numeric elements go through ama and nested matrices go back through amb,
    /// so every nested matrix must also have one column.
    /// </summary>
    internal static Lorrevex.MatVal amc(Lorrevex.MatVal x)
    {
        int i;
        int j;
        int n;
        int m;
        object rc;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        n = x.Data.m_rows;
        m = x.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        // The do-while loops are guarded by these checks, so an x with zero rows or zero columns
        // returns an empty r of the same size without calling GetAt.
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        rc = x.GetAt(i, j);
                        rn = (rc as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            rc = ama(rn);
                        }
                        else
                        {
                            rm = (rc as Lorrevex.MatVal);
                            // An element that is neither NumVal nor MatVal is reported with
                            // operand position 1; if Raise returns, the partly filled r is
                            // returned as it stands.
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return r;
                            }
                            rc = amb(rm);
                        }
                        // Each result lands at the same (i, j) as its source element, so r keeps
                        // x's layout.
                        r.SetAt(i, j, rc);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Complex difference a - b, written into r. The real and imaginary parts are subtracted
    /// independently, e.g. (5 + 2i) - (1 + 3i) = 4 - 1i.
    /// </summary>
    internal static void amf(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
    {
        r.rp = (a.rp - b.rp);
        r.ip = (a.ip - b.ip);
    }
    
    /// <summary>
    /// Chooses how to combine matrix a with scalar b. amk walks element by element when a HasPtrs.
    /// Otherwise, when a.m_iarr is null, amr is used for a b with a zero imaginary part and aml for
    /// any other b. amm handles a non-null m_iarr whatever b is.
    /// </summary>
    internal static Lorrevex.MatVal amh(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return amk(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                if ((b.Data.ip == 0))
                {
                    return amr(a, ref b.Data);
                }
                else
                {
                    return aml(a, ref b.Data);
                }
            }
            else
            {
                return amm(a, ref b.Data);
            }
        }
    }
    
    /// <summary>
    /// Same dispatch shape as amh, but into a separate set of routines (amn, ams, amo, amp). The
    /// element walkers amk, amu, anc and anp call it, passing the matrix first and the scalar
    /// second, when a scalar element faces a matrix on its right.
    /// </summary>
    internal static Lorrevex.MatVal ami(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return amn(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                if ((b.Data.ip == 0))
                {
                    return ams(a, ref b.Data);
                }
                else
                {
                    return amo(a, ref b.Data);
                }
            }
            else
            {
                return amp(a, ref b.Data);
            }
        }
    }
    
    /// <summary>
    /// Matrix-with-matrix entry. The shapes must match in both rows and columns, and only matching
    /// shapes reach amq. A mismatch is reported with uint.MaxValue instead of an operand position,
    /// since neither operand alone is at fault.
    /// </summary>
    internal static Lorrevex.MatVal amj(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.Data.m_rows != b.Data.m_rows) 
                    || (a.Data.m_cols != b.Data.m_cols)))
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
            // If Raise returns, null comes back, so a caller that stores this result can end up
            // holding a null element.
            return null;
        }
        return amq(a, b);
    }
    
    /// <summary>
    /// Pairs every element of a with the single value b. Both the element and b are tested for the
    /// number and matrix forms, giving four routes: number with number to amg, number with matrix b
    /// to ami, matrix with number to amh, and matrix with matrix to amj. The nested routes recurse,
    /// so values nested to any depth are combined level by level.
    /// </summary>
    internal static Lorrevex.MatVal amk(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object ab;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        // r takes a's shape. If an error return happens part way, positions not yet reached keep
        // whatever the MatVal constructor put there.
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (b as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = amg(rn, u);
                            }
                            else
                            {
                                // The cast through object lets b, declared as NumVal, be tested
                                // against MatVal whatever the relationship between the two types.
                                t = ((object)b as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    // A bad b is reported as operand 2, and a bad element of a as
                                    // operand 1.
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                    return r;
                                }
                                // When the scalar element sits on the left and the matrix on the
                                // right, ami is used with the matrix passed first. amh is kept for
                                // the case where the matrix is on the left.
                                rd = ami(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                return r;
                            }
                            bn = (b as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                // A matrix element with scalar b keeps the left-right order: the
                                // element goes first into amh.
                                rd = amh(rm, bn);
                            }
                            else
                            {
                                bd = ((object)b as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                    return r;
                                }
                                // Two nested matrices go through amj, so their shapes are compared
                                // again at this level before they are combined.
                                rd = amj(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Counterpart of amk with the partner routines swapped. Number pairs go to amz, a number
    /// element facing a matrix b goes to ana, a matrix element with scalar b goes to ami, and two
    /// matrices go through anb. The operand positions passed to Raise are also the reverse of
    /// amk's: 2 for a bad element of a and 1 for a bad b.
    /// </summary>
    internal static Lorrevex.MatVal amn(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object ab;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (b as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = amz(rn, u);
                            }
                            else
                            {
                                t = ((object)b as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                // The matrix t is passed first and the numeric element second, the
                                // same argument order that amk uses for ami.
                                rd = ana(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                return r;
                            }
                            bn = (b as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                rd = ami(rm, bn);
                            }
                            else
                            {
                                bd = ((object)b as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                // anb checks that the two nested shapes match before handing them
                                // on, just as amj does in amk.
                                rd = anb(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Picks a routine for two matrices that amj has already found to have equal shapes. If either
    /// operand HasPtrs, the element walker amu is used. Otherwise one of four routines is chosen
    /// according to which of a.m_iarr and b.m_iarr are null.
    /// </summary>
    internal static Lorrevex.MatVal amq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.HasPtrs == false) 
                    && (b.HasPtrs == false)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return amy(a, b);
                }
                else
                {
                    return amv(a, b);
                }
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return amw(a, b);
                }
                else
                {
                    return amx(a, b);
                }
            }
        }
        else
        {
            return amu(a, b);
        }
    }
    
    /// <summary>
    /// Reversed complex difference, y - x, so calling it with its arguments swapped gives the same
    /// value as amf. For example, x = 1 + 3i and y = 5 + 2i give 4 - 1i.
    /// </summary>
    internal static void amt(ref Lorrevex.num_val res, ref Lorrevex.num_val x, ref Lorrevex.num_val y)
    {
        res.rp = (y.rp - x.rp);
        res.ip = (y.ip - x.ip);
    }
    
    /// <summary>
    /// Walks a and b together, combining the elements at each (i, j). It is reached through amj,
    /// which has already matched the shapes, so the indices taken from a are valid for b. The four
    /// routes per pair match amk's, with the right-hand value taken from b's element instead of a
    /// single scalar.
    /// </summary>
    internal static Lorrevex.MatVal amu(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        object ab;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object fc;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        // b's element is read before a's. Each pair's result is stored in r at the
                        // same position.
                        fc = b.GetAt(i, j);
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (fc as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = amg(rn, u);
                            }
                            else
                            {
                                t = (fc as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                    return r;
                                }
                                // A numeric element of a facing a nested matrix in b goes to ami,
                                // with the matrix first.
                                rd = ami(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                return r;
                            }
                            bn = (fc as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                rd = amh(rm, bn);
                            }
                            else
                            {
                                bd = (fc as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                    return r;
                                }
                                // Nested matrix pairs recurse through amj, so a shape mismatch
                                // deep inside is reported with uint.MaxValue like a top-level one.
                                rd = amj(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Dispatch for matrix a with scalar b in the third routine family. anc handles a that HasPtrs.
    /// When m_iarr is null, a b with a zero imaginary part goes to amr (the same routine amh uses
    /// in that case) and any other b goes to ane. anf handles a non-null m_iarr.
    /// </summary>
    internal static Lorrevex.MatVal ana(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return anc(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                if ((b.Data.ip == 0))
                {
                    return amr(a, ref b.Data);
                }
                else
                {
                    return ane(a, ref b.Data);
                }
            }
            else
            {
                return anf(a, ref b.Data);
            }
        }
    }
    
    /// <summary>
    /// Shape gate in front of ang. As with amj, unequal rows or columns are reported with
    /// uint.MaxValue, and null is returned if Raise returns.
    /// </summary>
    internal static Lorrevex.MatVal anb(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.Data.m_rows != b.Data.m_rows) 
                    || (a.Data.m_cols != b.Data.m_cols)))
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
            return null;
        }
        return ang(a, b);
    }
    
    /// <summary>
    /// Element walker for ana. Number pairs go to anm, a number element facing a matrix b goes to
    /// ami with the matrix first, a matrix element with scalar b recurses into ana, and two
    /// matrices go through ann. Errors about b use operand position 1 and errors about an element
    /// of a use 2, as in amn.
    /// </summary>
    internal static Lorrevex.MatVal anc(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object ab;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (b as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = anm(rn, u);
                            }
                            else
                            {
                                t = ((object)b as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = ami(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                return r;
                            }
                            bn = (b as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                rd = ana(rm, bn);
                            }
                            else
                            {
                                bd = ((object)b as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = ann(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Dispatch for two matrices of equal shape in the ang family. anh is used when either operand
    /// HasPtrs; otherwise the routine is chosen by which m_iarr fields are null (anl, ani, anj,
    /// ank).
    /// </summary>
    internal static Lorrevex.MatVal ang(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.HasPtrs == false) 
                    && (b.HasPtrs == false)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return anl(a, b);
                }
                else
                {
                    return ani(a, b);
                }
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return anj(a, b);
                }
                else
                {
                    return ank(a, b);
                }
            }
        }
        else
        {
            return anh(a, b);
        }
    }
    
    /// <summary>
    /// Paired walker used by ang. Number pairs go to amz, a number with a matrix partner goes to
    /// ana with the matrix first, a matrix with a number goes to ami, and two matrices go through
    /// anb, so nested shapes are checked again at each level.
    /// </summary>
    internal static Lorrevex.MatVal anh(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        object ab;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object fc;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        // Elements are fetched from b and then from a at the same (i, j), which
                        // anb's shape check makes valid for both matrices.
                        fc = b.GetAt(i, j);
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (fc as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = amz(rn, u);
                            }
                            else
                            {
                                t = (fc as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = ana(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                return r;
                            }
                            bn = (fc as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                rd = ami(rm, bn);
                            }
                            else
                            {
                                bd = (fc as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = anb(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Shape gate in front of ano, with the same uint.MaxValue report and null return as amj and
    /// anb.
    /// </summary>
    internal static Lorrevex.MatVal ann(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.Data.m_rows != b.Data.m_rows) 
                    || (a.Data.m_cols != b.Data.m_cols)))
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
            return null;
        }
        return ano(a, b);
    }
    
    /// <summary>
    /// Dispatch for two matrices of equal shape in the ann family. When neither m_iarr is set it
    /// reuses amy, the same routine amq uses. The other three storage cases have their own
    /// routines, and anp handles operands that HasPtrs.
    /// </summary>
    internal static Lorrevex.MatVal ano(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.HasPtrs == false) 
                    && (b.HasPtrs == false)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return amy(a, b);
                }
                else
                {
                    return anq(a, b);
                }
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return anr(a, b);
                }
                else
                {
                    return ant(a, b);
                }
            }
        }
        else
        {
            return anp(a, b);
        }
    }
    
    /// <summary>
    /// Paired walker used by ano. Number pairs go to anm, a number with a matrix partner goes to
    /// ami, a matrix with a number goes to ana, and two matrices recurse through ann.
    /// </summary>
    internal static Lorrevex.MatVal anp(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int i;
        int j;
        int n;
        int m;
        object rd;
        object ab;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        Lorrevex.MatVal bd;
        Lorrevex.NumVal bn;
        Lorrevex.MatVal t;
        Lorrevex.NumVal u;
        object fc;
        n = a.Data.m_rows;
        m = a.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        fc = b.GetAt(i, j);
                        ab = a.GetAt(i, j);
                        rn = (ab as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            u = (fc as Lorrevex.NumVal);
                            if ((u != null))
                            {
                                rd = anm(rn, u);
                            }
                            else
                            {
                                t = (fc as Lorrevex.MatVal);
                                if ((t == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = ami(t, rn);
                            }
                        }
                        else
                        {
                            rm = (ab as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a matrix", 2u);
                                return r;
                            }
                            bn = (fc as Lorrevex.NumVal);
                            if ((bn != null))
                            {
                                rd = ana(rm, bn);
                            }
                            else
                            {
                                bd = (fc as Lorrevex.MatVal);
                                if ((bd == null))
                                {
                                    Mpl.Run.AppException.Raise("must be a scalar or a matrix", 1u);
                                    return r;
                                }
                                rd = ann(rm, bd);
                            }
                        }
                        r.SetAt(i, j, rd);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Same one-column check and storage dispatch as amb, with anw, any and anx as the targets.
    /// </summary>
    internal static Lorrevex.MatVal anv(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (mx.HasPtrs)
        {
            return anw(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                return any(mx);
            }
            else
            {
                return anx(mx);
            }
        }
    }
    
    /// <summary>
    /// Walks x column by column. Numeric elements go through anu and nested matrices recurse
    /// through anv, which checks again that each nested matrix has one column.
    /// </summary>
    internal static Lorrevex.MatVal anw(Lorrevex.MatVal x)
    {
        int i;
        int j;
        int n;
        int m;
        object rc;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        n = x.Data.m_rows;
        m = x.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        rc = x.GetAt(i, j);
                        rn = (rc as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            rc = anu(rn);
                        }
                        else
                        {
                            rm = (rc as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                // A non-numeric, non-matrix element is reported as operand 1; if
                                // Raise returns, the partly built r is returned.
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return r;
                            }
                            rc = anv(rm);
                        }
                        r.SetAt(i, j, rc);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Complex hyperbolic tangent of a, written into r. It follows tanh(x + iy) = (sinh 2x + i sin
    /// 2y) / (cosh 2x + cos 2y), with shortcuts for a zero real part, a zero imaginary part and
    /// large real parts. c and b carry the real and imaginary results out of every branch, so a is
    /// fully read before r is written.
    /// </summary>
    internal static void mctanh(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        double b;
        double c;
        double d;
        double e;
        double f;
        double g;
        double h;
        double i;
        double j;
        double k;
        double l;
        double m;
        double n;
        double o;
        double p;
        double q;
        double s;
        int t;
        d = a.rp;
        if ((d != 0))
        {
            // For |x| > 25 the result is taken as exactly +1 or -1 with a zero imaginary part.
            // tanh(25) differs from 1 by about 4e-22, well below double precision. The shortcut
            // also keeps cosh(2x) from being evaluated where it would overflow, beyond about x =
            // 355.
            if (((d > 25) 
                        || (d < -25)))
            {
                t = 1;
            }
            else
            {
                t = 0;
            }
            if ((t != 0))
            {
                // The sign of the real part alone decides between +1 and -1; the imaginary part of
                // a is ignored in this range.
                if ((d > 0))
                {
                    s = 1;
                }
                else
                {
                    s = -1;
                }
                c = s;
                b = 0;
            }
            else
            {
                f = a.ip;
                if ((f != 0))
                {
                    // The doubled arguments feed the formula directly. j is the shared denominator
                    // cosh 2x + cos 2y, used for both the real and the imaginary part.
                    e = (d * 2);
                    g = (f * 2);
                    h = System.Math.Cos(g);
                    i = cosh(e);
                    j = (h + i);
                    k = sinh(e);
                    l = (k / j);
                    c = l;
                    m = System.Math.Sin(g);
                    n = (m / j);
                    b = n;
                }
                else
                {
                    // A real input needs only the real tanh, and the imaginary part is exactly 0.
                    o = tanh(d);
                    c = o;
                    b = 0;
                }
            }
        }
        else
        {
            // Purely imaginary input: tanh(iy) = i tan y, computed as sin/cos. So a = 0 + (pi/4)i
            // gives about 0 + 1i, and a = 0 gives 0 + 0i because sin 0 / cos 0 = 0.
            c = 0;
            f = a.ip;
            p = System.Math.Sin(f);
            q = System.Math.Cos(f);
            b = (p / q);
        }
        r.rp = c;
        r.ip = b;
    }
    
    /// <summary>
    /// Same one-column check and storage dispatch as amb, targeting aob when mx HasPtrs, aod when
    /// m_iarr is null and aoc otherwise.
    /// </summary>
    internal static Lorrevex.MatVal aoa(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (mx.HasPtrs)
        {
            return aob(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                return aod(mx);
            }
            else
            {
                return aoc(mx);
            }
        }
    }
    
    /// <summary>
    /// Walker for aoa. Numeric elements go through anz and nested matrices recurse through aoa, so
    /// nested matrices must also have one column.
    /// </summary>
    internal static Lorrevex.MatVal aob(Lorrevex.MatVal x)
    {
        int i;
        int j;
        int n;
        int m;
        object rc;
        Lorrevex.MatVal rm;
        Lorrevex.NumVal rn;
        Lorrevex.MatVal r;
        n = x.Data.m_rows;
        m = x.Data.m_cols;
        r = new Lorrevex.MatVal(n, m);
        j = 0;
        if ((0 < m))
        {
            do
            {
                i = 0;
                if ((0 < n))
                {
                    do
                    {
                        rc = x.GetAt(i, j);
                        rn = (rc as Lorrevex.NumVal);
                        if ((rn != null))
                        {
                            rc = anz(rn);
                        }
                        else
                        {
                            rm = (rc as Lorrevex.MatVal);
                            if ((rm == null))
                            {
                                Mpl.Run.AppException.Raise("must be a scalar or a vector", 1u);
                                return r;
                            }
                            rc = aoa(rm);
                        }
                        r.SetAt(i, j, rc);
                        i = (i + 1);
                    }
                    while ((i < n));
                }
                j = (j + 1);
            }
            while ((j < m));
        }
        return r;
    }
    
    /// <summary>
    /// Truncates r toward zero, then moves to the neighbouring integer when r lies within a
    /// relative tolerance of it. Values that a rounding error left just short of an integer
    /// therefore still truncate to that integer.
    /// </summary>
    internal static double mctruncFuzzy(double r)
    {
        double rt;
        double s;
        double s1;
        double s2;
        double t;
        double w;
        // ceil for negative inputs and Math.Floor for the rest give truncation toward zero: 2.7
        // gives 2 and -2.7 gives -2.
        if ((r < 0))
        {
            rt = ceil(r);
        }
        else
        {
            rt = System.Math.Floor(r);
        }
        w = rt;
        t = System.Math.Abs(r);
        // The tolerance is |r| times 2.2204460492503131E-16, the double machine epsilon, so it
        // grows with the size of r. For r = 0 it is 0, and no adjustment can happen.
        s = (t * 2.2204460492503131E-16);
        // The step up is checked first. r = 2.9999999999999996 truncates to 2, the tolerance is
        // about 6.7e-16 and |3 - r| is about 4.4e-16, so 3 is returned. An exact 2.5 stays at 2
        // because |3 - 2.5| = 0.5.
        s1 = (w + 1);
        s2 = System.Math.Abs((s1 - r));
        if ((s2 < s))
        {
            w = s1;
        }
        else
        {
            // The step down serves negative inputs. r = -2.9999999999999996 truncates to -2, and
            // |-1 - r| is about 2, which is too far. |-3 - r| is about 4.4e-16, so -3 is returned.
            s1 = (w - 1);
            s2 = System.Math.Abs((s1 - r));
            if ((s2 < s))
            {
                w = s1;
            }
        }
        return w;
    }
    
    /// <summary>
    /// Truncates the real and imaginary parts toward zero independently, with no tolerance:
    /// 2.9999999999999996 - 1.5i gives 2 - 1i.
    /// </summary>
    internal static void mctruncStrict(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        double c;
        double d;
        double e;
        d = a.rp;
        if ((d < 0))
        {
            e = ceil(d);
        }
        else
        {
            e = System.Math.Floor(d);
        }
        r.rp = e;
        d = a.ip;
        if ((d < 0))
        {
            c = ceil(d);
        }
        else
        {
            c = System.Math.Floor(d);
        }
        r.ip = c;
    }
    
    /// <summary>
    /// The runtime option strict_comparisons chooses between exact truncation and the tolerant
    /// per-part version. So 2.9999999999999996 yields 2 in strict mode and 3 otherwise.
    /// </summary>
    internal static void mctrunc(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        if (Lorrevex.RuntimeOptions.strict_comparisons)
        {
            mctruncStrict(ref r, ref a);
        }
        else
        {
            r.rp = mctruncFuzzy(a.rp);
            r.ip = mctruncFuzzy(a.ip);
        }
    }
    
    /// <summary>
    /// Rounds a toward zero to a multiple of |b|, after enlarging its magnitude by the factor
    /// 1.0000000000000002 (1 + 2^-52). This lets a value that rounding left just below a multiple
    /// count as reaching it. In doubles, 0.3 % 0.1 is about 0.09999999999999998, which unscaled
    /// would give about 0.2; with the scaling the remainder is tiny and the result is about 0.3.
    /// </summary>
    internal static double mcTruncFuzzy(double a, double b)
    {
        double ru;
        double ab;
        double s1;
        double s2;
        double s3;
        double s4;
        double s5;
        double s6;
        double s7;
        if ((a < 0))
        {
            // A negative a is handled through its magnitude, and the result is negated at the end.
            // The output therefore mirrors the positive case: a = -7, b = 2 gives -6, just as a =
            // 7 gives 6.
            ab = -a;
            s4 = System.Math.Abs(b);
            if ((ab < 0))
            {
                s5 = 0.99999999999999978;
            }
            else
            {
                s5 = 1.0000000000000002;
            }
            s6 = (s5 * ab);
            // C# % keeps the sign of the dividend, and the correction below adds |b| if a
            // remainder comes out negative. If b is 0, the remainder is NaN and so is the result.
            s2 = (s6 % s4);
            if ((s2 < 0))
            {
                s2 = (s2 + s4);
            }
            ru = -((s6 - s2));
        }
        else
        {
            s3 = System.Math.Abs(b);
            if ((a < 0))
            {
                s6 = 0.99999999999999978;
            }
            else
            {
                s6 = 1.0000000000000002;
            }
            // Example: a = 7, b = -2 uses |b| = 2. The scaled 7 is slightly above 7, the remainder
            // is slightly above 1, and the result is about 6.
            s7 = (s6 * a);
            s1 = (s7 % s3);
            if ((s1 < 0))
            {
                s1 = (s1 + s3);
            }
            ru = (s7 - s1);
        }
        return ru;
    }
    
    /// <summary>
    /// Plain truncation toward zero with no tolerance: 3.9 gives 3 and -3.9 gives -3.
    /// </summary>
    internal static double aoe(double y)
    {
        double aa;
        if ((y < 0))
        {
            aa = ceil(y);
        }
        else
        {
            aa = System.Math.Floor(y);
        }
        return aa;
    }
    
    /// <summary>
    /// Makes mcFloor symmetric about zero. A negative x is negated, passed through mcFloor with the
    /// same y, and the result negated back, so for any positive x, aof(-x, y) equals -aof(x, y).
    /// </summary>
    internal static double aof(double x, double y)
    {
        double ab;
        if ((x < 0))
        {
            ab = -mcFloor(-x, y);
        }
        else
        {
            ab = mcFloor(x, y);
        }
        return ab;
    }
    
    /// <summary>
    /// Same per-part tolerant truncation as the non-strict branch of mctrunc, but applied whatever
    /// strict_comparisons is set to.
    /// </summary>
    internal static void aog(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        r.rp = mctruncFuzzy(a.rp);
        r.ip = mctruncFuzzy(a.ip);
    }
    
    /// <summary>
    /// Vector with a scalar on the right: the vector is checked as operand 1 and handed to aox
    /// unchanged.
    /// </summary>
    internal static Lorrevex.MatVal aoh(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return aox(a, b);
    }
    
    /// <summary>
    /// Scalar on the left and vector on the right. The vector is checked as operand 2, and aoy then
    /// receives the vector first and the scalar second.
    /// </summary>
    internal static Lorrevex.MatVal aoi(Lorrevex.NumVal a, Lorrevex.MatVal b)
    {
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return aoy(b, a);
    }
    
    /// <summary>
    /// Same vector check as aoh, but the pair is routed to apa.
    /// </summary>
    internal static Lorrevex.MatVal aoj(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return apa(a, b);
    }
    
    /// <summary>
    /// Scalar on the left and vector on the right. The vector is checked as operand 2, then apb
    /// receives the vector first, the same argument order that aov uses.
    /// </summary>
    internal static Lorrevex.MatVal aok(Lorrevex.NumVal a, Lorrevex.MatVal b)
    {
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return apb(b, a);
    }
    
    /// <summary>
    /// One-column check and storage dispatch: apd when mx HasPtrs, aqb when m_iarr is null, ape
    /// otherwise.
    /// </summary>
    internal static Lorrevex.MatVal aom(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (mx.HasPtrs)
        {
            return apd(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                return aqb(mx);
            }
            else
            {
                return ape(mx);
            }
        }
    }
    
    /// <summary>
    /// Same check and the same target as aoh.
    /// </summary>
    internal static Lorrevex.MatVal aoo(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return aox(a, b);
    }
    
    /// <summary>
    /// Checks a's column count, then passes a and b to aoy in the order they arrive.
    /// </summary>
    internal static Lorrevex.MatVal aop(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return aoy(a, b);
    }
    
    /// <summary>
    /// Two-vector entry. Each operand must have one column and is checked with its own position.
    /// The row counts must also agree, with a mismatch reported with uint.MaxValue. Only after
    /// these checks is aoz called.
    /// </summary>
    internal static Lorrevex.MatVal aoq(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return aoz(a, b);
    }
    
    /// <summary>
    /// One-column check and storage dispatch: app when mx HasPtrs, aqe when m_iarr is null, apq
    /// otherwise.
    /// </summary>
    internal static Lorrevex.MatVal aos(Lorrevex.MatVal mx)
    {
        if ((mx.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if (mx.HasPtrs)
        {
            return app(mx);
        }
        else
        {
            if ((mx.m_iarr == null))
            {
                return aqe(mx);
            }
            else
            {
                return apq(mx);
            }
        }
    }
    
    /// <summary>
    /// Same check as aoj and the same target, apa.
    /// </summary>
    internal static Lorrevex.MatVal aou(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        return apa(a, b);
    }
    
    /// <summary>
    /// Checks a's column count and passes a and b to apb in the order they arrive, the order aok
    /// produces after swapping its arguments.
    /// </summary>
    internal static Lorrevex.MatVal aov(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        return apb(a, b);
    }
    
    /// <summary>
    /// Same shape and length checks as aoq, but the pair goes to apc.
    /// </summary>
    internal static Lorrevex.MatVal aow(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if ((a.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 1u);
        }
        if ((b.Data.m_cols != 1))
        {
            Mpl.Run.AppException.Raise("must be vector", 2u);
        }
        if ((a.Data.m_rows != b.Data.m_rows))
        {
            Mpl.Run.AppException.Raise("array size mismatch", uint.MaxValue);
        }
        return apc(a, b);
    }
    
    /// <summary>
    /// Dispatch for vector a with scalar b. apf handles a that HasPtrs. When m_iarr is null, aqd is
    /// used if b's imaginary part is 0 and apg otherwise. aph handles a set m_iarr.
    /// </summary>
    internal static Lorrevex.MatVal aox(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return apf(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                if ((b.Data.ip == 0))
                {
                    return aqd(a, ref b.Data);
                }
                else
                {
                    return apg(a, ref b.Data);
                }
            }
            else
            {
                return aph(a, ref b.Data);
            }
        }
    }
    
    /// <summary>
    /// Same dispatch pattern as aox, with targets api, aqh, apj and apk. Both aoi and aop reach it
    /// with the vector as the first argument.
    /// </summary>
    internal static Lorrevex.MatVal aoy(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
        {
            return api(a, b);
        }
        else
        {
            if ((a.m_iarr == null))
            {
                if ((b.Data.ip == 0))
                {
                    return aqh(a, ref b.Data);
                }
                else
                {
                    return apj(a, ref b.Data);
                }
            }
            else
            {
                return apk(a, ref b.Data);
            }
        }
    }
    
    /// <summary>
    /// Dispatch for two vectors of equal length, as passed on by aoq. apl is used if either operand
    /// HasPtrs. Otherwise the choice depends on which m_iarr fields are null: aqc when neither is
    /// set, apm when only b's is set, apn when only a's is set, and apo when both are.
    /// </summary>
    internal static Lorrevex.MatVal aoz(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (((a.HasPtrs == false) 
                    && (b.HasPtrs == false)))
        {
            if ((a.m_iarr == null))
            {
                if ((b.m_iarr == null))
                {
                    return aqc(a, b);
                }
                else
                {
                    return apm(a, b);
                }
            }
            else
            {
                if ((b.m_iarr == null))
                {
                    return apn(a, b);
                }
                else
                {
                    return apo(a, b);
                }
            }
        }
        else
        {
            return apl(a, b);
        }
    }
}
