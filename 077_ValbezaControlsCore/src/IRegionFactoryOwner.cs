/*
 * Holds a settable region factory for its owner.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    public interface IRegionFactoryOwner
    {
        IRegionFactory RegionFactory { get; set; }
    }
}
