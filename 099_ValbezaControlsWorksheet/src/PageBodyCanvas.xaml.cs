/*
 * Canvas whose XAML-defined items control displays the Zombies collection, so adding to or
 * removing from Zombies changes what the canvas shows.
 */
using System.Windows;
using System.Windows.Controls;

using Valbeza.Wpf;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Interaction logic for PageBodyCanvas.xaml
    /// </summary>
    public partial class PageBodyCanvas : Canvas
    {
        public readonly IObservableRangeCollection<IWhiteboardItemZombie> Zombies =
           new ObservableRangeCollection<IWhiteboardItemZombie>();

		public PageBodyCanvas()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates _itemsControl.
            _itemsControl.ItemsSource = Zombies;
        }
    }
}
