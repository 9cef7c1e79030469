using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Valbeza.Controls.Core.BookmarkTags
{
    /// <summary>
    /// Interaction logic for BookmarkTagDialog.xaml
    /// </summary>
    public partial class BookmarkTagDialog
    {
        private BookmarkTagViewModel ViewModel { get; }

        /// <summary>
        /// Shows the bookmark's tag dialog
        /// </summary>
        /// <param name="viewModel">The view model</param>
        /// <param name="owner">The dialog owner</param>
        /// <returns><c>true</c> if dialog execution was successful, <c>false</c> otherwise</returns>
        public static bool ShowBookmarkTagsDialog(BookmarkTagViewModel viewModel, Window owner)
        {
            var dialog = new BookmarkTagDialog(viewModel);
            if (owner != null)
            {
                dialog.Owner = owner;
            }

            // A dialog closed without a result counts as false.
            return dialog.ShowDialog().GetValueOrDefault();
        }

        private BookmarkTagDialog(BookmarkTagViewModel viewModel)
        {
            this.InitializeComponent();
            ViewModel = viewModel;
            DataContext = viewModel;

            if (viewModel.Tag.IsNotEmpty())
            {
                InsertTagTextBox.Text = ViewModel.Tag;
                // The existing tag is fully selected so typing replaces it.
                InsertTagTextBox.Select(0, InsertTagTextBox.Text.Length);
            }

            FocusManager.SetFocusedElement(this, InsertTagTextBox);

            Loaded +=
                (sender, e) =>
                    BookmarkTagDialogLoaded();
        }

        private void BookmarkTagDialogLoaded()
        {
            DialogLoaded();
            // After the base load handling, the MaxWidth limit on the text box is removed.
            InsertTagTextBox.ClearValue(FrameworkElement.MaxWidthProperty);
        }

        /// <summary>
        /// Handles the OkButton's Click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected new void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // The tag is stored after the base handler runs.
            base.OnOkButtonClick(sender, e);
            ViewModel.Tag = InsertTagTextBox.Text;
        }
    }
}
