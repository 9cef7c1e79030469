using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Структура вспомагательного класса для блока Worksheet и WorksheetRiegion, хранит краткую информацию о регионах
    /// </summary>
    public struct WorksheetRegionsInfo
    {        
        /// <summary>
        /// Наличие дочернего контрола ScriptableControl
        /// </summary>
        public bool IsScriptableControlExists 
        {
            // Struct copies carry their own flag; setting it on a copy leaves the original
            // unchanged.
            get { return _isScriptableControlExists; }
            set { _isScriptableControlExists = value; } 
        }


        /// <summary>
        /// Defaults to false in a default-constructed struct, so a fresh info reports no scriptable
        /// control until a caller sets it.
        /// </summary>
        private bool _isScriptableControlExists;
    }
}
