/*
 * Lists the two camera projections, perspective and orthographic, for a 3D view.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core;

public enum CameraType3D
{
    Perspective,
    Orthographic
}
