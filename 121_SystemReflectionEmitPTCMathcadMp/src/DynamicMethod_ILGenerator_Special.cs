/*
 * Wraps an ILGenerator and forwards IL emission to it, with a flag that lets most Emit overloads
 * drop instructions and with tracing around method calls. The Emit overload taking a MethodInfo
 * places calls to Probe0 and Probe1 around the real instruction, each passing the target's
 * "Type::Name" string and popping the result, so the generated method logs before and after that
 * call at run time. Locals are declared twice, once in the master method's LocalVariableManager
 * and once in the underlying generator, and _map links the two. DeclareLocal must therefore run
 * before any Emit that refers to the local.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

class DynamicMethod_ILGenerator_Special : DynamicMethod_ILGenerator
{
    /* Этот параметр нужен для того, чтобы определить что надо пропускать в эмиттинге	*/
    /* в исключениях (иначе переделовывать работу с исключениями было бы чересчур дорого) */
    bool _ignore_call = false;
    
    public DynamicMethod_ILGenerator_Special(System.Reflection.Emit.ILGenerator ilGenerator, DynamicMethod master)
     : base(ilGenerator, master)
    {
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode)
    {
        // Same gate as in the forwarding overloads below: when _ignore_call is set, the
        // instruction is dropped, not queued for later.
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Byte arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, Double arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Int16 arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Int32 arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Int64 arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, float arg)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, arg);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, string str)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, str);
    }

    /// <summary>
    /// Label definition and marking are not gated by _ignore_call, so a label is always created and
    /// marked in the underlying generator even while instructions are being skipped.
    /// </summary>
    public override System.Reflection.Emit.Label DefineLabel()
    {
        return _ilGenerator.DefineLabel();
    }

    public override void MarkLabel(System.Reflection.Emit.Label lb)
    {
       _ilGenerator.MarkLabel(lb);
    }

    /// <summary>
    /// Called from generated code before a traced call; arg1 must be a string (the Type::Name text
    /// pushed by Emit(MethodInfo)) or the cast throws InvalidCastException. The fresh object
    /// returned exists only to be removed by the emitted Pop.
    /// </summary>
    public static object Probe0(object arg1)
    {
        string s_arg1 = (string)arg1;
        Logger.Log(">>> Probe0 " + s_arg1);
        return new System.Object();
    }

    /// <summary>
    /// Counterpart of Probe0 that runs after the traced call; the "&gt;&gt;&gt; Probe1" prefix lets
    /// entry and exit be told apart in the log.
    /// </summary>
    public static object Probe1(object arg1)
    {
        string s_arg1 = (string)arg1;
        Logger.Log(">>> Probe1 " + s_arg1);
        return new System.Object();
    }

    /// <summary>
    /// Returns arg2 unchanged and does not use arg1.
    /// </summary>
    public static object Probe_Int32_Object(int arg1, object arg2)
    {
        return arg2;
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Reflection.MethodInfo meth)
    {
        if (_ignore_call) return;
        
        if (meth.Name != null)
        {                        
            // Probe0 is looked up by name with an exact single-object parameter list each time a
            // MethodInfo is emitted.
            MethodInfo Probe0Method = typeof(DynamicMethod_ILGenerator_Special).GetMethod
                (
                    "Probe0", BindingFlags.Public | BindingFlags.Static, null,
                    new Type[] { typeof(object) }, null
                );
            // For a target such as Math.Sin the pushed string is "System.Math::Sin"; if
            // DeclaringType is null, the ?. yields null and the string becomes "::Sin".
            _ilGenerator.Emit(OpCodes.Ldstr, meth.DeclaringType?.FullName + "::" + meth.Name);
            // The log records only meth.Name, not the full Type::Name string that was emitted.
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Ldstr}, str = {meth.Name}");
            _ilGenerator.Emit(OpCodes.Call, Probe0Method);
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Call} , MethodInfo = {LoggerAssistant.GetFullNameWithAssembly(Probe0Method)}");
            // Pop discards Probe0's result, so the evaluation stack is as before the probe and the
            // real call sees only its own arguments.
            _ilGenerator.Emit(OpCodes.Pop);
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Pop}");
        }
        
        // The real instruction sits between the two probes, so at run time Probe0 runs before the
        // target and Probe1 after it returns.
        _ilGenerator.Emit(opcode, meth);

        if (meth.Name != null)
        {
            MethodInfo Probe1Method = typeof(DynamicMethod_ILGenerator_Special).GetMethod
                (
                    "Probe1", BindingFlags.Public | BindingFlags.Static, null,
                    new Type[] { typeof(object) }, null
                );
            // This sequence pushes and pops its own value on top of whatever the call left, so the
            // call's return value, if any, stays on the stack beneath it.
            _ilGenerator.Emit(OpCodes.Ldstr, meth.DeclaringType?.FullName + "::" + meth.Name);
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Ldstr}, str = {meth.Name}");
            _ilGenerator.Emit(OpCodes.Call, Probe1Method);
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Call} , MethodInfo = {LoggerAssistant.GetFullNameWithAssembly(Probe1Method)}");
            _ilGenerator.Emit(OpCodes.Pop);
            Logger.Log($"IlGenerator {Id} opcode = {OpCodes.Pop}");
        }
    }

    public override void Emit(OpCode opcode, ConstructorInfo con)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, con);
    }

    public override void Emit(OpCode opcode, Type cls)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, cls);
    }

    public override void Emit(OpCode opcode, FieldInfo field)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, field);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Reflection.Emit.Label label)
    {
        if (_ignore_call) return;
        
        _ilGenerator.Emit(opcode, label);
    }

    public override void Emit(System.Reflection.Emit.OpCode opcode, System.Reflection.Emit.Label[] labels)
    {
        if (_ignore_call) return;

        _ilGenerator.Emit(opcode, labels);
    }

    public override void EmitCall(System.Reflection.Emit.OpCode opcode, System.Reflection.MethodInfo methodInfo, Type[] optionalParameterTypes)
    {
        if (_ignore_call) return;
        
        _ilGenerator.EmitCall(opcode, methodInfo, optionalParameterTypes);
    }

    /// <summary>
    /// Unlike the unmanaged EmitCalli overload, this one is not gated by _ignore_call.
    /// </summary>
    public override void EmitCalli(System.Reflection.Emit.OpCode opcode, System.Reflection.CallingConventions callingConvention, System.Type returnType, System.Type[] parameterTypes, System.Type[] optionalParameterTypes)
    {
        _ilGenerator.EmitCalli(opcode, callingConvention, returnType, parameterTypes, optionalParameterTypes);
    }

    public override void EmitCalli(System.Reflection.Emit.OpCode opcode, System.Runtime.InteropServices.CallingConvention unmanagedCallConv, System.Type returnType, System.Type[] parameterTypes)
    {
        if (_ignore_call) return;
        
        _ilGenerator.EmitCalli(opcode, unmanagedCallConv, returnType, parameterTypes);
    }

    /// <summary>
    /// Creates two locals: one through the master's LocalVariableManager, which is returned to the
    /// caller, and one in the underlying generator, which is stored in _map. A wrapper around the
    /// returned builder is the map key; a key already present throws ArgumentException. Not gated
    /// by _ignore_call, so locals are declared even while emission is skipped.
    /// </summary>
    public override LocalBuilder DeclareLocal(System.Type localType, bool pinned = false)
    {
        LocalBuilder localBuilder_new = _dynamicMethodMaster.LocalVariableManager.DeclareLocal(localType, pinned, null);
        System.Reflection.Emit.LocalBuilder pValue = _ilGenerator.DeclareLocal(localType, pinned);
        
        EntityWrappers.LocalBuilderReferenceWrapper wrapper = new EntityWrappers.LocalBuilderReferenceWrapper(localBuilder_new);
        if (_map.ContainsKey(wrapper))
            throw new ArgumentException("LocalBuilder already exists");
        _map[wrapper] = pValue;
        
        return localBuilder_new;
    }

    public override void Emit(OpCode opcode, LocalBuilder local)
    {
        if (_ignore_call) return;
        
        // Translates the caller's builder back to the underlying generator's local through _map; a
        // builder not created by this DeclareLocal throws ArgumentException.
        EntityWrappers.LocalBuilderReferenceWrapper wrapper = new EntityWrappers.LocalBuilderReferenceWrapper(local);
        
        if (!_map.ContainsKey(wrapper))
            throw new ArgumentException("LocalBuilder unknown");
        _ilGenerator.Emit(opcode, _map[wrapper]);
    }

    public override void BeginCatchBlock(Type exceptionType)
    {
        // Clearing the flag here makes instructions inside the catch handler reach the underlying
        // generator again.
        _ignore_call = false;
        _ilGenerator.BeginCatchBlock(exceptionType);
    }

    public override void BeginExceptFilterBlock()
    {
        // Filter blocks cannot be emitted through this generator; callers get
        // NotSupportedException.
        throw new NotSupportedException();
    }

    public override Label BeginExceptionBlock()
    {
        // Exception block begin and end pass straight through and leave _ignore_call unchanged.
        return _ilGenerator.BeginExceptionBlock();
    }

    public override void EndExceptionBlock()
    {
        _ilGenerator.EndExceptionBlock();
    }
}
