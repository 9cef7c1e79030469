/*
 * Declares the routed commands an equation editing control responds to and assigns their keyboard
 * shortcuts. Some fields reuse the command objects that WPF's EditingCommands exposes, some are
 * new RoutedUICommand instances, and some are typed commands that carry an EnumFunctionalityKey or
 * a parameter comparer. Field initializers run first, in textual order. The static constructor
 * then attaches key gestures, either directly to a command's InputGestures or as class input
 * bindings on EquationControl through a wrapper. The two lookup helpers read a command's
 * InputGestures back, so they only see gestures that were added there.
 */
namespace Valbeza.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Input;
  using System.Windows.Documents;
  using Valbeza.FunctionalitiesLimitation;
  using Valbeza.Wpf;
  using Valbeza.Controls.Core;

  public static class EquationCommands
  {
    /// <summary>
    /// Argument object for commit requests. IsAsynchronous is fixed when the object is built, while
    /// the two force flags can still be changed afterwards by whoever holds the object.
    /// </summary>
    public class CommitCommandParameter
    {
      /// <summary>
      /// Leaves IsForce and IsForceControlOnly at their default of false.
      /// </summary>
      public CommitCommandParameter(bool isAsynchronous)
      {
        IsAsynchronous = isAsynchronous;
      }

      public CommitCommandParameter(bool isAsynchronous, bool force, bool isForceControlOnly)
      {
        IsAsynchronous = isAsynchronous;
        IsForce = force;
        IsForceControlOnly = isForceControlOnly;
      }

      public bool IsAsynchronous { get; }

      public bool IsForce { get; set; }

      public bool IsForceControlOnly { get; set; }
    }

    #region Private members

    /// <summary>
    /// Must stay above every field that passes _typeOfThis as an owner type. Static initializers
    /// run in textual order, so if it were declared later, those commands would receive null as
    /// their owner.
    /// </summary>
    private static readonly Type _typeOfThis = typeof(EquationCommands);

    #endregion

    #region Editing commands

    // region commands
    public static readonly RoutedUICommand Backspace = EditingCommands.Backspace;
    /// <summary>
    /// These fields are the very objects returned by EditingCommands, not copies. Any gesture the
    /// static constructor adds to them is added to those WPF command objects as well.
    /// </summary>
    public static readonly RoutedUICommand Delete = EditingCommands.Delete;
    public static readonly RoutedUICommand ScopeLeft = EditingCommands.SelectLeftByWord;
    public static readonly RoutedUICommand ScopeRight = EditingCommands.SelectRightByWord;
    public static readonly RoutedUICommand NavigateLeft = EditingCommands.MoveLeftByCharacter;
    public static readonly RoutedUICommand NavigateRight = EditingCommands.MoveRightByCharacter;
    public static readonly RoutedUICommand NavigateUp = EditingCommands.MoveUpByLine;
    public static readonly RoutedUICommand NavigateDown = EditingCommands.MoveDownByLine;
    public static readonly RoutedUICommand NavigateLeftByTerm = EditingCommands.MoveLeftByWord;
    public static readonly RoutedUICommand NavigateRightByTerm = EditingCommands.MoveRightByWord;
    public static readonly RoutedUICommand NavigateToEquationStart = EditingCommands.MoveToLineStart;
    public static readonly RoutedUICommand NavigateToEquationEnd = EditingCommands.MoveToLineEnd;
    public static readonly RoutedUICommand Traverse = EditingCommands.TabForward;
    public static readonly RoutedUICommand BackwardsTraverse = EditingCommands.TabBackward;
    public static readonly RoutedUICommand SplitLinearNaryLine = EditingCommands.EnterParagraphBreak;
      
    /// <summary>
    /// Built with the parameterless constructor, so no text, name or owner type is attached to
    /// these commands.
    /// </summary>
    public static readonly RoutedUICommand RegionHistory = new RoutedUICommand();
    public static readonly RoutedUICommand TransformCharacter = new RoutedUICommand();

    // Functions
    public static readonly RoutedUICommand ChangeAlgorithm = new RoutedUICommandWithFunctionalityKey(
      "Change Algorithm", "ChangeAlgorithm", _typeOfThis, EnumFunctionalityKey.ChangeAlgorithm);
    /// <summary>
    /// Each command of this kind carries an EnumFunctionalityKey value as well as the usual text,
    /// name and owner type.
    /// </summary>
    public static readonly RoutedUICommand ToggleAlgorithmOptionMultiStart = new RoutedUICommandWithFunctionalityKey(
      "Toggle Algorithm Options MultiStart", "Toggle AlgorithmOption MultiStart", _typeOfThis,
      EnumFunctionalityKey.ToggleAlgorithmOptionMultistart);
    public static readonly RoutedUICommand ToggleAlgorithmOptionOptimize = new RoutedUICommandWithFunctionalityKey(
      "Toggle Algorithm Options Optimize", "Toggle AlgorithmOption Optimize", _typeOfThis,
      EnumFunctionalityKey.ToggleAlgorithmOptionOptimize);
    public static readonly RoutedUICommand ToggleSymbolicEvalKeywordsVisibilityState =
      new RoutedUICommandWithFunctionalityKey("Toggle Symbolic Evaluation Keywords Visibility State",
      "ToggleSymbolicEvalKeywordsVisibilityState", _typeOfThis,
      EnumFunctionalityKey.ToggleSymbolicEvalKeywordsVisibilityState);
    public static readonly RoutedUICommand ToggleSubscript =
      new RoutedUICommandWithFunctionalityKey("Toggle Subscript",
      "ToggleSubscript", _typeOfThis,
      EnumFunctionalityKey.ToggleSubscript);
    public static readonly RoutedUICommand ToggleVisibleLhsOfDefinition =
      new RoutedUICommandWithFunctionalityKey("Toggle Visible LHS of Definition",
      "ToggleVisibleLhsOfDefinition", _typeOfThis,
      EnumFunctionalityKey.ToggleVisibleLhsOfDefinition);
    /// <summary>
    /// Insert commands are EquationInsertCommand instances. InsertFunction and InsertId also
    /// receive a comparer for their command parameters.
    /// </summary>
    public static readonly RoutedUICommand InsertOperator = new EquationInsertCommand(
      "Insert Operator", "InsertOperator", _typeOfThis);
    public static readonly RoutedUICommand SwitchLineBreak = new RoutedUICommandWithFunctionalityKey(
      "Switch Line Break", "SwitchLineBreak", _typeOfThis, EnumFunctionalityKey.SwitchLineBreak);

    public static readonly RoutedUICommand InsertEvaluation = new EquationInsertCommand(
      "Insert Evaluation", "InsertEvaluation", _typeOfThis);
    public static readonly RoutedUICommand InsertSymbolicEvaluation = new EquationInsertCommand(
      "Insert Symbolic Evaluation", "InsertSymbolicEvaluation", _typeOfThis);

    // input fields and controls (IFC)
    public static readonly RoutedUICommand InsertValue = new EquationInsertCommand(
      "Insert Value", "InsertValue", _typeOfThis);
    public static readonly RoutedUICommand InsertFunction = new EquationInsertCommand(
      "Insert Function", "InsertFunction", _typeOfThis, new InsertFunctionCommandParameterComparer());
    public static readonly RoutedUICommand InsertId = new EquationInsertCommand(
      "Insert Id", "InsertId", _typeOfThis, new InsertIdCommandParameterComparer());

    public static readonly RoutedUICommand InsertKeyword = new EquationInsertCommand(
      "Insert Keyword", "InsertKeyword", _typeOfThis);
    public static readonly RoutedUICommand InsertModifier = new EquationInsertCommand(
      "Insert Modifier", "InsertModifier", _typeOfThis);

    /// <summary>
    /// InsertMatrix and InsertString are plain routed commands, without a functionality key or a
    /// comparer.
    /// </summary>
    public static readonly RoutedUICommand InsertMatrix = new RoutedUICommand(
      "Insert Matrix", "InsertMatrix", _typeOfThis);
    public static readonly RoutedUICommand InsertString = new RoutedUICommand(
      "Insert String", "InsertString", _typeOfThis);
    public static readonly RoutedUICommand InsertInputControl = new RoutedUICommandWithFunctionalityKey(
      "Insert input Control", "InsertInputControl", _typeOfThis,
      EnumFunctionalityKey.InputControl);

    public static readonly RoutedUICommand InsertPi = new RoutedUICommand();
    public static readonly RoutedUICommand InsertInfinity = new RoutedUICommand();

    /// <summary>
    /// InsertRow is EditingCommands.EnterLineBreak itself, so the Shift+Enter gesture added in the
    /// static constructor goes onto that shared object.
    /// </summary>
    public static readonly RoutedUICommand InsertRow = EditingCommands.EnterLineBreak;
    public static readonly RoutedUICommand InsertColumn = new RoutedUICommand();

    public static readonly RoutedUICommand DeleteRow = new RoutedUICommand();
    public static readonly RoutedUICommand DeleteColumn = new RoutedUICommand();
    public static readonly RoutedUICommand ClearCells = new RoutedUICommand();
    public static readonly RoutedUICommand ExpandScope = new RoutedUICommand();
    public static readonly RoutedUICommand ContractScope = new RoutedUICommand();
    public static readonly RoutedUICommand FullyExpandScope = new RoutedUICommand();
    public static readonly RoutedUICommand FullyContractScope = new RoutedUICommand();
    public static readonly RoutedUICommand NavigateToStartOfScope = new RoutedUICommand();
    public static readonly RoutedUICommand NavigateToEndOfScope = new RoutedUICommand();
    public static readonly RoutedUICommand NavigateToOppositeOfScope = new RoutedUICommand();
    public static readonly RoutedUICommand Commit = new RoutedUICommand();

    public static readonly RoutedUICommand ToggleHideFromCalculationContext = new RoutedUICommand();

    public static readonly RoutedUICommand SetIdLabel = new RoutedUICommand();
    public static readonly RoutedUICommand UnsetIdLabel = new RoutedUICommand();
    public static readonly RoutedUICommand ToggleIdLabel = new RoutedUICommand();
    public static readonly RoutedUICommand ToggleUnitIdLabel = new RoutedUICommand();

    /// <summary>
    /// Unlike the commands above, this one is owned by EquationControl rather than by this class.
    /// </summary>
    public static readonly RoutedUICommand ClearResultFormat = new RoutedUICommand("ClearResultFormat", "Clear result format", typeof(EquationControl));
    /// <summary>
    /// These two fields re-expose commands held by NumberFormat and MatrixFormat, so initializing
    /// this class reads those static fields.
    /// </summary>
    public static readonly RoutedCommand SetNumberFormatFieldCommand = Core.NumberFormat.SetNumberFormatFieldCommand;
    public static readonly RoutedCommand SetMatrixFormatFieldCommand = Core.MatrixFormat.SetMatrixFormatFieldCommand;

    public static readonly RoutedUICommand ConvertToOperator = new RoutedUICommandWithFunctionalityKey(
      "Convert To Operator", "ConvertToOperator", _typeOfThis, EnumFunctionalityKey.SwitchOperatorMatrixMode);

    /// <summary>
    /// A plain RoutedCommand, so it has no UI text, unlike the RoutedUICommand fields.
    /// </summary>
    public static readonly RoutedCommand ShowDebugPropertyWindow = new RoutedCommand();

    #endregion

    #region Command key gestures

    // Navigation commands
    //
    static EquationCommands()
    {
      // The static constructor runs after every field initializer, so every command referenced
      // here is already assigned. It runs once per application domain, so each gesture is added
      // exactly once.
      NavigateLeft.InputGestures.Add(Gestures.LeftArrow);
      NavigateRight.InputGestures.Add(Gestures.RightArrow);
      NavigateUp.InputGestures.Add(Gestures.UpArrow);
      NavigateDown.InputGestures.Add(Gestures.DownArrow);
      NavigateLeftByTerm.InputGestures.Add(Gestures.CtrlLeft);
      NavigateRightByTerm.InputGestures.Add(Gestures.CtrlRight);
      NavigateToEquationStart.InputGestures.Add(Gestures.Home);
      NavigateToEquationEnd.InputGestures.Add(Gestures.End);

      // Delete
      Backspace.InputGestures.Add(Gestures.Backspace);
      Delete.InputGestures.Add(Gestures.Delete);
      RegionHistory.InputGestures.Add(Gestures.CtrlH);

      // Select Parts of Equation
      ScopeLeft.InputGestures.Add(Gestures.ShiftLeft);
      ScopeRight.InputGestures.Add(Gestures.ShiftRight);
      ExpandScope.InputGestures.Add(Gestures.ShiftUp);
      ContractScope.InputGestures.Add(Gestures.ShiftDown);
      // ContractScope gets three gestures (Shift+Down, Ctrl+Down and Ctrl+Space), and any one of
      // them triggers it. The helpers below return Shift+Down first because it was added first.
      ContractScope.InputGestures.Add(Gestures.CtrlDown);
      ContractScope.InputGestures.Add(Gestures.CtrlSpace);
      FullyExpandScope.InputGestures.Add(Gestures.CtrlA);
      // Ctrl+Up is built inline here instead of coming from Gestures. It is the second of the
      // three FullyExpandScope gestures.
      FullyExpandScope.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Control));
      FullyExpandScope.InputGestures.Add(Gestures.CtrlShiftSpace);
      FullyContractScope.InputGestures.Add(Gestures.Escape);
      NavigateToStartOfScope.InputGestures.Add(Gestures.ShiftHome);
      NavigateToEndOfScope.InputGestures.Add(Gestures.ShiftEnd);

      // ITCharacters
      TransformCharacter.InputGestures.Add(Gestures.CtrlG);
      InsertPi.InputGestures.Add(Gestures.CtrlShiftP);
      InsertInfinity.InputGestures.Add(Gestures.CtrlShiftZ);
      // Class input bindings apply to every EquationControl instance and invoke the wrapper around
      // ToggleSubscript. They do not appear in the command's InputGestures, so
      // GetCommandKeyGestures(ToggleSubscript) yields nothing for Ctrl+Minus.
      CommandManager.RegisterClassInputBinding(
        typeof(EquationControl),
        new InputBinding(new InputBindingFunctionalityCommandWrapper(ToggleSubscript), Gestures.CtrlMinus));
      CommandManager.RegisterClassInputBinding(
        typeof(EquationControl),
        new InputBinding(new InputBindingFunctionalityCommandWrapper(ToggleSubscript), Gestures.CtrlNumpadMinus));

      // Ctrl+J goes through the same class-binding route, wrapping ConvertToOperator.
      CommandManager.RegisterClassInputBinding(
        typeof(EquationControl),
        new InputBinding(new InputBindingFunctionalityCommandWrapper(ConvertToOperator), Gestures.CtrlJ));

      InsertMatrix.InputGestures.Add(Gestures.CtrlM);
      // Shift+Enter, Shift+Space and Shift+Backspace are distinct from plain Enter,
      // Ctrl+Shift+Space and Backspace, which are bound to other commands in this constructor.
      InsertRow.InputGestures.Add(Gestures.ShiftEnter);
      InsertColumn.InputGestures.Add(Gestures.ShiftSpace);
      DeleteColumn.InputGestures.Add(Gestures.ShiftBackspace);
      CommandManager.RegisterClassInputBinding(
        typeof(EquationControl),
        new InputBinding(new InputBindingFunctionalityCommandWrapper(SwitchLineBreak), Gestures.CtrlShiftEnter));

      // Enter is added to EditingCommands.EnterParagraphBreak itself, which SplitLinearNaryLine
      // refers to.
      SplitLinearNaryLine.InputGestures.Add(Gestures.Enter);

      Traverse.InputGestures.Add(Gestures.Tab);
      BackwardsTraverse.InputGestures.Add(Gestures.ShiftTab);

      // Debug property window
      ShowDebugPropertyWindow.InputGestures.Add(Gestures.CtrlAltShiftQ);

      // Ctrl+Q and Ctrl+U are attached directly to the commands, so the helpers below can return
      // them.
      ToggleIdLabel.InputGestures.Add(Gestures.CtrlQ);
      ToggleUnitIdLabel.InputGestures.Add(Gestures.CtrlU);
    }

    #endregion

    /// <summary>
    /// Casts each entry of the non-generic InputGestures collection to InputGesture and keeps only
    /// KeyGesture instances. Other gesture kinds and class input bindings are skipped. The query is
    /// deferred, so the assertion enumerates it once and each caller enumerates it again against
    /// the collection's current contents. For ContractScope it yields three gestures. For
    /// SwitchLineBreak, whose only gesture is a class binding, it yields none and the assertion's
    /// condition is false.
    /// </summary>
    public static IEnumerable<KeyGesture> GetCommandKeyGestures(RoutedCommand command)
    {
      var keyGestures = (from InputGesture inputGesture
                         in command.InputGestures
                         where inputGesture is KeyGesture
                         select inputGesture as KeyGesture);

      Valbeza.DebugTools.DevAssert(keyGestures.IsNotEmpty());

      return keyGestures;
    }

    /// <summary>
    /// Returns the earliest added key gesture, for example Shift+Up for ExpandScope. It returns
    /// null when the command has no key gesture in InputGestures.
    /// </summary>
    public static KeyGesture GetCommandFirstKeyGesture(RoutedCommand command)
    {
      return GetCommandKeyGestures(command).FirstOrDefault();
    }
  }
}
