namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// An identifier resolved to its name, tag and calculatable.
	/// </summary>
	public struct ResolvedId
	{
		/// <summary>
		/// Tag is the engine node tag for this name.
		/// </summary>
		public string Name;
		public int Tag;
		public ICalculatable Calculatable;
	}
}
