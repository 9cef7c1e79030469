using System;

using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Serialization;
using Valbeza.Controls.Mathboard;
using Valbeza.PersistentDataObjects;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// This serialization strategy subclass is specifically for an CollapsibleArea.
    /// 
    /// CollapsibleArea serialization differs from standard serialization because
    /// there are fewer types of content to serialize, and some other minor differences.
    /// Consequently, the standard worksheet serialization strategy is not used.
    /// 
    /// <para>
    /// In particular:
    /// </para>
    /// 
    /// <para>
    /// 1. The page parameters (margins, page size, page orientation, etc) do not have
    /// to be serialized because they have no meaning in the serialization stream.  This
    /// reproduces the legacy serialization of an CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 2. Search registration does not have to be serialized.  Obsolete serialization
    /// of data related to search registration is not reproduced during serialization
    /// of an CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 3. Association info does not have to be serialized because there is no capability
    /// for establishing association between objects within an CollapsibleArea and 
    /// objects external to it.
    /// </para>
    /// 
    /// <para>
    /// 4. Super attachment info does not have to be serialized because there is no 
    /// capability for establishing supper attachment between objects within an 
    /// CollapsibleArea and objects external to it.
    /// </para>
    /// 
    /// <para>
    /// 5. Animations do not have to be serialized because Animations are
    /// not presently supported within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 6. Coordinate Locations and CoordinateLocationGroups do not have to be serialized
    /// because these are now supported by the Coordinates RegionType.
    /// </para>
    /// 
    /// <para>
    /// 7. Viewports do not have to be serialized because they are not presently supported
    /// within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 8. Comments do not have to be serialized because they are not presently supported
    /// within CollapsibleArea.
    /// </para>
    /// 
    /// <para>
    /// 9. Response Verification rules and CustomResponseVerifications do not have to be
    /// serialized because they are not presently supported.
    /// </para>
    /// 
    /// <para>
    /// 10. Note that iCalc formulas do not have to be serialized because this
    /// capability does not yet exist.
    /// </para>
    /// 
    /// </summary>
    public class CollapsibleAreaSerializationStrategy : WhiteBoardSerializationStrategy
    {
        protected readonly CollapsibleAreaControl _control;
        /// <summary>
        /// Passed to the region factory for each item, to create the persistent region object that
        /// is then filled in.
        /// </summary>
        private readonly DelegateFunction0<IRegionType> _regionCreator;

        public CollapsibleAreaSerializationStrategy(CollapsibleAreaControl control, DelegateFunction0<IRegionType> regionCreator)
            : base(control)
        {
            // Kept so each item is converted by the control's own RegionFactory, the same one the
            // deserialization strategy uses.
            _control = control;
            _regionCreator = regionCreator;
        }

        protected override IRegionInWhiteboardType ConvertToRegionPersistantData(IS11NProvider s11NProvider, IWhiteboardItem item)
        {
            // The cast gives null both when the factory returns null and when it returns a
            // different region type.
            worksheetRegionType result = _control.RegionFactory.ConvertToIRegionType(_regionCreator, s11NProvider, item as UIElement) as worksheetRegionType;
            if (result == null)
            {
                // Such items are reported through an assertion and yield null instead of a region
                // entry.
                DebugTools.FailAssertion();
                return null;
            }

            // The location comes from the whiteboard through GetLocation, after the factory has
            // built the region.
            result.Location = GetLocation(item);
            
            return result;
        }

        /// <summary>
        /// Part 4.  Regions, ColumnNodes, and Comments specific serialization epilog.
        /// </summary>
        public override void SerializeRegionsEpilog(XmlDocument xmlDocument)
        {
            // Nothing to do here.  CollapsibleArea serialization doesnt have anything for a "Regions Epilog".
        }
  
    }
}
