/*
 * Captures resize data from an old size and a new size, and later restores that data.
 */
#region Using directives

using System.Windows;


#endregion

namespace Valbeza.Controls.Core
{
    public interface IResizableElementViewModelWithDataStore
    {
        IResizeData StoreResizeData(Size oldSize, Size newSize);
        void RestoreResizeData(IResizeData resizeData);
        
    }
}
