/*
 * Two event providers release their COM event wiring the same way: under the provider's own lock,
 * each unadvises every sink helper by the cookie it holds, releases the connection point and
 * clears both fields.
 */
using System.Runtime.InteropServices;

namespace MathcadConverter
{
    // The halves of the event providers that Dispose calls: Finalize cuts every advised sink's
    // connection and lets the connection point go, as the last remove_ call does.
    internal sealed partial class _IWorksheetEvents_EventProvider
    {
        private void Finalize()
        {
            lock (this)
            {
                // A null connection point means nothing is connected or this already ran, so a
                // repeated call returns here.
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_IWorksheetEvents_SinkHelper helper in m_aEventSinkHelpers)
                {
                    // The cookie identifies that helper's advise, so this stops callbacks to it.
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                // Clearing both fields makes any later call stop at the null check.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _IApplicationEvents_EventProvider
    {
        private void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_IApplicationEvents_SinkHelper helper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
