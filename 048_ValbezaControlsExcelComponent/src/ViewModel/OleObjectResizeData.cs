using Valbeza.Controls.Core;
using System.Windows;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
   /// <summary>
   /// Undo/redo data for a plain OLE object; it stores only the old size and the diagonal lengths
   /// for both directions.
   /// </summary>
   internal class OleObjectResizeData : IResizeData
   {
      // The old size of this element
      public Size OldSize { get; private set; }
      // The diagonal size for redo
      public double DiagonalForRedo { get; private set; }
      // The diagonal size for undo
      public double DiagonalForUndo { get; private set; }

      public OleObjectResizeData(Size oldSize, double undoDiagonal, double redoDiagonal)
      {
         OldSize = oldSize;
         DiagonalForUndo = undoDiagonal;
         DiagonalForRedo = redoDiagonal;
      }
   }
}
