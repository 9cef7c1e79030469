using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// A header or footer field: a text box whose text comes from a template.
    /// </summary>
    public interface ITemplatedTextBox : IWhiteboardItem, ICurrentTextFormatProperty, ITextFormatOwner
    {
        string Text { get; }
        string TemplateFormat { get; set; }
        bool IsUnregisterWithCommand { get; set; }
    }

    public interface IPageNumberControl : ITemplatedTextBox
    {
        string TemplateKey { get; }
    }

    public interface ISavedDateControl : ITemplatedTextBox
    {
    }

    public interface IFilePathControl : ITemplatedTextBox
    {
    }

    public interface IFileNameControl : ITemplatedTextBox
    {
    }
}
