/*
 * Modal dialog bound to a HyperlinkDialogViewModel. ShowHyperlinkDialog builds it, sets the owner
 * when one is given, and returns true only when ShowDialog returns true, treating null as false.
 * Focus starts in the display text box when the user may edit text and none is given, otherwise in
 * the address box. Once loaded, both boxes lose their MaxWidth limit. OK does nothing while the
 * view model has errors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Text
{
    public partial class HyperlinkDialog : ControlsWindow
    {
        private HyperlinkDialogViewModel ViewModel { get; }

        public static bool ShowHyperlinkDialog([NotNull] HyperlinkDialogViewModel hyperlinkViewModel, Window owner)
        {
            if (DebugTools.AssertNotNull(hyperlinkViewModel).Failed)
                return false;

            var dlg = new HyperlinkDialog(hyperlinkViewModel);
            if (owner != null)
            {
                dlg.Owner = owner;
            }
            return dlg.ShowDialog().GetValueOrDefault();
        }

        private HyperlinkDialog([NotNull] HyperlinkDialogViewModel hyperlinkViewModel)
        {
            ViewModel = hyperlinkViewModel;
            DataContext = hyperlinkViewModel;
            InitializeComponent();
            FocusManager.SetFocusedElement(this, 
                (ViewModel.UserCanModifyText && ViewModel.UserInputText.IsNullOrEmpty()) ? this.InsertDisplayTextBox : this.InsertAddressTextBox);
            Loaded += (sender, e) => HyperlinkDialogLoaded();
        }

        private void HyperlinkDialogLoaded()
        {
            DialogLoaded();
            InsertDisplayTextBox.ClearValue(FrameworkElement.MaxWidthProperty);
            InsertAddressTextBox.ClearValue(FrameworkElement.MaxWidthProperty);
        }

        protected void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            if (DebugTools.DevAssert(!ViewModel.HasErrors).Failed)
                return;

            base.OnOkButtonClick(sender, e);
        }
    }
}
