using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Enables extension of the String valued result node lazily treatment.
	/// </summary>
	public interface IStringToIResultNodeTransform
	{
		/// <summary>
		/// Turns a string result into a richer node when access is lazy.
		/// </summary>
		IResultNode Transform(string s);
	}
}
