using Lorrevex;
using Mpl.Run;

/// <summary>
/// The native half of the graphics module that Graphics calls and no file holds: reading real and
/// integer arguments, and sampling a surface or a space curve into the nested [X, Y, Z] data that
/// the 3-D plots draw. Samples are evenly spaced from the first bound to the second, ends included.
/// </summary>
internal partial class Module1
{
    /// <summary>The argument offset of the most recent CreateSpace call.</summary>
    internal static int offset_space;

    internal static double nl(object v, uint arg, string msg)
    {
        NumVal n = v as NumVal;
        if (n == null || n.Data.ip != 0d) AppException.Raise(msg, arg);
        return n.Data.rp;
    }

    internal static int nd(object v, uint arg)
    {
        double d = nl(v, arg, "must be integer");
        if (d != System.Math.Floor(d) || System.Math.Abs(d) > int.MaxValue) AppException.Raise("must be integer", arg);
        return (int)d;
    }

    static double Sample(double a, double b, int i, int n) => n > 1 ? a + (b - a) * i / (n - 1) : a;

    /// <summary>The three coordinates of a 3-element vector, or null for any other value.</summary>
    static double[] Point(object v)
    {
        MatVal m = v as MatVal;
        if (m == null || m.Rows * m.Cols != 3 || !m.IsRealMatrix) return null;
        return new[] { m.get_real(0), m.get_real(1), m.get_real(2) };
    }

    /// <summary>A point passed through the mapping function: of three coordinates, or of one 3-vector.</summary>
    static double[] Map(Function mapping, double[] p)
    {
        object r = mapping.Purity == 3
            ? mapping.Call_3<object, object, object, object>(new NumVal(p[0]), new NumVal(p[1]), new NumVal(p[2]))
            : mapping.Call_1<object, object>(new MatVal((double[])p.Clone()));
        double[] q = Point(r);
        if (q == null) AppException.Raise("mapping function must return a 3 element real vector", 1u);
        return q;
    }

    static MatVal Nested(MatVal x, MatVal y, MatVal z) => new MatVal(new object[] { x, y, z });

    /// <summary>
    /// Samples F over ns by nt points of the two ranges (with units ds and dt). A scalar result is
    /// the height over (s, t); a 3-vector is the point itself. Each of X, Y and Z is ns by nt.
    /// </summary>
    internal static MatVal CreateMeshImp(Function F, Dim ds, Dim dt, double s0, double s1, double t0, double t1, int ns, int nt, Function fmap, int argOffset, int count)
    {
        MatVal x = new MatVal(ns, nt), y = new MatVal(ns, nt), z = new MatVal(ns, nt);
        bool heights = true;
        for (int j = 0; j < nt; j++)
            for (int i = 0; i < ns; i++)
            {
                double s = Sample(s0, s1, i, ns), t = Sample(t0, t1, j, nt);
                object v = F.Call_2<object, object, object>(new NumVal(s, 0d, ds), new NumVal(t, 0d, dt));
                NumVal h = v as NumVal;
                double[] p = h != null && h.Data.ip == 0d ? new[] { s, t, h.Data.rp } : Point(v);
                if (p == null) AppException.Raise("function must return a scalar or a 3 element real vector", 1u);
                heights &= h != null;
                if (fmap != null) p = Map(fmap, p);
                int k = i + j * ns;
                x.m_rarr[k] = p[0]; y.m_rarr[k] = p[1]; z.m_rarr[k] = p[2];
            }
        if (heights && fmap == null) { x.m_dim = ds; y.m_dim = dt; }
        return Nested(x, y, z);
    }

    /// <summary>Samples the vector-valued f at nt points of the range; X, Y and Z are nt-element vectors.</summary>
    internal static object CreateSpaceImp(Function f, Dim ds, double s0, double s1, int nt, Function mapping)
    {
        MatVal x = new MatVal(nt), y = new MatVal(nt), z = new MatVal(nt);
        for (int i = 0; i < nt; i++)
        {
            double[] p = Point(f.Call_1<object, object>(new NumVal(Sample(s0, s1, i, nt), 0d, ds)));
            if (p == null) AppException.Raise("function must return a 3 element real vector", 1u);
            if (mapping != null) p = Map(mapping, p);
            x.m_rarr[i] = p[0]; y.m_rarr[i] = p[1]; z.m_rarr[i] = p[2];
        }
        return Nested(x, y, z);
    }
}
