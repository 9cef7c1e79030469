#region Using directives

using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
   /// <summary>
   /// IIMeClient: This interface defines the methods and properties for IME (Input Method Editor) clients. An IME client is an object that represents a UI element that requires text input. 
   /// </summary>
    public interface IImeClient
    {
        /// <summary>
        /// Position where the IME candidate window should appear.
        /// </summary>
        Point GetImeWindowPosition();
    }
}
