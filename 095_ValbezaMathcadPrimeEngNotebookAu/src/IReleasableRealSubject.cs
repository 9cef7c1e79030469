using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// A real subject behind an application proxy that holds the client's event sinks; the proxy
    /// tells it to let them go when the client has released the proxy.
    /// </summary>
    [ComVisible(false)]
    public interface IReleasableRealSubject
    {
        void ReleaseComEvents();
    }
}
