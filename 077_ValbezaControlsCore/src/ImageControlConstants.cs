using System.Windows;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Constants for the image control.
    /// </summary>
    public static class ImageControlConstants
    {
        /// <summary>
        /// Name of the Context tag for help - F1 shortcut
        /// </summary>
        public const string ImageHelpContext = "ImageControl";
    }
}
