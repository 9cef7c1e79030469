#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Interface that should be implemented by classes that hold an IUIElementArrangeInfoProvider object.
    /// </summary>
    public interface IHasChildArrangeInfoProvider
    {
        /// <summary>
        /// Provider that supplies arrange information for the held child.
        /// </summary>
        IUIElementArrangeInfoProvider ChildArrangeInfoProvider { get; }
    }
}
