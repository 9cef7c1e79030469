using System.Windows;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// The implementation for the XAML resources shared by all the ColorPickers.
	/// </summary>
    public partial class ColorPickerCommonResources : ResourceDictionary
    {
		/// <summary>
		/// The resource key for the collection of colors which appear in the "palette".
		/// </summary>
		public const string ColorPickerPaletteCollectionKey = "ColorPickerPaletteCollection";
    }
}
