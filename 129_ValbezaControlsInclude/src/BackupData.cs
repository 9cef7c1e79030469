using Valbeza.Controls.Core;
using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Include

{
    /// <summary>
    /// Holds the embedded content's regions, cache flags, errors, warnings and calculation settings
    /// so they can be kept and put back together.
    /// </summary>
    public class BackupData
    {
        // Flag indicating whether the original file was missing and cache was used
        public bool originalMissingCacheUsed { get; set; } = false;

        // Indicates if avoiding a circular inclusion
        public bool circularInclusion { get; set; } = false;

        // List of regions
        public RegionsList regions { get; set; } = null!;

        // Flag indicating whether regions are loaded
        public bool regionsLoaded { get; set; } = false;

        // Last saved date and file path
        public DateTime lastSavedDate { get; set; }

        public string lastSavedFilePath { get; set; } = null!;

        // Cache status
        public bool cacheValid { get; set; }

        public bool cacheCorrupted { get; set; } = false;

        // Lists for errors and warnings
        public ErrorsList errorsList { get; set; } = null!;

        public WarningsList warningsList { get; set; } = null!;

        // Included file calculation variables and options
        public CalculationVariables? includedFileCalculationVariables { get; set; } = null!;

        public CalculationOptions includedFileCalculationOptions { get; set; } = null!;
      
    }
    public class RegionsList : List<System.Windows.UIElement>
    {
        public RegionsList() : base() { }

        public RegionsList(IEnumerable<System.Windows.UIElement> collection) : base(collection) { }

    }
    // Undo for changing the path of the Included File
    internal class IncludeWorksheetFilePathChange : Undo.IUndoableCommand
    {
        private IncludeWorksheetControl _control;
        private string _newText;
        private string _oldText;
        private int _index;
        private bool _cacheValid;
        private bool _regionsLoaded;
        public IncludeWorksheetFilePathChange(IncludeWorksheetControl control, string newText)
        {
            this._control = control;
            this._newText = newText;
            // The caret index, text, cache state and region state are captured at construction,
            // before Do changes the text, so Undo can restore the state from before the change.
            this._index = this._control.CaretIndex;
            this._oldText = this._control.Text;
            this._cacheValid = this._control.CacheValid;
            this._regionsLoaded = this._control.RegionsLoaded;
        }
        public bool Do()
        {
            this._control.Text = _newText;
            return true;
        }
        public void Undo()
        {
            // If the old path is not the last loaded one and regions are loaded, reset the regions.
            bool reset = !_control.IsLastLoadedPath(_oldText) && _control.RegionsLoaded;

            _control.CaretIndex = _index;
            if (reset) // No Retained Cache
                _control.Reset();
            else // Restore Cache
            {
                _control.CacheValid = this._cacheValid;
                _control.RegionsLoaded = this._regionsLoaded;
            }
            // Text is restored last, after the cache flags or the reset, so any reaction to the
            // text change sees the restored state.
            _control.Text = _oldText;
        }
        public void Redo()
        {
            // Redo reapplies the same new text captured at construction; nothing recorded for Undo
            // is refreshed here.
            this.Do();
        }
        public string Name
        {
            get { return "Change IncludeFilePath"; }
        }
    }
    public interface IErrorWarningOwner
    {
        ErrorWarningHandler? ErrorWarningHandler { get; }
    }
}
