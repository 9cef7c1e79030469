/*
 * Encodes method and field signature blobs with the System.Reflection.Metadata encoders. The
 * ParameterInfo overload reduces its inputs to Types and passes them to the Type overload, which
 * writes into a new BlobBuilder and returns it.
 */
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal static class SignatureHelper
    {
        internal static BlobBuilder MethodSignatureEnconder(ParameterInfo[]? parameters, ParameterInfo? returnType, bool isInstance)
        {
            Type[]? param = null;
            Type? retType = null;
            if (parameters != null)
                param = Array.ConvertAll(parameters, parameter => parameter.ParameterType);
            if (returnType != null)
                retType = returnType.ParameterType;
            return MethodSignatureEnconder(param, retType, isInstance);
        }

        internal static BlobBuilder MethodSignatureEnconder(Type[]? parameters, Type? returnType, bool isInstance)
        {
            BlobBuilder sigReturnTypeEncode = new BlobBuilder();
            MethodSignatureEncoder sigMethodEncode = new BlobEncoder(sigReturnTypeEncode)
                .MethodSignature(isInstanceMethod: isInstance);
            // The parameter count is fixed up front, and the return type is encoded before the
            // parameters because both encoders append to the same blob.
            sigMethodEncode.Parameters(parameters == null ? 0 : parameters.Length, out ReturnTypeEncoder returnTypeEncoder, out ParametersEncoder parametersEncoder);
            // Null and typeof(void) both encode as void; for example, null parameters with a null
            // return type and isInstance true give an instance method that takes nothing and
            // returns void.
            if (returnType != null && returnType != typeof(void))
                returnTypeEncoder.Type().FromType(returnType);
            else
                returnTypeEncoder.Void();
            if (parameters != null)
                foreach (var type_p in parameters)
                    parametersEncoder.AddParameter().Type().FromType(type_p);
            return sigReturnTypeEncode;
        }

        internal static BlobBuilder FieldSignatureEncoder(TypeBuilder typeBuilder, TypeDefinitionHandle typeHandle, Type type)
        {
            BlobBuilder sigEncode = new BlobBuilder();
            new BlobEncoder(sigEncode)
                .FieldSignature().FromType(type, typeBuilder, typeHandle);
            return sigEncode;
        }
    }
}
