/*
 * Adapts whiteboard deserialization to an OLE base component control. Regions read from XML are
 * built by the control's own region factory. Once all regions are read, the control swaps the
 * calculatables in its result manager for wrappers.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;
using Valbeza.PersistentData;
using System.Xml;

namespace Valbeza.Controls.ExcelComponent.View
{
    public class OleBaseComponentDeserializationStrategy : WhiteBoardDeserializationStrategy
    {
        private readonly OleBaseComponentControl _control;

        public OleBaseComponentDeserializationStrategy(OleBaseComponentControl control)
            : base(control)
        {
            _control = control;
        }

        /// <summary>
        /// Forwards to the control, so deserialized regions come from the factory the control
        /// itself uses.
        /// </summary>
        public override IRegionFactory RegionFactory
        {
            get { return _control.RegionFactory; }
        }

        public override void DeserializeRegionsEpilog(XmlDocument xmlContentDocument)
        {
            _control.ReplaceCalculatablesWithWrappersInResultManager();
        }
    }
}
