using System.Xml.Serialization;

namespace Valbeza.PersistentDataObjects
{    
    /// <summary>
    /// Line drawing style enumeration.
    /// </summary>
    public enum Mathcad14LineStyles
    {
        /// <summary>
        /// LineNone is zero, so an unset line style draws no line.
        /// </summary>
        LineNone,
        LineSolid,
        LineDotted,
        LineDashed,
        LineDashDot
    }
}
