using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls
{
	/// <summary>
	/// The view model of a solve block: a mathboard on the worksheet's grid with one indicator band
	/// for each of its sections (guess values, constraints, solver).
	/// </summary>
	internal class SolveBlockViewModel : AggregateMathboardViewModel
	{
		public SolveBlockViewModel(SolveBlockModel model, Size? gridCellSize)
			: base(model, new AlignmentGrid(gridCellSize))
		{
		}

		private SolveBlockViewModel(SolveBlockViewModel original)
			: base(original)
		{
		}

		public override object Clone()
		{
			var copy = new SolveBlockViewModel(this);
			copy.PostClone();
			return copy;
		}
	}
}
