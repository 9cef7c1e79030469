using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for MathFormatWithDebugTab.xaml
    /// </summary>
    public partial class MathFormatWithDebugTab : RibbonTab
    {
        /// <summary>
        /// The debug bar is not added here, so this tab only shows the bars declared in the XAML.
        /// </summary>
        public MathFormatWithDebugTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Add the debug bar if one is selected.  Need this wrapper because you can't use compiler
        /// directives in XAML.
        /// </summary>
        [ Conditional("EQUATION_WRAPPING_DEBUG") ]
        private void AddDebugBar()
        {
            _barsPannel.Children.Add(new MultiLineBinaryLinearNodeDebugFormat());
        }
    }
}
