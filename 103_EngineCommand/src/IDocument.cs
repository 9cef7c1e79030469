using System;

namespace Engine.Command
{
    /// <summary>
    /// The responsibility of an implementation of IDocument is to track all of the top-level regions in a single AEC
    /// document and to maintain a look-up table (LUT) of user aliases.  Users may append any number of top-level regions to
    /// an IDocument.  Regions may also have children of their own.
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// The method GetEngineVersion returns a human-readable version of the current engine, e.g.,
        /// 2006-09-12-1130B.
        /// </summary>
        /// <returns>engine version</returns>
        String GetEngineVersion();

        /// <summary>
        /// The method RegisterRegion assigns a region to an engine handle.  The engine handle must be unique across all
        /// tracks.
        /// </summary>
        /// <param name="engine_handle">engine handle to assign</param>
        /// <param name="region">region to assign engine handle</param>
        void RegisterRegion(int engine_handle, IRegion region);

        /// <summary>
        /// The method UnregisterRegion unassigns a region from an engine handle.
        /// </summary>
        /// <param name="region">region to whose engine handle to unassign</param>
        void UnregisterRegion(IRegion region);

        /// <summary>
        /// The method LookupUserAlias returns the user alias currently assigned to a region.
        /// </summary>
        /// <param name="alias">alias to lookup</param>
        /// <returns>region assigned to alias or null if there is none</returns>
        IRegion LookupUserAlias(string alias);

        /// <summary>
        /// The method RegisterUserAlias assign a region new user alias and returns the previously assigned
        /// region named by that user alias or null of that alias was not previously assigned.
        /// </summary>
        /// <param name="alias">user alias to assign to the region</param>
        /// <param name="region">region to which the alias is to be assigned</param>
        void RegisterUserAlias(string alias, IRegion region);

        /// <summary>
        /// The method UnregisterUserAlias unassigns the user alias from a region.
        /// </summary>
        /// <param name="region">region whose user alias is to be unassigned</param>
        void UnregisterUserAlias(IRegion region);

        /// <summary>
        /// The method ToRegion returns the region assigned to the specified engine handle if it's assigned.
        /// </summary>
        /// <param name="engine_handle">engine handle of the region to return</param>
        /// <returns>the assigned region</returns>
        /// <exception cref="Exception">thrown when a the region handle is not assigned a region</exception>
        IRegion ToRegion(int engine_handle);

        /// <summary>
        /// Returns whether the handle was found; on success the parent and the position under it
        /// are given back through the ref arguments.
        /// </summary>
        bool FindRegion(int engine_handle, ref IRegion parent, ref int position);

    }
}
