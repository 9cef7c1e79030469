using Valbeza.Controls.Core;
using Valbeza.SpiritAutomation;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Equation editor state, together with editing and mouse commands.
    /// </summary>
    public interface IEquationEditorApi : IEquationCommandsApi, IMouseTestingApi
    {
        string RegionSExp { get; }
        string ResolvedRegionSExp { get; }
        string EditorSExp { get; }
        string TypeoverSExp { get; }
        int CaretPosition { get; }
        CaretSizes CaretSize { get; }

        // Selection information APIs
        string[] HighlightedOperands { get; }
        string SelectedOperator { get; }
        Direction CaretSide { get; }
        Direction NodeSide { get; }
        int SelectedOperatorPart { get; }

        // State APIs
        bool IsTypeover { get; }
        bool IsScoped { get; } 
        Direction ScopeDirection { get; }
        bool LoveThyNeighbor { get; }
        bool AutoLabelIds { get; }
        bool IsEditable { get; }
        bool IsShowLhsOfDefinitionSet { get; }
        bool? IsLhsOfDefinitionVisible { get; }
        bool IsReadonly { get; }
        int MatrixRows { get; }
        int MatrixColumns { get; }
        /// <summary>
        /// Declared alongside MatrixColumns; its meaning depends on the implementation.
        /// </summary>
        int MatrixCols { get; }
        string ActiveMatrixCell { get; }
        NumberFormatApi ResultNumberFormat { get; }
        MathNodeInfoApi CurrentNode { get; }
        VisualNodeApi CurrentVisualNode { get; }


        void SetRegionSExp(string str);

        void SetLoveThyNeighbor(bool loveOrHate);

        /// <param name="autoLabelIds">True implies always label ids with variables, hence default in spirit.
        /// False implies variable label button needs to be clicked to label unlabelled ids.
        /// </param>
        void SetAutoLabelIds(bool autoLabelIds);

        /// <summary>
        /// Label is the same as the SExp of the node you want to visit.
        /// E.g.
        /// (NUMBER 5), 
        /// (SUPERFUNCTION "ADD"), 
        /// (OP-ADD ":=") by typing (), or any uniquely identifiable part of it, it will edit the closest node that matches that.
        /// </summary>
        /// <param name="label"></param>
        void EditNode(string label);

        /// <summary>
        /// Currently available options are recognized strings:
        /// "Start"
        /// "End"
        /// "InBody:{x}" where x is an integer between 0 - num body operators
        /// "TypeoverPos:{x}" where x is an integer between 0 and typeover pos length
        /// </summary>
        /// <param name="label"></param>
        void EditNode(string label, int caretPosition);

        // When label is ambiguous, clicks the first match.
        void EditNodeWithCaretSide(string label, Direction caretSide);

        void Pi();

    }
}
