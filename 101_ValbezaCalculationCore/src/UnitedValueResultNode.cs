namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent the kinds of unit system
	/// </summary>
	public enum UnitSystems
	{
		/// <summary>
		/// No unit system (0, the default).
		/// </summary>
		None,
		/// <summary>
		/// Built-in unit systems. Custom covers user-defined units.
		/// </summary>
		SI,
		US,
		CGS,
		Custom
	} // UnitSystems

	/// <summary>
	/// Represent one kind of unit.
	/// </summary>
	public struct Unit
	{
		/// <summary>
		/// Name that identifies the unit to the engine.
		/// </summary>
		public string CanonicalName;

		/// <summary>
		/// For custom units, the short user defined symbol, such as 'A_' for Amps.
		/// For built in units (never serialized to XML) the canonical name is placed here too (ex. 'A' for Amp).
		/// This is for convenience only for serialization.
		/// </summary>
		public string Symbol;

		/// <summary>
		/// The exponent is the fraction PowerNumerator/PowerDenominator. For example, 1/2 is a
		/// square root. The denominator must not be 0.
		/// </summary>
		public int PowerNumerator;
		public int PowerDenominator;
	} // Unit
}
