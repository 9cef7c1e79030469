/*
 * Editor model for a text box input control's properties: text, return-key acceptance, read-only
 * state and alignment.
 */
using System.Windows;

namespace Valbeza.Controls.InputControls;

public interface ITextBoxPropertiesEditorModel : IInputControlEditorScriptableModel
{
    string Text { get; set; }

    bool AcceptsReturn { get; set; }

    bool IsReadOnly { get; set; }

    TextAlignment TextAlignment { get; set; }
}
