using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
	/// <summary> Interaction logic for Crosshair.xaml</summary>
	public partial class Crosshair : Canvas
	{
		/// <summary>
		/// Visuals are defined in the XAML file.
		/// </summary>
		public Crosshair()
		{
			InitializeComponent();
		}
	}
}
