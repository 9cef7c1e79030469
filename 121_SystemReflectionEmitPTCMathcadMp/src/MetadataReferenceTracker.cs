/*
 * Converts reflection objects into reference rows of a MetadataBuilder: assemblies, modules,
 * types, generic instantiations, methods, constructors and fields. Each kind has its own
 * dictionary, so a later request whose wrapper key equals an earlier one gets the first handle
 * back and no duplicate row is added. Type references chain upward: a nested type's parent is its
 * declaring type's reference, and a top-level type's parent is an assembly reference. Member
 * references hang off a TypeSpec when the declaring type is generic and off a TypeRef otherwise.
 * Member signatures are encoded with the module builder's current type and handle as they are when
 * the member is first requested.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

public class MetadataReferenceTracker
{
    private readonly MetadataBuilder _metadata;
    private readonly Dictionary<EntityWrappers.AssemblyNameReferenceWrapper, AssemblyReferenceHandle>
        _assemblyRefs = new();

    private readonly Dictionary<Module, ModuleReferenceHandle> _moduleRefs = new();

    private readonly Dictionary<EntityWrappers.TypeReferenceWrapper, TypeReferenceHandle> _typeRefs = new();
    private readonly Dictionary<EntityWrappers.TypeReferenceWrapper, TypeSpecificationHandle> _typeSpecs = new();

    private readonly Dictionary<EntityWrappers.MethodReferenceWrapper, MemberReferenceHandle> _methodRefs = new();

    private readonly Dictionary<EntityWrappers.MethodReferenceWrapper, MethodSpecificationHandle>
        _methodSpecs = new();

    private readonly Dictionary<EntityWrappers.ConstructorReferenceWrapper, MemberReferenceHandle>
        _constructorRefs = new();

    private readonly Dictionary<EntityWrappers.FieldReferenceWrapper, MemberReferenceHandle> _fieldRefs = new();
    private readonly ModuleBuilder _module;
    /// <summary>
    /// Static slot written by every constructor, so it holds whichever tracker was constructed
    /// last.
    /// </summary>
    private static MetadataReferenceTracker? _instance;

    public MetadataReferenceTracker(MetadataBuilder metadata, ModuleBuilder moduleBuilder)
    {
        _metadata = metadata;
        _module = moduleBuilder;
        _instance = this;
    }
    
    /// <summary>
    /// Returns the most recently constructed tracker, or null if none has been constructed yet.
    /// </summary>
    public static MetadataReferenceTracker? GetInstance()
    {
        return _instance;
    }

    public AssemblyReferenceHandle GetOrAddAssemblyReference(AssemblyName assemblyName)
    {
        var assemblyNameWrapper = new EntityWrappers.AssemblyNameReferenceWrapper(assemblyName);
        // Only a cache miss adds an AssemblyRef row. A hit returns the stored handle without
        // touching the builder.
        if (_assemblyRefs.TryGetValue(assemblyNameWrapper, out var reference)) return reference;

        // A null name or culture becomes a nil string handle, and a missing version falls back to
        // 1.0.0.0. A null public key token gives a nil blob. Flags and the hash value are left at
        // their defaults.
        reference = _metadata.AddAssemblyReference(
            assemblyName.Name is null ? (StringHandle)default : _metadata.GetOrAddString(assemblyName.Name),
            assemblyName.Version ?? new Version(1, 0, 0, 0),
            assemblyName.CultureName is null ? (StringHandle)default : _metadata.GetOrAddString(assemblyName.CultureName),
            assemblyName.GetPublicKeyToken() is null ? (BlobHandle)default : _metadata.GetOrAddBlob(assemblyName.GetPublicKeyToken() ?? new byte[8]),
            default(AssemblyFlags),
            default(BlobHandle)
        );
        _assemblyRefs[assemblyNameWrapper] = reference;
        return reference;
    }
    public ModuleReferenceHandle GetOrAddModuleReference(Module module)
    {
        // Keyed by the Module object itself rather than by a wrapper.
        if (_moduleRefs.TryGetValue(module, out var reference)) return reference;

        reference = _metadata.AddModuleReference(_metadata.GetOrAddString(module.Name));
        _moduleRefs[module] = reference;
        return reference;
    }
    
    public TypeReferenceHandle GetOrAddTypeReference(Type type)
    {
        var typeWrapper = new EntityWrappers.TypeReferenceWrapper(type);
        if (_typeRefs.TryGetValue(typeWrapper, out var typeReference)) return typeReference;

        var resolvedAssemblyName = AssemblyNameResolver.GetResolvedAssemblyName(type);
        // For a nested type such as Outer+Inner, the parent is the recursive TypeRef of Outer and
        // the namespace is empty. Outer's row is added before Inner's because the argument is
        // evaluated first. For System.String, the parent is the AssemblyRef and the namespace is
        // "System".
        var typeAssemblyReference = _metadata.AddTypeReference(
            type.IsNested && type.DeclaringType is not null
                ? GetOrAddTypeReference(type.DeclaringType)
                : (EntityHandle)GetOrAddAssemblyReference(resolvedAssemblyName),
            _metadata.GetOrAddString(type.IsNested ? string.Empty : type.Namespace ?? string.Empty),
            _metadata.GetOrAddString(type.Name)
        );
        
        _typeRefs[typeWrapper] = typeAssemblyReference;
        return typeAssemblyReference;
    }
    public TypeSpecificationHandle GetOrAddTypeSpecification(Type type)
    {
        var typeWrapper = new EntityWrappers.TypeReferenceWrapper(type);
        if (_typeSpecs.TryGetValue(typeWrapper, out var typeSpecification)) return typeSpecification;

        // Accepts only generic types. A non-generic type throws, and nothing is cached.
        if (type.IsGenericType) 
        {
            var genericTypeDefinition = type.GetGenericTypeDefinition();
            // The open definition, for example List<T> for List<int>, is obtained through
            // GetOrAddTypeReference and becomes the instantiation's base.
            var genericTypeReferenceHandle = GetOrAddTypeReference(genericTypeDefinition);

            var genericTypeArguments = type.GetGenericArguments();
            var signatureBlobBuilder = new BlobBuilder(256);
            var blobEncoder = new BlobEncoder(signatureBlobBuilder);
            // The type encoder writes into the same builder that is later stored as the TypeSpec
            // blob.
            var signatureEncoder = new SignatureTypeEncoder(blobEncoder.Builder);
            
            // Writes the instantiation header: the definition's TypeRef, the argument count, and
            // whether the instantiated type is a value type.
            signatureEncoder.GenericInstantiation(genericTypeReferenceHandle, genericTypeArguments.Length, type.IsValueType);
            foreach (var arg in genericTypeArguments)
            {
               // An open generic parameter is written by its position, so T in List<T> is encoded
               // as type parameter 0. Other arguments go through the FromType encoder extension.
               if(arg.IsGenericParameter)
                   signatureEncoder.GenericTypeParameter(arg.GenericParameterPosition);
               else
                   signatureEncoder.FromType(arg);
            }

            // final Handle
            typeSpecification = _metadata.AddTypeSpecification(
                _metadata.GetOrAddBlob(signatureBlobBuilder));
           
        }
        else
            throw new ArgumentException("The type should be generic!");
        
        // Caching happens only on the generic path, because the other path has already thrown.
        _typeSpecs[typeWrapper] = typeSpecification;
        return typeSpecification;
    }
    // A member of a constructed generic type is signed with the type's own parameters.
    private static T GetDeclaredMember<T>(T member) where T : MemberInfo
    {
        // For example, List<int>.Add maps back to List<T>.Add, so its parameter is read as T
        // rather than int.
        return member.DeclaringType!.IsConstructedGenericType
            ? (T)member.DeclaringType.GetGenericTypeDefinition().GetMemberWithSameMetadataDefinitionAs(member)
            : member;
    }
    public MemberReferenceHandle GetOrAddMethodReference(MethodInfo method)
    {
        var methodWrapper = new EntityWrappers.MethodReferenceWrapper(method);
        if (_methodRefs.TryGetValue(methodWrapper, out var reference)) return reference;

        // A method with no declaring type throws here, before any row or cache entry is created.
        var declaringType = method.DeclaringType
                            ?? throw new InvalidOperationException("method.DeclaringType must be not null");
        var declaredMethod = GetDeclaredMember(method);
        var paramInfos = declaredMethod.GetParameters();
        var isInstance = !method.IsStatic;
        // A generic parameter count is written only for generic method definitions. For
        // Enumerable.Select<TSource,TResult> it is 2, and for every other method it is 0.
        var isGeneric = method.IsGenericMethod && method.IsGenericMethodDefinition; 
        
        // Handles signature generation
        var signatureBlobBuilder = new BlobBuilder(256);
        var blobEncoder = new BlobEncoder(signatureBlobBuilder);
        var signatureEncoder = blobEncoder
            .MethodSignature(
                convention: 0,
                isInstanceMethod: isInstance, 
                genericParameterCount: isGeneric 
                    ? method.GetGenericArguments().Length
                    : 0
                ); 
        // The return type and the parameter types come from the declared (definition-level)
        // method, and both pass the module's current type and handle to the encoder. A void return
        // is written as Void.
        signatureEncoder.Parameters(paramInfos.Length,
            methodParam =>
            {
                if (declaredMethod.ReturnType == typeof(void))
                {
                    methodParam.Void();
                    return;
                }
                var returnEncoder = methodParam.Type();
                returnEncoder.FromType(
                    declaredMethod.ReturnType,
                    _module._currentType,
                    _module._currentTypeHandle);
            },
            paramsEncoder =>
            {
                foreach (var param in paramInfos)
                {
                    var paramEncoder = paramsEncoder.AddParameter().Type();
                    
                    paramEncoder.FromType(
                        param.ParameterType,
                        _module._currentType,
                        _module._currentTypeHandle);
                }
            });
        // GetOrAddBlob returns the existing handle when identical signature bytes were already
        // added.
        var signatureBlobHandler = _metadata.GetOrAddBlob(signatureBlobBuilder);
        
        // IsGenericType holds for both open and constructed types, so List<int>.Add gets the
        // TypeSpec List<int> as its parent. The name always comes from the method passed in.
        if (declaringType.IsGenericType)
        {
            var typeSpecification = GetOrAddTypeSpecification(declaringType);
            reference = _metadata.AddMemberReference(
                typeSpecification,
                _metadata.GetOrAddString(method.Name),
                signatureBlobHandler);
        }else
        {
            var dtHandle = GetOrAddTypeReference(declaringType);
            reference = _metadata.AddMemberReference(
                dtHandle,
                _metadata.GetOrAddString(method.Name),
                signatureBlobHandler);
        }
        
        // The key is the wrapper of the method as passed in, not of the declared method.
        _methodRefs[methodWrapper] = reference;
        return reference;
    }
    public MethodSpecificationHandle GetOrAddMethodSpecification(MethodInfo method)
    {
        var methodWrapper = new EntityWrappers.MethodReferenceWrapper(method);
        if (_methodSpecs.TryGetValue(methodWrapper, out var genericMethod)) return genericMethod;

        // Only constructed generic methods qualify. Definitions and non-generic methods fall
        // through to the ArgumentException.
        if (method.IsGenericMethod && !method.IsGenericMethodDefinition)
        {
            // The base reference is built from the definition, whose signature carries the generic
            // parameter count, for example 2 for Select.
            var genericMethodDefinition = method.GetGenericMethodDefinition();
            // métadonnée pour la methode générique
            var genericReferenceHandle = GetOrAddMethodReference(genericMethodDefinition);
            // construction de l'instanciation
            var typeArgs = method.GetGenericArguments();

            var signatureBlobBuilder = new BlobBuilder(256);
            var blobEncoder = new BlobEncoder(signatureBlobBuilder);
            var methodSpecificationSignature = blobEncoder.MethodSpecificationSignature(
                typeArgs.Length);
            
            // Each type argument is encoded with FromType without the module's current type
            // context, unlike member signatures. For example, Select<int,string> yields a spec
            // with the two arguments int and string.
            foreach (var type in method.GetGenericArguments())
            {
                var genericEncoder = methodSpecificationSignature.AddArgument();
                genericEncoder.FromType(type);
            }

            // The MethodSpec row pairs the definition's MemberRef with the instantiation blob.
            var methodSpecification = _metadata.AddMethodSpecification(
                genericReferenceHandle,
                _metadata.GetOrAddBlob(signatureBlobBuilder));

            _methodSpecs[methodWrapper] = methodSpecification;
            return methodSpecification;
        }
        throw new ArgumentException("The type should be generic with specified arguments!");
    }

    /// <summary>
    /// Chooses the row kind for a call site. Constructed generic methods get a MethodSpec, and
    /// everything else, including generic definitions, gets a MemberRef.
    /// </summary>
    public Handle GetOrAddMethodHandle(MethodInfo method)
    {
        if (method.IsGenericMethod && !(method.IsGenericMethodDefinition))
            return GetOrAddMethodSpecification(method);
        else 
            return GetOrAddMethodReference(method);
    }
    public MemberReferenceHandle GetOrAddConstructorReference(ConstructorInfo ctor)
    {
        var constructorWrapper = new EntityWrappers.ConstructorReferenceWrapper(ctor);
        if (_constructorRefs.TryGetValue(constructorWrapper, out var reference)) return reference;

        // As with methods, a constructor with no declaring type throws before anything is added.
        var declaringType = ctor.DeclaringType 
                            ?? throw new InvalidOperationException("ctor.DeclaringType must be not null");
        var declaredCtor = GetDeclaredMember(ctor);
        var paramInfos = declaredCtor.GetParameters();
        var isInstance = !ctor.IsStatic;
        
        var signatureBlobBuilder = new BlobBuilder(256);
        var blobEncoder = new BlobEncoder(signatureBlobBuilder);
        // The constructor signature never has generic parameters, and its instance flag follows
        // IsStatic, so a type initializer is encoded as static.
        var signatureEncoder = blobEncoder
            .MethodSignature(
                convention: 0, 
                isInstanceMethod: isInstance);
        // The return type is always void. Parameter types come from the declared constructor, so a
        // constructor of Dictionary<string,int> is signed with TKey and TValue.
        signatureEncoder.Parameters(paramInfos.Length,
            returnType => returnType.Void(),
            paramsEncoder =>
            {
                foreach (var param in paramInfos)
                {
                    var paramEncoder = paramsEncoder.AddParameter().Type();
                    
                    paramEncoder.FromType(
                        param.ParameterType,
                        _module._currentType,
                        _module._currentTypeHandle);
                }
            });
        var signatureBlobHandler = _metadata.GetOrAddBlob(signatureBlobBuilder);

        // The parent is chosen by the same rule as for methods. The name is ctor.Name, which is
        // ".ctor" or ".cctor".
        if (declaringType.IsGenericType)
        {
            var typeSpecification = GetOrAddTypeSpecification(declaringType);
            reference = _metadata.AddMemberReference(
                typeSpecification,
                _metadata.GetOrAddString(ctor.Name),
                signatureBlobHandler);
        }else
        {
            var dtHandle = GetOrAddTypeReference(declaringType);
            reference = _metadata.AddMemberReference(
                dtHandle,
                _metadata.GetOrAddString(ctor.Name),
                signatureBlobHandler);
        }
        
        // The result is cached under the wrapper of the constructor that was passed in.
        _constructorRefs[constructorWrapper] = reference;
        return reference;
    }
    
    public MemberReferenceHandle GetOrAddFieldReference(FieldInfo fieldInfo)
    {
        var fieldRef = new EntityWrappers.FieldReferenceWrapper(fieldInfo);
        if (_fieldRefs.TryGetValue(fieldRef, out var fieldReference)) return fieldReference;

        // Throws before any parent handle or signature is created.
        if (fieldInfo.DeclaringType is null)
            throw new InvalidOperationException("fieldInfo.DeclaringType must be not null");
        // The field's parent is a TypeSpec when the declaring type is generic, else a TypeRef.
        var dtHandler = fieldInfo.DeclaringType.IsGenericType
            ? GetOrAddTypeSpecification(fieldInfo.DeclaringType)
            : (EntityHandle)GetOrAddTypeReference(fieldInfo.DeclaringType);
        
        // construction de la signature
        var signatureBlobBuilder = new BlobBuilder(256);
        var blobEncoder = new BlobEncoder(signatureBlobBuilder);
        
        // The field signature holds only the field's type, taken from the declared field. For
        // example, a field of List<int> typed T[] on the definition is encoded as T[].
        var fieldSigEnc = blobEncoder.FieldSignature();
        var declaredField = GetDeclaredMember(fieldInfo);
        fieldSigEnc.FromType(
            declaredField.FieldType,
            _module._currentType,
            _module._currentTypeHandle);
        
        var signatureBlobHandle = _metadata.GetOrAddBlob(signatureBlobBuilder);

        // The name comes from the field that was passed in, while the type comes from the declared
        // field.
        var memberRef = _metadata.AddMemberReference(
            dtHandler,
            _metadata.GetOrAddString(fieldInfo.Name),
            signatureBlobHandle
        );
        
        // Later requests with an equal wrapper return this MemberRef directly.
        _fieldRefs[fieldRef] = memberRef;

        return memberRef;
    }
}
