using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using Valbeza.Controls.Core;

namespace Spirit
{
	/// <summary>
	/// Resource dictionary for the ribbon styles
	/// </summary>
	public partial class RibbonResources : ResourceDictionary
	{

		public RibbonResources()
		{
		}
	}
}
