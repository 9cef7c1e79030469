using Valbeza.Controls.InputControls;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Commands to perform special functions related to equation editor input controlss
    /// </summary>
    public class InputControlCommands
    {
        ///<inheritdoc/>
        public InputControlCommands()
        {
        }

        /// <summary>
        /// Cached type of this class, kept for use where the owner type of a command is needed.
        /// </summary>
        private static readonly System.Type _typeOfThis = typeof(InputControlCommands);
    }
}
