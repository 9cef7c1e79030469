using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    /// <summary>
    /// Provides a interface for an attached behavior.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    public interface IAttachedBehavior
    {
        /// <summary>
        /// Attach starts the behavior on the element and Detach must undo what Attach did to the
        /// same element.
        /// </summary>
        void Attach(FrameworkElement element);
        void Detach(FrameworkElement element);
    }

    /// <summary>
    /// Provides an interface for an attached behavior.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    public interface IAttachedBehavior<T> : IAttachedBehavior
    {
        /// <summary>
        /// Element value held before the behavior changed it, so Detach can restore it.
        /// </summary>
        T OriginalValue { get; set; }
    }
}
