using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// A client of the proxy class manager: registered while it counts as a connection.
    /// </summary>
    [ComVisible(false)]
    internal interface IProxyComClassManagerAgent<T> where T : class
    {
        bool IsRegistered { get; }

        bool IsReleased { get; }

        void Release();
    }

    /// <summary>
    /// A proxy that lets managed code unwrap the real subject it forwards to.
    /// </summary>
    [ComVisible(false)]
    public interface IProxyComRealSubject<T> where T : class
    {
        T RealSubjectInstance { get; }
    }
}
