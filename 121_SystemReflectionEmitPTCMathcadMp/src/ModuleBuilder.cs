/*
 * Holds a module's types and writes them into a MetadataBuilder. DefineType queues type builders.
 * AppendMetadata then makes fixed passes that write the module row, the <Module> type, every
 * queued type, their fields, their method and constructor definitions, the method bodies, the type
 * custom attributes and an assembly-level TargetFrameworkAttribute. Each pass fills dictionaries
 * that map wrapped builders to definition handles, and MethodHandleResolver reads them, so later
 * steps can refer to anything defined earlier. _currentType and _currentTypeHandle are reset to
 * the type being handled at the start of each per-type step after the type pass.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit.PTC.Mathcad.Mpl;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    public class ModuleBuilder : Module
    {
        private readonly AssemblyBuilder ao;
        internal TypeBuilder? _currentType;

        /// <summary>
        /// Null until AppendMetadata reaches its field pass.
        /// </summary>
        internal TypeDefinitionHandle? _currentTypeHandle;

        public override AssemblyBuilder Assembly => ao;

        public override string ScopeName { get; }

        /// <summary>
        /// Types in the order DefineType created them; every pass of AppendMetadata walks this list
        /// in that order, which fixes the order of the TypeDef rows.
        /// </summary>
        internal List<TypeBuilder> _typeDefStore = new List<TypeBuilder>();
        internal Dictionary<EntityWrappers.TypeReferenceWrapper, System.Reflection.Metadata.TypeDefinitionHandle> _definedTypes = new Dictionary<EntityWrappers.TypeReferenceWrapper, TypeDefinitionHandle>();

        /// <summary>
        /// Filled during AppendMetadata; MethodHandleResolver checks _definedMethods and
        /// _definedConstructors before falling back to _metadataReferenceTracker.
        /// </summary>
        internal readonly Dictionary<EntityWrappers.FieldReferenceWrapper, FieldDefinitionHandle> _definedFields = new();
        internal readonly Dictionary<EntityWrappers.MethodReferenceWrapper, MethodDefinitionHandle> _definedMethods = new();
        internal readonly Dictionary<EntityWrappers.ConstructorReferenceWrapper, MethodDefinitionHandle> _definedConstructors = new();
        internal LabelManager _labelManager = new LabelManager();
        /// <summary>
        /// Null until AppendMetadata creates it, and MethodHandleResolver throws while it is null.
        /// </summary>
        internal MetadataReferenceTracker _metadataReferenceTracker;

        internal ModuleBuilder(string name, AssemblyBuilder assemblyBuilder)
        {
            ScopeName = name;
            ao = assemblyBuilder;
        }

        /// <summary>
        /// Must run before MethodHandleResolver is used, because it creates the tracker and fills
        /// the handle dictionaries. Each call writes a module row whose version id is a new random
        /// Guid.
        /// </summary>
        internal void AppendMetadata(MetadataBuilder metadata, MethodBodyStreamEncoder methodBodyStreamEncoder)
        {
            // This Definition
            metadata.AddModule(0, metadata.GetOrAddString(ScopeName), metadata.GetOrAddGuid(Guid.NewGuid()), default, default);
            // Created before any type row is written, since every later pass hands it on to
            // resolve references.
            this._metadataReferenceTracker = new MetadataReferenceTracker(metadata, this);

            // Define the <Module> type.
            metadata.AddTypeDefinition(
                default,
                default(StringHandle),
                metadata.GetOrAddString("<Module>"),
                default(EntityHandle),
                MetadataTokens.FieldDefinitionHandle(1),
                MetadataTokens.MethodDefinitionHandle(1)
            );

            // Precomputes each type's field and method list starts and the offset each method body
            // will have, so that definitions can point at bodies that are written later.
            var assemblyModel = new DynamicAssemblyModel(this, metadata, this._metadataReferenceTracker, this._typeDefStore);

            // Define types
            foreach (var type in this._typeDefStore)
            {
                var fieldIndex = assemblyModel.FieldIndex(type);
                var methodIndex = assemblyModel.MethodIndex(type);

                var definedtype = MetadataHelper.AddTypeDef(type, metadata, _metadataReferenceTracker, fieldIndex, methodIndex);
                // Dictionary.Add throws if an equal wrapper is already present. The indexer
                // assignments used for fields and methods instead keep the last handle for a
                // repeated key.
                _definedTypes.Add(new EntityWrappers.TypeReferenceWrapper(type), definedtype);
            }

            // Define fields
            foreach (var type in this._typeDefStore)
            {
                _currentType = type;
                _currentTypeHandle = _definedTypes[new EntityWrappers.TypeReferenceWrapper(type)];
                if (_currentTypeHandle == null)
                    throw new InvalidOperationException("_currentTypeHandle can not be null");
                foreach (var fieldBuilder in type._fieldDefStore)
                {
                    FieldDefinitionHandle fieldHandle = MetadataHelper.AddFieldDefintion(metadata, type, _currentTypeHandle.Value, fieldBuilder);

                    _definedFields[new EntityWrappers.FieldReferenceWrapper(fieldBuilder)] = fieldHandle;
                }
            }

            // Add methods

            foreach (var type in this._typeDefStore)
            {
                _currentType = type;
                _currentTypeHandle = _definedTypes[new EntityWrappers.TypeReferenceWrapper(type)];
                if (_currentTypeHandle == null)
                    throw new InvalidOperationException("_currentTypeHandle can not be null");
                // Definitions are written with their precomputed body offsets before any body
                // exists. As a result, when bodies are encoded in the next pass, every method and
                // constructor of the module already has a handle in the dictionaries.
                var methods_offset = assemblyModel.MethodOffset(type);
                // methInd advances only for constructor and method builders, so other entries take
                // no offset slot; for a store [ctor, method] the ctor uses offsets[0] and the
                // method offsets[1].
                int methInd = 0;
                foreach (var method in type._methodDefStore)
                {
                    MethodDefinitionHandle methDefHandle;
                    switch (method)
                    {
                        case ConstructorBuilder constrInfo:
                            methDefHandle = MetadataHelper.AddConstructorDefintionNoBodyWithOffset(metadata, _metadataReferenceTracker, type, _currentTypeHandle.Value, constrInfo, methodBodyStreamEncoder, methods_offset[methInd++]);
                            _definedConstructors[new EntityWrappers.ConstructorReferenceWrapper(constrInfo)] = methDefHandle;
                            break;

                        case MethodBuilder methodInfo:
                            methDefHandle = MetadataHelper.AddMethodDefintionNoBodyWithOffset(metadata, _metadataReferenceTracker, type, _currentTypeHandle.Value, methodInfo, methodBodyStreamEncoder, methods_offset[methInd++]);
                            _definedMethods[new EntityWrappers.MethodReferenceWrapper(methodInfo)] = methDefHandle;
                            break;
                    }
                }
            }

            // Bodies are appended in the same type and method order as the definitions, so each
            // returned offset must equal the one promised earlier; a mismatch throws.
            foreach (var type in this._typeDefStore)
            {
                _currentType = type;
                _currentTypeHandle = _definedTypes[new EntityWrappers.TypeReferenceWrapper(type)];
                if (_currentTypeHandle == null)
                    throw new InvalidOperationException("_currentTypeHandle can not be null");

                var methods_offset = assemblyModel.MethodOffset(type);
                int methInd = 0;
                foreach (var method in type._methodDefStore)
                {
                    switch (method)
                    {
                        case ConstructorBuilder constrInfo:
                            if (MetadataHelper.AddConstructorDefintionBody(metadata, _metadataReferenceTracker, type, _currentTypeHandle.Value, constrInfo, methodBodyStreamEncoder) != methods_offset[methInd++])
                                throw new InvalidOperationException("Wrong offset value");
                            break;

                        case MethodBuilder methodInfo:
                            if (MetadataHelper.AddMethodDefintionBody(metadata, _metadataReferenceTracker, type, _currentTypeHandle.Value, methodInfo, methodBodyStreamEncoder) != methods_offset[methInd++])
                                throw new InvalidOperationException("Wrong offset value");
                            break;
                    }
                }
            }

            // Add custom attributes
            foreach (var type in this._typeDefStore)
            {
                _currentType = type;
                _currentTypeHandle = _definedTypes[new EntityWrappers.TypeReferenceWrapper(type)];
                if (_currentTypeHandle == null)
                    throw new InvalidOperationException("_currentTypeHandle can not be null");

                foreach (var customAttribute in type._customAttributes)
                {
                    // Only the constructor is turned into a handle; the attribute blob is stored
                    // exactly as given and attached to the type's definition row.
                    var custAttHandle = _metadataReferenceTracker.GetOrAddConstructorReference(customAttribute.constructorInfo);
                    _ = metadata.AddCustomAttribute(_currentTypeHandle.Value, custAttHandle, metadata.GetOrAddBlob(customAttribute.binaryAttribute));
                }
            }

            // Runs last and targets the assembly definition handle held by the AssemblyBuilder.
            this.AddTargetFrameworkAttribute(metadata, this.Assembly._assemblyDef, this._metadataReferenceTracker);
        }

        private void AddTargetFrameworkAttribute(MetadataBuilder metadata, AssemblyDefinitionHandle assemblyHandle, MetadataReferenceTracker metadataReferenceTracker)
        {
            // The type reference becomes the parent of a member reference to the attribute's
            // instance constructor, which takes one string and returns void.
            var memberReference = metadataReferenceTracker.GetOrAddTypeReference(typeof(TargetFrameworkAttribute));

            BlobBuilder signature = new BlobBuilder();
            new BlobEncoder(signature)
                .MethodSignature(isInstanceMethod: true)
                .Parameters(1,
                    returnType => returnType.Void(),
                    parameters => parameters.AddParameter().Type().String()
                );

            var memberReferenceHandle = metadata.AddMemberReference(memberReference, metadata.GetOrAddString(".ctor"), metadata.GetOrAddBlob(signature));

            // The blob holds the fixed constructor argument followed by one named property,
            // FrameworkDisplayName; both strings are literals, so the result does not depend on
            // the runtime doing the emitting.
            BlobBuilder attributeValue = new BlobBuilder();
            attributeValue.WriteUInt16(1); // Prolog
            attributeValue.WriteSerializedString(".NETCoreApp,Version=v8.0"); // FrameworkName
            // Number of named arguments
            attributeValue.WriteUInt16(1);
            // In the ECMA-335 named-argument encoding, 0x53 marks a property and 0x54 a field.
            attributeValue.WriteByte(0x53); // Named property
            attributeValue.WriteByte((byte)0x0E); // Property type: string
            attributeValue.WriteSerializedString("FrameworkDisplayName");
            attributeValue.WriteSerializedString(".NET 8.0");

            metadata.AddCustomAttribute(assemblyHandle, memberReferenceHandle, metadata.GetOrAddBlob(attributeValue));
        }

        /// <summary>
        /// Define a named TypeBuilder for a class.
        /// </summary>
        /// <param name="name">The full path of the type</param>
        /// <param name="attr">The attributes of the class</param>
        /// <returns>A TypeBuilder defining the class</returns>
        public TypeBuilder DefineType(string name, TypeAttributes attr)
        {
            var bu = new TypeBuilder(name, this, Assembly, attr, typeof(object));
            // Adding to the list fixes this type's row order; AppendMetadata emits only the types
            // present when it runs.
            this._typeDefStore.Add(bu);
            return bu;
        }

        public TypeBuilder DefineType(string name, TypeAttributes attr, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] Type parent)
        {
            // A null parent falls back to object, as in the other overload.
            var bu = new TypeBuilder(name, this, Assembly, attr, parent ?? typeof(object));
            this._typeDefStore.Add(bu);
            return bu;
        }
    }
}
