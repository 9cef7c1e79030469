/*
 * Pairs a FontFamily with a display name: the family name in the given language when the family
 * has one, else its Source string. ToString returns that name, so lists display it.
 */
namespace Spirit
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media;

    public class FontDataObject
    {
        public FontDataObject(FontFamily fontFamily, XmlLanguage lang)
        {
            this.FontFamily = fontFamily;
            this.LocalizedName = fontFamily.FamilyNames.TryGetValue(lang, out var localizedName)
                ? localizedName
                : fontFamily.Source;                
        }

        public FontFamily FontFamily { get; }

        public string LocalizedName { get; }

        public override string ToString()
        {
            return this.LocalizedName;
        }
    }
}
