/*
 * A popup that can be shown or hidden and reports a selected history item as an int.
 */
using System;

namespace Valbeza.Controls.Internal
{
    internal interface IHistoryPopup
    {
        bool IsPopupOpen { get; }
        
        void Show();
        
        void Hide();

        event Delegate1<int> HistoryItemSelected;
    }
}
