/*
 * Converts between live region controls and their persisted region records. ConvertToIRegionType
 * fills a record from the supplied creator with the region's annotations, id, bookmark tag and the
 * control's own data, which may be wrapped for protection, plus its sizes and border flag.
 * ConvertFromIRegionType unwraps protected data and picks a control and persistent-data wrapper by
 * the runtime type of the stored item. It then sets the shared text style handlers, runs the
 * prologue and deserializes while custom initialization is flagged. The shared Instance is given
 * to container controls so nested regions are created through the same factory.
 */
using System;
using PersistentDataObjects = Valbeza.PersistentDataObjects;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Include;
using Valbeza.Controls.Plots.View;
using Serialization = Valbeza.Serialization;
using Valbeza.PersistentData;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Plots;
using Whiteboard = Valbeza.Controls.Core.Whiteboard;
using System.Windows;
using Valbeza.Controls.Text;
using BookmarkTags = Valbeza.Controls.Core.BookmarkTags;

namespace Valbeza.Controls.Worksheet
{
    public class RegionFactory : IRegionFactory
    {
        /// <summary>
        /// Shared instance; containers created below receive it as their RegionFactory.
        /// </summary>
        public static readonly IRegionFactory Instance = new RegionFactory();

        #region IRegionFactory Members

        /// <summary>
        /// typeCreator supplies the empty record; the control must implement
        /// IPersistentDataProvider, otherwise NotImplementedException is thrown.
        /// </summary>
        public PersistentDataObjects.IRegionType ConvertToIRegionType(DelegateFunction0<PersistentDataObjects.IRegionType> typeCreator, 
          Serialization.IS11NProvider s11NProvider, UIElement control)
        {
            var providerControl = control as Serialization.IPersistentDataProvider;
            if (providerControl != null)
            {
                AnnotationTypeList conversionAnnotations = MC14ConversionAnnotation.GetConversionAnnotations(control);
                PersistentDataObjects.IRegionType res = typeCreator();
                // Annotations are stored as strings, or null when the control has none.
                res.mc14conversionlossannotations = conversionAnnotations != null ? conversionAnnotations.ToStrings() : null;
                // Without a serialization helper the record gets no region id.
                if (s11NProvider.Helper != null)
                {
                    // An id is assigned to the control first and then read back as text.
                    s11NProvider.Helper.AssignNextRegionId(control);
                    res.regionid = s11NProvider.Helper.GetRegionId(control).ToString();
                }
                // store bookmark tag
                string bmTag = BookmarkTags.BookmarkTag.GetBookmarkTag(control);
                // Only a non-empty tag is stored, and the record holds a single tag.
                if (bmTag.IsNotEmpty())
                {
                    res.Tag = bmTag; // in previous solution one region had only one bookmark
                }

                // The provider is set on the record before the control builds its data from that
                // record.
                res.S11NProvider = s11NProvider;
                object regionPersistentData = providerControl.GetRegionPersistentData(res);
                // Data implementing IHasPreSerialize is prepared before it is stored.
                if (regionPersistentData is PersistentDataObjects.IHasPreSerialize)
                {
                    (regionPersistentData as PersistentDataObjects.IHasPreSerialize).PreSerialize();
                }
                
                var protectableDataType = regionPersistentData as IProtectableDataType;
                // When Protect is set, the data is wrapped in ProtectedItemType under its XML root
                // name; ConvertFromIRegionType unwraps it again.
                res.Item = protectableDataType != null && protectableDataType.Protect ? 
                    new ProtectedItemType { DataToProtect = protectableDataType, itemtype = protectableDataType.XmlRootElementName } : 
                    regionPersistentData;

                // Dimensions come from the element chosen for dimension serialization, which need
                // not be the control itself.
                FrameworkElement el = RegionPersistentData.GetFrameworkElementForDimensionsSerialization(control);
                if (DebugTools.AssertNotNull(el).Passed)
                {
                    // NaN means auto size in WPF, so only explicit Height and Width are written,
                    // while actual sizes are written whenever the element exists.
                    if (!double.IsNaN(el.Height))
                    {
                        res.SetHeight(el.Height);
                    }
                    if (!double.IsNaN(el.Width))
                    {
                        res.SetWidth(el.Width);
                    }
                    res.actualHeight = el.ActualHeight;
                    res.actualHeightSpecified = true;
                    res.actualWidth = el.ActualWidth;
                    res.actualWidthSpecified = true;
                }

                // The border flag is only ever set to true here; a hidden border leaves the
                // record's default.
                if (control is IWhiteboardItem)
                {
                    var element = control as DependencyObject;
                    if (element != null && Core.Whiteboard.WhiteboardDependencyProperties.GetIsRegionBorderVisible(element))
                    {
                        res.ShowBorder = true;
                    }
                }
                return res;
            }
            // Reached for any control that does not implement IPersistentDataProvider.
            throw new NotImplementedException(string.Format("can't convert object {0} to IRegionType", control.GetType()));
        }

        /// <summary>
        /// skip may veto a region, which returns null; deserializationPrologue runs on the new
        /// control just before Deserialize.
        /// </summary>
        public Serialization.IRegionPersistentData ConvertFromIRegionType(Serialization.IDeS11NProvider deS11NProvider, Action<UIElement> deserializationPrologue,
            PersistentDataObjects.IRegionType regionData, Func<PersistentDataObjects.IRegionType, bool> skip)
        {
            // Unwrapping comes first, so both skip and the type dispatch see the inner item; the
            // provider is attached to the wrapper.
            var protectedItem = regionData.Item as ProtectedItemType;
            if (protectedItem != null)
            {
                protectedItem.DeS11NProvider = deS11NProvider;
                // Replaces Item in the passed record itself, not in a copy.
                regionData.Item = protectedItem.DataToProtect;
            }

            if (skip != null && skip(regionData))
            {
                return null;
            }

            object regionSerializedData = regionData.Item;
            Serialization.IRegionPersistentData persistentData = null;
            // Each stored item type maps to a new control and its persistent-data wrapper;
            // containers get Instance for their nested regions.
            if (regionSerializedData is PersistentDataObjects.mathType)
            {
                persistentData = new MathRegionPersistentData(new EquationControl());
            }
            else if (regionSerializedData is PersistentDataObjects.plotType)
            {
                // Returns null for an unrecognized plot kind, which leads to the
                // NotImplementedException below.
                persistentData = CreatePlotTypedPersistentData(regionSerializedData as PersistentDataObjects.plotType);
            }
            else if (regionSerializedData is worksheetRegionTypeSpectable)
            {
                persistentData = new SpecTableRegionPersistentData(new SpecTableControl(0, 0));
            }
            else if (regionSerializedData is PersistentDataObjects.solveBlockType)
            {
                var control = new SolveBlockControl();
                control.RegionFactory = Instance;
                control.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                persistentData = new ContainerRegionPersistentData(control);
            }
            else if (regionSerializedData is PersistentDataObjects.includeWorksheetType)
            {
                persistentData = new IncludeRegionPersistentData(new IncludeWorksheetControl
                {
                    RegionFactory = Instance
                });
            }
            else if (regionSerializedData is PersistentDataObjects.pictureType)
            {
                persistentData = new ImageRegionPersistentData(new ImageControl());
            }
            else if (regionSerializedData is excelContainerType)
            {
                persistentData = new ExcelContainerRegionPersistentData(new ExcelContainer());
            }
            else if (regionSerializedData is chartContainerType)
            {
                persistentData = new ChartContainerRegionPersistentData(new ChartContainer());
            }
            else if (regionSerializedData is PersistentDataObjects.textType)
            {
                RichTextWithEmbeddedItem control;
                // istextblock picks a Paragraph, otherwise a TextRegion; both use the same rich
                // text wrapper.
                if ((regionSerializedData as PersistentDataObjects.textType).istextblock)
                {
                    control = new Paragraph();
                    control.RegionFactory = Instance;
                    control.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                }
                else
                {
                    control = new TextRegion();
                    control.RegionFactory = Instance;
                    control.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                }
                persistentData = new RichTextBaseRegionPersistentData(control);
            }
            else if (regionSerializedData is fieldType)
            {
                // Returns null for an unrecognized field kind.
                persistentData = CreateTemplatedTextBoxTypedPersistentData(regionSerializedData as fieldType);
            }
            else if (regionSerializedData is excelComponentType)
            {
                var control = new ExcelComponentControl();
                control.RegionFactory = Instance;
                persistentData = new ExcelComponentPersistentData(control);
            }
            else if (regionSerializedData is chartComponentType)
            {
                var control = new ChartComponentControl();
                control.RegionFactory = Instance;
                persistentData = new ChartComponentPersistentData(control);
            }
            else if (regionSerializedData is PersistentDataObjects.worksheetRegionTypePageBreak)
            {
                persistentData = new WorksheetPageBreakPersistentData(new WorksheetPageBreak());
            }
            else if (regionSerializedData is AreaType)
            {
                var control = new Valbeza.Controls.CollapsibleArea.CollapsibleAreaControl();
                control.RegionFactory = Instance;
                control.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                persistentData = new ContainerRegionPersistentData(control);
            }
            else if (regionSerializedData is oleObjectRegionType)
            {
                persistentData = new OleObjectPersistentData(new OleObjectControl());
            }
            // Null here means no branch matched, or a plot or field kind was unrecognized.
            if (persistentData != null)
            {
                var customInitControl = persistentData.Control as ISupportCustomInitialization;
                if (customInitControl != null)
                {
                    // Raised before Deserialize and lowered only after it returns.
                    customInitControl.InCustomInitialization = true;
                }
                var solveBlock = persistentData.Control as ISolveBlockControl;
                if (solveBlock != null)
                {
                    // Solve blocks and plots get the text style handler here whichever branch
                    // created them.
                    solveBlock.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                }
                var plotControl = persistentData.Control as PlotControlBase;
                if (plotControl != null)
                {
                    plotControl.TextStyleChangedHandler = deS11NProvider.TextStyleChangedHandler;
                }
                if (deserializationPrologue != null)
                {
                    deserializationPrologue(persistentData.Control);
                }
                // The provider must be set before Deserialize reads the record.
                persistentData.DeS11NProvider = deS11NProvider;
                persistentData.Deserialize(regionData);
                if (customInitControl != null)
                {
                    customInitControl.InCustomInitialization = false;
                }
                return persistentData;
            }
            // Unrecognized item types, plot kinds and field kinds end here.
            throw new NotImplementedException();
        }

        #region helper methods

        public Serialization.IRegionPersistentData CreateFailedRegionPersistentData()
        {
            // Placeholder image from the core controls' resources; freezing makes the bitmap
            // read-only and usable across threads.
            var bmpImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Valbeza.Controls.Core;component/images/deserialization_failed.png"));
            bmpImage.Freeze();
            var imagePersistentData = new ImageRegionPersistentData(new ImageControl() { Source = bmpImage });
            // The annotation records the failure, and ConvertToIRegionType writes it out with the
            // region's other annotations.
            MC14ConversionAnnotation.AddConversionAnnotation(imagePersistentData.Control,
                PersistentDataObjects.MC14ConversionAnnotationType.deserializationFailed_91);
            return imagePersistentData;
        }

        private static Serialization.IRegionPersistentData CreateTemplatedTextBoxTypedPersistentData(fieldType fieldType)
        {
            // Four field kinds map to templated text box controls; any other choice returns null.
            switch (fieldType.ItemElementName)
            {
                case ItemChoiceType1.datefield:
                    return new TemplatedTextBoxPersistentData(new SavedDateControl());
                case ItemChoiceType1.filenamefield:
                    return new TemplatedTextBoxPersistentData(new FileNameControl());
                case ItemChoiceType1.filepathfield:
                    return new TemplatedTextBoxPersistentData(new FilePathControl());
                case ItemChoiceType1.pagenumberfield:
                    return new TemplatedTextBoxPersistentData(new PageNumberControl());
            }
            return null;
        }

        private static Serialization.IRegionPersistentData CreatePlotTypedPersistentData(PersistentDataObjects.plotType plotData)
        {
            // XY and polar plots share PlotRegionPersistentData, contour and 3D plots have their
            // own wrappers, and any other kind returns null.
            var plotSerializationItem = plotData.Item;
            if (plotSerializationItem is PersistentDataObjects.xyPlotType)
            {
                return new PlotRegionPersistentData(new XYPlotControl());
            }
            if (plotSerializationItem is PersistentDataObjects.polarPlotType)
            {
                return new PlotRegionPersistentData(new PolarPlotControl());
            }
            if (plotSerializationItem is PersistentDataObjects.contourPlotType)
            {
                return new ContourPlotRegionPersistentData(new Plots.Contour.View.ContourPlotControl());
            }
            if (plotSerializationItem is PersistentDataObjects.Plot3DType)
            {
                return new Plot3DRegionPersistentData(new Plots.Plot3D.View.PlotControl3D());
            }
            return null;
        }

        #endregion helper methods

        #endregion

    }
}
