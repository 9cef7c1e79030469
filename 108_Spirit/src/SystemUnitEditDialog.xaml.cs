/*
 * Code-behind for the unit editing dialog: the static ShowDialog builds a view model from the unit
 * tables and owner window, opens the dialog modally and returns false when it closes without a
 * true result. The constructor hands the derived-units list box and a localized discard message to
 * the view model, and the command and selection handlers forward their sources to it. OK runs the
 * base handling before committing the view model's changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// User interface needed so a user can edit units
    /// </summary>
    public partial class SystemUnitEditDialog
    {
        public static RoutedCommand BtnEditCommand = new RoutedCommand();

        public static string discardMessageKey = "Ptc.Controls.SystemUnitEditDialog.DialogDiscardMessage";

        public static bool ShowDialog(SpiritMainWindow owner,
                                      ICollectionView visualUnitDescriptorTable,
                                      IDictionary visualCGSUnitDescriptorTable,
                                      Dictionary<string, UnitDescriptor> calculatorUnitDescriptors)
        {
            var dialog =
                new SystemUnitEditDialog(new SystemUnitEditDialogViewModel(visualUnitDescriptorTable,
                                                                           visualCGSUnitDescriptorTable,
                                                                           calculatorUnitDescriptors,
                                                                           owner));
            if (owner != null)
            {
                // The owner's help command binding is reused so help works inside the dialog, and
                // with a null owner the dialog opens unowned and without it.
                dialog.CommandBindings.Add(owner.HelpCommandBinding);
                dialog.Owner = owner;
            }
            return dialog.ShowDialog() ?? false;
        }

        public SystemUnitEditDialogViewModel ViewModel { get; }

        private SystemUnitEditDialog([NotNull] SystemUnitEditDialogViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
            // The view model receives the list box only after InitializeComponent has created it,
            // so this must stay after that call.
            ViewModel.DerivedListBox = lbDerived;
            DataContext = viewModel;

            // This is a hack.  By default, when listbox is inactive highlight text comes from SystemColors.InactiveSelectionHighlightTextBrushKey
            // When dialog opens, I want the inactive ListBox to look like an active one and use SystemColors.HighlightTextBrush
            lbDerived.Resources[SystemColors.InactiveSelectionHighlightTextBrushKey] = SystemColors.HighlightTextBrush;

            // TryFindResource gives null when the key is missing, and the as cast gives null for a
            // non-string resource, so DiscardMessage can be null.
            ViewModel.DiscardMessage = TryFindResource(discardMessageKey) as string;
            
        }

        protected override void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            base.OnOkButtonClick(sender, e);
            ViewModel.Commit();
        }

        public void HandleDialogAction(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.HandleDialogAction(e.OriginalSource, e.Parameter as DialogAction?);
        }

        public void HandleRbCustomClicked(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.HandleRbCustomClicked(rbCustom);
        }

        private void CustomBaseOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops it bubbling to selection handlers on ancestor
            // elements.
            e.Handled = true;
            ViewModel.HandlePostCustomBaseOnSelectionChanged(sender as ComboBox);
        }
    }
}
