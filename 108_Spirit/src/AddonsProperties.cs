/*
 * Reads addon configuration from the registry: which addon paths to load, whether loading is off
 * for this kind of process, and a stored places-connection status. GetAddonsProperties first
 * checks the LoadAddonsOnDemand value, then, for each row of _addonRegKeyProperties, reads a value
 * named by the ID plus "_Addon_Path" under the addons key of the listed hive. Most registry
 * failures are swallowed, so callers get defaults (no addons, status false) instead of exceptions.
 * The class also holds the command IDs and dialog types that AddonsCollection and AddonsControls
 * use, plus a menu text read once from application resources.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows;
using System;


namespace Spirit
{
    // this class passes data about addons loaded
    internal static class AddonsProperties
    {
        /// <summary>
        /// Pairs the path read from the registry with the ID it was read for; AddonsCollection
        /// passes the ID to the Addon constructor and the path to LoadAddon.
        /// </summary>
        public struct AddonsData
        {
            private readonly string _path;
            private readonly string _id;

            public AddonsData(string path, string id)
            {
                _path = path;
                _id = id;
            }

            public string Path
            {
                get { return _path; }
            }

            public string ID
            {
                get { return _id; }
            }
        }

        /// <summary>
        /// Passed as an int to the addon's default-directory call; DontCare is used when checking
        /// the CWD rather than preparing a dialog.
        /// </summary>
        public enum FileDlgType
        {
            DontCare = 0,       // (0)
            Open = 1,           // (0x00000001)
            Save = 2,           // (0x00000002)
        };

        /// <summary>
        /// These numbers are what reach the addon's command and update calls, so a command handled
        /// here must carry the same value the addon expects.
        /// </summary>
        public enum AddonMenuItemCommandId
        {
            Open = 34000,						// "File Open"
            SaveToWorkspace = 34001,		    // "Save to PTC Workspace"
		
            CheckInAuto = 34002,		        // "Check In"
            CheckInCustom = 34003,
            CheckOut = 34004,
            ReviseCheckOut = 34005,
            UndoCheckOut = 34006,
            UpdateActiveModels = 34007,
            UpdateAllModels = 34008,
            AccessWorkgroupManager = 34009,	    // "Workgroup Manager"
            AccessServerManagerWc = 34010,	    // "Server Manager" WC command
            AccessEventManager = 34011,	        // "Event Manager"
            AccessHelp = 34012,					// "Help"
            AccessServerManagerWpp = 34100,	    // "Server Manager" WPP command(no main menu)
        };

        public const string CmdNameOpenFromWc = "OpenFromWC";

        public const string IdWwgmAddon = "WWGM"; // Workgroup Manager Addons ID 

        /// <summary>
        /// Computed once, when the class is first used; it ends up empty or null if the resource
        /// dictionary cannot be built or has no string under the key.
        /// </summary>
        public static readonly string cmdTextOpenFromWC = ReadOpenFromWcCmdText();

        /// <summary>
        /// One row per known addon: [0] is the ID, which also prefixes the registry value name, and
        /// [1] names the hive to read from. The constants used here are compile-time values, so
        /// their later declaration causes no problem.
        /// </summary>
        private static readonly string[][] _addonRegKeyProperties = new string[][]
        {
            new string[]{ IdWwgmAddon, HKeyCurrentUser }
        };

        private const string HKeyCurrentUser = "HKEY_CURRENT_USER";
        private const string HKeyLocalMachine = "HKEY_LOCAL_MACHINE";
        private const string LoadAddOnsOnDemandRegKeyValue = "LoadAddonsOnDemand";
        private const string EndOfRegKey = "_Addon_Path";
        private const string AddonRegKey = @"Software\PTC\Mathcad Prime\Mathcad Prime 1.0\Addons";

        private const string PtcPlacesStatusRegKeyValue = "PTC Places";
        private const int PtcPlacesEnable = 1;
        private const int PtcPlacesDisable = 0;


        /// <summary>
        /// Only a UriFormatException is caught. The as cast yields null when the entry is missing
        /// or not a string, so the result can be null as well as empty.
        /// </summary>
        private static string ReadOpenFromWcCmdText()
        {
            ResourceDictionary wpfApplicationResourceDictionary = null;
            string resourceValue = string.Empty;
            // for unit-testing we need to create the Application object once - let it be
            try
            {
                wpfApplicationResourceDictionary = new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/MathcadPrime;component/ApplicationResources.xaml")
                };
            }
            catch (UriFormatException)
            {
                // it can possibly happen for the processes different from mainwindow
                // we can't do anything about it, just not getting the Application resources
                // because we can't access them anyway 
                // the result resourceValue will be empty => and "Open From WC" menu item will not be appended
            }

            if (wpfApplicationResourceDictionary != null)
            {
                resourceValue = wpfApplicationResourceDictionary["Application.OpenFromWC"] as string;
            }

            return resourceValue;
        }

        public static AddonsData[] GetAddonsProperties(bool isComInstance)
        {
            var listAddonsData = new List<AddonsData>();
            if (CheckIfAddonsShouldBeLoaded(isComInstance))
            {
                // A row whose path value is missing or empty is left out, so the array holds only
                // addons with a configured path.
                for (int i = 0; i < _addonRegKeyProperties.Length; i++)
                {
                    string path = GetAddonPath(_addonRegKeyProperties[i]);
                    if (!string.IsNullOrEmpty(path))
                    {
                        listAddonsData.Add(new AddonsData(path, _addonRegKeyProperties[i][0]));
                    }
                }
            }

            return listAddonsData.ToArray();
        }

        /// <summary>
        /// value[1] picks the hive and value[0] builds the value name; for example, "WWGM" reads
        /// "WWGM_Addon_Path". A missing key or value gives an empty string.
        /// </summary>
        private static string GetAddonPath(string[] value)
        {
            string pathAttachedToProcess = string.Empty;

            RegistryKey addonRegKey = OpenRegKeyByBaseKey(value[1]);
            if (addonRegKey != null)
            {
                pathAttachedToProcess = addonRegKey.GetValue(value[0] + EndOfRegKey, string.Empty).ToString();
                addonRegKey.Close();
            }

            return pathAttachedToProcess;
        }

        /// <summary>
        /// Defaults to true. Loading stops only when LoadAddonsOnDemand equals the control-off
        /// mode, or the COM-only mode while this is a COM instance. A value that is not an int
        /// makes the cast throw; the exception is caught and the result stays true.
        /// </summary>
        private static bool CheckIfAddonsShouldBeLoaded(bool isComInstance)
        {
            bool checkIfAddonsShouldBeLoaded = true;
            // Asked for read-only access, but when the key is missing OpenAddonsRegKey creates it
            // with write access.
            RegistryKey addonRegKey = OpenAddonsRegKey(false);

            try
            {
                if (addonRegKey != null && addonRegKey.GetValue(LoadAddOnsOnDemandRegKeyValue) != null)
                {
                    int regKeyValue = (int)addonRegKey.GetValue(LoadAddOnsOnDemandRegKeyValue);
                    if (regKeyValue == (int)AddonsControlMode.AddOnsLoadControlOff ||
                       (regKeyValue == (int)AddonsControlMode.AddOnsLoadControlComInstanceOnly && isComInstance))
                    {
                        checkIfAddonsShouldBeLoaded = false;
                    }
                }
            }
            catch
            {
            }

            return checkIfAddonsShouldBeLoaded;
        }

        /// <summary>
        /// When the value is missing, it is written as disabled and false is returned, so the first
        /// read seeds the registry. A value that is not an int throws into the empty catch and also
        /// gives false.
        /// </summary>
        public static bool GetPtcPlacesConnectionStatus()
        {
            bool placesStatus = false;
            RegistryKey regKey = OpenAddonsRegKey();

            try
            {
                if (regKey != null)
                {
                    if (regKey.GetValue(PtcPlacesStatusRegKeyValue) == null)
                    {
                        regKey.SetValue(PtcPlacesStatusRegKeyValue, PtcPlacesDisable);
                    }
                    else
                    {
                        placesStatus = (int)regKey.GetValue(PtcPlacesStatusRegKeyValue) == PtcPlacesEnable;
                    }

                    regKey.Close();
                }
            }
            catch
            {
            }

            return placesStatus;
        }

        /// <summary>
        /// Writes 1 for enabled and 0 otherwise; any failure is ignored, so the stored status can
        /// stay unchanged.
        /// </summary>
        public static void SetPtcPlacesConnectionStatus(bool enable)
        {
            int regKeyValue = PtcPlacesDisable;
            RegistryKey regKey = OpenAddonsRegKey();

            try
            {
                if (regKey != null)
                {
                    if (enable)
                    {
                        regKeyValue = PtcPlacesEnable;
                    }
                    regKey.SetValue(PtcPlacesStatusRegKeyValue, regKeyValue);
                    regKey.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Falls back to creating the key when opening throws or finds nothing, so the result is
        /// null only if creation also fails.
        /// </summary>
        private static RegistryKey OpenAddonsRegKey(bool writable = true)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(AddonRegKey, writable);
            }
            catch
            {
            }

            return regKey ?? CreateAddonsRegKey();
        }

        private static RegistryKey CreateAddonsRegKey()
        {
            RegistryKey regKey = null;

            try
            {
                regKey = Registry.CurrentUser.CreateSubKey(AddonRegKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            catch
            {
            }

            return regKey;
        }

        /// <summary>
        /// Only the two hive constants are recognised; any other string gives null, and so does a
        /// key that does not exist.
        /// </summary>
        private static RegistryKey OpenRegKeyByBaseKey(string baseKey)
        {
            RegistryKey addonRegKey = null;
            try
            {
                switch (baseKey)
                {
                    case HKeyCurrentUser:
                        addonRegKey = Registry.CurrentUser.OpenSubKey(AddonRegKey, false);
                        break;
                    case HKeyLocalMachine:
                        addonRegKey = Registry.LocalMachine.OpenSubKey(AddonRegKey, false);
                        break;
                }
            }
            catch
            {
            }

            return addonRegKey;
        }
    }
}
