/*
 * Exposes equation editing to automation by running routed commands from
 * Valbeza.Controls.EquationCommands against FocusedElement, supplied by the base class. The static
 * ClearResultFormat overload is the one exception: it takes its target element from the caller.
 * Some commands run directly and others through InputBindingFunctionalityCommandWrapper, with the
 * choice fixed in each method. The parameters are built here: table sizes, id and function
 * parameter objects, or keyword and modifier strings looked up in the visual descriptor tables.
 * The instance keeps no editing state, so each call acts on whatever element has focus at that
 * moment, and edits happen in the order the calls are made.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Linq;

using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.SpiritAutomation
{
	public class EquationCommandsApi : InputElementApi, IEquationCommandsApi
	{
		private readonly UIElement _control;

		public EquationCommandsApi(UIElement control) : base(control)
		{
			_control = control;
		}

		/// <summary>
		/// The getter is only handed to the base class, so _control stays null for instances built
		/// this way.
		/// </summary>
		public EquationCommandsApi(Func<UIElement> controlGetter) : base(controlGetter)
		{
		}

		public void InsertMatrix()
		{
			// The null parameter leaves the matrix size to the command; the overloads below pass a
			// TableSize or a size string instead.
			global::Valbeza.Controls.EquationCommands.InsertMatrix.Execute(null, FocusedElement);
		}

		public void InsertMatrix(int rows, int columns)
		{
			global::Valbeza.Controls.EquationCommands.InsertMatrix.Execute(new TableSize(rows, columns), FocusedElement);
		}

		public void InsertMatrix(string tableSize)
		{
			global::Valbeza.Controls.EquationCommands.InsertMatrix.Execute(tableSize, FocusedElement);
		}

		public void InsertComboBoxControl()
		{
			// The parameter is fixed to InputControlTypes.ComboBoxControl, so this method inserts
			// only that kind of input control.
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertInputControl).Execute(InputControlTypes.ComboBoxControl, FocusedElement);
		}

		public void InsertOperator(string operatorNodeName)
		{
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertOperator).Execute(operatorNodeName, FocusedElement);
		}

		public void SwitchLineBreak()
		{
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.SwitchLineBreak).Execute(null, FocusedElement);
		}

		// takes a string and inserts it as normal text	
		public void InsertString(string stringToInsert)
		{
			global::Valbeza.Controls.EquationCommands.InsertString.Execute(stringToInsert, FocusedElement);
		}

		public void InsertValue(string valueToInsert)
		{
			global::Valbeza.Controls.EquationCommands.InsertValue.Execute(valueToInsert, FocusedElement);
		}

		public void InsertId(string name, IdLabels? label)
		{
			// The label may be null; it travels with the name in a single
			// InsertIdCommandParameter.
			global::Valbeza.Controls.EquationCommands.InsertId.Execute(new InsertIdCommandParameter(name, label), FocusedElement);
		}

		public void InsertFunction(string functionName, int functionArgCount, IdLabels? label = IdLabels.Function)
		{
			var command = new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertFunction);
			var parameter = new InsertFunctionCommandParameter(functionName, functionArgCount, label);
			// Execute is called only when CanExecute agrees, so an insertion the command refuses
			// is skipped instead of attempted.
			if (command.CanExecute(parameter, FocusedElement))
				command.Execute(parameter, FocusedElement);
		}

		/// <summary>
		/// This always asks with the Function label, whatever label a later InsertFunction call is
		/// given.
		/// </summary>
		public bool CanInsertFunction(string functionName, int functionArgCount)
		{
			return new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertFunction)
				.CanExecute(new InsertFunctionCommandParameter(functionName, functionArgCount, IdLabels.Function), FocusedElement);
		}

		public void InsertKeyword(string keyword)
		{
			string commandParameter = null;
			// Takes the first descriptor whose SymbolicRepresentation equals the keyword by
			// ordinal string comparison.
			foreach (var descriptor in VisualKeywordDescriptorTable.Default.Values.OfType<VisualKeywordDescriptor>())
			{
				if (keyword == descriptor.SymbolicRepresentation)
				{
					commandParameter = descriptor.CommandParameter as string;
					break;
				}
			}

			// Falls back to the keyword text when no descriptor matches, or when the match's
			// CommandParameter is null, empty or not a string. Example: a keyword that matches no
			// descriptor is sent unchanged.
			if (string.IsNullOrEmpty(commandParameter))
				commandParameter = keyword;

			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertKeyword).Execute(commandParameter, FocusedElement);
		}

		public void InsertModifier(string modifier)
		{
			string commandParameter = modifier;
			var descriptor = VisualModifierDescriptorTable.Default.Values
				.OfType<VisualModifierDescriptor>()
				.FirstOrDefault(desc => modifier == desc.SymbolicRepresentation);

			// Unlike InsertKeyword, a match always replaces the modifier, so a CommandParameter
			// that is not a string sends null. With no match, the modifier text is sent unchanged.
			if (descriptor != null)
				commandParameter = descriptor.CommandParameter as string;

			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.InsertModifier).Execute(commandParameter, FocusedElement);
		}

		public void ExpandScope()
		{
			global::Valbeza.Controls.EquationCommands.ExpandScope.Execute(null, FocusedElement);
		}

		public void ContractScope()
		{
			global::Valbeza.Controls.EquationCommands.ContractScope.Execute(null, FocusedElement);
		}

		public void ExpandScopeLeft()
		{
			global::Valbeza.Controls.EquationCommands.ScopeLeft.Execute(null, FocusedElement);
		}

		public void ExpandScopeRight()
		{
			global::Valbeza.Controls.EquationCommands.ScopeRight.Execute(null, FocusedElement);
		}

		public void ScopeHome()
		{
			global::Valbeza.Controls.EquationCommands.NavigateToStartOfScope.Execute(null, FocusedElement);
		}

		public void ScopeEnd()
		{
			global::Valbeza.Controls.EquationCommands.NavigateToEndOfScope.Execute(null, FocusedElement);
		}

		public void MoveToOppositeOfScope()
		{
			global::Valbeza.Controls.EquationCommands.NavigateToOppositeOfScope.Execute(null, FocusedElement);
		}

		public void ContractScopeFully()
		{
			global::Valbeza.Controls.EquationCommands.FullyContractScope.Execute(null, FocusedElement);
		}

		public void MoveToRegionStart()
		{
			global::Valbeza.Controls.EquationCommands.NavigateToEquationStart.Execute(null, FocusedElement);
		}

		public void MoveToRegionEnd()
		{
			global::Valbeza.Controls.EquationCommands.NavigateToEquationEnd.Execute(null, FocusedElement);
		}

		public void MoveRightByTerm()
		{
			global::Valbeza.Controls.EquationCommands.NavigateRightByTerm.Execute(null, FocusedElement);
		}

		public void MoveLeftByTerm()
		{
			global::Valbeza.Controls.EquationCommands.NavigateLeftByTerm.Execute(null, FocusedElement);
		}

		public void ExpandScopeFully()
		{
			global::Valbeza.Controls.EquationCommands.FullyExpandScope.Execute(null, FocusedElement);
		}

		public void Escape()
		{
			// Runs the same FullyContractScope command as ContractScopeFully.
			global::Valbeza.Controls.EquationCommands.FullyContractScope.Execute(null, FocusedElement);
		}

		public void Greek()
		{
			// TransformCharacter runs with no parameter, so what it converts is decided by the
			// command and the focused element.
			global::Valbeza.Controls.EquationCommands.TransformCharacter.Execute(null, FocusedElement);
		}

		public void ToggleSubscript()
		{
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.ToggleSubscript).Execute(null, FocusedElement);
		}

		public void ConvertToOperator()
		{
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.ConvertToOperator).Execute(null, FocusedElement);
		}

		public void MoveToNextMatrixCell()
		{
			global::Valbeza.Controls.EquationCommands.Traverse.Execute(null, FocusedElement);
		}

		internal bool CanMoveToNextMatrixCell()
		{
			// Asks whether Traverse can run on the focused element without executing it;
			// CanMoveToPreviousMatrixCell does the same for BackwardsTraverse.
			return global::Valbeza.Controls.EquationCommands.Traverse.CanExecute(null, FocusedElement);
		}

		public void MoveToPreviousMatrixCell()
		{
			global::Valbeza.Controls.EquationCommands.BackwardsTraverse.Execute(null, FocusedElement);
		}

		internal bool CanMoveToPreviousMatrixCell()
		{
			return global::Valbeza.Controls.EquationCommands.BackwardsTraverse.CanExecute(null, FocusedElement);
		}

		public void DeleteMatrixRow()
		{
			global::Valbeza.Controls.EquationCommands.DeleteRow.Execute(null, FocusedElement);
		}

		public void DeleteMatrixCol()
		{
			global::Valbeza.Controls.EquationCommands.DeleteColumn.Execute(null, FocusedElement);
		}

		public void ClearCells()
		{
			global::Valbeza.Controls.EquationCommands.ClearCells.Execute(null, FocusedElement);
		}

		public void ClearResultFormat()
		{
			ClearResultFormat(FocusedElement);
		}

		/// <summary>
		/// Static so callers can clear the result format on any input element, not only the focused
		/// one.
		/// </summary>
		public static void ClearResultFormat(IInputElement element)
		{
			global::Valbeza.Controls.EquationCommands.ClearResultFormat.Execute(null, element);
		}

		public void SetIdLabel(IdLabels idLabel)
		{
			global::Valbeza.Controls.EquationCommands.SetIdLabel.Execute(idLabel, FocusedElement);
		}

		public void UnsetIdLabel()
		{
			global::Valbeza.Controls.EquationCommands.UnsetIdLabel.Execute(null, FocusedElement);
		}

		public void ToggleIdLabel()
		{
			global::Valbeza.Controls.EquationCommands.ToggleIdLabel.Execute(null, FocusedElement);
		}

		public void ToggleUnitIdLabel()
		{
			global::Valbeza.Controls.EquationCommands.ToggleUnitIdLabel.Execute(null, FocusedElement);
		}

		public void NewMatrixCol(Direction dir)
		{
			global::Valbeza.Controls.EquationCommands.InsertColumn.Execute(dir, FocusedElement);
		}

		public void NewMatrixCol()
		{
			// A null parameter leaves placement to the command, while the overload above passes an
			// explicit Direction; NewRow follows the same pattern.
			global::Valbeza.Controls.EquationCommands.InsertColumn.Execute(null, FocusedElement);
		}

		public void NewRow(Direction dir)
		{
			global::Valbeza.Controls.EquationCommands.InsertRow.Execute(dir, FocusedElement);
		}

		public void NewRow()
		{
			global::Valbeza.Controls.EquationCommands.InsertRow.Execute(null, FocusedElement);
		}

		public void ToggleShowLhsOfDefinition()
		{
			new InputBindingFunctionalityCommandWrapper(global::Valbeza.Controls.EquationCommands.ToggleVisibleLhsOfDefinition).Execute(null, FocusedElement);
		}
	}
}
