using System.Windows.Input;
using Valbeza.Services;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The application's mouse cursor, as a service (the host registers <see cref="MouseFacade"/>).
    /// </summary>
    public interface IMouseFacade : IService
    {
        /// <summary>
        /// Shows the wait cursor over the whole application; returns the override cursor it
        /// replaced, for <see cref="SetOverrideCursor"/> to restore.
        /// </summary>
        Cursor ShowWaitCursor();

        void SetOverrideCursor(Cursor cursor);
    }

    /// <summary>
    /// <see cref="IMouseFacade"/> over WPF's <see cref="Mouse.OverrideCursor"/>.
    /// </summary>
    public class MouseFacade : IMouseFacade
    {
        public Cursor ShowWaitCursor()
        {
            var previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            return previous;
        }

        public void SetOverrideCursor(Cursor cursor)
        {
            Mouse.OverrideCursor = cursor;
        }

        public bool IsConnected { get; set; }
    }
}
