/*
 * Contract for whiteboard items that can close an OLE object and report whether it is open.
 */
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.Core {
    public interface IBaseOleObjectControl: IWhiteboardItem, INotifyPropertyChanged {


        void CloseOle();
        bool IsOleOpen();


    }
}
