using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
	/// <summary>
	/// Provides static methods for encoding and resolving handles for types.
	/// </summary>
	internal class TypeHandleResolver
	{
		/// <summary>
		/// Resolves a handle for the specified type and emits it using the provided action.
		/// </summary>
		/// <param name="typeBuilder">The TypeBuilder instance.</param>
		/// <param name="type">The type to resolve the handle for.</param>
		/// <param name="action">The action to invoke with the resolved handle.</param>
		/// <param name="actionError">The action to invoke when the type is unknown.</param>
		public static void ResolveHandleEmit(TypeBuilder typeBuilder, Type type, Action<Handle> action, Action<Type> actionError)
		{
			// Exactly one of the two callbacks runs for each call.
			var handle = ResolveType(typeBuilder, type);
			if (handle.HasValue)
			{
				action(handle.Value);
			}
			else
			{
				actionError(type);
			}
		}

		/// <summary>
		/// Resolves the handle for the specified type.
		/// </summary>
		/// <param name="typeBuilder">The TypeBuilder instance.</param>
		/// <param name="type">The type to resolve the handle for.</param>
		/// <returns>The resolved handle for the type, or null if the type is unknown.</returns>
		public static Handle? ResolveType(TypeBuilder typeBuilder, Type type)
		{
			// Store reference to module
			ModuleBuilder moduleBuilder = typeBuilder.Module;

			// TypeBuilder derives from Type, so this check must come before the general Type
			// branch or builders would be resolved as external references.
			if (type is TypeBuilder)
			{
				TypeBuilder tb = type as TypeBuilder;

				// Encode internal type
				var typeReference = new EntityWrappers.TypeReferenceWrapper(tb);
				// A builder type only resolves if it was already recorded in this module's
				// defined-type map; a type not yet defined there yields null, not an exception.
				if (moduleBuilder._definedTypes.ContainsKey(typeReference))
					return moduleBuilder._definedTypes[typeReference];

				// Null sends ResolveHandleEmit to actionError instead of action.
				return null;
			}
			else if (type is Type)
			{
				Type referencedType = type as Type;

				// Add type
				if (moduleBuilder._metadataReferenceTracker == null)
				{
					// External types can only be referenced through the module's reference
					// tracker, so a missing tracker is treated as a fault rather than an unknown
					// type.
					throw new InvalidOperationException("module._metadataReferenceTracker must be not null");
				}

				// GetOrAdd means repeated lookups of the same type reuse one reference instead of
				// adding duplicates.
				return moduleBuilder._metadataReferenceTracker.GetOrAddTypeReference(referencedType);
			}

			// Unknown
			throw new System.IO.InvalidDataException("Unknown type " + type.Name);
		}
	}

	#region ILCalls Encoding

	/// <summary>
	/// Specifies the encoding for instructions that can be encoded with the ILCalls encoding.
	/// </summary>
	public enum ILCallsEncoding
	{
		/// <summary>
		/// Specifies ILCalls.Emit(InstructionEncodings.XX);
		/// </summary>
		eEmit,

		/// <summary>
		/// Specifies ILCalls.EmitCall(InstructionEncodings.XX);
		/// </summary>
		eEmitCall,

		/// <summary>
		/// Specifies ILCalls.DeclareLabel(XX) and ILCalls.EmitBranch(InstructionEncodings, XX).
		/// </summary>
		eDeclareLabel,

		/// <summary>
		/// Specifies ILCalls.MarkLabel(XX)
		/// </summary>
		eMarkLabel,

		/// <summary>
		/// Specifies ILCalls.BeginExceptionBlock
		/// </summary>
		eBeginExceptionBlock,

		/// <summary>
		/// Specifies ILCalls.BeginCatchBlock
		/// </summary>
		eBeginCatchBlock,

		/// <summary>
		/// Specifies ILCalls.EndExceptionBlock
		/// </summary>
		eEndExceptionBlock,
	};

	#endregion
}
