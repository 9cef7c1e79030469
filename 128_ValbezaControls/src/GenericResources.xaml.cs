using System.Windows;

namespace Valbeza.Controls
{
	/// <summary>
	/// Interaction logic for GenericResources.xaml
	/// </summary>
	public partial class GenericResources : ResourceDictionary
	{
		public const string MatrixResizeWidgetToolTip = @"MatrixResizeWidgetToolTip";

		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public GenericResources()
		{
			// Loads this dictionary's XAML content; its entries become available only after this
			// call.
			InitializeComponent();
		}

		#endregion
	}
}
