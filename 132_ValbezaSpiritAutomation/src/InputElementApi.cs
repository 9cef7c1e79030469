using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Sends keys, text and clipboard commands to one element as the keyboard would: each key and
    /// each character goes to the element that has focus inside it (or to the element itself when
    /// nothing inside it has focus), so input bindings and command bindings of the element and its
    /// ancestors handle it as they handle a real key.
    /// </summary>
    public class InputElementApi : IInputElementApi
    {
        /// <summary>
        /// Read on every use, so an API built on a getter follows the element the getter gives now.
        /// </summary>
        private readonly Func<UIElement> _elementGetter;

        public InputElementApi(UIElement element) : this(() => element)
        {
        }

        public InputElementApi(Func<UIElement> elementGetter)
        {
            _elementGetter = elementGetter;
        }

        /// <summary>
        /// The element this API sends its input to.
        /// </summary>
        protected UIElement InputElement => _elementGetter();

        public object WrappedObject => InputElement;

        /// <summary>
        /// Waits until the element's dispatcher has done all its pending work (layout, rendering,
        /// loading) and is idle.
        /// </summary>
        protected void WaitForUIReady()
        {
            WpfUtils.WaitForIdle(InputElement.Dispatcher.Thread);
        }

        /// <summary>
        /// The element's WPF name (x:Name).
        /// </summary>
        public string Name => (InputElement as FrameworkElement)?.Name;

        /// <summary>
        /// True when the focus of the element's focus scope is on the element or inside it.
        /// </summary>
        public virtual bool IsActive => FocusedElementWithin != null;

        /// <summary>
        /// Where keys and commands go: the focused element when it is the element or inside it,
        /// else the element itself.
        /// </summary>
        protected virtual IInputElement FocusedElement => FocusedElementWithin ?? InputElement;

        private IInputElement FocusedElementWithin
        {
            get
            {
                var element = InputElement;
                if (element == null)
                {
                    return null;
                }

                var focused = element.GetFocusedElementInSameScope() as DependencyObject;
                if (focused == null)
                {
                    return element.IsKeyboardFocusWithin ? Keyboard.FocusedElement : null;
                }

                return focused == element || (focused is Visual visual && element.IsAncestorOf(visual))
                    ? (IInputElement)focused
                    : null;
            }
        }

        /// <summary>
        /// Gives the element the focus.
        /// </summary>
        public virtual void Activate()
        {
            var element = InputElement;
            if (element != null)
            {
                element.Focus();
                WpfUtils.DoEvents();
            }
        }

        /// <summary>
        /// Reads the element again (the element under the API may have been replaced, as when the
        /// document it stood for was closed) and gives it the input.
        /// </summary>
        public void RefreshInputElement()
        {
            Activate();
        }

        /// <summary>
        /// Types the text, one character after the other, each to the element focused at the time
        /// (typing the first character may create or focus another element).
        /// </summary>
        public void Keypress(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            foreach (var character in str)
            {
                var target = FocusedElement;
                var composition = new TextComposition(InputManager.Current, target, character.ToString());
                var preview = new TextCompositionEventArgs(Keyboard.PrimaryDevice, composition)
                {
                    RoutedEvent = TextCompositionManager.PreviewTextInputEvent
                };
                target.RaiseEvent(preview);
                if (!preview.Handled)
                {
                    target.RaiseEvent(new TextCompositionEventArgs(Keyboard.PrimaryDevice, composition)
                    {
                        RoutedEvent = TextCompositionManager.TextInputEvent
                    });
                }
            }

            WpfUtils.DoEvents();
        }

        public void MoveLeft() => PressKey(Key.Left);

        public void MoveRight() => PressKey(Key.Right);

        public void MoveDown() => PressKey(Key.Down);

        public void MoveUp() => PressKey(Key.Up);

        public void PageUp() => PressKey(Key.PageUp);

        public void PageDown() => PressKey(Key.PageDown);

        public void Backspace() => PressKey(Key.Back);

        public void Delete() => PressKey(Key.Delete);

        public void CarriageReturn() => PressKey(Key.Enter);

        public void Undo() => ExecuteCommand(ApplicationCommands.Undo);

        public void Redo() => ExecuteCommand(ApplicationCommands.Redo);

        public void Copy() => ExecuteCommand(ApplicationCommands.Copy);

        public void Cut() => ExecuteCommand(ApplicationCommands.Cut);

        public void Paste() => ExecuteCommand(ApplicationCommands.Paste);

        /// <summary>
        /// Deletes the active region, or the selected regions (Ctrl+D).
        /// </summary>
        public virtual void DeleteRegion() => ExecuteCommand(WhiteboardCommands.DeleteActiveOrSelectedItems);

        /// <summary>
        /// Places the given string on the system clipboard.
        /// </summary>
        public void CopyToClipboard(string value)
        {
            Clipboard.SetText(value ?? string.Empty);
        }

        /// <summary>
        /// Places the text of the DITA (XML) file on the system clipboard; a relative name is taken
        /// from the current directory.
        /// </summary>
        public void CopyDitaFileToClipboard(string fileName)
        {
            CopyToClipboard(File.ReadAllText(Path.GetFullPath(fileName)));
        }

        private void ExecuteCommand(RoutedCommand command)
        {
            command.Execute(null, FocusedElement);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Presses and releases the key on the focused element, raising the preview and bubbling
        /// key events (the bubbling key-down is where input bindings and command gestures match).
        /// </summary>
        private void PressKey(Key key)
        {
            var target = FocusedElement;
            var source = PresentationSource.FromVisual(target as Visual ?? InputElement)
                         ?? PresentationSource.CurrentSources.OfType<PresentationSource>().FirstOrDefault();
            if (source == null)
            {
                throw new InvalidOperationException("Keys can only be sent to an element that is shown in a window.");
            }

            RaiseKeyEvents(target, source, key, Keyboard.PreviewKeyDownEvent, Keyboard.KeyDownEvent);
            RaiseKeyEvents(target, source, key, Keyboard.PreviewKeyUpEvent, Keyboard.KeyUpEvent);

            WpfUtils.DoEvents();
        }

        /// <summary>
        /// A handled preview event stops the key, as it does for a real key.
        /// </summary>
        private static void RaiseKeyEvents(IInputElement target, PresentationSource source, Key key, RoutedEvent previewEvent, RoutedEvent routedEvent)
        {
            var preview = new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = previewEvent };
            target.RaiseEvent(preview);
            if (!preview.Handled)
            {
                target.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = routedEvent });
            }
        }
    }
}
