using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls;

namespace Spirit
{
    /// <summary>
    /// The function browser: the functions of <see cref="Functions"/> (a descriptor table, whose
    /// entries are name / <see cref="VisualFunctionDescriptor"/> pairs; by default the built-in
    /// functions, <see cref="VisualFunctionDescriptorTable.Default"/>) as a tree grouped by their
    /// first category. The grouped view is the resource <see cref="FunctionViewByCategory"/>;
    /// choosing a function runs its command (inserting it).
    /// </summary>
    public class FunctionBrowser : UserControl
    {
        public const string FunctionViewByCategory = "FunctionViewByCategory";

        public static readonly DependencyProperty FunctionsProperty = DependencyProperty.Register(
            nameof(Functions), typeof(IDictionary), typeof(FunctionBrowser),
            new PropertyMetadata(null, (d, e) => ((FunctionBrowser)d)._view.Source = e.NewValue));

        private readonly CollectionViewSource _view = new CollectionViewSource();

        public FunctionBrowser()
        {
            _view.GroupDescriptions.Add(new PropertyGroupDescription("Value.Categories[0]"));
            Resources.Add(FunctionViewByCategory, _view);
            Functions = VisualFunctionDescriptorTable.Default;
            // A focus scope of its own: the worksheet keeps its focused region, to which the command goes on.
            System.Windows.Input.FocusManager.SetIsFocusScope(this, true);

            var functionTemplate = new DataTemplate();
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Value.Header"));
            functionTemplate.VisualTree = text;

            var tree = new TreeView
            {
                ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("Items"), VisualTree = CreateGroupHeader(), ItemTemplate = functionTemplate }
            };
            BindingOperations.SetBinding(tree, ItemsControl.ItemsSourceProperty, new Binding("View.Groups") { Source = _view });
            tree.MouseDoubleClick += (sender, args) =>
            {
                if (tree.SelectedItem is DictionaryEntry entry && entry.Value is VisualFunctionDescriptor function
                    && function.Command != null && function.Command.CanExecute(function.CommandParameter, this))
                {
                    function.Command.Execute(function.CommandParameter, this);
                }
            };
            Content = tree;
        }

        public IDictionary Functions
        {
            get => (IDictionary)GetValue(FunctionsProperty);
            set => SetValue(FunctionsProperty, value);
        }

        private static FrameworkElementFactory CreateGroupHeader()
        {
            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            return header;
        }
    }
}
