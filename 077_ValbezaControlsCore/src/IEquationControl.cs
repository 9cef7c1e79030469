#region Using directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;
using Valbeza.Serialization;
using Valbeza.Services;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Interface to a UI element that displays a Mathcad equation.
    /// </summary>
    public interface IEquationControl :
        ICalculatableAggregate,
        ICalculatable,
        ICalculatableContainer,
        ICanContainSymbolicCalculation,
        ICalculatableInfo,
        INotifyPropertyChanged,
        ICalculationHideableChild,
        ICalculationErrorOwner,
        IResultOwnerWithSerializableEngineResult,
        ICalculatableResultOwner,
        IDitaRegion,
        IPersistentDataProvider,
        IWhiteboardItem,
        IHelpContext,
        IWhiteboardItemInText,
        ICloneable,
        ISearchableRegion,
        IInputRegion,
        IIORegion,
        IIORegionBase,
        IOutputRegion,
        IMathFormatOwner,
        ISupportCustomInitialization,
        IMathFormatForDeserialization,
        ISpecialCopyType,
        ICalculatableWithDataExchange
    {
        /// <summary>
        /// @return true if whether it has data exchange, and if it does, it puts the
        /// current contents of the file in the dataObject and true otherwise
        /// and returns true.
        /// </summary>
        bool AddToDataObject(IDataObject dataObject);

        /// <summary>
        /// Gets and sets the text serialization of the current equation.
        /// </summary>
        string EquationSExpression { get; set; }
        /// <summary>
        /// Gets the typeover s-expression text serialization for the equation.  This will be null if the equation is not/ typeover or does not have a typeover s-expression either in XML or set by setting EquationSExpression.
        /// </summary>
        string TypeoverSExpression { get; }
        /// <summary>
        /// Same s-expression, but with node labels resolved.
        /// </summary>
        string EquationSExpressionWithResolvedLabels { get; }
        EquationTypes EquationType { get; }
        /// <summary>
        /// Earlier states of the equation; an index into this array is passed to Restore.
        /// </summary>
        string[] History { get; }
        /// <summary>
        /// Number of history entries, the upper bound for Restore indices.
        /// </summary>
        int GetRegionHistoryCount();
        bool IsScriptableControl { get; }
        /// <summary>
        /// Reports whether the region can be converted into a text box yet.
        /// </summary>
        bool IsChangeToTextBoxReady();

        /// <summary>
        /// Restores the equation to the state at the given history index.
        /// </summary>
        void Restore(int historyIndex);
        string CurrentNodeLabel { get; }
        bool ErrorVisible { get; }
        /// <summary>
        /// Starts editing the node with this label; an overload also places the caret.
        /// </summary>
        void EditNode(string label);
        void EditNode(string label, int caretPosition);
        void EditNodeOnCaretSide(string label, Direction caretSide);
        void EditNodeOnNodeSide(string label, Direction nodeSide);
        /// <summary>
        /// Scopes the selection to the labelled node in the given direction.
        /// </summary>
        void ScopeTo(string label, Direction direction);

        /// <summary>
        /// Caret offset inside the node currently being edited.
        /// </summary>
        int CurrentNodeCaretPosition { get; }
        string[] HighlightedOperands { get; }
        bool CurrentNodeIsIdentifier { get; }
        bool CurrentNodeIsNumeric { get; }

        // Properties
        bool IsReadonly { get; }
        bool IsScoped { get; }
        bool IsTypeover { get; }
        bool IsWithinSolveBlock { get; set; }

        Direction CurrentNodeNodeSide { get; }
        Direction CurrentNodeCaretSide { get; }
        Direction ScopeDirection { get; }
        string SelectedOperator { get; }

        string CurrentNodeSExpression { get; }

        /// <summary>
        /// Active cell of the matrix being edited, if any.
        /// </summary>
        TableCoordinate ActiveMatrixCell { get; }

        /// <summary>
        /// Size of the matrix being edited.
        /// </summary>
        int MatrixRows { get; }
        int MatrixColumns { get; }

        // edit commands
        /// <summary>
        /// Scopes the LHS,RHS,or symbol, which ever is immediately behind the current insertion point.
        /// </summary>
        void ScopeLhs();
        void Cut();
        void Copy();
        void Paste();
        void Backspace();
        void Delete();

        // navigation Commands
        void ContractScope();
        void ExpandScope();
        void ExpandScopeLeft();
        void ExpandScopeRight();
        void ExitGroupOnRight();
        void FullyExpandScope();
        void FullyContractScope();
        void TransformCharacter();
        void NavigateLeftByTerm();
        void NavigateRightByTerm();
        void NavigateRegionEnd();
        void NavigateRegionStart();

        void Pi();
        void ScopeHome();
        void ScopeEnd();

        /// <summary>
        /// Screen-space ink bounds of the node with this label.
        /// </summary>
        Rect GetLabeledScreenInkBounds(string nodeLabel);

        event RoutedEventHandler Changed;
        /// <summary>
        /// Raised when the region asks to become a text box.
        /// </summary>
        event Delegate1<IEquationControl> ChangeToTextBox;
        /// <summary>
        /// Receives the new s-expression before the change is applied.
        /// </summary>
        event System.Action<string> SExpressionChanging;
        event Action<IEquationControl> ExpressionValueChanged;

        /// <summary>
        /// Scale transform that brings numeric nodes to the requested height.
        /// </summary>
        ScaleTransform GetTransformBasedOnNumericNodeHeight(double desiredHeight);

        /// <summary>
        /// Feeds the given string in as if it were typed.
        /// </summary>
        void Keypress(string s);

        /// <summary>
        /// Restricts input to expressions only.
        /// </summary>
        bool AllowExpressionsOnly { get; set; }
        bool ProhibitComboBox { get; set; }
        bool ProhibitInputControl { get; set; }
        bool IsMathFormatHandledLocally { get; set; }
        /// <summary>
        /// True when the content is wider than the width limit allows.
        /// </summary>
        bool IsExceedsWidthConstrain { get; }
        bool IsShrunk { get; }
        bool IsResizable { get; }
        bool IsResizableInputControl { get; }

        double SymbolicResultsWidth { get; }

        bool OverrideIdLabelByResolvedForDefinitionLhs { get; set; }
        /// <summary>
        /// Sets or gets the raw XML node backing the region.
        /// </summary>
        void SetRegionXmlNode(XmlNode value);
        XmlNode GetRegionXmlNode();
        /// <summary>
        /// Runs the action once the root node has loaded.
        /// </summary>
        void ExecuteOnRootLoaded(System.Action action);
        event System.Action RootNodeChanged;

        string GetCurrentNodeIdentifier();
        void InputControlOnEquationActivated(object param);
        /// <summary>
        /// Detaches the control from its backing model.
        /// </summary>
        void DetachFromModel();

        /// <summary>
        /// Offset is the drag delta; the flags pick the axes; the last flag is true while the drag
        /// is still in progress.
        /// </summary>
        void HandleSizeChanged(Vector offset, bool changeWidth, bool changeHeight, bool resizeInProgress);
    }
}
