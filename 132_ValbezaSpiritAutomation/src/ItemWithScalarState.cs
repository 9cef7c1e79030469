/*
 * Holds one item's alias, value, units and error code; the constructor sets each once, and private
 * setters block changes from other classes.
 */
namespace Valbeza.SpiritAutomation
{
	public class ItemWithScalarState
	{
		public ItemWithScalarState(string alias, double value, string units, int errorCode)
		{
			Alias = alias;
			Value = value;
			Units = units;
			ErrorCode = errorCode;
		}

		public string Alias
		{
			get; private set;
		}

		public double Value
		{
			get; private set;
		}

		public string Units
		{
			get; private set;
		}

		public int ErrorCode
		{
			get; private set;
		}
	}
}
