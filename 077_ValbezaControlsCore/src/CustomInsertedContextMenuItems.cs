using System.Windows.Controls;
using System.Windows.Input;

namespace Valbeza.Controls.Core
{
	#region CustomContextMenuItem Classes

	/// <summary>
	/// Inserts a MenuItem into a Control's (i.e. ProgramPlot) ContentMenu, ideally in the
	/// ICustomInsertedMenuParts group.  This class defines the initial behavior of the
	/// CustomContextMenuItems dynamically added to a control's ContentMenu.
	/// </summary>
	public class CustomInsertedContextMenuItem : MenuItem, ICustomInsertedMenuPart
	{
		/// <summary>
		/// Command used to recreate the next item dynamically; a preceding separator then stops
		/// working.
		/// </summary>
		public RoutedUICommand NextItemCommand { get; set; }
	}
	/// <summary>
	/// Inserts a MenuItem separator into a Control's (i.e. ProgramPlot) ContentMenu, ideally in the
	/// ICustomInsertedMenuParts group.  This class defines the initial behavior of the
	/// CustomContextMenuItemSeparators dynamically added to a control's ContentMenu.
	/// This separator only works if the CustomContextMenuItem following it is not dynamically recreated
	/// using the NextItemCommand.
	/// </summary>
	public class CustomInsertedContextMenuSeparator : Separator, ICustomInsertedMenuPart
	{

	}

	#endregion
}
