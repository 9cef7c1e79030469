/*
 * Holds one shared instance that exposes two enable flags, plus a set of routed commands, for WPF
 * binding. PTCPlacesEnable is a dependency property seeded from the add-on connection status in
 * the constructor, and each change is forwarded to the add-ons when they exist. WcEnable starts
 * from that same status and raises PropertyChanged through WpfUtils when set; after construction
 * the two flags change independently.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Valbeza.Wpf;

namespace Spirit   
{
    public class IntegrationCommands : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty PTCPlacesEnableProperty =
            DependencyProperty.Register(
                nameof(PTCPlacesEnable),
                typeof(bool),
                typeof(IntegrationCommands),
                new PropertyMetadata(false, PtcPlacesEnableChanged));

        /// <summary>
        /// Declared after PTCPlacesEnableProperty so that, with static initializers running in text
        /// order, the property is registered before the constructor calls SetValue on it.
        /// </summary>
        private static readonly IntegrationCommands _instance = new IntegrationCommands();

        // WorkgroupCommands 

        public static readonly RoutedUICommand AutoCheckIn = new RoutedUICommand();
        public static readonly RoutedUICommand CustomCheckIn = new RoutedUICommand();
        public static readonly RoutedUICommand OpenFromWC = new RoutedUICommand(AddonsProperties.cmdTextOpenFromWC, "OpenFromWC", typeof(SpiritMainWindow));
        public static readonly RoutedUICommand CheckOut = new RoutedUICommand();
        public static readonly RoutedUICommand UndoCheckOut = new RoutedUICommand();
        public static readonly RoutedUICommand WorkgroupManager = new RoutedUICommand();
        public static readonly RoutedUICommand ServerManagerWC = new RoutedUICommand();
        public static readonly RoutedUICommand EventManager = new RoutedUICommand();
        public static readonly RoutedUICommand WorkgroupManagerHelp = new RoutedUICommand();

        private bool _wcEnable;

        private IntegrationCommands()
        {
            // The change callback fires here only when the status is true, because the registered
            // default is false.
            PTCPlacesEnable = AddonsProperties.GetPtcPlacesConnectionStatus();
            _wcEnable = PTCPlacesEnable;
        }

        public bool PTCPlacesEnable
        {
            get { return (bool)GetValue(PTCPlacesEnableProperty); }
            set { SetValue(PTCPlacesEnableProperty, value); }
        }
        /// <summary>
        /// If SpiritMainWindow.Addons is null, the new value is not forwarded.
        /// </summary>
        private static void PtcPlacesEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntegrationCommands && SpiritMainWindow.Addons != null)
            {
                SpiritMainWindow.Addons.CallAddonsToEnablePtcPlaces((bool)e.NewValue);
            }
        }

        public static IntegrationCommands Instance { get { return _instance; } }

        public bool WcEnable
        {
            get { return _wcEnable; }
            set { WpfUtils.SetPropertyAndNotify(ref this._wcEnable, value, this, this.PropertyChanged, nameof(WcEnable)); }
        }    

        public event PropertyChangedEventHandler PropertyChanged;
    }
  
}
