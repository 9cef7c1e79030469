/*
 * Calculatable wrapper contract that also reports its solve block equation type.
 */
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
	internal interface ISolveBlockCalculatable : ICalculatableWrapper
    {
		SolveBlockEquationTypes EquationType { get; }
    }
}
