using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// Dialog helper that encapsulates all needed policy details to run the dimension edit dialog
    /// </summary>
    public class DimensionEditDialogViewModel : ViewModelBase
    {
        private readonly Dictionary<string, List<UnitDescriptor>> _categories;
        private readonly List<string> _dimensionDataSource;

        private bool _isCustomDataChanged;
        private string _dimensionSelectedItem;
        private UnitDescriptor _unitSelectedItem;
        private UnitSystems _unitSystem;

        public DimensionEditDialogViewModel(UnitSystems unitSystem,
            DialogAction? action,
            Dictionary<string, List<UnitDescriptor>> categories,
            List<string> dimensionDataSource,
            string dimensionSelectedItem,
            UnitDescriptor unitSelectedItem)
        {
            _categories = categories;
            Action = action;
            _unitSystem = unitSystem;

            // dimensions
            _dimensionDataSource = dimensionDataSource;

            // Falls back to the first dimension; with an empty list the selection stays null.
            _dimensionSelectedItem = dimensionSelectedItem ?? (_dimensionDataSource.Count > 0 ? _dimensionDataSource[0] : null);
            // UnitDataSource depends on the dimension chosen above, so this must follow it. It
            // throws when the dimension is null or absent from the categories, or when every unit
            // in it is excluded.
            _unitSelectedItem = unitSelectedItem ?? UnitDataSource[0];
        }

        /// <summary>
        /// DataSource for Dimension ListBox
        /// </summary>
        public List<string> DimensionDataSource
        {
            get { return _dimensionDataSource; }
        }

        /// <summary>
        /// DataSource for Unit ListBox
        /// </summary>
        public List<UnitDescriptor> UnitDataSource
        {
            get
            {
                // Builds a new filtered list on each read, dropping units excluded for the current
                // unit system; a unit with no exclusion list is always kept.
                return _categories[_dimensionSelectedItem].FindAll(s => s.ExcludeUnitSystems == null ||
                    !s.ExcludeUnitSystems.Contains(_unitSystem));
            }
        }

        /// <summary>
        /// What state is this in?
        /// Choose a derived unit? (DerivedInsert)
        /// Or are we editing a dimension?
        /// </summary>
        public DialogAction? Action { get; set; }

        /// <summary>
        /// Is the Dimensions listbox enabled
        /// </summary>
        public bool IsDimensionEnabled
        {
            // The dimension can be changed only when inserting a derived unit; when editing, it
            // stays fixed.
            get { return Action == DialogAction.DerivedInsert; }
        }

        public string DimensionSelectedItem
        {
            get { return _dimensionSelectedItem; }
            set
            {
                // Null is ignored, so a ListBox clearing its selection does not lose the chosen
                // dimension.
                if (value != null)
                {
                    _dimensionSelectedItem = value;
                    // Refreshing UnitDataSource gives the unit list a new list for the new
                    // dimension.
                    OnPropertyChanged("UnitSelectedItem");
                    OnPropertyChanged("UnitDataSource");
                }
            }
        }

        public UnitDescriptor UnitSelectedItem
        {
            get { return _unitSelectedItem; }
            set
            {
                _unitSelectedItem = value;
                // Any assignment, including one made by the binding, marks the data as changed
                // even if the value is the same.
                _isCustomDataChanged = true;
            }
        }

        /// <summary>
        /// returns whether the dimension set by the user is different from the one presently on the custom
        /// page in the SystemUnitEditDialog
        /// </summary>
        public bool IsCustomDataChanged
        {
            get { return _isCustomDataChanged; }
        }

        public void HandlePostDimensionChanged(ListBox listBox)
        {
            if (listBox.SelectedIndex == -1)
            {
                // Puts back the remembered dimension when the ListBox loses its selection; the
                // setter above ignores the null.
                listBox.SelectedIndex = DimensionDataSource.IndexOf(DimensionSelectedItem);
            }
        }
    }
}
