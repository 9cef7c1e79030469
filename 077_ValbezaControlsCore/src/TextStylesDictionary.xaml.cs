/*
 * Loads the text style resources from its XAML and exposes one shared static instance that style
 * loading enumerates.
 */
using System.Windows;

namespace Valbeza.Controls.Core
{
    public partial class TextStylesDictionary : ResourceDictionary
    {
        public TextStylesDictionary()
        {
            InitializeComponent();
        }
        public static TextStylesDictionary Instance = new TextStylesDictionary();
    }
}
