using System.Windows;

namespace Valbeza.Controls
{
    /// <summary>
    /// The names of the categories the palettes list symbols under, by key.
    /// </summary>
    public partial class VisualCategoriesDictionary : ResourceDictionary
    {
        public static VisualCategoriesDictionary Instance { get; } = new VisualCategoriesDictionary();

        public VisualCategoriesDictionary()
        {
            InitializeComponent();
        }
    }
}
