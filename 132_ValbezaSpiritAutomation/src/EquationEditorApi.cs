/*
 * Adapts an EquationControl to the shared editor interface used by automation. Most properties
 * read caret, scope, typeover and matrix state straight from the control; setters write the
 * control's S-expression or a process-wide settings singleton; and mouse calls go to a
 * MouseTestingApi built in the constructor. Command methods such as scope moves and matrix edits
 * come from EquationCommandsApi, which receives the same control.
 */
using Valbeza.Controls;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.Tree;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor;

namespace Valbeza.SpiritAutomation
{
	public class EquationEditorApi : EquationCommandsApi, IEquationEditorApi, IEquationCommandsApi, IMouseTestingApi
	{
		/// <summary>
		/// Created once per instance over the same control; every mouse method below forwards to it
		/// unchanged.
		/// </summary>
		private readonly IMouseTestingApi _mouseTestingApi;
		private readonly EquationControl _control;
		public EquationEditorApi(EquationControl control) : base(control)
		{
			_control = control;
			_mouseTestingApi = new MouseTestingApi(control);
		}
		public string RegionSExp => _control.EquationSExpression;

		public string ResolvedRegionSExp => _control.EquationSExpressionWithResolvedLabels;
		public string EditorSExp => _control.CurrentNodeSExpression;
		public string TypeoverSExp => _control.TypeoverSExpression;
		public int CaretPosition => _control.CurrentNodeCaretPosition;
		/// <summary>
		/// The control's insertion type is cast straight to CaretSizes, so the two enums must keep
		/// matching underlying values.
		/// </summary>
		public CaretSizes CaretSize => (CaretSizes)_control.CurrentNodeCaretInsertionType;
		public string[] HighlightedOperands => _control.HighlightedOperands;
		public string SelectedOperator => _control.SelectedOperator;
		public Direction CaretSide => _control.CurrentNodeCaretSide;
		public Direction NodeSide => _control.CurrentNodeNodeSide;
		public int SelectedOperatorPart => _control.CurrentNodeOperatorPartIndex;
		public bool IsTypeover => _control.IsTypeover;
		public bool IsScoped => _control.IsScoped;
		public Direction ScopeDirection => _control.ScopeDirection;
		/// <summary>
		/// Both settings are read from a shared singleton rather than the control, so they report
		/// the same value for every equation.
		/// </summary>
		public bool LoveThyNeighbor => MathcadSettings.Instance.ParenthesizeOperands;
		public bool AutoLabelIds => MathcadSettings.Instance.AutoLabelIds;
		/// <summary>
		/// The negation of IsReadonly below.
		/// </summary>
		public bool IsEditable => !_control.IsReadonly;
		public bool IsShowLhsOfDefinitionSet => _control.ShowLhsOfDefinition;

		/// <summary>
		/// Null means not applicable: the root node's descriptor is not DEFINITION, or its first
		/// child has no visual. Otherwise the result is true only for Visibility.Visible, and
		/// Hidden or Collapsed both give false.
		/// </summary>
		public bool? IsLhsOfDefinitionVisible
		{
			get
			{
				var rootNode = _control.EquationRoot;
				if (_control.EquationRoot.DescriptorName != "DEFINITION") return null;
				var visibility = _control.VisualOf(rootNode.Children[0]);
				if (visibility == null) return null;
				return visibility.Visibility == Visibility.Visible; 
			}
		}

		public bool IsReadonly => _control.IsReadonly;
		public int MatrixRows => _control.MatrixRows;

		public int MatrixColumns => _control.MatrixColumns;

		public int MatrixCols => MatrixColumns;

		/// <summary>
		/// Uses ToString of the control's cell value, so the text format is whatever that type
		/// produces.
		/// </summary>
		public string ActiveMatrixCell => _control.ActiveMatrixCell.ToString();

		/// <summary>
		/// Virtual, so a derived wrapper can substitute its own format source; each read builds a
		/// new NumberFormatApi.
		/// </summary>
		public virtual NumberFormatApi ResultNumberFormat => new NumberFormatApi(_control.DisplayNumberFormat, _control);

		/// <summary>
		/// The wrapper holds the control, not a node, so it always describes whichever node is
		/// current when it is read.
		/// </summary>
		public MathNodeInfoApi CurrentNode => new MathNodeInfoApi(_control);

		public VisualNodeApi CurrentVisualNode 
		{
			get 
			{
				// Only combo box nodes get a visual wrapper; a caret on any other kind of node, or
				// on no node, gives null.
				if (_control.CurrentVisualMathNode() is IVisualComboBoxControlNode comboBoxControlNode)
					return new ComboBoxInputControlApi(comboBoxControlNode);
				return null;
			} 
		}

		public void SetRegionSExp(string str)
		{
			// Assigning the control's S-expression property replaces the whole equation in one
			// step.
			_control.EquationSExpression = str;
		}

		public void SetLoveThyNeighbor(bool loveOrHate)
		{
			MathcadSettings.Instance.ParenthesizeOperands = loveOrHate;
		}

		public void SetAutoLabelIds(bool autoLabelIds)
		{
			MathcadSettings.Instance.AutoLabelIds = autoLabelIds;
		}

		public void EditNode(string label)
		{
			_control.EditNode(label);
		}

		public void EditNode(string label, int caretPosition)
		{
			_control.EditNode(label, caretPosition);
		}

		public void EditNodeWithCaretSide(string label, Direction caretSide)
		{
			_control.EditNodeOnCaretSide(label, caretSide);
		}

		public void Pi()
		{
			_control.Pi();
		}
		public void ClickOnNode(string label, double xPercent, double yPercent)
		{
			_mouseTestingApi.ClickOnNode(label, xPercent, yPercent);
		}

		public void ClickOnNode(string label)
		{
			_mouseTestingApi.ClickOnNode(label);
		}

		public void DoubleClickOnNode(string label, double xPercent, double yPercent)
		{
			_mouseTestingApi.DoubleClickOnNode(label, xPercent, yPercent);
		}

		public void DoubleClickOnNode(string label)
		{
			_mouseTestingApi.DoubleClickOnNode(label);
		}

		public void MoveToNode(string label, double xPercent, double yPercent)
		{
			_mouseTestingApi.MoveToNode(label, xPercent, yPercent);
		}

		public void MoveToNode(string label)
		{
			_mouseTestingApi.MoveToNode(label);
		}

		public void MouseMoveToNode(string label, double xPercent, double yPercent)
		{
			_mouseTestingApi.MouseMoveToNode(label, xPercent, yPercent);
		}

		public void MouseUp()
		{
			_mouseTestingApi.MouseUp();
		}

		public void MouseDown()
		{
			_mouseTestingApi.MouseDown();
		}

		public void ClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
		{
			_mouseTestingApi.ClickBetweenNodes(firstLabel, secondLabel, percentBetween);
		}

		public void DoubleClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
		{
			_mouseTestingApi.DoubleClickBetweenNodes(firstLabel, secondLabel, percentBetween);
		}

		public void DragBetweenNodes(string firstLabel, double x1Percent, double y1Percent, string secondLabel, double x2Percent, double y2Percent)
		{
			_mouseTestingApi.DragBetweenNodes(firstLabel, x1Percent, y1Percent, secondLabel, x2Percent, y2Percent);
		}
	}
}
