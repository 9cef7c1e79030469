/*
 * Gathers the name, attributes, signature, staticness, IL generator, local-variable manager and
 * label manager of a method or constructor builder into one record. Later code can then handle
 * both kinds of builder through a single shape, and the builder itself stays reachable through
 * source.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

internal record CommonMemberData(
    string Name,
    MethodAttributes attributes,
    Type[] parameters,
    Type? returnType,
    bool IsStatic,
    ILGenerator codeStore,
    LocalVariableManager localVars,
    LabelManager labelManager,
    object source)  // Store reference to original method/constructor
{
    /// <summary>
    /// Takes the builder's internal fields directly rather than through public accessors.
    /// </summary>
    public static CommonMemberData FromMethodBuilder(MethodBuilder method) => new(
        method.Name,
        method.Attributes,
        method._parameters,
        method._returnType,
        method.IsStatic,
        method._codeStore,
        method._localVariableManager,
        method._labelManager,
        method);

    public static CommonMemberData FromConstructorBuilder(ConstructorBuilder ctor) => new(
        ctor.Name,
        ctor.Attributes,
        ctor._parameters,
        ctor._returnType,
        ctor.IsStatic,
        ctor._codeStore,
        ctor._localVariableManager,
        ctor._labelManager,
        ctor);
}
