using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// This class allows easy subscription and unsubscription to the PropertyChanged events of a given object that implements INotifyPropertyChanged.
    /// </summary>
    /// <remarks>
    /// This class keeps a list of an action for every property of the object that should be notified.
    /// </remarks>
    public class PropertyChangedNotificationHandler
    {
        /// <summary>
        /// One handler per property name; adding a second handler for the same name throws from
        /// Dictionary.Add.
        /// </summary>
        readonly Dictionary<string, Action> _propertyChangedNotificationHandlers = new Dictionary<string, Action>();

        public void AddPropertyChangedNotificationHandler(string propertyName, Action propertyChangedHandler)
        {
            _propertyChangedNotificationHandlers.Add(propertyName, propertyChangedHandler);
        }

        public void AttachPropertyChangedHandler(INotifyPropertyChanged notifyPropertyChanged)
        {
            // Attaching twice subscribes twice, so each change then runs its handler twice; detach
            // must be called as many times to fully unsubscribe.
            notifyPropertyChanged.PropertyChanged += PropertyChanged;
        }

        public void DetachPropertyChangedHandler(INotifyPropertyChanged notifyPropertyChanged)
        {
            notifyPropertyChanged.PropertyChanged -= PropertyChanged;
        }

        void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            UpdateProperty(propertyName);
        }

        void UpdateProperty(string propertyName)
        {
            // A null or empty name is the INotifyPropertyChanged convention for "all properties
            // changed".
            if (string.IsNullOrEmpty(propertyName))
            {
                // Set of all properties of this object were changed : update them all
                UpdateAllProperties();
            }
            else
            {
                // Changes to properties with no registered handler are ignored.
                if (_propertyChangedNotificationHandlers.ContainsKey(propertyName))
                {
                    _propertyChangedNotificationHandlers[propertyName]();
                }
            }
        }

        public void UpdateAllProperties()
        {
            // A handler must not add entries while this loop runs, or the enumeration throws.
            foreach (Action notificationHandler in _propertyChangedNotificationHandlers.Values)
            {
                notificationHandler();
            }
        }
    }
}
