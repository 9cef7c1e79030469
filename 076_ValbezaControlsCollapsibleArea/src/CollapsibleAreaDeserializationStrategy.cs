using System;

using System.Linq;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Serialization;
using Valbeza.Controls.Mathboard;
using Valbeza.PersistentData;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// This deserialization strategy subclass is specifically for an CollapsibleArea.
    /// 
    /// CollapsibleArea deserialization differs from standard deserialization because
    /// there are fewer types of content to deserialize, and some other minor differences.
    /// Consequently, the standard worksheet deserialization strategy is not used.
    /// 
    /// <para>
    /// In particular:
    /// </para>
    /// 
    /// <para>
    /// 1. The page parameters (margins, page size, page orientation, etc) do not have
    /// to be deserialized because they have no meaning in the deserialization stream.  This
    /// reproduces the legacy deserialization of an CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 2. Search registration does not have to be deserialized.  Obsolete deserialization
    /// of data related to search registration is not reproduced during deserialization
    /// of an CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 3. Association info does not have to be deserialized because there is no capability
    /// for establishing association between objects within an CollapsibleArea and 
    /// objects external to it.
    /// </para>
    /// 
    /// <para>
    /// 4. Super attachment info does not have to be deserialized because there is no 
    /// capability for establishing supper attachment between objects within an 
    /// CollapsibleArea and objects external to it.
    /// </para>
    /// 
    /// <para>
    /// 5. Animations do not have to be deserialized because Animations are
    /// not presently supported within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 6. Coordinate Locations and CoordinateLocationGroups do not have to be deserialized
    /// because these are now supported by the Coordinates RegionType.
    /// </para>
    /// 
    /// <para>
    /// 7. Viewports do not have to be deserialized because they are not presently supported
    /// within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 8. Comments do not have to be deserialized because they are not presently supported
    /// within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 9. Response Verification rules and CustomResponseVerifications do not have to be
    /// deserialized because they are not presently supported.
    /// </para>
    /// 
    /// <para>
    /// 10. Note that iCalc formulas do not have to be deserialized because this
    /// capability does not yet exist.
    /// </para>
    /// 
    /// </summary>
    public class CollapsibleAreaDeserializationStrategy : WhiteBoardDeserializationStrategy
    {
        /// <summary>
        /// Kept so the overridden RegionFactory can hand out the control's factory.
        /// </summary>
        private readonly CollapsibleAreaControl _control;

        public CollapsibleAreaDeserializationStrategy(CollapsibleAreaControl control)
            : base(control)
        {
            _control = control;
        }

        /// <summary>
        /// Regions read back are created by the control's own factory, the one the serialization
        /// strategy converted them with, so the item types match on a round trip.
        /// </summary>
        public override IRegionFactory RegionFactory
        {
            get
            {
                return _control.RegionFactory;
            }
        }

        /// <summary>
        /// Part 4.  Regions and Regions specific deserialization epilog.
        /// </summary>
        public override void DeserializeRegionsEpilog(XmlDocument xmlContentDocument)
        {
            // Nothing to do here.  CollapsibleArea deserialization doesnt have anythign for
            // a "Regions Epilog".
        }
    }
}
