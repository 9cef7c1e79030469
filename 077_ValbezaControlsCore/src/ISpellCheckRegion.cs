namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Region for which spell checking is done. 
    /// </summary>
    public interface ISpellCheckRegion
    {
        /// <summary>
        /// Checks is current word can be added to dictionary.
        /// </summary>
        bool CanAddToDictionary();

        /// <summary>
        /// Gets the word to add to dictionary.
        /// </summary>
        /// <returns></returns>
        string GetWordToAddToDictionary();

        /// <summary>
        /// Refreshes the active spell checking dictionary.
        /// </summary>
        void RefreshDictionary();

        /// <summary>
        /// Disables the spell check.
        /// </summary>
        void DisableSpellCheck();
    }
}
