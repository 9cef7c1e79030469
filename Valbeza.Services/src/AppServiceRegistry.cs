using System;
using System.Collections.Generic;

namespace Valbeza.Services
{
    /// <summary>
    /// The application's services, one per interface type.
    /// </summary>
    public static class AppServiceRegistry
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary>
        /// Registers <paramref name="service"/> under <typeparamref name="T"/>. A service already
        /// registered there is replaced only when <paramref name="replaceExisting"/> is set.
        /// </summary>
        public static void AddService<T>(T service, bool replaceExisting = false) where T : class
        {
            lock (_services)
            {
                if (_services.TryGetValue(typeof(T), out var existing) && !ReferenceEquals(existing, service))
                {
                    if (!replaceExisting)
                    {
                        DebugTools.FailAssertion("A service of type {0} is already registered", typeof(T).Name);
                        return;
                    }
                    SetConnected(existing, false);
                }
                _services[typeof(T)] = service;
                SetConnected(service, true);
            }
        }

        /// <summary>
        /// The service registered under <typeparamref name="T"/>, or null.
        /// </summary>
        public static T GetService<T>() where T : class
        {
            lock (_services)
            {
                return _services.TryGetValue(typeof(T), out var service) ? (T)service : null;
            }
        }

        private static void SetConnected(object service, bool connected)
        {
            if (service is IService connectable)
            {
                connectable.IsConnected = connected;
            }
        }
    }
}
