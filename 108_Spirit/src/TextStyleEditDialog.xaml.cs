/*
 * Shows a modal dialog for creating or changing a text style and keeps its OK button in step with
 * WPF validation errors. ShowTextStyleEditDialog builds a TextStyleEditDialogViewModel, wraps it
 * in this window and reports whether the user confirmed. The constructor must run
 * InitializeComponent before InitPreviewWindow, because that step hands the XAML's MyRichTextBox
 * and the window's localized resources to the view model; DataContext is set only after that.
 * Button handlers change font size, indentation and colors through view-model properties.
 * ValidationErrorEvent keeps a per-control error count that decides OkIsEnabled.
 */
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for TextStyleEditDialog.xaml
    /// </summary>
    public partial class TextStyleEditDialog : Window
    {
        /// <summary>
        /// The indentation step in device independent units.
        /// </summary>
        public const int IndentJumps = 20;

        /// <summary>
        /// Backs TextStyleNames; the constructor copies the view model's separator-delimited list
        /// of style names into it.
        /// </summary>
        public static readonly DependencyProperty TextStyleNamesProperty =
            DependencyProperty.Register(nameof(TextStyleNames),
                                        typeof(string),
                                        typeof(TextStyleEditDialogViewModel));

        /// <summary>
        /// Gets or sets the TextStyleNames.
        /// </summary>
        public string TextStyleNames
        {
            get => (string)GetValue(TextStyleNamesProperty);
            set => SetValue(TextStyleNamesProperty, value);
        }

        /// <summary>
        /// Determines if the new Text Style dialog should be displayed.
        /// </summary>
        /// <param name="textStyle">The text style.</param>
        /// <param name="action">The action.</param>
        /// <param name="textStylesManager">The text styles manager.</param>
        /// <param name="owner">The dialog Owner.</param>
        /// <returns>
        /// true if the new Text Style should be added, False otherwise
        /// </returns>
        public static bool ShowTextStyleEditDialog(ITextStyle textStyle,
                                                   StyleActionTypeEnum action,
                                                   ITextStylesManager textStylesManager,
                                                   SpiritMainWindow owner)
        {
            var vm = new TextStyleEditDialogViewModel(textStyle, action, textStylesManager);
            // A failed assertion makes the method return false, the same result as a cancelled
            // dialog.
            if (DebugTools.AssertNotNull(vm).Failed)
            {
                return false;
            }

            var dialog = new TextStyleEditDialog(vm);
            if (owner != null)
            {
                // The owner's help binding is added to the dialog so the help command can also be
                // handled while this modal window is active.
                dialog.CommandBindings.Add(owner.HelpCommandBinding);
                dialog.Owner = owner;
            }

            // ShowDialog returns a nullable bool, and a null result is treated as not confirmed.
            return dialog.ShowDialog() ?? false;
        }

        private TextStyleEditDialogViewModel ViewModel { get; }

        /// <summary>
        /// Maps a control's Name to the number of validation errors it currently has. An entry is
        /// removed when its count falls back to zero, so Count is the number of named controls
        /// still in error.
        /// </summary>
        private readonly System.Collections.Hashtable _controlsInError;

        private TextStyleEditDialog([NotNull] TextStyleEditDialogViewModel viewModel)
        {
            ViewModel = viewModel;
            TextStyleNames = viewModel.TextStyleNames;
            _controlsInError = new System.Collections.Hashtable();
            InitializeComponent();
            // This call uses MyRichTextBox and Resources, which exist only after
            // InitializeComponent.
            InitPreviewWindow();
            DataContext = viewModel;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches the handler that InitPreviewWindow attached with handledEventsToo set.
            RemoveHandler(Validation.ErrorEvent, new RoutedEventHandler(ValidationErrorEvent));
            base.OnClosed(e);
        }

        private void InitPreviewWindow()
        {
            // PreviewBox must be set before UpdateMarkerStyle runs, because that method reads the
            // preview's document.
            ViewModel.PreviewBox = MyRichTextBox;
            // The first value renames the placeholder base entry at StylesCollection[0]. The
            // second renames the style only when the action is New.
            ViewModel.TextStyleBasedOnKeyNoneLocalized = (string)Resources["BasedOnNoneLocalized"];
            ViewModel.TextStyleNameNewLocalized = (string)Resources["TextStyleNameNewLocalized"];
            // The bullet and numbering toggles in UpdateMarkerStyle act on the selection, so
            // selecting all text makes them apply to the whole preview.
            MyRichTextBox.SelectAll();
            ViewModel.UpdateMarkerStyle();
            // handledEventsToo is true, so errors that a control already marked as handled are
            // still counted.
            AddHandler(Validation.ErrorEvent, new RoutedEventHandler(ValidationErrorEvent), true);
        }

        /// <summary>
        /// Counts errors per control. For example, a control with two errors is stored as 2.
        /// Removing one error leaves 1, and OK stays disabled. Removing the second error deletes
        /// the entry, Count becomes 0, and OK is enabled. Controls that share a Name share one
        /// count.
        /// </summary>
        private void ValidationErrorEvent(object sender, RoutedEventArgs e)
        {
            var val = e as ValidationErrorEventArgs;
            if (val != null && val.Action == ValidationErrorEventAction.Added)
            {
                if (_controlsInError.ContainsKey(((FrameworkElement)val.Source).Name))
                {
                    int count = (int)_controlsInError[((FrameworkElement)val.Source).Name];
                    _controlsInError[((FrameworkElement)val.Source).Name] = count + 1;
                }
                else
                {
                    _controlsInError[((FrameworkElement)val.Source).Name] = 1;
                }
            }
            else if (val != null && val.Action == ValidationErrorEventAction.Removed)
            {
                if (_controlsInError.ContainsKey(((FrameworkElement)val.Source).Name))
                {
                    int count = (int)_controlsInError[((FrameworkElement)val.Source).Name];
                    count--;
                    if (count == 0)
                    {
                        _controlsInError.Remove(((FrameworkElement)val.Source).Name);
                    }
                    else
                    {
                        _controlsInError[((FrameworkElement)val.Source).Name] = count;
                    }
                }
            }

            // Any Added event disables OK. Only a Removed event that leaves no control in error
            // enables it again.
            ViewModel.OkIsEnabled = val != null && val.Action == ValidationErrorEventAction.Removed && _controlsInError.Count == 0;
        }

        protected void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void IncreaseFontSize(object sender, RoutedEventArgs e)
        {
            // Keeps the size in points at or below 999. A null size is left alone because the
            // comparison is false.
            if (ViewModel.FontSize < 999)
            {
                ViewModel.FontSize = ViewModel.FontSize + 1;
            }
        }

        private void DecreaseFontSize(object sender, RoutedEventArgs e)
        {
            // Keeps the size at or above 1 point. A null size is also left unchanged.
            if (ViewModel.FontSize > 1)
            {
                ViewModel.FontSize = ViewModel.FontSize - 1;
            }
        }

        private void IncreaseIndentation(object sender, RoutedEventArgs e)
        {
            // A null indent counts as 0, so the first increase gives 20.
            ViewModel.TextIndent = ViewModel.TextIndent.GetValueOrDefault() + IndentJumps;
        }

        private void DecreaseIndentation(object sender, RoutedEventArgs e)
        {
            double newValue = ViewModel.TextIndent.GetValueOrDefault() - IndentJumps;
            // A step that would go below zero is dropped. For example, 30 becomes 10, but 10 stays
            // at 10.
            if (newValue >= 0)
            {
                ViewModel.TextIndent = newValue;
            }
        }

        private void HighlightColorOnNoColorClicked()
        {
            // The color is written only when it differs, which avoids a no-op write and its change
            // notifications.
            if (ViewModel.BackgroundColor.Color != Colors.Transparent)
            {
                ViewModel.BackgroundColor = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void FontColorOnNoColorClicked()
        {
            // Null passes through ResetValue unchanged, so the style's own foreground is unset and
            // the value is inherited.
            ViewModel.ForegroundColor = null;
        }
    }
}
