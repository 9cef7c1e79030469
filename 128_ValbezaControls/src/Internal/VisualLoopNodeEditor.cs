/*
 * Editor for loop nodes. While the operator is highlighted, it hides the loop symbol and its
 * vertical line, records the flag and repaints.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using Point = System.Windows.Point;

namespace Valbeza.Controls.Internal
{
	internal class VisualLoopNodeEditor : VisualBinaryOperatorNodeEditor
	{
		public VisualLoopNodeEditor(VisualMathNode editNode, VisualMathRegionNode region)
			: base((VisualLoopNode)editNode, region)
		{
		}

		public override void ShowOperatorHighlight(bool show)
		{
			((VisualLoopNode)EditNode).SetVisibilityOfOperatorSymbol(show ? Visibility.Hidden : Visibility.Visible);
			_showOperatorHighlight = show;
			InvalidateVisual();
		}
	}
}
