/*
 * Declares storage for calculatable overrides keyed by an S-expression key and one of four
 * override kinds, with set, get and remove per key, bulk removal per kind, and separate input and
 * output enumerations.
 */
#region using

using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using System.Collections.Generic;

#endregion

namespace Valbeza.Controls.IO
{
	/// <summary>
	/// Input overrides have three kinds (original-value getter, overridden-value setter and
	/// getter); output overrides have one.
	/// </summary>
	internal enum CalculationOverridesTypes
	{
		InputOriginalValueGetter,
		InputOverriddenValueSetter,
		InputOverriddenValueGetter,
		OutputOverriddenValueGetter,
	}

	
	 internal interface ICalculationOverrideContainer
	{
		
		/// <summary>
		/// Annotated so that newOverride must not be null.
		/// </summary>
		ISimpleCalculatable SetCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type, [JetBrains.Annotations.NotNull] ISimpleCalculatable newOverride);
		
		ISimpleCalculatable GetCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type);
		
		IList<ICalculatable> RemoveCalculationOverrides(CalculationOverridesTypes type);
		
		ISimpleCalculatable RemoveCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type);
		bool IsEmpty(string sExprKey);
		IEnumerable<ISimpleCalculatable> CalculatableChildren { get; }

		IEnumerable<ISimpleCalculatable> GetInputCalculationOverrides();
		IEnumerable<ISimpleCalculatable> GetOutputCalculationOverrides();

	}
}
