using Valbeza.Controls.Core;
using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
   /// <summary>
   /// Snapshot of an OLE container item taken before a resize, so the resize can be undone,
   /// including where every other whiteboard item stood.
   /// </summary>
   internal class OleComponentResizeData : IResizeData
   {
      public double InputSectionHeight { get; private set; }
      public double OutputSectionHeight { get; private set; }
      // The old size of this element
      public Size OldSize { get; private set; }
      // The old minimum size of this element
      public Size OldMinSize { get; private set; }
      // The old containerItemTop
      public double OleContainerItemTop { get; private set; }
      // The old containerItemSize
      public Size OleContainerItemSize { get; private set; }
      // The old locations of all other items that were on whiteboard when this item was being resized
      public Dictionary<IWhiteboardItem, Point> LocationMap { get; private set; }

      public OleComponentResizeData(Size oldSize, 
                                    Size oldMinSize, 
                                    double oleContainerItemTop, 
                                    double oleContainerItemWidth, 
                                    double oleContainerItemHeight, 
                                    double inputHeight, 
                                    double outputHeight,
                                    Dictionary<IWhiteboardItem, Point> locationMap)
      {
         OldSize = oldSize;
         OldMinSize = oldMinSize;
         OleContainerItemTop = oleContainerItemTop;
         // Width and height arrive separately and are stored as one Size; they are not checked, so
         // a negative value throws here.
         OleContainerItemSize = new Size(oleContainerItemWidth, oleContainerItemHeight);
         // The map is kept by reference, not copied, so later changes by the caller show up here.
         LocationMap = locationMap;
         InputSectionHeight = inputHeight;
         OutputSectionHeight = outputHeight;
      }
   }
}
