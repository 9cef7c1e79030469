using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// An implementation of IDeserializationStrategy meant to be subclassed to provide strategies for creating whiteboards, mathdocs and etc.
    /// </summary>
    /// <remarks>
    /// Initially, used to unify DeserializeWhiteboard(...) and DeserializeMathDoc(...) as mentioned in PRIZM-9302
    /// </remarks>
    public abstract class DeserializationStrategy : IDeserializationStrategy
    {
        /// <summary>
        /// The destination (whiteboard, mathdoc, etc) regions.
        /// </summary>
        public abstract IList<UIElement> Regions { get; }

        /// <summary>
        /// A mathformat that might come from a legacy file (e.g. non-Prizm) file.
        /// If not null will be used instead of creating the regions with zero-argument ctors going with defaults.
        /// </summary>
        public IMathFormat DeserializeMathFormat { get; set; }

        /// <summary>
        /// A labeled-id-format to be used instead of creating the regions with zero-argument ctors of their own factory method going with defaults.
        /// </summary>
        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { get; set; }

        public abstract void AddRegion(UIElement element, Point location);
        public abstract void DeleteRegion(UIElement control);
        /// <summary>
        /// Determines whether a region is or not affecting calculation.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool IsRegionNotAffectingCalculation(UIElement element)
        {
            return false;
        }

        /// <summary>
        /// Plots and pictures never affect calculation; a text region does only when it holds
        /// nested regions.
        /// </summary>
        protected virtual bool IsRegionNotAffectingCalculation(IRegionType regionData)
        {
            object Item = regionData.Item;
            if (Item is plotType || Item is pictureType)
            {
                return true;
            }
            if (Item is textType)
            {
                // A text region with a null or empty region list counts as not affecting
                // calculation.
                return ((RegionCollectionPreSerializer)Item).Regions == null || !((RegionCollectionPreSerializer)Item).Regions.Any();
            }
            //For now, only the ones with 'suppress calculation' flag (e.g. unit chX) are not allowed to affect engineering calculation
            return (Item is ICalculationHideable) && (Item as ICalculationHideable).IsCalculationDisabled;
        }
        /// <summary>
        /// Set the deserialized regions on the whiteboard
        /// </summary>
        /// <param name="regions">List containing regions deserialized from XML.</param>
        // PRIZM-4226 returns the regions
        public IList<IRegionPersistentData> SetRegions(IEnumerable<IRegionType> regions, IDeS11NProvider deS11NProvider)
        {
            List<IRegionPersistentData> whiteboardRegions = new List<IRegionPersistentData>();
            // Read once, so every region in this call uses the same skip setting.
            bool skipNotAffectingRegions = deS11NProvider.SkipRegionsNotAffectingCalculation; ;
            foreach (IRegionType data in regions)
            {
                // The filter lets the factory leave out regions that do not affect calculation
                // when skipping is on.
                Func<IRegionType, bool> dataFilter = (IRegionType data) => skipNotAffectingRegions && IsRegionNotAffectingCalculation(data);
                IRegionPersistentData regionPersistentData = null;
                try
                {
                    // A null result means the region was filtered out or produced nothing, and it
                    // is not added.
                    regionPersistentData = RegionFactory.ConvertFromIRegionType(deS11NProvider, DeserializeRegionProlog, data, dataFilter);
                    if (regionPersistentData != null)
                    {
                        AddRegion(regionPersistentData, skipNotAffectingRegions);
                        //ClippingRectangle needs `Props`/`Location` after they are set in `AddRegion`
                        regionPersistentData.DeserializeEpilog();
                        whiteboardRegions.Add(regionPersistentData);
                    }
                }
                catch (Exception e)
                {
                    string typeName = "Unknown";
                    if (regionPersistentData != null)
                    {
                        // A region that was partly added is removed before the placeholder takes
                        // its place.
                        CleanUpLastRegion(regionPersistentData);
                        if (regionPersistentData.Control != null)
                        {
                            typeName = regionPersistentData.Control.GetType().Name;
                        }
                    }
                    IRegionPersistentData failedRegionPersistentData = RegionFactory.CreateFailedRegionPersistentData();
                    if (failedRegionPersistentData != null)
                    {
                        if (data is IRegionInWhiteboardType regionInWhiteboardType)
                        {
                            // The placeholder takes the failed region's location when the saved
                            // data carries one.
                            failedRegionPersistentData.Location = regionInWhiteboardType.Location;
                        }
                        // PRIZM-11519 Deserializes error region since we want to show an error placeholder on screen.
                        // Im case 1) mathdoc open convert to a new mathdoc 2) mathdoc open convert and save in place 3) update whiteboard pasted into mathdoc
                        AddRegion(failedRegionPersistentData, skipNotAffectingRegions);

                        // PRIZM-21124, PRIZM-21031
                        e.Data.Add("RegionType", typeName);
                        e.Data.Add("RegionId", data.regionid);
                        e.Data.Add("Tag", data.Tag);
                        // IndexOf searches the sequence again, giving the position of the failed
                        // region in the input.
                        e.Data.Add("RegionIndex", regions.IndexOf(data));
                        e.Data.Add("ShowBorder", data.ShowBorder);
                        failedRegionPersistentData.DeserializationException = e;
                        whiteboardRegions.Add(failedRegionPersistentData);
                    }
                }
            }
            return whiteboardRegions;
        }
        
        private void AddRegion(IRegionPersistentData regionPersistentData, bool skipRegionsNotAffectingCalculation)
        {
            // When skipping is on, a control that does not affect calculation is created but never
            // placed.
            if (skipRegionsNotAffectingCalculation && IsRegionNotAffectingCalculation(regionPersistentData.Control))
            {
                DebugTools.LogData("DeserializationStrategy.AddRegion: skipRegionsNotAffectingCalculation && NOT RegionAffectingCalculation:" + regionPersistentData.Control.GetType().Name);
                return;
            }
            if (skipRegionsNotAffectingCalculation)
            {
                DebugTools.LogData("DeserializationStrategy.AddRegion: not skipping:" + regionPersistentData.Control.GetType().Name);
            }
            AddRegion(regionPersistentData);
        }

        protected virtual void AddRegion(IRegionPersistentData regionPersistentData)
        {
            AddRegion(regionPersistentData.Control, regionPersistentData.Location);
        }

        /// <summary>
        /// Errors during cleanup are ignored so they do not hide the original failure.
        /// </summary>
        protected virtual void CleanUpLastRegion(IRegionPersistentData regionPersistentData)
        {
            try
            {
                DeleteRegion(regionPersistentData.Control);
            }
            catch { }
        }

        /// <summary>
        /// Called on each region while it is created; the base does nothing.
        /// </summary>
        public virtual void DeserializeRegionProlog(UIElement region)
        {
          
        }

        public virtual void DeserializeRegionsEpilog(XmlDocument xmlContentDocument)
        {
            
        }
        public abstract IRegionFactory RegionFactory { get; }
    }
}
