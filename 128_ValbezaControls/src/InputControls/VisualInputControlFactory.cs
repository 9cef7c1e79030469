/*
 * Builds WPF input controls from equation-tree node information and opens matching property editor
 * windows. CreateVisualInputControl returns a plain ComboBoxControl, or for scriptable nodes wraps
 * a concrete control in a ScriptableInputControl. CreateInputControlEditor picks a properties
 * editor for a control type and its model. Radio buttons receive one static
 * RadioButtonEventAggregator, which publishes each checked change to all subscribers as
 * RadioButtonCheckedChangedEventArgs. Unknown names or types fail a debug assertion and yield
 * null.
 */
using System;
namespace Valbeza.Controls.InputControls;

using Microsoft.VisualBasic;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// A factory class that knows how to create and return a ScriptableInputControl based on the input information provided.
/// A VisualInputControl can wrap any other control (eg TextBoxControl, CheckBoxControl, etc).
/// </summary>
public static class VisualInputControlFactory
{
    /// <summary>
    /// Static, so a single instance is shared by every radio button this factory creates, whatever
    /// node it came from.
    /// </summary>
    static RadioButtonEventAggregator _radioButtonEventAggregator = new RadioButtonEventAggregator();
    
    public static Control CreateVisualInputControl( string mathNodeName, INodeInfo nodeInfo )
    {
        switch( mathNodeName )
        {
            case "ComboBoxControl":
                // Unlike scriptable nodes, the combo box is returned unwrapped and nodeInfo is not
                // read.
                return new Valbeza.Controls.InputControls.ComboBoxControl();

            case "ScriptableControl":
                // nodeInfo must implement both IInputScriptableWithInputNodeInfo and
                // IInputControlNodeInfo, or the casts throw InvalidCastException; the Value it
                // carries is handed to whichever control is built.
                IInputControlDataCalculatedValue inputControlDataCalculatedValue = ((IInputControlNodeInfo) ((IInputScriptableWithInputNodeInfo) nodeInfo)).Value;

                // The control type is read from the same node info and decides which concrete
                // control is wrapped.
                InputControlTypes inputControlType = ((IInputControlNodeInfo) nodeInfo).InputControlType;
                switch( inputControlType )
                {
                    case InputControlTypes.ListBoxScriptableControl:
                        return new ScriptableInputControl(
                            new ListBoxScriptableInputControl( inputControlDataCalculatedValue )
                            );

                    case InputControlTypes.CheckBoxScriptableControl:
                        return new ScriptableInputControl(
                            new CheckBoxControl( inputControlDataCalculatedValue )
                            );

                    case InputControlTypes.TextBoxScriptableControl:
                        return new ScriptableInputControl(
                            new TextBoxControl( inputControlDataCalculatedValue )
                            );

                    case InputControlTypes.SliderScriptableControl:
                        return new ScriptableInputControl(
                            new SliderControl( inputControlDataCalculatedValue )
                            );

                    case InputControlTypes.ButtonScriptableControl:
                        return new ScriptableInputControl(
                            new ButtonControl( inputControlDataCalculatedValue )
                            );

                    case InputControlTypes.RadioButtonScriptableControl:
                        // The second argument is the shared aggregator, so radio buttons in a
                        // group coordinate their checked state.
                        return new ScriptableInputControl(
                            new RadioButtonControl( inputControlDataCalculatedValue, _radioButtonEventAggregator )
                        );

                    // After the assertion the method still returns null, so callers receive null
                    // for an unsupported control type.
                    default:
                        DebugTools.FailAssertion( $"control {((IInputControlNodeInfo) nodeInfo).InputControlType} not found" );
                        return null;
                }

            default:
                DebugTools.FailAssertion( $"control {mathNodeName} not found" );
                return null;
        }
    }


    public static Window CreateInputControlEditor( InputControlTypes controlType, IInputControlViewModel controlViewModel )
    {
        // The view model's Model is cast through object to the editor model interface; a model
        // that does not implement it throws InvalidCastException.
        IInputControlEditorModel model = (IInputControlEditorModel) (object) controlViewModel.Model;

        switch( controlType )
        {
            case InputControlTypes.CheckBoxScriptableControl:
                // Each case passes a name string, a properties editor built on the model, and the
                // same model to InputControlEditor.
                return new InputControlEditor( "CheckBoxControl", new CheckBoxPropertiesEditor( model ), model );

            case InputControlTypes.ButtonScriptableControl:
                return new InputControlEditor( "ButtonControl", new ButtonPropertiesEditor( model ), model );

            case InputControlTypes.SliderScriptableControl:
                return new InputControlEditor( "SliderControl", new SliderPropertiesEditor( model ), model );

            case InputControlTypes.RadioButtonScriptableControl:
                return new InputControlEditor( "RadioButtonControl", new RadioButtonPropertiesEditor( model ), model );

            case InputControlTypes.TextBoxScriptableControl:
                return new InputControlEditor( "TextBoxControl", new TextBoxPropertiesEditor( model ), model );

            case InputControlTypes.ListBoxScriptableControl:
                return new InputControlEditor( "ListBoxControl", new ListBoxPropertiesEditor( model ), model );

            // Types without an editor case reach here and get null after the assertion.
            default:
                DebugTools.FailAssertion( $"control {controlType.ToString()} not found" );
                return null;
        }
    }
}

/// <summary>
/// Evento que sinaliza mudança de estado de um RadioButton.
/// </summary>
public class RadioButtonCheckedChangedEventArgs : EventArgs
{
    /// <summary>
    /// Obtém o ViewModel do RadioButton de origem do evento.
    /// </summary>
    public RadioButtonViewModel SourceViewModel { get; }

    /// <summary>
    /// Obtém o novo estado de seleção do RadioButton.
    /// </summary>
    public bool IsChecked { get; }


    /// <summary>
    /// Values are fixed at construction; the properties have no setters.
    /// </summary>
    public RadioButtonCheckedChangedEventArgs( RadioButtonViewModel sourceViewModel, bool isChecked )
    {
        SourceViewModel = sourceViewModel;
        IsChecked = isChecked;
    }
}


/// <summary>
/// Agregador de eventos para RadioButton.
/// </summary>
public class RadioButtonEventAggregator
{
    /// <summary>
    /// Evento que é signalizado quando um RadioButton muda seu estado.
    /// </summary>
    public event EventHandler<RadioButtonCheckedChangedEventArgs>? IsCheckedChanged;

    /// <summary>
    /// Raises IsCheckedChanged synchronously with this aggregator as the sender; with no
    /// subscribers, the null-conditional call does nothing.
    /// </summary>
    public void PublishIsCheckedChanged( RadioButtonViewModel sourceViewModel, bool isChecked )
    {
        IsCheckedChanged?.Invoke( this, new RadioButtonCheckedChangedEventArgs( sourceViewModel, isChecked ) );
    }
}
