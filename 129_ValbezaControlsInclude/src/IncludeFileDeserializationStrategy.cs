/*
 * Collects the regions read from an included worksheet into a plain list, recording each region's
 * location as an attached property. It hands the end-of-document step and the region factory to
 * the shared file manager. CacheValid is read in each region's prolog and copied onto regions that
 * offer a multi-level inclusion item, so a change to it applies only to regions read afterwards.
 * The calculation filters treat whiteboard and input equations, and stored regions of types the
 * cached worksheet format does not support, as not affecting calculation.
 */
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using System.Collections.Generic;
using System.Xml;
using Valbeza.PersistentData;

namespace Valbeza.Controls.Include
{
    public class IncludeFileDeserializationStrategy : DeserializationStrategy
    {
        public bool CacheValid { get; set; }
        private readonly List<UIElement> _calulatableRegions;
        private readonly IncludeWorksheetFileManager _fileManager;

        public IncludeFileDeserializationStrategy(IncludeWorksheetFileManager fileManager)
        {
            _fileManager = fileManager;
            _calulatableRegions = new List<UIElement>();
            // Starts true, so regions are marked valid unless the caller clears the flag.
            CacheValid = true;
        }

        public override void DeserializeRegionProlog(UIElement element)
        {
            base.DeserializeRegionProlog(element);
            if (element is IMultiLevelInclusionProvider)
            {
                (element as IMultiLevelInclusionProvider).MultiLevelInclusionItem.CacheValid = CacheValid;
            }
        }

        public override void DeserializeRegionsEpilog(XmlDocument xmlDocument)
        {
            _fileManager.DeserializationEpilog(xmlDocument);
        }

        public override void AddRegion(UIElement element, Point location)
        {
            DocumentAttachedProperties.SetLocation(element, location);
            _calulatableRegions.Add(element);
        }

        public override IList<UIElement> Regions
        {
            // Returns the live list rather than a copy, so changes made by AddRegion and
            // DeleteRegion show through it.
            get { return _calulatableRegions; }
        }

        public override void DeleteRegion(UIElement control)
        {
            _calulatableRegions.Remove(control);
        }

        public override IRegionFactory RegionFactory
        {
            get { return _fileManager.RegionFactory; }
        }

        protected override bool IsRegionNotAffectingCalculation(UIElement element)
        {
            var equationControl = element as EquationControl;
            if (equationControl != null)
            {
                if (equationControl.EquationType == EquationTypes.WhiteboardRegion)
                    return true;
                if (equationControl.EquationType == EquationTypes.Input)
                    return true;
            }
            return false;
        }

        protected override bool IsRegionNotAffectingCalculation(IRegionType regionData)
        {
            var element = regionData.Item;
            // A region whose item matches none of cachedWorksheetRegionType.SupportedTypes is
            // settled by this check alone; supported ones fall back to the base rule.
            bool notInSupportedTypes = !cachedWorksheetRegionType.SupportedTypes.Any(type => type.IsInstanceOfType(element));
            if(notInSupportedTypes)
                return notInSupportedTypes;
            return base.IsRegionNotAffectingCalculation(regionData);
        }
    }
}
