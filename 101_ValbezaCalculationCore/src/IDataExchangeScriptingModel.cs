using System;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Common for all DataExchangeScriptingModel
	/// </summary>
	public interface IDataExchangeScriptingModel : IDataExchangeModel
	{
		/// <summary>
		/// The IResultNode is provided by Scripting Engine mainly for evaluation of image node
		/// </summary>
		IResultNode EngineResultForSerialization { get; }

		/// <summary>
		/// Sends a result node to the model; isRunEvents also raises the model's events for it.
		/// </summary>
		void PushResult(IResultNode resultNode, bool isRunEvents = false);

		/// <summary>
		/// Sets a scripting input by id. isAutoCalc tells automatic recalculation apart from a user
		/// action.
		/// </summary>
		void SetValue(String id, object scriptingInputs, bool isAutoCalc);

		/// <summary>
		/// Moves the scripting model to the given calculatable state.
		/// </summary>
		void SetState(CalculatableState state, bool isAutoCalc = false);

		/// <summary>
		/// Reads a value by id. The script may run first when a recalculation asks for it.
		/// </summary>
		object GetValue(String id, bool isRunScriptingOnRecalculate, bool isAutoCalc);

		/// <summary>
		/// While true, running a script is blocked.
		/// </summary>
		bool IsBlockRunningScript { get; set; }
	}
}
