/*
 * Code-behind for a ribbon bar that shows math functions in separate category groups. Each private
 * handler takes the FilterEventArgs that WPF's CollectionViewSource Filter event passes for one
 * item. It hands that argument, with a fixed category key, to
 * SymbolDescriptorFilter.FilterByCategoryKey, so one shared symbol list can back several category
 * views. The handlers keep no state and differ only in the key they pass.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls;

namespace Spirit
{
    /// <summary>
    /// MathFunctionsRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathFunctionsRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        /// <summary>
        /// InitializeComponent must run before any named element from the markup is used.
        /// </summary>
        public MathFunctionsRibbonBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called once for each item of the view being filtered; whether the item is accepted is
        /// left to FilterByCategoryKey, here with the Bessel key.
        /// </summary>
        private void BesselFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "BesselCategoryForFunctions");
        }

        /// <summary>
        /// Curve fitting and smoothing share one key, so both appear in a single group.
        /// </summary>
        private void CurveFittingFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "CurveFittingAndSmoothingCategoryForFunctions");
        }

        private void DataAnalysisFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "DataAnalysisCategoryForFunctions");
        }

        private void DesignOfExperimentsFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "DesignOfExperimentsCategoryForFunctions");
        }

        private void DifferentialEquationsFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "DifferentialEquationsCategoryForFunctions");
        }

        private void FileAccessFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "FileAccessCategoryForFunctions");
        }

        private void ImageProcessingFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "ImageProcessingCategoryForFunctions");
        }

        /// <summary>
        /// The handler name is shorter than its key: this group uses the probability distribution
        /// category.
        /// </summary>
        private void ProbabilityFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "ProbabilityDistributionCategoryForFunctions");
        }

        private void SignalProcessingFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "SignalProcessingCategoryForFunctions");
        }

        /// <summary>
        /// Solving functions have their own key, separate from the differential equations group
        /// above.
        /// </summary>
        private void SolvingFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "SolvingCategoryForFunctions");
        }

        private void StatisticsFunctions(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "StatisticsCategoryForFunctions");
        }

        private void VectorAndMatrixFunctions(object sender, FilterEventArgs e)
        {
            // Unlike the keys above, this one has no ForFunctions suffix; it is passed exactly as
            // written.
            SymbolDescriptorFilter.FilterByCategoryKey(e, "VectorAndMatrixCategory");
        }
    }
}
