/*
 * Provides a scripting runtime's built-in constants and functions: numeric constants, set names,
 * string helpers, type predicates, set membership, and the logical and comparison operators. Every
 * value lives in a static field. The static constructor calls Update, which resets the constants
 * and builds op_element_table. op_element_of reads that table to map a set name to a one-argument
 * membership predicate. The comparison operators pass wrapped delegates to vectorize_2_args, and
 * failures are reported through AppException.Raise.
 */
namespace TalneLin;

using Mpl.Run;
using static Mpl.Run.Primitive;
using McdRun;
using Hashtable;
using MplPrelude;
using Lorrevex;

    public class values {
	public static object mc_IEEE754Infinity = NumVal.RealDv(NumVal.Inf);

    /// <summary>NaN</summary>
	public static object mc_NaN = NumVal.mcNaN;

    /// <summary>undefined</summary>
	public static object mc_undefined = mc_NaN;

	/// <summary>
	/// These typed NumVal fields are the source that Update copies back into the object-typed
	/// constant fields.
	/// </summary>
	public static NumVal gammaValue = NumVal.NumDv(0.5772156649015329d, 0d);

    /// <summary>Euler-Mascheroni constant</summary>
	public static object mc_γ = gammaValue;

	public static NumVal percentValue = NumVal.NumDv(0.01d, 0d);

    /// <summary>percent</summary>
	public static object mc__25_ = percentValue;

	public static NumVal largeValue = NumVal.NumDv(1e307d, 0d);

	public static object d = largeValue;

	public static NumVal piValue = NumVal.NumDv(3.141592653589793d, 0d);

    /// <summary>π</summary>
	public static object mc_π = piValue;

	public static NumVal eValue = NumVal.NumDv(2.718281828459045d, 0d);

    /// <summary>ℯ</summary>
	public static object mc_e = eValue;

    /// <summary>&lt;domain of the symbolic values of integer dimension&gt;</summary>
	public static object mc_ℤ = new StrVal("the integers");

    /// <summary>&lt;domain of the symbolic values of real dimension&gt;</summary>
	public static object mc_ℝ = new StrVal("the real numbers");

    /// <summary>&lt;domain of the symbolic values of fractional dimension&gt;</summary>
	public static object mc_ℚ = new StrVal("the rational numbers");

    /// <summary>&lt;domain of the symbolic values of complex dimension&gt;</summary>
	public static object mc_ℂ = new StrVal("the complex numbers");

    /// <summary>ℤ</summary>
	public static object set_Z = "the integers";

    /// <summary>ℝ</summary>
	public static object set_R = "the real numbers";

    /// <summary>ℚ</summary>
	public static object set_Q = "the rational numbers";

    /// <summary>ℂ</summary>
	public static object set_C = "the complex numbers";

    /// <summary>10</summary>
	public static NumVal tenValue = NumVal.NumDv(10d, 0d);

	/// <summary>
	/// Wraps as_string as a one-argument function value so mc_concat can map it over a vector.
	/// </summary>
	public static object as_string3 = DelegateFunction.make(new F<object, object>(McdRun.values.as_string), 1);

	/// <summary>
	/// This is the fallback for op_element_of when the set name is not a string or is not in the
	/// table, so the call ends in an "invalid argument" error.
	/// </summary>
	public static object never8 = DelegateFunction.make(new F<object, object>(never), 1);

    /// <summary>All symbolic values of dimension ℂ are scalars.</summary>
	public static object op_element_of_C4 = DelegateFunction.make(new F<object, object>(op_element_of_C), 1);

    /// <summary>Symbolic operator only</summary>
	public static object op_element_of_Q5 = DelegateFunction.make(new F<object, object>(op_element_of_Q), 1);

    /// <summary>All symbolic values of dimension ℝ are reals actually represented as f8.</summary>
	public static object op_element_of_R6 = DelegateFunction.make(new F<object, object>(op_element_of_R), 1);

    /// <summary>All symbolic values of dimension ℤ are integers actually represented as i4.</summary>
	public static object op_element_of_Z7 = DelegateFunction.make(new F<object, object>(op_element_of_Z), 1);

	/// <summary>
	/// This stays null until Update runs. Its keys are the same plain strings held by set_Z, set_R,
	/// set_Q and set_C.
	/// </summary>
	public static object op_element_table;

    /// <summary>greater or equal</summary>
	public static object geq9 = DelegateFunction.make(new F<object, object, object>(McdRun.values.geq), 2);

    /// <summary>less or equal</summary>
	public static object leq10 = DelegateFunction.make(new F<object, object, object>(McdRun.values.leq), 2);

	public static object gt11 = DelegateFunction.make(new F<object, object, object>(McdRun.values.gt), 2);

	public static object lt12 = DelegateFunction.make(new F<object, object, object>(McdRun.values.lt), 2);

	/// <summary>
	/// Static field initializers run in textual order before this body, so the op_element_of_*
	/// delegates already exist when Update puts them in the table.
	/// </summary>
	static values() {
		Update();
	}

	/// <summary>
	/// Reassigns every constant field, so a later call restores any value that was overwritten.
	/// Each call also creates new StrVal instances and a new hash map.
	/// </summary>
	public static void Update() {
		mc_IEEE754Infinity = NumVal.RealDv(NumVal.Inf);
		mc_NaN = NumVal.mcNaN;
		mc_undefined = mc_NaN;
		mc_γ = gammaValue;
		mc__25_ = percentValue;
		d = largeValue;
		mc_π = piValue;
		mc_e = eValue;
		mc_ℤ = new StrVal("the integers");
		mc_ℝ = new StrVal("the real numbers");
		mc_ℚ = new StrVal("the rational numbers");
		mc_ℂ = new StrVal("the complex numbers");
		set_Z = "the integers";
		set_R = "the real numbers";
		set_Q = "the rational numbers";
		set_C = "the complex numbers";
		op_element_table = Hashtable.values.make_hash_map(new Cons(new object[2] { "the complex numbers", op_element_of_C4 }, new Cons(new object[2] { "the rational numbers", op_element_of_Q5 }, new Cons(new object[2] { "the real numbers", op_element_of_R6 }, new Cons(new object[2] { "the integers", op_element_of_Z7 }, null)))));
	}

	public static object mc_num2str(object i) {
		return new StrVal(McdRun.values.as_number_a(1, i).ToString());
	}

	/// <summary>
	/// The numbers 1 to 3 passed to the conversion helpers match the positions of j, k and l. The
	/// error codes 2 and 3 point at the same arguments. The value i is the string index origin.
	/// </summary>
	public static object mc_substr(int i, object j, object k, object l) {
		int value = McdRun.values.as_i4_a(3, l);
		int start = McdRun.values.as_string_index_a(2, i, k);
		object obj = McdRun.values.as_string_a(1, j);
		object result;
		// A negative length is rejected before slicing. A too-long length is clipped: for "hello"
		// with a zero-based start of 3 and a length of 10, Min(2, 10) gives "lo". A start past the
		// end makes Substring throw, which is reported against argument 2.
		if (!(value < 0)) {
			try {
				result = new StrVal(((string)obj).Substring(start, System.Math.Min(((string)obj).Length - start, value)));
			}
			catch (System.Exception) {
				result = AppException.Raise("index out of bounds", 2u);
			}
		}
		else {
			result = AppException.Raise("must be non-negative", 3u);
		}
		return result;
	}

	/// <summary>
	/// Finds the first match at or after start and returns its position in the caller's origin. For
	/// "banana", "na", origin 1 and start 0, IndexOf gives 2 and the result is 3. When there is no
	/// match, IndexOf gives -1, which becomes 0 with origin 1.
	/// </summary>
	public static object mc_search(int i, object j, object k, object l) {
		int start = McdRun.values.as_string_index_a(3, i, l);
		object value = McdRun.values.as_string_a(2, k);
		object obj = McdRun.values.as_string_a(1, j);
		object result;
		try {
			int num = ((string)obj).IndexOf((string)value, start);
			result = NumVal.IntDv(RuntimeOptions.strings_indexed_from_origin ? (num + i) : num);
		}
		catch (System.Exception) {
			result = AppException.Raise("index out of bounds", 3u);
		}
		return result;
	}

	/// <summary>
	/// Converts the list to a vector, maps as_string over it and joins the parts. If a conversion
	/// throws, count_strings gives the 1-based position of the first non-string element: for ["a",
	/// "b", 3] it counts 1, 2, 3 and raises with 3.
	/// </summary>
	public static object mc_concat(object i) {
		object result;
		try {
			result = new StrVal(string.Concat((object[])MplPrelude.values.vector(MplPrelude.values.map(as_string3, MplPrelude.values.VectorFromList(i)))));
		}
		catch (System.Exception) {
			result = AppException.Raise("must be string", (uint)count_strings(1, MplPrelude.values.VectorFromList(i)));
		}
		return result;
	}

	/// <summary>Adds the number of leading string elements of the list to the given count.</summary>
	public static int count_strings(int value, object obj) {
		object val = obj;
		if (obj == null) {
			return value;
		}
		Cons cons = (Cons)val;
		// is_string returns null for a non-string, which ends the recursion. The recursion depth
		// equals the number of leading strings.
		return ((McdRun.values.is_string(cons.Field1) == null) ? true : false) ? value : count_strings(value + 1, cons.Field2);
	}

	public static object mc_strlen(object i) {
		return NumVal.IntDv(((string)McdRun.values.as_string_a(1, i)).Length);
	}

	/// <summary>
	/// A null second argument is replaced by NumVal.Zero before the call to Efi.Core.round.
	/// </summary>
	public static object mc_round(object i, object j) {
		object val = j;
		object obj = (val == null) ? NumVal.Zero : val;
		return Efi.Core.round(i, obj);
	}

	/// <summary>
	/// A null base defaults to tenValue, so mc_log(100, null) passes 10 as the base to logb.
	/// </summary>
	public static object mc_log(object i, object j) {
		object val = j;
		object obj = (val == null) ? tenValue : val;
		return Efi.Core.logb(i, obj);
	}

	public static object mc_error(object i) {
		// The message is the text "user_error", a tab, and the argument converted to a string.
		return AppException.Raise(System.String.Format("user_error\t{0}", McdRun.values.as_string_a(1, i)));
	}

	public static object mc_IsString(object i) {
		return NumVal.McdBool(((DimVal)i).IsString);
	}

	public static object mc_IsNaN(object i) {
		object val = i;
		if (val is NumVal) {
			NumVal numVal = (NumVal)val;
			// The sum of the two flags is passed to OneIfNonZero, so a NaN in either the real or the
			// imaginary part marks the value as NaN; non-numeric values are reported as not NaN.
			return NumVal.OneIfNonZero(Efi.Core.isnan(numVal.Real) + Efi.Core.isnan(numVal.Imag));
		}
		return NumVal.Zero;
	}

	public static object never(object i) {
		return AppException.Raise("invalid argument");
	}

	/// <summary>
	/// A value for which dimless returns null is never a member. Otherwise membership is decided by
	/// is_i4.
	/// </summary>
	public static object op_element_of_Z(object i) {
		object result;
		if ((McdRun.values.dimless(i) == null) ? true : false) {
			result = NumVal.Zero;
		}
		else {
			result = NumVal.OneIfNonZero(McdRun.values.is_i4(i));
		}
		return result;
	}

	/// <summary>
	/// Same rule as op_element_of_Z, with is_f8 as the deciding test.
	/// </summary>
	public static object op_element_of_R(object i) {
		object result;
		if ((McdRun.values.dimless(i) == null) ? true : false) {
			result = NumVal.Zero;
		}
		else {
			result = NumVal.OneIfNonZero(McdRun.values.is_f8(i));
		}
		return result;
	}

	/// <summary>
	/// Membership in ℚ cannot be tested, so every call raises.
	/// </summary>
	public static object op_element_of_Q(object i) {
		return AppException.Raise("symbolic operator only");
	}

	public static object mc_IsScalar(object i) {
		// Gives true only when i is a NumVal instance.
		return NumVal.McdBool(i as NumVal);
	}

	public static object mc_IsArray(object i) {
		// Any MatVal counts as an array; other values give false.
		return NumVal.McdBool(i as MatVal);
	}

	public static object mc_IsRange(object i) {
		return NumVal.McdBool(McdRun.values.is_range(i));
	}

	/// <summary>
	/// Same dimension check as the other predicates, after which membership is the mc_IsScalar
	/// test.
	/// </summary>
	public static object op_element_of_C(object i) {
		object result;
		if ((McdRun.values.dimless(i) == null) ? true : false) {
			result = NumVal.Zero;
		}
		else {
			object obj = mc_IsScalar(i);
			result = obj;
		}
		return result;
	}

	/// <summary>
	/// j is the set name. hlookup returns a Just wrapping the predicate, or null. For example,
	/// op_element_of(x, "the integers") calls op_element_of_Z7 on x. A non-string or unknown name
	/// falls back to never8.
	/// </summary>
	public static object op_element_of(object i, object j) {
		object result;
		if (((DimVal)j).IsString != null) {
			object obj = Hashtable.values.hlookup(op_element_table, McdRun.values.as_string(j));
			result = (obj != null) ? ((Just)obj).Field1 : never8;
		}
		else {
			result = never8;
		}
		object j2 = result;
		return ((Function)j2).Call_1<object, object>(i);
	}

	public static object mc_signum(object i, object j) {
		object val = j;
		// A null second argument defaults to NumVal.One before Efi.Core.signum is called.
		object obj = (val == null) ? NumVal.One : val;
		return Efi.Core.signum(i, obj);
	}

	public static object op_xor(object i, object j) {
		// Both operands are converted with with_bool, and the prelude's xor result is turned into
		// a runtime boolean.
		return NumVal.McdBool(MplPrelude.values.xor(Primitive.with_bool(i), Primitive.with_bool(j)));
	}

	public static object op_geq(object i, object j) {
		// vectorize_2_args applies the wrapped scalar comparison to the operands. The three
		// operators below follow the same pattern with their own delegates.
		return McdRun.values.vectorize_2_args(geq9, i, j);
	}

	public static object op_leq(object i, object j) {
		return McdRun.values.vectorize_2_args(leq10, i, j);
	}

	public static object op_gt(object i, object j) {
		return McdRun.values.vectorize_2_args(gt11, i, j);
	}

	public static object op_lt(object i, object j) {
		return McdRun.values.vectorize_2_args(lt12, i, j);
	}

	public static object op_and(object i, object j) {
		// with_bool returns null for false. j is only converted when i is true, and the result is
		// 1 only when both are true.
		int value = (Primitive.with_bool(i) == null) ? 0 : ((Primitive.with_bool(j) == null) ? 0 : 1);
		return NumVal.OneIfNonZero(value);
	}

	public static object op_or(object i, object j) {
		// j is only converted when i is false, so a true i alone gives 1.
		int value = (Primitive.with_bool(i) == null) ? ((Primitive.with_bool(j) == null) ? 0 : 1) : 1;
		return NumVal.OneIfNonZero(value);
	}

	public static object op_not(object i) {
		return NumVal.McdBool(MplPrelude.values.@not(Primitive.with_bool(i)));
	}
}
