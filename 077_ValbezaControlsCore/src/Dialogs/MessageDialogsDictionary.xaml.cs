/*
 * Defines the string keys that name message-dialog buttons, and a resource dictionary class whose
 * XAML content InitializeComponent loads.
 */
using System.Windows;

namespace Valbeza.Controls.Core.Dialogs
{
    /// <summary>
    /// MessageDialogBase.AddButton uses each key twice: as the resource key for the button's
    /// content, and as the lookup key for choosing the default and cancel buttons.
    /// </summary>
    public class MessageDialogsKeys
    {
        public const string SaveButtonKey = "Save";

        public const string CancelButtonKey = "Cancel";

        public const string YesButtonKey = "Yes";

        public const string NoButtonKey = "No";

        public const string DoNotSaveButtonKey = "DoNotSave";

        public const string SaveWithoutSyncButtonKey = "SaveWithoutSync";

        public const string SaveAndSyncButtonKey = "SaveAndSync";

        public const string OkButtonKey = "Ok";
    }

    /// <summary>
    /// Interaction logic for MessageDialogsDictionary.xaml
    /// </summary>
    public partial class MessageDialogsDictionary : ResourceDictionary
    {
        public MessageDialogsDictionary()
        {
            this.InitializeComponent();
        }
    }
}
