/*
 * Backs a dialog that sets a worksheet's default unit system and edits the base and derived unit
 * lists of a Custom system. The constructor groups the calculator's unit descriptors by category
 * and by unit system, then seeds the Custom lists from the worksheet or from the current system.
 * BaseDimDataSource and DerivedDimDataSource read and write the lists of whichever system is
 * current, so changing CurrentUnitSystem swaps what the view shows. HandleDialogAction edits the
 * Custom lists through a nested dimension dialog or removes entries in place, and
 * CustomBaseUnitSystem resets Custom to a copy of another system after a discard prompt. Commit
 * writes the Custom lists back to the worksheet and picks its default system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;
using Valbeza.Wpf;
using Spirit.Freemium;

namespace Spirit
{
    public class SystemUnitEditDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Order matters: both unit-system fields must be set before the lists are built, and
        /// BuildDefaultViewLists must fill the per-system dictionaries before BuildCustomViewLists
        /// reads the current and base systems' entries. The source collection of
        /// visualUnitDescriptorTable is expected to be an IDictionary keyed like
        /// calculatorUnitDescriptors.
        /// </summary>
        public SystemUnitEditDialogViewModel(ICollectionView visualUnitDescriptorTable,
                                             IDictionary visualCGSUnitDescriptorTable,
                                             Dictionary<string, UnitDescriptor> calculatorUnitDescriptors,
                                             SpiritMainWindow owner)
        {
            _owner = owner;
            _currentUnitSystem = owner.ActiveDocument.Worksheet.DefaultUnitSystem;
            _customBaseUnitSystem = owner.ActiveDocument.Worksheet.CustomBaseUnitSystem;

            BuildDefaultViewLists(calculatorUnitDescriptors,
                                  visualUnitDescriptorTable.SourceCollection as IDictionary,
                                  visualCGSUnitDescriptorTable);

            // BuildCustomViewLists dereferences its argument, so the active worksheet is expected
            // to be a WorksheetControl here.
            BuildCustomViewLists(owner.ActiveDocument.Worksheet as WorksheetControl);
        }

        #region Public members

        /// <summary>
        /// Derived lists count as equal when their counts match and Custom has no unit missing from
        /// the base system's list, so order is ignored: Custom {A, B} and base {B, A} are equal.
        /// Base lists are compared only by the set difference, with no count check. Both
        /// dictionaries must hold an entry for _customBaseUnitSystem.
        /// </summary>
        private bool IsCustomEqualsBase()
        {
            if (_systemUnitsDerivedDim[UnitSystems.Custom].Count != _systemUnitsDerivedDim[_customBaseUnitSystem].Count)
                return false;

            if (_systemUnitsDerivedDim[UnitSystems.Custom].Except(_systemUnitsDerivedDim[_customBaseUnitSystem]).ToList().Count != 0)
                return false;

            if (_systemUnitsBaseDim[UnitSystems.Custom].Except(_systemUnitsBaseDim[_customBaseUnitSystem]).ToList().Count != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Copies the lists so later edits in a new dialog do not alias what the worksheet stores.
        /// Nothing happens unless the active worksheet is a WorksheetControl.
        /// </summary>
        public void Commit()
        {
            var worksheet = _owner.ActiveDocument.Worksheet as WorksheetControl;

            if (worksheet != null)
            {
                worksheet.CustomBaseUnitDescriptors = new List<UnitDescriptor>(_systemUnitsBaseDim[UnitSystems.Custom]);
                worksheet.CustomDerivedUnitDescriptors = new List<UnitDescriptor>(_systemUnitsDerivedDim[UnitSystems.Custom]);
                worksheet.CustomBaseUnitSystem = _customBaseUnitSystem;

                if (_currentUnitSystem == UnitSystems.Custom)
                {
                    // An unedited Custom system collapses back to the system it was copied from,
                    // so the worksheet gets that system instead of Custom.
                    if (IsCustomEqualsBase())
                    {
                        worksheet.DefaultUnitSystem = _customBaseUnitSystem;
                    }
                    else if (worksheet.DefaultUnitSystem != _currentUnitSystem)
                    {
                        worksheet.DefaultUnitSystem = _currentUnitSystem;
                    }
                    else
                    {
                        // The worksheet is already on Custom, so its default system does not
                        // change; it is told directly that the custom lists changed.
                        worksheet.HandleCustomBaseDerivedUnitsSystemChanged();
                    }
                }
                else
                {
                    worksheet.DefaultUnitSystem = _currentUnitSystem;
                }

                // The document is marked dirty on every commit, whether or not anything was
                // edited.
                _owner.ActiveDocument.IsDirty = true;
            }
        }

        /// <summary>
        /// When the functionality is locked, only the freemium box appears, anchored at obj when it
        /// is a FrameworkElement. Change and insert open a DimensionEditDialog and apply its result
        /// below; removal is done in place and returns early.
        /// </summary>
        public void HandleDialogAction(object obj, DialogAction? action)
        {
            if (!IsFunctionalityEnabled)
            {
                FreemiumAboutBox.Instance.Show(new DisplayFreemiumAboutBoxCommandParameter(
                    obj as FrameworkElement,
                    EnumFunctionalityKey.MateriumFunctionalityUnit),
                    _owner);

                return;
            }

            DimensionEditDialogViewModel viewModel = null;
            List<UnitDescriptor> list;
            int selectedIndex;

            if(action != null)
            switch (action)
            {
                // Only the selected unit's own category is offered, so a replacement stays in the
                // same category; BaseDimSelectedItem must be non-null.
                case DialogAction.BaseChange:
                    viewModel = new DimensionEditDialogViewModel(CustomBaseUnitSystem,
                                                                 action,
                                                                 _categories,
                                                                 new List<string>() { BaseDimSelectedItem.Category },
                                                                 BaseDimSelectedItem.Category,
                                                                 BaseDimSelectedItem);

                    break;

                case DialogAction.DerivedChange:
                    viewModel = new DimensionEditDialogViewModel(CustomBaseUnitSystem,
                                                                 action,
                                                                 _categories,
                                                                 new List<string>() { DerivedDimSelectedItem.Category },
                                                                 DerivedDimSelectedItem.Category,
                                                                 DerivedDimSelectedItem);
                    break;

                // Insert offers only categories not yet used by either list and starts with no
                // category or unit preselected.
                case DialogAction.DerivedInsert:
                    viewModel = new DimensionEditDialogViewModel(CustomBaseUnitSystem,
                                                                 action,
                                                                 _categories,
                                                                 BuildDerivedInsertDataSource(),
                                                                 null,
                                                                 null);
                    break;

                // The list is rebuilt as a new instance so bindings see a new collection; the
                // dictionary is written directly, so the setter's notifications are raised by hand
                // below.
                case DialogAction.DeriveRemove:
                    list = new List<UnitDescriptor>(_systemUnitsDerivedDim[_currentUnitSystem]);
                    list.Remove(DerivedDimSelectedItem);
                    selectedIndex = DerivedDimSelectedIndex;
                    _systemUnitsDerivedDim[_currentUnitSystem] = new List<UnitDescriptor>(list); 

                    OnPropertyChanged(nameof(DerivedDimDataSource));
                    _isCustomDataChanged = true;

                    // Keeps the selection at the same position, clamped to the new end: removing
                    // index 2 of three items leaves two, so the index becomes 1. Removing the only
                    // item gives -1, meaning no selection.
                    if (selectedIndex >= list.Count)
                    {
                        selectedIndex = list.Count - 1;
                    }

                    if (selectedIndex == -1)
                    {
                        // IsChange depends on the derived list being non-empty, which only changes
                        // when the last item is removed.
                        OnPropertyChanged(nameof(IsChange));
                    }

                    DerivedDimSelectedIndex = selectedIndex;

                    OnPropertyChanged(nameof(DerivedDimSelectedIndex));
                    OnPropertyChanged(nameof(IsRemove));
                    OnPropertyChanged(nameof(IsInsert));

                    return;
            }


            // A null dialog result counts as cancel. Insert always marks the data changed, since
            // adding an item is a change even if the nested model does not report one.
            if (ShowDimEditDialog(viewModel))
            {
                if (viewModel.IsCustomDataChanged
                    || action == DialogAction.DerivedInsert)
                {
                    _isCustomDataChanged = true;

                    if (action != null)
                        switch (action)
                        {
                            case DialogAction.BaseChange:
                                list = new List<UnitDescriptor>(BaseDimDataSource);
                                // The edited unit replaces the old one at its position. The
                                // selected index is saved first because assigning a new list to
                                // the bound source resets the list box's selection.
                                list[BaseDimDataSource.IndexOf(BaseDimSelectedItem)] = viewModel.UnitSelectedItem;
                                selectedIndex = BaseDimSelectedIndex;
                                BaseDimDataSource = list;
                                BaseDimSelectedIndex = selectedIndex;
                                OnPropertyChanged(nameof(BaseDimSelectedIndex));

                                break;

                            case DialogAction.DerivedChange:
                                list = new List<UnitDescriptor>(DerivedDimDataSource);
                                list[DerivedDimDataSource.IndexOf(DerivedDimSelectedItem)] = viewModel.UnitSelectedItem;
                                selectedIndex = DerivedDimSelectedIndex;
                                DerivedDimDataSource = list;
                                DerivedDimSelectedIndex = selectedIndex;
                                OnPropertyChanged(nameof(DerivedDimSelectedIndex));
                                break;

                            // The new unit is appended, selected and scrolled into view;
                            // DerivedListBox must have been set by the view. IsInsert is
                            // re-evaluated because the used category may have been the last one
                            // available.
                            case DialogAction.DerivedInsert:
                                var ds = new List<UnitDescriptor>(DerivedDimDataSource);
                                ds.Add(viewModel.UnitSelectedItem);
                                DerivedDimDataSource = ds;
                                DerivedDimSelectedItem = viewModel.UnitSelectedItem;
                                DerivedListBox.ScrollIntoView(DerivedDimSelectedItem);
                                OnPropertyChanged(nameof(IsInsert));
                                break;
                        }
                }
            }
        }

        public static RoutedUICommand RbCustomCommand = new RoutedUICommand();  
        
        /// <summary>
        /// Queried from the functionality service on every read, so it reflects the current license
        /// state.
        /// </summary>
        public bool IsFunctionalityEnabled => FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.MateriumFunctionalityUnit);

        /// <summary>
        /// Text of the warning shown by IsUserDiscardChanges; set by the view.
        /// </summary>
        public string DiscardMessage { get; set; }

        /// <summary>
        /// When locked, raising CurrentUnitSystem without changing it lets the bound radio button
        /// fall back to the system actually selected.
        /// </summary>
        public void HandleRbCustomClicked(FrameworkElement fe)
        {
            if (!IsFunctionalityEnabled)
            {
                FreemiumAboutBox.Instance.Show(new DisplayFreemiumAboutBoxCommandParameter(fe, EnumFunctionalityKey.MateriumFunctionalityUnit),
                    _owner);

                OnPropertyChanged(nameof(CurrentUnitSystem));

                return;
            }

            CurrentUnitSystem = UnitSystems.Custom;
        }

        /// <summary>
        /// Keeps categories used by neither list that have at least one unit not excluded from the
        /// custom base system. Example: with categories Length, Mass and Force, base holding Length
        /// and derived holding Mass, Force is kept if any Force unit has no exclusion list or one
        /// lacking the base system. Rebuilt on every call, including each read of IsInsert.
        /// </summary>
        private List<string> BuildDerivedInsertDataSource()
        {
            var exceptCats = _categories.Keys.Except(DerivedDimDataSource.Select(s => s.Category))
                                             .Except(BaseDimDataSource.Select(s => s.Category));

            List<string> cats = new List<string>();

            foreach (var c in exceptCats)
            {
                if (_categories[c].FindAll(
                   s =>
                       s.ExcludeUnitSystems == null || !s.ExcludeUnitSystems.Contains(_customBaseUnitSystem)).Count > 0)
                {
                    cats.Add(c);
                }
            }

            return new List<string>(cats);
        }

        /// <summary>
        /// For each calculator unit, the visual descriptor in visualCgaUnitDescriptorTable takes
        /// precedence over the general table. Functions and units with no visual descriptor are
        /// skipped. Category and display name are written onto the shared UnitDescriptor instances
        /// themselves.
        /// </summary>
        private void BuildDefaultViewLists(Dictionary<string, UnitDescriptor> calculatorUnitDescriptors,
                                           IDictionary visualUnitDescriptorTable,
                                           IDictionary visualCgaUnitDescriptorTable)
        {
            foreach (KeyValuePair<string, UnitDescriptor> kvp in calculatorUnitDescriptors)
            {
                VisualUnitDescriptor vud = null;

                if (visualCgaUnitDescriptorTable.Contains(kvp.Key))
                {
                    vud = (VisualUnitDescriptor)visualCgaUnitDescriptorTable[kvp.Key];
                }
                else if (visualUnitDescriptorTable.Contains(kvp.Key))
                {
                    vud = (VisualUnitDescriptor)visualUnitDescriptorTable[kvp.Key];
                }

                UnitDescriptor ud = kvp.Value;

                if(!ud.IsFunction && vud != null)
                { 
                    ud.Category = vud.Category;
                    ud.DisplayName = vud.DisplayName;

                    if (!_categories.ContainsKey(vud.Category))
                    {
                        _categories.Add(vud.Category, new List<UnitDescriptor>() { ud });
                    }
                    else
                    {
                        _categories[vud.Category].Add(ud);
                    }

                    // A unit is added to the base list of every system in its BaseDimensions, at
                    // most once per system thanks to the Contains check; derived lists follow the
                    // same rule below.
                    if (ud.BaseDimensions != null)
                    {
                        foreach (UnitSystems us in ud.BaseDimensions)
                        {
                            if (!_systemUnitsBaseDim.ContainsKey(us))
                            {
                                _systemUnitsBaseDim.Add(us, new List<UnitDescriptor>() { ud });
                            }
                            else if (!_systemUnitsBaseDim[us].Contains(ud))
                            {
                                _systemUnitsBaseDim[us].Add(ud);
                            }
                        }
                    }

                    if (ud.DerivedDimensions != null)
                    {
                        foreach (UnitSystems us in ud.DerivedDimensions)
                        {
                            if (!_systemUnitsDerivedDim.ContainsKey(us))
                            {
                                _systemUnitsDerivedDim.Add(us, new List<UnitDescriptor>() { ud });
                            }
                            else if (!_systemUnitsDerivedDim[us].Contains(ud))
                            {
                                _systemUnitsDerivedDim[us].Add(ud);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A saved Custom base list means a custom system already exists; a missing derived list
        /// becomes empty. Custom data starts as changed whenever it differs from its base, so a
        /// later base switch asks before discarding it.
        /// </summary>
        private void BuildCustomViewLists(WorksheetControl worksheet)
        {
            if (worksheet.CustomBaseUnitDescriptors != null)
            {
                _systemUnitsBaseDim.Add(UnitSystems.Custom, new List<UnitDescriptor>(worksheet.CustomBaseUnitDescriptors));
                _systemUnitsDerivedDim.Add(UnitSystems.Custom, new List<UnitDescriptor>(worksheet.CustomDerivedUnitDescriptors ?? new List<UnitDescriptor>()));
                _isCustomDataChanged = !IsCustomEqualsBase();
            }
            else
            {
                // Without saved data, Custom starts as a copy of the current system's lists, which
                // must exist in both dictionaries.
                _systemUnitsBaseDim.Add(UnitSystems.Custom, new List<UnitDescriptor>(_systemUnitsBaseDim[_currentUnitSystem]));
                _systemUnitsDerivedDim.Add(UnitSystems.Custom, new List<UnitDescriptor>(_systemUnitsDerivedDim[_currentUnitSystem]));
            }
        }

        /// <summary>
        /// Copies rather than shares the lists so edits to Custom never modify the built-in
        /// system's lists.
        /// </summary>
        private void CustomBaseChange(UnitSystems newUnitSystem)
        {
            _systemUnitsBaseDim[UnitSystems.Custom] = new List<UnitDescriptor>(_systemUnitsBaseDim[newUnitSystem]);
            _systemUnitsDerivedDim[UnitSystems.Custom] = new List<UnitDescriptor>(_systemUnitsDerivedDim[newUnitSystem]);
        }

        public UnitSystems CustomBaseUnitSystem
        {
            get { return _customBaseUnitSystem; }
            // If the user keeps the edits, the value is ignored. Otherwise Custom is copied from
            // the new system before the field changes, and the changed flag is cleared because
            // Custom now matches its base.
            set
            {
                if (IsUserDiscardChanges())
                {
                    CustomBaseChange(value);
                    _customBaseUnitSystem = value;
                    _isCustomDataChanged = false;
                    OnPropertyChanged(nameof(BaseDimDataSource));
                    OnPropertyChanged(nameof(DerivedDimDataSource));
                    OnPropertyChanged(nameof(IsChange));
                    OnPropertyChanged(nameof(IsInsert));
                }
            }
        }

        /// <summary>
        /// Opens the dimension editor modally over the main window; closing it without a dialog
        /// result counts as cancel.
        /// </summary>
        public bool ShowDimEditDialog(DimensionEditDialogViewModel vm)
        {
            var dim = new DimensionsEditDialog(vm) { Owner = _owner };
            return dim.ShowDialog() ?? false;
        }

        /// <summary>
        /// No prompt when Custom is unedited. Otherwise returns true only when the manager's result
        /// is 0, the position of "Yes" in buttons.
        /// </summary>
        private bool IsUserDiscardChanges()
        {
            if (!_isCustomDataChanged)
                return true;

            string[] buttons = { "Yes", "No" };
            var functionYes = "Yes";
            var functionNo = "No";

            return _owner.MessageBoxManager.ShowQuestionWithOptions(_owner, DiscardMessage, WpfUtils.ApplicationFullName,
                                                   MessageBoxImage.Warning, null, buttons,
                                                   functionYes, functionNo) == 0;
        }

        /// <summary>
        /// Set by the view so an inserted unit can be scrolled into view.
        /// </summary>
        public ListBox DerivedListBox { get; set; }

        public bool IsCustom => _currentUnitSystem == UnitSystems.Custom;

        /// <summary>
        /// Custom editing controls are enabled only for the Custom system and an unlocked
        /// functionality.
        /// </summary>
        public bool IsCustomExpress
        {
            get
            {
                return IsCustom && IsFunctionalityEnabled;
            }
        }

        /// <summary>
        /// True only in Custom while some category can still be inserted.
        /// </summary>
        public bool IsInsert => IsCustom && BuildDerivedInsertDataSource().Count > 0;

        public bool IsRemove => IsCustom && DerivedDimSelectedItem != null;

        public bool IsChange  => IsCustom && DerivedDimDataSource.Count != 0;

        public void HandlePostCustomBaseOnSelectionChanged(ComboBox comboBox)
        {
            comboBox.SelectedValue = comboBox.SelectedItem;
        }

        public UnitDescriptor BaseDimSelectedItem
        {
            get;
            set;
        }

        /// <summary>
        /// Neither index raises change notifications when set, so code that assigns them raises
        /// OnPropertyChanged itself.
        /// </summary>
        public int BaseDimSelectedIndex { get; set; }

        public int DerivedDimSelectedIndex { get; set; }

        private UnitDescriptor _derivedDimSelectedItem;

        /// <summary>
        /// Raising IsRemove here enables or disables removal as the selection changes.
        /// </summary>
        public UnitDescriptor DerivedDimSelectedItem
        {
            get { return _derivedDimSelectedItem; }
            set
            {
                _derivedDimSelectedItem = value;
                OnPropertyChanged(nameof(IsRemove));
                OnPropertyChanged(nameof(DerivedDimSelectedItem));
            }
        }

        /// <summary>
        /// Reads and replaces the entry of the current system, so with a built-in system selected
        /// the view shows that system's lists.
        /// </summary>
        public List<UnitDescriptor> BaseDimDataSource
        {
            get { return _systemUnitsBaseDim[_currentUnitSystem]; }
            set
            {
                _systemUnitsBaseDim[_currentUnitSystem] = value;
                OnPropertyChanged(nameof(BaseDimDataSource));
            }
        }


        public List<UnitDescriptor> DerivedDimDataSource
        {
            get { return _systemUnitsDerivedDim[_currentUnitSystem]; }
            set
            {
                // IsChange is raised too because it depends on whether this list is empty.
                _systemUnitsDerivedDim[_currentUnitSystem] = value;
                OnPropertyChanged(nameof(DerivedDimDataSource));
                OnPropertyChanged(nameof(IsChange));
            }
        }

        /// <summary>
        /// Every list and flag depends on the current system, so all of them are refreshed; the
        /// value is not validated.
        /// </summary>
        public UnitSystems CurrentUnitSystem
        {
            get
            {
                return _currentUnitSystem;
            }

            set
            {
                _currentUnitSystem = value;
                OnPropertyChanged(nameof(CurrentUnitSystem));
                OnPropertyChanged(nameof(BaseDimDataSource));
                OnPropertyChanged(nameof(DerivedDimDataSource));
                OnPropertyChanged(nameof(IsCustom));
                OnPropertyChanged(nameof(IsCustomExpress));
                OnPropertyChanged(nameof(IsChange));
                OnPropertyChanged(nameof(IsRemove));
                OnPropertyChanged(nameof(IsInsert));
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Either Custom or a built-in system whose lists are shown.
        /// </summary>
        private UnitSystems _currentUnitSystem;
        /// <summary>
        /// The system Custom was last copied from; Commit falls back to it when Custom is unedited.
        /// </summary>
        private UnitSystems _customBaseUnitSystem;
        private SpiritMainWindow _owner;
        /// <summary>
        /// Whether Custom has been edited since its last reset from a base; drives the discard
        /// prompt.
        /// </summary>
        private bool _isCustomDataChanged;

        /// <summary>
        /// Category name to the units in that category, used for insert choices and the dimension
        /// editor.
        /// </summary>
        private Dictionary<string, List<UnitDescriptor>> _categories = new Dictionary<string, List<UnitDescriptor>>();
        /// <summary>
        /// Per-system base lists, including the Custom entry added by BuildCustomViewLists;
        /// _systemUnitsDerivedDim holds the derived lists the same way.
        /// </summary>
        private Dictionary<UnitSystems, List<UnitDescriptor>> _systemUnitsBaseDim = new Dictionary<UnitSystems, List<UnitDescriptor>>();
        private Dictionary<UnitSystems, List<UnitDescriptor>> _systemUnitsDerivedDim = new Dictionary<UnitSystems, List<UnitDescriptor>>();
        #endregion
    }
}
