using System;
using System.Runtime.CompilerServices;

namespace Valbeza.MathcadPrime.Automation
{
    /// <summary>
    /// Contains constants used during COM registry operations.
    /// </summary>
    internal static class ComTlbGuide
    {        
        /// <summary>Type library Guide</summary>
        internal const string TlbGuid = "A24EB614-A183-400f-8207-1E58D61945D6";
    }
}
