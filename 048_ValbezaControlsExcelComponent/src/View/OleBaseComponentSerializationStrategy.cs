/*
 * Abstract base for saving an OLE base component through the whiteboard serializer. It keeps the
 * control and a region-type creator for subclasses. After the regions are written, it has the
 * control replace both the calculatables and the result in its result manager with wrappers.
 */
using Valbeza.Controls.Whiteboard;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using System.Xml;
using System.Windows;
using Vector = System.Windows.Vector;

namespace Valbeza.Controls.ExcelComponent.View
{
    public abstract class OleBaseComponentSerializationStrategy : WhiteBoardSerializationStrategy
    {
        protected readonly OleBaseComponentControl _control;
        protected readonly DelegateFunction0<IRegionType> _regionCreator;

        protected OleBaseComponentSerializationStrategy(OleBaseComponentControl control, DelegateFunction0<IRegionType> regionCreator) : base(control)
        {
            _control = control;
            _regionCreator = regionCreator;
        }

        public override void SerializeRegionsEpilog(XmlDocument xmlDocument)
        {
            _control.ReplaceCalculatablesAndResultWithWrappersInResultManager();
        }
    }
}
