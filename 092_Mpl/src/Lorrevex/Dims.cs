/*
 * Represents physical dimensions as integer coordinate vectors of length s_rank. Dimensioned
 * vectors are interned in a shared table, so equal vectors share one instance and code can compare
 * them with ==. Mult, Div and Pwr write into the per-thread scratch vector s_vec and pass it to
 * intern, which stores that array and gives the thread a fresh one. Null is the polymorphic
 * dimension. mcd_zero, string_dim, function_dim and mixed_matrix_dim are zero-vector markers kept
 * out of the table and told apart only by reference.
 */
using System;
using System.Collections;

namespace Lorrevex
{
  [Serializable]
    public sealed class Dim
  {

    public const Dim polymorphic = null;
    public static readonly Dim identity;
    public static readonly Dim mcd_zero;
    public static readonly Dim string_dim;
    public static readonly Dim function_dim;
    public static readonly Dim mixed_matrix_dim;

    private static readonly int s_rank = RuntimeOptions.the_unit_system.Rank;
    private static readonly IDictionary s_map = new Hashtable(64, new Hash());
    /// <summary>
    /// A [ThreadStatic] initializer runs only on the thread that initializes the class, so each
    /// other thread must call ThreadInit before using Mult, Div or Pwr.
    /// </summary>
    [ThreadStatic] public static int[] s_vec = new int[s_rank];

    private int[] m_vec;

    /// <summary>
    /// Field initializers have already run, so s_vec is all zeros and identity becomes the interned
    /// zero vector. The markers get fresh zero arrays outside s_map, so Equals calls them equal to
    /// identity while == does not.
    /// </summary>
    static Dim() {
      identity = intern();
      mcd_zero = new Dim();
      string_dim = new Dim();
      function_dim = new Dim();
      mixed_matrix_dim = new Dim();
    }

    public static void ThreadInit() {
      if (s_vec == null) s_vec = new int[s_rank];
    }

    private Dim(int[] v) {
      s_map.Add(m_vec = v, this);
    }

    private Dim() {
      m_vec = new int[s_rank];
    }

    /// <summary>
    /// Under the lock, returns the stored Dim with v's coordinates or stores v itself. When v is
    /// the scratch array, the thread gets a new one so later writes cannot alter a stored key.
    /// </summary>
    private static Dim intern(int[] v) {
      lock (s_map) {
	Object o = s_map[v];
	if (o != null) return (Dim) o;
	if (v == s_vec) s_vec = new int[s_rank];
	return new Dim(v);
      }
    }

    private static Dim intern() {
      return intern(s_vec);
    }

    public Type.Product Product {
      get {
	return RuntimeOptions.the_unit_system.GetDimensions(m_vec);
      }
    }

    public int[] Coordinates {
      get {
	return m_vec;
      }
    }  

    public override bool Equals(Object o) {
      Dim d = o as Dim;
      return d != null && Hash.Equals(m_vec, d.m_vec);
    }  

    public override int GetHashCode() {
      return Hash.GetHashCode(m_vec);
    }  

    public override String ToString() {
      return Product.ToString();
    }  

    public String Format() {
      if (this == string_dim) return "String";
      if (this == function_dim) return "Function";
      return Product.Format();
    }

    public static void OnError(String m, Dim d, uint a) {
      OnError(m, identity, d, a);
    }

    public static void OnError(String m, Dim d, Dim e, uint a) {
      Mpl.Run.AppException.Raise(String.Format("{0}\t{1}\t{2}", m, FixDimension(d).Format(), FixDimension(e).Format()), a);
    }

    public static Dim Parse(String signature) {
      return New(Type.Parse(signature).GetDimensionTypeProduct());
    }

    public static Dim New(Type.Product p) {
      if (p.IsPolymorphic) return polymorphic;
      if (p.IsDimensionless) return identity;
      return intern(RuntimeOptions.the_unit_system.GetCoordinates(p));
    }

    public static Dim intern(Dim d) {
      return d == mcd_zero ? identity : d;
    }

    public static Dim ValDim(Dim x) {
      return x == mcd_zero ? identity : x;
    }

    /// <summary>
    /// False for null, for identity and for every marker, since all of them have zero vectors.
    /// </summary>
    public static bool IsDimensioned(Dim x) {
      if (x == null) return false;
      for (int zz = 0, rank = s_rank; zz != rank; zz++) {
	if (x.m_vec[zz] != 0) return true;
      }
      return false;
    }
      
    public static bool Id_b(Dim x) {
      return x == identity || x == null || x == mcd_zero;
    }

    public static bool Eq_b(Dim x, Dim y) {
      return x == y || x == null || y == null || x == mcd_zero || y == mcd_zero;
    }

    public static bool NonScalar_b(Dim x) {
      return x == function_dim ||
        x == string_dim ||
        x == mixed_matrix_dim;
    }

    public static bool IsSpecial(Dim x) {
      return x == mcd_zero || x == null || NonScalar_b(x);
    }
  
    public static Dim Id(Dim x) {
      return Id(x, 1);
    }

    public static Dim Id(Dim x, uint a) {
      if (x == identity || x == null || x == mcd_zero) return identity;
      OnError("bad_dimensions", x, a);
      return null;
    }

    public static Dim Eq(Dim x, Dim y) {
      return Eq(x, y, 2);
    }

    /// <summary>
    /// Null and mcd_zero act as wildcards that yield the other side, so Eq(mcd_zero, d) is d. Two
    /// distinct other instances are reported as an error at argument position arg.
    /// </summary>
    public static Dim Eq(Dim x, Dim y, uint arg) {
      if (x == y || y == null) return x;
      if (x == null) return y;
      if (x == mcd_zero) return y;
      if (y == mcd_zero) return x;
      OnError("bad_dimensions", x, y, arg);
      return null;
    }

    public static Dim FixDimension(Dim d) {
      return d != null ? d : identity;
    }

    /// <summary>
    /// A polymorphic operand gives null, and an identity operand gives the other side with mcd_zero
    /// mapped to identity. Otherwise the coordinates add, e.g. [1,0] times [1,-1] is [2,-1].
    /// </summary>
    public static Dim Mult(Dim x, Dim y) {
      if (x == identity || y == null) {
	return y == mcd_zero ? identity : y;
      }
      if (y == identity || x == null) {
	return x == mcd_zero ? identity : x;
      }
      for (int zz = 0, rank = s_rank; zz != rank; zz++) {
	s_vec[zz] = x.m_vec[zz]+y.m_vec[zz];
      }
      return intern();
    }

    public static Dim Div(Dim x, Dim y) {
      if (y == identity || x == null) {
	return x;
      }
      if (y == null) {
	return y;
      }
      if (x == y) {
	return identity;
      }
      for (int zz = 0, rank = s_rank; zz != rank; zz++) {
	s_vec[zz] = x.m_vec[zz]-y.m_vec[zz];
      }
      return intern();
    }
    
    /// <summary>
    /// Scales and rounds each coordinate, so squaring [1,0] gives [2,0], Root of [2,0] with n = 2
    /// gives [1,0], and a cube root of [1,0] rounds 0.33 to 0.
    /// </summary>
    public static Dim Pwr(Dim x, double e) {
      if (x == identity || x == null || e == 1) return x;
      if (e == 0) return identity;
      for (int zz = 0, rank = s_rank; zz != rank; zz++) {
	s_vec[zz] = (int)Math.Round(x.m_vec[zz]*e, 0);
      }
      return intern();
    }

    public static Dim Root(Dim x, double n) {
      return Pwr(x, 1/n);
    }

    /// <summary>
    /// Compares and hashes the first s_rank coordinates by content, so s_map finds a stored vector
    /// from any array with equal values.
    /// </summary>
    private sealed class Hash : IEqualityComparer
    {
      public bool Equals(Object o1, Object o2) { return Equals((int[])o1, (int[])o2); }

      public int GetHashCode(Object o) { return GetHashCode((int[])o); }

      public static bool Equals(int[] u, int[] v) {
	for (int zz = s_rank; --zz >= 0;) {
	  if (u[zz] != v[zz]) return false;
	}
	return true;
      }

      public static int GetHashCode(int[] v) {
	int h = 0;
	for (int zz = s_rank; --zz >= 0;) {
	  // Each coordinate adds (v/60000)%8 shifted into nibble zz%8, so coordinates below 60000 in
	  // magnitude contribute nothing.
	  h ^= (v[zz]/60000)%8 << (zz%8)*4;
	}
	return h;
      }
    }
  }
}
