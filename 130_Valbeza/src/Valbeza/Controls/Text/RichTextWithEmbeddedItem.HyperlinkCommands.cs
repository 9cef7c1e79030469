/*
 * Defines the four hyperlink routed commands owned by RichTextWithEmbeddedItem, each tied to a
 * functionality key. It also registers Ctrl+K for ModifyHyperlink as a class input binding, so the
 * shortcut works in every instance without per-instance setup.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public static class HyperlinkCommands
		{
			static HyperlinkCommands()
			{
				ModifyHyperlink =
					new RoutedUICommandWithFunctionalityKey("Modify Hyperlink", "ModifyHyperlink", _typeOfRichTextWithEmbeddedItem, EnumFunctionalityKey.TextBoxHyperlink);
				RemoveHyperlinks =
					new RoutedUICommandWithFunctionalityKey("Remove Hyperlinks", "RemoveHyperlinks", _typeOfRichTextWithEmbeddedItem, EnumFunctionalityKey.TextBoxRemoveHyperlink);
				OpenHyperlink =
					new RoutedUICommandWithFunctionalityKey("Open Hyperlink", "OpenHyperlink", _typeOfRichTextWithEmbeddedItem, EnumFunctionalityKey.TextBoxStaticHyperlink);
				CopyHyperlink =
					new RoutedUICommandWithFunctionalityKey("Copy Hyperlink", "CopyHyperlink", _typeOfRichTextWithEmbeddedItem, EnumFunctionalityKey.TextBoxCopyHyperlink);

				// Ctrl+K goes through InputBindingFunctionalityCommandWrapper rather than binding
				// ModifyHyperlink directly.
				CommandManager.RegisterClassInputBinding(
					_typeOfRichTextWithEmbeddedItem,
					new InputBinding(
						new InputBindingFunctionalityCommandWrapper(ModifyHyperlink),
						Gestures.CtrlK
						)
					);
			}

			/// <summary>
			/// Static field initializers run before the static constructor body, so this value is
			/// ready when the commands are built above, even though it is declared later.
			/// </summary>
			static readonly Type _typeOfRichTextWithEmbeddedItem = typeof(RichTextWithEmbeddedItem);

			public static readonly RoutedUICommand ModifyHyperlink;
			public static readonly RoutedUICommand RemoveHyperlinks;
			public static readonly RoutedUICommand OpenHyperlink;
			public static readonly RoutedUICommand CopyHyperlink;
		}
	}
}
