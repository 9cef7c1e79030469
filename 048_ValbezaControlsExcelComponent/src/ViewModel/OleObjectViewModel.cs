/*
 * A view model for an OLE object. It creates the object either from a dialog or from a PROG ID,
 * then sizes it in PostCreation. For undo and redo it records resize data: StoreResizeData saves
 * the old size and the diagonal lengths of the old and new sizes in an OleObjectResizeData.
 * RestoreResizeData reads the undo diagonal from that data, and CoerceNewSize reads the redo
 * diagonal.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.PersistentData;
using System;
using System.Windows;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
   public class OleObjectViewModel : OleContainerViewModel<OleObjectModel, IOleObjectModel, oleObjectRegionType>
   {
      public OleObjectViewModel(bool autoResize) 
          : base(new OleObjectModel(autoResize), new Size(4.800000000000001, 4.800000000000001))
      {
      }

      public bool CreateOleWithDialog(IntPtr winHandler, string dialogTitle, string oleContainerPath)
      {
         bool isSuccess;
         bool correctOle;
         bool unusedResult;
         // The three out values are discarded; callers only get the boolean returned by the base
         // call.
         return base.CreateOleWithDialog(winHandler, dialogTitle, oleContainerPath, out isSuccess, out correctOle, out unusedResult);
      }

      /// <summary>
      /// Creates OLE from the registered PROG ID, specified in the PROG ID field of the registry entry,
      /// Since we know the PROG ID will register a server, then it is correct
      /// </summary>
      public bool CreateOleWithProgId(string progId, string oleContainerPath)
      {
         return CreateOleFromProgId(progId, true, oleContainerPath);
      }

      protected override void PostCreation(bool isNew)
      {
         base.PostCreation(isNew);
         // Width and Height are set from the initial size before the branch, so both paths start
         // from the same size.
         Size size = EstablishInitialSize();
         Width = size.Width;
         Height = size.Height;
         var classId = Model.ClassId;
         // The hidden-size path is taken only for a new object with a non-empty class id that
         // OleUtils reports as a supported Excel object. Every other case goes through
         // UpdateOleSizeIfNeeded.
         if (isNew
             && classId != Guid.Empty
             && OleUtils.IsSupportedExcelGuid(classId))
         {
            // Supported excel objects, such as CXL, by default are hidden

            DebugTools.DevAssert(IsOleSiteRunning);

            Model.SetVisibleSize(false, true);
         }
         else
         {
            UpdateOleSizeIfNeeded();
         }
      }

      public bool RoundedInitialSizeIsZero()
      {
         // Because of rounding, a side shorter than 0.5 counts as zero. For example, a viewport of
         // 0.4 x 100 returns true.
         return OleViewportSize.IsEmpty ||
                Math.Round(OleViewportSize.Width) == 0 || Math.Round(OleViewportSize.Height) == 0;
      }

      /// <summary>
      /// Establish what initial size should be, relative to OLE viewport size 
      /// </summary>
      /// <returns></returns>
      public override Size EstablishInitialSize()
      {
         Size defaultSize = new Size(230.40000000000003, 153.60000000000002);
         Size size = OleViewportSize;
         if (RoundedInitialSizeIsZero())
         {
            // The default is also written back to OleViewportSize, so later checks see a non-zero
            // viewport.
            OleViewportSize = size = defaultSize;
         }
         if (!AutoResize)
         {
            // Without AutoResize, each side is capped separately by the default. For example, 500
            // x 100 becomes 230.4 x 100.
            size = new Size(Math.Min(size.Width, defaultSize.Width), Math.Min(size.Height, defaultSize.Height));
         }
         return ApplySizeRestrictions(size);
      }

      public IResizeData StoreResizeData(Size oldSize, Size newSize)
      {
         double undoDiagonal = CalculateDiagonalLength(oldSize);
         double redoDiagonal = CalculateDiagonalLength(newSize);
         return new OleObjectResizeData(oldSize, undoDiagonal, redoDiagonal);
      }

      public void RestoreResizeData(IResizeData resizeData)
      {
         var oleResizeData = resizeData as OleObjectResizeData;
         if (DebugTools.AssertNotNull(oleResizeData).Failed)
         {
            return;
         }
         Size oldSize = oleResizeData.OldSize;
         // If CoerceSize returns an empty size, the current Width and Height are left unchanged.
         Size newSize = CoerceSize(oldSize, oleResizeData.DiagonalForUndo);
         if (newSize.IsEmpty)
         {
            return;
         }
         Width = newSize.Width;
         Height = newSize.Height;
      }

      public Size CoerceNewSize(Size newSize, IResizeData resizeData)
      {
         var oleResizeData = resizeData as OleObjectResizeData;
         if (DebugTools.AssertNotNull(oleResizeData).Failed)
         {
            return newSize;
         }
         // If the data has the wrong type or the coerced size is empty, the requested size is
         // returned as it is.
         Size calculatedSize = CoerceSize(newSize, oleResizeData.DiagonalForRedo);
         if (calculatedSize.IsEmpty)
         {
            return newSize;
         }
         return calculatedSize;
      }
   }
}
