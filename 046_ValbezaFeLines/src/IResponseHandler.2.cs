/*
 * Output channel for text, errors and info that also serves as message-box and dialog manager.
 */
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
	public interface IResponseHandler : IMessageBoxManager, IService, IDialogManager
	{
		void Write(string message);

		void ShowError(string error);

		void WriteLine(string line);

		void ShowInfo(string message);
	}
}
