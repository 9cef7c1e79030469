using System.Configuration;

namespace Valbeza.Controls.Core.Properties
{
    /// <summary>
    /// Application settings that survive a damaged user settings file: reading a setting from a
    /// file that cannot be read resets the settings to their defaults instead of failing.
    /// </summary>
    internal abstract class ApplicationSettingsSafe : ApplicationSettingsBase
    {
        public override object this[string propertyName]
        {
            get
            {
                try
                {
                    return base[propertyName];
                }
                catch (ConfigurationErrorsException)
                {
                    Reset();
                    return base[propertyName];
                }
            }
            set { base[propertyName] = value; }
        }
    }
}
