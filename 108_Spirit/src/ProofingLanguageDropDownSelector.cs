using System.Globalization;
using Valbeza.Controls.Text;

namespace Spirit
{
    /// <summary>
    /// The spelling bar's drop-down of proofing languages: one item per language the spell checker
    /// knows; choosing one sets it as the proofing language of the text under the caret.
    /// </summary>
    public class ProofingLanguageDropDownSelector : DropDownSelector
    {
        private static readonly string[] ProofingCultures = { "en-US", "en-GB", "de-DE", "fr-FR", "es-ES" };

        public ProofingLanguageDropDownSelector()
        {
            foreach (var name in ProofingCultures)
            {
                var culture = CultureInfo.GetCultureInfo(name);
                Items.Add(new DropDownSelectorItem
                {
                    Header = culture.NativeName,
                    Value = culture,
                    Command = RichTextBase.SetCurrentProofingLanguageCommand,
                    CommandParameter = culture,
                });
            }
        }
    }
}
