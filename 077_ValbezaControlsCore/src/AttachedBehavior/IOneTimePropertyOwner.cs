namespace Valbeza.Controls.Core.AttachedBehavior
{
    /// <summary>
    /// An object whose properties may each be set only once (see
    /// OneTimePropertyOwnerExtensionMethods.OneTimeSetExt).
    /// </summary>
    public interface IOneTimePropertyOwner
    {
    }
}
