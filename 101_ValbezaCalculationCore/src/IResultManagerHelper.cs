/*
 * Helpers for result reference ids, where -1 means no id.
 */
using Valbeza;

namespace Valbeza.Calculation.Core
{
	public static class IResultManagerHelper
	{
		public const int ResultRefIdMinusOne = -1;

		public static bool SetResultIfRefIdSpecified(this IResultManager resultManager,
			int resultRefId, bool resultRefIdSpecified, ICalculatableResultOwner calc)
		{
			if (!resultRefIdSpecified)
			{
				return false;
			}
			// If DevAssert on a null manager reports Return, false is returned and nothing is set.
			if (DebugTools.DevAssert(resultManager != null) == AssertionE.Return)
			{
				return false;
			}
			resultManager.SetResultByRefId(resultRefId, calc);
			return true;
		}

		public static bool IsResultRefIdSpecified(this int resultRefId)
		{
			// Only -1 means unspecified; any other negative value counts as specified.
			return resultRefId != ResultRefIdMinusOne;
		}
	}
}
