using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Mpl.Run
{
    //
    // Supported MSIL operators.
    //
    // This is a conservative subset of the full MSIL;
    // features not supported here must be code generated
    // directly, or added here.
    //
    public class Code
    {
        /// <summary>
        /// Shared no-op code used where an argument needs no begin or end code; it emits nothing.
        /// </summary>
        public static Code NullCode;
        //
        // Static constructor.
        //
        static Code()
        {
            NullCode = new Code();
        }
        //
        //  Emits IL equivalent of running code.
        //
        //  virtuals:
        //  BegArg  begin an argument.
        //  EndArg  end an argument.
        //
        //  BegArg(i) is called before each argument (required) and
        //  EndArg(i) is called after each argument (optional).
        //
        public virtual void EmitCode(ILGenerator il)
        {
        }
        public virtual void BegArg(ILGenerator il, int i)
        {
        }
        public virtual void EndArg(ILGenerator il, int i)
        {
        }
    }
    //
    //  A Code block comprised of an operator and parenthetical arguments.
    //
    //  Unlike the typical IL emitter we only support one or two forms of
    //  code expression, OPND | OPER (LPAR ARGS RPAR)?. In other words we
    //  only handle unary operators that apply to an (optionally) parenthetical
    //  argument. To simplify we require the caller to provide ALL the parameter
    //  code as an array with one code block for each argument. The array might
    //  be a "NullCode" operand.
    //
    //  Derived classes exist for each type of code block supported. In practice
    //  a code block may be either an LHS (left operator) or RHS (right operator).
    //
    public class CodeFunction : Code
    {
        private Code m_call;
        private Code[] m_args;
        //
        // Supports the overriden interface.
        //
        public override void BegArg(ILGenerator il, int i)
        {
            // Argument hooks are delegated to the argument's own code block, so m_args must have
            // an entry for every index i the caller uses.
            m_args[i].BegArg(il, i);
        }
        public override void EmitCode(ILGenerator il)
        {
            // Only the call itself is emitted here; argument code is emitted through
            // BegArg/EndArg, which the caller must interleave around its own argument evaluation.
            m_call.EmitCode(il);
        }
        public override void EndArg(ILGenerator il, int i)
        {
            m_args[i].EndArg(il, i);
        }
        //
        //  RHS case:  call | code (LPAR codes RPAR)?
        //
        public CodeFunction(Code call, Code[] args)
        {
            m_call = call;
            m_args = args;
        }
    }
    //
    //  Code
    //  |  CodeArg          left right
    //
    //  Each CodeArg emits left code only when used as an argument,
    //  otherwise it has the same effect as the base class; when used
    //  as such an optional right code (end) can be emitted.
    //
    internal class CodeArg : Code
    {
        private Code m_beg;
        private Code m_end;
        //
        //  Constructors.
        //
        public CodeArg(Code beg, Code end)
        {
            m_beg = beg;
            m_end = end;
        }
        public CodeArg(Code beg)
        {
            m_beg = beg;
            // With no end code the argument emits only its begin code.
            m_end = NullCode;
        }
        //
        // Hooks for BegArgument/EndArgment interface.
        //
        public override void BegArg(ILGenerator il, int i)
        {
            // Emits the begin code block's IL; the argument index is not used.
            m_beg.EmitCode(il);
        }
        public override void EndArg(ILGenerator il, int i)
        {
            m_end.EmitCode(il);
        }
    }
    //
    // A sequence of instructions emitted in order.
    //
    internal class InstructionSeq : Code
    {
        private Instruction[] m_ops;

        private InstructionSeq(Instruction[] ops)
        {
            m_ops = ops;
        }
        public override void EmitCode(ILGenerator il)
        {
            // Instructions are emitted in array order; IL stack effects depend on this order.
            for (int i = 0; i < m_ops.Length; ++i)
            {
                m_ops[i].EmitCode(il);
            }
        }
    }
    internal class Instruction : Code
    {
        //
        // Described by the IL instruction
        //
        protected OpCode m_op;
        //
        // Constructor.
        //
        protected Instruction(OpCode op)
        {
            m_op = op;
        }
        public override void EmitCode(ILGenerator il)
        {
            il.Emit(m_op);
        }
        //
        // Return an Instruction.
        //
        public static Instruction Op(OpCode op)
        {
            return new Instruction(op);
        }
        //
        // Return a type parameterized Instruction.
        //
        public static Instruction Op(OpCode op, Type ty)
        {
            // The overloads choose the ILGenerator.Emit form; the opcode must accept that operand
            // kind, which is not checked here.
            return new InstructionArgType(op, ty);
        }
        //
        // Return an integer parameterized Instruction.
        //
        public static Instruction Op(OpCode op, int i)
        {
            return new InstructionArgInt(op, i);
        }
        //
        // Return a field parameterized Instruction.
        //
        public static Instruction Op(OpCode op, FieldInfo f)
        {
            return new InstructionArgField(op, f);
        }
        //
        // Return a constructor parameterized Instruction.
        //
        public static Instruction Op(OpCode op, ConstructorInfo c)
        {
            return new InstructionArgCtor(op, c);
        }
        //
        // Type parameterized IL.
        //
        private class InstructionArgType : Instruction
        {
            private Type m_type;
            public InstructionArgType(OpCode op, Type ty)
              : base(op)
            {
                m_type = ty;
            }
            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_type);
            }
        }
        //
        // Integer parameterized IL.
        //
        private class InstructionArgInt : Instruction
        {
            protected int m_int;
            public InstructionArgInt(OpCode op, int i)
              : base(op)
            {
                m_int = i;
            }
            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_int);
            }
        }
        //
        // Field parameterized IL.
        //
        private class InstructionArgField : Instruction
        {
            private FieldInfo m_field;
            public InstructionArgField(OpCode op, FieldInfo fi)
              : base(op)
            {
                m_field = fi;
            }
            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_field);
            }
        }
        //
        // Constructor parameterized IL.
        //
        private class InstructionArgCtor : Instruction
        {
            private ConstructorInfo m_ctor;
            public InstructionArgCtor(OpCode op, ConstructorInfo ci)
              : base(op)
            {
                m_ctor = ci;
            }
            public override void EmitCode(ILGenerator il)
            {
                il.Emit(m_op, m_ctor);
            }
        }
    }
}
