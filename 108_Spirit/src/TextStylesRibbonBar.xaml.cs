using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using DevComponents.WpfRibbon;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Spirit
{
	/// <summary>
	/// Interaction logic for TextStylesRibbonBar.xaml
	/// </summary>
	public partial class TextStylesRibbonBar
	{
		// This number is determined by measuring the dimension of ModifyButtonStyle in RibbonResource.xaml
		private const int NumberOfStylesPerLine = 6;

		// This number is determined by the order of the MenuItem in the context menu of the text style button
		private const int ContextMenuDeleteItemIndex = 1;

		public static readonly RoutedUICommand EditTextStyleCommand = new RoutedUICommandWithFunctionalityKey("Open Text Style Dialog for Editing", "EditTextStyle", typeof(TextStylesRibbonBar), EnumFunctionalityKey.TextStylesRibbonBarEditStyleCommand);
		public static readonly RoutedUICommand CreateTextStyleCommand = new RoutedUICommandWithFunctionalityKey("Open Text Style Dialog for Creation", "CreateTextStyle", typeof(TextStylesRibbonBar), EnumFunctionalityKey.TextStylesRibbonBarCreateStyleCommand);
		public static readonly RoutedUICommand DeleteTextStyleCommand = new RoutedUICommandWithFunctionalityKey("Open Text Style Dialog for Creation", "CreateTextStyle", typeof(TextStylesRibbonBar), EnumFunctionalityKey.TextStylesRibbonBarDeleteStyleCommand);

		public TextStylesRibbonBar()
		{
			this.InitializeComponent();
			this.CommandBindings.Add(new CommandBinding(EditTextStyleCommand, HandleEditTextStyle));
			this.CommandBindings.Add(new CommandBinding(CreateTextStyleCommand, HandleCreateTextStyle));
			this.CommandBindings.Add(new CommandBinding(DeleteTextStyleCommand, HandleDeleteTextStyle));
		}

		private void ButtonDropDown_OnChecked(object sender, RoutedEventArgs e)
		{
			//scroll the ButtonDropDown is on top of the gallery
			var index = ((System.Collections.ObjectModel.Collection<TextStyleData>)Gallery.ItemsSource).IndexOf(((ButtonDropDown)sender).CommandParameter);

			var lineNumber = index / NumberOfStylesPerLine;

			var height = ((ButtonDropDown)sender).Height;

			var pixelsForOffset = lineNumber * height;

			Gallery.GalleryScrollViewer.BringIntoView(pixelsForOffset);
		}

		public void HandleEditTextStyle(object sender, ExecutedRoutedEventArgs e)
		{
			var mainWindow = Application.Current.MainWindow as SpiritMainWindow;
			if (mainWindow?.ActiveDocument.Worksheet is WorksheetControl worksheet)
			{
				var textStyleData = e.Parameter as TextStyleData;
				var textStyle = new TextStyle(textStyleData, true);
				
				// The dialog edits a copy built from textStyleData, so the original data stays
				// unchanged for the undo record.
				var result = TextStyleEditDialog.ShowTextStyleEditDialog(textStyle, StyleActionTypeEnum.Edit, worksheet.TextStylesManager, mainWindow);
				if (result)
				{
					// Create changeStyleCommand which is the newly submit value
					var changestyleCommand = new ChangeTextStyleCommand(new TextStyleData(textStyleData.StyleName, textStyleData.StyleKey, textStyleData.Style, textStyleData.BaseOnKey), new TextStyleData(textStyle.Name, textStyle.StyleKey, textStyle.Style, textStyle.BasedOnKey), worksheet.TextStylesManager);
					changestyleCommand.Execute();
				}
			}
		}

		public void HandleDeleteTextStyle(object sender, ExecutedRoutedEventArgs e)
		{
			var deleteTextStyleData = e.Parameter as TextStyleData;
			// Like edit and create, nothing is done unless a worksheet is active.
			var worksheet = (Application.Current.MainWindow as SpiritMainWindow)?.ActiveDocument.Worksheet as WorksheetControl;
			if (worksheet == null)
			{
				return;
			}
			var deleteTextStyleCommand = new DeleteTextStyleCommand(deleteTextStyleData, worksheet.TextStylesManager);
			deleteTextStyleCommand.Execute();
		}

		public void HandleCreateTextStyle(object sender, ExecutedRoutedEventArgs e)
        {
			var mainWindow = Application.Current.MainWindow as SpiritMainWindow;

			if (mainWindow?.ActiveDocument.Worksheet is WorksheetControl worksheet)
			{
				// The new style's key is built with the placeholder "Create", which is replaced by
				// the chosen name once the dialog is confirmed.
				var textStyle = new TextStyle(StyleActionTypeEnum.Create.ToString());
				var result = TextStyleEditDialog.ShowTextStyleEditDialog(textStyle, StyleActionTypeEnum.Create, worksheet.TextStylesManager, mainWindow);
				if (result)
				{
					worksheet.TextStylesManager.CreateAndAddStyle(textStyle.Name, textStyle.StyleKey.Replace(StyleActionTypeEnum.Create.ToString(), textStyle.Name), textStyle.Style, textStyle.BasedOnKey);
				}
			}

		}

		/// <summary>
		/// Set the text style for deletion enabled state
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StyleButtonOnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
			// The gallery's buttons are drop-down buttons; only their data and context menu are read.
			var button = (FrameworkElement)sender;

			if (button.DataContext is TextStyleData deletedStyle)
			{
				// Relies on Delete being the second item in the context menu defined in the XAML.
				var deleteItem = (MenuItem)button.ContextMenu.Items[ContextMenuDeleteItemIndex];
				// Styles present in TextStylesDictionary are shown with Delete disabled.
				var hasExistingTextStyleinDictionary = TextStylesDictionary.Instance.Contains(deletedStyle.StyleKey);
				if(hasExistingTextStyleinDictionary)
			    {
					// font styles imported from old modes can't be deleted!
					deleteItem.IsEnabled = false;
			    }
				
			}
		}
	}
}
