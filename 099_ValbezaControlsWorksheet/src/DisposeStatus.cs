/*
 * Lifecycle states for disposal; NotDisposed is an alias sharing Alive's value.
 */
namespace Valbeza.Controls.Worksheet
{
    internal enum DisposeStatus
    {
        Alive,
        Disposing,
        Disposed,
        NotDisposed = Alive
    }
}
