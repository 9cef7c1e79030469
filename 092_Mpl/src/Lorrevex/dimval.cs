// Mcd.DimVal: base class for values that FieldAccess defines in a dim-aware manner

using Mpl.Run; // for AppException and Function

namespace Lorrevex {

    [System.Serializable]
    public abstract class DimVal {

	public Dim m_dim;

	/// <summary>
	/// Returns a non-DimVal unchanged. A DimVal is changed in place by writing m_dim directly, so
	/// any SetDim override is skipped. DimCast is the variant that goes through SetDim.
	/// </summary>
	public static object dyn (object o, Dim d) {
	    DimVal dv = o as DimVal;
	    if (dv == null)
		return o;
	    else {
		dv.m_dim = d;
		return dv;
	    }
	}

	/// <summary>
	/// Sets the dimension on this instance and returns this, so the call can be chained.
	/// </summary>
	public DimVal dv (Dim d) {
	    m_dim = d;
	    return this;
	}

	/// <summary>
	/// Compares with Equals unless both arguments are DimVal values. In that fallback x1 must not
	/// be null, because x1.Equals is called on it.
	/// </summary>
	public static bool NearlyEqual (object x1, object x2, double fuzz) {
	    DimVal d1 = x1 as DimVal, d2 = x2 as DimVal;
	    if (d1 == null || d2 == null)
		return x1.Equals(x2);
	    else
		return d1.nearly_equal(d2, fuzz);
	}

	// overridden by NumVal
	public virtual bool nearly_equal (DimVal obj, double fuzz) {
	    // The base comparison is exact and ignores fuzz. Only overrides use the tolerance.
	    return Equals(obj);
	}

	// overridden by NumVal
	public virtual string ToString (System.IFormatProvider culture) {
	    // The base version ignores culture and uses the plain ToString.
	    return ToString();
	}

	// null d ok
	public static Units GetUnits (Dim d, bool simplify) {
	    // A null dimension is read as Dim.identity's coordinates. The flag then picks Simplify or
	    // Normalize on the shared RuntimeOptions.the_unit_system.
	    int[] coords = d==null ? Dim.identity.Coordinates
	                           : d.Coordinates;
	    if (simplify)
		return RuntimeOptions.the_unit_system.Simplify(coords);
	    else
		return RuntimeOptions.the_unit_system.Normalize(coords);
	}

	public Units GetUnits (bool simplify) {
	    return DimVal.GetUnits(m_dim, simplify);
	}

	/// <summary>
	/// o must be a DimVal. Otherwise the cast gives null and the property access throws
	/// NullReferenceException. The result is UniformDimension, which subclasses may override, not
	/// m_dim directly.
	/// </summary>
	public static Dim DimOf (object o) {
	    DimVal d = o as DimVal;
	    return d.UniformDimension;
        }

	public static MatDim MatDimOf (object o) {
	    DimVal d = o as DimVal;
	    return d.MatrixDimension;
        }

	/// <summary>
	/// A value that is not a DimVal counts as matching any dimension, so true is returned.
	/// </summary>
	public static bool IsDimOf (object o, Dim d) {
	    DimVal v = o as DimVal;
	    if (v == null)
		return true;
	    else
		return v.IsUniformDimOf(d);
        }

        // implements keyword "dim"
        public static object DimCast (object o, Dim d) {
	    // Non-DimVal values pass through unchanged. DimVal values go through the virtual SetDim,
	    // so subclasses can apply the dimension their own way.
	    DimVal v = o as DimVal;
	    if (v == null)
		return o;
	    else
		return v.SetDim(d);
	}

        public virtual DimVal SetDim (Dim d) {
	    m_dim = d;
	    return this;
	}

	public virtual bool IsUniformDimOf (Dim d) {
	    // Compares the stored m_dim with d through Dim.Eq_b. Subclasses whose dimension is not
	    // held in m_dim override this.
	    return Dim.Eq_b(m_dim, d);
	}

	public bool IsPolymorphic {
	    get {
		return m_dim == null;
	    }
	}

	public virtual NumVal PhysicalUnit {
	    get {
		// Builds a NumVal from 1, 0 and the physical dimension. The base PhysicalDimension is
		// null, so a plain DimVal yields NumVal.mcNaN, and so does Dim.mixed_matrix_dim.
		Dim d = PhysicalDimension;
		if (d != null && d != Dim.mixed_matrix_dim)
		    return new NumVal(1, 0, d);
		else
		    return NumVal.mcNaN;
	    }
	}

	// Physical dimensions are defined per class, e.g.
	// RangeVal and closures  etc. do not have physical dimensions
	// NumVal overrides this.
	public virtual Dim PhysicalDimension {
	    get {
		// Null means the value has no physical dimension, and PhysicalUnit relies on this.
		return null;
	    }
	}

	// Uniform dimension says the particular dim
	public virtual Dim UniformDimension {
	    get {
		return m_dim;
	    }
	}

	public virtual MatDim MatrixDimension {
	    get {
		return MatDim.make(m_dim);
	    }
	}

	// RangeVal doesn't do ranges not in strings as of 20050124
	public virtual string IsString {
	    get {
		// Null means "not a string". A subclass that holds text returns it here.
		return null;
	    }
	}

	/// <summary>
	/// The short overloads fill in a default message and error position 0. The same pattern repeats
	/// for asReal, asInt, asVector, asRange and the others below.
	/// </summary>
	public string asString()
	{ return asString("must be string", 0); }

	public string asString(uint a)
	{ return asString("must be string", a); }

	/// <summary>
	/// In the base class every value fails the conversion: m is reported at position a through
	/// AppException.Raise. The null is returned only if Raise returns.
	/// </summary>
	public virtual string asString(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	/// <summary>
	/// An int flag rather than a bool, where 0 means not real. IsDimlessReal tests it with != 0.
	/// </summary>
	public virtual int IsReal {
	    get {
		return 0;
	    }
	}

	public double asReal()
	{ return asReal("must be real", 0); }

	public double asReal(uint a)
	{ return asReal("must be real", a); }

	public virtual double asReal(string m, uint a) {
	    AppException.Raise(m, a);
	    return double.NaN;
	}

	/// <summary>
	/// On success an override writes the integer through ret and returns true. The base returns
	/// false and leaves ret untouched.
	/// </summary>
	public virtual unsafe bool isInt(int* ret) { return false; }

	public int asInt() { return asInt("must be integer", 0); }

	public int asInt(uint a)
	{ return asInt("must be integer", a); }

	public unsafe int asInt(string m, uint a) {
	    int ret;
	    // Passes the address of the local ret so that isInt can fill it. If isInt returns false,
	    // the error is raised at position a.
	    if (isInt(&ret)) return ret;
	    AppException.Raise("must be integer", a);
	    return 0;
	}

	public int asDimlessInt() {
	    return asDimlessInt("must be integer", 0);
	}

	public int asDimlessInt(uint a) {
	    return asDimlessInt("must be integer", a);
	}

	public virtual int asDimlessInt(string m, uint a) {
	    // asDimless(a) first checks that the dimension is the identity, with error position a, and
	    // only then converts to int.
	    return asDimless(a).asInt(m, a);
	}

	public virtual bool IsDimless {
	    get {
		// Dimensionless means that m_dim passes Dim.Id_b.
		return Dim.Id_b(m_dim);
	    }
	}
	public virtual bool IsDimlessReal {
	  get {
	    return IsDimless && (IsReal != 0);
	  }
	}


	public virtual DimVal asDimless() {
	    // Dim.Id is called only for its check of m_dim. Its result is discarded and this is
	    // returned unchanged.
	    Dim.Id(m_dim);
	    return this;
	}
	public virtual DimVal asDimless(uint a) {
	    Dim.Id(m_dim,a);
	    return this;
	}

	public virtual double asDimlessReal (uint a) {
	    // Checks the dimension with Dim.Id at position a, then converts with asReal's default
	    // message.
	    Dim.Id(m_dim,a);
	    return asReal(a);
	}

	public double asDimlessReal (string m, uint a) {
	    // Uses the caller's message both for the dimension check, through the virtual IsDimless,
	    // and for the real conversion.
	    if (!IsDimless)
		AppException.Raise(m, a);
	    return asReal(m, a);
	}


	public MatVal asVector() {
	    return asVector("must be vector",0);
	}
	public MatVal asVector(uint a) {
	    return asVector("must be vector",a);
	}
	public virtual MatVal asVector(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	public MatVal asRealVector() {
	    return asRealVector("must be real vector",0);
	}
	public MatVal asRealVector(uint a) {
	    return asRealVector("must be real vector",a);
	}
	public virtual MatVal asRealVector(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	// IsMatrix as a role gives it a matrix if it is a matrix.  This is
	// used for opcodes, where we could get vec/mat but in either case we
	// move data from it.

	public virtual MatVal IsMatrix {
	    // Null means "not a matrix". Subclasses that are vectors or matrices return themselves as
	    // a MatVal.
	    get {
		return null;
		}
	}
	public MatVal asRealMatrix() {
	    return asRealMatrix("must be real matrix",0);
	}
	public MatVal asRealMatrix(uint a) {
	    return asRealMatrix("must be real matrix",a);
	}
	public virtual MatVal asRealMatrix(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	// converts vectors
	public MatVal asMatrix() {
	    return asMatrix("must be matrix",0);
	}
	public MatVal asMatrix(uint a) {
	    return asMatrix("must be matrix",a);
	}
	public virtual MatVal asMatrix(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	// used only for bootstrapping or sequence conversion
	public virtual object[] asTuple(uint r, uint c, uint handle) {
	    // The base value has no tuple shape, so "incompatible shape" is reported at position
	    // handle.
	    AppException.Raise("incompatible shape",handle);
	    return null;
	}

	public RngVal asRange()
	{ return asRange("must be range",0); }

	public RngVal asRange(uint a)
	{ return asRange("must be range",a); }

	public virtual RngVal asRange(string m, uint a) {
	    AppException.Raise(m, a);
	    return null;
	}

	public virtual Mpl.Run.Function IsFunction {
	    get {
		// Null means not callable. asFunction then reports "bad_function" with this appended to
		// the message.
		return null;
	    }
	}

	public Function asFunction()
	{ return asFunction("bad_function",0); }

	public Function asFunction(uint a)
	{ return asFunction("bad_function",a); }

	public virtual Function asFunction(string m, uint a) {
	    OnError(a, m, this);
	    return null;
	}

	public virtual Function IsFunctionN(int argc) {
	    return null;
	}
	public Function asFunctionN(int argc) {
	    return asFunctionN(argc, 0);
	}
	/// <summary>
	/// BadCall with required -1 reports "bad_function" at errpos.
	/// </summary>
	public virtual Function asFunctionN(int argc, uint errpos) {
	    BadCall(-1, argc, errpos);
	    return null;
	}

	// was previously operator[]
	public virtual int Rsize {
	    get {
		// A scalar acts as a range of one element. Since the base range_get ignores n and returns
		// this, Rfinal of a scalar is the scalar itself.
		return 1;
	    }
	}
	public DimVal Rfinal {
	    get {
		return range_get(Rsize-1);
	    }
	}
	// iterator operators for unpack
	public virtual int Isize {
	    get {
		return 1;
	    }
	}
	public virtual DimVal range_get(int n) {
	    return this;
	}
	public virtual DimVal iterator_get(int n) {
	    return this;
	}
	public virtual DimVal asIterator() {
	    return this;
	}

	public virtual object matrix_get_1(int i) {
	    // The error position is fixed at 1, whatever position the caller had.
	    AppException.Raise("must be vector",1);
	    return null;
	}
	public virtual object matrix_get_2(int i, int j) {
	    AppException.Raise("must be matrix",1);
	    return null;
	}
	// -- these are for assignment, to extend the matrix to the appropriate
	// size.  In implementing them in subclasses,
	// PROBLEM can't do it in MatVal since it is sometimes used as
	// a wrapper around a module-level vector field
	// don't want to copy since aa[i]@=v is a loop if it copies
	public virtual MatVal extend_1(int i) {
	    // A negative index is reported at position 2. The base builds a new MatVal rather than
	    // growing this one: for i=2 it has i+1=3 rows and 1 column, and the last argument is
	    // System.Math.Max(i+1,4), for example 4 when i=1 and 10 when i=9.
	    if (i < 0)
	      AppException.Raise("index out of bounds", 2);
	    MatVal r = new MatVal(i+1, 1, false, System.Math.Max(i+1,4));
	    // r consumes one ref from new
	    return r;
	}
	public virtual MatVal extend_2(int i, int j) {
	    // The row index is checked at position 2 and the column index at position 3. For i=1 and
	    // j=2 the new matrix is 2 by 3.
	    if (i < 0)
	      AppException.Raise("index out of bounds", 2);
	    if (j < 0)
	      AppException.Raise("index out of bounds", 3);
	    MatVal r = new MatVal(i+1, j+1);
	    // r consumes one ref from new
	    return r;
	}

	// -- these are for unpack into vec/mat, which are not forced
	// to the same size as a module vector
	public virtual MatVal extend_1u(int i) {
	    // Unlike extend_1, this does not check for a negative index and uses the single-argument
	    // MatVal constructor with size i+1.
	    MatVal r = new MatVal(i+1);
	    // r consumes one ref from new
	    return r;
	}
	public virtual MatVal extend_2u(int i, int j) {
	    MatVal r = new MatVal(i+1, j+1);
	    // r consumes one ref from new
	    return r;
	}

	// do a partial copy of a matrix for assignment

	public MatVal matrix_set0_1(int i) {
	    // Grows to hold index i, stores 0.0 there and returns the grown matrix. In the base that
	    // matrix is new, not this.
	    MatVal r = extend_1(i);
	    r.set_1(i, 0.0);
	    return r;
	}
	public MatVal matrix_set_1(int i, double re) {
	    MatVal r = extend_1(i);
	    // Plain doubles are stored with Dim.identity, so they are dimensionless.
	    r.set_1(i, re, Dim.identity);
	    return r;
	}
	public MatVal matrix_set_1(int i, object v) {
	    // v must be a DimVal: the cast gives null otherwise, and the DimVal overload calls
	    // v.asImmutable() first.
	    return matrix_set_1(i, v as DimVal);
	}
	public MatVal matrix_set_1(int i, DimVal v) {
	    // asImmutable is called on v before it is stored, and its return value is not used. The
	    // base version only returns v.
	    v.asImmutable();
	    MatVal r = extend_1(i);
	    r.SetLinear(i, v);
	    return r;
	}

	public MatVal matrix_set0_2(int i, int j) {
	    MatVal r = extend_2(i,j);
	    r.set_2(i, j, 0.0);
	    return r;
	}
	public MatVal matrix_set_2(int i, int j, double re) {
	    MatVal r = extend_2(i,j);
	    // As in the vector case, a plain double entry gets Dim.identity.
	    r.set_2(i, j, re, Dim.identity);
	    return r;
	}
	public MatVal matrix_set_2(int i, int j, double re, double im) {
	    MatVal r = extend_2(i,j);
	    r.set_2(i, j, re, im, Dim.identity);
	    return r;
	}
	public MatVal matrix_set_2i(int i, int j, double im) {
	    MatVal r = extend_2(i,j);
	    r.set_2i(i, j, im);
	    return r;
	}
	public MatVal matrix_set_2(int i, int j, DimVal v) {
	    // v is passed through asImmutable before the matrix is grown and SetAt stores it. The
	    // return value is unused.
	    v.asImmutable();
	    MatVal r = extend_2(i,j);
	    r.SetAt(i, j, v);
	    return r;
	}
	public MatVal matrix_set_2(int i, int j, object v) {
	    return matrix_set_2(i, j, v as DimVal);
	}



	/// <summary>
	/// The base value needs no conversion and returns itself. asResult below does the same.
	/// </summary>
	public virtual DimVal asImmutable() {
	    return this;
	}

	public virtual DimVal asResult() {
	    return this;
	}


	// this should always convert to "result" - a structure sharing immutable
	// result.
	public static object as_result(object o) {
	    // Non-DimVal values pass through unchanged. DimVal values are converted by their own
	    // asResult.
	    DimVal ret = o as DimVal;
	    if (ret != null)
		return ret.asResult();
	    return o;
	}

	// implement opapply
	// has to be virtual because FieldAccess interface
	public virtual object Apply(object[] args) {
	    // The base value cannot be applied, so "bad_function" is reported at position 0 with this
	    // appended.
	    OnError(0, "bad_function", this);
	    return null;
	}

	// implement opapplyt
	// the tilde unpacks *mat* while an applicand... these types don't
	// really conform
	public static object ApplyMatVal(DimVal fv, DimVal mv) {
	    // mv is converted with error position 2, and its elements are packed into an object array.
	    // That array becomes fv's argument list.
	    MatVal m = mv.asMatrix(2);
	    return fv.Apply(m.PackObjects());
	}

    public static void OnError(uint a, string m, int i, int j) {
	// The fields are joined with tab characters, for example "m\t3\t5" for i=3 and j=5.
	AppException.Raise(m + "\t" + i + "\t" + j, a);
    }

    public static void OnError(uint a, string m, int i) {
	AppException.Raise(m + "\t" + i, a);
    }

    public static void OnError(uint a, string m, object thing) {
	AppException.Raise(m + "\t" + thing, a);
    }

    public static object WrongNumberOfArguments(int required, int actual, uint errpos) {
        // required=1 with actual=3 gives "too_many_arguments1" with 3. required=2 with actual=5
        // gives "too_many_arguments" with 2 and 5. required=3 with actual=1 gives
        // "too_few_arguments".
        if (required < actual && required == 1)
            OnError(errpos, "too_many_arguments1", actual);
        else
            OnError(errpos, required < actual ? "too_many_arguments" : "too_few_arguments", required, actual);
        return null;
    }
    public static object WrongNumberOfArguments(int required, int actual) {
        return WrongNumberOfArguments(required, actual, 0);
    }
    public object BadCall(int required, int actual, uint errpos) {
	// required -1 marks a value that is not callable at all and reports "bad_function".
	// WrongNumberOfArguments runs only if that report returns.
	if (required == -1)
	    OnError(errpos, "bad_function", this);
	WrongNumberOfArguments(required, actual, errpos);
	return null;
    }
    public object BadCall(int required, int actual) {
	return BadCall(required, actual, 0);
    }

    public virtual object DynCall () {
	// The zero-argument call reports "Not Implemented" with no position. Each overload below
	// passes its own argument count, 1 to 16, to BadCall.
	AppException.Raise("Not Implemented");
	return null; }
    public virtual object DynCall (object b)
				       { return BadCall(-1,1); }

    public virtual object DynCall (object b, object c)
				       { return BadCall(-1,2); }
    public virtual object DynCall (object b, object c, object d)
				       { return BadCall(-1,3); }
    public virtual object DynCall (object b, object c, object d, object e)
				       { return BadCall(-1,4); }
    public virtual object DynCall (object b, object c, object d, object e,
				    object f)
				       { return BadCall(-1,5); }
    public virtual object DynCall (object b, object c, object d, object e, object f,
				    object g)
				       { return BadCall(-1,6); }
    public virtual object DynCall (object b, object c, object d, object e, object f,
				    object g, object h)
				       { return BadCall(-1,7); }
    public virtual object DynCall (object b, object c, object d, object e, object f,
				    object g, object h, object i)
				       { return BadCall(-1,8); }
    public virtual object DynCall (object b, object c, object d, object e, object f,
				    object g, object h, object i, object j)
				       { return BadCall(-1,9); }
    public virtual object DynCall (object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k)
				       { return BadCall(-1,10); }

    public virtual object DynCall (object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l)
				       { return BadCall(-1,11); }

    public virtual object DynCall(object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l, object m)
				       { return BadCall(-1,12); }

    public virtual object DynCall (object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l, object m, object n)
				       { return BadCall(-1,13); }

    public virtual object DynCall(object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l, object m, object n, object o)
				       { return BadCall(-1,14); }

    public virtual object DynCall(object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l, object m, object n, object o, object p)
				       { return BadCall(-1,15); }

    public virtual object DynCall(object b, object c, object d, object e, object f,
                                   object g, object h, object i, object j, object k,
				   object l, object m, object n, object o, object p, object q)
				       { return BadCall(-1,16); }

    /// <summary>
    /// The argument count is args.Length, so args must not be null.
    /// </summary>
    public virtual object DynApply(object[] args)
	{ return BadCall(-1, args.Length); }

    /// <summary>
    /// Vector-call overloads exist only for 1 to 3 arguments. As with DynCall, the base reports
    /// "bad_function".
    /// </summary>
    public virtual object VecCall(object b)
                                       { return BadCall(-1,1); }
    public virtual object VecCall(object b, object c)
                                       { return BadCall(-1,2); }
    public virtual object VecCall(object b, object c, object d)
                                       { return BadCall(-1,3); }

    public virtual object VecApply(object[] args)
	{ return BadCall(-1, args.Length); }
}

}
