/*
 * Maps a FieldInfo to a metadata Handle within the ModuleBuilder that owns a TypeBuilder, and
 * passes the result to a success or an error callback. Fields defined in the module are found by
 * lookup in its defined-field table; any other FieldInfo gets a reference through the module's
 * metadata reference tracker.
 */
using System.Reflection.Metadata;

using System.Reflection.Emit.PTC.Mathcad.Mpl;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

class FieldHandleResolver
{
    public static void ResolveHandleEmit
        (TypeBuilder typeBuilder, FieldInfo field, Action<System.Reflection.Metadata.Handle> action, Action<FieldInfo> actionError)
    {
        var h = ResolveType(typeBuilder, field);
        // Exactly one of action or actionError runs per call.
        if(h.HasValue == true)
        {
          action(h.Value) ;
        }
        else
        {
            actionError(field);
        }
    }

    public static System.Reflection.Metadata.Handle? ResolveType(TypeBuilder typeBuilder, FieldInfo field)
    {
        // The type's Module must be a ModuleBuilder, otherwise this cast throws
        // InvalidCastException.
        ModuleBuilder mb = (ModuleBuilder)(typeBuilder.Module);
        if (field is FieldBuilder b)
        {
            EntityWrappers.FieldReferenceWrapper wrapper = new EntityWrappers.FieldReferenceWrapper(b);
            // A FieldBuilder not registered in _definedFields falls through to return null, which
            // ResolveHandleEmit turns into an actionError call.
            if (mb._definedFields.ContainsKey(wrapper))
            {
                return (System.Reflection.Metadata.Handle)mb._definedFields[wrapper];
            }
        }
        else if (field is System.Reflection.FieldInfo fb)
        {
            // A FieldInfo that is not a FieldBuilder needs the module's reference tracker to be
            // set first.
            if (mb._metadataReferenceTracker == null)
            {
                throw new InvalidOperationException("module._metadataReferenceTracker must be not null");
            }
            return (System.Reflection.Metadata.Handle)mb._metadataReferenceTracker.GetOrAddFieldReference(fb);
        }
        else
        {
            throw new System.IO.InvalidDataException("Unknown field " + field.Name);
        }
        return null;
    }
}
