/*
 * Gives automation a single object for driving one EquationControl: reading and setting its
 * S-expression, moving the caret and scope, inserting operators, functions and matrices,
 * simulating mouse actions, and reporting result formatting, history and redefinition warnings.
 * Calculation state comes from CalculatableRegionApi. Editing and mouse members forward to an
 * EquationEditorApi built over the same control, which in turn routes mouse calls to a
 * MouseTestingApi. Members specific to equation controls read the control directly. Several
 * properties create a fresh wrapper on every read, so callers see current control state but get no
 * shared identity between reads.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// The base class supplies the calculation members, so the editor, command and mouse interfaces
	/// are largely met by forwarding to _equationEditorApi.
	/// </summary>
	public class EquationControlApi : CalculatableRegionApi, IEquationEditorApi, IEquationCommandsApi, IMouseTestingApi
	{
		/// <summary>
		/// Used for members the editor interface does not cover: history, result matrix format,
		/// math format, sizing, window visibility and warnings.
		/// </summary>
		private readonly EquationControl _control;
		/// <summary>
		/// Built over the same control as _control, so reads through either field see the same
		/// equation state.
		/// </summary>
		private readonly IEquationEditorApi _equationEditorApi;

		public EquationControlApi(EquationControl equationControl, IWhiteboardItemContainer parentContainer = null)
			: base(equationControl, parentContainer)
		{
			_control = equationControl;
			_equationEditorApi = new EquationEditorApi(_control);
		}

		//***********************************************
		// the following are all the properties that only EquationControls have.
		// the properties in IEquationEditorApi are everthing that both Plot Equations and Equation Controls have
		public string[] RegionHistory => _control.History;
		/// <summary>
		/// A new MatrixFormatApi is created on every read, bound to the control's current result
		/// matrix format and to the control itself.
		/// </summary>
		public MatrixFormatApi ResultMatrixFormat => new MatrixFormatApi(_control.ResultMatrixFormat, _control);
		public string[] ResultMatrixFormatRowIndexList
		{
			get
			{
				// GetResultMatrixHeadingIndices fills both arrays; this getter keeps the row list
				// and drops the column list, and the column getter below does the opposite, so
				// reading both costs two calls.
				string[] rowIndices;
				string[] colIndices;
				_control.GetResultMatrixHeadingIndices(out rowIndices, out colIndices);
				return rowIndices;
			}
		}
		public string[] ResultMatrixFormatColumnIndexList
		{
			get
			{
				string[] rowIndices;
				string[] colIndices;
				_control.GetResultMatrixHeadingIndices(out rowIndices, out colIndices);
				return colIndices;
			}
		}
		public bool IsResultMatrixFormatIndexVisible => _control.IsResultMatrixFormatIndexVisible();
		public EquationTypes EquationType => _control.EquationType;
		public bool IsResizable => _control.IsResizable;
		public bool IsShrunk => _control.IsShrunk;
		[SerializableMember]
		public MathFormatApi MathFormat => new MathFormatApi(_control.MathFormat, _control);
		public string EquationSizesAsString => _control.GetEquationSizesAsString_ForTestsOnly(2);

		/// <summary>
		/// Forwards straight to the control's Restore; any range checking of historyIndex happens
		/// there.
		/// </summary>
		public void RestoreHistoryItem(int historyIndex)
		{
			_control.Restore(historyIndex);
		}

		[Obsolete("SetResultMatrixSize() has been deprecated. Please use ResultMatrixFormat.SetSize() instead.")]
		public void SetResultMatrixSize(int rows, int cols)
		{
			_control.SetResultMatrixSize(rows, cols);
		}

		[Obsolete("SetResultMatrixOffset() has been deprecated. Please use ResultMatrixFormat.SetOffset() instead.")]
		public void SetResultMatrixOffset(int offsetRow, int offsetCol)
		{
			_control.SetResultMatrixOffset(offsetRow, offsetCol);
		}

		/// <summary>
		/// Has an effect only when the control's direct parent is a WPF Window; inside any other
		/// container the call returns without doing anything.
		/// </summary>
		public void SetVisible(bool visible)
		{
			var window = _control.Parent as Window;

			if (window == null)
				return;

			// Showing restores a minimized window to Normal and then activates it, while a
			// Maximized or Normal window keeps its state. Hiding minimizes rather than closing, so
			// the window can be shown again.
			if (visible)
			{
				if (window.WindowState == WindowState.Minimized)
					window.WindowState = WindowState.Normal;
				window.Activate();
			}
			else
			{
				window.WindowState = WindowState.Minimized;
			}
		}

		/// <summary>
		/// Asks the control for a transform computed from newHeight and applies it as
		/// LayoutTransform, so layout is measured with the transformed size rather than only
		/// rendered scaled; any earlier LayoutTransform is replaced.
		/// </summary>
		public void ScaleRegionToNewHeights(double newHeight)
		{
			var scaleTransform = _control.GetTransformBasedOnNumericNodeHeight(newHeight);
			_control.LayoutTransform = scaleTransform;
		}

		/// <summary>
		/// Same effect as CarriageReturn, offered under a second name.
		/// </summary>
		public void SplitLine()
		{
			CarriageReturn();
		}
		//***************************************************

		// the following are all the methods/properties in IEquationEditorApi which are common to both Plot Equations and Equation Controls

		[SerializableMember]
		public string RegionSExp => _equationEditorApi.RegionSExp;

		public string ResolvedRegionSExp => _equationEditorApi.ResolvedRegionSExp;
		public string EditorSExp => _equationEditorApi.EditorSExp;
		public string TypeoverSExp => _equationEditorApi.TypeoverSExp;
		public int CaretPosition => _equationEditorApi.CaretPosition;
		public CaretSizes CaretSize => _equationEditorApi.CaretSize;

		public string[] HighlightedOperands => _equationEditorApi.HighlightedOperands;

		public string SelectedOperator => _equationEditorApi.SelectedOperator;

		public Direction CaretSide => _equationEditorApi.CaretSide;

		public Direction NodeSide => _equationEditorApi.NodeSide;

		public int SelectedOperatorPart => _equationEditorApi.SelectedOperatorPart;

		public bool IsTypeover => _equationEditorApi.IsTypeover;

		public bool IsScoped => _equationEditorApi.IsScoped;

		public Direction ScopeDirection => _equationEditorApi.ScopeDirection;

		public bool LoveThyNeighbor => _equationEditorApi.LoveThyNeighbor;

		public bool AutoLabelIds => _equationEditorApi.AutoLabelIds;

		public bool IsEditable => _equationEditorApi.IsEditable;
		public bool IsShowLhsOfDefinitionSet => _equationEditorApi.IsShowLhsOfDefinitionSet;
		public bool? IsLhsOfDefinitionVisible => _equationEditorApi.IsLhsOfDefinitionVisible;

		public bool IsReadonly => _equationEditorApi.IsReadonly;

		public int MatrixRows => _equationEditorApi.MatrixRows;

		public int MatrixColumns => _equationEditorApi.MatrixColumns;

		/// <summary>
		/// Alias of MatrixColumns, so both names give the same count.
		/// </summary>
		public int MatrixCols => MatrixColumns;

		public string ActiveMatrixCell => _equationEditorApi.ActiveMatrixCell;

		/// <summary>
		/// Comes from the editor wrapper, which builds a new NumberFormatApi on each read.
		/// </summary>
		public NumberFormatApi ResultNumberFormat => _equationEditorApi.ResultNumberFormat;

		public MathNodeInfoApi CurrentNode => _equationEditorApi.CurrentNode;
		public VisualNodeApi CurrentVisualNode => _equationEditorApi.CurrentVisualNode;

		/// <summary>
		/// Replaces the control's whole equation S-expression through the editor wrapper.
		/// </summary>
		public void SetRegionSExp(string str)
		{
			_equationEditorApi.SetRegionSExp(str);
		}

		/// <summary>
		/// Writes a process-wide settings singleton, not this control, so the change applies to
		/// every equation editor that reads it afterwards.
		/// </summary>
		public void SetLoveThyNeighbor(bool loveOrHate)
		{
			_equationEditorApi.SetLoveThyNeighbor(loveOrHate);
		}

		/// <summary>
		/// Also a shared setting rather than per-control state.
		/// </summary>
		public void SetAutoLabelIds(bool autoLabelIds)
		{
			_equationEditorApi.SetAutoLabelIds(autoLabelIds);
		}

		public void EditNode(string label)
		{
			_equationEditorApi.EditNode(label);
		}

		public void EditNode(string label, int caretPosition)
		{
			_equationEditorApi.EditNode(label, caretPosition);
		}

		public void EditNodeWithCaretSide(string label, Direction caretSide)
		{
			_equationEditorApi.EditNodeWithCaretSide(label, caretSide);
		}

		public void Pi()
		{
			_equationEditorApi.Pi();
		}

		public void InsertMatrix()
		{
            _equationEditorApi.InsertMatrix();
		}

		public void InsertMatrix(int rows, int columns)
		{
            _equationEditorApi.InsertMatrix(rows, columns);
		}

		public void InsertMatrix(string tableSize)
		{
            _equationEditorApi.InsertMatrix(tableSize);
		}

		public void InsertComboBoxControl()
		{
			_equationEditorApi.InsertComboBoxControl();
		}

		/// <summary>
		/// Builds a new list of wrappers on every read, covering every combo box in the equation,
		/// not just the one at the caret as CurrentVisualNode does.
		/// </summary>
		public IList<ComboBoxInputControlApi> ComboBoxesFromWholeEquation =>
			_control.GetAllComboBoxControlsFromEquation()
				.Select(comboBox => new ComboBoxInputControlApi(comboBox)).ToList();

		public void InsertOperator(string operatorNodeName)
		{
			_equationEditorApi.InsertOperator(operatorNodeName);
		}

		public void SwitchLineBreak()
		{
			_equationEditorApi.SwitchLineBreak();
		}

		public void InsertString(string stringToInsert)
		{
			_equationEditorApi.InsertString(stringToInsert);
		}

		public void InsertValue(string valueToInsert)
		{
			_equationEditorApi.InsertValue(valueToInsert);
		}

		public void CreateSymbol(int value)
		{
			char symbol = (char)value; // convert int value to char
			symbol.ToString();        // symbol is unused
		}

		public void InsertId(string name, IdLabels? label)
		{
			_equationEditorApi.InsertId(name, label);
		}

		public void InsertFunction(string functionName, int functionArgCount)
		{
            _equationEditorApi.InsertFunction(functionName, functionArgCount);
		}

		/// <summary>
		/// Lets a caller test an insertion before calling InsertFunction with the same name and
		/// argument count.
		/// </summary>
		public bool CanInsertFunction(string functionName, int functionArgCount)
		{
			return _equationEditorApi.CanInsertFunction(functionName, functionArgCount);
		}

		public void InsertFunction(string functionName, int functionArgCount, IdLabels? label)
		{
            _equationEditorApi.InsertFunction(functionName, functionArgCount, label);
		}

		public void InsertKeyword(string keyword)
		{
			_equationEditorApi.InsertKeyword(keyword);
		}

		public void InsertModifier(string modifier)
		{
			_equationEditorApi.InsertModifier(modifier);
		}

		/// <summary>
		/// Scope changes can be checked afterwards through IsScoped, ScopeDirection and
		/// HighlightedOperands.
		/// </summary>
		public void ExpandScope()
		{
			_equationEditorApi.ExpandScope();
		}

		public void ContractScope()
		{
			_equationEditorApi.ContractScope();
		}

		public void ExpandScopeLeft()
		{
			_equationEditorApi.ExpandScopeLeft();
		}

		public void ExpandScopeRight()
		{
			_equationEditorApi.ExpandScopeRight();
		}

		public void ScopeHome()
		{
			_equationEditorApi.ScopeHome();
		}
		public void ScopeEnd()
		{
			_equationEditorApi.ScopeEnd();
		}

		public void MoveToOppositeOfScope()
		{
			_equationEditorApi.MoveToOppositeOfScope();
		}

		public void ContractScopeFully()
		{
			_equationEditorApi.ContractScopeFully();
		}

		public void MoveToRegionStart()
		{
			_equationEditorApi.MoveToRegionStart();
		}

		public void MoveToRegionEnd()
		{
			_equationEditorApi.MoveToRegionEnd();
		}

		public void MoveRightByTerm()
		{
			_equationEditorApi.MoveRightByTerm();
		}

		public void MoveLeftByTerm()
		{
			_equationEditorApi.MoveLeftByTerm();
		}	

		public void ExpandScopeFully()
		{
			_equationEditorApi.ExpandScopeFully();
		}

		public void Escape()
		{
			_equationEditorApi.Escape();
		}

		public void Greek()
		{
			_equationEditorApi.Greek();
		}

		public void ToggleSubscript()
		{
			_equationEditorApi.ToggleSubscript();
		}

		public void ConvertToOperator()
		{
			_equationEditorApi.ConvertToOperator();
		}

		public void MoveToNextMatrixCell()
		{
			_equationEditorApi.MoveToNextMatrixCell();
		}

		public void MoveToPreviousMatrixCell()
		{
			_equationEditorApi.MoveToPreviousMatrixCell();
		}

		public void DeleteMatrixRow()
		{
			_equationEditorApi.DeleteMatrixRow();
		}

		public void DeleteMatrixCol()
		{
			_equationEditorApi.DeleteMatrixCol();
		}

		public void ClearCells()
		{
			_equationEditorApi.ClearCells();
		}

		public void ClearResultFormat()
		{
			_equationEditorApi.ClearResultFormat();
		}

		public void SetIdLabel(IdLabels idLabel)
		{
			_equationEditorApi.SetIdLabel(idLabel);
		}

		public void UnsetIdLabel()
		{
			_equationEditorApi.UnsetIdLabel();
		}

		public void ToggleIdLabel()
		{
			_equationEditorApi.ToggleIdLabel();
		}

		public void ToggleUnitIdLabel()
		{
			_equationEditorApi.ToggleUnitIdLabel();
		}

		/// <summary>
		/// The overload without a direction leaves the choice of side to the editor.
		/// </summary>
		public void NewMatrixCol(Direction dir)
		{
            _equationEditorApi.NewMatrixCol(dir);
		}

		public void NewMatrixCol()
		{
            _equationEditorApi.NewMatrixCol();
		}

		public void NewRow(Direction dir)
		{
            _equationEditorApi.NewRow(dir);
		}

		public void NewRow()
		{
            _equationEditorApi.NewRow();
		}

		public void ToggleShowLhsOfDefinition()
		{
			_equationEditorApi.ToggleShowLhsOfDefinition();
		}

		/// <summary>
		/// Mouse members pass through two forwarding layers, this object and the editor wrapper,
		/// before reaching the MouseTestingApi that performs them.
		/// </summary>
		public void ClickOnNode(string label, double xPercent, double yPercent)
		{
            _equationEditorApi.ClickOnNode(label, xPercent, yPercent);
		}

		public void ClickOnNode(string label)
		{
            _equationEditorApi.ClickOnNode(label);
		}

		public void DoubleClickOnNode(string label, double xPercent, double yPercent)
		{
            _equationEditorApi.DoubleClickOnNode(label, xPercent, yPercent);
		}

		public void DoubleClickOnNode(string label)
		{
            _equationEditorApi.DoubleClickOnNode(label);
		}

		public void MoveToNode(string label, double xPercent, double yPercent)
		{
            _equationEditorApi.MoveToNode(label, xPercent, yPercent);
		}

		public void MoveToNode(string label)
		{
            _equationEditorApi.MoveToNode(label);
		}

		public void MouseMoveToNode(string label, double xPercent, double yPercent)
		{
			_equationEditorApi.MouseMoveToNode(label, xPercent, yPercent);
		}

		/// <summary>
		/// MouseUp and MouseDown take no label or position, unlike the other mouse calls.
		/// </summary>
		public void MouseUp()
		{
			_equationEditorApi.MouseUp();
		}

		public void MouseDown()
		{
			_equationEditorApi.MouseDown();
		}

		public void ClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
		{
			_equationEditorApi.ClickBetweenNodes(firstLabel, secondLabel, percentBetween);
		}

		public void DoubleClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
		{
			_equationEditorApi.DoubleClickBetweenNodes(firstLabel, secondLabel, percentBetween);
		}

		public void DragBetweenNodes(string firstLabel, double x1Percent, double y1Percent, string secondLabel, double x2Percent,
			double y2Percent)
		{
			_equationEditorApi.DragBetweenNodes(firstLabel, x1Percent, y1Percent, secondLabel, x2Percent, y2Percent);
		}

		/// <summary>
		/// Writes straight to the shared WPF clipboard wrapper and never touches this control; the
		/// text is not checked here.
		/// </summary>
		public void CopySExpressionToClipboard(string sExpression)
		{
			var wpfClipboard = WpfClipboard.Current;

			wpfClipboard.SetSExpression(sExpression);
		}

		// Redefinition Warnings
		public string ActualRedefinitionWarningMessage => _control.VisibleWarningMessage?.Message;
		public int RedefinitionWarningsCount => _control.WarningsCount;
		/// <summary>
		/// Null rather than empty when the control's warning collection is null; otherwise one
		/// wrapper per warning tuple, rebuilt on each read.
		/// </summary>
		public List<RedefinitionWarningApi> RedefinitionWarnings =>
			_control.Warnings?.Select(warningTuple => new RedefinitionWarningApi(warningTuple)).ToList();
	}
}
