/*
 * Turns a constructor or method into a metadata handle for the module that owns a given type
 * builder. Each lookup first tries the module's dictionaries of definition handles, which are
 * filled while ModuleBuilder.AppendMetadata runs. If that misses, it falls back to the module's
 * metadata reference tracker, so calls must come after AppendMetadata has created that tracker or
 * they throw. The MethodBase entry point sends each kind of member to the constructor or method
 * overload. ResolveHandleEmit passes the result to one of two callbacks.
 */
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal class MethodHandleResolver
    {
        /// <summary>
        /// A null handle is reported through actionError with the original member instead of
        /// throwing; exceptions raised during resolution still propagate to the caller.
        /// </summary>
        public static void ResolveHandleEmit(TypeBuilder typeBuilder, MethodBase methodBase, Action<Handle> action, Action<MethodBase> actionError)
        {
            Handle? methodHandle = ResolveMethod(typeBuilder, methodBase);
            if (methodHandle != null)
                action(methodHandle.Value);
            else
                actionError(methodBase);
        }

        public static Handle? ResolveMethod(TypeBuilder thisTypeBuilder, MethodBase method)
        {
            // Constructor builders and runtime constructors go to ResolveConstructor; every other
            // member is treated as a MethodInfo.
            switch (method)
            {
                case ConstructorBuilder builder:
                    return ResolveConstructor(thisTypeBuilder, builder);
                case ConstructorInfo info when info.GetType().Name == "RuntimeConstructorInfo":
                    return ResolveConstructor(thisTypeBuilder, info);
                case MethodBuilder builder:
                    return ResolveMethod(thisTypeBuilder, (MethodInfo)builder);
                case MethodInfo info when info.GetType().Name == "RuntimeMethodBase":
                    return ResolveMethod(thisTypeBuilder, info);
                default:
                    // The cast selects the MethodInfo overload; passing the MethodBase unchanged
                    // would call this same method again without end.
                    return ResolveMethod(thisTypeBuilder, (MethodInfo)method);
            }
        }

        public static Handle? ResolveConstructor(TypeBuilder thisTypeBuilder, ConstructorInfo ctorInfo)
        {
            if (ctorInfo.DeclaringType == null)
                throw new ArgumentNullException("DeclaringType must be not null");
            ModuleBuilder thisModuleBuilder = thisTypeBuilder.Module;
            var wrapper = new EntityWrappers.ConstructorReferenceWrapper(ctorInfo);
            // Constructors of this module's own types are found here once AppendMetadata has
            // recorded their definition handles; other constructors get their handle from the
            // tracker.
            if (thisModuleBuilder._definedConstructors.ContainsKey(wrapper))
            {
                return thisModuleBuilder._definedConstructors[wrapper];
            }
            else if (thisModuleBuilder._metadataReferenceTracker != null)
            {
                switch (ctorInfo)
                {
                    case ConstructorBuilder builder:
                        return thisModuleBuilder._metadataReferenceTracker.GetOrAddConstructorReference(builder);

                    case ConstructorInfo info when info.GetType().Name == "RuntimeConstructorInfo":
                        return thisModuleBuilder._metadataReferenceTracker.GetOrAddConstructorReference(info);

                    default:
                        throw new IO.InvalidDataException("Unknown counstructor " + ctorInfo.Name);
                }
            }
            throw new ArgumentNullException("_metadataReferenceTracker must be not null");
        }

        public static Handle? ResolveMethod(TypeBuilder thisTypeBuilder, MethodInfo methodInfo)
        {
            if (methodInfo.DeclaringType == null)
                throw new ArgumentNullException("DeclaringType must be not null");
            ModuleBuilder thisModuleBuilder = thisTypeBuilder.Module;
            var wrapper = new EntityWrappers.MethodReferenceWrapper(methodInfo);
            // Same two-step lookup as ResolveConstructor: a recorded definition handle wins,
            // otherwise the tracker's GetOrAdd call supplies the handle.
            if (thisModuleBuilder._definedMethods.ContainsKey(wrapper))
            {
                return thisModuleBuilder._definedMethods[wrapper];
            }
            else if (thisModuleBuilder._metadataReferenceTracker != null)
            {
                switch (methodInfo)
                {
                    case MethodBuilder builder:
                        return thisModuleBuilder._metadataReferenceTracker.GetOrAddMethodHandle(builder);

                    case MethodInfo info when info.GetType().Name == "RuntimeMethodBase":
                        return thisModuleBuilder._metadataReferenceTracker.GetOrAddMethodHandle(info);

                    default:
                        return thisModuleBuilder._metadataReferenceTracker.GetOrAddMethodHandle(methodInfo);
                }
            }
            throw new ArgumentNullException("_metadataReferenceTracker must be not null");
        }
    }
}
