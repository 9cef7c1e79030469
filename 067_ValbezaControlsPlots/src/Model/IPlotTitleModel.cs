using System.ComponentModel;
using System.Xml;
using Valbeza.Controls.Text;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// The title of a plot or the label of an axis, with where and how it shows.
	/// </summary>
	public interface IPlotTitleModel : INotifyPropertyChanged, IPersistentDataProvider
	{
		RichTextTitle Title { get; set; }
		PlotTitleType TitleType { get; set; }
		bool IsDirty { get; set; }
		bool ShowTitle { get; set; }
		bool ShowBorder { get; set; }
		bool IsVertical { get; set; }
		LegendPositions.PlotTitlePosition Position { get; set; }
		IS11NProvider S11NProvider { get; set; }
		IDeS11NProvider DeS11NProvider { get; set; }
		XmlNode RegionXmlNode { get; set; }
	}
}
