/*
 * Provides automation wrappers for a spec table and its columns. SpecTableColumnApi reads a
 * column's header, scale, data and subregion as S-expression strings, plus its data cell count.
 * SpecTableControlApi wraps a SpecTableControl in two ways. Table-specific traversal, column
 * insertion, row and column deletion and start/end navigation run routed equation commands against
 * FocusedElement. General equation editing is forwarded to an EquationCommandsApi built once over
 * the whole control. Cell, column and format accessors return a new wrapper on every call, so
 * callers get a view of the table at that moment.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.SpecTable.Model;

namespace Valbeza.SpiritAutomation
{
    public class SpecTableColumnApi
    {
        /// <summary>
        /// The column is held for the wrapper's lifetime, and each property queries it live rather
        /// than caching a value.
        /// </summary>
        private readonly ISpecTableColumn _column;
        public SpecTableColumnApi(ISpecTableColumn column)
        {
            _column = column;
        }

        public string TableHead => _column.GetHeaderSExpression();

        public string TableScale => _column.GetScaleSExpression();

        public string TableData => _column.GetDataSExpression();

        /// <summary>
        /// A count of data cells, kept separate from the data S-expression above.
        /// </summary>
        public int TableDataLength => _column.DataCellCount;

        public string TableSubregion => _column.SExpression;
    }

    public class SpecTableControlApi : RegionApi, IEquationCommandsApi
    {
        private readonly SpecTableControl _control;
        /// <summary>
        /// Built once over the table control and used for every forwarded editing call below.
        /// </summary>
        private readonly EquationCommandsApi _equationCommandsApi;

        public SpecTableControlApi(SpecTableControl specTableControl) : base(specTableControl, null)
        {
            _control = specTableControl;
            _equationCommandsApi = new EquationCommandsApi(_control);
        }

        public string RegionSExp => _control.RegionSExpression;

        /// <summary>
        /// Reports the table's column count under the region-count name.
        /// </summary>
        public int RegionCount => _control.NumberOfColumns;


        #region SpecTable API specific methods
        /// <summary>
        /// The active cell coordinate is converted to a string for scripts.
        /// </summary>
        public string ActiveTableCell => _control.ActiveCellCoordinate.ToString();

        public string CellSExp => _control.ActiveCellSExpression;

        public bool IsEnabled => !_control.HideFromCalculationContext;

        /// <summary>
        /// Reads a process-wide settings singleton rather than table state; SetAutoLabelIds writes
        /// the same setting, so the change applies wherever that setting is read.
        /// </summary>
        public bool AutoLabelIds => MathcadSettings.Instance.AutoLabelIds;

        [SerializableMember]
        public MathFormatApi MathFormat
        {
            // A new wrapper is built on every read, without the active-or-selected check the plot
            // wrapper applies.
            get { return new MathFormatApi(_control.MathFormat, _control); }
        }

        public void MoveToNextTableCell()
        {
            // Traversal targets FocusedElement, so it acts on whichever element has focus rather
            // than on the table control directly.
            EquationCommands.Traverse.Execute(null, FocusedElement);
        }

        public void MoveToPreviousTableCell()
        {
            EquationCommands.BackwardsTraverse.Execute(null, FocusedElement);
        }

        public void NewColumn(Direction dir)
        {
            // The direction is passed as the command parameter; the parameterless overload below
            // passes null and leaves the choice to the command.
            EquationCommands.InsertColumn.Execute(dir, FocusedElement);
        }

        public void NewColumn()
        {
            EquationCommands.InsertColumn.Execute(null, FocusedElement);
        }

        public void DeleteRow()
        {
            // Row and column deletion also run as routed commands on the focused element, not
            // through the equation wrapper.
            EquationCommands.DeleteRow.Execute(null, FocusedElement);
        }

        public void DeleteCol()
        {
            EquationCommands.DeleteColumn.Execute(null, FocusedElement);
        }

        public void InsertMatrix()
        {
            _equationCommandsApi.InsertMatrix();
        }

        public void InsertMatrix(int rows, int columns)
        {
            _equationCommandsApi.InsertMatrix(rows, columns);
        }

        public void InsertMatrix(string tableSize)
        {
            _equationCommandsApi.InsertMatrix(tableSize);
        }

        public void InsertComboBoxControl()
        {
            _equationCommandsApi.InsertComboBoxControl();
        }

        public void InsertOperator(string operatorNodeName)
        {
            _equationCommandsApi.InsertOperator(operatorNodeName);
        }

        public void SwitchLineBreak()
        {
            _equationCommandsApi.SwitchLineBreak();
        }

        public void InsertString(string stringToInsert)
        {
            _equationCommandsApi.InsertString(stringToInsert);
        }

        public void InsertValue(string valueToInsert)
        {
            _equationCommandsApi.InsertValue(valueToInsert);
        }

        public void InsertId(string name, IdLabels? label)
        {
            _equationCommandsApi.InsertId(name, label);
        }

        public void InsertFunction(string functionName, int functionArgCount)
        {
            // This overload fixes the label to IdLabels.Eval; the three-argument overload lets the
            // caller choose the label or pass null.
            _equationCommandsApi.InsertFunction(functionName, functionArgCount, IdLabels.Eval);
        }

        public void InsertFunction(string functionName, int functionArgCount, IdLabels? label)
        {
            _equationCommandsApi.InsertFunction(functionName, functionArgCount, label);
        }

        public bool CanInsertFunction(string functionName, int functionArgCount)
        {
            return _equationCommandsApi.CanInsertFunction(functionName, functionArgCount);
        }

        public void InsertKeyword(string keyword)
        {
            _equationCommandsApi.InsertKeyword(keyword);
        }

        public void InsertModifier(string modifier)
        {
            _equationCommandsApi.InsertModifier(modifier);
        }

        public void ExpandScope()
        {
            _equationCommandsApi.ExpandScope();
        }

        public void ContractScope()
        {
            _equationCommandsApi.ContractScope();
        }

        public void ExpandScopeLeft()
        {
            _equationCommandsApi.ExpandScopeLeft();
        }

        public void ExpandScopeRight()
        {
            _equationCommandsApi.ExpandScopeRight();
        }

        public void ScopeHome()
        {
            _equationCommandsApi.ScopeHome();
        }

        public void ScopeEnd()
        {
            _equationCommandsApi.ScopeEnd();
        }

        public void MoveToOppositeOfScope()
        {
            _equationCommandsApi.MoveToOppositeOfScope();
        }

        public void ContractScopeFully()
        {
            _equationCommandsApi.ContractScopeFully();
        }

        public void MoveToRegionStart()
        {
            // Start and end navigation run as routed commands on the focused element, while
            // term-wise moves go through the equation wrapper.
            EquationCommands.NavigateToEquationStart.Execute(null, FocusedElement);
        }

        public void MoveToRegionEnd()
        {
            EquationCommands.NavigateToEquationEnd.Execute(null, FocusedElement);
        }

        public void MoveRightByTerm()
        {
            _equationCommandsApi.MoveRightByTerm();
        }

        public void MoveLeftByTerm()
        {
            _equationCommandsApi.MoveLeftByTerm();
        }

        public void ExpandScopeFully()
        {
            _equationCommandsApi.ExpandScopeFully();
        }

        public void Escape()
        {
            _equationCommandsApi.Escape();
        }

        public void Greek()
        {
            _equationCommandsApi.Greek();
        }

        public void ToggleSubscript()
        {
            _equationCommandsApi.ToggleSubscript();
        }

        public void ConvertToOperator()
        {
            _equationCommandsApi.ConvertToOperator();
        }

        public void MoveToNextMatrixCell()
        {
            _equationCommandsApi.MoveToNextMatrixCell();
        }

        public void MoveToPreviousMatrixCell()
        {
            _equationCommandsApi.MoveToPreviousMatrixCell();
        }

        public void DeleteMatrixRow()
        {
            _equationCommandsApi.DeleteMatrixRow();
        }

        public void DeleteMatrixCol()
        {
            _equationCommandsApi.DeleteMatrixCol();
        }

        public void ClearCells()
        {
            _equationCommandsApi.ClearCells();
        }

        public void ClearResultFormat()
        {
            _equationCommandsApi.ClearResultFormat();
        }

        public void SetIdLabel(IdLabels idLabel)
        {
            _equationCommandsApi.SetIdLabel(idLabel);
        }

        public void UnsetIdLabel()
        {
            _equationCommandsApi.UnsetIdLabel();
        }

        public void ToggleIdLabel()
        {
            _equationCommandsApi.ToggleIdLabel();
        }

        public void ToggleUnitIdLabel()
        {
            _equationCommandsApi.ToggleUnitIdLabel();
        }

        public void NewMatrixCol(Direction dir)
        {
            _equationCommandsApi.NewMatrixCol(dir);
        }

        public void NewMatrixCol()
        {
            _equationCommandsApi.NewMatrixCol();
        }

        public void NewRow(Direction dir)
        {
            _equationCommandsApi.NewRow(dir);
        }

        public void NewRow()
        {
            _equationCommandsApi.NewRow();
        }

        public void ToggleShowLhsOfDefinition()
        {
            // Always throws NotSupportedException, so scripts cannot toggle the definition's
            // left-hand side on a spec table.
            throw new System.NotSupportedException();
        }

        public void SetIsEnabled(bool enable)
        {
            // Enabling clears HideFromCalculationContext and disabling sets it, written directly
            // with no command involved.
            _control.HideFromCalculationContext = !enable;
        }

        public void SetAutoLabelIds(bool autoLabelIds)
        {
            MathcadSettings.Instance.AutoLabelIds = autoLabelIds;
        }
        public void EvaluateRegion()
        {
            // Commit targets the table control itself, unlike the traversal commands, which target
            // FocusedElement.
            EquationCommands.Commit.Execute(null, _control);
        }

        public EquationControlApi GetCellAt(int row, int column)
        {
            // Row and column go straight to the control, and whatever it returns is wrapped
            // without a check.
            return new EquationControlApi(_control.GetCellAt(row, column));
        }

        public EquationControlApi ActiveCell
        {
            get { return new EquationControlApi(_control.ActiveCell); }
        }

        public SpecTableColumnApi ActiveColumn
        {
            // Wraps the column the control reports as active at the moment of the read.
            get { return new SpecTableColumnApi(_control.GetActiveColumn()); }
        }

        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Potential for future automation implementation")]
        public ArrayList Columns
        {
            get
            {
                // A new list is built on every read, one column wrapper per index from zero to
                // Columns minus one; a table with zero columns gives an empty list.
                ArrayList retList = new ArrayList();
                // The count comes from Columns, whereas RegionCount reads NumberOfColumns.
                int count = _control.Columns;
                for (int ind = 0; ind < count; ind++)
                {
                    retList.Add(new SpecTableColumnApi(_control.GetColumnFromIndex(ind)));
                }
                return retList;
            }
        }
        #endregion
    }
}
