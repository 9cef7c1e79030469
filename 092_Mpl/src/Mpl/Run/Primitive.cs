using System;
using System.Reflection.Emit;
using System.Reflection;
using Lorrevex;

namespace Mpl.Run
{

    // ---------------------------------------------------------------------
    // A Tuple.

    public class Tuple
    {
        /// <summary>
        /// Indexed by component count. Entry k is the open System.Tuple generic with k type
        /// parameters, so the largest usable length is tup_types.Length - 1, which is 5.
        /// </summary>
        private static Type[] tup_types;

        // Ways to represent a tuple.

        public enum Rep
        {
            Singleton,      // a 1-tuple is represented as itself
            ObjVector,      // an object[]
            HeteroVector,   // an object[] with heterogeneous types
            TupleType       // one of several standard .net 4 generic types
        }

        // tuple_length -- calculate a tuple's length at runtime

        public static int tuple_length(Object o)
        {
            // A null value counts as the empty tuple, an object[] as a tuple of its length, and
            // any other value as a 1-tuple.
            if (o == null)
                return 0;
            Object[] arr = o as Object[];
            if (arr != null)
                return arr.Length;
            else
                return 1;
        }

        // ctor to initialize above array and the field accessors.

        static Tuple()
        {
            // GetMethod by name finds these only because GetField and SetField have no overloads.
            // Adding one makes it throw AmbiguousMatchException inside this static constructor.
            gf = typeof(Tuple).GetMethod("GetField");
            sf = typeof(Tuple).GetMethod("SetField");
            // Slots 0 and 1 stay null because no generic tuple is built for fewer than two
            // components.
            tup_types = new Type[]
            {
                null,                   // can't have a tuple of length zero
                null,                   // on tuple of length 1 is not a tuple
                typeof(Tuple<,>),
                typeof(Tuple<,,>),
                typeof(Tuple<,,,>),
                typeof(Tuple<,,,,>),
            };
        }

        // Calculate the generic tuple type for the given component types.

        private static Type IType(Type[] tys)
        {
            // Callers must pass between 2 and 5 types. With 0 or 1 the lookup gets a null slot,
            // and with more than 5 it runs past the array.
            Type gen = tup_types[tys.Length];
            return gen.MakeGenericType(tys);
        }

        // True if all the component types are object types

        public static bool AllObjects(Type[] tys)
        {
            // An empty array yields true.
            foreach (Type t in tys)
                if (t.IsValueType)
                    return false;
            return true;
        }

        // Build a tuple type.

        public static Type TupleType(Type[] tys)
        {
            // Only the upper bound is checked here; 6 or more types return null.
            if (tys.Length >= tup_types.Length)
                return null; // error
            else
                return IType(tys);
        }

        // This is the tuple representation of a vector

        public static Type TupleRep(out Rep rep, Type[] tys)
        {
            // The order of tests matters. A single component stays as itself, so (int) is an
            // unboxed int. Components that are all reference types share object[] even when a
            // System.Tuple would fit, e.g. (string, object). Mixed types up to 5 use a generic
            // tuple, e.g. (int, double) gives Tuple<int,double>, and 6 or more mixed types fall
            // back to object[] with boxing. An empty type list ends in ObjVector because
            // AllObjects is true for it.
            if (tys.Length == 1)
            {
                rep = Rep.Singleton;
                return tys[0];
            }
            else if (AllObjects(tys))
            {
                rep = Rep.ObjVector;
                return typeof(Object[]);
            }
            else if (tys.Length < tup_types.Length)
            {
                rep = Rep.TupleType;
                return IType(tys);
            }
            // mixed types and more than 5 of them.
            else
            {
                rep = Rep.HeteroVector;
                return typeof(Object[]);
            }
        }

        // The m_<n> field of type ty on a tuple.  Return null if ty
        // is null because the type is polymorphic.

        public static FieldInfo
        GetFieldInfo(Type ty, int n)
        {
            if (ty == null)
                return null;        // can't do it in an generic context

            // The field name is "m_" followed by the index, so n = 2 looks up "m_2". GetField
            // gives null when the type has no public field of that name.
            return ty.GetField("m_" + n);
        }

        private static MethodInfo gf;
        private static MethodInfo sf;

        // The method to get the i'th field on a tuple of type ty.

        public static MethodInfo Getter(Type ty)
        {
            // ty becomes T, the element type being read. The result takes (object[], int) and
            // casts the stored element to ty.
            return gf.MakeGenericMethod(ty);
        }

        // The method to set the i'th field on a tuple of type ty.

        public static MethodInfo Setter(Type ty)
        {
            // ty becomes T. The result takes (object[], int, T) and stores the value, boxed when T
            // is a value type.
            return sf.MakeGenericMethod(ty);
        }

        // get a field in native (non-opcode) form

        public static T GetField<T>(Object[] gtup, int i)
        {
            // A stored element of another type throws InvalidCastException, and a null element
            // with a value-type T throws NullReferenceException.
            return (T)gtup[i];
        }

        // set a field in native (non-opcode form).

        public static void SetField<T>(Object[] gtup, int i, T v)
        {
            gtup[i] = v;
        }
    }
    // ---------------------------------------------------------------------
    // For now a code is a sequence of instructions.  Each code sequence knows
    // how to emit itself onto an ILGenerator, and sometimes has extra
    // magic.  For exampe, primitives delegate the emission of their arguments
    // onto the code sequence defined for each opcode.

    public class Code
    {
        /// <summary>
        /// A shared no-op, used wherever nothing has to be emitted, both as a call and as an
        /// argument box.
        /// </summary>
        public static Code NullCode;
        static Code() { NullCode = new Code(); }

        public virtual void EmitCode(ILGenerator il) { }

        // Emit the beginning and end of "boxes" around the i'th
        // argument in an opcode call.  The default behavior is to
        // be null.

        public virtual void BegArg(ILGenerator il, int i) { }
        public virtual void EndArg(ILGenerator il, int i) { }
    }

    /// <summary>
    /// Wraps a call sequence with per-argument boxes. EmitCode emits only the call, and
    /// BegArg/EndArg for argument i go to m_args[i]. m_args must hold an entry for every index that
    /// will be asked for.
    /// </summary>
    public class CodeFunction : Code
    {
        Code m_call;            // code to call the opcode
        Code[] m_args;          // arguments in the order to be evaluated by ldarg

        public override void BegArg(ILGenerator il, int i)
        {
            m_args[i].BegArg(il, i);
        }

        public override void EmitCode(ILGenerator il)
        {
            m_call.EmitCode(il);
        }

        public override void EndArg(ILGenerator il, int i)
        {
            m_args[i].EndArg(il, i);
        }

        public CodeFunction(Code call, Code[] args)
        {
            m_call = call;
            m_args = args;
        }
    }

    /// <summary>
    /// Emits m_beg as the start of an argument's box and m_end as its end. The index is ignored, so
    /// one instance can serve any position.
    /// </summary>
    class CodeArg : Code
    {
        private Code m_beg;
        private Code m_end;

        public CodeArg(Code beg, Code end)
        {
            m_beg = beg; m_end = end;
        }

        public CodeArg(Code beg)
        {
            m_beg = beg; m_end = Code.NullCode;
        }

        public override void BegArg(ILGenerator il, int i)
        {
            m_beg.EmitCode(il);
        }

        public override void EndArg(ILGenerator il, int i)
        {
            m_end.EmitCode(il);
        }
    }

    // A sequence of code

    class InstructionSeq : Code
    {
        private Instruction[] m_ops;

        private InstructionSeq(Instruction[] ops)
        {
            m_ops = ops;
        }

        public override void EmitCode(ILGenerator il)
        {
            for (int i = 0; i < m_ops.Length; i++)
                m_ops[i].EmitCode(il);
        }
    }

    // A single instruction.

    class Instruction : Code
    {
        protected OpCode m_op;

        protected Instruction(OpCode op) { m_op = op; }
        
        /// <summary>
        /// Each subclass picks the ILGenerator.Emit overload matching its operand, so the opcode
        /// must be one that takes that operand kind, or none.
        /// </summary>
        public override void EmitCode(ILGenerator il)
        {
            il.Emit(m_op);
        }

        // An instruction with no argument is just itself

        public static Instruction Op(OpCode op) { return new Instruction(op); }

        private class InstructionArgType : Instruction
        {
            private Type m_type;

            public InstructionArgType(OpCode op, Type ty) : base(op)
            {
                m_type = ty;
            }

            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_type);
            }
        }

        // An opcode with a type argument

        public static Instruction Op(OpCode op, Type ty)
        {
            return new InstructionArgType(op, ty);
        }

        // An opcode with an integer argument

        private class InstructionArgInt : Instruction
        {
            protected int m_int;

            public InstructionArgInt(OpCode op, int i) : base(op)
            {
                m_int = i;
            }

            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_int);
            }
        }

        public static Instruction Op(OpCode op, int i)
        {
            return new InstructionArgInt(op, i);
        }

        private class InstructionArgField : Instruction
        {
            private FieldInfo m_field;

            public InstructionArgField(OpCode op, FieldInfo fi) : base(op)
            {
                m_field = fi;
            }

            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_field);
            }
        }

        public static Instruction Op(OpCode op, FieldInfo f)
        {
            return new InstructionArgField(op, f);
        }

        private class InstructionArgCtor : Instruction
        {
            private ConstructorInfo m_ctor;

            public InstructionArgCtor(OpCode op, ConstructorInfo ci) : base(op)
            {
                m_ctor = ci;
            }

            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_ctor);
            }
        }

        public static Instruction Op(OpCode op, ConstructorInfo c)
        {
            return new InstructionArgCtor(op, c);
        }
    }

    // Primitive -- something that can be called by a term.  It can either
    // be a native runtime primitive (which is converted to an opcode at
    // runtime) or a user-defined primitive, which is turned into an
    // ordinary function.

    public class Primitive
    {
        // Indices -> Primitive -- only used for calling primitives from F# code

        public static Primitive[] m_primitive;

        // MSIL does not have an instruction to put an element
        // into a General Vector

        public static MethodInfo m_stelem_vec;

        /// <summary>
        /// For entries built without a MethodInfo, this name is also the public static method of
        /// Primitive looked up as the evaluator version. Renaming one means renaming the other.
        /// </summary>
        public string m_name;                // name of the primitive

        // If the primitive is native, then there is a gen 0 version
        // consisting of either opcodes or a function call and a gen 1 version
        // represented by a method with all type arguments instantiated.
        // The gen one version is used only for raw bits efficiency; the typed
        // version is handled separately by the typechecker.

        // The Gen 0 version consists of either an opcode sequence or a method.
        // Exactly one of these must not be null.

        public OpCode[] m_opcodes;
        /// <summary>
        /// Opcode entries also carry m_method, the evaluator version that Call invokes. In the
        /// testers below, m_code takes precedence over m_opcodes.
        /// </summary>
        public Code m_code;

        // The Gen 1 version, for types we have not gotten to yet.

        public MethodInfo m_method;

        // Non null for user-defined primitives.

        public string m_foreign;

        // Testers

        public bool IsOpCodePrimitive()
        {
            // An empty opcode array still counts, as for identity and seq_void, and emits nothing.
            return (m_code == null && m_opcodes != null);
        }

        public bool IsCodePrimitive()
        {
            return m_code != null;
        }

        public bool IsMethodPrimitive()
        {  
            // True only for entries with neither an opcode sequence nor code. Opcode and code
            // entries usually have m_method set as well.
            return m_method != null && m_code == null && m_opcodes == null;
        }

        public bool IsForeignPrimitive()
        {  return m_foreign != null;
        }

        // invoke at runtime

        public static Object Call(int prim, Object x)
        {
            // Only entries with m_method set can be called this way, and foreign entries have
            // none. Arguments and results are boxed, and an exception from the primitive arrives
            // wrapped in TargetInvocationException.
            return m_primitive[prim].m_method.Invoke(null, new Object[] { x });
        }

        public static Object Call(int prim, Object x, Object y)
        {
            return m_primitive[prim].m_method.Invoke(null, new Object[] { x, y });
        }

        public static Object Call(int prim, Object x, Object y, Object z)
        {
            return m_primitive[prim].m_method.Invoke(null, new Object[] { x, y, z });
        }

        /// <summary>
        /// The cast unboxes the result, so the primitive must really return an int.
        /// </summary>
        public static int Call(int prim, int x)
        {
            return (int)m_primitive[prim].m_method.Invoke(null, new Object[] { x });
        }

        public static int Call(int prim, int x, int y)
        {
            return (int)m_primitive[prim].m_method.Invoke(null, new Object[] { x, y });
        }

        public static double Call(int prim, double x)
        {
            return (double)m_primitive[prim].m_method.Invoke(null, new Object[] { x });
        }

        public static double Call(int prim, double x, double y)
        {
            return (double)m_primitive[prim].m_method.Invoke(null, new Object[] { x, y });
        }

        // Widen and narrow

        public static int Call_c(int prim, double x)
        {
            // Narrows from double to int. The primitive's method decides the rounding; conv_i4
            // truncates toward zero.
            return (int)m_primitive[prim].m_method.Invoke(null, new Object[] { x });
        }

        public static double Call_c(int prim, int x)
        {
            return (double)m_primitive[prim].m_method.Invoke(null, new Object[] { x });
        }

        // Implementation of opcodes that represent sum functions.

        public static Object or_ref(Object x, Object y)
        {
            // Null stands for false and any other value for true. or_ref returns the first
            // non-null operand, e.g. or_ref(null, b) is b.
            return (x == null ? y : x);
        }

        public static Object and_ref(Object x, Object y)
        {
            // and_ref(a, b) is b when a is non-null, and null otherwise.
            return (x != null ? y : null);
        }

        public static Object Throw(Exception e)
        {
            // Declared to return Object so it can sit where a value is expected; it never returns.
            throw (e);
        }

        // evaluator implementation of each opca

        public static int neg_i4(int x) { return 0 - x; }
        public static int add_i4(int x, int y) { return x + y; }
        public static int sub_i4(int x, int y) { return x - y; }
        public static int mul_i4(int x, int y) { return x * y; }
        /// <summary>
        /// Throws DivideByZeroException when y is 0, and rem_i4 below does the same.
        /// </summary>
        public static int div_i4(int x, int y) { return x / y; }
        public static int rem_i4(int x, int y) { return x % y; }
        /// <summary>
        /// Comparisons return 1 or 0, the same ints the Ceq/Clt/Cgt opcodes leave on the stack.
        /// </summary>
        public static int ceq_i4(int x, int y) { return (x == y ? 1 : 0); }
        public static int cne_i4(int x, int y) { return (x != y ? 1 : 0); }
        public static int clt_i4(int x, int y) { return (x < y ? 1 : 0); }
        public static int cle_i4(int x, int y) { return (x <= y ? 1 : 0); }
        public static int cgt_i4(int x, int y) { return (x > y ? 1 : 0); }
        public static int cge_i4(int x, int y) { return (x >= y ? 1 : 0); }

        public static double neg_f8(double x) { return 0.0 - x; }
        public static double add_f8(double x, double y) { return x + y; }
        public static double sub_f8(double x, double y) { return x - y; }
        public static double mul_f8(double x, double y) { return x * y; }
        public static double div_f8(double x, double y) { return x / y; }
        public static int ceq_f8(double x, double y) { return (x == y ? 1 : 0); }
        public static int cne_f8(double x, double y) { return (x != y ? 1 : 0); }
        public static int clt_f8(double x, double y) { return (x < y ? 1 : 0); }
        /// <summary>
        /// A NaN operand gives 0. The compiled sequence uses Cgt_Un so it agrees: cgt.un gives 1
        /// for unordered operands, and the xor turns that into 0. cge_f8 uses Clt_Un for the same
        /// reason.
        /// </summary>
        public static int cle_f8(double x, double y) { return (x <= y ? 1 : 0); }
        public static int cgt_f8(double x, double y) { return (x > y ? 1 : 0); }
        public static int cge_f8(double x, double y) { return (x >= y ? 1 : 0); }

        /// <summary>
        /// Truncates toward zero, so 2.7 gives 2 and -2.7 gives -2. The compiled Conv_Ovf_I4 throws
        /// OverflowException for NaN or for values outside the int range.
        /// </summary>
        public static int conv_i4(double x) { return (int)x; }
        public static double conv_f8(int x) { return x; }

        public static Object identity(Object o) { return o; }

        // may not capture a pseudo function

        public static Object dup(Object o)
        {
            // Only the compiled Dup form is usable. Reaching this method means the primitive was
            // taken as a value.
            throw new AppException("may not capture pseudo function");
        }

        // create/test arrays directly -- may be used by people who
        // dare to use raw bits.

        public static int[] arr_i4(int size) { return new int[size]; }
        /// <summary>
        /// A negative size throws OverflowException, both here and in the compiled Newarr.
        /// </summary>
        public static double[] arr_f8(int size) { return new double[size]; }
        public static Object[] arr_ref(int size) { return new Object[size]; }

        public static int ldelem_i4(int[] arr, int index) { return arr[index]; }

        public static void stelem_i4_void(int[] arr, int index, int val)
        {
            arr[index] = val;
        }

        /// <summary>
        /// Returns the array so a store can be used as an expression. The compiled form gets the
        /// same result through a Dup of the array.
        /// </summary>
        public static int[] stelem_i4(int[] arr, int index, int val)
        {
            arr[index] = val;
            return arr;
        }

        public static double ldelem_f8(double[] arr, int index) { return arr[index]; }

        public static void stelem_f8_void(double[] arr, int index, double val)
        {
            arr[index] = val;
        }

        public static double[] stelem_f8(double[] arr, int index, double val)
        {
            arr[index] = val;
            return arr;
        }

        public static Object ldelem_ref(Object[] arr, int index) { return arr[index]; }

        public static void stelem_ref_void(Object[] arr, int index, Object val)
        {
            arr[index] = val;
        }

        public static Object[] stelem_ref(Object[] arr, int index, Object val)
        {
            arr[index] = val;
            return arr;
        }

        /// <summary>
        /// The argument order is value, array, index, unlike the stelem_* methods; m_stelem_vec
        /// points here.
        /// </summary>
        public static void stelem_vec(Object val, Object[] clo, int index)
        {
            clo[index] = val;
        }

        public static int ldlen(Object[] arr) { return arr.Length; }

        public static Object build(Object k, Object z)
        {
            // Reaching either method means a build or dfoldr call was not inlined by the compiler.
            throw new AppException("build: must inline");
        }

        public static Object dfoldr(Object f, Object n, Object xs)
        {
             throw new AppException("dfoldr: must inline");
        }

        // Coercions

        public static void conv_void(Object o) { }

        // Dynamic coercions -- these are happening because static typechecking
        // has determined that these types are the only way a program will typecheck.
        // If the coercion doesn't work then we have found a bug in the type checker,
        // so we should die ignobly.

        public static Object as_matrix(Object o){ return o as MatVal; }  // matrix
        /// <summary>
        /// as returns null both for a mismatched value and for null, and never throws. Isinst in
        /// the compiled form behaves the same way.
        /// </summary>
        public static Object as_number(Object o) { return o as NumVal; }  // matrix
        public static Object as_string(Object o) { return o as string; }  // string
        public static Object as_function(Object o) { return o as Function; } // function
        public static Object as_range(Object o) { return o as RngVal; }  // range

        // proof of compiler incorrectness

        public static Object invalid(Object o)
        {
            throw new AppException("compiler error");
        }

        // get the type of a value at runtime

        public static Object mpl_type(Object o)
        {
            throw new AppException("compiler error");
        }

        // Turn integers and floats into constants or chile expressions

        public static Object iv(int i) { return new NumVal((double)i, 0.0); }
        public static Object rv(double r) { return new NumVal(r, 0.0); }
        public static Object rrv(double r, double i) { return new NumVal(r, i); }

        // Widen the dimensions of a dimensioned scalar, raising errors
        // at runtime is the scalar has dimensions.

        public static Object with_bool(Object o)
        {
            // Any value that is not a NumVal goes to AppException.Raise.
            NumVal nv = o as NumVal;
            if (nv == null)
                AppException.Raise("must be scalar");
            // Zero in both parts, including -0.0, becomes null, the false value used by and_ref
            // and or_ref. Anything else becomes True.singleton.
            if (nv.Data.rp == 0.0 && nv.Data.ip == 0.0)
                return null;
            else
                    return True.singleton;
        }

        public static int xor(int x, int y) { return x ^ y; }
        /// <summary>
        /// C# masks the shift count to its low five bits, so shl(1, 33) is 2. shr keeps the sign,
        /// so shr(-8, 1) is -4, while shr_u4 shifts in zeros.
        /// </summary>
        public static int shl(int x, int y) { return x << y; }
        public static int shr(int x, int y) { return x >> y; }

        public static uint shr_u4(uint x, int y) { return x >> y; }

        public static double nrt_f8(double x, double y)
        {
            // x is the root index and y the radicand, so nrt_f8(2, 9) is Pow(9, 0.5) = 3. A
            // negative y gives NaN, as Pow does with a fractional exponent.
            return Math.Pow(y, 1.0 / x);
        }
        // hack to replace unit error-checking code
        // that the compiler currently generates.

        public static Object seq(Object x, Object y)
        {
            // The first operand is discarded, and the compiled form pops it the same way.
            return y;
        }

        public static Object seq_void(Object x, Object y)
        {
            throw new AppException("compiler error");
        }

        // Properties of primitives

        private Primitive(string nm, OpCode code, MethodInfo mi)
        {
            m_name   = nm;
            m_opcodes = new OpCode[] {code};
            m_method = mi;
            m_foreign = null;
        }

        private Primitive(string nm, OpCode[] codes, MethodInfo mi)
        {
            m_name = nm;
            m_opcodes = codes;
            m_method = mi;
            m_foreign = null;
        }

        private Primitive(string nm, OpCode code)
        {
            m_name = nm;
            m_opcodes = new OpCode[] { code };
            // GetMethod looks up the evaluator method by the primitive's name. A missing name
            // leaves m_method null, and an overloaded one throws AmbiguousMatchException during
            // the static constructor.
            m_method = typeof(Primitive).GetMethod(nm);
            m_foreign = null;
        }

        /// <summary>
        /// Leaves m_opcodes null, so only IsCodePrimitive is true for these.
        /// </summary>
        private Primitive(string nm, Code code)
        {
            m_name = nm;
            m_code = code;
            m_method = typeof(Primitive).GetMethod(nm);
            m_foreign = null;
        }

        private Primitive(string nm, OpCode[] codes)
        {
            m_name = nm;
            m_opcodes = codes;
            m_method = typeof(Primitive).GetMethod(nm);
            m_foreign = null;
        }

        private Primitive(string nm, MethodInfo mi)
        {
            m_name = nm;
            m_opcodes = null;
            m_method = mi;
            m_foreign = null;
        }

        private Primitive(string nm)
        {
            m_name = nm;
            m_opcodes = null;
            m_method = typeof(Primitive).GetMethod(nm);
            m_foreign = null;
        }

        // Very special hack -- for calling foreign methods

        private Primitive(string nm, string def)
        {
            // Foreign entries carry only the target text. m_method stays null, so Call cannot
            // reach them.
            m_name    = nm;
            m_opcodes = null;
            m_method  = null;
            m_foreign = def;
        }

        static Primitive()
        {
            m_stelem_vec = typeof(Primitive).GetMethod("stelem_vec");

            // Pieces for making a generic stelem.   Darn if the .net
            // CLI did not miss something I'd say.

            Code[] arg_args =
            {
                Code.NullCode, 
                new CodeArg(Instruction.Op(OpCodes.Dup)), 
                Code.NullCode 
            };

            // arg_args, shared by the three stelem forms below, puts a Dup in the box of argument
            // 1, copying the array pushed as argument 0. The stack goes arr, arr, index, value.
            // stelem consumes the top three and leaves arr, which is what stelem_ref, stelem_i4
            // and stelem_f8 return.
            Code stelem_ref = new CodeFunction(Instruction.Op(OpCodes.Stelem_Ref), arg_args);

            Code stelem_i4  = new CodeFunction(Instruction.Op(OpCodes.Stelem_I4),  arg_args);
            Code stelem_f8  = new CodeFunction(Instruction.Op(OpCodes.Stelem_R8),  arg_args);

            // A Pop in the box of argument 1 drops argument 0, and the call itself emits nothing,
            // so seq(x, y) leaves only y.
            Code seq_body = new CodeFunction(Code.NullCode, 
                new Code[] { Code.NullCode,
                     new CodeArg(Instruction.Op(OpCodes.Pop))
                });

               System.Type math = typeof(Math);
               MethodInfo pow2 = math.GetMethod("Pow");

            // Entries are addressed by position, the index Call takes, so inserting, removing or
            // reordering one shifts every later primitive. cne, cle and cge are the opposite
            // comparison followed by xor with 1, which swaps 1 and 0. div_f8 ends with Ckfinite,
            // so a compiled NaN or infinite quotient such as 1.0/0.0 throws ArithmeticException,
            // while the div_f8 method returns the infinity. Foreign targets are written as an
            // optional "instance" prefix, a bracketed assembly, Type::method, and an optional
            // parameter type list.
            m_primitive = new Primitive[]
            {
                new Primitive("or_ref"),
                new Primitive("and_ref"),
                new Primitive("Throw", OpCodes.Throw),
                new Primitive("invalid"),

                new Primitive("neg_i4", OpCodes.Neg),
                new Primitive("add_i4", OpCodes.Add),
                new Primitive("sub_i4", OpCodes.Sub),
                new Primitive("mul_i4", OpCodes.Mul),
                new Primitive("div_i4", OpCodes.Div),
                new Primitive("rem_i4", OpCodes.Rem),
                new Primitive("ceq_i4", OpCodes.Ceq),

                new Primitive("cne_i4", 
                    new OpCode[] {
                        OpCodes.Ceq,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    } 
                ),
                new Primitive("clt_i4", OpCodes.Clt),
                new Primitive("cle_i4",
                    new OpCode[] {
                        OpCodes.Cgt,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    }
                ),
                new Primitive("cgt_i4", OpCodes.Cgt),
                new Primitive("cge_i4", 
                    new OpCode[] {
                        OpCodes.Clt,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    }
                ),

                new Primitive("neg_f8", OpCodes.Neg),
                new Primitive("add_f8", OpCodes.Add),
                new Primitive("sub_f8", OpCodes.Sub),
                new Primitive("mul_f8", OpCodes.Mul),

                new Primitive("div_f8", 
                    new OpCode[] {
                        OpCodes.Div,
                        OpCodes.Ckfinite
                    } 
                ),

                new Primitive("ceq_f8", OpCodes.Ceq),

                new Primitive("cne_f8",
                    new OpCode[] {
                        OpCodes.Ceq,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    } 
                ),

                new Primitive("clt_f8", OpCodes.Clt),

                new Primitive("cle_f8",
                    new OpCode[] {
                        OpCodes.Cgt_Un,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    } 
                ),

                new Primitive("cgt_f8", OpCodes.Cgt),

                new Primitive("cge_f8",
                    new OpCode[] {
                        OpCodes.Clt_Un,
                        OpCodes.Ldc_I4_1,
                        OpCodes.Xor
                    } 
                ),

                new Primitive("conv_i4", OpCodes.Conv_Ovf_I4),

                new Primitive("conv_f8", OpCodes.Conv_R8),
                new Primitive("identity", new OpCode[] {}),
                new Primitive("dup", OpCodes.Dup),

                new Primitive("arr_i4", Instruction.Op(OpCodes.Newarr, typeof(int))),
                new Primitive("arr_f8", Instruction.Op(OpCodes.Newarr, typeof(double))),
                new Primitive("arr_ref", Instruction.Op(OpCodes.Newarr, typeof(object))),

                new Primitive("ldelem_i4", OpCodes.Ldelem_I4),
                new Primitive("stelem_i4_void", OpCodes.Stelem_I4),
                new Primitive("stelem_i4", stelem_i4),

                new Primitive("ldelem_f8", OpCodes.Ldelem_R8),
                new Primitive("stelem_f8_void", OpCodes.Stelem_R8),
                new Primitive("stelem_f8", stelem_f8),

                new Primitive("ldelem_ref", OpCodes.Ldelem_Ref),
                new Primitive("stelem_ref_void", OpCodes.Stelem_Ref),
                new Primitive("stelem_ref", stelem_ref),

                new Primitive("ldlen", OpCodes.Ldlen),

                new Primitive("build"),
                new Primitive("dfoldr"),
                
                new Primitive("identity", new OpCode[] {}),

                // Need to pop the argument off the stack since we
                // don't have instructions to convert values to void.

                new Primitive("conv_void", OpCodes.Pop),

                // Coercions

                new Primitive("as_matrix", Instruction.Op(OpCodes.Isinst, typeof(MatVal))),
                new Primitive("as_number", Instruction.Op(OpCodes.Isinst, typeof(NumVal))),
                new Primitive("as_string", Instruction.Op(OpCodes.Isinst, typeof(string))),

                new Primitive("mpl_type"),

                new Primitive("iv", typeof(NumVal).GetMethod("IntDv")),     // int -> constant
                new Primitive("rv", typeof(NumVal).GetMethod("RealDv")),    // real -> cosntant
                new Primitive("rrv", typeof(NumVal).GetMethod("NumDv")),    // real, real -> constant


                new Primitive("with_bool"),

                new Primitive("as_function", Instruction.Op(OpCodes.Isinst, typeof(Function))),

                new Primitive("xor", OpCodes.Xor),
                new Primitive("shl", OpCodes.Shl),
                new Primitive("shr", OpCodes.Shr),
                new Primitive("shr_u4", OpCodes.Shr_Un),

                // Math functions

                new Primitive("pwr_f8", "System.Math::Pow"),
                new Primitive("nrt_f8"),

                new Primitive("pwr_v",      "[efimatrix_]Efi.Matrix::pwr"),
                new Primitive("nrt_v",      "[talnelin]Efi.Core::nthroot"),
                new Primitive("add_v",      "[talnelin]Efi.Core::add"),
                new Primitive("sub_v",      "[talnelin]Efi.Core::sub"),
                new Primitive("mul_v",      "[efimatrix_]Efi.Matrix::mult"),
                new Primitive("div_v",      "[efimatrix_]Efi.Matrix::div"),
                new Primitive("neg_v",      "[talnelin]Efi.Core::neg"),

                new Primitive("bv",         "[mplrun]Mcd.NumVal::McdBool"),

                // range 

                new Primitive("as_range",   Instruction.Op(OpCodes.Isinst, typeof(RngVal))),
                new Primitive("as_i4",      "instance[mplrun]Mcd.DimVal::asDimlessInt()"),
                new Primitive("ibv",        "[mplrun]Mcd.NumVal::OneIfNonZero"),

                new Primitive("seq_void", new OpCode[0]),
                new Primitive("seq", seq_body),

                new Primitive("as_dimval",  Instruction.Op(OpCodes.Isinst, typeof(DimVal))),

                // Sadistics -- polymorphic versions for system functions.

                new Primitive("set1_v",       "instance[mplrun]Mcd.DimVal::matrix_set_1(System.Int32,System.Object)"),
                new Primitive("set1_re",      "instance[mplrun]Mcd.DimVal::matrix_set_1(System.Int32,System.Double)"),

                // A slightly better vector building strategy.

                new Primitive("vb_bld",  "[mplrun]Mpl.Run.VecBuilder::make(System.Int32)"),
                new Primitive("vb_psh1", "instance[mplrun]Mpl.Run.VecBuilder::Push1(System.Object)"),
                new Primitive("vb_psh4", "instance[mplrun]Mpl.Run.VecBuilder::Push4(System.Object,System.Object,System.Object,System.Object)"),
                new Primitive("vb_list", "instance[mplrun]Mpl.Run.VecBuilder::AsList()"),
                new Primitive("vb_vec",  "instance[mplrun]Mpl.Run.VecBuilder::AsVector()"),

                // Raw bits efficiency for matrix building

                new Primitive("mb_psh",  "instance[mplrun]Mcd.MatVal::PushRaw(System.Object)"),
                new Primitive("mb_pshF", "instance[mplrun]Mcd.MatVal::PushRaw(System.Double)"),
                new Primitive("mb_pshI", "instance[mplrun]Mcd.MatVal::PushRaw(System.Int32)"),
                new Primitive("mb_psh0", "instance[mplrun]Mcd.MatVal::PushZero()"),
            };
        }

    }

    public sealed class ModuleTextAttribute : Attribute
    {
        private string m_txt;

        public string Text { get { return m_txt; } }

        public override string ToString() { return m_txt; }

        public ModuleTextAttribute(string s) { m_txt = s; }
    }

    public sealed class ModuleInterfaceAttribute : Attribute
    {
        private string m_txt;

        public string Interface { get { return m_txt; } }

        public override string ToString() { return m_txt; }

        public ModuleInterfaceAttribute(string s) { m_txt = s; }
    }
}
