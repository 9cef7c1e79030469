/*
 * An object that can be frozen and can report whether it is.
 */
namespace Valbeza.Controls.Core.Serialization
{
    public interface IFreezable
    {
        void Freeze();
        bool IsFrozen { get; }
    }
}
