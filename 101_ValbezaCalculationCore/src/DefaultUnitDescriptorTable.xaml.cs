/*
 * Loads the default unit table from XAML, then sorts its entries into six sub-tables by unit
 * system (SI, US, CGS) and by whether that system appears in an entry's base or derived
 * dimensions. Instance is a shared table built at type initialization. The six System properties
 * return the sub-tables filled once in the constructor.
 */
using System.Windows;

namespace Valbeza.Calculation.Core
{
	public partial class DefaultUnitDescriptorTable : UnitDescriptorTable
	{
		public static readonly DefaultUnitDescriptorTable Instance = new DefaultUnitDescriptorTable();

		/// <summary>
		/// Field initializers run before the constructor body, so these tables exist when
		/// InitializeUnitSystems fills them.
		/// </summary>
		private UnitDescriptorTable _siBase = new UnitDescriptorTable();
		private UnitDescriptorTable _siDerived = new UnitDescriptorTable();
		private UnitDescriptorTable _usBase = new UnitDescriptorTable();
		private UnitDescriptorTable _usDerived = new UnitDescriptorTable();
		private UnitDescriptorTable _cgsBase = new UnitDescriptorTable();
		private UnitDescriptorTable _cgsDerived = new UnitDescriptorTable();

		public DefaultUnitDescriptorTable()
			: base()
		{
			InitializeComponent();

			// InitializeComponent must run first, because the split reads the entries it loads;
			// entries added to this table later do not appear in the sub-tables.
			InitializeUnitSystems();
		}

		private void InitializeUnitSystems()
		{
			// An entry can land in several sub-tables: one whose BaseDimensions contains both SI
			// and CGS goes into both base tables. A null dimension list skips that kind for the
			// entry.
			foreach (var item in this)
			{
				if (item.Value.BaseDimensions != null)
				{
					if (item.Value.BaseDimensions.Contains(UnitSystems.SI))
					{
						_siBase[item.Key] = item.Value;
					}
					if (item.Value.BaseDimensions.Contains(UnitSystems.US))
					{
						_usBase[item.Key] = item.Value;
					}
					if (item.Value.BaseDimensions.Contains(UnitSystems.CGS))
					{
						_cgsBase[item.Key] = item.Value;
					}
				}

				if (item.Value.DerivedDimensions != null)
				{
					if (item.Value.DerivedDimensions.Contains(UnitSystems.SI))
					{
						_siDerived[item.Key] = item.Value;
					}
					if (item.Value.DerivedDimensions.Contains(UnitSystems.US))
					{
						_usDerived[item.Key] = item.Value;
					}
					if (item.Value.DerivedDimensions.Contains(UnitSystems.CGS))
					{
						_cgsDerived[item.Key] = item.Value;
					}
				}
			}
		}

		public UnitDescriptorTable SystemSIBase
		{
			get { return _siBase; }
		}

		public UnitDescriptorTable SystemSIDerived
		{
			get { return _siDerived; }
		}

		public UnitDescriptorTable SystemUSBase
		{
			get { return _usBase; }
		}

		public UnitDescriptorTable SystemUSDerived
		{
			get { return _usDerived; }
		}
		public UnitDescriptorTable SystemCGSBase
		{
			get { return _cgsBase; }
		}

		public UnitDescriptorTable SystemCGSDerived
		{
			get { return _cgsDerived; }
		}
	}
}
