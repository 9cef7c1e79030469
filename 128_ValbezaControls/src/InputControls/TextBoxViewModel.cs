/*
 * Wraps a TextBoxModel so its text and style properties can be bound, with each setter writing to
 * the model. Change events from the model for the listed property names are raised again from this
 * object; any other names are ignored. HasKeyboard is set to true when it is built.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls;

internal class TextBoxViewModel : InputScriptableControlViewModelWithInputs
{
    private TextBoxModel Model => (TextBoxModel)_model;

    public TextBoxViewModel(IInputControlDataCalculatedValue data) : base(new TextBoxModel(data))
    {
        HasKeyboard = true;
    }

    protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(TextAlignment):
            case nameof(AcceptsReturn):
            case nameof(IsReadOnly):
            case nameof(Foreground):
            case nameof(Background):
            case nameof(FontSize):
            // The Text setter raises nothing. Text changes reach bindings only through this case,
            // when the model's script handler reports them.
            case nameof(Text):
                OnPropertyChanged(e.PropertyName);
                break;
        }
    }

    public Brush Foreground
    {
        get => Model.Foreground;
        set
        {
            Model.Foreground = value;
            // The model raises the same name, and the switch passes it on, so bindings can see
            // this change twice.
            OnPropertyChanged("Foreground");
        }
    }

    public Brush Background
    {
        get => Model.Background;
        set
        {
            Model.Background = value;
            OnPropertyChanged("Background");
        }
    }

    public override double FontSize
    {
        get => Model.FontSize;
        set
        {
            Model.FontSize = value;
            OnPropertyChanged("FontSize");
        }
    }

    public bool IsReadOnly
    {
        get => Model.IsReadOnly;
        set
        {
            Model.IsReadOnly = value;
            OnPropertyChanged("IsReadOnly");
        }
    }

    public bool AcceptsReturn
    {
        get => Model.AcceptsReturn;
        set
        {
            Model.AcceptsReturn = value;
            OnPropertyChanged("AcceptsReturn");
        }
    }

    public string Text
    {
        get => Model.Text;
        set
        {
            Model.Text = value;
        }
    }

    public TextAlignment TextAlignment
    {
        get => Model.TextAlignment;
        set
        {
            Model.TextAlignment = value;
            OnPropertyChanged(nameof(TextAlignment));
        }
    }

    public void OnLostFocus()
    {
        // Passes focus loss to the model so any pending edit is recalculated and committed.
        Model.OnLostFocus();
    }
}
