/*
 * Adapts this package's ILGenerator API onto a System.Reflection.Emit ILGenerator that belongs to
 * a DynamicMethod, passing most calls straight to the underlying generator. Locals are the
 * exception: each declaration creates a local in the master method's LocalVariableManager and
 * another in the underlying generator. It links the two so that later emits naming the package's
 * local use the runtime one. Exception filter blocks are not supported.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal class DynamicMethod_ILGenerator(System.Reflection.Emit.ILGenerator ilGenerator, DynamicMethod master) : ILGenerator
    {
        /// <summary>
        /// A null generator fails at construction rather than at the first emit.
        /// </summary>
        protected readonly System.Reflection.Emit.ILGenerator _ilGenerator = ilGenerator ?? throw new ArgumentNullException(nameof(ilGenerator));
        protected readonly DynamicMethod _dynamicMethodMaster = master;

        /// <summary>
        /// Maps each local handed out by DeclareLocal to the runtime local that represents it; only
        /// locals declared through this instance appear.
        /// </summary>
        protected Dictionary<EntityWrappers.LocalBuilderReferenceWrapper, System.Reflection.Emit.LocalBuilder> _map = [];

        /// <summary>
        /// The identifier comes from the master DynamicMethod.
        /// </summary>
        internal string Id => _dynamicMethodMaster.Id;

        public override void Emit(OpCode opcode)
        {
            _ilGenerator.Emit(opcode);
        }

        public override void Emit(OpCode opcode, byte arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        public override void Emit(OpCode opcode, double arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        public override void Emit(OpCode opcode, short arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        public override void Emit(OpCode opcode, int arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        public override void Emit(OpCode opcode, long arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        public override void Emit(OpCode opcode, float arg)
        {
            _ilGenerator.Emit(opcode, arg);
        }

        /// <summary>
        /// The null-forgiving operator only silences the compiler; the string is forwarded as
        /// given.
        /// </summary>
        public override void Emit(OpCode opcode, string? str)
        {
            _ilGenerator.Emit(opcode, str!);
        }

        public override Label DefineLabel()
        {
            return _ilGenerator.DefineLabel();
        }

        public override void MarkLabel(Label lb)
        {
            _ilGenerator.MarkLabel(lb);
        }

        public override void Emit(OpCode opcode, MethodInfo meth)
        {
            _ilGenerator.Emit(opcode, meth);
        }

        public override void Emit(OpCode opcode, ConstructorInfo con)
        {
            _ilGenerator.Emit(opcode, con);
        }

        public override void Emit(OpCode opcode, Type cls)
        {
            _ilGenerator.Emit(opcode, cls);
        }

        public override void Emit(OpCode opcode, FieldInfo field)
        {
            _ilGenerator.Emit(opcode, field);
        }

        public override void Emit(OpCode opcode, Label label)
        {
            _ilGenerator.Emit(opcode, label);
        }

        public override void Emit(OpCode opcode, Label[] labels)
        {
            _ilGenerator.Emit(opcode, labels);
        }

        public override void EmitCall(OpCode opcode, MethodInfo methodInfo, Type[]? optionalParameterTypes)
        {
            _ilGenerator.EmitCall(opcode, methodInfo, optionalParameterTypes);
        }

        public override void EmitCalli(OpCode opcode, CallingConventions callingConvention, Type? returnType, Type[]? parameterTypes, Type[]? optionalParameterTypes)
        {
            _ilGenerator.EmitCalli(opcode, callingConvention, returnType, parameterTypes, optionalParameterTypes);
        }

        public override void EmitCalli(OpCode opcode, CallingConvention unmanagedCallConv, Type? returnType, Type[]? parameterTypes)
        {
            _ilGenerator.EmitCalli(opcode, unmanagedCallConv, returnType, parameterTypes);
        }

        public override LocalBuilder DeclareLocal(Type localType, bool pinned = false)
        {
            // Both declarations use the same type and pinned flag, so the package local and the
            // runtime local describe the same variable.
            LocalBuilder local = _dynamicMethodMaster.LocalVariableManager.DeclareLocal(localType, pinned);

            System.Reflection.Emit.LocalBuilder localbuilder = _ilGenerator.DeclareLocal(localType, pinned);

            EntityWrappers.LocalBuilderReferenceWrapper wrapper = new EntityWrappers.LocalBuilderReferenceWrapper(local);

            // A second mapping for an equal wrapper is rejected instead of overwriting the first.
            if (_map.ContainsKey(wrapper))
            {
                throw new ArgumentException("LocalBuilder already exists");
            }

            _map[wrapper] = localbuilder;

            // Callers receive only the package's local; the runtime local stays internal and is
            // reached through the map.
            return local;
        }

        public override void Emit(OpCode opcode, LocalBuilder local)
        {
            EntityWrappers.LocalBuilderReferenceWrapper wrapper = new EntityWrappers.LocalBuilderReferenceWrapper(local);

            // A local declared through another generator or manager has no mapping and is
            // rejected.
            if (!_map.ContainsKey(wrapper))
            {
                throw new ArgumentException("LocalBuilder unknown");
            }

            // The package's local is translated to its runtime counterpart before emitting.
            _ilGenerator.Emit(opcode, _map[wrapper]);
        }

        public override void BeginCatchBlock(Type? exceptionType)
        {
            _ilGenerator.BeginCatchBlock(exceptionType);
        }

        public override void BeginExceptFilterBlock()
        {
            // Filter blocks are never forwarded; this call always throws.
            throw new NotSupportedException();
        }

        public override Label BeginExceptionBlock()
        {
            return _ilGenerator.BeginExceptionBlock();
        }

        public override void EndExceptionBlock()
        {
            _ilGenerator.EndExceptionBlock();
        }
    }
}
