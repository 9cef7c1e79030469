/*
 * Builds the table of runtime primitives used when generating code. Each entry pairs a name with
 * one way to produce it: an IL opcode sequence, a Code tree, a MethodInfo, or a foreign method
 * signature string. The static constructor fills m_primitive, and an entry's position in that
 * array is the int the Call overloads take, so reordering entries changes what each index means.
 * Most entries also resolve a same-named public static method on this class through reflection, so
 * the primitive can be invoked directly. Methods meant only for inlining throw AppException when
 * called.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Mpl.Run
{
  public class Primitive
  {
    /// <summary>
    /// Indexed by the prim argument of Call; positions follow the order of the initializer in the
    /// static constructor.
    /// </summary>
    public static Primitive[] m_primitive;
    /// <summary>
    /// Kept apart because stelem_vec takes its value first, then the array and index, unlike the
    /// other store primitives.
    /// </summary>
    public static MethodInfo m_stelem_vec;
    public string m_name;
    /// <summary>
    /// Instructions emitted in place of a call; an empty array, as for identity and seq_void, emits
    /// nothing.
    /// </summary>
    public OpCode[] m_opcodes;
    public Code m_code;
    public MethodInfo m_method;
    /// <summary>
    /// Signature text of a method outside this class: an optional bracketed assembly name, then a
    /// type and member, with a leading instance keyword for instance methods.
    /// </summary>
    public String m_foreign;

    /// <summary>
    /// An entry is an opcode primitive only when it has no Code tree, and a method primitive only
    /// when it has neither opcodes nor Code. Foreign entries always have a null m_method.
    /// </summary>
    public bool IsOpCodePrimitive() { return m_code == null && m_opcodes != null; }
    public bool IsCodePrimitive() { return m_code != null; }
    public bool IsMethodPrimitive() { return m_method != null && m_code == null && m_opcodes == null; }
    public bool IsForeignPrimitive() { return m_foreign != null; }

    /// <summary>
    /// Invokes the entry's static method by reflection with boxed arguments, so it works only for
    /// entries whose m_method is non-null, which excludes every foreign entry. The typed overloads
    /// unbox the result, so the method must return exactly that type.
    /// </summary>
    public static object Call(int prim, object x) {
      return m_primitive[prim].m_method.Invoke(null, new object[]{x});
    }
    public static object Call(int prim, object x, object y) {
      return m_primitive[prim].m_method.Invoke(null, new object[]{x,y});
    }
    public static object Call(int prim, object x, object y, object z) {
      return m_primitive[prim].m_method.Invoke(null, new object[]{x,y,z});
    }
    public static int Call(int prim, int x) {
      return (int)m_primitive[prim].m_method.Invoke(null, new object[]{x});
    }
    public static int Call(int prim, int x, int y) {
      return (int)m_primitive[prim].m_method.Invoke(null, new object[]{x,y});
    }
    public static double Call(int prim, double x) {
      return (double)m_primitive[prim].m_method.Invoke(null, new object[]{x});
    }
    public static double Call(int prim, double x, double y) {
      return (double)m_primitive[prim].m_method.Invoke(null, new object[]{x,y});
    }
    /// <summary>
    /// Named Call_c because Call(int, double) already exists returning double and C# cannot
    /// overload on return type alone; this one returns int, as conv_i4 does.
    /// </summary>
    public static int Call_c(int prim, double x) {
      return (int)m_primitive[prim].m_method.Invoke(null, new object[]{x});
    }
    public static double Call_c(int prim, int x) {
      return (double)m_primitive[prim].m_method.Invoke(null, new object[]{x});
    }

    /// <summary>
    /// Null stands for false, so or_ref yields the first non-null operand and and_ref yields y
    /// unless x is null.
    /// </summary>
    public static Object or_ref(Object x, Object y) {
      if (x == null) return y; else return x;
    }
    public static Object and_ref(Object x, Object y) {
      if (x == null) return null; else return y;
    }
    public static Object Throw(Exception e) {
      throw e;
    }

    public static int neg_i4(int x) { return -x; }
    public static int add_i4(int x, int y) { return x+y; }
    public static int sub_i4(int x, int y) { return x-y; }
    public static int mul_i4(int x, int y) { return x*y; }
    public static int div_i4(int x, int y) { return x/y; }
    public static int rem_i4(int x, int y) { return x%y; }
    /// <summary>
    /// Comparisons return 1 for true and 0 for false, the same int values the CLR compare opcodes
    /// push.
    /// </summary>
    public static int ceq_i4(int x, int y) { if (x != y) return 0; else return 1; }
    public static int cne_i4(int x, int y) { if (x == y) return 0; else return 1; }
    public static int clt_i4(int x, int y) { if (x >= y) return 0; else return 1; }
    public static int cle_i4(int x, int y) { if (x > y) return 0; else return 1; }
    public static int cgt_i4(int x, int y) { if (x <= y) return 0; else return 1; }
    public static int cge_i4(int x, int y) { if (x < y) return 0; else return 1; }

    public static double neg_f8(double x) { return -x; }
    public static double add_f8(double x, double y) { return x+y; }
    public static double sub_f8(double x, double y) { return x-y; }
    public static double mul_f8(double x, double y) { return x*y; }
    public static double div_f8(double x, double y) { return x/y; }
    public static int ceq_f8(double x, double y) { if (x != y) return 0; else return 1; }
    public static int cne_f8(double x, double y) { if (x == y) return 0; else return 1; }
    /// <summary>
    /// Written as negations so a NaN operand gives 0 for every ordered comparison, which agrees
    /// with the Cgt_Un or Clt_Un plus xor sequences used for cle_f8 and cge_f8.
    /// </summary>
    public static int clt_f8(double x, double y) { if (!(x < y)) return 0; else return 1; }
    public static int cle_f8(double x, double y) { if (!(x <= y)) return 0; else return 1; }
    public static int cgt_f8(double x, double y) { if (!(x > y)) return 0; else return 1; }
    public static int cge_f8(double x, double y) { if (!(x >= y)) return 0; else return 1; }

    public static int conv_i4(double x) { return (int)x; }
    public static double conv_f8(int x) { return x; }

    /// <summary>
    /// Appears at two positions in the table, both with an empty opcode list, so either index emits
    /// no instructions.
    /// </summary>
    public static Object identity(Object o) { return o; }
    /// <summary>
    /// Its table entry emits Dup inline; calling this method through reflection raises AppException
    /// instead.
    /// </summary>
    public static Object dup(Object o) { throw new AppException("may not capture pseudo function"); }

    public static int[] arr_i4(int size) { return new int[size]; }
    public static double[] arr_f8(int size) { return new double[size]; }
    public static Object[] arr_ref(int size) { return new Object[size]; }

    public static int ldelem_i4(int[] arr, int index) { return arr[index]; }
    public static void stelem_i4_void(int[] arr, int index, int val) { arr[index] = val; }
    public static int[] stelem_i4(int[] arr, int index, int val) { arr[index] = val; return arr; }
    public static double ldelem_f8(double[] arr, int index) { return arr[index]; }
    public static void stelem_f8_void(double[] arr, int index, double val) { arr[index] = val; }
    public static double[] stelem_f8(double[] arr, int index, double val) { arr[index] = val; return arr; }
    public static Object ldelem_ref(Object[] arr, int index) { return arr[index]; }
    public static void stelem_ref_void(Object[] arr, int index, Object val) { arr[index] = val; }
    public static Object[] stelem_ref(Object[] arr, int index, Object val) { arr[index] = val; return arr; }
    /// <summary>
    /// Argument order is value, closure array, index, unlike stelem_ref_void, which takes the array
    /// first.
    /// </summary>
    public static void stelem_vec(Object val, Object[] clo, int index) { clo[index] = val; }
    public static int ldlen(Object[] arr) { return arr.Length; }

    /// <summary>
    /// build and dfoldr exist so GetMethod finds a method for their table entries; they must be
    /// inlined, and calling them throws.
    /// </summary>
    public static Object build(Object k, Object z) { throw new AppException("build: must inline"); }

    public static Object dfoldr(Object f, Object n, Object xs) { throw new AppException("dfoldr: must inline"); }  

    public static void conv_void(Object o) { }

    /// <summary>
    /// Each as_ function yields null when o is not of the target type, like the Isinst opcode its
    /// table entry uses.
    /// </summary>
    public static Object as_matrix(Object o) { return o as Lorrevex.MatVal; }
    public static Object as_number(Object o) { return o as Lorrevex.NumVal; }
    public static Object as_string(Object o) { return o as String; }
    public static Object as_function(Object o) { return o as Function; }
    public static Object as_range(Object o) { return o as Lorrevex.RngVal; }
    public static Object invalid(Object o) { throw new AppException ("compiler error"); }
    public static Object mpl_type(Object o) { throw new AppException("compiler error"); }

    /// <summary>
    /// Each wraps a real value with a zero imaginary part. The table entries for these names point
    /// instead at NumVal's IntDv, RealDv and NumDv, so Call invokes those methods.
    /// </summary>
    public static Object iv(int i) { return new Lorrevex.NumVal(i, 0.0); }
    public static Object rv(double r) { return new Lorrevex.NumVal(r, 0.0); }
    public static Object rrv(double r, double i) { return new Lorrevex.NumVal(r, i); }

    /// <summary>
    /// Converts a scalar to the null-is-false convention: 0 + 0i gives null, and any other number
    /// gives True.singleton. A value that is not a NumVal raises "must be scalar".
    /// </summary>
    public static Object with_bool(Object o) {
      Lorrevex.NumVal m = o as Lorrevex.NumVal;
      if (m == null) AppException.Raise("must be scalar");
      if (m.Data.rp == 0.0 && m.Data.ip == 0.0) return null;
      return True.singleton;
    }

    public static int xor(int x, int y) { return x^y; }
    public static int shl(int x, int y) { return x<<y; }
    /// <summary>
    /// shr keeps the sign bit while shr_u4 shifts in zeros, e.g. the bit pattern of -8 shifted by 1
    /// is -4 signed but 2147483644 unsigned.
    /// </summary>
    public static int shr(int x, int y) { return x>>y; }
    public static uint shr_u4(uint x, int y) { return x>>y; }

    /// <summary>
    /// The first argument is the root degree, so nrt_f8(3, 8) is the cube root of 8, which is 2.
    /// </summary>
    public static double nrt_f8(double x, double y) { return Math.Pow(y, 1.0/x); }

    public static Object seq(Object x, Object y) { return y; }  // explicit seq
    public static Object seq_void(Object x, Object y) { throw new AppException("compiler error"); }

    /// <summary>
    /// Constructors without a MethodInfo look up a public method of the same name on Primitive. The
    /// foreign constructor sets only the name and the signature text.
    /// </summary>
    private Primitive(String nm, OpCode code, MethodInfo mi) {
      m_name = nm;
      m_opcodes = new OpCode[] { code };
      m_method = mi;
      m_foreign = null;
    }
    private Primitive(String nm, OpCode[] codes, MethodInfo mi) {
      m_name = nm;
      m_opcodes = codes;
      m_method = mi;
      m_foreign = null;
    }
    private Primitive(String nm, OpCode code) {
      m_name = nm;
      m_opcodes = new OpCode[] { code };
      m_method = typeof(Primitive).GetMethod(nm);
      m_foreign = null;
    }

    private Primitive(String nm, Code code) {
      m_name = nm;
      m_code = code;
      m_method = typeof(Primitive).GetMethod(nm);
      m_foreign = null;
    }
    private Primitive(String nm, OpCode[] codes) {
      m_name = nm;
      m_opcodes = codes;
      m_method = m_method = typeof(Primitive).GetMethod(nm);
      m_foreign = null;
    }
    private Primitive(String nm, MethodInfo mi) {
      m_name = nm;
      m_opcodes = null;
      m_method = mi;
      m_foreign = null;
    }
    private Primitive(String nm) {
      m_name = nm;
      m_opcodes = null;
      m_method = typeof(Primitive).GetMethod(nm);
      m_foreign = null;
    }
    private Primitive(String nm, String def) {
      m_name = nm;
      m_opcodes = null;
      m_method = null;
      m_foreign = def;
    }

    static Primitive() {
      Type m = typeof(Mpl.Run.Primitive);
      m_stelem_vec = m.GetMethod("stelem_vec");
      // Three argument slots with a Dup attached to the middle one. The non-void store entries
      // wrap their store instruction with it, while their C# forms return the array.
      Code[] dup_nc = new Code[] { Code.NullCode, new CodeArg(Instruction.Op(OpCodes.Dup)), Code.NullCode };
      Code stelem_ref = new CodeFunction(Instruction.Op(OpCodes.Stelem_Ref), dup_nc);
      Code stelem_i4 = new CodeFunction(Instruction.Op(OpCodes.Stelem_I4), dup_nc);
      Code stelem_r8 = new CodeFunction(Instruction.Op(OpCodes.Stelem_R8), dup_nc);
      // Used for seq, whose C# form returns y and drops x. The Pop is attached to the second
      // argument slot.
      Code pop_second = new CodeFunction(Code.NullCode, new Code[] { Code.NullCode, new CodeArg(Instruction.Op(OpCodes.Pop)) });
      Type t = typeof(System.Math);
      MethodInfo mi = t.GetMethod("Pow");
      // Order matters because Call indexes this array. Negated comparisons use the opposite opcode
      // followed by xor with 1: for cne_i4 on 3 and 3, Ceq pushes 1 and the xor gives 0. The
      // double versions of cle and cge use Cgt_Un and Clt_Un, which also push 1 for NaN, so the
      // xor gives 0. div_f8 follows Div with Ckfinite, which throws ArithmeticException on a NaN
      // or infinite quotient. conv_i4 uses Conv_Ovf_I4, which throws OverflowException when the
      // value does not fit in an int.
      m_primitive = new Primitive[] {

	new Primitive("or_ref"),
	new Primitive("and_ref"),
	new Primitive("Throw", OpCodes.Throw),	// Throw
	new Primitive("invalid"),		// compiler bug

	new Primitive("neg_i4", OpCodes.Neg),
	new Primitive("add_i4", OpCodes.Add),
	new Primitive("sub_i4", OpCodes.Sub),
	new Primitive("mul_i4", OpCodes.Mul),
	new Primitive("div_i4", OpCodes.Div),
	new Primitive("rem_i4", OpCodes.Rem),
	new Primitive("ceq_i4", OpCodes.Ceq),
	new Primitive("cne_i4", new OpCode[] {OpCodes.Ceq, OpCodes.Ldc_I4_1, OpCodes.Xor}),
	new Primitive("clt_i4", OpCodes.Clt),
	new Primitive("cle_i4", new OpCode[] {OpCodes.Cgt, OpCodes.Ldc_I4_1, OpCodes.Xor}),
	new Primitive("cgt_i4", OpCodes.Cgt),
	new Primitive("cge_i4", new OpCode[] {OpCodes.Clt, OpCodes.Ldc_I4_1, OpCodes.Xor}),

	new Primitive("neg_f8", OpCodes.Neg),
	new Primitive("add_f8", OpCodes.Add),
	new Primitive("sub_f8", OpCodes.Sub),
	new Primitive("mul_f8", OpCodes.Mul),
	new Primitive("div_f8", new OpCode[] {OpCodes.Div, OpCodes.Ckfinite}),
	new Primitive("ceq_f8", OpCodes.Ceq),
	new Primitive("cne_f8", new OpCode[] {OpCodes.Ceq, OpCodes.Ldc_I4_1, OpCodes.Xor}),
	new Primitive("clt_f8", OpCodes.Clt),
	new Primitive("cle_f8", new OpCode[] {OpCodes.Cgt_Un, OpCodes.Ldc_I4_1, OpCodes.Xor}),
	new Primitive("cgt_f8", OpCodes.Cgt),
	new Primitive("cge_f8", new OpCode[] {OpCodes.Clt_Un , OpCodes.Ldc_I4_1, OpCodes.Xor}),

	new Primitive("conv_i4", OpCodes.Conv_Ovf_I4),
	new Primitive("conv_f8", OpCodes.Conv_R8),

	new Primitive("identity", new OpCode[] {}),
	new Primitive("dup", OpCodes.Dup),

	new Primitive("arr_i4", Instruction.Op(OpCodes.Newarr, typeof(int))),
	new Primitive("arr_f8", Instruction.Op(OpCodes.Newarr, typeof(double))),
	new Primitive("arr_ref", Instruction.Op(OpCodes.Newarr, typeof(Object))),

	new Primitive("ldelem_i4", OpCodes.Ldelem_I4),
	new Primitive("stelem_i4_void", OpCodes.Stelem_I4),
	new Primitive("stelem_i4", stelem_i4),
	new Primitive("ldelem_f8", OpCodes.Ldelem_R8),
	new Primitive("stelem_f8_void", OpCodes.Stelem_R8),
	new Primitive("stelem_f8", stelem_r8),
	new Primitive("ldelem_ref", OpCodes.Ldelem_Ref),
	new Primitive("stelem_ref_void", OpCodes.Stelem_Ref),
	new Primitive("stelem_ref", stelem_ref),
	new Primitive("ldlen", OpCodes.Ldlen),

	new Primitive("build"),
	new Primitive("dfoldr"),

	new Primitive("identity", new OpCode[] {}),

	new Primitive("conv_void", OpCodes.Pop),

	new Primitive("as_matrix", Instruction.Op( OpCodes.Isinst, typeof(Lorrevex.MatVal))),
	new Primitive("as_number", Instruction.Op(OpCodes.Isinst, typeof(Lorrevex.NumVal))),
	new Primitive("as_string", Instruction.Op(OpCodes.Isinst, typeof(string))),
	    new Primitive("mpl_type"),
	new Primitive("iv", typeof(Lorrevex.NumVal).GetMethod("IntDv")),
	new Primitive("rv", typeof(Lorrevex.NumVal).GetMethod("RealDv")),
	new Primitive("rrv", typeof(Lorrevex.NumVal).GetMethod("NumDv")),
	new Primitive("with_bool"),
	new Primitive("as_function", Instruction.Op(OpCodes.Isinst, typeof(Function))),
	new Primitive("xor", OpCodes.Xor),
	new Primitive("shl", OpCodes.Shl),
	new Primitive("shr", OpCodes.Shr),
	new Primitive("shr_u4", OpCodes.Shr_Un),

	new Primitive("pwr_f8", "System.Math::Pow"),
	new Primitive("nrt_f8"),
	new Primitive("pwr_v", "[efimatrix_]Efi.Matrix::pwr"),
	new Primitive("nrt_v", "[talnelin]Efi.Core::nthroot"),
	new Primitive("add_v", "[talnelin]Efi.Core::add"),
	new Primitive("sub_v", "[talnelin]Efi.Core::sub"),
	new Primitive("mul_v", "[efimatrix_]Efi.Matrix::mult"),
	new Primitive("div_v", "[efimatrix_]Efi.Matrix::div"),
	new Primitive("neg_v", "[talnelin]Efi.Core::neg"),
	new Primitive("bv", "[mplrun]Mcd.NumVal::McdBool"),

	new Primitive("as_range", Instruction.Op(OpCodes.Isinst, typeof(Lorrevex.RngVal))),
	new Primitive("as_i4", "instance[mplrun]Mcd.DimVal::asDimlessInt()"),
	new Primitive("ibv", "[mplrun]Mcd.NumVal::ibv"),

	new Primitive("seq_void", new OpCode[] {}),
	new Primitive("seq", pop_second),

	new Primitive("as_dimval", Instruction.Op(OpCodes.Isinst, typeof(Lorrevex.DimVal))),

	new Primitive("set1_v", "instance[mplrun]Mcd.DimVal::matrix_set_1(System.Int32,System.Object)"),
	new Primitive("set1_re", "instance[mplrun]Mcd.DimVal::matrix_set_1(System.Int32,System.Double)"),

	new Primitive("vb_bld", "[mplrun]Mpl.Run.VecBuilder::make(System.Int32)"),
	new Primitive("vb_psh1", "instance[mplrun]Mpl.Run.VecBuilder::Push1(System.Object)"),
	new Primitive("vb_psh4", "instance[mplrun]Mpl.Run.VecBuilder::Push4(System.Object,System.Object,System.Object,System.Object)"),
	new Primitive("vb_list", "instance[mplrun]Mpl.Run.VecBuilder::AsList()"),
	new Primitive("vb_vec", "instance[mplrun]Mpl.Run.VecBuilder::AsVector()"),

	new Primitive("mb_psh", "instance[mplrun]Mcd.MatVal::PushRaw(System.Object)"),
	new Primitive("mb_pshF", "instance[mplrun]Mcd.MatVal::PushRaw(System.Double)"),
	new Primitive("mb_pshI", "instance[mplrun]Mcd.MatVal::PushRaw(System.Int32)"),
	new Primitive("mb_psh0", "instance[mplrun]Mcd.MatVal::PushZero()"),

      };
    }

  }
}
