using System.Windows;
using System.Windows.Input;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Small class relating menu text with commands.
	/// </summary>
	public class ModifiedTextMenuItem
	{
		public RoutedUICommand Command { get; set; }
		/// <summary>
		/// Header is marked readable and modifiable for localization tools.
		/// </summary>
		[Localizability(LocalizationCategory.Label, Readability = Readability.Readable, Modifiability = Modifiability.Modifiable)]
		public string Header { get; set; }
	}
}
