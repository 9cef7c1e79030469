/*
 * Keeps a script-driven text box's text and look in a TextBoxScriptableControlData object and
 * reruns a script to work them out. Apply fills in any missing inputs and engine parameters before
 * handing off to the base class. Script results come back as a Hashtable, and
 * HandlePostInputFieldResultChanged copies the keys it knows into the text and style properties;
 * the style setters raise change notifications. Setting Text only flags the data as needing
 * calculation. OnLostFocus then runs the script once, applies its result, updates EngineError and
 * commits the selected index.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls;

internal class TextBoxModel : InputScriptableControlModelWithInputs, ITextBoxPropertiesEditorModel
{
    protected string _text;
    /// <summary>
    /// The cast runs on every access, so _data must be a TextBoxScriptableControlData or each use
    /// throws InvalidCastException.
    /// </summary>
    private TextBoxScriptableControlData Data => (TextBoxScriptableControlData)_data;

    public TextBoxModel(IInputControlDataCalculatedValue data) : base(new InputTextBoxEngineFactory(), data)
    {
    }

    public override bool Apply(string userScript, out object resultObject, out string exception,
        object[] inputs, IScriptEngineParams engineParams = null)
    {
        string script = userScript;
        object[] inputItemsValues = inputs;
        // Inputs are taken in this order: the caller's array, then the stored InputsResultValue,
        // then labels read from InputFieldSExpression. If that last call returns null, null is
        // passed on.
        if (inputs == null)
        {
            inputItemsValues = Data.InputsResultValue;
            if (inputItemsValues == null)
            {
                string[] labelsFromSExpresstion =
                    scriptableEngine.GetLabelsFromSExpresstion(Data.InputFieldSExpression);
                inputItemsValues = labelsFromSExpresstion == null ? null : labelsFromSExpresstion.ToArray<object>();
            }
        }

        var params2 = engineParams;
        // Default parameters are built from Data with IsApply set. A params object from the caller
        // is passed through as it is, so IsApply is not forced on it.
        if (engineParams == null)
        {
            var params1 = new ScriptEngineParams(Data);
            params1.IsApply = true;
            params2 = params1;
        }

        return base.Apply(script, out resultObject, out exception, inputItemsValues, params2);
    }

    public override object SelectedValue => Text;

    protected override void RunScript(bool isRecalculate = false)
    {
        // The stored first value is the starting text, passed by reference so the run can replace
        // it.
        object cachedText = Data.Values[0];
        RunScriptInternal(ref cachedText, isRecalculate);
    }

    public override void HandelValueIndexChanged(object valueIndex)
    {
    }

    protected override void HandlePostInputFieldResultChanged(ref object textShownInTheBox, object scriptObject,
        string errorException, bool isRecalculate = false)
    {
        // If the result is not a Hashtable or the script failed, nothing changes. The keys are
        // plain strings matched by case, so "Text" would not count as "text".
        var scriptParamsObject = scriptObject as Hashtable;
        if (scriptParamsObject != null && errorException == null)
        {
            // Text is taken only if the key exists and is not null, and any value type is
            // stringified, so 42 becomes "42". It replaces the whole Values collection with one
            // item. IsDirty is true for edit-driven runs and false for recalculations.
            if (scriptParamsObject.ContainsKey("text") && scriptParamsObject["text"] != null)
            {
                var text = scriptParamsObject["text"].ToString();
                textShownInTheBox = text;
                _data.Values = new Collection<string> { text };
                IsDirty = !isRecalculate;
                OnPropertyChanged("Text");
            }

            if (scriptParamsObject.ContainsKey("fontSize"))
            {
                // Invariant culture means "12.5" parses the same in every locale; anything
                // non-numeric throws FormatException.
                FontSize = double.Parse(scriptParamsObject["fontSize"].ToString(), CultureInfo.InvariantCulture);
            }

            if (scriptParamsObject.ContainsKey("foreColor"))
            {
                // The string goes through WPF's BrushConverter, so forms such as "#FFFF0000" or
                // "Red" work; the cast expects a solid colour brush.
                Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(
                    scriptParamsObject["foreColor"].ToString());
            }

            if (scriptParamsObject.ContainsKey("textAlignment"))
            {
                // The script sends a boolean here: true gives Right and false gives Left, so
                // Center cannot be set this way.
                TextAlignment = bool.Parse(scriptParamsObject["textAlignment"].ToString())
                    ? TextAlignment.Right
                    : TextAlignment.Left;
            }

            if (scriptParamsObject.ContainsKey("acceptsReturn"))
            {
                AcceptsReturn = bool.Parse(scriptParamsObject["acceptsReturn"].ToString());
            }

            if (scriptParamsObject.ContainsKey("readOnly"))
            {
                IsReadOnly = bool.Parse(scriptParamsObject["readOnly"].ToString());
            }

            if (scriptParamsObject.ContainsKey("backColor"))
            {
                Background = (SolidColorBrush)new BrushConverter().ConvertFrom(
                    scriptParamsObject["backColor"].ToString());
            }
        }
    }

    public override string DefaultScript(InputControlEngineTypes engineType)
    {
        // Builds a new engine of the requested type and returns that engine's built-in script.
        return ((IInputControlScriptingEngine)_engineFactory.CreateEngine(engineType)).Script;
    }

    public Brush Foreground
    {
        // Colours are stored as strings and parsed on each read, so every get returns a new brush.
        // The setter stores value.ToString(), which for a SolidColorBrush is a "#AARRGGBB" string
        // that the converter can read back.
        get => (SolidColorBrush)new BrushConverter().ConvertFrom(Data.Foreground);
        set
        {
            Data.Foreground = value.ToString();
            OnPropertyChanged("Foreground");
        }
    }

    public Brush Background
    {
        get => (SolidColorBrush)new BrushConverter().ConvertFrom(Data.Background);
        set
        {
            Data.Background = value.ToString();
            OnPropertyChanged("Background");
        }
    }

    public override double FontSize
    {
        get => Data.FontSize;
        set
        {
            Data.FontSize = value;
            OnPropertyChanged("FontSize");
        }
    }

    public bool IsReadOnly
    {
        get => Data.IsReadOnly;
        set
        {
            Data.IsReadOnly = value;
            OnPropertyChanged("IsReadOnly");
        }
    }

    public bool AcceptsReturn
    {
        get => Data.AcceptsReturn;
        set
        {
            Data.AcceptsReturn = value;
            OnPropertyChanged("AcceptsReturn");
        }
    }

    /// <summary>
    /// The setter raises no change notification. It only flags the data so that the next
    /// OnLostFocus reruns the script with the edited text.
    /// </summary>
    public string Text
    {
        get => Data.Values[0];
        set
        {
            Data.Values[0] = value;
            Data.IsNeedsCalculate = true;
        }
    }

    public TextAlignment TextAlignment
    {
        get => Data.TextAlignment;
        set
        {
            Data.TextAlignment = value;
            OnPropertyChanged(nameof(TextAlignment));
        }
    }

    /// <summary>
    /// Runs only after an edit. The handler is called with isRecalculate left false, so a returned
    /// text marks the control dirty.
    /// </summary>
    public void OnLostFocus()
    {
        if (Data.IsNeedsCalculate)
        {
            string exception;
            object text = Text;
            object script;
            _data.SelectedCalculatedValue =
                scriptableEngine.GetCalculatedValue(Script, ref text, out script, out exception,
                    Data.InputsResultValue, new ScriptEngineParams(Data)
                    {
                        IsInteractChanged = true
                    });
            HandlePostInputFieldResultChanged(ref text, script, exception);

            if (exception != null)
            {
                // On failure the error is shown and no index is committed.
                EngineError = exception;
                OnPropertyChanged(nameof(EngineError));
            }
            else
            {
                // Clears an old error only if one was set, so no needless notification is raised.
                if (EngineError != null)
                {
                    EngineError = null;
                    OnPropertyChanged(nameof(EngineError));
                }

                HandelValueIndexChangedAndCommit(Data.SelectedValueIndex);
            }

            // The flag is reset on both paths, so a failing script is not retried until the next
            // edit.
            Data.IsNeedsCalculate = false;
        }
    }
}
