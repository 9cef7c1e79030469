/*
 * Records the regions that the worksheet page manager splits while tracking is on. Setting
 * Tracking to true starts a fresh list and subscribes to ItemSplit, and each split item is then
 * wrapped and added. Setting it to false unsubscribes but keeps the list, and Dispose both stops
 * tracking and drops the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using Valbeza.SpiritAutomation;

namespace Valbeza.SpiritAutomation
{
    public class SplitTracker : IDisposable
    {
        private readonly IWorksheetPageManager _pageManager;
        private bool _tracking;

        public IList RecordedRegions { get; private set; }

        public SplitTracker(IWorksheetPageManager worksheetPageManager)
        {
            _pageManager = worksheetPageManager;
        }

        public bool Tracking
        {
            get { return _tracking; }
            set
            {
                // Acts only on a real change, so setting true twice neither resets the list nor
                // subscribes the handler twice.
                if (_tracking != value)
                {
                    if (value)
                    {
                        RecordedRegions = new List<RegionApi>();
                        _pageManager.ItemSplit += PageManagerSplit;
                    }
                    else
                    {
                        _pageManager.ItemSplit -= PageManagerSplit;
                    }
                    _tracking = value;
                }
            }
        }

        private void PageManagerSplit(IWhiteboardItem item)
        {
            // The assertion result decides whether the item is added: an item that is not a
            // UIElement is reported and skipped.
            if (DebugTools.DevAssert(item is UIElement, "Split whiteboard item is expected to be UIElement, but was {0}.", item).Passed)
            {
                RecordedRegions.Add(ApiHelper.GetApiWrapper(item as UIElement));
            }
        }

        public void Dispose()
        {
            this.Tracking = false;
            this.RecordedRegions = null;
        }
    }
}
