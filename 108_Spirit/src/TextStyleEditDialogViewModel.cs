/*
 * Holds the editable state of one text style for the edit dialog and writes each change directly
 * into the wrapped ITextStyle. The constructor builds the list of styles the edited one may be
 * based on, leaving out the style itself and its descendants. It also builds a separator-delimited
 * list of the other style names. Most setters pass values through ResetValue, which returns null
 * when a value equals the based-on style's setter, so the property stays inherited; they then
 * raise notifications for the property, Style and StyleSetters. BasedOn switches the parent style
 * and refreshes every derived property and the preview's list markers. ChangeTextStyleCommand
 * applies and reverts a style update as an undoable command.
 */
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Undo;
using Math = System.Math;

namespace Spirit
{
    public class TextStyleEditDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Names are joined with this separator and also wrapped in it at both ends, so a whole
        /// name can be matched as ",Name," without matching part of a longer name.
        /// </summary>
        public const string TextStyleNamesSeparator = ",";

        /// <summary>
        /// Serves as both key and name of the placeholder base entry. The dialog later replaces its
        /// displayed name with a localized one.
        /// </summary>
        public const string TextStyleName_None = "(none)";

        private readonly ITextStyle _textStyle;
        private readonly ITextStylesManager _textStyleManager;

        /// <summary>
        /// The currently selected base style. It starts as the placeholder, which is the same
        /// object as StylesCollection[0].
        /// </summary>
        private TextStyleData _bBasedOn;
        public string TextStyleBasedOnKeyNoneLocalized
        {
            // Index 0 is the placeholder that the constructor adds before any real style.
            get => StylesCollection[0].StyleName;
            set => StylesCollection[0].StyleName = value;
        }

        public string TextStyleNameNewLocalized
        {
            get => _textStyle.Name;

            set
            {
                // The name is overwritten only for a new style; other actions keep the existing
                // name.
                if (Action == StyleActionTypeEnum.New)
                {
                    _textStyle.Name = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text style names.
        /// This is used to Keep the delimited list of text styles,
        /// except for the TextStyle that you are Getting and Setting,
        /// if that one was _bBasedOn upon.
        /// </summary>
        /// <value>
        /// The text style names.
        /// </value>
        public string TextStyleNames { get; set; }

        /// <summary>
        /// We must require a handle to the text box so we can render using non-UI components.
        /// </summary>
        public RichTextBox PreviewBox { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextStyleEditDialogViewModel" /> class.
        /// </summary>
        /// <param name="textStyle">The style.</param>
        /// <param name="action">The user action.</param>
        /// <param name="textStyleManager">The text styles manager.</param>
        public TextStyleEditDialogViewModel([NotNull] ITextStyle textStyle,
                                            StyleActionTypeEnum action,
                                            ITextStylesManager textStyleManager)
        {
            _textStyle = textStyle;
            // The placeholder uses the same text as its key and its name, with an empty Style and
            // a null base key.
            _bBasedOn = new TextStyleData(TextStyleName_None,
                TextStyleName_None,
                new Style(), null);
            _textStyleManager = textStyleManager;
            Action = action;
            // Combines the action's enum name with the style name. For example, New and "Heading"
            // give "New: Heading".
            Header = action + ": " + _textStyle.Name;
            StylesCollection = new List<TextStyleData>();
            StylesCollection.Add(_bBasedOn);
            // The name is read-only unless TextStylesDictionary.Instance already contains the
            // style's key.
            IsNameReadOnly = !TextStylesDictionary.Instance.Contains(textStyle.StyleKey);
            IList<string> nameList = textStyleManager.StylesCollection.CollectAsList(x => x.StyleName);
            // For example, the names A, B and C produce ",A,B,C,".
            string textStyleNames = TextStyleNamesSeparator + string.Join(TextStyleNamesSeparator, nameList) + TextStyleNamesSeparator;
            if (action == StyleActionTypeEnum.Change)
            {
                // When changing a style, its own name is removed from the list. For example,
                // replacing ",B," with "," in ",A,B," gives ",A,".
                textStyleNames = textStyleNames.Replace(TextStyleNamesSeparator + _textStyle.Name + TextStyleNamesSeparator, TextStyleNamesSeparator);
            }
            else if (action == StyleActionTypeEnum.New)
            {
                // hack to clear base on erroneous inheritance values.
                textStyle.UpdateBasedOn(new TextStyle(textStyleManager.GetTextStyleDataByKey("Normal"), true),
                                        null, false);
            }

            TextStyleNames = textStyleNames;
            // Offers every style that is neither the edited one nor derived from it. Because of
            // this, a chosen base can never lead back to the edited style through its base chain.
            foreach (var item in textStyleManager.StylesCollection)
            {
                if (_textStyle.StyleKey != item.StyleKey && !IsKeyBasedOnKey(_textStyle.StyleKey, item, textStyleManager))
                {
                    StylesCollection.Add(item);
                }
            }

            // When the style has a base, the selection is replaced by that base's data from the
            // manager. The placeholder stays at index 0 either way.
            if (_textStyle.BasedOnKey != null)
            {
                _bBasedOn = textStyleManager.GetTextStyleDataByKey(_textStyle.BasedOnKey);
            }
        }

        /// <summary>
        /// Returns the specified value pending that it's
        /// accurately reset to the base on setting.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// <c>null</c> to properly mark as unset.
        /// </returns>
        private object ResetValue([CanBeNull] object value, string propertyName)
        {
            // Looks up the value that the base style supplies for this property. Each check below
            // returns null when the new value matches it, so the property is stored as unset and
            // inherited.
            object basedOnValue = TextStyleBase.GetBasedOnSetterValue(_textStyle.Style, propertyName);
            //Allow the user to hit apply right away without losing their merged setting in the BasedOn
            if (basedOnValue is TextDecorationCollection basedOnTextDecorations && basedOnTextDecorations.Count == ((TextDecorationCollection)value)?.Count)
            {
                // Decoration collections match on their count alone. For example, an inherited
                // underline and a chosen strikethrough, each with one entry, also return null.
                return null;
            }

            // Brushes are compared by their string forms. A null value never matches a brush.
            if (basedOnValue is Brush basedOnBrush && basedOnBrush.ToString() == value?.ToString())
            {
                return null;
            }

            // For doubles, the value is converted with PointsToDips, and both sides are rounded to
            // three decimals before they are compared.
            if (basedOnValue is double basedOnDouble && value is double d &&
                Math.Round(basedOnDouble, 3).Equals(Math.Round(d.PointsToDips(), 3)))
            {
                return null;
            }

            // Any other type falls back to Equals. A null value comes back as null in every case.
            if (basedOnValue != null && basedOnValue.Equals(value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Walks the BaseOnKey chain upward from textStyleData and returns true if any ancestor's
        /// key equals styleKey. For example, with C based on B and B based on A, checking A against
        /// C finds B first, looks up B, and then matches A. A style with no base returns false.
        /// </summary>
        private bool IsKeyBasedOnKey(string styleKey, TextStyleData textStyleData, ITextStylesManager textStyleManager)
        {
            if (textStyleData?.BaseOnKey == styleKey)
            {
                return true;
            }

            if (textStyleData?.BaseOnKey != null)
            {
                TextStyleData findParentData = textStyleManager.GetTextStyleDataByKey(textStyleData.BaseOnKey);
                return IsKeyBasedOnKey(styleKey, findParentData, textStyleManager);
            }
            return false;
        }

        public bool IsNameReadOnly { get; }

        /// <summary>
        /// Starts enabled. The dialog's validation handler turns it off while controls have errors.
        /// </summary>
        private bool _okIsEnabled = true;
        public bool OkIsEnabled
        {
            get { return _okIsEnabled; }
            set
            {
                _okIsEnabled = value;
                OnPropertyChanged(nameof(OkIsEnabled));
            }
        }
        public string BaseOnKey => _textStyle.BasedOnKey;

        public TextStyleData BasedOn
        {
            get { return _bBasedOn; }
            set
            {
                // Choosing the placeholder, matched by its localized name, calls MergeBasedOn
                // instead of linking the style to a parent.
                if (value.StyleName == TextStyleBasedOnKeyNoneLocalized)
                {
                    _textStyle.MergeBasedOn();
                }
                else
                {
                    _textStyle.UpdateBasedOn(new TextStyle(value, true), _textStyleManager.StylesCollection, true);
                }

                _bBasedOn = value;
                // Any property can now read a different inherited value, so all of them are
                // announced again and the preview markers are synced.
                OnPropertyChanged(nameof(TextAlignment));
                OnPropertyChanged(nameof(Margin));
                OnPropertyChanged(nameof(TextIndent));
                OnPropertyChanged(nameof(TextDecorations));
                OnPropertyChanged(nameof(MarkerStyle));
                OnPropertyChanged(nameof(StyleSetters));
                OnPropertyChanged(nameof(FontWeight));
                OnPropertyChanged(nameof(FontStyle));
                OnPropertyChanged(nameof(FontFamily));
                OnPropertyChanged(nameof(FontSize));
                OnPropertyChanged(nameof(ForegroundColor));
                OnPropertyChanged(nameof(BackgroundColor));
                OnPropertyChanged(nameof(Style));
                UpdateMarkerStyle();
            }
        }

        public Style Style => _textStyle.Style;

        public Thickness Margin
        {
            get
            {
                // An explicit indent takes priority and becomes the left margin, with the other
                // sides set to 0.
                if (_textStyle.TextIndent != null) return new Thickness(_textStyle.TextIndent.Value, 0, 0, 0);

                if (_textStyle.Margin != null &&
                    !_textStyle.Margin.Equals(new Thickness()) &&
                    _textStyle.Margin.Value.Left > 0 &&
                    (_textStyle.TextIndent == null ||
                     _textStyle.TextIndent != null && _textStyle.TextIndent == 0))
                {
                    // Reading Margin can write TextIndent. This branch is reached only when the
                    // indent is null; a positive left margin is then truncated into the indent,
                    // for example 24.7 becomes 24. The TextIndent setter may then rewrite
                    // Margin.Left to match before the margin is returned.
                    TextIndent = (int)_textStyle.Margin.Value.Left;
                }

                return _textStyle.Margin.GetValueOrDefault();
            }
        }

        public IList<TextStyleData> StylesCollection { get; }

        /// <summary>
        /// Builds a new dictionary on each read, so each StyleSetters notification gives bindings a
        /// freshly gathered set of setters.
        /// </summary>
        public Dictionary<string, TextStylePropertyInfoExt> StyleSetters => _textStyle.GetSetters(_textStyle.Style, new Dictionary<string, TextStylePropertyInfoExt>(), false);

        public string StyleName
        {
            get { return _textStyle.Name; }
            set
            {
                _textStyle.Name = value;
            }
        }

        public FontWeight? FontWeight
        {
            get
            {
                return _textStyle.FontWeight;
            }

            set
            {
                // A weight equal to the base's weight is stored as null and stays inherited.
                _textStyle.FontWeight = (FontWeight?)ResetValue(value, TextElement.FontWeightProperty.Name);
                OnPropertyChanged(nameof(FontWeight));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        [CanBeNull]
        public FontFamily FontFamily
        {
            get { return _textStyle.FontFamily; }
            set
            {
                // Null is ignored, so the font family cannot be cleared through this property.
                if (value == null)
                {
                    return;
                }

                // Two named math fonts that are missing from the system font list are replaced
                // with FontConstants defaults before the value is stored.
                if (!Fonts.SystemFontFamilies.Contains(value))
                {
                    //these don't appear in the user's system fonts
                    if (value.Source == "Mathcad UniMath Prime")
                    {
                        value = FontConstants.DefaultMathFontFamily;
                    }
                    if (value.Source == "Mathcad UniMath")
                    {
                        value = FontConstants.DefaultConverterMathFontFamily;
                    }
                }

                _textStyle.FontFamily = (FontFamily)ResetValue(value, TextElement.FontFamilyProperty.Name);
                OnPropertyChanged(nameof(FontFamily));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public SolidColorBrush BackgroundColor
        {
            get { return (SolidColorBrush)_textStyle.Background; }
            set
            {
                // A brush whose string form matches the base's brush is stored as null.
                _textStyle.Background = (SolidColorBrush)ResetValue(value, TextElement.BackgroundProperty.Name);
                OnPropertyChanged(nameof(BackgroundColor));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public SolidColorBrush ForegroundColor
        {
            get { return (SolidColorBrush)_textStyle.Foreground; }
            set
            {
                // Setting null, as the dialog's no-color action does, unsets the foreground.
                _textStyle.Foreground = (SolidColorBrush)ResetValue(value, TextElement.ForegroundProperty.Name);
                OnPropertyChanged(nameof(ForegroundColor));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public TextEffectCollection TextEffects => _textStyle.TextEffects;

        /// <summary>
        /// Brings the preview document's last block in line with MarkerStyle by running the editing
        /// toggle commands on the selected preview text. At most one toggle runs per call. Disc
        /// adds bullets and Decimal adds numbering. Null or None removes a disc or decimal list.
        /// Any other marker style leaves the preview unchanged.
        /// </summary>
        public void UpdateMarkerStyle()
        {
            if (MarkerStyle == TextMarkerStyle.Disc)
            {
                // Bullets are added to a plain paragraph, or to a list that has a different
                // marker.
                if (PreviewBox.Document.Blocks.LastBlock is Paragraph ||
                    PreviewBox.Document.Blocks.LastBlock is List lastNonDiscList && lastNonDiscList.MarkerStyle != TextMarkerStyle.Disc)
                {
                    EditingCommands.ToggleBullets.Execute(null, PreviewBox);
                    return;
                }
            }

            if (MarkerStyle == null || MarkerStyle == TextMarkerStyle.None)
            {
                // A disc list is toggled off when no marker is wanted.
                if (PreviewBox.Document.Blocks.LastBlock is List lastDiscList && lastDiscList.MarkerStyle == TextMarkerStyle.Disc)
                {
                    EditingCommands.ToggleBullets.Execute(null, PreviewBox);
                    return;
                }
            }

            if (MarkerStyle == TextMarkerStyle.Decimal)
            {
                // Numbering is added to a plain paragraph, or to a list that has a different
                // marker.
                if (PreviewBox.Document.Blocks.LastBlock is Paragraph ||
                    PreviewBox.Document.Blocks.LastBlock is List lastNonDecimalList && lastNonDecimalList.MarkerStyle != TextMarkerStyle.Decimal)
                {
                    EditingCommands.ToggleNumbering.Execute(null, PreviewBox);
                    return;
                }
            }

            if (MarkerStyle == null || MarkerStyle == TextMarkerStyle.None)
            {
                // A decimal list is toggled off when no marker is wanted.
                if (PreviewBox.Document.Blocks.LastBlock is List lastDecimalList && lastDecimalList.MarkerStyle == TextMarkerStyle.Decimal)
                {
                    EditingCommands.ToggleNumbering.Execute(null, PreviewBox);
                }
            }
        }

        public double? TextIndent
        {
            get { return _textStyle.TextIndent; }
            set
            {
                // A null indent is treated as 0 before it is compared with the base value.
                value = value ?? 0.0;
                _textStyle.TextIndent = (double?)ResetValue(value, Paragraph.TextIndentProperty.Name);
                // Keeps Margin.Left equal to the indent while the other sides stay the same. For
                // example, an indent of 40 with a margin of (0,5,0,5) gives (40,5,0,5).
                if (_textStyle.Margin != null && _textStyle.TextIndent != null && _textStyle.TextIndent != _textStyle.Margin.Value.Left)
                {
                    _textStyle.Margin = new Thickness(_textStyle.TextIndent.Value,
                                                      _textStyle.Margin.Value.Top,
                                                      _textStyle.Margin.Value.Right,
                                                      _textStyle.Margin.Value.Bottom);
                }
                OnPropertyChanged(nameof(TextIndent));
                OnPropertyChanged(nameof(Margin));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public TextAlignment? TextAlignment
        {
            get { return _textStyle.TextAlignment; }
            set
            {
                // A null alignment is treated as Left.
                if (value == null)
                {
                    value = System.Windows.TextAlignment.Left;
                }

                // The alignment is written only when it really changes, but the notifications are
                // raised on every set.
                if (_textStyle.TextAlignment != value)
                {
                    _textStyle.TextAlignment = (TextAlignment?)ResetValue(value, Block.TextAlignmentProperty.Name);
                }

                OnPropertyChanged(nameof(TextAlignment));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public BaselineAlignment? BaselineAlignment => _textStyle.BaselineAlignment;

        public TextDecorationCollection TextDecorations
        {
            get { return _textStyle.TextDecorations; }
            set
            {
                _textStyle.TextDecorations = (TextDecorationCollection)ResetValue(value, TextBlock.TextDecorationsProperty.Name);
                OnPropertyChanged(nameof(TextDecorations));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public double? FontSize
        {
            get
            {
                // The size is stored in DIPs but shown in points, rounded to one decimal.
                return _textStyle.FontSize == null ? null : Math.Round(_textStyle.FontSize.Value.DipsToPoints(), 1);
            }

            set
            {
                // ResetValue receives the value in points, before conversion, because its double
                // check converts to DIPs itself.
                value = (double?)ResetValue(value, TextElement.FontSizeProperty.Name);
                _textStyle.FontSize = value != null ? value.Value.PointsToDips() : value;
                OnPropertyChanged(nameof(FontSize));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public FontStyle? FontStyle
        {
            get { return _textStyle.FontStyle; }
            set
            {
                _textStyle.FontStyle = (FontStyle?)ResetValue(value, TextElement.FontStyleProperty.Name);
                OnPropertyChanged(nameof(FontStyle));
                OnPropertyChanged(nameof(Style));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public TextMarkerStyle? MarkerStyle
        {
            get { return _textStyle.MarkerStyle; }
            set
            {
                // Compares against the base directly instead of through ResetValue. For example,
                // if the base already uses Disc, choosing Disc stores null.
                object basedOnValue = TextStyleBase.GetBasedOnSetterValue(_textStyle.Style, System.Windows.Documents.List.MarkerStyleProperty.Name);
                value = value ?? TextMarkerStyle.None;
                if ((basedOnValue != null) && (basedOnValue.Equals(value)))
                {
                    value = null;
                }

                // Setting this does not change the preview; UpdateMarkerStyle is what toggles the
                // preview's list.
                _textStyle.MarkerStyle = value;
                OnPropertyChanged(nameof(MarkerStyle));
                OnPropertyChanged(nameof(StyleSetters));
            }
        }

        public IWorksheetProperties Worksheet { get; }

        public StyleActionTypeEnum Action { get; set; }

        public string Header { get; set; }
    }

    /// <summary>
    /// Undoable command that switches a style between two TextStyleData snapshots through
    /// UpdateTextStyleData. Do and Redo apply the new snapshot, and Undo applies the old one, each
    /// passing name, key, style and base key.
    /// </summary>
    internal class ChangeTextStyleCommand : IUndoableCommand
    {
        private readonly ITextStylesManager _textStylesManager;
        private readonly TextStyleData _newTextStyleData;
        private readonly TextStyleData _oldTextStyleData;

        public string Name
        {
            // The label reported for this command.
            get { return "undo text style change"; }
        }

        public ChangeTextStyleCommand(TextStyleData oldTextStyleData, TextStyleData newTextStyleData, ITextStylesManager textStyleManager)
        {
            _textStylesManager = textStyleManager;
            _oldTextStyleData = oldTextStyleData;
            _newTextStyleData = newTextStyleData;
        }

        public bool Do()
        {
            _textStylesManager.UpdateTextStyleData(_newTextStyleData.StyleName, _newTextStyleData.StyleKey, _newTextStyleData.Style, _newTextStyleData.BaseOnKey);
            return true;
        }

        public void Undo()
        {
            _textStylesManager.UpdateTextStyleData(_oldTextStyleData.StyleName, _oldTextStyleData.StyleKey, _oldTextStyleData.Style, _oldTextStyleData.BaseOnKey);
        }

        public void Redo()
        {
            _textStylesManager.UpdateTextStyleData(_newTextStyleData.StyleName, _newTextStyleData.StyleKey, _newTextStyleData.Style, _newTextStyleData.BaseOnKey);
        }

        public bool Execute()
        {
            // Hands this command to CommandBuffer.Execute and returns that call's result.
            return CommandBuffer.Execute(this);
        }
    }
}
