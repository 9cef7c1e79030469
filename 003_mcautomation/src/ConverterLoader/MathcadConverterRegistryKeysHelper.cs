using System;
using Microsoft.Win32;

namespace ConverterLoader
{
    /// <summary>
    /// Change an existing user setting to ensure that a foreign converter
    /// can do its job.
    /// The abstaract key and value should be shown by key and value param
    /// if the key  or value not exists the helper will try to add it on initializing 
    /// and restore in on finilization.   
    /// The user can manually remove the key or value. In this case the helper
    /// will not try to restore it on finilization.
    /// </summary>
    internal class MathcadConverterRegistryKeysHelper
    {
        private readonly string _keyName;
        private readonly string _valueName;

        private readonly int _wantedValue;
        private int _originalValue;

        private bool _wasExists;

        /// <summary>
        /// .ctor(s)
        /// </summary>
        /// 
        public MathcadConverterRegistryKeysHelper(string keyName, string valueName, int wantedValue)
        {
            this._keyName = keyName;
            this._valueName = valueName;
            this._wantedValue = wantedValue;
            this._wasExists = false;

            OnInitialize();
        }

        /// <summary>
        /// On initialize change an existing user setting to ensure that 
        /// a foreign converter can do its job.
        /// </summary>
        private void OnInitialize()
        {
            try
            {
                RegistryKey selectedKey = Registry.CurrentUser.OpenSubKey(_keyName, true);

                if (selectedKey != null)
                {
                    // Value presence decides restoration; a missing key means nothing is changed
                    // now or restored later.
                    _wasExists = (selectedKey.GetValue(_valueName) != null) ? true : false;

                    if (_wasExists)
                    {
                        // The cast assumes a DWORD; a value of another type throws, is swallowed,
                        // and leaves the setting unchanged.
                        _originalValue = (int)selectedKey.GetValue(_valueName);
                        if (_originalValue != this._wantedValue)
                        {
                            selectedKey.SetValue(_valueName, this._wantedValue, RegistryValueKind.DWord);
                        }
                    }
                    // If we have deleted the value manually we ought to restore it again before finalization!
                    else
                    {
                        // Treated as unchanged so OnFinalize deletes the value instead of writing
                        // it back.
                        _originalValue = this._wantedValue;

                        selectedKey.SetValue(_valueName, this._wantedValue, RegistryValueKind.DWord);
                    }

                    selectedKey.Close();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// On finalize restore security value value from the setting file 
        /// from register.
        /// </summary>
        public void OnFinalize()
        {
            try
            {
                RegistryKey selectedKey = Registry.CurrentUser.OpenSubKey(_keyName, true);

                if (selectedKey != null)
                {
                    // if it was not exists remove it
                    if (!_wasExists)
                    {
                        // The false argument avoids an exception when the value has already been
                        // removed.
                        selectedKey.DeleteValue(_valueName, false);
                    }
                    else
                    {
                        // Writes back only when the original differed, leaving the value untouched
                        // when it was already the wanted level.
                        if (_originalValue != this._wantedValue)
                        {
                            selectedKey.SetValue(_valueName, this._originalValue, RegistryValueKind.DWord);
                        }
                    }

                    selectedKey.Close();
                }
            }
            catch (Exception) { }
        }
    }
}
