using System;
using System.Runtime.InteropServices;

namespace MCDXConverter {
	#region Interfaces / Enumerations

    /// <summary>
    /// implements an interface for text regions to provide text content
    /// </summary>
	[InterfaceType (ComInterfaceType.InterfaceIsDual)]
	[Guid ("AB5B7744-941D-492a-B8D9-00D99A783257")]
	[ComVisible (true)]
    public interface ITextRegion {
		/// <summary>
		/// The lines arrive as a SAFEARRAY of VT_I4, so COM callers must pass 32-bit integers. An
		/// array of any other element type will not marshal to int[].
		/// </summary>
		void SetTextLines ([MarshalAs (UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] lines);

		/// <summary>
		/// Regions embedded in the text are passed as one collection object instead of being added
		/// one at a time.
		/// </summary>
		void AddEmbeddedRegions (IEmbeddedRegions regions);
    }

	#endregion
}
