/*
 * View model adding Height and Width, which are read and written straight through to the resizable
 * model obtained by casting the base model.
 */
using System;
namespace Valbeza.Controls.InputControls;

public class InputResizableControlViewModel : InputControlViewModel, IInputResizableControlViewModel
{
    public InputResizableControlViewModel( IInputResizableControlModel model ) : base( model )
    {
        // Raised once after construction so bound views read the model's initial size.
        OnPropertyChanged( nameof( Height ) );
        OnPropertyChanged( nameof( Width ) );
    }


    private IInputResizableControlModel Model => (IInputResizableControlModel) _model;


    public virtual Double Height
    {
        get
        {
            return Model.Height;
        }

        set
        {
            // Skips the write and the notification when the height is unchanged.
            if( Model.Height != value )
            {
                Model.Height = value;
                OnPropertyChanged( nameof( Height ) );
            }
        }
    }


    public virtual Double Width
    {
        get
        {
            return Model.Width;
        }

        set
        {
            Model.Width = value;
            OnPropertyChanged( nameof( Width ) );
        }
    }
}
