/*
 * Temporarily forces a DWORD value under a current-user registry key to a wanted number, then
 * undoes that change. The constructor records whether the value existed and what it held, and
 * writes the wanted number. OnFinalize must be called afterwards to delete a value the constructor
 * created or to write back the original. Exceptions in either step are caught and ignored.
 */
using System;
using Microsoft.Win32;
using RegistryValueKind = Microsoft.Win32.RegistryValueKind;

namespace ConverterLoader
{
    class Mc15RegistryKeysChanger
    {
        private readonly string _keyName;
        private readonly string _valueName;
        private readonly int _wantedValue;
        private int _originalValue;
        /// <summary>
        /// Set only when the key opens and the value is present, and read by OnFinalize to choose
        /// between deleting and restoring.
        /// </summary>
        private bool _wasExists;

        public Mc15RegistryKeysChanger(string keyName, string valueName, int wantedValue)
        {
            _keyName = keyName;
            _valueName = valueName;
            _wantedValue = wantedValue;
            _wasExists = false;
            OnInitialize();
        }

        private void OnInitialize()
        {
            try
            {
                RegistryKey key=Registry.CurrentUser.OpenSubKey(_keyName,true);
                if (key != null)
                {
                    _wasExists = !(key.GetValue(_valueName)==null);
                    if (_wasExists)
                    {
                        // The cast throws if the stored value is not an int, and the catch below
                        // absorbs it.
                        _originalValue = (int) key.GetValue(_valueName);
                        if (_originalValue!=_wantedValue)
                        {
                            key.SetValue( _valueName,_wantedValue,RegistryValueKind.DWord);
                        }
                    }
                    else
                    {
                        _originalValue = _wantedValue; 
                        key.SetValue(_valueName, _wantedValue, RegistryValueKind.DWord);
                    }
                    key.Close();
                }
            }
            catch (Exception)
            {
                

            } }


        public void OnFinalize()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(_keyName, true);
                if (key != null)
                {
                    if (!_wasExists)
                    {
                        // Passing false means no exception is thrown if the value is already gone.
                        key.DeleteValue(_valueName,false);  
                    }
                    else
                    { if (_originalValue!=_wantedValue)
                        key.SetValue(_valueName, _originalValue, RegistryValueKind.DWord);    
                    }
                    key.Close();
                }
            }
            catch (Exception)
            {


            }
        }
    }
}
