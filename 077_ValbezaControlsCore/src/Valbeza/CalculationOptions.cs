using System;
using System.Windows;
using Valbeza.Calculation.Core;

namespace Valbeza
{
    /// <summary>
    /// The calculation options of a worksheet: automatic recalculation and the options handed to
    /// the engine (comparison, string origin, singularity checking, units in symbolics, worker
    /// threads, symbolic result size, radix mode). Those the engine reads are dependency
    /// properties, so the application can bind them to its own settings.
    /// </summary>
    public class CalculationOptions : DependencyObject
    {
        private static readonly Type _typeOfThis = typeof(CalculationOptions);

        public static readonly DependencyProperty StrictComparisionsProperty = DependencyProperty.Register(
            "StrictComparisions", typeof(bool), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.StrictComparisions));

        public static readonly DependencyProperty StringsIndexedFromOriginProperty = DependencyProperty.Register(
            "StringsIndexedFromOrigin", typeof(bool), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.StringsIndexedFromOrigin));

        public static readonly DependencyProperty StrictSingularityCheckingProperty = DependencyProperty.Register(
            "StrictSingularityChecking", typeof(bool), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.StrictSingularityChecking));

        public static readonly DependencyProperty UnitsAndConstantsInSymbolicsProperty = DependencyProperty.Register(
            "UnitsAndConstantsInSymbolics", typeof(bool), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.UnitsAndConstantsInSymbolics));

        public static readonly DependencyProperty NumberOfWorkerThreadsProperty = DependencyProperty.Register(
            "NumberOfWorkerThreads", typeof(int), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.NumberOfWorkerThreads));

        public static readonly DependencyProperty SymbolicResultMaximumSizeProperty = DependencyProperty.Register(
            "SymbolicResultMaximumSize", typeof(int), _typeOfThis, new PropertyMetadata(CalculationOptionDefaults.SymbolicResultMaximumSize));

        /// <summary>
        /// The engine's names of the options, handed with the new value to CalculationOptionChanged.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<DependencyProperty, string> EngineOptionNames =
            new System.Collections.Generic.Dictionary<DependencyProperty, string>
            {
                { StrictComparisionsProperty, "strict_comparisons" },
                { StringsIndexedFromOriginProperty, "strings_indexed_from_origin" },
                { StrictSingularityCheckingProperty, "strict_singularity_checking" },
                { UnitsAndConstantsInSymbolicsProperty, "units_and_constants_in_symbolics" },
                { NumberOfWorkerThreadsProperty, "number_of_threads" },
                { SymbolicResultMaximumSizeProperty, "symbolic_result_maximum_size" }
            };

        /// <summary>
        /// Raised with the engine's name of an option and its new value when an option the engine
        /// reads changes.
        /// </summary>
        public event Delegate2<string, object> CalculationOptionChanged;

        /// <summary>
        /// Raised with "bin_oct_hex_mode" and the new value when BinOctHexMode changes.
        /// </summary>
        public event Delegate2<string, object> BinOctHexModeOptionChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (EngineOptionNames.TryGetValue(e.Property, out var name))
                CalculationOptionChanged?.Invoke(name, e.NewValue);
        }

        public bool IsAutoCalcOn { get; set; } = true;

        public bool StrictComparisions
        {
            get { return (bool)GetValue(StrictComparisionsProperty); }
            set { SetValue(StrictComparisionsProperty, value); }
        }

        public bool StringsIndexedFromOrigin
        {
            get { return (bool)GetValue(StringsIndexedFromOriginProperty); }
            set { SetValue(StringsIndexedFromOriginProperty, value); }
        }

        public bool StrictSingularityChecking
        {
            get { return (bool)GetValue(StrictSingularityCheckingProperty); }
            set { SetValue(StrictSingularityCheckingProperty, value); }
        }

        public bool UnitsAndConstantsInSymbolics
        {
            get { return (bool)GetValue(UnitsAndConstantsInSymbolicsProperty); }
            set { SetValue(UnitsAndConstantsInSymbolicsProperty, value); }
        }

        public int NumberOfWorkerThreads
        {
            get { return (int)GetValue(NumberOfWorkerThreadsProperty); }
            set { SetValue(NumberOfWorkerThreadsProperty, value); }
        }

        public int SymbolicResultMaximumSize
        {
            get { return (int)GetValue(SymbolicResultMaximumSizeProperty); }
            set { SetValue(SymbolicResultMaximumSizeProperty, value); }
        }

        /// <summary>
        /// The name of the symbolic engine the worksheet asks for; null for the default one.
        /// </summary>
        public string SymbolicEngineType { get; set; }

        /// <summary>
        /// True when the symbolic engine the worksheet asked for was replaced by another one.
        /// </summary>
        public bool EngineTypeAutoCorrected { get; set; }

        public bool BinOctHexMode
        {
            get { return _binOctHexMode; }
            set
            {
                if (_binOctHexMode == value)
                    return;
                _binOctHexMode = value;
                BinOctHexModeOptionChanged?.Invoke("bin_oct_hex_mode", value);
            }
        }

        private bool _binOctHexMode = CalculationOptionDefaults.BinOctHexMode;

        public bool RestrictedMode { get; set; } = CalculationOptionDefaults.RestrictedMode;
    }
}
