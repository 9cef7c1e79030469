/*
 * Combines text, error and info output with message box, dialog and service contracts.
 */
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
    public interface IResponseHandler : IMessageBoxManager, IDialogManager, IService
    {
        void Write(string message);
        void ShowError(string error);
        void WriteLine(string line);
        void ShowInfo(string message);
    }
}
