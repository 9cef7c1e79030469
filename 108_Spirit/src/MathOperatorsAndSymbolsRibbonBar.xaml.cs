/*
 * Code-behind for a ribbon bar of operators and symbols. The constructor fills the symbol gallery
 * in code, with one key/value pair per letter. Three filter handlers split a shared operator list
 * by category key: programming operators, everything outside programming, and symbolics.
 * CompositSymbolDescriptorCollection chains several descriptor tables into one sequence for
 * binding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls;

namespace Spirit
{
    /// <summary>
    /// MathOperatorsAndSymbolsRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathOperatorsAndSymbolsRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        public MathOperatorsAndSymbolsRibbonBar()
        {
            // This must run before the assignment below, because it creates
            // operatorsAndSymbolsSymbols.
            InitializeComponent();
            // The symbols are the Greek letters (those Ctrl+G makes of Latin ones), each inserted
            // as an identifier.
            operatorsAndSymbolsSymbols.ItemsSource = "αβγδεζηθικλμνξοπρστυφχψωΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩ"
                .Select(letter => new KeyValuePair<string, SymbolDescriptor>(letter.ToString(), new VisualIdDescriptor { SymbolicRepresentation = letter.ToString() }))
                .ToList();
        }

        /// <summary>
        /// This is the complement of the next handler: it excludes the programming category key
        /// instead of selecting it.
        /// </summary>
        private void FilterNonProgrammingOperators(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterExcludingCategoryKey(e, "ProgrammingCategory");
        }

        private void FilterProgrammingOperators(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "ProgrammingCategory");
        }

        private void FilterSymbolicOperators(object sender, FilterEventArgs e)
        {
            SymbolDescriptorFilter.FilterByCategoryKey(e, "SymbolicsCategory");
        }

    }

    /// <summary>
    /// Used to provide a composit list of symbol collections to the UI.
    /// </summary>
    class CompositSymbolDescriptorCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// The property is settable; if it is set to null, enumerating throws
        /// NullReferenceException.
        /// </summary>
        public System.Collections.ObjectModel.Collection<VisualDescriptorTableBase> Collections { get; set; }

        public CompositSymbolDescriptorCollection()
        {
            Collections = new System.Collections.ObjectModel.Collection<VisualDescriptorTableBase>();
        }

        /// <summary>
        /// Yields the items of each table in turn, in collection order, as enumeration proceeds, so
        /// each enumeration reads the tables' current contents.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (VisualDescriptorTableBase c in Collections)
            {
                foreach (object d in c)
                {
                    yield return d;
                }
            }
        }
    }
}
