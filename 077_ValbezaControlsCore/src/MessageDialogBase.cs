using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Base class for dialog boxes that can be styled (and localized) via XAML resources
    /// </summary>
    /// <typeparam name="T">Type of the dialog return codes. Must be an enum.</typeparam>
    public abstract class MessageDialogBase<T>
        : Window
        where T : struct
    {
        private const int IconImageSize = 32;

        /// <summary>
        /// Keyed by the resource key given to AddButton. Dictionary.Add throws on a repeated key,
        /// so each key can be added only once.
        /// </summary>
        private readonly Dictionary<string, Button> _buttonsDict = new Dictionary<string, Button>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialogBase{T}"/> class.
        /// </summary>
        /// <param name="ownerWindow">The owner Window. May be <c>null</c></param>
        /// <param name="caption">The Caption for the dialog window</param>
        protected MessageDialogBase(Window ownerWindow, string caption)
        {
            if (ownerWindow != null)
            {
                Owner = ownerWindow;
            }
            Title = caption;
        }

        /// <summary>
        /// Gets the control for the message.
        /// </summary>
        [CanBeNull]
        protected abstract TextBlock Message { get; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        [CanBeNull]
        protected abstract Image Image { get; }

        /// <summary>
        /// Gets the buttons.
        /// </summary>
        [CanBeNull]
        protected abstract ItemsControl Buttons { get; }

        /// <summary>
        /// Sets the message, image and buttons.
        /// </summary>
        protected void SetMessageImageAndButtons([CanBeNull] string messageText, MessageBoxImage imageName,
            [CanBeNull] string defaultButtonKey, [CanBeNull] string cancelButtonKey)
        {
            if (Message != null)
            {
                Message.Text = messageText;
            }
            else
            {
                // A dialog without a message control may only be given empty text.
                DebugTools.DevAssert(EnumerableExtensions.IsNullOrEmpty(messageText));
            }
            if (Image != null)
            {
                // With None the image keeps its visibility from XAML; only a real icon is shown,
                // at IconImageSize pixels.
                if (imageName != MessageBoxImage.None)
                {
                    Image.Visibility = Visibility.Visible;
                    Image.Source = ImageUtils.GetImageSourceFromIcon(ImageUtils.MessageBoxImageToIcon(imageName), IconImageSize);
                }
            }
            else
            {
                DebugTools.DevAssert(imageName == MessageBoxImage.None);
            }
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
                    // Kept for OnClosed. It stays null when the key was not found.
                    CancelButton = cancelButton;
                }
            }

            // Cleared so that only a later button click, or OnClosed, decides the outcome.
            Result = null;
        }

        /// <summary>
        /// Gets or sets the cancel button.
        /// </summary>
        private Button CancelButton { get; set; }

        /// <summary>
        /// Gets or sets the result of the dialog.
        /// </summary>
        protected T? Result { get; set; }

        /// <summary>
        /// Sets the dialog result and closes the window.
        /// </summary>
        protected void SetDialogResultAndClose(T result)
        {
            Result = result;
            Close();
        }

        /// <summary>
        /// Called when any button was clicked.
        /// </summary>
        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // The sender must be a button made by AddButton, because its Tag carries the T value.
            SetDialogResultAndClose(GetButtonValue((Button)sender));
        }

        /// <summary>
        /// Adds a button to the dialog.
        /// </summary>
        protected void AddButton(string key, T result)
        {
            // The caption comes from resources, so it can be localized in XAML. FindResource
            // throws when the key is missing.
            Button button = new Button
            {
                Content = FindResource(key)
            };
            SetButtonValue(button, result);
            _buttonsDict.Add(key, button);
            // Buttons must be supplied by any dialog that adds buttons. Items appear in the order
            // they are added.
            Buttons.Items.Add(button);
        }

        /// <summary>
        /// Raised when the <see cref="Window"/> has closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Closing without a button click leaves Result null, so the cancel button's value is
            // used instead. With no cancel button, Result stays null.
            if (Result == null && CancelButton != null)
            {
                Result = GetButtonValue(CancelButton);
            }
        }

        /// <summary>
        /// Sets the value of the button.
        /// </summary>
        private static void SetButtonValue(Button button, T result)
        {
            button.Tag = result;
        }

        /// <summary>
        /// Gets the value of the button.
        /// </summary>
        private static T GetButtonValue(Button button)
        {
            // Unboxes the value stored by SetButtonValue. A Tag of any other type throws
            // InvalidCastException.
            return (T)button.Tag;
        }
    }
}
