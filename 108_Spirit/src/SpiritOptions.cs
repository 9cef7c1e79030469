using System.ComponentModel;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    // Holds user viewable settings for Spirit. Can add additional options by implementing this interface and following pattern of existing members
    /// </summary>
    public class SpiritOptions : INotifyPropertyChanged
    {
        private bool _EnableGettingStartedTab;

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static SpiritOptions Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Created once when the type is initialized. The constructor is still public, so a
        /// separately constructed instance does not share state with Instance.
        /// </summary>
        private static readonly SpiritOptions _instance =
            new SpiritOptions();

        /// <summary>
        /// Constructor
        /// </summary>
        public SpiritOptions()
        {
            // The tab is shown unless a user turns it off.
            _EnableGettingStartedTab = true; // Default setting
        }        

        /// <summary>
        /// Property Changed event for interface INotofyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the enable getting started tab setting.
        /// </summary>
        /// <value>The enable getting started tab setting.</value>
        public bool EnableGettingStartedTab
        {
            get { return _EnableGettingStartedTab; }
            set { WpfUtils.SetPropertyAndNotify(ref _EnableGettingStartedTab, value, this, PropertyChanged, EnableGettingStartedTabPropertyName); }
        }

        /// <summary>
        /// Must match the property's name, because this is the name PropertyChanged reports for
        /// EnableGettingStartedTab.
        /// </summary>
        public const string EnableGettingStartedTabPropertyName = "EnableGettingStartedTab";
    }
}
