/*
 * Stores and restores resize data, and also coerces a proposed new size using stored data.
 */
#region Using directives

using System.Windows;


#endregion

namespace Valbeza.Controls.Core
{
    public interface IResizableElementWithDataStore
    {
        IResizeData StoreResizeData(Size oldSize, Size newSize);
        void RestoreResizeData(IResizeData resizeData);
        Size CoerceNewSize(Size newSize, IResizeData resizeData);

        
    }
}
