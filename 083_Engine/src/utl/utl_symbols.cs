/*
 * Declares two opaque value types standing in for native C++ classes, whose byte sizes are fixed
 * by StructLayout rather than by their fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace utl
{
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [NativeCppClass]
    public struct ReadWriteLock
    {
        /// <summary>
        /// The lone field only gives the struct a member; the declared Size of 96 bytes sets its
        /// footprint.
        /// </summary>
        long storage;
    }
    
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct TimeIt
    {
        private long storage;
    }
}
