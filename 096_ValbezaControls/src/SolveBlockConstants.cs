namespace Valbeza.Controls
{
	/// <summary>
	/// String constants common among the Solve Block control classes.
	/// </summary>
	public static class SolveBlockConstants
	{
		/// <summary>
		/// In help browser, view "Calculation Features" and "Solve Block" findings.
		/// </summary>
		public const string SolveBlockHelpContext = "SolveBlockControl";
	}
}
