/*
 * Keeps the view's items source sized to the view by binding the source's VisualDataCollection
 * Height and Width properties to the view's ActualHeight and ActualWidth. The binding set is built
 * once in the constructor. OnItemsSourceChanged then takes it off the old source and puts it on
 * the new one.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Plots.Contour.View
{
    /// <summary>
    /// Interaction logic for ContoursView.xaml
    /// </summary>
    internal partial class ContoursView 
    {
        public ContoursView()
        {
            // This is built before InitializeComponent so the field already exists if XAML sets
            // ItemsSource there and OnItemsSourceChanged runs.
            _itemsSourceBindings = new Valbeza.Wpf.PropertyBindingArray
            (
                new Wpf.PropertyBinding
                {
                    TargetProperty = Valbeza.Controls.Plots.Contour.View.VisualDataCollection.HeightProperty,
                    Binding = new System.Windows.Data.Binding
                    {
                        Source = this,
                        Path = new System.Windows.PropertyPath(nameof(ActualHeight))
                    }
                },
                new Wpf.PropertyBinding
                {
                    TargetProperty = VisualDataCollection.WidthProperty,
                    Binding = new System.Windows.Data.Binding
                    {
                        Source = this,
                        Path = new System.Windows.PropertyPath(nameof(ActualWidth))
                    }
                }
            );

            InitializeComponent();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // A source that is not a DependencyObject, such as a plain list or null, cannot take
            // bindings, so that side is skipped.
            if (oldValue is DependencyObject)
            {
                _itemsSourceBindings.Clear(oldValue as DependencyObject);
            }
            if (newValue is DependencyObject)
            {
                _itemsSourceBindings.Set(newValue as DependencyObject);
            }
        }
        /// <summary>
        /// One set of binding definitions is reused for whichever source is current.
        /// </summary>
        private readonly Wpf.PropertyBindingArray _itemsSourceBindings;
    }
}
