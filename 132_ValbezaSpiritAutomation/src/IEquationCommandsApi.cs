using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Editor commands that tests issue against the active equation.
    /// </summary>
    public interface IEquationCommandsApi
    {
        void InsertMatrix();

        void InsertMatrix(int rows, int columns);

        void InsertMatrix(string tableSize);

        void InsertComboBoxControl();

        void InsertOperator(string operatorNodeName);

        void SwitchLineBreak();

        void InsertString(string stringToInsert);

        void InsertValue(string valueToInsert);

        void InsertId(string name, IdLabels? label);
        
        /// <summary>
        /// The label defaults to Undefined rather than null.
        /// </summary>
        void InsertFunction(string functionName, int functionArgCount, IdLabels? label = IdLabels.Function);

        bool CanInsertFunction(string functionName, int functionArgCount);

        void InsertKeyword(string keyword);

        void InsertModifier(string modifier);

        // `InnerScope` only works when the scope direction is `Out`,
        // i.e. when the cursor is not already in a scope.
        void ExpandScope();

        // `OuterScope` only work when the cursor is already in a scope.
        // For example if we are side-by-side with 652 then OuterScope gets
        // you the whole 652 expression.
        // `OuterScope` only works when the scope direction is `Left` or `Right`,
        // i.e. when the cursor is already in a scope.
        void ContractScope();

        void ExpandScopeLeft();

        void ExpandScopeRight();

        void ScopeHome();

        void ScopeEnd();

        void MoveToOppositeOfScope();

        void ContractScopeFully();

        void MoveToRegionStart();

        void MoveToRegionEnd();

        void MoveRightByTerm();

        void MoveLeftByTerm();

        void ExpandScopeFully();

        void Escape();

        // Similar to F9, However it updates the ContextuallyAppropriateContent Menu Items unlike the normal F9.
        void Greek();

        void ToggleSubscript();

        void ConvertToOperator();

        void MoveToNextMatrixCell();

        void MoveToPreviousMatrixCell();

        void DeleteMatrixRow();

        void DeleteMatrixCol();

        void ClearCells();

        void ClearResultFormat();

        void SetIdLabel(IdLabels idLabel);

        void UnsetIdLabel();

        // Note that this is a toggle, unlike SetIdLabel.
        void ToggleIdLabel();

        // Note that this is a toggle.
        void ToggleUnitIdLabel();

        // Insert a new column to the "Cartesian" direction of the selected math object.
        // dir The direction of math object from Cartesian mode: {Right: Column, Left: Row}
        void NewMatrixCol(Direction dir);
        void NewMatrixCol();

        // Insert a new row to the "Cartesian" direction of the selected math object.
        // dir The direction of math object from Cartesian mode: {Right: Column, Left: Row}
        void NewRow(Direction dir);
        /// <summary>
        /// Overload with no direction argument.
        /// </summary>
        void NewRow();

        void ToggleShowLhsOfDefinition();
    }
}
