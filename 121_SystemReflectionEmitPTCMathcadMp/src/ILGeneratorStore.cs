/*
 * Records ILGenerator calls as a list of ILInstruction entries instead of writing IL bytes. Each
 * entry is tagged with an ILCallsEncoding value that names the call, and the list keeps the order
 * of the calls. Exception-block and label calls are stored with OpCodes.Nop, so their meaning
 * comes only from that tag. Labels and locals come from the labelManager and localVars held by the
 * CommonMemberData passed in, so their numbering lives outside this object.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  public class ILGeneratorStore : ILGenerator
  {
    /// <summary>
    /// Returns the field itself, not a copy, so callers read and can change the same list this
    /// generator appends to.
    /// </summary>
    public List<ILInstruction> Instructions
    {
      get
      {
        return instructions;
      }
    }
    private List<ILInstruction> instructions;
    private MethodBase _method;
    /// <summary>
    /// Supplies labelManager and localVars; label values and local indexes depend on this shared
    /// object, not on this generator.
    /// </summary>
    private CommonMemberData _memberData;

    internal ILGeneratorStore(MethodBase method, CommonMemberData commonMemberData)
    {
      this.instructions = new List<ILInstruction>();
      _method = method;
      _memberData = commonMemberData;
    }

    public override int ILOffset
    {
      get
      {
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// The exception type is stored as the operand with declared type System.Type; a null
    /// exceptionType becomes a null operand.
    /// </summary>
    public override void BeginCatchBlock(Type? exceptionType)
    {
      Instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eBeginCatchBlock,
              OpCodes.Nop,
              exceptionType,
              typeof(System.Type)
          ));
    }

    public override void BeginExceptFilterBlock()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The same label is stored in the eBeginExceptionBlock entry and returned, so the caller's
    /// value matches the recorded block.
    /// </summary>
    public override Label BeginExceptionBlock()
    {
      Label label = _memberData.labelManager.DefineLabel();
      Instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eBeginExceptionBlock,
              OpCodes.Nop,
              label,
              typeof(Label)
          ));

      return label;
    }

    public override void BeginFaultBlock()
    {
      throw new NotImplementedException();
    }

    public override void BeginFinallyBlock()
    {
      throw new NotImplementedException();
    }

    public override void BeginScope()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Adds no entry to Instructions. localVars gives each local an index equal to the number of
    /// locals it already holds, so the first call yields 0 and the next yields 1.
    /// </summary>
    public override LocalBuilder DeclareLocal(Type localType, bool pinned = false)
    {
      return _memberData.localVars.DeclareLocal(localType, pinned);
    }

    /// <summary>
    /// Besides creating the label, this records an eDeclareLabel entry, so the declaration keeps
    /// its place in the call order.
    /// </summary>
    public override Label DefineLabel()
    {
      Label label = _memberData.labelManager.DefineLabel();
      Instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eDeclareLabel,
              OpCodes.Nop,
              label,
              typeof(Label)
          ));

      return label;
    }

    /// <summary>
    /// An entry with no operand; Operand and decalaredType both stay null.
    /// </summary>
    public override void Emit(OpCode opcode)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode
          ));
    }

    /// <summary>
    /// Byte operands get typeof(byte) as their declared type. The double and int overloads leave it
    /// null, so for them only the boxed operand's runtime type shows what was passed.
    /// </summary>
    public override void Emit(OpCode opcode, byte arg)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              arg,
              typeof(byte)
          ));
    }

    public override void Emit(OpCode opcode, double arg)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              arg
          ));
    }

    public override void Emit(OpCode opcode, short arg)
    {
      throw new NotImplementedException();
    }

    public override void Emit(OpCode opcode, int arg)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              arg
          ));
    }

    public override void Emit(OpCode opcode, long arg)
    {
      throw new NotImplementedException();
    }

    public override void Emit(OpCode opcode, ConstructorInfo ctor)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              ctor,
              typeof(ConstructorInfo)
          ));
    }

    public override void Emit(OpCode opcode, Label label)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              label,
              typeof(Label)
          ));
    }

    /// <summary>
    /// The array reference itself is stored, so later changes to the caller's array show up in this
    /// entry.
    /// </summary>
    public override void Emit(OpCode opcode, Label[] labels)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              labels,
              typeof(Label[])
          ));
    }

    /// <summary>
    /// The LocalBuilder carries the index assigned by DeclareLocal, and that index links this entry
    /// to the declared local.
    /// </summary>
    public override void Emit(OpCode opcode, LocalBuilder local)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              local,
              typeof(LocalBuilder)
          ));
    }

    public override void Emit(OpCode opcode, SignatureHelper signature)
    {
      throw new NotImplementedException();
    }

    public override void Emit(OpCode opcode, FieldInfo field)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              field,
              typeof(FieldInfo)
          ));
    }

    public override void Emit(OpCode opcode, MethodInfo methodInfo)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              methodInfo,
              typeof(MethodInfo)
          ));
    }

    public override void Emit(OpCode opcode, float arg)
    {
      throw new NotImplementedException();
    }

    public override void Emit(OpCode opcode, string str)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              str,
              typeof(string)
          ));
    }

    public override void Emit(OpCode opcode, Type cls)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmit,
              opcode,
              cls,
              typeof(Type)
          ));
    }

    /// <summary>
    /// Tagged eEmitCall rather than eEmit, and the optional parameter types go into their own
    /// record field instead of the operand.
    /// </summary>
    public override void EmitCall(OpCode opcode, MethodInfo methodInfo, Type[]? optionalParameterTypes)
    {
      instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEmitCall,
              opcode,
              methodInfo,
              optionalParameterTypes: optionalParameterTypes
          ));
    }

    public override void EmitCalli(OpCode opcode, CallingConventions callingConvention, Type? returnType, Type[]? parameterTypes, Type[]? optionalParameterTypes)
    {
      throw new NotImplementedException();
    }

    public override void EmitCalli(OpCode opcode, CallingConvention unmanagedCallConv, Type? returnType, Type[]? parameterTypes)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Has no operand, so it is tied to its eBeginExceptionBlock entry only by their order in the
    /// list.
    /// </summary>
    public override void EndExceptionBlock()
    {
      Instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eEndExceptionBlock,
              OpCodes.Nop
          ));
    }

    public override void EndScope()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Records where the label is placed; the entry's position among the instructions marks the
    /// target.
    /// </summary>
    public override void MarkLabel(Label label)
    {
      Instructions.Add(
          new ILInstruction(
              ILCallsEncoding.eMarkLabel,
              OpCodes.Nop,
              label,
              typeof(Label)
          ));
    }

    public override void UsingNamespace(string usingNamespace)
    {
      throw new NotImplementedException();
    }
  }
}
