/*
 * Exposes a region collection's enabled state as the inverse of its HideFromCalculationContext
 * flag, read through IsEnabled and written through SetIsEnabled.
 */
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    public class RegionCollectionApi
    {
        readonly RegionCollectionWithProperty _regionCollection;

        public RegionCollectionApi(RegionCollectionWithProperty regionCollection)
        {
            _regionCollection = regionCollection;
        }

        public bool IsEnabled
        {
            get
            {
                return !_regionCollection.HideFromCalculationContext;
            }
        }

        public void SetIsEnabled(bool enable)
        {
            // Passing false sets the flag so the collection is hidden from calculation, and
            // IsEnabled then reads false.
            _regionCollection.HideFromCalculationContext = !enable;
        }
    }
}
