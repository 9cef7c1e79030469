/*
 * Keeps the find and replace boxes in sync with a shared FindUserProperties object owned by the
 * main window. Each text edit copies the box's plain text and subscript positions into that
 * object, then clears character formatting so only plain text stays in the box. Focus and
 * subscript changes update the active flags, and Enter runs the Replace or Find Next button
 * command. FindUserProperties holds the search state as dependency properties. Changing the text
 * or options resets Status to None, and the options callback keeps at least one of text or math
 * search enabled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevComponents.WpfRibbon;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for FindControl.xaml
    /// </summary>
    public partial class FindControl : UserControl
    {
        public FindControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The shared state comes from SpiritMainWindow.FindProperties, so both boxes and anything
        /// bound on the main window read and write one object.
        /// </summary>
        private FindUserProperties GetProperties()
        {
            var spiritMainWindow = Application.Current.MainWindow as SpiritMainWindow;
            DebugTools.DevAssert(spiritMainWindow != null);

            return spiritMainWindow.FindProperties;
        }

        /// <summary>
        /// Subscript positions and text are captured before StripFormatting runs. Positions are
        /// written before FindText, so anything reacting to the FindText change, such as the Status
        /// reset, already sees the positions for the new text.
        /// </summary>
        private void FindRichText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as FindReplaceRichTextBox;
            var plainText = ExtractPlainText(tb);

            var properties = GetProperties();
            tb?.GetSubscriptPositions(properties.FindTextSubscriptPositions);
            properties.FindText = plainText;

            StripFormatting(tb);          
        }

        /// <summary>
        /// Mirrors the find handler for the replace box, writing ReplaceTextSubscriptPositions and
        /// then ReplaceText before clearing formatting.
        /// </summary>
        private void ReplaceRichText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as FindReplaceRichTextBox;
            var plainText = ExtractPlainText(tb);

            var properties = GetProperties();
            tb?.GetSubscriptPositions(properties.ReplaceTextSubscriptPositions);
            properties.ReplaceText = plainText;          

            StripFormatting(tb);
        }

        /// <summary>
        /// Returns empty for a null box or null Text. It strips only leading and trailing CR and
        /// LF, so "ab\r\n" becomes "ab" while inner line breaks and surrounding spaces stay.
        /// </summary>
        private string ExtractPlainText(FindReplaceRichTextBox rtb)
        {
            return rtb?.Text?.Trim('\r', '\n') ?? string.Empty;
        }

        /// <summary>
        /// Clears the local values of the listed run properties, so each run falls back to the
        /// box's inherited styling.
        /// </summary>
        private void StripFormatting(FindReplaceRichTextBox rtb)
        {
            // Ensures ony plain text gets entered into the rich text box
            // Fuzzy matcher and replace function ignore all other characters
            foreach (var run in rtb.TextRange.EnumerateRunsInRange())
            {
                run.ClearValue(Run.FontSizeProperty);
                run.ClearValue(Run.ForegroundProperty);
                run.ClearValue(Run.BackgroundProperty);
                run.ClearValue(Run.FontWeightProperty);
                run.ClearValue(Run.FontStyleProperty);
                run.ClearValue(Run.TextDecorationsProperty);
                run.ClearValue(Run.FontFamilyProperty);
                run.ClearValue(Run.FontStretchProperty);
            }
        }

        /// <summary>
        /// Marks the focused box active for whiteboard styling and records its subscript mode, so
        /// IsSubscriptAndActive is true only while a box in subscript mode holds focus.
        /// </summary>
        private void FindReplaceRichText_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var rtb = sender as FindReplaceRichTextBox;

            WhiteboardDependencyProperties.SetIsActive(rtb, true);
            var properties = GetProperties();

            properties.FindReplaceIsActive = true;
            properties.IsSubscriptAndActive = rtb.IsSubscript;
        }

        /// <summary>
        /// Losing focus clears both flags regardless of which box set them.
        /// </summary>
        private void FindReplaceRichText_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            WhiteboardDependencyProperties.SetIsActive(sender as FindReplaceRichTextBox, false);
            var properties = GetProperties();

            properties.FindReplaceIsActive = false;
            properties.IsSubscriptAndActive = false;
        }

        /// <summary>
        /// Recomputes the flag when subscript mode toggles. Combining it with IsActive keeps the
        /// flag false when a box without focus toggles subscript.
        /// </summary>
        private void FindReplaceRichText_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSubscript")
            {
                var rtb = sender as FindReplaceRichTextBox;
                if (rtb != null)
                {
                    GetProperties().IsSubscriptAndActive = rtb.IsSubscript && WhiteboardDependencyProperties.GetIsActive(rtb);
                }
            }
        }

        /// <summary>
        /// Other keys on a find or replace box pass through unchanged. Enter runs the command of
        /// the matching button.
        /// </summary>
        private void FindReplaceRichText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter && sender is FindReplaceRichTextBox)
            {
                return;
            }
            DebugTools.DevAssert(ReplaceWithRichText == sender || FindRichBox == sender);
            // The replace box triggers ReplaceButton and the find box triggers FindNextButton.
            var buttonDropDown = ReplaceWithRichText == sender ? ReplaceButton : FindNextButton;

            if (buttonDropDown.Command.CanExecute(buttonDropDown.CommandParameter))
            {
                buttonDropDown.Command.Execute(buttonDropDown.CommandParameter);
            }
            // Enter is marked handled even when the command cannot execute, so it never reaches
            // the box as a line break.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Search state shared by the find UI: scope options, query and replacement text with their
    /// subscript positions, result status and focus flags.
    /// </summary>
    public class FindUserProperties : DependencyObject
    {
        /// <summary>
        /// The list properties register a null default, so each instance gets its own lists here;
        /// without this the getters would return null.
        /// </summary>
        public FindUserProperties()
        {
            FindTextSubscriptPositions = new List<Pair<int, int>>();
            ReplaceTextSubscriptPositions = new List<Pair<int, int>>();
        }

        public FindOptions Options
        {
            get => (FindOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public FindReplaceStatus Status
        {
            get => (FindReplaceStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public string FindText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public string ReplaceText
        {
            get => (string)GetValue(ReplaceTextProperty);
            set => SetValue(ReplaceTextProperty, value);
        }

        public List<Pair<int, int>> FindTextSubscriptPositions {
            get => (List<Pair<int, int>>)GetValue(FindTextSubscriptPositionsProperty);
            set => SetValue(FindTextSubscriptPositionsProperty, value);
        }

        public List<Pair<int, int>> ReplaceTextSubscriptPositions
        {
            get => (List<Pair<int, int>>)GetValue(ReplaceTextSubscriptPositionsProperty);
            set => SetValue(ReplaceTextSubscriptPositionsProperty, value);
        }
        public bool FindReplaceIsActive
        {
            get => (bool)GetValue(FindReplaceIsActiveProperty);
            set => SetValue(FindReplaceIsActiveProperty, value);
        }

        public bool IsSubscriptAndActive
        {
            get => (bool)GetValue(IsSubscriptAndActiveProperty);
            set => SetValue(IsSubscriptAndActiveProperty, value);
        }

        /// <summary>
        /// Any option change clears Status. If the change left neither FindInMath nor FindInText
        /// set, the scope the user did not just clear is switched on. For example, old Math and new
        /// none gives diff Math, so FindInText is set and Options becomes FindInText. That
        /// assignment re-enters this callback, which now finds a scope set and stops.
        /// </summary>
        private static void OnOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var properties = d as FindUserProperties;
            DebugTools.DevAssert(properties != null);
            
            properties.Status = FindReplaceStatus.None;

            if ((properties.Options & FindOptions.FindInMath) == 0 && (properties.Options & FindOptions.FindInText) == 0)
            {
                FindOptions diff = (FindOptions)e.NewValue ^ (FindOptions)e.OldValue;
                DebugTools.DevAssert((diff & (FindOptions.FindInMath | FindOptions.FindInText)) != 0);
                properties.Options |= ((diff & FindOptions.FindInMath) != 0)
                    ? FindOptions.FindInText : FindOptions.FindInMath;
            }
        }

        /// <summary>
        /// Resets Status whenever FindText changes, so a result from the previous query does not
        /// carry over to the new one.
        /// </summary>
        static void OnFindTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DebugTools.DevAssert(d != null && d is FindUserProperties);
            (d as FindUserProperties).Status = FindReplaceStatus.None;
        }

        /// <summary>
        /// Both search scopes start enabled.
        /// </summary>
        public static readonly DependencyProperty OptionsProperty =
            DependencyProperty.Register("Options", typeof(FindOptions), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(FindOptions.FindInText | FindOptions.FindInMath, OnOptionsChanged));

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(FindReplaceStatus), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(FindReplaceStatus.None));

        /// <summary>
        /// Registered under the name FindText even though the field is SearchTextProperty. Its
        /// default is null, unlike ReplaceText's empty string.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("FindText", typeof(string), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(OnFindTextChanged));

        public static readonly DependencyProperty ReplaceTextProperty =
            DependencyProperty.Register("ReplaceText", typeof(string), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty FindTextSubscriptPositionsProperty =
            DependencyProperty.Register("FindTextSubscriptPositions", typeof(List<Pair<int, int>>), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ReplaceTextSubscriptPositionsProperty =
            DependencyProperty.Register("ReplaceTextSubscriptPositions", typeof(List<Pair<int, int>>), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(null));
        
        public static readonly DependencyProperty FindReplaceIsActiveProperty =
            DependencyProperty.Register("FindReplaceIsActive", typeof(bool), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsSubscriptAndActiveProperty =
            DependencyProperty.Register("IsSubscriptAndActive", typeof(bool), typeof(FindUserProperties),
            new FrameworkPropertyMetadata(false));
    }
}
