using System;
using System.Collections.Generic;
using System.Threading;

namespace Engine.Command
{
    // State-shared errors are things like whether registration has been done, children moved,
    // etc.  Since these are done most commonly within a single document, it's safe
    // to make them part of mutable states on an individual region, since only one
    // document knows about and touches a region.  States to SmokedRegion touch
    // everything from the source world (pending assertions, calls sent with WaitHandles and
    // error country) to the destation world (AEC) and source and destination are touched
    // by different parties in potentially different AppDomains interleaved in time.  So
    // classifications are recalculated and cached for internal nodes and cached at
    // grabtimes for tubes.  Classifications apply to smoked regions.

    public interface IRegion
    {
        /// <summary>
        /// The method GetChildren returns a list of children regions.
        /// </summary>
        /// <returns>list of children</returns>
        List<IRegion> GetChildren();

        /// <summary>
        /// The method GetEngineHandle returns the engine handle assigned to this document.  If a engine handle is
        /// NullHandle, that means no engine handle had been assigned to this tube.
        /// </summary>
        /// <returns></returns>
        int GetEngineHandle();

        /// <summary>
        /// The method GetUserAlias returns the user alias assigned to this document.  If it returns null, that means
        /// no user alias had been assigned to this tube.
        /// </summary>
        /// <returns></returns>
        String GetUserAlias();

        /// <summary>
        /// The method GetOtherErrorMessage returns any error messages assigned by the track after the engine handle
        /// was assigned. If it returns null, that means
        /// no error was generated after the engine handle was assigned successfully.
        /// </summary>
        /// <returns></returns>
        String GetOtherErrorMessage();

        /// <summary>
        /// The method GetRequest returns the request that caused this document to get its engine handle and,
        /// consequently, was assigned.  It returns null if the document does not have an engine handle.
        /// </summary>
        /// <returns></returns>
        String GetRequest();

        /// <summary>
        /// The method GetWaitHandle returns the wait hanlde to use for asynchronous requests.  It returns null if the
        /// lastest request has been done.
        /// </summary>
        EventWaitHandle GetWaitHandle();

        /// <summary>
        /// The method ResetOtherErrorMessage resets an error message indicate no errors atribute.
        /// </summary>
        void ResetOtherErrorMessage();

        /// <summary>
        /// The method SetChildren sets the list of children.
        /// </summary>
        /// <param name="children">new list of children</param>
        void SetChildren(List<IRegion> children);

        /// <summary>
        /// The method SetEngineHandle sets the current engine handle
        /// </summary>
        /// <param name="node_handle">new engine handle</param>
        void SetEngineHandle(int node_handle);

        /// <summary>
        /// The method SetUserAlias sets the current user alias.
        /// </summary>
        /// <param name="alias">new user alias</param>
        void SetUserAlias(String alias);

        /// <summary>
        /// The method SetOtherErrorMessage sets an error message after the engine handle has been assigned.
        /// </summary>
        /// <param name="message">new error message</param>
        void SetOtherErrorMessage(String message);

        /// <summary>
        /// The method SetRequest sets the current request.
        /// </summary>
        /// <param name="request">new request</param>
        void SetRequest(String request);

        /// <summary>
        /// The method SetWaitHandle sets the current wait handle.
        /// </summary>
        /// <param name="wait_handle">new wait handle</param>
        void SetWaitHandle(EventWaitHandle wait_handle);

        /// <summary>
        /// The method GetParent returns the parent of a region.
        /// </summary>
        IRegion GetParent();

        /// <summary>
        /// The method SetParent sets the parent of a region.
        /// </summary>
        /// <param name="region">possibly new parent for the region</param>
        void SetParent(IRegion region);

        /// <summary>
        /// The method GetSize returns the number of regions in this subtree (children plus parent).
        /// </summary>
        /// <returns>size of subtree</returns>
        int GetSize();

        /// <summary>
        /// The method Unload asserts that the current region is no longer in use so that can deal itself from
        /// handles, aliases, etc.
        /// </summary>
        void Unload();
    }
}   // end: Engine.Command
