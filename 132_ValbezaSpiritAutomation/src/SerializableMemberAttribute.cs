using System;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Used in automation code expectations to indicate attributes that should be serialized.
    /// Expectations library determines whether an attribute is serializable based on whether
    /// this attribute is present, absent, or in combination with <see cref="IgnoreWhenListingAttribute"/>.<br/>
    /// </summary>
    public class SerializableMemberAttribute : Attribute
    {
        /// <summary>
        /// Has no state; only whether it is present on a member matters.
        /// </summary>
        public SerializableMemberAttribute()
        {
        }
    }
}
