using System.Collections.Generic;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// One unit the engine knows: the name the engine reports it by (CanonicalName, also the key
	/// of the unit tables), the name of its value in the engine (RL, read as "mc_" + RL), the
	/// quantity it measures, and the unit systems in which it is a base or a derived unit.
	/// </summary>
	public class UnitDescriptor
	{
		public string CanonicalName { get; set; }

		/// <summary>
		/// The table key: the canonical name.
		/// </summary>
		public string Key
		{
			get { return CanonicalName; }
			set { CanonicalName = value; }
		}

		public string RL { get; set; }

		public string Quantity { get; set; }

		/// <summary>
		/// Display symbol of the unit, such as "kg".
		/// </summary>
		public string Symbol { get; set; }

		/// <summary>
		/// The symbol a result's unit carries: for built-in units the canonical name (see
		/// <see cref="Unit.Symbol"/>).
		/// </summary>
		public string SymbolResultNode
		{
			get { return CanonicalName; }
		}

		public bool IsFunction { get; set; }

		public string Category { get; set; }

		public string DisplayName { get; set; }

		public List<UnitSystems> BaseDimensions { get; set; } = new List<UnitSystems>();

		public List<UnitSystems> DerivedDimensions { get; set; } = new List<UnitSystems>();

		/// <summary>
		/// The unit systems the unit is not offered in; null when it is offered in all.
		/// </summary>
		public List<UnitSystems> ExcludeUnitSystems { get; set; }

		public override string ToString()
		{
			return CanonicalName;
		}
	}

	/// <summary>
	/// Unit descriptors by canonical name.
	/// </summary>
	public class UnitDescriptorTable : Dictionary<string, UnitDescriptor>
	{
	}
}
