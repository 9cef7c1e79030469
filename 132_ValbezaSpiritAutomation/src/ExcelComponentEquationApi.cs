using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// Wraps one equation of a spreadsheet component and keeps the owning control so the equation's
	/// role can be looked up.
	/// </summary>
	public class ExcelComponentEquationApi : EquationControlApi
	{
		private readonly ExcelComponentControl _excelControl;
		private readonly EquationControl _equation;

		public ExcelComponentEquationApi(ExcelComponentControl excelControl, EquationControl equation) : base(equation, excelControl)
		{
			_excelControl = excelControl;
			_equation = equation;
		}

		/// <summary>
		/// The excel expression type this equation represents.
		/// </summary>
		public ExcelComponentEquationType ExcelComponentEquationType
		{
			get { return _excelControl.GetEquationType(_equation); }
		}

		/// <summary>
		/// The equation within this excel expresssion.
		/// </summary>
		public EquationControlApi Equation
		{
			// Returns this same wrapper, typed as the base equation API.
			get { return this; }
		}
	}
}
