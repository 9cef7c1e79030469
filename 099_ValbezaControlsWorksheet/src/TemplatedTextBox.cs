/*
 * Text box controls for worksheet header and footer fields that hold plain text with a single
 * TextFormat. The base class keeps CurrentTextFormat and the control's font properties in step:
 * changes arrive through FormatChanged and are applied to the control, wrapped in undoable
 * commands unless an undo or redo is running. Saving wraps the text in a one-paragraph
 * FlowDocument with the format applied, and loading reads the format back from that document.
 * PageNumberControl also turns '#' templates into composite formats and shows its Tag as text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Core;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;
using FlowDirection = System.Windows.FlowDirection;
using Paragraph = System.Windows.Documents.Paragraph;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Base for the field controls; it handles persistence of the text and its format, while the
    /// field-specific item comes from overrides of GetRegionPersistentData and
    /// SetRegionPersistentData.
    /// </summary>
    public class TemplatedTextBox : TextBox, ITemplatedTextBox, IPersistentDataProvider
    {
        /// <summary>
        /// Cached result of VerticalAlignmentOffset; null means stale, and it is reset whenever the
        /// text or the format changes.
        /// </summary>
        private double? _baseline;

        public bool IsUnregisterWithCommand { get; set; }

        public static class PropertyNames
        {
            public const string VerticalAlignmentOffsetPropertyName = "VerticalAlignmentOffset";
            public const string TemplateFormatPropertyName = "TemplateFormat";
        }


        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


		public event Action<IWhiteboardItem, Direction> RequestRemove;
		public event PropertyChangedEventHandler PropertyChanged = (b, d) => {};
	    public event Action<IWhiteboardItem> OnGotFocusEvent = (b) => {};

        private const int TemplateTextBoxMinWidth = 20;
        private string _templateFormat;
        private TextFormat _currentTextFormat;

        public TemplatedTextBox()
        {
            // Bindings on this control then format values with the UI culture.
            Language = XmlLanguageHelper.ConvertCultureInfoToXmlLanguage(CultureInfo.CurrentUICulture);

            TextChanged += (sender, eventArgs) => _baseline = null;

            // A TextFormat built for this control is created on load only if none was set earlier,
            // for example by SetRegionPersistentData.
            this.ExecuteOnLoad(() =>
                                   {
                                       if (CurrentTextFormat == null)
                                       {
                                           CurrentTextFormat = new TextFormat(this);
                                       }
                                   });

            CommandBindings.Add(new CommandBinding(RichTextBase.ClearTextFormatCommand, HandleClearTextFormat));

            MinWidth = TemplateTextBoxMinWidth;
        }

        /// <summary>
        /// Replaces the whole format with the TextFormat passed as the command parameter, as one
        /// undoable step; other parameter types are ignored. CurrentTextFormat must already be set,
        /// since it is cloned for undo.
        /// </summary>
        private void HandleClearTextFormat(object sender, ExecutedRoutedEventArgs e)
        {
            var parameter = e.Parameter;

            var newTextFormat = parameter as TextFormat;
            if (newTextFormat != null)
            {
                // Captured before the change so undo can put the old values back on the control
                // and make them current again.
                var oldTextFormat = CurrentTextFormat.Clone();

                // Both the control properties and CurrentTextFormat are set in execute and in
                // undo, so the two stay matched either way.
                var execute = (DelegateFunction0<bool>) (() =>
                                                   {
                                                       SetTextFormatPropertiesAccordingTo(newTextFormat);
                                                       CurrentTextFormat = newTextFormat.Clone();
                                                       return true;
                                                   });

                var undo = (Delegate0) (() =>
                                            {
                                                SetTextFormatPropertiesAccordingTo(oldTextFormat);
                                                CurrentTextFormat = oldTextFormat;
                                            });

                CommandBuffer.Execute(new UndoableCommand("Change TextFormat", execute, undo));
            }
        }

        /// <summary>
        /// Copies the seven font and colour values of a format straight onto the control's own
        /// properties, without going through FormatChanged.
        /// </summary>
        private void SetTextFormatPropertiesAccordingTo(TextFormat textFormat)
        {
            FontFamily = textFormat.FontFamily;
            FontSize = textFormat.FontSize;
            Foreground = textFormat.Foreground;
            Background = textFormat.Background;
            FontWeight = textFormat.FontWeight;
            FontStyle = textFormat.FontStyle;
            TextDecorations = textFormat.TextDecorations;
        }



        string ITemplatedTextBox.Text
        {
            get
            {
                return Text;
            }
        }

        public static readonly RoutedEvent ChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(typeof(ImageControl));

        /// <summary>
        /// Negative sum of the measured text's baseline and the font family's baseline, computed
        /// lazily and cached until text or format changes.
        /// </summary>
        public virtual double VerticalAlignmentOffset
        {
            get
            {
                if (!_baseline.HasValue)
                {
                    var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
                    var formattedText = new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, FontSize, Foreground);
                    // Example: a text baseline of 12 and a family baseline of 0.9 give an offset
                    // of -12.9.
                    _baseline = -(formattedText.Baseline + FontFamily.Baseline);
                    FirePropertyChanged("VerticalAlignmentOffset");
                }

                return _baseline.Value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return String.IsNullOrEmpty(Text);
            }
        }

        /// <summary>
        /// Only a true argument does anything: focus is deferred through the framework element
        /// service until the control is loaded.
        /// </summary>
        public void Activate(bool isActive)
        {
            if (isActive)
            {
                AppServiceRegistry.GetService<IFrameworkElementFacade>().ExecuteOnLoad(this, () => this.Focus());
            }
        }

        public Vector? NavigateIntoItem(Direction direction)
        {
            Activate(true);

            return null;
        }

		public void SimulateMouseClick(Point location, int numberOfClicks)
		{
			Activate(true);
		}

		protected override void OnGotFocus(RoutedEventArgs routedEventArgs)
		{
			base.OnGotFocus(routedEventArgs);

			OnGotFocusEvent(this);
		}

        public virtual string TemplateFormat
        {
            get { return _templateFormat; }
            set
            {
                _templateFormat = value;
                FirePropertyChanged("TemplateFormat");
                FireChanged();
            }
        }

        private void FireChanged()
        {
            RaiseEvent(new RoutedEventArgs(ChangedEvent));
        }

        /// <summary>
        /// Builds the saved text: Text becomes a single Run in a single Paragraph of a new
        /// FlowDocument, CurrentTextFormat is written into the result, and decorations are applied
        /// to the full document range. Failures inside are reported through an assertion, not
        /// thrown.
        /// </summary>
        protected PersistentDataObjects.textType GetRegionTextPersistentData(IS11NProvider s11NProvider)
        {
            var textType = new PersistentDataObjects.textType() { SaveInline = true, istextblock = false };

            try
            {
                var run = new Run(Text);
                var paragraph = new Paragraph();
                paragraph.Inlines.Add(run);

                var doc = new FlowDocument();
                doc.Blocks.Add(paragraph);

                textType.Document = doc;

                CurrentTextFormat.ApplyAllTextFormatValuesToControl(textType);

                var range = new TextRange(doc.ContentStart, doc.ContentEnd);
                // Decorations go onto the document content itself, which is where
                // SetRegionPersistentData reads them back from.
                TextFormat.ApplyPropertyValueFormat(Inline.TextDecorationsProperty, CurrentTextFormat.TextDecorations, range);

                textType.S11NProvider = s11NProvider;
            }
            catch(Exception ex)
            {
                DebugTools.FailAssertion("Problems creating FlowDocument for TemplatedTextBox content: " + ex.Message);
            }

            // Whatever the try block did, a missing Any becomes an exception here, so the caller
            // never gets a result without it.
            if (textType.Any == null)
            {
                throw new NullReferenceException("Failed to generate text XML.");
            }

            return textType;
        }

        /// <summary>
        /// Loads the format from a fieldType's text; other data types throw ArgumentException, a
        /// null text loads nothing, and any error while reading the document is rethrown as
        /// FormatException. It always returns null.
        /// </summary>
        public virtual IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            var dataTextElementArea = data as PersistentData.fieldType;
            if (dataTextElementArea == null)
            {
                throw new ArgumentException("should be of fieldType");
            }
            else
            {
                var regionXmlType = dataTextElementArea.text;
                if (regionXmlType != null)
                {
                    try
                    {
                        regionXmlType.DeS11NProvider = d11NProvider;

                        // Most format values come from the document, but decorations are read
                        // separately from a range spanning the whole content, matching how they
                        // were saved.
                        var textFormat = new TextFormat(regionXmlType.Document);

                        var rangeDoc = new TextRange(regionXmlType.Document.ContentStart, regionXmlType.Document.ContentEnd);
                        var loadedTextFormat = new TextFormat(rangeDoc, false);
                        textFormat.TextDecorations = loadedTextFormat.TextDecorations;

                        if (textFormat.Background == null)
                        {
                            textFormat.Background = Brushes.Transparent;
                        }

                        // The control takes the loaded values first; assigning CurrentTextFormat
                        // then subscribes to it and resets the cached baseline.
                        textFormat.ApplyAllTextFormatValuesToControl(this);
                        CurrentTextFormat = textFormat;
                    }
                    catch(Exception ex)
                    {
                        throw new FormatException("not a valid format while Loading xaml in text region", ex);
                    }
                }
                return null;
            }
        }

        public virtual object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            return new PersistentData.fieldType()
            {
                ItemElementName = PersistentData.ItemChoiceType1.pageNumber,
                text =  GetRegionTextPersistentData(s11NProvider)
            };
        }

        /// <summary>
        /// Assigning a different format moves the FormatChanged subscription from the old object to
        /// the new one, so only the current format drives the control; assigning the same instance
        /// does nothing.
        /// </summary>
        public TextFormat CurrentTextFormat
        {
            get { return _currentTextFormat; }
            set
            {
                if (_currentTextFormat != value)
                {
                    if (_currentTextFormat != null)
                    {
                        _currentTextFormat.FormatChanged -= HandleTextFormattingChanged;
                    }

                    if (value != null)
                    {
                        value.FormatChanged += HandleTextFormattingChanged;
                    }

                    _currentTextFormat = value;

                    //empty VerticalAlignmentOffset, giving it chance to re-calculate
                    _baseline = null;

                    FirePropertyChanged("CurrentTextFormat");
                }
            }
        }

        /// <summary>
        /// Mirrors one changed format property onto the control. During undo or redo, or when
        /// IsUnregisterWithCommand is set, it is applied directly so no new command is recorded;
        /// otherwise its undo applies the old value.
        /// </summary>
        private void HandleTextFormattingChanged(DependencyPropertyChangedEventArgs arg)
        {
            if (EnvironmentScope.IsCurrentlyInsideUndoOrRedo || IsUnregisterWithCommand)
            {
                ApplyTextFormatPropertyValueToControl(arg.Property, arg.NewValue);
            }
            else
            {
                var newTextFormatPropertyValue = (DelegateFunction0<bool>) (() =>
                                                                                {
                                                                                    ApplyTextFormatPropertyValueToControl(arg.Property, arg.NewValue);
                                                                                    return true;
                                                                                });

                var undoTextFormatPropertyValue = (Delegate0) (() =>
                                                                   {
                                                                       ApplyTextFormatPropertyValueToControl(arg.Property, arg.OldValue);
                                                                   });

                CommandBuffer.Execute(new UndoableCommand("Change TextFormat", newTextFormatPropertyValue, undoTextFormatPropertyValue));
            }

            // Any font change can move the baseline, so the cache is cleared in both branches.
            _baseline = null;
        }

        public void ApplyTextFormatPropertyValueToControl(DependencyProperty property, object value, Block block = null)
        {
            TextFormat.SetTextFormat(property, value, this);
        }

        public void SetTextFormatPropertyValue(DependencyProperty property, object value, bool isUndoRedo)
        {
            CurrentTextFormat.SetValueSafely(property, value);
        }

        public string GetHelpContext()
        {
            return null;
        }
    }

    /// <summary>
    /// Page number field: its TemplateFormat is kept as a '#' template key plus the derived
    /// composite format, and the text shown is taken from Tag at measure time.
    /// </summary>
    public class PageNumberControl : TemplatedTextBox, IPageNumberControl
    {
        private static readonly Type _typeOfThis;

        static PageNumberControl() 
        {
            _typeOfThis = typeof(PageNumberControl);

            TagProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(null, HandleTagChanged));
        }

        /// <summary>
        /// Non-string tags fail a development assertion and are ignored; a string that differs from
        /// Text schedules a new measure pass, where MeasureOverride copies it into Text.
        /// </summary>
        private static void HandleTagChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if ((args.NewValue == null) || DebugTools.DevAssert(args.NewValue is string).Failed)
            {
                return;
            }

            var tag = (string) args.NewValue;
            var pageCountControl = (PageNumberControl) obj;
            if (tag != pageCountControl.Text)
            {
                pageCountControl.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Copies a string Tag into Text before measuring, so the size follows the tag; a null or
        /// non-string Tag leaves Text alone.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var tag = Tag as string;
            if (tag != null)
            {
                Text = tag;
            }
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Always reads true; DependsOn makes XAML writers emit it after Text, so on load setting
        /// it clears the Text just read and the visible text comes from Tag.
        /// </summary>
        [DependsOn("Text"), UsedImplicitly]
        public bool ClearTextForXamlSerialization
        {
             get { return true; }
            set
            {
                if(DebugTools.DevAssert(value).Passed)
                {
                    ClearValue(TextBox.TextProperty);
                }
            }
        }

        public string TemplateKey { get; private set; }

        /// <summary>
        /// Accepts a template matching a resource value or a composite format. Example: "Page {0}
        /// of {1}" is no resource value, so it becomes "Page # of #", stored as TemplateKey, and
        /// the base gets "Page {0} of {1}".
        /// </summary>
        public override string TemplateFormat
        {
            get
            {
                return base.TemplateFormat;
            }
            set
            {
                if (!IsValidTemplateKey(value))
                {
                    value = GetTemplateKeyFromGivenFormat(value);
                }
                TemplateKey = value;
                base.TemplateFormat = GetPageNumberFormat(value);
            }
        }

        /// <summary>
        /// Saves the template as an enum via two reverse lookups: TemplateKey to the resource key
        /// whose value equals it, then to the serialization name mapping to that key. A failed
        /// parse only asserts and saves the default.
        /// </summary>
        public override object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            var hfResources = ResourceProvider<HeaderAndFooterResources>.Instance;
            var template = hfResources.Keys.OfType<string>().FirstOrDefault(k => (string)hfResources[k] == TemplateKey);

            pageNumberTemplate parsedTemplate;
            DebugTools.DevAssert(Enum.TryParse(PersistentData.fieldTypePageNumber.EnumSerializationValues.Keys.FirstOrDefault(k => PersistentData.fieldTypePageNumber.EnumSerializationValues[k] == template),
                true,
                out parsedTemplate), "failed to parse page number template");

            return new PersistentData.fieldType
            {
                Item = new PersistentData.fieldTypePageNumber 
                { 
                   template = parsedTemplate,
                   templateSpecified = true 
                },
                ItemElementName = PersistentData.ItemChoiceType1.pageNumber,
                text =  GetRegionTextPersistentData(s11NProvider)
            };
        }

        public override IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            var dataPageNumber = data as PersistentData.fieldType;
            if (dataPageNumber != null)
            {
                var hfResources = ResourceProvider<HeaderAndFooterResources>.Instance;
                // Reverse of the save: enum name to serialization value to resource key, whose
                // value is the '#' template. The Item must be a fieldTypePageNumber or the cast
                // throws.
                var template = hfResources[PersistentData.fieldTypePageNumber.EnumSerializationValues[((PersistentData.fieldTypePageNumber)dataPageNumber.Item).template.ToString()]];
                // Set before the base call loads the text format; the setter also fills
                // TemplateKey.
                TemplateFormat = (string)template;

                base.SetRegionPersistentData(d11NProvider, data);

                return null;
            }
            else
            {
                throw new ArgumentException("should be of fieldType");
            }
        }

        /// <summary>
        /// Replaces each '#' with the next numbered placeholder, e.g. "Page # of #" becomes "Page
        /// {0} of {1}"; all other characters are copied unchanged.
        /// </summary>
        private static string GetPageNumberFormat(string template)
        {
            var sb = new StringBuilder();
            int index = 0;
            foreach (char c in template)
            {
                if (c == '#')
                {
                    sb.AppendFormat("{{{0}}}", index++);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private bool IsValidTemplateKey(string template)
        {
            var hfResources = ResourceProvider<HeaderAndFooterResources>.Instance;
            return hfResources.Keys.OfType<string>().FirstOrDefault(k => (string)hfResources[k] == template) != null;
        }

        private string GetTemplateKeyFromGivenFormat(string format)
        {
            var sb = new StringBuilder();
            // Only indices 0 and 1 are filled, so a format with a higher placeholder index makes
            // AppendFormat throw FormatException.
            return sb.AppendFormat(format, "#", "#").ToString();
        }
    }

    /// <summary>
    /// Saved date field: its TemplateFormat is the name of a dateSavedTemplate value, saved and
    /// loaded as that enum.
    /// </summary>
    public class SavedDateControl : TemplatedTextBox, ISavedDateControl
    {
        public override object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            dateSavedTemplate parsedTemplate;
            // Parsing ignores case; a TemplateFormat that is not an enum name fails only the
            // assertion and saves the enum's default.
            DebugTools.DevAssert(Enum.TryParse(TemplateFormat, true, out parsedTemplate), "failed to parse dateSaved template");

            return new PersistentData.fieldType
            {
                Item = new PersistentData.fieldTypeDateSaved
                {
                    template = parsedTemplate,
                    templateSpecified = true
                },
                ItemElementName = PersistentData.ItemChoiceType1.dateSaved,
                text =  GetRegionTextPersistentData(s11NProvider)
            };
        }

        public override IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            var dataDateSaved = data as PersistentData.fieldType;
            if (dataDateSaved != null)
            {
                // The enum name becomes TemplateFormat before the base loads the text format; an
                // Item of another type makes the cast throw.
                TemplateFormat = ((PersistentData.fieldTypeDateSaved)dataDateSaved.Item).template.ToString();

                base.SetRegionPersistentData(d11NProvider, data);

                return null;
            }
            else
            {
                throw new ArgumentException("should be of fieldType");
            }
        }
    }

    public class FilePathControl : TemplatedTextBox, IFilePathControl
    {
        public override object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            return new PersistentData.fieldType
                       {
                           Item = new object(),
                           ItemElementName = PersistentData.ItemChoiceType1.filePath,
                           text =  GetRegionTextPersistentData(s11NProvider)
                       };
        }
    }
}
