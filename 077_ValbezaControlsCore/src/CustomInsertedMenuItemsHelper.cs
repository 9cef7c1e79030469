using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Helper static class with methods which facilitates operations over contextual menu.
	/// </summary>
	public static class CustomInsertedMenuItemsHelper
	{
		/// <summary>
		/// Removes existing custom menu items from the opened menu (which will be replaced with new ones).
		/// It is to be used as a handler for opening the context menu.
		/// </summary>
		/// <param name="sender">Expected a <see cref="ContextMenu"/></param>
		/// <param name="args"></param>
		/// <returns>The detected <see cref="ContextMenu"/>, or null if it is missing or a Prime context menu</returns>
		public static ContextMenu ContextMenuOpened(object sender, RoutedEventArgs args)
		{
			var ctxMenu = sender as ContextMenu;
			if (DebugTools.AssertNotNull(ctxMenu).Failed)
			{
				return null;
			}

			// Prime Ribbon has its module responsible
			if (ctxMenu is IPrimeContextMenu)
			{
				// Null tells the caller not to add custom items to this menu.
				return null;
			}

			// Walk backwards so that RemoveAt never shifts an item that has not been checked yet.
			for (var j = ctxMenu.Items.Count - 1; j >= 0; j--)
			{
				if (ctxMenu.Items[j] is ICustomInsertedMenuPart)
				{
					ctxMenu.Items.RemoveAt(j);
				}
			}
			return ctxMenu;
		}

		/// <summary>
		/// Inserts menu item using <see cref="ResourceDictionary"/>.
		/// </summary>
		/// <param name="ctxMenu">Context menu in which to add the menu item</param>
		/// <param name="dict">ResourceDictionary from which to get the <see cref="CustomInsertedContextMenuItem"/></param>
		/// <param name="itemKey">The key in the ResourceDictionary for the <see cref="CustomInsertedContextMenuItem"/> to be added</param>
		/// <returns>Index at which the item has been inserted, or -1 if it failed to be added</returns>
		public static int TryInsertMenuItemByKey(ContextMenu ctxMenu, ResourceDictionary dict, object itemKey)
		{
			var res = dict.Contains(itemKey) ? dict[itemKey] : null;

			// Stays -1 when the resource is missing, is not a CustomInsertedContextMenuItem, or
			// its command is unavailable.
			int i = -1;

			if (res is CustomInsertedContextMenuItem item)
			{
				// The "TextStyleCreateFrom" item is inserted even when its command cannot execute.
				if (item.Command is RoutedUICommand ric &&
					(new InputBindingFunctionalityCommandWrapper(ric).CanExecute() || itemKey.ToString() == "TextStyleCreateFrom"))
				{
					// The item goes just before the entry bound to NextItemCommand, or is appended
					// at Count when there is no such entry.
					i = IndexOfCommandMenuItem(ctxMenu.Items, item.NextItemCommand, ctxMenu.Items.Count);

					try
					{
						ctxMenu.Items.Insert(i, item);
					}
					catch (System.Exception e)
					{
						DebugTools.FailAssertion(e);
					}
				}
			}
			else
			{
				DebugTools.FailAssertion($"{res?.GetType().Name}, {(res as MenuItem)?.Command}");
			}

			return i;
		}

		/// <summary>
		/// Retrieves the <see cref="MenuItem"/> which is bound to the given command
		/// </summary>
		/// <param name="ctxMenuItems">Context menu in which to search for the menu item</param>
		/// <param name="itemCommand"></param>
		/// <returns></returns>
		public static MenuItem GetMenuItemWithCommand(ItemCollection ctxMenuItems, RoutedUICommand itemCommand)
		{
			if (itemCommand is not null)
			{
				// Only MenuItem entries are searched, and the first one whose command is the same
				// instance wins.
				return ctxMenuItems.OfType<MenuItem>().FirstOrDefault(item => item.Command == itemCommand);
			}

			return null;
		}

		private static int IndexOfCommandMenuItem(ItemCollection ctxMenuItems, RoutedUICommand itemCommand, int fallbackInsertIndex)
		{
			var menuItemWithCommand = GetMenuItemWithCommand(ctxMenuItems, itemCommand);
			var commandIndex = (menuItemWithCommand == null) ? -1 : ctxMenuItems.IndexOf(menuItemWithCommand);
			if (commandIndex == -1) return fallbackInsertIndex;
			return commandIndex;
		}
	}
}
