using System.Linq;
using System.Windows.Markup;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Interface to connect hiding of worksheet and calculation result node
	/// </summary>
	public interface ICalculationHideableChild : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// whether calculatable should be hidden from calculation context
		/// </summary>
		bool HideFromCalculationContext { get; set; }

		/// <summary>
		/// whether calculatable can be hidden from calculation context
		/// </summary>
		/// <remarks>
		/// Lazily compute can be overridden by derived class
		/// </remarks>
		bool CanHideFromCalculationContext { get; }
	}
}

namespace Valbeza.Calculation.Core.Support
{
	/// <summary>
	/// Class to use as a property name type for UndoRedo
	/// </summary>
	public static class CalculationPropertyNames
	{
		/// <summary>
		/// The value matches the property name, so undo and redo records can refer to
		/// HideFromCalculationContext by this constant.
		/// </summary>
		public const string HideFromCalculationContext = @"HideFromCalculationContext";
	}
}
