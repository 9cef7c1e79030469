/*
 * Translates a recorded list of ILGenerator-style instructions into raw IL through a
 * System.Reflection.Metadata InstructionEncoder. Convert walks the store's instructions in order
 * and sends each one by its CallCommand to a converter. Plain opcodes become encoder calls.
 * Token-bearing opcodes first resolve a metadata handle through resolver callbacks. Branches map
 * each Reflection.Emit Label to a LabelHandle through the shared label manager. Exception blocks
 * are tracked on a stack of TryCatchBlockInfo that the begin, catch and end converters push,
 * replace and pop; the catch region is registered with the ControlFlowBuilder only when the block
 * ends.
 */
using System.Reflection.Emit.PTC.Mathcad.Mpl.EntityWrappers;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.Metadata;
using System.Reflection.Emit;
using System;
using System.ComponentModel;
using System.Linq;
using OpCode = System.Reflection.Emit.OpCode;
using OpCodes = System.Reflection.Emit.OpCodes;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    /// <summary>
    /// Holds the encoder labels for one try/catch block while it is being converted, plus the
    /// resolved catch type. It is a struct, so every change must be written back to the stack entry
    /// rather than made on a copy.
    /// </summary>
    struct TryCatchBlockInfo
    {
        /// <summary>
        /// Registered in the label manager under the caller's Label, so Leave instructions in user
        /// code that name that Label jump to the end of the whole block.
        /// </summary>
        public LabelHandle endExceptionBlockLabel;
        /// <summary>
        /// Together with labelTryEnd, marks the protected range passed to AddCatchRegion.
        /// </summary>
        public LabelHandle labelTryStart;
        public LabelHandle labelTryEnd;
        /// <summary>
        /// Marked at the same offset as labelTryEnd, so the handler begins exactly where the try
        /// range stops.
        /// </summary>
        public LabelHandle labelCatchStart;
        public LabelHandle labelCatchEnd;
        /// <summary>
        /// Either a TypeDefinitionHandle or a TypeReferenceHandle, set only by
        /// ConvertBeginCatchBlock; it stays default if no catch block was converted.
        /// </summary>
        public EntityHandle exceptionToken;
    }

    /// <summary>
    /// Holds the per-method conversion state: the recorded instructions, the label map and the open
    /// exception blocks. One instance converts the store's instruction list through one encoder.
    /// </summary>
    internal class ILCodeConverter
    {
        private MetadataBuilder _metadata;
        private MetadataReferenceTracker _referencesTracker;
        private TypeBuilder _typeBuilder;
        /// <summary>
        /// Source of the instructions; the constructor accepts only an ILGeneratorStore.
        /// </summary>
        private ILGeneratorStore _codeStore;
        /// <summary>
        /// Maps Reflection.Emit Label values to encoder LabelHandles; entries are added when a
        /// label is declared or an exception block begins, and they are read by every branch and
        /// mark.
        /// </summary>
        private LabelManager _labelManager;
        /// <summary>
        /// Used only to look up method handles in ConvertEmitCall.
        /// </summary>
        private ModuleBuilder _moduleBuilder;
        /// <summary>
        /// Innermost open exception block on top. Nested blocks work because an inner End pops its
        /// own entry before the outer block's Catch or End reads the stack.
        /// </summary>
        private System.Collections.Generic.Stack<TryCatchBlockInfo> _tryCatchStack = new System.Collections.Generic.Stack<TryCatchBlockInfo>();

        public ILCodeConverter(MetadataBuilder metadata, MetadataReferenceTracker referencesTracker, TypeBuilder typeBuilder, CommonMemberData commonMemberData)
        {
            _metadata = metadata;
            _referencesTracker = referencesTracker;
            _typeBuilder = typeBuilder;
            // The pattern match both narrows and validates; any other store type makes
            // construction throw, so later code can rely on ILGeneratorStore members.
            _codeStore = commonMemberData.codeStore is ILGeneratorStore iLGenerator ? iLGenerator : throw new InvalidEnumArgumentException("codeStore must be ILGeneratorStore");
            _labelManager = commonMemberData.labelManager;
            _moduleBuilder = typeBuilder.Module;
        }

        /// <summary>
        /// Emits the whole body in one pass, in recorded order. Labels must be declared before any
        /// instruction that branches to or marks them, because lookups go through _labelManager as
        /// each instruction is converted. CallCommand values not matched below are silently
        /// skipped.
        /// </summary>
        public void Convert(InstructionEncoder instructionEncoder)
        {
            foreach(var inst in _codeStore.Instructions)
            {
                if(inst.CallCommand == ILCallsEncoding.eEmit)
                {
                    ConvertEmit(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eEmitCall)
                {
                    ConvertEmitCall(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eDeclareLabel)
                {
                    ConvertDeclareLabel(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eMarkLabel)
                {
                    ConvertMarkLabel(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eBeginExceptionBlock)
                {
                    ConvertBeginExceptionBlock(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eBeginCatchBlock)
                {
                    ConvertBeginCatchBlock(_metadata, _typeBuilder, inst, instructionEncoder);
                }else if (inst.CallCommand == ILCallsEncoding.eEndExceptionBlock)
                {
                    ConvertEndExceptionBlock(_metadata, _typeBuilder, inst, instructionEncoder);
                }
            }
        }

        /// <summary>
        /// Converts one ordinary emit. Constants and local or argument operands are written inline.
        /// Type, field and method operands are resolved to metadata handles, and the opcode and
        /// token are written inside the success callback, so nothing is emitted when resolution
        /// fails. Label operands become branch targets. Any opcode not listed throws
        /// NotImplementedException.
        /// </summary>
        private void ConvertEmit(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            if(inst.OpCode == OpCodes.Ldc_R8)
            {
                // The operand is unboxed directly, so it must be a boxed double; a boxed float or
                // int would throw InvalidCastException.
                var value = (double)inst.Operand;
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldc_r8);
                // The double's raw IEEE 754 bits follow the opcode as 8 bytes; for 1.0 the bits
                // are 0x3FF0000000000000, written little-endian.
                instructionEncoder.CodeBuilder.WriteUInt64(BitConverter.DoubleToUInt64Bits(value));
            }else if(inst.OpCode == OpCodes.Ldc_I4)
            {
                var value = (int)inst.Operand;
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldc_i4);
                instructionEncoder.CodeBuilder.WriteInt32(value);
            }else if(inst.OpCode == OpCodes.Ldc_I4_S)
            {
                // The operand must be a boxed byte; for example, 5 produces the opcode followed by
                // the single byte 0x05. A boxed sbyte or int would fail the cast.
                var value = (byte)inst.Operand;
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldc_i4_s);
                instructionEncoder.CodeBuilder.WriteByte(value);
            }else if(inst.OpCode == OpCodes.Ldstr)
            {
                var str = (inst.Operand as string) ?? throw new InvalidOperationException("Operand must be a String");
                // Adds the string to the #US heap, or reuses the existing entry; identical strings
                // share one handle. The encoder then writes ldstr with that token.
                var hString = metadata.GetOrAddUserString(str);
                instructionEncoder.LoadString(hString);
            }else if(inst.OpCode == OpCodes.Ldarg_S)
            {
                // Only a byte index is supported, which matches the one-byte operand of ldarg.s;
                // indices of 256 or more cannot be expressed here.
                if(inst.decalaredType == typeof(byte))
                {
                    if(inst.Operand == null)
                    {
                        throw new ArgumentNullException("Object is null.");
                    }
                    byte operand = (byte)inst.Operand;
                    instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldarg_s);
                    instructionEncoder.CodeBuilder.WriteByte(operand);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }else if(inst.OpCode == OpCodes.Box)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
                // ResolveHandleEmit takes a success callback that receives the handle and a
                // failure callback that receives the unresolved type. Here the failure callback
                // always throws. This same resolve-then-emit shape repeats for Unbox, Ldobj,
                // Isinst, Newarr and the catch type.
                TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
                (Handle handle) =>
                {
                    // Box accepts only type definitions (types in this module) and type references
                    // (types from other assemblies). Any other handle kind, such as a type
                    // specification, is rejected.
                    if(handle.Kind == HandleKind.TypeDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Box);
                        instructionEncoder.Token((TypeDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.TypeReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Box);
                        instructionEncoder.Token((TypeReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                    }
                }, 
                (Type type) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
                });
            }else if(inst.OpCode == OpCodes.Unbox)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
                TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.TypeDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Unbox);
                        instructionEncoder.Token((TypeDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.TypeReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Unbox);
                        instructionEncoder.Token((TypeReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                    }
                }, 
                (Type type) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
                });
            }else if(inst.OpCode == OpCodes.Ldobj)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
                TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.TypeDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldobj);
                        instructionEncoder.Token((TypeDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.TypeReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldobj);
                        instructionEncoder.Token((TypeReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                    }
                }, 
                (Type type) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
                });
            }else if(inst.OpCode == OpCodes.Isinst)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
                TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.TypeDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Isinst);
                        instructionEncoder.Token((TypeDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.TypeReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Isinst);
                        instructionEncoder.Token((TypeReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                    }
                }, 
                (Type type) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
                });
            }else if(inst.OpCode == OpCodes.Newarr)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
                TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.TypeDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Newarr);
                        instructionEncoder.Token((TypeDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.TypeReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Newarr);
                        instructionEncoder.Token((TypeReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                    }
                }, 
                (Type type) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
                });
            }else if(inst.OpCode == OpCodes.Stfld || inst.OpCode == OpCodes.Stsfld)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                // The store and static-store forms share one branch. The opcode is chosen here,
                // before resolution, and captured by the callback below.
                var opcode = inst.OpCode == OpCodes.Stfld ? System.Reflection.Metadata.ILOpCode.Stfld : System.Reflection.Metadata.ILOpCode.Stsfld;
                var fieldInfo = (inst.Operand as FieldInfo) ?? throw new InvalidOperationException("Operand must be a FieldInfo");
                // A field in this module resolves to a FieldDefinitionHandle; a field elsewhere
                // resolves to a MemberReferenceHandle. Either kind is written as the token after
                // the chosen opcode.
                FieldHandleResolver.ResolveHandleEmit(_typeBuilder, fieldInfo, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.FieldDefinition)
                    {
                        instructionEncoder.OpCode(opcode);
                        instructionEncoder.Token((FieldDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.OpCode(opcode);
                        instructionEncoder.Token((MemberReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a FieldDefinitionHandle or MemberReferenceHandle");
                    }
                }, 
                (FieldInfo field) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for fiedl {field.Name}");
                });
            }else if(inst.OpCode == OpCodes.Ldfld || inst.OpCode == OpCodes.Ldsfld)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var opcode = inst.OpCode == OpCodes.Ldfld ? System.Reflection.Metadata.ILOpCode.Ldfld : System.Reflection.Metadata.ILOpCode.Ldsfld;
                var fieldInfo = (inst.Operand as FieldInfo) ?? throw new InvalidOperationException("Operand must be a FieldInfo");
                FieldHandleResolver.ResolveHandleEmit(_typeBuilder, fieldInfo, 
                (Handle handle) =>
                {
                    if(handle.Kind == HandleKind.FieldDefinition)
                    {
                        instructionEncoder.OpCode(opcode);
                        instructionEncoder.Token((FieldDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.OpCode(opcode);
                        instructionEncoder.Token((MemberReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a FieldDefinitionHandle or MemberReferenceHandle");
                    }
                }, 
                (FieldInfo field) =>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for fiedl {field.Name}");
                });
            }else if(inst.OpCode == OpCodes.Callvirt)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var methodBase = (inst.Operand as MethodBase) ?? throw new InvalidOperationException("Operand type must be MethodBase");
                // A virtual call may target a method definition, a member reference, or a method
                // specification (a generic method instantiation).
                MethodHandleResolver.ResolveHandleEmit(typeBuilder, methodBase,
                (Handle handle)=>
                {
                    if(handle.Kind == HandleKind.MethodDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Callvirt);
                        instructionEncoder.Token((MethodDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Callvirt);
                        instructionEncoder.Token((MemberReferenceHandle)handle);
                    }else if(handle.Kind == HandleKind.MethodSpecification)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Callvirt);
                        instructionEncoder.Token((MethodSpecificationHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a MethodDefinitionHandle, MethodSpecificationHandle or MemberReferenceHandle");
                    }
                    
                }, 
                (methodBase)=>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {methodBase.Name}");
                });
            }else if(inst.OpCode == OpCodes.Ldftn)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var methodBase = (inst.Operand as MethodBase) ?? throw new InvalidOperationException("Operand type must be MethodBase");
                MethodHandleResolver.ResolveHandleEmit(typeBuilder, methodBase,
                (Handle handle)=>
                {
                    // Unlike Callvirt and Call, Ldftn and Newobj accept only definition or
                    // reference handles; a MethodSpecification handle throws here.
                    if(handle.Kind == HandleKind.MethodDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldftn);
                        instructionEncoder.Token((MethodDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldftn);
                        instructionEncoder.Token((MemberReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a MethodDefinitionHandle or MemberReferenceHandle");
                    }
                    
                }, 
                (methodBase)=>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {methodBase.Name}");
                });
            }else if(inst.OpCode == OpCodes.Call)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var methodBase = (inst.Operand as MethodBase) ?? throw new InvalidOperationException("Operand type must be MethodBase");
                MethodHandleResolver.ResolveHandleEmit(typeBuilder, methodBase,
                (Handle handle)=>
                {
                    if(handle.Kind == HandleKind.MethodDefinition)
                    {
                        // InstructionEncoder.Call writes the call opcode and the token together,
                        // so no separate OpCode call is needed in this branch.
                        instructionEncoder.Call((MethodDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.Call((MemberReferenceHandle)handle);
                    }else if(handle.Kind == HandleKind.MethodSpecification)
                    {
                        instructionEncoder.Call((MethodSpecificationHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a MethodDefinitionHandle, MethodSpecificationHandle or MemberReferenceHandle");
                    }
                    
                }, 
                (methodBase)=>
                {
                    throw new InvalidOperationException($"Cannot resolve the handle for {methodBase.Name}");
                });
            }else if(inst.OpCode == OpCodes.Newobj)
            {
                if (inst.decalaredType == null) {
                    throw new InvalidOperationException("Declared type must be not null");
                }
                var methodBase = (inst.Operand as MethodBase) ?? throw new InvalidOperationException("Operand type must be MethodBase");
                MethodHandleResolver.ResolveHandleEmit(typeBuilder, methodBase,
                (Handle handle)=>{
                    if(handle.Kind == HandleKind.MethodDefinition)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Newobj);
                        instructionEncoder.Token((MethodDefinitionHandle)handle);
                    }else if(handle.Kind == HandleKind.MemberReference)
                    {
                        instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Newobj);
                        instructionEncoder.Token((MemberReferenceHandle)handle);
                    }
                    else
                    {
                        throw new InvalidOperationException("Operand must be a MethodDefinitionHandle or MemberReferenceHandle");
                    }
                }, 
                (methodBase)=>{
                    throw new InvalidOperationException($"Cannot resolve the handle for method {methodBase.Name}");
                    });
            }else if(inst.OpCode == OpCodes.Leave)
            {
                // For Leave the declared type must be Label itself, checked before the operand is
                // unboxed.
                if(inst.decalaredType == typeof(Label))
                {
                    if(inst.Operand == null)
                    {
                        throw new ArgumentNullException("Object is null.");
                    }
                    // The encoder writes a placeholder offset for this long-form leave. The
                    // ControlFlowBuilder fills in the real offset once the target label has been
                    // marked.
                    instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Leave, _labelManager.GetLabelHandle((Label)inst.Operand));
                    
                }
                else
                {
                    throw new ArgumentException("The 'Operand' must be 'Label' here");
                }
            }else if(inst.OpCode == OpCodes.Stloc)
            {
                var localBuilder = (inst.Operand as LocalBuilder) ?? throw new InvalidOperationException("Operand must be a LocalBuilder");
                // StoreLocal and LoadLocal pick the shortest encoding from the index: 0 to 3 use
                // stloc.0 to stloc.3, up to 255 use stloc.s, and larger indices use stloc. For
                // example, LocalIndex 2 becomes stloc.2.
                instructionEncoder.StoreLocal(localBuilder.LocalIndex);
            }else if(inst.OpCode == OpCodes.Ldloc)
            {
                var localBuilder = (inst.Operand as LocalBuilder) ?? throw new InvalidOperationException("Operand must be a LocalBuilder");
                instructionEncoder.LoadLocal(localBuilder.LocalIndex);
            }else if(inst.OpCode == OpCodes.Br)
            {
                // The operand is checked for null and then for its exact runtime type before
                // unboxing, so a wrong operand raises InvalidOperationException instead of a cast
                // error. The three conditional branches below repeat this check.
                if (inst.Operand == null) {
                    throw new InvalidOperationException("Operand must be not null");
                }
                if (inst.Operand.GetType() != typeof(Label)) {
                    throw new InvalidOperationException("Operand type must be Label");
                }
                var label = (Label)inst.Operand;
                // Long-form br with a 4-byte offset; the target LabelHandle must already be in
                // _labelManager from an earlier DeclareLabel or BeginExceptionBlock.
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Br, _labelManager.GetLabelHandle(label));
            }else if(inst.OpCode == OpCodes.Brfalse)
            {
                if (inst.Operand == null) {
                    throw new InvalidOperationException("Operand must be not null");
                }
                if (inst.Operand.GetType() != typeof(Label)) {
                    throw new InvalidOperationException("Operand type must be Label");
                }
                var label = (Label)inst.Operand;
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Brfalse, _labelManager.GetLabelHandle(label));
            }else if(inst.OpCode == OpCodes.Brtrue)
            {
                if (inst.Operand == null) {
                    throw new InvalidOperationException("Operand must be not null");
                }
                if (inst.Operand.GetType() != typeof(Label)) {
                    throw new InvalidOperationException("Operand type must be Label");
                }
                var label = (Label)inst.Operand;
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Brtrue, _labelManager.GetLabelHandle(label));
            }else if(inst.OpCode == OpCodes.Bne_Un)
            {
                if (inst.Operand == null) {
                    throw new InvalidOperationException("Operand must be not null");
                }
                if (inst.Operand.GetType() != typeof(Label)) {
                    throw new InvalidOperationException("Operand type must be Label");
                }
                var label = (Label)inst.Operand;
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Bne_un, _labelManager.GetLabelHandle(label));
            }else if(inst.OpCode == OpCodes.Switch)
            {
                if (inst.Operand == null) {
                    throw new InvalidOperationException("Operand must be not null");
                }
                if (inst.Operand.GetType() != typeof(Label[])) {
                    throw new InvalidOperationException("Operand type must be Label[]");
                }
                // Every Label is mapped to its handle first, so an undeclared label fails before
                // anything is written for the switch.
                var labels = ((Label[])inst.Operand).Select(l=> _labelManager.GetLabelHandle(l)).ToArray();
                // Switch(n) writes the opcode and the count, and the returned encoder expects
                // exactly n Branch calls in order. For example, three labels give Switch(3)
                // followed by three target offsets, one per jump-table entry.
                var switchEncoder = instructionEncoder.Switch(labels.Length);
                foreach(var labelHandle in labels)
                {
                    switchEncoder.Branch(labelHandle);
                }
            }else if(inst.OpCode == OpCodes.Ldc_I4_0)
            {
                // LoadConstantI4 chooses the short form for small values, so these recorded short
                // opcodes map back to ldc.i4.0 through ldc.i4.8.
                instructionEncoder.LoadConstantI4(0);
            }else if(inst.OpCode == OpCodes.Ldc_I4_1)
            {
                instructionEncoder.LoadConstantI4(1);
            }else if(inst.OpCode == OpCodes.Ldc_I4_2)
            {
                instructionEncoder.LoadConstantI4(2);
            }else if(inst.OpCode == OpCodes.Ldc_I4_3)
            {
                instructionEncoder.LoadConstantI4(3);
            }else if(inst.OpCode == OpCodes.Ldc_I4_4)
            {
                instructionEncoder.LoadConstantI4(4);
            }else if(inst.OpCode == OpCodes.Ldc_I4_5)
            {
                instructionEncoder.LoadConstantI4(5);
            }else if(inst.OpCode == OpCodes.Ldc_I4_6)
            {
                instructionEncoder.LoadConstantI4(6);
            }else if(inst.OpCode == OpCodes.Ldc_I4_7)
            {
                instructionEncoder.LoadConstantI4(7);
            }else if(inst.OpCode == OpCodes.Ldc_I4_8)
            {
                instructionEncoder.LoadConstantI4(8);
            }else if(inst.OpCode == OpCodes.Dup)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Dup);
            }else if(inst.OpCode == OpCodes.Ldnull)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldnull);
            }else if(inst.OpCode == OpCodes.Stelem_Ref)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Stelem_ref);
            }else if(inst.OpCode == OpCodes.Stelem_R8)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Stelem_r8);
            }else if(inst.OpCode == OpCodes.Stelem_I4)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Stelem_i4);
            }else if(inst.OpCode == OpCodes.Ldelem_Ref)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldelem_ref);
            }else if(inst.OpCode == OpCodes.Ret)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ret);
            }else if(inst.OpCode == OpCodes.Ldarg_0)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldarg_0);
            }else if(inst.OpCode == OpCodes.Ldarg_1)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldarg_1);
            }else if(inst.OpCode == OpCodes.Ldarg_2)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldarg_2);
            }else if(inst.OpCode == OpCodes.Ldarg_3)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldarg_3);
            }else if(inst.OpCode == OpCodes.Ldlen)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ldlen);
            }else if(inst.OpCode == OpCodes.Ceq)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ceq);
            }else if(inst.OpCode == OpCodes.Clt)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Clt);
            }else if(inst.OpCode == OpCodes.Clt_Un)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Clt_un);
            }else if(inst.OpCode == OpCodes.Cgt)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Cgt);
            }else if(inst.OpCode == OpCodes.Cgt_Un)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Cgt_un);
            }else if(inst.OpCode == OpCodes.Pop)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Pop);
            }else if(inst.OpCode == OpCodes.Add)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Add);
            }else if(inst.OpCode == OpCodes.Sub)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Sub);
            }else if(inst.OpCode == OpCodes.Mul)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Mul);
            }else if(inst.OpCode == OpCodes.Div)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Div);
            }else if(inst.OpCode == OpCodes.Or)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Or);
            }else if(inst.OpCode == OpCodes.And)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.And);
            }else if(inst.OpCode == OpCodes.Xor)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Xor);
            }else if(inst.OpCode == OpCodes.Throw)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Throw);
            }else if(inst.OpCode == OpCodes.Tailcall)
            {
                // Tail is a prefix and emits no operation of its own, so the recorded call that
                // follows it must come next in the instruction list.
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Tail);
            }else if(inst.OpCode == OpCodes.Conv_Ovf_I4)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_ovf_i4);
            }else if(inst.OpCode == OpCodes.Conv_R4)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_r4);
            }else if(inst.OpCode == OpCodes.Conv_R8)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_r8);
            }else if(inst.OpCode == OpCodes.Conv_I4)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_i4);
            }else if(inst.OpCode == OpCodes.Conv_I8)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_i8);
            }else if(inst.OpCode == OpCodes.Conv_U4)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_u4);
            }else if(inst.OpCode == OpCodes.Conv_U8)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Conv_u8);
            }else if(inst.OpCode == OpCodes.Neg)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Neg);
            }else if(inst.OpCode == OpCodes.Rem)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Rem);
            }else if(inst.OpCode == OpCodes.Ckfinite)
            {
                instructionEncoder.OpCode(System.Reflection.Metadata.ILOpCode.Ckfinite);
            }
            else
            {
                // Reached for any recorded opcode without a branch above.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Handles EmitCall entries; only Call is supported. Unlike the Call path in ConvertEmit,
        /// the handle is not resolved here but looked up among the methods the module has already
        /// defined.
        /// </summary>
        private void ConvertEmitCall(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            if(inst.OpCode == OpCodes.Call)
            {
                var methodInfo = (inst.Operand as MethodInfo) ?? throw new InvalidOperationException("Operand must be a MethodInfo");
                // The MethodInfo is wrapped so that it can serve as the lookup key. The method
                // must already be registered in _definedMethods when its body is converted, or the
                // indexer lookup fails.
                var methodHandle = _moduleBuilder._definedMethods[new MethodReferenceWrapper(methodInfo)];
                instructionEncoder.Call(methodHandle);
            }else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Creates an encoder label for a Reflection.Emit Label and records the pair. Later branch
        /// and mark instructions need this entry, so the declaration must come before them in the
        /// list.
        /// </summary>
        private void ConvertDeclareLabel(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            if(inst.decalaredType == typeof(Label))
            {
                if(inst.Operand == null)
                {
                    throw new ArgumentNullException("Object is null.");
                }
                var label = (Label)inst.Operand;
                // The new label is unbound; its offset is set only when a MarkLabel instruction
                // for the same Label is converted.
                var labelHandle = instructionEncoder.DefineLabel();
                _labelManager.AddLabelHandle(label, labelHandle);

            }else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Binds a declared label to the current IL offset, which is the point after everything
        /// emitted so far. Every branch to it, whether earlier or later, is resolved to this
        /// position.
        /// </summary>
        private void ConvertMarkLabel(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            if(inst.decalaredType == typeof(Label))
            {
                if(inst.Operand == null)
                {
                    throw new ArgumentNullException("Object is null.");
                }
                var label = (Label)inst.Operand;
                var labelHandle = _labelManager.GetLabelHandle(label);
                instructionEncoder.MarkLabel(labelHandle);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Opens a try block. The Label operand becomes the block's end target, four internal
        /// labels are defined for the catch region, and the try start is marked at the current
        /// offset. The filled info is then pushed for the matching catch and end.
        /// </summary>
        private void ConvertBeginExceptionBlock(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            var tryCatchInfo = new TryCatchBlockInfo();
            // The caller's Label names the point after the whole block; registering it lets
            // recorded Leave instructions target it through _labelManager.
            if(inst.decalaredType == typeof(Label))
            {
                if(inst.Operand == null)
                {
                    throw new ArgumentNullException("Object is null.");
                }
                var label = (Label)inst.Operand;
                
                var labelHandle = instructionEncoder.DefineLabel();
                _labelManager.AddLabelHandle(label, labelHandle);
                
                tryCatchInfo.endExceptionBlockLabel = labelHandle;
            }else
            {
                throw new ArgumentException("The 'Operand' must be 'Label' here");
            }
            
            // These four labels exist only in the block info and are never added to _labelManager,
            // so user instructions cannot branch to them.
            tryCatchInfo.labelTryStart = instructionEncoder.DefineLabel();
            tryCatchInfo.labelTryEnd = instructionEncoder.DefineLabel();
            tryCatchInfo.labelCatchStart = instructionEncoder.DefineLabel();
            tryCatchInfo.labelCatchEnd = instructionEncoder.DefineLabel();
            // The try range starts at the current offset, which is just after the previous
            // recorded instruction.
            instructionEncoder.MarkLabel(tryCatchInfo.labelTryStart);
            // Pushed last, so the catch and end converters find this block on top of the stack.
            _tryCatchStack.Push(tryCatchInfo);
        }

        /// <summary>
        /// Switches from the try body to the handler. It records the caught type, closes the
        /// protected range with a leave, and marks the handler start. Only one catch per block is
        /// kept: a second catch would overwrite exceptionToken.
        /// </summary>
        private void ConvertBeginCatchBlock(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            // Peek copies the struct; calling Peek on an empty stack throws
            // InvalidOperationException, so a catch needs an earlier BeginExceptionBlock.
            var tryCatchInfo = _tryCatchStack.Peek();
            if (inst.decalaredType == null) {
                throw new InvalidOperationException("Declared type must be not null");
            }
            var type = (inst.Operand as Type) ?? throw new InvalidOperationException("Operand must be a Type");
            // The callback assigns to the captured local copy, not to the stack entry, which is
            // why the copy is pushed back below.
            TypeHandleResolver.ResolveHandleEmit(_typeBuilder, type, 
            (Handle handle) =>
            {
                if(handle.Kind == HandleKind.TypeDefinition)
                {
                    tryCatchInfo.exceptionToken = (TypeDefinitionHandle)handle;
                }else if(handle.Kind == HandleKind.TypeReference)
                {
                    tryCatchInfo.exceptionToken = (TypeReferenceHandle)handle;
                }
                else
                {
                    throw new InvalidOperationException("Operand must be a TypeDefinitionHandle or TypeReferenceHandle");
                }
            }, 
            (Type type) =>
            {
                throw new InvalidOperationException($"Cannot resolve the handle for {type.Name}");
            });
            // Replaces the top entry with the updated copy so ConvertEndExceptionBlock sees
            // exceptionToken; without it the popped info would still carry the default token.
            _tryCatchStack.Pop();
            _tryCatchStack.Push(tryCatchInfo);
            
            if(tryCatchInfo.endExceptionBlockLabel.GetType() == typeof(LabelHandle))
            {
                // A try body must exit through leave rather than fall through into the handler, so
                // a leave to the block end is emitted before the handler begins.
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Leave, tryCatchInfo.endExceptionBlockLabel);
            }else
            {
                throw new ArgumentException("The 'Operand' must be 'LabelHandle' here");
            }
            
            // Both labels are bound to the same offset, just after the leave, so the try range
            // ends exactly where the handler starts.
            instructionEncoder.MarkLabel(tryCatchInfo.labelTryEnd);
            instructionEncoder.MarkLabel(tryCatchInfo.labelCatchStart);
        }

        /// <summary>
        /// Closes the innermost block. It emits the handler's exit, marks where the handler and the
        /// block end, and registers the catch region with the collected labels and type.
        /// </summary>
        private void ConvertEndExceptionBlock(MetadataBuilder metadata, TypeBuilder typeBuilder, ILInstruction inst, InstructionEncoder instructionEncoder)
        {
            // Pop removes the block for good; an End without a matching Begin throws on the empty
            // stack.
            var tryCatchInfo = _tryCatchStack.Pop();
            if((tryCatchInfo.endExceptionBlockLabel.GetType() == typeof(LabelHandle)))
            {
                var labelTryFinish = tryCatchInfo.endExceptionBlockLabel;
                // The handler must also exit through leave; it targets the same end label as the
                // try body's leave.
                instructionEncoder.Branch(System.Reflection.Metadata.ILOpCode.Leave, labelTryFinish);
                // Handler end and block end share one offset, so code after the block starts right
                // after the final leave.
                instructionEncoder.MarkLabel(tryCatchInfo.labelCatchEnd);
                instructionEncoder.MarkLabel(labelTryFinish);
            }else
            {
                throw new ArgumentException("The 'exception block' label must be 'LabelHandle'");
            }
            // Catch regions can only be recorded when the encoder was created with a
            // ControlFlowBuilder; otherwise this throws before anything is registered.
            var controlFlowBuilder = instructionEncoder.ControlFlowBuilder ?? throw new ArgumentNullException("ControlFlowBuilder must be not null");
            // The region is added only after all four labels are marked; the builder converts them
            // to offsets when the method body is serialized.
            controlFlowBuilder.AddCatchRegion(tryCatchInfo.labelTryStart, tryCatchInfo.labelTryEnd, tryCatchInfo.labelCatchStart, tryCatchInfo.labelCatchEnd, tryCatchInfo.exceptionToken);
        }
    }
}
