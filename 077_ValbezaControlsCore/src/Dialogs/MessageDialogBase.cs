using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Valbeza.Controls.Core.Dialogs
{
    using Wpf;

    /// <summary>
    /// Class MessageDialogBase.
    /// </summary>
    /// <typeparam name="T">Type of the parameter</typeparam>
    /// <seealso cref="System.Windows.Window" />
    public abstract class MessageDialogBase<T> : Window
        where T : struct
    {
        /// <summary>
        /// Gets the message text block.
        /// </summary>
        /// <value>The message text block.</value>
        protected abstract TextBlock Message { get; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        protected abstract Image Image { get; }

        /// <summary>
        /// Gets the buttons.
        /// </summary>
        /// <value>The buttons.</value>
        protected abstract ItemsControl Buttons { get; }

        /// <summary>
        /// The buttons dictionary
        /// </summary>
        private readonly Dictionary<string, Button> _buttonsDict = new Dictionary<string, Button>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogBase{T}"/> class.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <param name="caption">The caption.</param>
        protected MessageDialogBase(Window ownerWindow, string caption)
        {
            // A null owner leaves the window without an owner.
            if (ownerWindow != null)
            {
                Owner = ownerWindow;
            }

            Title = caption;
        }

        /// <summary>
        /// Sets the message, image, default button and cancel button.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="defaultButtonKey">The default button key.</param>
        /// <param name="cancelButtonKey">The cancel button key.</param>
        protected void SetMessageImageAndButtons(string messageText, MessageBoxImage imageName, string defaultButtonKey, string cancelButtonKey)
        {
            if (Message != null)
            {
                Message.Text = messageText;
            }
            else
            {
                // A dialog without a message block is expected to receive no message text.
                DebugTools.DevAssert(messageText.IsNullOrEmpty());
            }

            if (Image != null)
            {
                // The image keeps its existing visibility when no image is requested.
                if (imageName != MessageBoxImage.None)
                {
                    Image.Visibility = Visibility.Visible;
                    Image.Source = ImageUtils.GetImageSourceFromIcon(ImageUtils.MessageBoxImageToIcon(imageName));
                }
            }
            else
            {
                DebugTools.DevAssert(imageName == MessageBoxImage.None);
            }

            // Buttons must be added with AddButton before this call, since keys are looked up in
            // the dictionary.
            if (DebugTools.AssertNotNull(_buttonsDict, "MessageDialogWithOptions without buttons is not supported").Passed)
            {
                if (defaultButtonKey != null)
                {
                    Button defaultButton;
                    if (_buttonsDict.TryGetValue(defaultButtonKey, out defaultButton))
                    {
                        defaultButton.IsDefault = true;
                    }
                    else
                    {
                        DebugTools.FailAssertion("MessageDialogWithOptions default button key must be null or in range of buttonsData");
                    }
                }

                if (cancelButtonKey != null)
                {
                    Button cancelButton;
                    if (_buttonsDict.TryGetValue(cancelButtonKey, out cancelButton))
                    {
                        cancelButton.IsCancel = true;
                    }
                    else
                    {
                        DebugTools.FailAssertion("MessageDialogWithOptions cancel button key must be null or in range of buttonsData");
                    }

                    // An unknown cancel key sets CancelButton to null, so closing then leaves
                    // Result null.
                    CancelButton = cancelButton;
                }
            }

            // Result starts null so OnClosed can tell a closed window from a clicked button.
            Result = null;
        }

        private Button CancelButton { get; set; }

        protected T? Result { get; set; }

        /// <summary>
        /// Sets the dialog result and close.
        /// </summary>
        /// <param name="result">The result.</param>
        protected void SetDialogResultAndClose(T result)
        {
            Result = result;
            Close();
        }

        /// <summary>
        /// Handles the button's Click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            // The window's DialogResult is true only for the default button; the typed choice
            // comes from the button's Tag.
            DialogResult = button.IsDefault;

            SetDialogResultAndClose(GetButtonValue(button));
        }

        /// <summary>
        /// Adds the button.
        /// </summary>
        /// <param name="key">The resource key of the button content.</param>
        /// <param name="result">The result value of the button.</param>
        /// <returns>The button created. Could be used to set focus.</returns>
        protected Button AddButton(string key, T result)
        {
            // key is both the resource key for the content and the dictionary key; adding the same
            // key twice throws.
            var button = new Button { Content = FindResource(key) };
            SetButtonValue(button, result);
            _buttonsDict.Add(key, button);
            Buttons.Items.Add(button);

            return button;
        }

        /// <summary>
        /// Called when the window is closed.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);

            // Closing without a button click reports the cancel button's value.
            if (!Result.HasValue &&
                CancelButton != null)
            {
                Result = GetButtonValue(CancelButton);
            }
        }

        /// <summary>
        /// Sets the button value.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="result">The result.</param>
        private static void SetButtonValue(Button button, T result)
        {
            button.Tag = result;
        }

        /// <summary>
        /// Gets the button value.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <returns>T.</returns>
        private static T GetButtonValue(Button button)
        {
            // Tag always holds a T set by SetButtonValue.
            return (T)button.Tag;
        }
    }
}
