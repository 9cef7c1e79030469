/*
 * Keyboard and clipboard actions on an input element: caret and page movement, undo and redo,
 * deletion, copy, cut and paste, and whether it is active. Through IPrimeApi, each implementation
 * also exposes the object it wraps.
 */
using System.Windows;

namespace Valbeza.SpiritAutomation
{
    public interface IInputElementApi : IPrimeApi
    {
        bool IsActive { get; }

        void Keypress(string str);
        void MoveLeft();
        void MoveRight();
        void MoveDown();
        void MoveUp();

        void PageUp();
        void PageDown();

        void Undo();
        void Redo();
        void Backspace();
        void Delete();
        void CarriageReturn();
        void Copy();
        void Cut();
        void Paste();
        void DeleteRegion();


        void CopyToClipboard(string value); // Solely for testing purpose
        void CopyDitaFileToClipboard(string fileName); // Solely for testing purpose
    }
}
