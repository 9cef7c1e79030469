// Native half of the C++/CLI image that the decompiled Module1 names but no file holds: size-only
// structs (as 008_e/src/Efi/Native.cs renders them), the CRT start-up types and the CRT's own
// module state. Nothing in this assembly runs the start-up code (the engine loads it as a plain
// managed assembly), so these only let Module1 compile.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _value;
}

/// <summary>A GCHandle kept in native memory (FreeGcRoot frees it).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct GcRoot
{
    private long _value;
}

/// <summary>The GCHandle slot that holds the message reported if the module's start-up fails.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct StringRoot
{
    private long _value;
}

/// <summary>Divisor of var_imp: 0 is the sample form (n - 1), any other value the population form (n).</summary>
internal enum SP
{
}

internal enum __enative_startup_state
{
    __uninitialized
}

namespace CrtImplementationDetails
{
    internal struct Progress
    {
        internal enum State
        {
            NotStarted
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct LanguageSupport
    {
        private long _value;
    }

    /// <summary>Raised when the mixed-mode module fails to load.</summary>
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; }
    }

    /// <summary>Unload handlers of the module, run last added first.</summary>
    internal class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(EventHandler handler)
        {
            lock (this)
            {
                Push(handler);
            }
        }
    }
}

namespace Efi
{
    [StructLayout(LayoutKind.Sequential, Size = 144), NativeCppClass]
    internal struct EfiCallContext
    {
        private long _value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x80), NativeCppClass]
    internal struct ImcAllocator
    {
        private long _value;
    }
}
