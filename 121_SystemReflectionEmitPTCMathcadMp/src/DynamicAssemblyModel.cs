/*
 * Assigns metadata row numbers to a list of type builders and writes their method bodies, in two
 * passes. The first pass gives each type the next type row and records where its field and method
 * rows start, registering placeholder entries in the module builder's defined-type, field, method
 * and constructor dictionaries. The second pass sets the module builder's current type and handle,
 * then writes each constructor or method body into one shared method body stream, keeping the
 * returned offsets per type. The second pass reads handles stored by the first, so the order
 * matters. Afterwards the dictionaries and the label manager are cleared, and callers query start
 * indexes and offsets per type.
 */
using System.Collections.Generic;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal class DynamicAssemblyModel
    {
        /// <summary>
        /// Per-type record: typeIndex is the type's 1-based position in the list, fieldIndex and
        /// methodIndex are the counter values when the type was registered (its first field and
        /// method rows), and offsets holds body offsets in _methodDefStore order.
        /// </summary>
        internal class TypeIndexInfo
        {
            public int typeIndex = 0;
            public int fieldIndex = 0;
            public int methodIndex = 0;
            public List<int> offsets = new List<int>();
        }

        /// <summary>
        /// Running counters holding the next row number; for type A with 2 fields and 3 methods
        /// followed by type B, A gets field 1 and method 1, B gets field 3 and method 4.
        /// </summary>
        private int _typeIndex;
        private int _fieldIndex;
        private int _methodIndex;

        private ModuleBuilder _moduleBuilder;
        /// <summary>
        /// One encoder serves every body, so all offsets are positions within the same stream.
        /// </summary>
        private MethodBodyStreamEncoder _methodBodyStream;
        private MetadataReferenceTracker? _metadataReferenceTracker = null;
        private MetadataBuilder _metadata;
        private readonly Dictionary<EntityWrappers.TypeReferenceWrapper, TypeIndexInfo> _typeIndexes = new Dictionary<EntityWrappers.TypeReferenceWrapper, TypeIndexInfo>();

        #region constructor

        /// <summary>
        /// Initialize the local variables
        /// </summary>
        /// <param name="moduleBuilder">ModuleBuilder</param>
        /// <param name="metadata">Metadata Store/Builder</param>
        /// <param name="referenceTracker">Metadata Reference Tracker</param>
        /// <param name="typesList">Type list</param>
        public DynamicAssemblyModel(
            ModuleBuilder moduleBuilder,
            MetadataBuilder metadata,
            MetadataReferenceTracker referenceTracker,
            List<TypeBuilder> typesList
        )
        {
            // Metadata row numbers are 1-based, so each counter starts at 1.
            _typeIndex = 1;
            _fieldIndex = 1;
            _methodIndex = 1;

            _moduleBuilder = moduleBuilder;
            _metadataReferenceTracker = referenceTracker;
            _metadata = metadata;

            // 256 is only the starting capacity; the builder grows as bodies are added.
            BlobBuilder _methodBodyStreamBuilder = new BlobBuilder(256);
            _methodBodyStream = new MethodBodyStreamEncoder(_methodBodyStreamBuilder);

            // Register all types, fields and methods from all type builders
            foreach (TypeBuilder typebuilder in typesList)
            {
                // The type is registered before its fields and methods, so its info captures the
                // counters before its own members advance them.
                AddTypeDefinition(typebuilder);

                foreach (FieldBuilder fieldBuilder in typebuilder._fieldDefStore)
                    AddFieldDefinition(fieldBuilder);

                foreach (var item in typebuilder._methodDefStore)
                    AddMethodDefinition(item);
            }

            // Write method IL and record the body offsets
            foreach (TypeBuilder typeBuilder in typesList)
            {
                // AddMethodBodiesOffsets reads _currentTypeHandle, so it must be set before any
                // body of this type is written; the lookup succeeds because the first pass
                // registered every type.
                _moduleBuilder._currentType = typeBuilder;
                _moduleBuilder._currentTypeHandle = _moduleBuilder._definedTypes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)];

                foreach (var item in typeBuilder._methodDefStore)
                    AddMethodBodiesOffsets(typeBuilder, item);
            }

            // Release the dictionaries
            _moduleBuilder._definedTypes.Clear();
            // Clearing comes only after every body has been written, since body writing happens
            // while these entries are present.
            _moduleBuilder._definedFields.Clear();
            _moduleBuilder._definedMethods.Clear();
            _moduleBuilder._definedConstructors.Clear();
            _moduleBuilder._labelManager.Clear();
        }
        #endregion constructor

        // Private Methods
        #region private methods

        /// <summary>
        /// Add a new Type model
        /// </summary>
        /// <param name="typeBuilder">TypeBuilder to add</param>
        private void AddTypeDefinition(TypeBuilder typeBuilder)
        {
            // Post-increment gives this type the current value and advances the counter; field and
            // method counters are copied without change.
            TypeIndexInfo typeIndexInfo = new TypeIndexInfo
            {
                typeIndex = _typeIndex++,
                fieldIndex = _fieldIndex,
                methodIndex = _methodIndex
            };

            _typeIndexes.Add(
                new EntityWrappers.TypeReferenceWrapper(typeBuilder),
                typeIndexInfo
            );

            // The handle is built from this type's row number; the <Module> row comes first.
            _moduleBuilder._definedTypes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)] = MetadataTokens.TypeDefinitionHandle(typeIndexInfo.typeIndex + 1);
        }

        /// <summary>
        /// Add a new Fields model
        /// </summary>
        /// <param name="field">Current Field Builder</param>
        private void AddFieldDefinition(FieldBuilder field)
        {
            // Only the counter advances here; the field's handle is not computed.
            _fieldIndex++;

            // The default value is a placeholder; the key alone marks the field as defined in this
            // module.
            _moduleBuilder._definedFields[new EntityWrappers.FieldReferenceWrapper(field)] = default;
        }

        /// <summary>
        /// Add a new Method Model
        /// </summary>
        /// <param name="item">item can ConstructorBuilder or MethodBuilder</param>
        private void AddMethodDefinition(object item)
        {
            // Incremented before the type check, so even an item that is neither constructor nor
            // method uses up a row, keeping the count equal to the _methodDefStore entries.
            _methodIndex++;

            if (item is ConstructorBuilder)
            {
                ConstructorBuilder? constructor = item as ConstructorBuilder;

                if (constructor == null)
                    throw new InvalidOperationException("Operand must be a ConstructorBuilder");

                _moduleBuilder._definedConstructors[new EntityWrappers.ConstructorReferenceWrapper(constructor)] = default;
            }
            else if (item is MethodBuilder)
            {
                MethodBuilder? methodBuilder = item as MethodBuilder;

                if (methodBuilder == null)
                    throw new InvalidOperationException("Operand must be a MethodBuilder");

                _moduleBuilder._definedMethods[new EntityWrappers.MethodReferenceWrapper(methodBuilder)] = default;
            }
        }

        /// <summary>
        /// Register method bodies by writting IL and jumps
        /// </summary>
        /// <param name="typeBuilder">Current Type builder</param>
        /// <param name="item">item can ConstructorBuilder or MethodBuilder</param>
        private void AddMethodBodiesOffsets(TypeBuilder typeBuilder, object item)
        {
            // Stays 0 if the item is neither a constructor nor a method, yet it is still appended
            // below.
            int offset = 0;

            // Throws if the constructor's second pass did not set the current handle first.
            TypeDefinitionHandle typeHandle = _moduleBuilder._currentTypeHandle ?? throw new InvalidOperationException("_moduleBuilder._currentTypeHandle can not be null");

            if (item is ConstructorBuilder)
            {
                ConstructorBuilder? constructor = item as ConstructorBuilder;

                if (constructor == null)
                    throw new InvalidOperationException("Operand must be a ConstructorBuilder");

                offset = MetadataHelper.AddConstructorDefintionBody(_metadata, _metadataReferenceTracker, typeBuilder, typeHandle, constructor, _methodBodyStream);
            }
            else if (item is MethodBuilder)
            {
                MethodBuilder? method = item as MethodBuilder;

                if (method == null)
                    throw new InvalidOperationException("Operand must be a MethodBuilder");

                offset = MetadataHelper.AddMethodDefintionBody(_metadata, _metadataReferenceTracker, typeBuilder, typeHandle, method, _methodBodyStream);
            }

            // One entry per _methodDefStore item, in order, so entry i is the body offset of the
            // type's i-th method.
            _typeIndexes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)].offsets.Add(offset);
        }

        #endregion private methods

        // Public Method        
        #region public methods

        public int MethodIndex(TypeBuilder typeBuilder)
        {
            // Throws KeyNotFoundException for a type that was not in the constructor's list.
            return _typeIndexes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)].methodIndex;
        }

        public int FieldIndex(TypeBuilder typeBuilder)
        {
            // Row of the type's first field; equals the next type's value when the type has no
            // fields.
            return _typeIndexes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)].fieldIndex;
        }

        public List<int> MethodOffset(TypeBuilder typeBuilder)
        {
            // Returns the stored list itself, not a copy.
            return _typeIndexes[new EntityWrappers.TypeReferenceWrapper(typeBuilder)].offsets;
        }
        #endregion public methods
    }
}
