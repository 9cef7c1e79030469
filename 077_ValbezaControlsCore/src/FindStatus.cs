namespace Valbeza.Controls.Core
{
	public enum FindStatus
	{
		/// <summary>
		/// Valid states. User has specified an empty string "".
		/// </summary>
		Empty,
		/// <summary>
		/// The search reached the end of the document.
		/// </summary>
		EndOfDocument,
		BeginningOfDocument,
		/// <summary>
		/// No match was found.
		/// </summary>
		NotFound,
	}
}
