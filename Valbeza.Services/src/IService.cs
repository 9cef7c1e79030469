namespace Valbeza.Services
{
    /// <summary>
    /// A service kept in <see cref="AppServiceRegistry"/>; the registry sets
    /// <see cref="IsConnected"/> while the service is the registered one.
    /// </summary>
    public interface IService
    {
        bool IsConnected { get; set; }
    }
}
