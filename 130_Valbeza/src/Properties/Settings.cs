using System.Configuration;

namespace Valbeza.Controls.Text.Properties
{
    /// <summary>
    /// The user settings of the text regions: where the user's spelling dictionary lies and
    /// whether it is mirrored into the Windows speller.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue(@"%LOCALAPPDATA%\SpellCheck\MathcadDictionary.lex")]
        public string DictionaryPath
        {
            get => (string)this[nameof(DictionaryPath)];
            set => this[nameof(DictionaryPath)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseWindowsDictionary
        {
            get => (bool)this[nameof(UseWindowsDictionary)];
            set => this[nameof(UseWindowsDictionary)] = value;
        }
    }
}
