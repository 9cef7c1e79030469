/*
 * Describes the equation's current node for automation, giving its S-expression plus matrix resize
 * state and a visible cell range that can also be set; every member reads the live control.
 */
using System.Windows;
using Valbeza.Controls;

namespace Valbeza.SpiritAutomation
{
	public class MathNodeInfoApi
	{
		protected readonly EquationControl _control;

		public MathNodeInfoApi(EquationControl control)
		{
			_control = control;
		}

		public string SExpression => _control.CurrentNodeSExpression;

		public bool IsResized => _control.IsMatrixResized;

		public int[] VisibleCellRange => _control.VisibleMatrixCellRange;

		public void SetVisibleCellRange(int startRow, int startCol, int endRow, int endCol)
		{
			_control.SetVisibleMatrixCellRange(startRow, startCol, endRow, endCol);
		}
	}
}
