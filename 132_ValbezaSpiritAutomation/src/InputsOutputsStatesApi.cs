using Spirit;
using Valbeza.Controls.IO;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that tracks changes made to the IO region, after it has been loaded onto the OverlayMath.
	/// </summary>
	public class InputsOutputsStatesApi
	{
		private readonly AutomationSpiritInputsOutputsStates _states;

		public InputsOutputsStatesApi(AutomationSpiritInputsOutputsStates states)
		{
			_states = states;
		}

		/// <summary>
		/// Gets the input scalar state for the input located at index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>State of the input based on its index</returns>
		public ItemWithScalarState GetInputItemScalarState(int index)
		{			
			string outAlias;
			double outValue;
			string outUnits;
			// The returned code is kept alongside the out values, so callers check ErrorCode
			// before trusting Value and Units.
			int errorCode = _states.GetInputScalarStateByIndex(index, out outAlias, out outValue, out outUnits);
			return new ItemWithScalarState(outAlias, outValue, outUnits, errorCode);
		}


		/// <summary>
		/// Gets the output scalar state for the output located at index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>State of the output based on its index</returns>
		public ItemWithScalarState GetOutputItemScalarState(int index)
		{
			string outAlias;
			double outValue;
			string outUnits;
			int errorCode = _states.GetOutputScalarStateByIndex(index, out outAlias, out outValue, out outUnits);
			return new ItemWithScalarState(outAlias, outValue, outUnits, errorCode);
		}

		/// <summary>
		/// Gets the input scalar state for the input located at alias.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <returns>State of the input based on its alias</returns>
		public ItemWithScalarState GetInputItemScalarState(string alias)
		{
			double outValue;
			string outUnits;
			int errorCode = _states.GetInputScalarStateByAlias(alias, out outValue, out outUnits);
			// A lookup by alias returns no alias of its own, so the requested alias is stored as
			// given.
			return new ItemWithScalarState(alias, outValue, outUnits, errorCode);
		}

		/// <summary>
		/// Gets the output scalar state for the output located at alias.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <returns>State of the output based on its alias</returns>
		public ItemWithScalarState GetOutputItemScalarState(string alias)
		{
			double outValue;
			string outUnits;
			int errorCode = _states.GetOutputScalarStateByAlias(alias, out outValue, out outUnits);
			// As with inputs, the alias in the result is the caller's argument, not one read back
			// from the states.
			return new ItemWithScalarState(alias, outValue, outUnits, errorCode);
		}
	}
}
