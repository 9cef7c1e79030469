/// <summary>
/// This enum defines possible types of chart wrapper.
/// </summary>
namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Possible chart wrapper types, used for subscription to notifications about some changes in OLE
    /// components.
    /// </summary>
    public enum ChartWrapperType
    {
        /// <summary>
        /// Unknown is the default value of the enum, so an unassigned wrapper type reads as Unknown
        /// rather than any axis.
        /// </summary>
        Unknown,

        Invalid,
        #region Common wrappers

        /// <summary>
        /// The Common, Trace and Min/Max groups rely on declaration order for their underlying
        /// values, so inserting members shifts every later value.
        /// </summary>
        XCommon,

        YCommon,

        ZCommon,
        #endregion

        #region Trace wrappers

        XTrace,

        YTrace,

        ZTrace,
        #endregion

        #region Min/Max wrappers

        /// <summary>
        /// Each axis has a Min then a Max entry; Y2 has limits but no Common or Trace entry.
        /// </summary>
        XMin,

        XMax,

        YMin,

        YMax,

        Y2Min,

        Y2Max,

        ZMin,

        ZMax
        #endregion
    }
}
