/*
 * Represents an arithmetic range of numbers without storing its elements: a start, a step, a count
 * and a physical dimension, with element i computed when asked for. The factory methods check the
 * arguments and work out their dimension. IncrRange then chooses between the plain start-plus-step
 * form and RngValInterpolate, which spreads points evenly between two endpoints. Element access
 * through get, range_get and iterator_get, and conversion to a MatVal through asRealVector, all
 * compute elements from these fields. The subclass changes the results by overriding get and the
 * two element accessors.
 */
namespace Lorrevex
{
  using System;
  using Mpl.Run;

  public class RngVal : DimVal {
    protected double m_init;
    protected double m_incr;
    protected int    m_n;
    /// <summary>
    /// Set in the constructor by a round trip through int: start 1 with step 2 gives true, step 0.5
    /// gives false.
    /// </summary>
    protected bool m_integral = false;

    protected RngVal(double init, double incr, int n, Dim d) {
      m_init = init;
      m_incr = incr;
      m_n    = n;
      m_dim  = d;
      m_integral = (int)init == init && (int)incr == incr;
    }

    protected RngVal(RngVal r) {
      m_init = r.m_init; m_incr = r.m_incr; m_n = r.m_n; m_dim = r.m_dim;
      m_integral = r.m_integral;
    }
    /// <summary>
    /// Returns a fresh copy with the same fields rather than this instance.
    /// </summary>
    public override
    DimVal asResult() { return new RngVal(this); }

    public Boolean Integral {
      get { return m_integral; }
    }

    public override Dim PhysicalDimension {
      get {
        return (IsPolymorphic) ? Dim.identity : m_dim;
      }
    }

    public override 
    bool Equals(object obj)
    {
      // Two ranges are equal when dimension, start, step and count all match; m_integral is not
      // compared because the constructor derives it from start and step.
      RngVal other = obj as RngVal;
      return (other != null) ? 
        (Dim.Eq_b(m_dim,other.m_dim) && 
         m_init==other.m_init && 
         m_incr==other.m_incr && 
         m_n == other.m_n) : false;
    }

    /// <summary>
    /// Because + binds tighter than ^, the count is added to the dimension's hash before the XOR.
    /// </summary>
    public override
    int GetHashCode() { return m_init.GetHashCode() ^ 
    m_incr.GetHashCode() ^ m_dim.GetHashCode() + m_n;}

    public override int Rsize { get { return m_n; } }
    public override int Isize { get { return m_n; } }
    /// <summary>
    /// Element i is computed, not stored: for start 1 and step 2, get(3) is 7. Indices are not
    /// checked against m_n.
    /// </summary>
    public virtual double get(int i)
    { return m_init + i*m_incr;}

    public override DimVal range_get(int n)
    { return new NumVal(m_init + n*m_incr,0,m_dim); }

    public override DimVal iterator_get(int n)
    { return new NumVal(m_init + n*m_incr,0,m_dim); }

    /// <summary>
    /// Two-argument form: both ends must be dimensionless, argument positions 1 and 2 go into the
    /// error report, and the step is +1 or -1 depending on direction.
    /// </summary>
    public static RngVal mkRange2(DimVal beg, DimVal end)
    {
      return Range(beg.asDimlessReal("bad_range_dimensionless_argument", 1),
                   end.asDimlessReal("bad_range_dimensionless_argument", 2));
    }
    /// <summary>
    /// Three-argument form: the step is next minus beg, and the range's dimension is what Dim.Eq
    /// returns across beg, next and end.
    /// </summary>
    public static RngVal mkRange3(DimVal beg, DimVal next, DimVal end)
    {
      return Range(beg.asReal(1), next.asReal(2), end.asReal(3),
                   Dim.Eq(end.m_dim, Dim.Eq(beg.m_dim, next.m_dim), 3));
    }
    public static RngVal Range(double beg, double end)
    {
      return IncrRange(beg, end >= beg ? 1 : -1, end, Dim.identity);
    }

    public static RngVal Range(double first, double second, double last,
                               Dim d)
    { return IncrRange(first, second-first, last, d); }
    public static RngVal IncrRange(double first, double incr, double last,
                               Dim d)
    { int n = (int)(1.00000000001*(last - first)/incr);
      // With n negative, a zero step, a NaN or any n other than int.MinValue is reported as an
      // illegal range; an int.MinValue n from finite, nonzero inputs is reported as too many
      // elements.
      if(n < 0)
        if(incr == 0 | double.IsNaN(first) | double.IsNaN(last) |
           double.IsNaN(incr) | n != int.MinValue) {
          AppException.Raise("illegal range");
      } else {
          AppException.Raise("range too many elements");
      }
      // Integer steps, single-element ranges, and ranges that do not end on last, use the start
      // plus i times the step. Otherwise it interpolates so the last point is exactly last.
      if (Math.Floor(incr) == incr || n == 0 ||
          Math.Abs(first + n*incr - last) > (last - first)*5.0e-12) {
        // Examples: 1 to 5 by 1 gives n 4 and five elements 1 to 5; 0 to 1 by 0.3 gives n 3 and
        // elements 0, 0.3, 0.6, 0.9, since 0.9 misses 1. When last is below first the tolerance is
        // negative, so such ranges always take this branch.
        return new RngVal(first, incr, n + 1, d);
      } else
      {
        // Example: 0 to 1 by 0.1 gives n 10, and 0 + 10*0.1 lands on 1, so eleven interpolated
        // points are produced.
        return new RngValInterpolate(first, last, n, d);
      }
    }

    /// <summary>
    /// The count is given directly and nothing is validated; here n is the element count, not the
    /// step count as in the overload above.
    /// </summary>
    public static RngVal IncrRange(double first, double incr, int n,
                               Dim d)
    { return new RngVal(first,incr,n,d); }

    /// <summary>
    /// Vector, matrix and real-matrix requests all produce the same real vector.
    /// </summary>
    public override MatVal asVector(string m, uint a)
    { return asRealVector(m,a); }

    public override MatVal asMatrix(string m, uint a)
    { return asRealVector(m,a); }

    public override MatVal asRealMatrix(string m, uint a)
    { return asRealVector(m,a); }

    /// <summary>
    /// Materializes m_n elements via get, so an interpolated range keeps its computed points, and
    /// copies the range's dimension onto the matrix.
    /// </summary>
    public override MatVal asRealVector(string m, uint a)
    { int n = m_n;
      MatVal result = new MatVal(n);
      for(int i = 0; i < n; i++) 
        result.set_1(i,get(i));
      result.m_dim = m_dim;
      return result;
    }

    public override RngVal asRange(string m, uint a) { return this; }
  }

  /// <summary>
  /// Range whose elements are weighted averages of the two endpoints instead of start plus i steps,
  /// which avoids accumulating step error; m_incr still holds the average step.
  /// </summary>
  public class RngValInterpolate : RngVal
  {
    protected double m_last;  // last element
    protected int    m_ninterval;

    public RngValInterpolate(double init, double last, int n, Dim d) :
      base(init, (last - init)/n, n + 1, d) {
      // m_ninterval is the number of gaps, one less than the element count passed to the base.
      m_last = last; m_ninterval = n;
    }
  
    /// <summary>
    /// Example with start 0, last 1 and 10 intervals: get(3) is (0*7 + 1*3)/10 = 0.3, whereas 3*0.1
    /// gives 0.30000000000000004.
    /// </summary>
    public override double get(int i) {
      return (m_init*(m_ninterval - i) + m_last*i)/m_ninterval;
    }
 
    public override DimVal range_get(int n)
    { return new NumVal(get(n),0,m_dim); }

    public override DimVal iterator_get(int n)
    { return new NumVal(get(n),0,m_dim); }
  }
}
