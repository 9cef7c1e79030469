using System;
using System.Collections.Specialized;
using System.Linq;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent an information about an error in calculation.
	/// </summary>
	public interface IEngineError : ICloneable
	{
		/// <summary>
		/// Returns the message to be shown in worksheet.
		/// </summary>
		/// <remarks>In future, an object may be passed to show it as an orange block to invoke additional UI actions.</remarks>
		string ErrorCode { get; }

		/// <summary>
		/// Values put into the localized message found by ErrorCode. The collection is empty when
		/// the message needs none.
		/// </summary>
		StringCollection ErrorMessageArguments { get; }

		/// <summary>
		/// Returns the node where the error has occurred.
		/// </summary>
		uint NodeHandle { get; set; }

		/// <summary>
		/// Returns a string argument to be passed into the error message found in the product resource by the <see cref="ErrorCode"/>.
		/// </summary>
		uint Argument { get; set; }

		/// <summary>
		/// Returns a string to be shown in the tooltip for blocks
		/// </summary>
		string Message { get; set; }

		/// <summary>
		/// Calculation object that caused error in the first place when kernel push result. Used to highlight the orange box
		/// corresponding to this error.
		/// </summary>
		ICalculatable ErrorSource { get; }

		/// <summary>
		/// ResourceName of the message to be used in the UI. blank - use generic message
		/// </summary>
		string ResourceString { get; set; }

		/// <summary>
		/// True if the error is from kernel runtime.  False if method calling kernel returns unsuccessfully<para/>
		/// Used to determine if UI should highlight UI object invovled as red marker
		/// </summary>
		bool IsRuntime { get; set; }

		/// <summary>
		/// if Wrap, OriginalError it will return the error points to this bottom of wrap.
		/// else it will return itself
		/// </summary>
		EngineError OriginalError { get; }

		/// <summary>
		/// Represent whether under certain condition, two errors are equal.
		/// </summary>
		bool IsEquivalentTo(EngineError error, bool checkNodeHandle = true);

		/// <summary>
		/// This function is used to find the error descendant dependants
		/// </summary>
		/// <param name="error">An error to find the next one of it</param>
		/// <returns>Find the next error</returns>
		EngineError FindNextError(EngineError error);

		/// <summary>
		/// This function is used to identify whether is error is the parents' error
		/// </summary>
		/// <param name="error">An error</param>
		/// <returns>true:is parent error, false: not</returns>
		bool IsAncestorOf(EngineError error);
	}
}
