/*
 * Writes a Type into a metadata signature through a SignatureTypeEncoder, trying in order
 * single-dimension arrays, generic parameters, a fixed set of primitives, and finally a type
 * handle. Arrays recurse on their element type. Other types from the same assembly as the given
 * TypeBuilder are looked up in its module's defined-type table, while the rest become type
 * references from the shared MetadataReferenceTracker.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using TypeDefHandle = System.Reflection.Metadata.TypeDefinitionHandle;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    public static class TypeSignatureEncoderExtensions
    {
        public static void FromType(this SignatureTypeEncoder encoder, Type type, TypeBuilder? typeBuilder = null, TypeDefHandle? typeHandle = null)
        {
            // Only rank-1 arrays become SZArray; int[,] fails this test and reaches the default
            // case. The recursive call passes only the element type, so typeBuilder is null there
            // and a non-primitive element type that is not a generic parameter takes the
            // type-reference route.
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                var elementType = type.GetElementType() ?? throw new InvalidOperationException("Operand must be not null");
                FromType(encoder.SZArray(), elementType);
                return;
            }

            else if (type.GetType() != typeof(TypeBuilder) && type.IsGenericParameter)
            {
                // A parameter declared on a method is written as a method type parameter,
                // otherwise as a type parameter, using its position, such as 1 for U in Pair<T,
                // U>, cast to a byte.
                if (type.DeclaringMethod != null)
                    encoder.GenericMethodTypeParameter((byte)type.GenericParameterPosition);
                else
                    encoder.GenericTypeParameter((byte)type.GenericParameterPosition);
                return;
            }

            // Exact type equality against each listed primitive; unlisted types such as decimal or
            // ulong fall to the default case and are encoded as type handles.
            switch (type)
            {
                case not null when type == typeof(int):
                    encoder.PrimitiveType(PrimitiveTypeCode.Int32);
                    break;
                case not null when type == typeof(uint):
                    encoder.PrimitiveType(PrimitiveTypeCode.UInt32);
                    break;
                case not null when type == typeof(string):
                    encoder.PrimitiveType(PrimitiveTypeCode.String);
                    break;
                case not null when type == typeof(bool):
                    encoder.PrimitiveType(PrimitiveTypeCode.Boolean);
                    break;
                case not null when type == typeof(void):
                    encoder.PrimitiveType(PrimitiveTypeCode.Void);
                    break;
                case not null when type == typeof(object):
                    encoder.PrimitiveType(PrimitiveTypeCode.Object);
                    break;
                case not null when type == typeof(float):
                    encoder.PrimitiveType(PrimitiveTypeCode.Single);
                    break;
                case not null when type == typeof(double):
                    encoder.PrimitiveType(PrimitiveTypeCode.Double);
                    break;
                case not null when type == typeof(long):
                    encoder.PrimitiveType(PrimitiveTypeCode.Int64);
                    break;
                case not null when type == typeof(short):
                    encoder.PrimitiveType(PrimitiveTypeCode.Int16);
                    break;
                case not null when type == typeof(byte):
                    encoder.PrimitiveType(PrimitiveTypeCode.Byte);
                    break;
                case not null when type == typeof(char):
                    encoder.PrimitiveType(PrimitiveTypeCode.Char);
                    break;
                case not null when type == typeof(nint):
                    encoder.PrimitiveType(PrimitiveTypeCode.IntPtr);
                    break;

                default:
                    // A type is treated as local only when its resolved assembly full name equals
                    // that of typeBuilder's assembly; a null resolved name or a null typeBuilder
                    // sends it to the reference route.
                    var resolvedAssemblyName = AssemblyNameResolver.GetResolvedAssemblyName(type);

                    if (typeBuilder != null && resolvedAssemblyName?.FullName == typeBuilder.Assembly.GetName().FullName)
                    {
                        var module = (ModuleBuilder)typeBuilder.Module;
                        var wrapper = new EntityWrappers.TypeReferenceWrapper(type);

                        if (module._definedTypes.ContainsKey(wrapper))
                        {
                            // The second argument marks whether the type is a value type in the
                            // signature.
                            encoder.Type(module._definedTypes[wrapper], type.IsValueType);
                        }
                        else
                        {
                            // Reached when the type matches the current assembly but its wrapper
                            // key is absent from the module's defined types.
                            throw new InvalidOperationException("Type " + type.Name + " should be defined in current assembly");
                        }
                    }
                    else
                    {
                        // A null tracker instance throws instead of encoding; otherwise the
                        // tracker returns an existing or newly added reference handle for the
                        // type.
                        var tracker = MetadataReferenceTracker.GetInstance() ?? throw new ArgumentNullException("Object is null.");
                        var typeRef = tracker.GetOrAddTypeReference(type);
                        encoder.Type(typeRef, type.IsValueType);
                    }

                    break;
            }
        }
    }
}
