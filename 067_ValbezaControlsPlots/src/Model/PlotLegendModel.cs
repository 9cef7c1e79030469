/*
 * Holds a plot legend's display settings (visibility, border, position and width) and an ordered
 * list of legend items, raising PropertyChanged only when a setter receives a different value. The
 * settings are loaded and saved in two forms: as a plotBaseTypeLegend object through
 * SetRegionPersistentData and GetRegionPersistentData, and as a "legend" XML element through
 * RegionXml. The object form maps positions by matching enum member names while ignoring case. The
 * XML form maps them through the two private converters, which use hyphenated strings. Both load
 * paths assign through the property setters, so loading raises notifications for any values that
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Xml;
using IDeS11NProvider = Valbeza.Serialization.IDeS11NProvider;
using IS11NProvider = Valbeza.Serialization.IS11NProvider;

namespace Valbeza.Controls.Plots.Model {
    internal class PlotLegendModel : IPlotLegendModel, INotifyPropertyChanged, IPersistentDataProvider {
        /// <summary>
        /// A new instance starts with Position Below, ShowPlotLegend and ShowBorder false,
        /// LegendWidth NaN and no legend items.
        /// </summary>
        public PlotLegendModel(PlotType plotType) {
            Position = LegendPositions.PlotLegendPosition.Below;
            PlotType = plotType;
        }

        public PlotType PlotType { get; }

        private bool _isDirty;

        /// <summary>
        /// Unlike the other settings, this is a plain field with no change notification, and
        /// nothing in this class sets it.
        /// </summary>
        public bool IsDirty {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        private bool _showPlotLegend;

        public bool ShowPlotLegend {
            get { return _showPlotLegend; }
            set {
                // Returning early when the value is unchanged keeps a repeated assignment, such as
                // one made while loading, from raising a notification.
                if (_showPlotLegend == value) {
                    return;
                }

                _showPlotLegend = value;
                OnPropertyChanged("ShowPlotLegend");
            }
        }

        private LegendPositions.PlotLegendPosition _position;

        public LegendPositions.PlotLegendPosition Position {
            get { return _position; }
            set {
                if (_position == value) {
                    return;
                }

                _position = value;
                OnPropertyChanged("Position");
            }
        }

        private bool _showBorder;

        public bool ShowBorder {
            get { return _showBorder; }
            set {
                if (_showBorder == value) {
                    return;
                }

                _showBorder = value;
                OnPropertyChanged("ShowBorder");
            }
        }

        /// <summary>
        /// NaN stands for "no explicit width", and RegionXml leaves out the legendWidth attribute
        /// while the value is NaN.
        /// </summary>
        private double _legendWidth = double.NaN;

        public double LegendWidth {
            get { return _legendWidth; }
            set {
                // Equals is used because NaN == NaN is false while NaN.Equals(NaN) is true, so
                // assigning NaN again raises no notification.
                if (_legendWidth.Equals(value)) {
                    return;
                }

                _legendWidth = value;
                OnPropertyChanged("LegendWidth");
            }
        }

        /// <summary>
        /// Items keep the order given by AddLegendItem indexes, and adding or removing an item
        /// raises no notification.
        /// </summary>
        private readonly IList<IPlotLegendItem> _legendItems = new List<IPlotLegendItem>();
        public IEnumerable<IPlotLegendItem> PlotLegendItems {
            get { return _legendItems; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void AddLegendItem(IPlotLegendItem legendItem, int index) {
            // The index must be from 0 to the current count; List.Insert throws
            // ArgumentOutOfRangeException otherwise, for example index 3 on a two-item list.
            _legendItems.Insert(index, legendItem);
        }

        public void RemoveLegendItem(IPlotLegendItem legendItem) {
            // Removes only the first matching item and does nothing if the item is not present.
            _legendItems.Remove(legendItem);
        }

        public IS11NProvider S11NProvider { get; set; }
        public IDeS11NProvider DeS11NProvider { get; set; }

        /// <summary>
        /// Every path returns null; only the legend settings are applied.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data) {
            if (data == null) {
                return null;
            }

            // If the data has the wrong type, the assertion is reported and no settings change.
            if (DebugTools.DevAssert(data is plotBaseTypeLegend, "Data should be of type plotBaseTypeLegend").Failed) {
                return null;
            }

            var legend = (plotBaseTypeLegend)data;
            ShowPlotLegend = legend.display;
            ShowBorder = legend.showborder;
            LegendPositions.PlotLegendPosition pos;
            // Maps through the member name, ignoring case. For example, the persisted value below
            // becomes the text "below", which parses to Below; a name with no matching member
            // falls back to Below.
            Position = Enum.TryParse(legend.position.ToString(), true, out pos) ? pos : LegendPositions.PlotLegendPosition.Below;
            LegendWidth = legend.legendWidth;
            return null;
        }

        /// <summary>
        /// Builds a new plotBaseTypeLegend on each call, and a NaN width is copied through
        /// unchanged.
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider) {
            var legend = new plotBaseTypeLegend { display = ShowPlotLegend, showborder = ShowBorder };
            plotBaseTypeLegendPosition position;
            // This is the reverse name mapping, and a Position whose name has no matching
            // persisted member is written as below.
            legend.position = Enum.TryParse(Position.ToString(), true, out position) ? position : plotBaseTypeLegendPosition.below;
            legend.legendWidth = LegendWidth;
            return legend;
        }

        /// <summary>
        /// Produces the hyphenated text that TryConvertToPlotLegendPosition reads back, and throws
        /// for any value outside the five listed.
        /// </summary>
        private static string ConvertToPlotBaseTypeLegendPosition(LegendPositions.PlotLegendPosition position) {
            switch (position) {
                case LegendPositions.PlotLegendPosition.Below:
                    return "below";
                case LegendPositions.PlotLegendPosition.TopLeft:
                    return "top-left";
                case LegendPositions.PlotLegendPosition.TopRight:
                    return "top-right";
                case LegendPositions.PlotLegendPosition.BottomLeft:
                    return "bottom-left";
                case LegendPositions.PlotLegendPosition.BottomRight:
                    return "bottom-right";
                default:
                    throw new ArgumentOutOfRangeException(nameof(LegendPositions.PlotLegendPosition));
            }
        }

        private static bool TryConvertToPlotLegendPosition(string value, out LegendPositions.PlotLegendPosition position) {
            if (string.IsNullOrWhiteSpace(value)) {
                position = LegendPositions.PlotLegendPosition.Below;
                return false;
            }

            // Trimming and lowercasing first means " Top-Left " still maps to TopLeft. For blank
            // or unknown text the method returns false, and the RegionXml setter then keeps the
            // current Position.
            switch (value.Trim().ToLowerInvariant()) {
                case "below":
                    position = LegendPositions.PlotLegendPosition.Below;
                    return true;
                case "top-left":
                    position = LegendPositions.PlotLegendPosition.TopLeft;
                    return true;
                case "top-right":
                    position = LegendPositions.PlotLegendPosition.TopRight;
                    return true;
                case "bottom-left":
                    position = LegendPositions.PlotLegendPosition.BottomLeft;
                    return true;
                case "bottom-right":
                    position = LegendPositions.PlotLegendPosition.BottomRight;
                    return true;
                default:
                    position = LegendPositions.PlotLegendPosition.Below;
                    return false;
            }
        }

        public XmlNode RegionXml {
            get {
                // Each get builds a fresh element owned by a new XmlDocument, in the namespace
                // that the shared namespace manager maps to the empty prefix.
                var document = new XmlDocument();
                string nameSpace = XmlWorksheetData.McdxNameSpaceManager.LookupNamespace(string.Empty);
                var legendElement = document.CreateElement("legend", nameSpace);

                // XmlConvert writes lowercase "true" or "false", which bool.TryParse in the setter
                // reads back because it ignores case.
                legendElement.SetAttribute("display", XmlConvert.ToString(ShowPlotLegend));
                legendElement.SetAttribute("show-border", XmlConvert.ToString(ShowBorder));
                legendElement.SetAttribute("position", ConvertToPlotBaseTypeLegendPosition(Position));
                if (!double.IsNaN(LegendWidth)) {
                    // Invariant culture keeps the decimal point fixed, so 12.5 is written as
                    // "12.5" and not "12,5", matching the invariant parse in the setter.
                    legendElement.SetAttribute("legendWidth", LegendWidth.ToString(CultureInfo.InvariantCulture));
                }

                return legendElement;
            }
            set {
                // A null node leaves every setting unchanged.
                if (value == null) {
                    return;
                }

                // Each attribute is optional; a missing or unparseable one leaves its property as
                // it was, so partial XML updates only the attributes it contains.
                var displayAttribute = value.Attributes?["display"];
                if (displayAttribute != null && bool.TryParse(displayAttribute.Value, out var showLegend)) {
                    ShowPlotLegend = showLegend;
                }

                var showBorderAttribute = value.Attributes?["show-border"];
                if (showBorderAttribute != null && bool.TryParse(showBorderAttribute.Value, out var showBorder)) {
                    ShowBorder = showBorder;
                }

                var positionAttribute = value.Attributes?["position"];
                if (positionAttribute != null && TryConvertToPlotLegendPosition(positionAttribute.Value, out var position)) {
                    Position = position;
                }

                var legendWidthAttribute = value.Attributes?["legendWidth"];
                if (legendWidthAttribute != null &&
                    double.TryParse(legendWidthAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var legendWidth)) {
                    LegendWidth = legendWidth;
                }
            }
        }
    }
}
