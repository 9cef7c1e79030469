/*
 * Represents a page break in a worksheet: a control 2 units high, moved vertically by a render
 * transform. It saves itself as a worksheetRegionTypePageBreak and restores no regions.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Worksheet
{
  public partial class WorksheetPageBreak : Control, IWorksheetPageBreak, IPersistentDataProvider
  {
    public const double PageBreakHeight = 2;
    double _verticalPosition;
    public WorksheetPageBreak()
    {
      InitializeComponent();
      Height = PageBreakHeight;
    }

    public double VerticalPosition
    {
      private get => _verticalPosition;
      set
      {
        _verticalPosition = value;
        // Each set replaces the transform, so the break is drawn offset from its layout position
        // by exactly the latest value.
        RenderTransform = new TranslateTransform(0, VerticalPosition);
      }
    }

    public int NextPage { get; set; }

    public Point Location => new Point(WorksheetControl.GetWorksheetLeft(this), WorksheetControl.GetWorksheetTop(this));

    /// <summary>
    /// Returns null rather than a list of restored regions.
    /// </summary>
    public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
    {
      return null;
    }

    public object GetRegionPersistentData(IS11NProvider s11NProvider)
    {
      return new worksheetRegionTypePageBreak();
    }
  }
}
