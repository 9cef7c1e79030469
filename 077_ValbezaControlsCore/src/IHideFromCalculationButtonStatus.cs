/*
 * Exposes whether a hide-from-calculation button is enabled and checked.
 */
namespace Valbeza.Controls.Core
{
	public interface IHideFromCalculationButtonStatus
	{
		bool HideFromCalculationButtonEnabled { get; }
		bool HideFromCalculationButtonChecked { get; }
	}
}
