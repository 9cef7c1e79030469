/*
 * Keeps the display settings of a plot or axis title (shown, bordered, position, vertical) next to
 * a rich text Title, raising PropertyChanged whenever a setter changes a value. It persists them
 * in two ways: as an XML element through RegionXmlNode, and as a plotTitleType object through
 * GetRegionPersistentData and SetRegionPersistentData. The XML path uses the S11NProvider and
 * DeS11NProvider properties, while the object path receives its providers as arguments. Both read
 * paths restore the attributes first and touch Title only when it is non-null.
 */
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Controls.Text;
using Valbeza.Serialization;
using Valbeza.Xml;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml;
using static Valbeza.Controls.Plots.Model.LegendPositions;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.Plots.Model
{
    internal class PlotTitleModel : IPlotTitleModel, INotifyPropertyChanged, IPersistentDataProvider
    {
        bool _showTitle;
        /// <summary>
        /// Titles start at the plot boundary top until a setter or a load changes them.
        /// </summary>
        private PlotTitlePosition _position = PlotTitlePosition.PlotBoundaryTop;
        private bool _isDirty;
        private bool _showBorder;
        private bool _isVertical;

        public RichTextTitle Title { get; set; }

        public PlotTitleType TitleType { get; set; }

        /// <summary>
        /// The getter also reports the Title's own dirtiness, but the setter only touches the local
        /// flag, so assigning false can still leave IsDirty true while Title is dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty || (Title != null && Title.IsDirty);
            }
            set
            {
                _isDirty = value;
            }
        }

        /// <summary>
        /// Like the other settings, this setter ignores equal values, so PropertyChanged fires only
        /// on a real change; none of these setters marks the model dirty.
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                return _showTitle;
            }
            set
            {
                if (_showTitle == value)
                {
                    return;
                }
                _showTitle = value;
                OnPropertyChanged();
            }
        }

        public PlotTitlePosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position == value)
                {
                    return;
                }
                _position = value;
                OnPropertyChanged();
            }
        }

        public bool IsVertical
        {
            get
            {
                return _isVertical;
            }
            set
            {
                if (_isVertical == value)
                {
                    return;
                }
                _isVertical = value;
                OnPropertyChanged();
            }
        }

        public IS11NProvider S11NProvider { get; set; }
        public IDeS11NProvider DeS11NProvider { get; set; }

        public bool ShowBorder
        {
            get
            {
                return _showBorder;
            }
            set
            {
                if (_showBorder == value)
                {
                    return;
                }
                _showBorder = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each get builds a new detached element in the namespace the manager maps to the empty
        /// prefix; set copies values from a node into this model.
        /// </summary>
        public XmlNode RegionXmlNode { get => GetXmlNode(XmlWorksheetData.McdxNameSpaceManager.LookupNamespace(string.Empty)); set => SetXmlNode(value); }

        private XmlNode GetXmlNode(string wsNameSpace)
        {
            XmlDocument doc = new XmlDocument();
            // The main plot title is written as plotTitle and the axis titles as axisLabel.
            string tag = TitleType == PlotTitleType.Plot ? "plotTitle" : "axisLabel";
            XmlElement element = doc.CreateElement(tag, wsNameSpace);
            // Booleans are written as "true" or "false" and the position as its enum name, which
            // SetXmlNode reads back with Enum.Parse.
            element.SetAttribute("display", XmlConvert.ToString(ShowTitle));
            element.SetAttribute("show-border", XmlConvert.ToString(ShowBorder));
            element.SetAttribute("title-position", Position.ToString());
            element.SetAttribute("is-vertical", XmlConvert.ToString(IsVertical));

            // A missing or clean title writes only the four attributes, with no title child.
            if(Title == null || !IsDirty)
            {
                return element;
            }

            // When the serializer is also an IRegionType, Title receives the next region id and
            // that id is stored on the provider itself.
            if(S11NProvider is IRegionType regionType)
            {
                S11NProvider.Helper.AssignNextRegionId(Title);
                regionType.regionid = S11NProvider.Helper.GetRegionId(Title).ToString(); 
            }

            // Only a textType result adds a title child; any other result leaves the element with
            // just its four attributes.
            if (Title.GetRegionPersistentData(S11NProvider) is textType textType)
            {
                XmlElement titleElement = doc.CreateElement("title", wsNameSpace);
                if (textType.Any != null)
                {
                    // ImportNode makes a deep copy owned by this document; AppendChild rejects a
                    // node that belongs to another document.
                    XmlNode imported = doc.ImportNode(textType.Any, true);
                    titleElement.AppendChild(imported);
                }
                // These attributes are written only when true or non-empty, so on read their
                // absence leaves the textType defaults.
                if (textType.istextblock)
                {
                    titleElement.SetAttribute("is-text-block", XmlConvert.ToString(textType.istextblock));
                }
                if (!string.IsNullOrEmpty(textType.itemidref))
                {
                    titleElement.SetAttribute("item-idref", textType.itemidref);
                }
                element.AppendChild(titleElement);

                textType.PreSerialize();
            }

            return element;
        }

        private void SetXmlNode(XmlNode value)
        {
            // Missing attributes leave the current values unchanged, except is-vertical, which
            // always gets a value below.
            XmlAttribute titlePos = value.Attributes?["title-position"];
            if (titlePos != null)
            {
                // Enum.Parse throws on a name that is not a PlotTitlePosition, unlike the TryParse
                // used by SetRegionPersistentData.
                Position = (PlotTitlePosition)Enum.Parse(typeof(PlotTitlePosition), titlePos.Value);
            }
            XmlAttribute toShow = value.Attributes?["display"];
            if (toShow != null)
            {
                ShowTitle = XmlConvert.ToBoolean(toShow.Value);
            }
            XmlAttribute toShowBorder = value.Attributes?["show-border"];
            if(toShowBorder != null)
            {
                ShowBorder = XmlConvert.ToBoolean(toShowBorder.Value);
            }
            XmlAttribute isVertical = value.Attributes?["is-vertical"];
            // Without the attribute, the default depends on the title type: a YAxis title becomes
            // vertical (true), while a Plot title becomes horizontal (false).
            IsVertical = isVertical != null ? XmlConvert.ToBoolean(isVertical.Value) : TitleType == PlotTitleType.YAxis;

            if (Title == null)
            {
                return;
            }

            XmlNamespaceManager wsmgr = XmlWorksheetData.McdxNameSpaceManager;
            // The "ws:title" query resolves the ws prefix through the worksheet namespace manager.
            XmlNode titleNode = value.SelectSingleNode(XmlQualifiedName.ToString("title", "ws"), wsmgr);
            if(titleNode == null)
            {
                return;
            }

            textType textType = new textType();
            if (titleNode.FirstChild != null)
            {
                // Only the first child is kept, and the cast gives null when that child is text or
                // a comment rather than an element.
                textType.Any = titleNode.FirstChild as XmlElement;
            }
            XmlAttribute isTextBlock = titleNode.Attributes?["is-text-block"];
            if (isTextBlock != null)
            {
                textType.istextblock = XmlConvert.ToBoolean(isTextBlock.Value);
            }
            XmlAttribute itemIdRef = titleNode.Attributes?["item-idref"];
            if (itemIdRef != null)
            {
                textType.itemidref = itemIdRef.Value;
            }

            // The rebuilt textType is handed to Title together with the model's DeS11NProvider.
            Title.SetRegionPersistentData(DeS11NProvider, textType);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Accepts only a plotTitleType; null input or any other type makes the method return
        /// early, the latter after DevAssert reports it, and every path returns null.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            if (data == null)
            {
                return null;
            }

            if (DevAssert(data is plotTitleType, "Data should be of type plotTitleType").Failed)
            {
                return null;
            }

            plotTitleType plotTitleType = (plotTitleType)data;

            ShowTitle = plotTitleType.display;
            ShowBorder = plotTitleType.showborder;
            // An empty or unparsable position leaves Position as it was.
            if (!string.IsNullOrEmpty(plotTitleType.titleposition)
                && Enum.TryParse(plotTitleType.titleposition, out PlotTitlePosition position))
            {
                Position = position;
            }
            // Here isvertical is applied as stored, with no YAxis default.
            IsVertical = plotTitleType.isvertical;

            if (Title != null && plotTitleType.title != null)
            {
                Title.SetRegionPersistentData(d11NProvider, plotTitleType.title);
            }

            return null;
        }

        /// <summary>
        /// Builds the object form of the model; unlike the XML path, it includes the title whether
        /// or not anything is dirty and assigns no region id.
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            plotTitleType titleType = new plotTitleType
            {
                display = ShowTitle,
                showborder = ShowBorder,
                titleposition = Position.ToString(),
                isvertical = IsVertical
            };

            if (Title != null)
            {
                textType textType = Title.GetRegionPersistentData(s11NProvider) as textType;

                // If Title returns something other than a textType, the cast leaves title null.
                titleType.title = textType;
            }
            return titleType;
        }
    }
}
