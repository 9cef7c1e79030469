/*
 * Immutable record of one captured generator call: call kind, opcode, optional operand and type
 * details.
 */
namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  public record ILInstruction(
    ILCallsEncoding CallCommand,
    OpCode OpCode,
    object? Operand = null,
    Type? decalaredType = null,
    Type? returnType = null,
    Type[]? parameterTypes = null,
    Type[]? optionalParameterTypes = null
    );
}
