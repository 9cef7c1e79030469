/*
 * Binds one object to the shared lock count of ProxyComClassManager<T>: the constructor registers
 * it, taking a lock, and Release gives that lock back.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    [ComVisible(false)]
    internal class ProxyComClassManagerAgent<T> : IProxyComClassManagerAgent<T> where T : class
    {
        private readonly ProxyComClassManager<T> _comProxyManagerInstance;

        internal ProxyComClassManagerAgent(ProxyComClassManager<T> comProxyManagerInstance)
        {
            _comProxyManagerInstance = comProxyManagerInstance;
            IsRegistered = _comProxyManagerInstance.Register(this);
            IsReleased = false;
        }

        public bool IsRegistered { get; private set; }

        public bool IsReleased { get; private set; }

        public void Release()
        {
            // Unregister always returns true, so a second Release finds IsRegistered false and
            // unlocks nothing.
            IsReleased = _comProxyManagerInstance.Unregister(this);
            IsRegistered = !IsReleased;
        }
    }
}
