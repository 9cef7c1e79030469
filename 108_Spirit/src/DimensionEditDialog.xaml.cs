/*
 * Code-behind for a dialog that binds to its view model, scrolls both list boxes to the
 * preselected dimension and unit, and closes with a true result on OK.
 */
using JetBrains.Annotations;

namespace Spirit
{
    /// <summary>
    /// Dialog so a user can choose the dimension and derived unit
    /// </summary>
    public partial class DimensionsEditDialog
    {
        private DimensionEditDialogViewModel ViewModel { get; }

        public DimensionsEditDialog([NotNull] DimensionEditDialogViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
            DataContext = viewModel;

            lbDimension.ScrollIntoView(viewModel.DimensionSelectedItem);
            lbUnit.ScrollIntoView(viewModel.UnitSelectedItem);

            // The key suffix is the Action name, and FindResource throws if no matching title
            // resource exists.
            Title = (string) FindResource("Ptc.Controls.DimensionsEditDialog.Title." + viewModel.Action);
        }

        protected void OnOkButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }

    }
}
