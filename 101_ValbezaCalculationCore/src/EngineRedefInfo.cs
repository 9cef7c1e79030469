/*
 * A redefined name, with its earlier location and definition type.
 */
namespace Valbeza.Calculation.Core
{
	public struct EngineRedefInfo
	{
		public string OldLocation { get; set; }

		public EngineDefType OldType { get; set; }

		public string Name { get; set; }
	}
}
