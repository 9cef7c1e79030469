using System;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Options that control how a value is serialized
    /// </summary>
    [Flags]
    public enum SerializationFlags
    {
        /// <summary>
        /// Bit values; a value may combine flags, so test them with HasFlag or a bitwise AND rather
        /// than equality.
        /// </summary>
        NONE = 0,
        DONT_SERIALIZE_DEFAULT_VALUE = 1,
        DEFAULT_VALUE_FROM_PROPERTY = 2
    }
}
