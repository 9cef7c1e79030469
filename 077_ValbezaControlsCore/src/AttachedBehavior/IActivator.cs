using System;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    /// <summary>
    /// Represents an activator that can be provided to an attached behavior.
    /// </summary>
    public interface IActivator
    {
        /// <summary>
        /// Occurs when the activator requests the item be activated.
        /// </summary>
        event EventHandler<EventArgs> Activated;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        bool IsActive { get; set; }
    }
}
