using System;
using System.Xml.Schema;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Serialization information.
    /// </summary>
    public class SerializationInfo
    {
        /// <summary>
        /// Serialization flags.
        /// </summary>
        public SerializationFlags Flags { get; set; }
        /// <summary>
        /// Default value.
        /// </summary>
        public object DefaultValue { get; set; }
    }
}
