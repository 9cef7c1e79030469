/*
 * Runtime helpers for a matrix-and-units calculation language: static functions that check and
 * convert dynamic values, compare them, build matrices, units and unit systems, and wrap function
 * values. Truth values follow one rule: null is false and Mpl.Run.True.singleton is true, while
 * the *_i4 helpers return 0 or 1 and the plain comparison names turn that flag into a number
 * through NumVal.OneIfNonZero. The checked conversions share one shape: an *_ma form takes an
 * error message and an argument index and calls AppException.Raise on bad input, and the _m, _a
 * and bare forms fill in a default message or index 0. The static constructor wraps a few helpers
 * as runtime function values and then calls Update, which sets the shared empty matrix, dpol and
 * the numeric constants. The classes at the end are singleton markers: argument specs read by
 * make_function, and numbered tags.
 */
using System;

namespace McdRun {

public partial class values {

  /// <summary>
  /// Runtime function of arity 2 wrapping check_real; check_real_v applies it to an argument index
  /// alone and passes the result to vectorize_1 as the function to run.
  /// </summary>
  public static object check_real0;
  /// <summary>
  /// Same pattern for check_non_negative, used by check_non_negative_v.
  /// </summary>
  public static object check_non_negative1;
  /// <summary>
  /// Two-argument function that pushes an item onto a matrix and returns what PushRaw gives back,
  /// so the foldl in fill_vector can carry it forward as the accumulator.
  /// </summary>
  public static object PushRaw2;
  public static object empty_matrix;
  /// <summary>
  /// One-argument wrapper of rv, which rmat maps over its item list before filling the matrix.
  /// </summary>
  public static object rv4;
  /// <summary>
  /// Dimension given to every number that make_number builds; Update sets it to null.
  /// </summary>
  public static object dpol;
  public static double euler_gamma;
  public static double euler_e;
  public static double pi;

/// <summary>
/// Sets the shared values; the static constructor calls it last, after the function wrappers exist,
/// and it can be called again to reset them.
/// </summary>
public static void Update () {
 // A single zero-size matrix that to_matrix hands out for every value that is not a matrix.
 empty_matrix = new Lorrevex.MatVal(0).Fix();
 dpol = null ;
 euler_gamma = 0.5772156649015329;
 euler_e = 2.718281828459045;
 pi = 3.141592653589793;
} 

/// <summary>
/// Runs once before the class is first used; the number passed to make (2 or 1) is how many
/// arguments each wrapped function takes.
/// </summary>
static values () {
 check_real0 = Mpl.Run.DelegateFunction.make(
   new Mpl.Run.F<object, int, object>(check_real), 2);
 check_non_negative1 = Mpl.Run.DelegateFunction.make(
   new Mpl.Run.F<object, int, object>(check_non_negative), 2);
 PushRaw2 = Mpl.Run.DelegateFunction.make(
   new Mpl.Run.F<Lorrevex.MatVal, Lorrevex.MatVal, object>(
     (matrix, item) => matrix.PushRaw(item)), 2);
 rv4 = Mpl.Run.DelegateFunction.make(
   new Mpl.Run.F<object, object>(rv), 1);
 Update (); }

/// <summary>
/// Returns 1 only for a NumVal whose IsPureReal is non-null; anything else gives 0, null included,
/// because the `is` test fails on null before number is touched.
/// </summary>
public static int is_f8 (object value) {
 var number = value as Lorrevex.NumVal;
 if (value is Lorrevex.NumVal) {
   return number.IsPureReal != null ? 1 : 0;
 }
 else {
   return  0;
 };
}

/// <summary>
/// Turns the 0/1 flag from is_f8 into the null/True form.
/// </summary>
public static object is_real (object value) {
 {var flag = is_f8(value);
  if (flag == 0) {
    return null ;
  }
  else return Mpl.Run.True.singleton;};
}

/// <summary>
/// A real value passes through unchanged; anything else raises "must be real" naming argIndex.
/// </summary>
public static object check_real (int argIndex, object value) {
 {var real = values.is_real(value);
  if (real != null) {
    return value;
  }
  else return Mpl.Run.AppException.Raise("must be real", (uint)argIndex);};
}

/// <summary>
/// True for anything that is not a MatVal, null included.
/// </summary>
public static object not_matrix (object value) {
 if (value is Lorrevex.MatVal) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Calls fn directly on a non-matrix argument; a matrix argument goes with fn to MatVal.vectorize,
/// which does the per-element work.
/// </summary>
public static object vectorize_1 (object fn, object arg) {
 {var scalar = values.not_matrix(arg);
  if (scalar != null) {
    var function = fn;
    return ((Mpl.Run.Function)function).Call_1<object, object>(arg);
  }
  else {
    return Lorrevex.MatVal.vectorize((Mpl.Run.Function)fn,
      new object[] { arg });
 };}
}

/// <summary>
/// Applying the two-argument check_real0 to argIndex leaves a one-argument function, so a matrix is
/// checked element by element and every error names the same argument.
/// </summary>
public static object check_real_v (int argIndex, object value) {
 return values.vectorize_1(
   ((Mpl.Run.Function)values.check_real0).Call_1<object, int>(argIndex), value);
}

/// <summary>
/// Core of every checked cast: a non-null value passes through, and null, which an `as` cast gives
/// on the wrong type, raises message at argIndex.
/// </summary>
public static object cast (object message, int argIndex, object value) {
 if (value != null) {
   return value;
 }
 else return Mpl.Run.AppException.Raise((string)message, (uint)argIndex);
}

public static object as_number_ma (object message, int argIndex, object value) {
 return values.cast(message, argIndex, value as Lorrevex.NumVal);
}

/// <summary>
/// Two stages with one message: non-numbers fail in as_number_ma, then asReal rejects numbers it
/// will not take as real.
/// </summary>
public static double as_f8_ma (object message, int argIndex, object value) {
 var number = ((Lorrevex.NumVal)(values.as_number_ma(message, argIndex, value)));
 var result = ((number).asReal((string)(message), (uint)(argIndex)));
 return result;
}

/// <summary>
/// Non-numbers and non-real numbers already fail inside as_f8_ma with this same message; the test
/// is strict, so 0 passes and -1 raises.
/// </summary>
public static object check_non_negative (int argIndex, object value) {
 var negative = (values.as_f8_ma("must be non-negative",
   argIndex, value) < 0d);
 if (negative) {
   return  Mpl.Run.AppException.Raise(
     "must be non-negative", (uint)argIndex);
 }
 else {
   return value;
 };
}

public static object check_non_negative_v (int argIndex, object value) {
 return values.vectorize_1(
   ((Mpl.Run.Function)values.check_non_negative1).Call_1<object, int>(argIndex),
   value);
}

/// <summary>
/// Errors from this form name argument 0.
/// </summary>
public static double as_f8 (object value) {
 var result = (double)(values.as_f8_ma("must be real", 0, value));
 return result;
}

/// <summary>
/// Both ends are converted to double before the range is built, so either end being non-real raises
/// "must be real".
/// </summary>
public static object forRange2 (object from, object to) {
 var range = (object)(
   Lorrevex.Iterator.forRange(values.as_f8(from), values.as_f8(to)));
 return range;
}

/// <summary>
/// unit is cast to DimVal, so any other type throws InvalidCastException; the work is done by its
/// VecCall.
/// </summary>
public static object apply_affine_unit (object value, object unit) {
 var affine = ((Lorrevex.DimVal)(unit));
 var result = affine.VecCall(value);
 return result;
}

public static double as_f8_a (int argIndex, object value) {
 var result = (double)(values.as_f8_ma("must be real", argIndex, value));
 return result;
}

/// <summary>
/// The unit's factor must be real; errors name argument 2, the unit's position.
/// </summary>
public static object multiply_by_unit (object value, object unit) {
 var factor = (double)(values.as_f8_a(2, unit));
 var result =
   Lorrevex.Utilities.Multiply(value, factor);
 return result;
}

/// <summary>
/// Scales value by the unit's real factor, then casts the product to the dimension read from the
/// unit itself; value 3 with a unit of factor 1000 gives 3000 carrying that dimension.
/// </summary>
public static object times_unit (object value, object unit) {
 var result =
   Lorrevex.DimVal.DimCast(values.multiply_by_unit(value, unit),
     Lorrevex.DimVal.DimOf(unit));
 return result;
}

/// <summary>
/// Turns basis and defaults into Unit arrays through MplPrelude vector, then replaces the group
/// member at index; returns null.
/// </summary>
public static object set_unit_system_details (object group, int index,
   object basis, object defaults) {
 var systems = (Lorrevex.UnitSystemGroup)(group);
 var basisUnits = System.Array.ConvertAll((object[])MplPrelude.values.vector(basis), u => (Lorrevex.Unit)u);
 var defaultUnits = System.Array.ConvertAll((object[])MplPrelude.values.vector(defaults), u => (Lorrevex.Unit)u);
 systems.changeMember(index, basisUnits, defaultUnits);
 return null;
}

/// <summary>
/// Writes Basis and Defaults straight onto one UnitSystem instead of going through a group.
/// </summary>
public static object set_unit_system_details_old (
   object system, object basis, object defaults) {
 var unitSystem = ((Lorrevex.UnitSystem)(system));
 unitSystem.Basis = (System.Array.ConvertAll((object[])MplPrelude.values.vector(basis), u => (Lorrevex.Unit)u));
 unitSystem.Defaults = (System.Array.ConvertAll((object[])MplPrelude.values.vector(defaults), u => (Lorrevex.Unit)u));
 return null;
}

public static object unit_system_group (object system) {
 var group = (object)(
   new Lorrevex.UnitSystemGroup((Lorrevex.UnitSystem)(system)));
 return group;
}

/// <summary>
/// fields is a positional array: 0 name, 1 id as a boxed int, 2 label, 3 basis units, 4 default
/// units.
/// </summary>
public static object unit_system (object fields) {
 var items = ((object[])(fields));
 // Unboxing needs exactly a boxed int; a boxed value of any other type throws
 // InvalidCastException.
 var id = (int)((items[1]));
 var name = ((string)(items[0]));
 var label = ((string)(items[2]));
 var basisUnits = (System.Array.ConvertAll((object[])MplPrelude.values.vector(items[3]), u => (Lorrevex.Unit)u));
 var defaultUnits = (System.Array.ConvertAll((object[])MplPrelude.values.vector(items[4]), u => (Lorrevex.Unit)u));
 var system = (object)(new Lorrevex.UnitSystem(name, (uint)id, label,
   basisUnits, defaultUnits));
 return system;
}

/// <summary>
/// fields: 0, 1 and 2 are the Unit's three strings, 3 the scale value, 4 dimension text that is
/// used only when the scale has no dimension.
/// </summary>
public static object unit (object fields) {
 var items = ((object[])(fields));
 // The dimension is read from the scale value itself.
 var dim = Lorrevex.DimVal.DimOf(
   Mpl.Run.Primitive.identity(items[3]));
 object dimText;
 if (dim == null) {
   dimText = items[4];
 }
 else {
   // When the scale carries a dimension, its text with a "V " prefix replaces items[4].
   dimText = string.Format("V {0}", dim);
 }
 // The scale must be real; errors name argument 0.
 var scale = (double)(values.as_f8(items[3]));
 var result = (object)(new Lorrevex.Unit((string)items[0], (string)items[1],
   (string)items[2], scale, (string)dimText));
 return result;
}

/// <summary>
/// The arguments are last indexes, so one is added to each to get a size: last row 2 and last
/// column 4 give room for 3 rows and 5 columns.
/// </summary>
public static object preallocate3 (object matrix, object lastRow, object lastCol) {
 var result = (object)(
   Lorrevex.MatVal.ReAlloc(matrix, ((Lorrevex.DimVal)(lastRow)).asDimlessInt() + 1, ((
   Lorrevex.DimVal)(lastCol)).asDimlessInt() + 1));
 return result;
}

/// <summary>
/// Single-size form of preallocate3, adding one to the last row index in the same way.
/// </summary>
public static object preallocate2 (object matrix, object lastRow) {
 var result = (object)(
   Lorrevex.MatVal.ReAlloc(matrix, ((Lorrevex.DimVal)(lastRow)).asDimlessInt() + 1));
 return result;
}

/// <summary>
/// Reserves capacity, pushes the argument, then SetShape1 sets the final shape of the result.
/// </summary>
public static object op_vector_arg (int capacity, object arg) {
 var matrix = Lorrevex.MatVal.reserve(capacity);
 var pushed = matrix.PushVectorArg(arg);
 var result = (object)(pushed.SetShape1());
 return result;
}

/// <summary>
/// Left fold that starts from an empty matrix reserved for capacity, pushes each item in order
/// through PushRaw2, and returns the last matrix produced.
/// </summary>
public static object fill_vector (int capacity, object items) {
 var result = MplPrelude.values.foldl(values.PushRaw2,
   Lorrevex.MatVal.reserve(capacity), items);
 return result;
}

public static object init_vector (int capacity, object items) {
 return values.fill_vector(capacity, items);
}

public static object replicateM (object value, int count) {
 return Lorrevex.MatVal.Replicate(value, count);
}

public static object as_matrix_ma (object message, int argIndex, object value) {
 return values.cast(message, argIndex, value as Lorrevex.MatVal);
}

public static object cols (object matrix) {
 var count = (((Lorrevex.MatVal)(matrix)).Cols);
 return count;
}

/// <summary>
/// Two checks with one message: the value must be a matrix, and its column count must equal 1, so
/// n×1 passes and 1×n raises.
/// </summary>
public static object as_vector_ma (object message, int argIndex, object value) {
 var matrix = values.as_matrix_ma(message, argIndex, value);
 var colCount = values.cols(matrix);
 var single = MplPrelude.values.IsEqual(colCount,
   1);
 if (single != null) {
   return matrix;
 }
 else return Mpl.Run.AppException.Raise((string)message, (uint)argIndex);
}

public static object as_vector (object value) {
 var vector = values.as_vector_ma("must be vector", 0, value);
 return vector;
}

/// <summary>
/// The vector check reports "must be vector" at argument 0; the result is whatever Push returns.
/// </summary>
public static object push (object vector, object item) {
 var matrix = ((Lorrevex.MatVal)(values.as_vector(vector)));
 var result = (object)((matrix).Push(item));
 return result;
}

/// <summary>
/// capacity must be a dimensionless integer DimVal.
/// </summary>
public static object reserve (object capacity) {
 var result = (Lorrevex.MatVal.reserve(((Lorrevex.DimVal)(capacity)).asDimlessInt()));
 return result;
}

/// <summary>
/// Calls fn directly only when neither argument is a matrix; the first test short-circuits, so a
/// matrix in the first place skips checking the second.
/// </summary>
public static object vectorize_2_args (object fn, object first, object second) {
 var scalars = (values.not_matrix(first) == null ? null
   : values.not_matrix(second));
 if (scalars != null) {
   var function = fn;
   return ((Mpl.Run.Function)function).Call_2<object, object, object>(first, second);
 }
 else {
   return Lorrevex.MatVal.vectorize((Mpl.Run.Function)fn,
     new object[] {first, second});
 };
}

/// <summary>
/// Same rule for three arguments packed in args, which needs at least three items; in the matrix
/// case the packed array itself goes to vectorize.
/// </summary>
public static object vectorize_3 (object fn, object args) {
 var items = ((object[])(args));
 var scalars = ((values.not_matrix(items[0]) == null ? null
   : values.not_matrix(items[1])) == null ? null
   : values.not_matrix(items[2]));
 if (scalars != null) {
   var function = fn;
   return ((Mpl.Run.Function)function).Call_3<object, object, object,
     object>(items[0], items[1], items[2]);
 }
 else {
   return Lorrevex.MatVal.vectorize((Mpl.Run.Function)fn, (object[])args);
 };
}

/// <summary>
/// Two-argument form of vectorize_3, with the arguments packed in args.
/// </summary>
public static object vectorize_2 (object fn, object args) {
 var items = ((object[])(args));
 var scalars = (values.not_matrix(items[0]) == null ? null
   : values.not_matrix(items[1]));
 if (scalars != null) {
   var function = fn;
   return ((Mpl.Run.Function)function).Call_2<object, object, object>(items[0],
     items[1]);
 }
 else {
   return Lorrevex.MatVal.vectorize((Mpl.Run.Function)fn, (object[])args);
 };
}

/// <summary>
/// A checked cast throws OverflowException for NaN, infinities and values outside int range, which
/// the catch turns into false; 4.0 gives True, 4.5 casts to 4 and gives null, 1e12 gives null.
/// </summary>
public static object is_integral (double value) {
 try {
   var integral = (value == checked((int)value));
   if (integral) {
     return Mpl.Run.True.singleton;
   }
   else {
     return  null;
   };
 }
 catch (System.Exception) {
   return  null;
 };
}

public static object as_matrix (object value) {
 var matrix = values.cast("must be matrix", 0, value as Lorrevex.MatVal
   );
 return matrix;
}

/// <summary>
/// The index must be a dimensionless integer; which row a given number picks is up to MatVal.Row.
/// </summary>
public static object getrow (object matrix, object index) {
 var checkedMatrix = ((Lorrevex.MatVal)(values.as_matrix(matrix)));
 var row = ((Lorrevex.DimVal)(index)).asDimlessInt();
 var result = (object)(checkedMatrix.Row(row));
 return result;
}

public static object getcol (object matrix, object index) {
 var checkedMatrix = ((Lorrevex.MatVal)(values.as_matrix(matrix)));
 var col = ((Lorrevex.DimVal)(index)).asDimlessInt();
 var result = (object)(checkedMatrix.Column(col));
 return result;
}

/// <summary>
/// Anything that isn't a MatVal, null included, becomes the shared empty_matrix, so set_1 and set_2
/// can write into a value that is not yet a matrix.
/// </summary>
public static object to_matrix (object value) {
 var matrix = (object)(value as Lorrevex.MatVal);
 if (matrix != null) {
   return matrix;
 }
 else return values.empty_matrix;
}

/// <summary>
/// Returns whatever mcd_set_2 returns, not target itself.
/// </summary>
public static object set_2 (object matrix, object row, object col,
   object value) {
 var target = ((Lorrevex.MatVal)(values.to_matrix(matrix)));
 var rowIndex = ((Lorrevex.DimVal)(row)).asDimlessInt();
 var colIndex = ((Lorrevex.DimVal)(col)).asDimlessInt();
 var result = (object)(target.mcd_set_2(rowIndex, colIndex, value));
 return result;
}

/// <summary>
/// Same body as get_2; the source is cast to DimVal, not MatVal.
/// </summary>
public static object sym_get_2 (object matrix, object row, object col) {
 var source = ((Lorrevex.DimVal)(matrix));
 var rowIndex = (((Lorrevex.DimVal)(row)).asDimlessInt());
 var colIndex = (((Lorrevex.DimVal)(col)).asDimlessInt());
 var result = source.matrix_get_2(rowIndex, colIndex);
 return result;
}

public static object get_2 (object matrix, object row, object col) {
 var source = ((Lorrevex.DimVal)(matrix));
 var rowIndex = (((Lorrevex.DimVal)(row)).asDimlessInt());
 var colIndex = (((Lorrevex.DimVal)(col)).asDimlessInt());
 var result = source.matrix_get_2(rowIndex, colIndex);
 return result;
}

/// <summary>
/// One-index form of set_2, going through to_matrix the same way.
/// </summary>
public static object set_1 (object matrix, object index, object value) {
 var target = ((Lorrevex.MatVal)(values.to_matrix(matrix)));
 var position = ((Lorrevex.DimVal)(index)).asDimlessInt();
 var result = (object)(target.mcd_set_1(position, value));
 return result;
}

public static object sym_get_1 (object matrix, object index) {
 var source = ((Lorrevex.DimVal)(matrix));
 var position = (((Lorrevex.DimVal)(index)).asDimlessInt());
 var result = source.matrix_get_1(position);
 return result;
}

public static object get_1 (object matrix, object index) {
 var source = ((Lorrevex.DimVal)(matrix));
 var position = (((Lorrevex.DimVal)(index)).asDimlessInt());
 var result = source.matrix_get_1(position);
 return result;
}

/// <summary>
/// Fills a vector of rows*cols items, then reshapes it; 2 and 3 reserve 6 slots and give a 2×3
/// matrix.
/// </summary>
public static object fill_array (int rows, int cols, object items) {
 var vector = ((Lorrevex.MatVal)(values.fill_vector(rows * cols, items)));
 var result = (object)((vector).Reshape(rows, cols));
 return result;
}

public static object init_array (int rows, int cols, object items) {
 return values.fill_array(rows, cols, items);
}

/// <summary>
/// value must be a boxed double; unboxing a boxed int throws InvalidCastException.
/// </summary>
public static object rv (object value) {
 var real = (((double)(value)));
 var result = (object)(Lorrevex.NumVal.RealDv(real));
 return result;
}

/// <summary>
/// Columns are length divided by rowCount, and multiplying back catches uneven lists: 6 items over
/// 2 rows give 3 columns and 2*3 = 6 is accepted, while 7 items give 3 columns and 6 ≠ 7 raises
/// "bad matrix list length".
/// </summary>
public static object rmat (object rowCount, object items) {
 var length = MplPrelude.values.length(items);
 var colCount = MplPrelude.values.QuotientInts(length,
   rowCount);
 var product = MplPrelude.values.MultiplyInts(rowCount,
   colCount);
 var matches = MplPrelude.values.IsEqual(product,
   length);
 if (matches != null) {
   // rowCount and colCount must be boxed ints at this point.
   var rows = (int)((rowCount));
   var cols = (int)((colCount));
   // Every item goes through rv first, so each must be a boxed double.
   var result = values.init_array(rows, cols,
     MplPrelude.values.map(values.rv4, items));
   return result;
 }
 else return Mpl.Run.AppException.Raise("bad matrix list length");
}

/// <summary>
/// Uses the whole length as the row count, which leaves one column: 4 items give 4×1.
/// </summary>
public static object rvec (object items) {
 var length = MplPrelude.values.length(items);
 var result = values.rmat(length, items);
 return result;
}

/// <summary>
/// value must be a DimVal; asDimlessInt does the check and raises with message and argIndex.
/// </summary>
public static int as_i4_ma (object message, int argIndex, object value) {
 var dimVal = ((Lorrevex.DimVal)(value));
 var result = (dimVal.asDimlessInt((string)(message), (uint)(argIndex)));
 return result;
}

public static int as_i4_a (int argIndex, object value) {
 var result = values.as_i4_ma("must be integer", argIndex, value);
 return result;
}

/// <summary>
/// When RuntimeOptions.strings_indexed_from_origin is false the index is returned unchanged; when
/// true it is shifted down by origin, so index 1 with origin 1 gives 0.
/// </summary>
public static int as_string_index_a (int argIndex, int origin, object value) {
 var index = values.as_i4_a(argIndex, value);
 var fromOrigin = Lorrevex.RuntimeOptions.strings_indexed_from_origin;
 if (!fromOrigin) {
   return index;
 }
 else {
 var shifted = index - origin;
 return shifted;};
}

/// <summary>
/// Returns the RngVal or null, with no conversion, unlike as_range_ma.
/// </summary>
public static object is_range (object value) {
 var range = (object)(value as Lorrevex.RngVal);
 return range;
}

/// <summary>
/// Conversion and error raising are done by DimVal.asRange.
/// </summary>
public static object as_range_ma (object message, int argIndex, object value) {
 var dimVal = ((Lorrevex.DimVal)(value));
 var range = (object)(dimVal.asRange((string)message, (uint)argIndex));
 return range;
}

public static object as_range_m (object message, object value) {
 var range = values.as_range_ma(message, 0, value);
 return range;
}

public static object as_range_a (int argIndex, object value) {
 var range = values.as_range_ma("must be range", argIndex, value);
 return range;
}

/// <summary>
/// The matrix check and the IsRealVector check raise with the same message and index.
/// </summary>
public static object as_real_vector_ma (object message, int argIndex, object value) {
 var matrix = values.as_matrix_ma(message, argIndex, value);
 var isRealVector = ((((Lorrevex.MatVal)(matrix))).IsRealVector);
 if (isRealVector) {
   return matrix;
 }
 else return Mpl.Run.AppException.Raise((string)message, (uint)argIndex);
}

public static object as_real_vector_m (object message, object value) {
 var vector = values.as_real_vector_ma(message, 0, value);
 return vector;
}

public static object as_real_vector_a (int argIndex, object value) {
 var vector = values.as_real_vector_ma(
   "must be real vector", argIndex, value);
 return vector;
}

public static object as_real_vector (object value) {
 var vector = values.as_real_vector_ma(
   "must be real vector", 0, value);
 return vector;
}

public static object as_vector_m (object message, object value) {
 var vector = values.as_vector_ma(message, 0, value);
 return vector;
}

public static object as_vector_a (int argIndex, object value) {
 var vector = values.as_vector_ma("must be vector", argIndex,
   value);
 return vector;
}

/// <summary>
/// Boxes the int for callers that take object.
/// </summary>
public static object as_int_ma (object message, int argIndex, object value) {
 var result = (object)(values.as_i4_ma(message, argIndex, value));
 return result;
}

public static int as_i4_m (object message, object value) {
 var result = values.as_i4_ma(message, 0, value);
 return result;
}

public static object as_int_m (object message, object value) {
 var result = (object)(values.as_i4_m(message, value));
 return result;
}

public static object as_int_a (int argIndex, object value) {
 var result = (object)(values.as_i4_a(argIndex, value));
 return result;
}

/// <summary>
/// No message or index is passed, unlike as_i4_ma.
/// </summary>
public static object as_int (object value) {
 var result = (object)(((Lorrevex.DimVal)(value)).asDimlessInt());
 return result;
}

/// <summary>
/// Non-NumVal values and null give 0; a NumVal gives its IsInt unchanged.
/// </summary>
public static int is_i4 (object value) {
 var number = value as Lorrevex.NumVal;
 if (value is Lorrevex.NumVal) {
   var result = (number.IsInt);
   return result;
 }
 else {
 return 0;};
}

public static object is_int (object value) {
 var flag = values.is_i4(value);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

public static object as_real_ma (object message, int argIndex, object value) {
 var result = (object)(values.as_f8_ma(message, argIndex, value));
 return result;
}

public static double as_f8_m (object message, object value) {
 var result = (double)(values.as_f8_ma(message, 0, value));
 return result;
}

public static object as_real_m (object message, object value) {
 var result = (object)(values.as_f8_m(message, value));
 return result;
}

public static object as_real_a (int argIndex, object value) {
 var result = (object)(values.as_f8_a(argIndex, value));
 return result;
}

public static object as_real (object value) {
 var result = (object)(values.as_f8(value));
 return result;
}

public static object as_string_ma (object message, int argIndex, object value) {
 var result = (object)(((Lorrevex.DimVal)(value)).asString((string)(message),
   (uint)(argIndex)));
 return result;
}

public static object as_string_m (object message, object value) {
 var result = values.as_string_ma(message, 0, value);
 return result;
}

public static object as_string_a (int argIndex, object value) {
 var result = values.as_string_ma("must be string", argIndex, value);
 return result;
}

public static object as_string (object value) {
 var result = values.as_string_ma("must be string", 0, value);
 return result;
}

/// <summary>
/// Returns IsString boxed rather than the null/True form; value must be a DimVal.
/// </summary>
public static object is_string (object value) {
 var result = (object)(((Lorrevex.DimVal)(value)).IsString);
 return result;
}

public static object as_matrix_m (object message, object value) {
 var matrix = values.cast(message, 0, value as Lorrevex.MatVal);
 return matrix;
}

public static object as_matrix_a (int argIndex, object value) {
 var matrix = values.cast("must be matrix", argIndex, value as
   Lorrevex.MatVal);
 return matrix;
}

/// <summary>
/// Returns the value itself or null, which the null/True rule reads as true or false.
/// </summary>
public static object is_matrix (object value) {
 var matrix = (object)(value as Lorrevex.MatVal);
 return matrix;
}

/// <summary>
/// Returns the matrix when it has one column, or null.
/// </summary>
public static object is_vector (object value) {
 // The `as` cast turns non-matrices and null into null before IsVector is read.
 var matrix = value as Lorrevex.MatVal;
 return (matrix != null && matrix.IsVector) ? matrix : null;
}

public static object as_number_m (object message, object value) {
 var number = values.cast(message, 0, value as Lorrevex.NumVal);
 return number;
}

public static object as_number_a (int argIndex, object value) {
 var number = values.cast("must be scalar", argIndex, value as
   Lorrevex.NumVal);
 return number;
}

public static object as_number (object value) {
 var number = values.cast("must be scalar", 0, value as
   Lorrevex.NumVal);
 return number;
}

public static object is_number (object value) {
 var number = (object)(value as Lorrevex.NumVal);
 return number;
}

/// <summary>
/// Conversion and the error at argIndex are done by DimVal.asFunction.
/// </summary>
public static object as_function_a (int argIndex, object value) {
 var function = (object)(((Lorrevex.DimVal)(value)).asFunction((uint)argIndex));
 return function;
}

public static object rows (object matrix) {
 var count = (((Lorrevex.MatVal)(matrix)).Rows);
 return count;
}

/// <summary>
/// Returns the part as a boxed double.
/// </summary>
public static object imag (object number) {
 var part = (double)((((Lorrevex.NumVal)(number)).Imag));
 return part;
}

public static object real (object number) {
 var part = (double)((((Lorrevex.NumVal)(number)).Real));
 return part;
}

/// <summary>
/// Numbers compare through NumVal.GreaterEqThan and strings by ordinal order of Field1; mixed
/// types, and anything else, fall through to raising "incomparable".
/// </summary>
public static int geq_i4 (object left, object right) {
 if (left is Lorrevex.NumVal) {
   if (right is Lorrevex.NumVal) {
     return (Lorrevex.NumVal.GreaterEqThan((Lorrevex.NumVal)left, (Lorrevex.NumVal)right)
       ? 1 : 0);
   }
 }
 else if (left is Lorrevex.StrVal) {
   if (right is Lorrevex.StrVal) {
     // Ordinal "less than" flipped with ^ 1 gives "greater or equal": "b" against "a" compares
     // above 0, so 0 ^ 1 = 1, and equal strings also give 1.
     return (string.CompareOrdinal(((Lorrevex.StrVal)left).Field1,
       ((Lorrevex.StrVal)right).Field1) < 0 ? 1 : 0) ^ 1;
   }
 }
 return (int)Mpl.Run.AppException.Raise("incomparable");
}

/// <summary>
/// Numeric 1 or 0 result built by OneIfNonZero.
/// </summary>
public static object geq (object left, object right) {
 var flag = values.geq_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object geq_b (object left, object right) {
 var flag = values.geq_i4(left, right);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Mirror of geq_i4 using LessEqThan.
/// </summary>
public static int leq_i4 (object left, object right) {
 if (left is Lorrevex.NumVal) {
   if (right is Lorrevex.NumVal) {
     return (Lorrevex.NumVal.LessEqThan((Lorrevex.NumVal)left, (Lorrevex.NumVal)right)
       ? 1 : 0);
   }
 }
 else if (left is Lorrevex.StrVal) {
   if (right is Lorrevex.StrVal) {
     // Flipping "greater than" gives "less or equal": "a" against "b" gives 0 ^ 1 = 1.
     return (string.CompareOrdinal(((Lorrevex.StrVal)left).Field1,
       ((Lorrevex.StrVal)right).Field1) > 0 ? 1 : 0) ^ 1;
   }
 }
 return (int)Mpl.Run.AppException.Raise("incomparable");
}

public static object leq (object left, object right) {
 var flag = values.leq_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object leq_b (object left, object right) {
 var flag = values.leq_i4(left, right);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Uses the Equals of left's runtime type, so equality follows that type's rules.
/// </summary>
public static int neq_i4 (object left, object right) {
 var equal = left.Equals(right);
 if (!equal) {
   return 1;
 }
 else {
 return 0;};
}

/// <summary>
/// op_neq and neq have the same body.
/// </summary>
public static object op_neq (object left, object right) {
 var flag = values.neq_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object neq (object left, object right) {
 var flag = values.neq_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object neq_b (object left, object right) {
 var flag = values.neq_i4(left, right);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Strict order; for strings the result is 1 only when CompareOrdinal is positive.
/// </summary>
public static int gt_i4 (object left, object right) {
 if (left is Lorrevex.NumVal) {
   if (right is Lorrevex.NumVal) {
     return (Lorrevex.NumVal.GreaterThan((Lorrevex.NumVal)left, (Lorrevex.NumVal)right)
       ? 1 : 0);
   }
 }
 else if (left is Lorrevex.StrVal) {
   if (right is Lorrevex.StrVal) {
     return (string.CompareOrdinal(((Lorrevex.StrVal)left).Field1,
       ((Lorrevex.StrVal)right).Field1) > 0 ? 1 : 0);
   }
 }
 return (int)Mpl.Run.AppException.Raise("incomparable");
}

public static object gt (object left, object right) {
 var flag = values.gt_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

/// <summary>
/// Strict less-than, string result 1 only when CompareOrdinal is negative.
/// </summary>
public static int lt_i4 (object left, object right) {
 if (left is Lorrevex.NumVal) {
   if (right is Lorrevex.NumVal) {
     return (Lorrevex.NumVal.LessThan((Lorrevex.NumVal)left, (Lorrevex.NumVal)right)
       ? 1 : 0);
   }
 }
 else if (left is Lorrevex.StrVal) {
   if (right is Lorrevex.StrVal) {
     return (string.CompareOrdinal(((Lorrevex.StrVal)left).Field1,
       ((Lorrevex.StrVal)right).Field1) < 0 ? 1 : 0);
   }
 }
 return (int)Mpl.Run.AppException.Raise("incomparable");
}

public static object lt (object left, object right) {
 var flag = values.lt_i4(left, right);
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

/// <summary>
/// op_eq and eq have the same body; the number comes from OneIfNonZero.
/// </summary>
public static object op_eq (object left, object right) {
 var equal = left.Equals(right);
 var flag = equal ? 1 : 0;
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object eq (object left, object right) {
 var equal = left.Equals(right);
 var flag = equal ? 1 : 0;
 var result = (object)(Lorrevex.NumVal.OneIfNonZero(flag));
 return result;
}

public static object gt_b (object left, object right) {
 var flag = values.gt_i4(left, right);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

public static object lt_b (object left, object right) {
 var flag = values.lt_i4(left, right);
 if (flag == 0) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

public static object eq_b (object left, object right) {
 var equal = left.Equals(right);
 if (!equal) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Turns the null/True form into an int flag: null gives 0, any other value 1.
/// </summary>
public static int bi (object value) {
 if (value == null) {
   return 0;
 };
 return 1;
}

/// <summary>
/// Both parts are unboxed as double; builds through NumDv and not through make_number, so dpol is
/// not used.
/// </summary>
public static object rrv (object re, object im) {
 var realPart = (double)(re);
 var imagPart = (double)(im);
 var result = (object)(Lorrevex.NumVal.NumDv(realPart, imagPart));
 return result;
}

/// <summary>
/// value must be a boxed int.
/// </summary>
public static object iv (object value) {
 var integer = (int)((value));
 var result = (object)(Lorrevex.NumVal.IntDv(integer));
 return result;
}

/// <summary>
/// dim must be a Lorrevex.Dim, or the cast throws.
/// </summary>
public static object is_dim_of (object value, object dim) {
 var matches = Lorrevex.DimVal.IsDimOf(value, (Lorrevex.Dim)(dim));
 if (!matches) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Dimensionless means having the dimension Dim.identity.
/// </summary>
public static object dimless (object value) {
 var result = values.is_dim_of(value, Lorrevex.Dim.identity);
 return result;
}

public static object is_uniform (object matrix) {
 var uniform = (((Lorrevex.MatVal)(matrix)).IsUniform);
 if (!uniform) {
   return null ;
 }
 else return Mpl.Run.True.singleton;
}

/// <summary>
/// Values that are not matrices count as uniform; matrices defer to IsUniform.
/// </summary>
public static object duniform (object value) {
 var matrix = value as Lorrevex.MatVal;
 if (value is Lorrevex.MatVal) {
   var result = values.is_uniform(matrix);
   return result;
 }
 else return Mpl.Run.True.singleton;
}

public static object dstrip (object value) {
 var result = Lorrevex.DimVal.DimCast(value, Lorrevex.Dim.identity);
 return result;
}

/// <summary>
/// Parses the dimension text, then casts value to it.
/// </summary>
public static object dnum (object value, object dimText) {
 var dim = Lorrevex.Dim.Parse((string)dimText);
 var result = Lorrevex.DimVal.DimCast(value, dim);
 return result;
}

/// <summary>
/// Every number built here gets dpol as its dimension, so a change to dpol changes what later calls
/// produce.
/// </summary>
public static object make_number (double re, double im) {
 var result = (object)(new Lorrevex.NumVal(re, im, (Lorrevex.Dim)dpol));
 return result;
}

/// <summary>
/// Imaginary part is zero; the int widens to double.
/// </summary>
public static object make_number_i4 (int value) {
 var result = values.make_number(value, 0d);
 return result;
}

public static object make_number_f8 (double value) {
 var result = values.make_number(value, 0d);
 return result;
}

/// <summary>
/// value must be a boxed double; goes through make_number and so takes dpol.
/// </summary>
public static object srv (object value) {
 var real = (((double)(value)));
 var result = values.make_number_f8(real);
 return result;
}

public static object srrv (object re, object im) {
 var realPart = (((double)(re)));
 var imagPart = (((double)(im)));
 var result = values.make_number(realPart, imagPart);
 return result;
}

/// <summary>
/// The fn argument is blamed first: a non-function fn raises at argument 1, a function fn with a
/// non-function inverse raises at argument 2. Success returns a two-item array of fn and what
/// DeclareInverse returns.
/// </summary>
public static object op_declare_inverse (object fn, object inverse) {
 var function = (object)(fn as Mpl.Run.Function);
 if (inverse is Mpl.Run.Function) {
   if (function != null) {
     var result = (object)(new object[] {fn, ((Mpl.Run.Function)fn).
       DeclareInverse((Mpl.Run.Function)(inverse))});
     return result;
   }
   return Mpl.Run.AppException.Raise("must be function", 1u);
 }
 if (function == null) {
   return Mpl.Run.AppException.Raise("must be function", 1u);
 }
 return Mpl.Run.AppException.Raise("must be function", 2u);
}

/// <summary>
/// Non-functions raise "must be function" at argument 1.
/// </summary>
public static object op_inverse_function (object fn) {
 var function = fn as Mpl.Run.Function;
 if (fn is Mpl.Run.Function) {
   var result = (object)(function.InverseFunction);
   return  result;
 }
 else return Mpl.Run.AppException.Raise("must be function", 1u);
}

/// <summary>
/// Unchecked form: the casts throw InvalidCastException on non-functions instead of raising.
/// </summary>
public static object declare_inverse (object fn, object inverse) {
 var function = ((Mpl.Run.Function)(fn));
 var declared = (object)(function.DeclareInverse((Mpl.Run.Function)(inverse)));
 var result = (object)(new object[] {fn, declared});
 return result;
}

/// <summary>
/// Always raises "bad_syntax" at argument 1.
/// </summary>
public static object op_apply0 (object value) {
 return Mpl.Run.AppException.Raise("bad_syntax", 1u);
}

/// <summary>
/// Only options reaches OptFunc; the OptFunc result is returned.
/// </summary>
public static object dyn_optfunc (object fn, object options, object extra) {
 var function = ((Mpl.Run.Function)(fn));
 var result = (object)(function.OptFunc(options));
 return result;
}

/// <summary>
/// Mode 0 returns the built function as is; any other mode also applies IgnoreVectorization.
/// varfunc and stdfunc use the same mode rule.
/// </summary>
public static object optfunc (int mode, object fn, object options, object extra) {
 if (mode == 0) {
   return values.dyn_optfunc(fn, options, extra);
 }
 var function = ((Mpl.Run.Function)(values.dyn_optfunc(fn, options, extra)));
 var result = ((function).IgnoreVectorization());
 return result;
}

public static object varfunc (int mode, object fn) {
 if (mode == 0) {
   // Wraps fn in Fn_varargs.
   return new Mpl.Run.Fn_varargs((Mpl.Run.Function)fn);
 }
 var function = ((Mpl.Run.Function)(new Mpl.Run.Fn_varargs((Mpl.Run.Function)fn)));
 var result = ((function).IgnoreVectorization());
 return result;
}

public static object stdfunc (int mode, object fn) {
 if (mode == 0) {
   // fn is returned without even a cast in mode 0.
   return fn;
 }
 var function = ((Mpl.Run.Function)(fn));
 var result = (object)(function.IgnoreVectorization());
 return result;
}

/// <summary>
/// Builds the function value for an argument spec: StdArgs keeps impl as it is, OptArgs(min, max)
/// lets it be called with min to max arguments, and VarArgs passes all arguments as one vector.
/// </summary>
public static object make_function (object spec, object impl) {
 // Specs other than OptArgs and VarArgs, StdArgs included, fall through to stdfunc; mode 0 is
 // passed, so IgnoreVectorization is never applied here.
 var options = spec as OptArgs;
 if (options != null) {
   return values.optfunc(0, impl, options.Field1, options.Field2);
 }
 if (spec is VarArgs) {
   return values.varfunc(0, impl);
 }
 return values.stdfunc(0, impl);
}

/// <summary>
/// A null ignoreVectorization keeps the function as built; any non-null value applies
/// IgnoreVectorization on top.
/// </summary>
public static object make_vfunction (object ignoreVectorization, object spec,
   object impl) {
 var created = values.make_function(spec, impl);
 if (ignoreVectorization == null) {
   return created;
 }
 else {
 var function = ((Mpl.Run.Function)(created));
 var result = (object)(function.IgnoreVectorization());
 return result;};
}

/// <summary>
/// When isFree is null, Premium is applied to the built function; a non-null isFree returns it as
/// built.
/// </summary>
public static object userfunc (object isFree, object ignoreVectorization,
   object spec, object impl) {
 if (isFree == null) {
   var function = ((Mpl.Run.Function)(values.make_vfunction(ignoreVectorization,
     spec, impl)));
   var result = (object)(function.Premium());
   return result;
 }
 else {
 var created = values.make_vfunction(ignoreVectorization, spec, impl);
 return created;};
}

/// <summary>
/// menu is not read; the result is exactly that of userfunc.
/// </summary>
public static object menufunc (object menu, object isFree, object ignoreVectorization,
   object spec, object impl) {
 var result = values.userfunc(isFree, ignoreVectorization, spec, impl);
 return result;
}
}

public class StdArgs {
 /// <summary>
 /// Shared instance built by the static constructor.
 /// </summary>
 public static StdArgs singleton;
public override string ToString() {
 return "StdArgs";
 }
static StdArgs () {
 singleton = new StdArgs(); }}

/// <summary>
/// Holds two values; make_function passes Field1 to optfunc as options and Field2 as extra.
/// </summary>
public class OptArgs {
 public object Field1;
 public object Field2;
public OptArgs (object l, object m) {
 Field1 = l;
 Field2 = m; }

/// <summary>
/// Joins "(OptArgs ", Field1, " ", Field2 and ")" through two MplConcat3 calls.
/// </summary>
public override string ToString() {
 {var head = (object)(Mpl.Run.DynamicType.MplConcat3(
   "(OptArgs ", Field1, " "));
  var text = (object)(Mpl.Run.DynamicType.MplConcat3(head, Field2,
    ")"));
  return (string)(text);};
} }

/// <summary>
/// Marker singleton that makes make_function choose varfunc.
/// </summary>
public class VarArgs {
 public static VarArgs singleton;
public override string ToString() {
 return "VarArgs";
 }
static VarArgs () {
 singleton = new VarArgs(); }}

/// <summary>
/// Tag with code 0; each tag class below follows the same pattern, one singleton built in its
/// static constructor, its own code passed to Tag, and ToString giving the class name.
/// </summary>
public class Undocumented:  Mpl.Run.Tag {
 public static Undocumented singleton; public Undocumented () : base(
   0) { }

public override string ToString() {
 return "Undocumented";
 }
static Undocumented () {
 singleton = new Undocumented(); }}

/// <summary>
/// Tag code 1.
/// </summary>
public class Deprecated:  Mpl.Run.Tag {
 public static Deprecated singleton; public Deprecated () : base(
   1) { }

public override string ToString() {
 return "Deprecated";
 }
static Deprecated () {
 singleton = new Deprecated(); }}

/// <summary>
/// Tag code 2.
/// </summary>
public class DevOnly:  Mpl.Run.Tag {
 public static DevOnly singleton; public DevOnly () : base(
   2) { }

public override string ToString() {
 return "DevOnly";
 }
static DevOnly () {
 singleton = new DevOnly(); }}

/// <summary>
/// Tag code 3.
/// </summary>
public class Plotting:  Mpl.Run.Tag {
 public static Plotting singleton; public Plotting () : base(
   3) { }

public override string ToString() {
 return "Plotting";
 }
static Plotting () {
 singleton = new Plotting(); }}

/// <summary>
/// Tag code 4; codes keep rising by one, class by class.
/// </summary>
public class BesselFns:  Mpl.Run.Tag {
 public static BesselFns singleton; public BesselFns () : base(
   4) { }

public override string ToString() {
 return "BesselFns";
 }
static BesselFns () {
 singleton = new BesselFns(); }}

public class ComplexNumbersFns:  Mpl.Run.Tag {
 public static ComplexNumbersFns singleton; public ComplexNumbersFns ()
    : base(5) { }

public override string ToString() {
 return "ComplexNumbersFns";
 }
static ComplexNumbersFns () {
 singleton = new ComplexNumbersFns(); }}

public class CurveFittingFns:  Mpl.Run.Tag {
 public static CurveFittingFns singleton; public CurveFittingFns ()
    : base(6) { }

public override string ToString() {
 return "CurveFittingFns";
 }
static CurveFittingFns () {
 singleton = new CurveFittingFns(); }}

public class DataAnalysisFns:  Mpl.Run.Tag {
 public static DataAnalysisFns singleton; public DataAnalysisFns ()
    : base(7) { }

public override string ToString() {
 return "DataAnalysisFns";
 }
static DataAnalysisFns () {
 singleton = new DataAnalysisFns(); }}

/// <summary>
/// Tag code 8.
/// </summary>
public class DOEFns:  Mpl.Run.Tag {
 public static DOEFns singleton; public DOEFns () : base(
   8) { }

public override string ToString() {
 return "DOEFns";
 }
static DOEFns () {
 singleton = new DOEFns(); }}

public class DiffEqFns:  Mpl.Run.Tag {
 public static DiffEqFns singleton; public DiffEqFns () : base(
   9) { }

public override string ToString() {
 return "DiffEqFns";
 }
static DiffEqFns () {
 singleton = new DiffEqFns(); }}

public class ExpTypeFns:  Mpl.Run.Tag {
 public static ExpTypeFns singleton; public ExpTypeFns () : base(
   10) { }

public override string ToString() {
 return "ExpTypeFns";
 }
static ExpTypeFns () {
 singleton = new ExpTypeFns(); }}

public class FileFns:  Mpl.Run.Tag {
 public static FileFns singleton; public FileFns () : base(
   11) { }

public override string ToString() {
 return "FileFns";
 }
static FileFns () {
 singleton = new FileFns(); }}

public class FinanceFns:  Mpl.Run.Tag {
 public static FinanceFns singleton; public FinanceFns () : base(
   12) { }

public override string ToString() {
 return "FinanceFns";
 }
static FinanceFns () {
 singleton = new FinanceFns(); }}

/// <summary>
/// Tag code 13.
/// </summary>
public class FourierTransformFns:  Mpl.Run.Tag {
 public static FourierTransformFns singleton; public FourierTransformFns ()
    : base(13) { }

public override string ToString() {
 return "FourierTransformFns";
 }
static FourierTransformFns () {
 singleton = new FourierTransformFns(); }}

public class GraphingFns:  Mpl.Run.Tag {
 public static GraphingFns singleton; public GraphingFns () : base(
   14) { }

public override string ToString() {
 return "GraphingFns";
 }
static GraphingFns () {
 singleton = new GraphingFns(); }}

public class HyperbolicFns:  Mpl.Run.Tag {
 public static HyperbolicFns singleton; public HyperbolicFns () : base(
   15) { }

public override string ToString() {
 return "HyperbolicFns";
 }
static HyperbolicFns () {
 singleton = new HyperbolicFns(); }}

public class ImageFns:  Mpl.Run.Tag {
 public static ImageFns singleton; public ImageFns () : base(
   16) { }

public override string ToString() {
 return "ImageFns";
 }
static ImageFns () {
 singleton = new ImageFns(); }}

/// <summary>
/// Tag code 17, the last in this set.
/// </summary>
public class InterpolationFns:  Mpl.Run.Tag {
 public static InterpolationFns singleton; public InterpolationFns ()
    : base(17) { }

public override string ToString() {
 return "InterpolationFns";
 }
static InterpolationFns () {
 singleton = new InterpolationFns(); }}
}
