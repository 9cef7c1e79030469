/*
 * Declares a 28-byte sequential native cell and exposes copy and reset operations over raw
 * pointers that hand their work to Module1 routines.
 */
using System.Runtime;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace Native
{
    [MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB, StructLayout(LayoutKind.Sequential, Size = 28)]
    internal partial struct NativeCell
    {
        [SpecialName]
        public unsafe static void CopyFrom(NativeCell* _a, NativeCell* _b)
        {
            // Both pointers are passed straight through in the same order, and no null check
            // happens here.
            Module1.AssignString(_a, _b);
        }

        [SpecialName]
        public unsafe static void Reset(NativeCell* _a)
        {
            Module1.DestroyString(_a);
        }
    }
}
