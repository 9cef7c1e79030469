using Microsoft.Win32;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Used for compress/decompress strings
    /// UPGRADE: For backward compatibility with code hoping that this enum is set in stone - making clear which
    ///    serialized bytes correspond to each algorithm 
    /// </summary>
    internal enum CompressStringAlgorithmTypes
    {
        /// <summary>
        /// Members take the values 0, 1 and 2 from their declaration order, and those values
        /// identify the algorithm in stored data. Reordering members or inserting one before an
        /// existing member changes how saved data is read, so new algorithms go at the end.
        /// </summary>
        GZip,
        Brotli,
        None
    }

    /// <summary>
    /// Interface for all input controls (sliders, text boxes...)
    /// </summary>
    /// <remarks>
    /// The base <c>InputControl</c> class does not implement <c>IInputControl</c>.  Only the classes derived from <c>InputControl</c>
    /// may be assigned to <c>IInputControl</c> object roots.  This allows base input control features to be generic but limits
    /// the exposure as control specific features are added.
    /// </remarks>
    public interface IInputControl : IInputControlBase
    {
        IInputControlViewModel ViewModel { get; }
    }

    /// <summary>
    /// Members repeat UIElement and Control signatures, so a WPF control implements this interface
    /// through its existing public members.
    /// </summary>
    public interface IInputControlBase : System.Windows.IFrameworkInputElement
    {
        System.Windows.Media.Brush
            Background
        { get; set; }

        bool IsVisible { get; }

        new bool
            IsHitTestVisible
        { get; set; }

        bool IsFocused { get; }
        // The getter is IInputElement's, which the controls have as WPF elements.
        new bool IsEnabled { set; }

        event System.Windows.DependencyPropertyChangedEventHandler
            IsVisibleChanged;

        new System.Windows.Size RenderSize { get; }
    }

    /// <summary>
    /// Interface that defines the basic behavior input control model
    /// </summary>
    public interface IInputControlModel : INotifyPropertyChanged, IDisposable
    {
        /// <remarks>
        /// UPGRADE: Notice that for backward compatibility this should match from EngineTypes
        /// </remarks>
        InputControlEngineTypes EngineType { get; set; }
        string EngineError { get; }
        IInputControlEngine InputEngine { get; }
        IInputControlDataCalculatedValue Data { get; }

        /// <summary>
        ///     Gets the size of the output field
        /// </summary>
        System.Windows.Size OutputFieldSize { get; }

        /// <summary>
        /// Indicates whether the object needs to be calculated (or recalculated)
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// Indicates if the control is Enabled or not.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Indicates if the control is InitializeComponent or not.
        /// </summary>
        bool IsInitializeComponent { get; set; }

        /// <summary>
        /// Indicates the fontSize of the current control.
        /// </summary>
        double FontSize { get; set; }

        /// <summary>
        /// Indicates that important functionality is enabled (i.e PE connection for slider and button). Used to help
        /// ensure consistent behavior (like security and scale) in areas like scripting editor and property values.
        /// </summary>
        bool IsFunctionalityEnabled { get; }

        /// <summary>
        /// Current state of the control used for display.
        /// </summary>
        CalculatableState State { get; }

        /// <summary>
        /// Handle the control specific property changes. The default handler switches to this method if the specific properties are not recognized.
        /// </summary>
        /// <param name="propertyName">Name of changed property.</param>
        /// <param name="value">New value.</param>
        void HandlePropertyChanged(string propertyName, object value);
    }

    /// <summary>
    /// Interface for all the input controls that have a script and can be resized.
    /// </summary>
    public interface IInputScriptableControlModel : IInputResizableControlModel
    {
        /// <summary>
        ///     Gets the script or function to calculate the control's VALUE
        ///     property.
        /// </summary>
        string Script { get; }

        /// <summary>
        /// Applies the script to this instance
        /// </summary>
        /// <param name="userScript">Script</param>
        /// <returns>True if the script was applied correctly; otherwise, false</returns>
        bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null);

    }

    public interface IInputScriptableControlModelWithInputs : IInputScriptableControlModel, IDataExchangeScriptingModel 
    {
        /// <summary>
        /// This is for scripting API to retrieve input field's S-Expression in case the out-dated user script is loaded
        /// and it does not take referenced name from input field.
        /// </summary>
        string InputFieldSExpression { get; set; }

        /// <summary>
        /// The view model interface has the same handler, so either layer can receive S-expression
        /// changes from an input field equation.
        /// </summary>
        void HandleSExpressionChanged(IEquationControl eq);

        event Action CommitNeeded;
    }

    public interface IInputScriptableControlViewModelWithInputs
    {
        void HandleSExpressionChanged(IEquationControl eq);
    }

    /// <summary>
    /// Interface for all the input controls that have a script and can be resized
    /// </summary>
    public interface IInputScriptableResizeControl : IInputScriptableControl
    {
        /// <summary>
        /// The signature matches a Thumb DragDelta handler, so the method can be attached directly
        /// to a resize thumb.
        /// </summary>
        void Resize(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e);
    }

    /// <summary>
    /// Interface for all the input controls with Script Engine and can resized.
    /// </summary>
    public interface IInputResizableControlModel : IInputControlModel
    {
        double Height { get; set; }
        double Width { get; set; }
    }

    /// <summary>
    /// Abstract factory that creates the specific script engine related to the input control (VBScript or JScript engine)
    /// </summary>
    public interface IInputControlEngineFactory
    {
        /// <summary>
        /// Abstract factory method to create a script engine
        /// </summary>
        /// <param name="engineType">Type of the block to create</param>
        /// <returns>A valid IInputControlEngine object for the engine type received; otherwise null</returns>
        IInputControlEngine CreateEngine(InputControlEngineTypes engineType);
    }

    /// <summary>
    /// Interface for a input control script engine object (JScript or VBScript)
    /// </summary>
    /// <remarks>
    /// This is the base class for input control scripting engines.  It applies to those types that refer to other parts of the
    /// document and do not have a scripting model.
    /// </remarks>
    public interface IInputControlEngine : IDisposable
    {
        /// <summary>
        /// Lets callers check which engine type they received from IInputControlEngineFactory.
        /// </summary>
        InputControlEngineTypes EngineType { get; }
    }

    /// <summary>
    /// Interface for scripting input control object models (button, slider)
    /// </summary>
    /// <remarks>
    /// Input control containers own view engines and view models.  Scripting input control containers also own
    /// scripting engines.
    /// </remarks>
    public interface IInputControlScriptingEngine : IInputControlEngine
    {
        /// <summary>
        /// Calculates the value property (D8) in the input control.
        /// </summary>
        /// <param name="userScript">Script that provides the calculated value for VALUE element.</param>
        /// <param name="value">Returns the calculated value</param>
        /// <param name="scriptControlObject">Returns the object to which the value was applied</param>
        /// <param name="exception">Returns an exception if there was a script error</param>
        /// <returns> The collection of outputs to the user script </returns>
        IList<object> GetCalculatedValue(string userScript, ref object value, out object scriptControlObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null);

        /// <summary>
        /// Gets the current script that is associated with the input control
        /// </summary>
        /// <remarks>
        /// <para>
        /// Generally, this is the same script that was used to calculate the value.  If the script execution fails, though, the input control may
        /// change the script to a different configuration.  For example, if using VBScript the Time.Value object reference will fail to work.
        /// </para>
        /// <para>
        /// It is the responsibility of the <c>InputControlScriptingEngine</c> to track this value.
        /// </para>
        /// </remarks>
        string Script { get; }

        /// <summary>
        /// Tests to see if the script applies to for this engine type.
        /// </summary>
        /// <param name="userScript">Native script.</param>
        /// <param name="scriptObject">Instance of the scripting class.</param>
        /// <param name="exception">Error messages from the engine.</param>
        /// <param name="engineParams">Additional arguments for the engine (e.g. language specific generation script).</param>
        /// <returns>True on success.</returns>
        bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null);

        /// <summary>
        /// Test to see if the command is supported by the engine.
        /// </summary>
        /// <param name="eventCommand"></param>
        /// <returns>True if event is supported; otherwise false.</returns>
        bool CanExecEvent(string eventCommand);

        /// <summary>
        /// Applies arbitrary scripts to the engine with state outside the object script.
        /// </summary>
        /// <param name="eventCommand">Native script.</param>
        /// <param name="exception">Error messages from the engine.</param>
        /// <returns>The output of the command.</returns>
        IList<object> RunEventStandalone(string eventCommand, out string exception);

        /// <summary>
        /// Converts the user script to the actual scripts.
        /// </summary>
        /// <param name="userScript">Native script.</param>
        /// <returns>Native or compatible script.</returns>
        string ConvertUserScript(string userScript);

        /// <summary>
        /// Transform the native script into the object that the scripting engine uses to process the script. 
        /// </summary>
        /// <param name="userScript">Native script.</param>
        /// <returns>Native or compatible script.</returns>
        string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null);

        /// <summary>
        /// Get the object name that is defined by the script to be instantiated and evaluated.
        /// </summary>
        string ScriptClassObjectName { get; }

        string ScriptInternalInputs { get; }

        string GetResourceScriptDecrypt(string path);

        /// <summary>
        /// currentInputSize may be null, and reset defaults to false, so a reset happens only when
        /// a caller asks for it.
        /// </summary>
        bool ScriptInternalInputsInit(object[] inputs, int? currentInputSize, bool reset = false);

        string ScriptInternalInputOutputsInit(string inOut, int length);

        string[] GetLabelsFromSExpresstion(string SExpresstion);
    }

    /// <summary>
    /// Model interface to implement boiler plate code
    /// </summary>
    /// <remarks>
    /// UPGRADE: ATTENTION - Preserve the name of the events and params on this model as they are serialized!
    /// </remarks>
    public interface IInputControlEditorModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Names here are serialized, as the remarks say, so renaming a member breaks stored data.
        /// </summary>
        InputControlEngineTypes EngineType { get; set; }
        bool IsEnabled { get; }
        bool AutoRecalculate { get; set; }
    }

    /// <summary>
    /// Model for the scriptable input control editor
    /// </summary>
    public interface IInputControlEditorScriptableModel : IInputControlEditorModel
    {
        string Script { get; set; }
        string EngineError { get; }
        void HandlePostError(string error);
        string DefaultScript(InputControlEngineTypes engineType);
        /// <summary>
        /// Same Apply contract as on the scriptable model: it returns true on success, and
        /// otherwise exception carries the engine's messages.
        /// </summary>
        bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null);
    }

    public interface IButtonPropertiesEditorModel : IInputControlEditorScriptableModel
    {
        string Text { get; set; }
    }

    public interface ICheckBoxPropertiesEditorModel : IInputControlEditorScriptableModel
    {
        string Text { get; set; }
        System.Windows.FlowDirection FlowDirection { get; set; }
    }

    /// <summary>
    /// Input Control Properties Editor View Model interface
    /// </summary>
    public interface IInputControlEditorViewModel : INotifyPropertyChanged
    {
        string InputScript { get; set; }
        string ValidationError { get; set; }
        InputControlScriptingLanguageTypes SelectedScriptingLanguage { get; }
        void ApplyScript();
        void CancelScript();
        bool IsApplyEnabled { get; set; }
        bool IsApplyVisibility { get; }
        bool IsInfoMsgHide { get; set; }
        void OnPreviewKeyDown(object sender, System.Windows.Input.InputEventArgs e);

        #region Undo/Redo

        bool CanRedo { get; set; }
        bool CanUndo { get; set; }

        #endregion Undo/Redo

        bool IsEnabled { get; }
        bool AutoRecalculate { get; set; }
        bool IsReadOnlyScript { get; }
    }

    /// <summary>
    /// Interface for the input control model
    /// </summary>
    public interface IInputControlViewModel : IInputControlViewModelBase
    {
        IInputControlModel Model { get; }

        /// <summary>
		/// Indicates whether the object needs to be recalculated
		/// </summary>
		bool IsDirty { get; set; }

        /// <summary>
        /// Indicates if the control is Enabled or not.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Indicates if the control is InitializeComponent or not.
        /// </summary>
        bool IsInitializeComponent { get; set; }

        /// <summary>
        /// Font size of the control.
        /// </summary>
        double FontSize { get; set; }

		/// <summary>
		/// Initializes the component
		/// </summary>
		void InitializeComponent();

        /// <summary>
        /// Indicates that important functionality is enabled (i.e PE connection for slider and button). Used to help
        /// ensure consistent behavior (like security and scale) in areas like scripting editor and property values.
        /// </summary>
        bool IsFunctionalityEnabled { get; }

        /// <summary>
        /// Will return enabled if the control is has keyboard inputs
        /// </summary>
        bool HasKeyboard { get; }

        /// <summary>
        /// Current state of the control used for display.
        /// </summary>
        CalculatableState State { get; set; }
    }

    /// <summary>
    /// Defensive object to place where controls are re-created
    /// </summary>
    public interface IInputControlViewModelWithEditor
    {
        /// <summary>
        /// Called where controls are re-created, so edits still open in the editor are written
        /// before the old control is replaced.
        /// </summary>
        void CommitEditorChanges();
    }

}
