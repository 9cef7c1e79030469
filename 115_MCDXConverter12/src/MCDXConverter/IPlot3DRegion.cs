using System;
using System.Runtime.InteropServices;

namespace MCDXConverter
{
    #region Interfaces / Enumerations

    /// <summary>
    /// plot 3d region represents the plot 3d with all models included
    /// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("A17D3C3B-620A-40f2-BCFB-2324F1466DFA")]
	[ComVisible (true)]
    public interface IPlot3DRegion {
        /// <summary>
        /// set plot3D title
        /// </summary>
        /// <param name="title">title to set</param>
        void SetTitle(
            [MarshalAs(UnmanagedType.BStr)] string title);

        /// <summary>
        /// set title position. 0 is above else below
        /// </summary>
        /// <param name="position">title position above is 0 else below</param>
        void SetTitlePosition(
            short position);

        /// <summary>
        /// set expression for surface data
        /// </summary>
        /// <param name="expressions">expression to set</param>
        void SetExpressions(
            [MarshalAs(UnmanagedType.BStr)] string expressions);

        #region IP3d_Region
 
        /// <summary>
        /// create Plot3D model
        /// it has to be connected to a plot 3D region, so first create plot 3D region
        /// and then create model
        /// </summary>
        /// <returns>plot3D model, to create plot, to be combined in region</returns>
        IPlot3DModel CreatePlot3DModel();

        /// <summary>
        /// create Plot3D axis
        /// it has to be connected to a plot 3D region, so first create plot 3D region with specified
        /// type, and then create axis
        /// </summary>
        /// <param name="axisType">type of the axis</param>
        /// <returns>axis of the axix region</returns>
        IPlot3DAxis CreatePlot3DAxis(
            AxisType axisType);

        #endregion
    }

    #endregion
}
