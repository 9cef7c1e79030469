using Valbeza.Services;

namespace Valbeza.Controls.Plots.Plot3D.Tools
{
    /// <summary>
    /// Creates the tracking helper of a trackball when the trackball is attached to a graph. A
    /// program may register one; without it, trackballs create a <see cref="TrackingHelper"/>.
    /// </summary>
    public interface ITrackingHelperFactory : IService
    {
        ITrackingHelper CreateTrackingHelper(BaseTrackball trackball);
    }

    /// <summary>
    /// The factory of the helpers that draw the tracking points and lines in the graph.
    /// </summary>
    public class TrackingHelperFactory : ITrackingHelperFactory
    {
        public static readonly TrackingHelperFactory Instance = new TrackingHelperFactory();

        public ITrackingHelper CreateTrackingHelper(BaseTrackball trackball)
        {
            return new TrackingHelper(trackball);
        }

        public bool IsConnected { get; set; }
    }
}
