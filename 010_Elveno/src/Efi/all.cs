/*
 * Builds parameter meshes and spaces from loosely typed argument arrays, and supplies supporting
 * runtime plumbing. Graphics.CreateMesh and CreateSpace choose ranges and sample counts from the
 * argument count and report bad arguments at positions relative to argOffset. They then pass the
 * results to Module1's implementation methods; CreateSpace also stores argOffset in the shared
 * Module1.offset_space. EvsaToLoader finds an already loaded EvsaTo assembly by name and copies
 * four Function fields from its values type. ModuleUninitializer keeps a stack of handlers that
 * run under a lock when the domain unloads or the process exits, and the remaining structs are
 * fixed-size opaque layouts.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using Microsoft.VisualC;
using Mpl.Run;
using Lorrevex;
using Elveno.Managed;
using Type = System.Type;
namespace Efi {
    public partial struct Graphics {
        /// <summary>
        /// Reads an optional s range, t range and sample counts from args, starting from defaults,
        /// and forwards them with the mapping to Module1.CreateMeshImp. The reported position of
        /// args[i] is argOffset + i + 1.
        /// </summary>
        public static System.Object CreateMesh(System.Int32 argOffset, Function function, Function mapping, System.Object[] args) {
            // These defaults give both axes the range -5..5, 20 samples and identity dims, and
            // they survive when args is null or empty.
            double s0 = -5d;
            double s1 = 5d;
            double t0 = -5d;
            double t1 = 5d;
            int ns = 20;
            int nt = 20;
            Dim ds = Dim.identity;
            Dim dt = Dim.identity;
            int count;
            // A null array is handled like an empty one, and count 0 is what reaches
            // CreateMeshImp.
            if (args == null) {
                count = 0;
            } else {
                count = args.Length;
                // Any count of four or more reads the first four arguments as s0, s1, t0 and t1,
                // so cases 5 and 6 below add counts on top of the ranges. With argOffset 0 these
                // are reported as positions 1 to 4.
                if (count >= 4) {
                    s0 = Module1.nl(args[0], (uint)(argOffset + 1), "must be real");
                    ds = ((DimVal)args[0]).m_dim;
                    s1 = Module1.nl(args[1], (uint)(argOffset + 2), "must be real");
                    // ds becomes whatever Dim.Eq returns for the two s endpoints' m_dim values,
                    // and any report uses the position of args[1]; dt is derived the same way from
                    // the t endpoints.
                    ds = Dim.Eq(ds, ((DimVal)args[1]).m_dim, (uint)(argOffset + 2));
                    t0 = Module1.nl(args[2], (uint)(argOffset + 3), "must be real");
                    dt = ((DimVal)args[2]).m_dim;
                    t1 = Module1.nl(args[3], (uint)(argOffset + 4), "must be real");
                    dt = Dim.Eq(dt, ((DimVal)args[3]).m_dim, (uint)(argOffset + 4));
                }
                // Count 1 sets one count for both axes, count 2 sets separate counts, and count 3
                // is rejected. Count 4 keeps 20 by 20, and counts 0 or 7 and above match no case.
                // For example, {-1, 1, 0, 2, 10} gives s in -1..1, t in 0..2 and ns = nt = 10.
                switch (count) {
                    case 1:
                        ns = ReadCount(args[0], argOffset + 1);
                        nt = ns;
                        break;
                    case 2:
                        ns = ReadCount(args[0], argOffset + 1);
                        nt = ReadCount(args[1], argOffset + 2);
                        break;
                    case 3:
                        // uint.MaxValue is passed as the position, so the report is not tied to a
                        // single argument.
                        AppException.Raise("too_few_arguments\t4\t3", uint.MaxValue);
                        break;
                    case 5:
                        ns = ReadCount(args[4], argOffset + 5);
                        nt = ns;
                        break;
                    case 6:
                        ns = ReadCount(args[4], argOffset + 5);
                        nt = ReadCount(args[5], argOffset + 6);
                        break;
                }
            }
            return Module1.CreateMeshImp(function, ds, dt, s0, s1, t0, t1, ns, nt, mapping, argOffset, count);
        }
        /// <summary>
        /// Returns the value from Module1.nd for the argument and raises "must be integer greater
        /// than 1" at that position when it is below 2. For example, 1 is rejected, while 2 is the
        /// smallest value accepted.
        /// </summary>
        private static int ReadCount(object arg, int position) {
            int value = Module1.nd(arg, (uint)position);
            if (value < 2) {
                AppException.Raise("must be integer greater than 1", (uint)position);
            }
            return value;
        }
        /// <summary>
        /// Builds a one-parameter space over s with nt samples, using the same -5..5 and 20
        /// defaults as CreateMesh, and forwards it to Module1.CreateSpaceImp.
        /// </summary>
        public static System.Object CreateSpace(System.Int32 argOffset, Function function, Function mapping, System.Object[] args) {
            double s0 = -5d;
            double s1 = 5d;
            int nt = 20;
            // Writes the shared static before any argument is read, so every position below comes
            // from it and other code reading offset_space sees this call's offset. Positions here
            // start at offset + 2, whereas CreateMesh starts at argOffset + 1.
            Module1.offset_space = argOffset;
            Dim ds = Dim.identity;
            if (args != null) {
                int count = args.Length;
                switch (count) {
                    case 0:
                        break;
                    case 1:
                        // A single argument sets only nt, and no lower bound is applied to it
                        // here, unlike ReadCount in CreateMesh.
                        nt = Module1.nd(args[0], (uint)(Module1.offset_space + 2));
                        break;
                    case 2:
                        s0 = Module1.nl(args[0], (uint)(Module1.offset_space + 2), "must be real");
                        ds = ((DimVal)args[0]).m_dim;
                        s1 = Module1.nl(args[1], (uint)(Module1.offset_space + 3), "must be real");
                        ds = Dim.Eq(ds, ((DimVal)args[1]).m_dim, (uint)(Module1.offset_space + 3));
                        break;
                    case 3:
                        s0 = Module1.nl(args[0], (uint)(Module1.offset_space + 2), "must be real");
                        ds = ((DimVal)args[0]).m_dim;
                        s1 = Module1.nl(args[1], (uint)(Module1.offset_space + 3), "must be real");
                        ds = Dim.Eq(ds, ((DimVal)args[1]).m_dim, (uint)(Module1.offset_space + 3));
                        nt = Module1.nd(args[2], (uint)(Module1.offset_space + 4));
                        break;
                    // A fourth argument is reported as needing to be a mapping function, at offset
                    // + 5.
                    case 4:
                        AppException.Raise("must be a mapping function", (uint)(Module1.offset_space + 5));
                        break;
                    default:
                        // Five or more arguments reach this branch, and it receives both the first
                        // excess position (offset + 5) and count + offset + 1.
                        DimVal.OnError(0u, "too_many_arguments", Module1.offset_space + 5, count + Module1.offset_space + 1);
                        break;
                }
            }
            // argOffset and count are not forwarded here, unlike the CreateMeshImp call in
            // CreateMesh.
            return Module1.CreateSpaceImp(function, ds, s0, s1, nt, mapping);
        }
        /// <summary>
        /// Typed entry point that skips argument parsing and passes -7 for both argOffset and count
        /// to CreateMeshImp.
        /// </summary>
        public static MatVal CreateMesh_(Function F, Dim ds, Dim dt, double s0, double s1, double t0, double t1, System.Int32 ns, System.Int32 nt, Function fmap) {
            return Module1.CreateMeshImp(F, ds, dt, s0, s1, t0, t1, ns, nt, fmap, -7, -7);
        }
    }

    /// <summary>
    /// Opaque 144-byte value type: StructLayout fixes the size and the single private field exposes
    /// no contents to managed code. The other NativeCppClass structs below follow the same pattern
    /// at their own sizes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    [CLSCompliant(false)]
    public struct ElvenoCallContext {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 128)]
    [MiscellaneousBits(65)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [CLSCompliant(false)]
    public struct ImcAllocator {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [CLSCompliant(false)]
    [MiscellaneousBits(65)]
    [DebugInfoInPDB]
    [NativeCppClass]
    public struct aComplex {
        private double data;
    }
}
namespace Elveno.Managed {
    /// <summary>
    /// Opaque 16-byte value type with the same fixed-size layout pattern.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [CLSCompliant(false)]
    [MiscellaneousBits(64)]
    public struct mcComplex {
        private double data;
    }
}
namespace std {
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    internal struct NativeCopyHelper {
        [SpecialName]
        public static unsafe void Assign(NativeCopyHelper* target, NativeCopyHelper* source) {
        }
    }

    /// <summary>
    /// Opaque 40-byte layout with no accessible members.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct NativeWrapper {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [NativeCppClass]
    internal struct bad_alloc {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [MiscellaneousBits(64)]
    [NativeCppClass]
    [DebugInfoInPDB]
    internal struct exception {
        private long data;
    }
}

/// <summary>
/// Resolves four Function values from the EvsaTo assembly's values type through reflection and
/// caches them in static fields.
/// </summary>
internal class EvsaToLoader
{
    public static Function sph2xyz;
    public static Function cyl2xyz;
    public static Function createMesh3;
    public static Function createSpace3;
    public static bool loaded;
    /// <summary>
    /// Linear scan of the assemblies already loaded in the current domain, comparing simple names
    /// with case-sensitive string.Equals. It returns the first match, or null when none is loaded;
    /// no assembly is loaded here.
    /// </summary>
    public static Assembly GetAssembly(string nm)
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        for (int index = 0; index < assemblies.Length; index++)
        {
            Assembly assembly = assemblies[index];
            if (assembly.GetName().Name.Equals(nm))
            {
                return assembly;
            }
        }
        return null;
    }
    /// <summary>
    /// Looks up the type named "&lt;assemblyName&gt;.values" with throwOnError and ignoreCase both
    /// false, so a missing assembly or type yields null.
    /// </summary>
    public static Type GetValues(string assemblyName)
    {
        Assembly assembly = GetAssembly(assemblyName);
        if (assembly == null)
        {
            return null;
        }
        return assembly.GetType(string.Format("{0}.values", assemblyName), false, false);
    }
    /// <summary>
    /// Copies the sph2xyz, cyl2xyz, createMesh3 and createSpace3 fields into the static fields of
    /// the same names, and only does so while loaded is false.
    /// </summary>
    public static void LoadEvsaTo()
    {
        if (!loaded)
        {
            Type type = GetValues("EvsaTo");
            if (type == null)
            {
                AppException.Raise("failed to load EvsaTo.values", uint.MaxValue);
            }
            FieldInfo sphField = type.GetField("sph2xyz");
            // For a static field the object passed to GetValue is ignored. The "as" cast stores
            // null if the value is not a Function.
            sph2xyz = sphField.GetValue(sphField) as Function;
            FieldInfo cylField = type.GetField("cyl2xyz");
            cyl2xyz = cylField.GetValue(cylField) as Function;
            FieldInfo meshField = type.GetField("createMesh3");
            createMesh3 = meshField.GetValue(meshField) as Function;
            FieldInfo spaceField = type.GetField("createSpace3");
            createSpace3 = spaceField.GetValue(spaceField) as Function;
        }
    }
}
namespace CrtImplementationDetails {
    /// <summary>
    /// A Stack of EventHandler delegates shared through one singleton. Handlers run in
    /// last-pushed-first order when the domain unloads or the process exits.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack {
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref lockTaken overload lets the finally block release the monitor only if it
                // was really acquired.
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Preparing the delegate at registration lets it be invoked later from the unload
                // handler without further preparation.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            } finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }
        [System.Security.SecurityCritical]
        static ModuleUninitializer() {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer() {
            // One handler instance is attached to both DomainUnload and ProcessExit.
            System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, System.EventArgs arguments) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Enumerating the Stack yields the most recently pushed handler first.
                IEnumerator enumerator = GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        ((System.EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                } finally {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            } finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }
    }

    /// <summary>
    /// Opaque 8-byte layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [NativeCppClass]
    internal struct LanguageSupport {
        private long data;
    }
}

/// <summary>
/// Opaque 36-byte layout; the private long only gives the struct a member, and StructLayout sets
/// its size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct NativeRecord36
{
    private long data;
}

/// <summary>
/// Opaque 20-byte layout with one int member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct NativeRecord20
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeRecord20B
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct NativeRecord12
{
    private int data;
}

/// <summary>
/// Opaque 8-byte layout, the same size as the ICorRuntimeHost and IUnknown structs that follow.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct ICLRRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct ICorRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct IUnknown
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct _EXCEPTION_POINTERS
{
    private long data;
}

/// <summary>
/// Opaque 16-byte layout marked UnsafeValueType, as is __s_GUID below.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[UnsafeValueType]
[MiscellaneousBits(65)]
internal struct _GUID
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
internal struct __s_GUID
{
    private int data;
}

/// <summary>
/// Opaque 36-byte layout, the same size as the two RTTI descriptor structs after it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct _s__CatchableType
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct _s__RTTIBaseClassDescriptor2
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int data;
}

/// <summary>
/// Opaque 28-byte layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct _s__ThrowInfo
{
    private int data;
}

/// <summary>
/// Opaque 8-byte layout with one long member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct NativeRecord8
{
    private long data;
}
