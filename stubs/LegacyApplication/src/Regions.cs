// Stand-in for a worksheet's region collection in the legacy application (see Application.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace LegacyApplication
{
    public class Regions : mcautomation.Regions
    {
        private readonly List<Region> _regions;

        internal Regions(List<Region> regions)
        {
            _regions = regions;
        }

        public int Count => _regions.Count;

        // Indexed from zero.
        public mcautomation.Region Item(object index)
        {
            return _regions[Convert.ToInt32(index)];
        }

        public IEnumerator GetEnumerator()
        {
            return _regions.GetEnumerator();
        }
    }
}
