/*
 * Restores a worksheet page break with only the common region deserialization and accepts only
 * region visitors.
 */
using System;
using Valbeza.Controls.Core;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
  public class WorksheetPageBreakPersistentData : RegionPersistentData
  {
    /// <summary>
    /// Control is null when the page break is not a FrameworkElement, because of the as-cast.
    /// </summary>
    public WorksheetPageBreakPersistentData(IWorksheetPageBreak pageBreak):
      base(pageBreak as System.Windows.FrameworkElement)
    {
    }

    public override object Accept(IVisitor visitor)
    {
      if (!(visitor is IVisitorFuncOfRegionPersistentData))
        throw new ArgumentException("Unknown visitor type to WorksheetPageBreakPersistentData");
      return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
    }
  }
}
