/*
 * Automation wrapper for a RichTextWithEmbeddedItem, covering selection, caret, text, formatting,
 * proofing language, hyperlink and spelling operations. Most reads delegate directly to the
 * control. Embedded items implementing IWhiteboardItemInText are turned into API wrappers through
 * ApiHelper, while other embedded objects are returned unchanged. Editing actions are sent as WPF
 * commands targeted at the control, several through InputBindingFunctionalityCommandWrapper.
 * Hyperlinks are returned as HyperlinkApi objects owned by this control, and the spelling members
 * all start from the caret's TextPointer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using static Valbeza.Controls.Text.RichTextWithEmbeddedItem;
using Valbeza.Controls.Worksheet;
using Valbeza.Core;
using Valbeza.IO;
using Spirit;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class TextBaseApi : RegionApi
    {
        /// <summary>
        /// Same instance passed to the base RegionApi, kept with its concrete type for the
        /// text-specific members.
        /// </summary>
        private readonly RichTextWithEmbeddedItem _control;
        public TextBaseApi(RichTextWithEmbeddedItem richTextBase) : base(richTextBase, null)
        {
            _control = richTextBase;
        }

        public int SelectionStart
        {
            get { return _control.SelectionStart; }
        }
        public int SelectionEnd
        {
            get { return _control.SelectionEnd; }
        }
        public String SelectedText
        {
            get { return _control.Selection.Text; }
        }
        /// <summary>
        /// Builds a new list on each read. IWhiteboardItemInText items become API wrappers and
        /// anything else is passed through, so the list can mix wrapper and raw types.
        /// </summary>
        public IList<Object> SelectedEmbeddedObjects
        {
            get
            {
                IList<Object> applicationObjects = new List<object>();

                foreach (Object obj in _control.SelectedEmbeddedObjects)
                {
                    if (obj is IWhiteboardItemInText)
                    {
                        applicationObjects.Add(ApiHelper.GetApiWrapper(obj as UIElement, _control));
                    }
                    else
                    {
                        applicationObjects.Add(obj);
                    }
                }
                return applicationObjects;
            }
        }
        public int CaretOffset
        {
            get
            {
                int caretOffset = _control.CaretOffset;
                // A value of -1 from the control means an embedded item holds the caret, so there
                // is no text offset; this is raised as an exception rather than returned.
                if (caretOffset == -1)
                {
                    throw new InvalidOperationException("logic error: You cannot access the caret offset when an embedded item is active.");
                }
                return caretOffset;
            }
        }

        [SerializableMember]
        public String RegionText
        {
            get
            {
                string textToReturn = _control.Text;
                // Drops a single trailing newline, e.g. "abc\r\n" on Windows becomes "abc", while
                // "abc\r\n\r\n" becomes "abc\r\n".
                if(textToReturn.EndsWith(Environment.NewLine))
                {
                    textToReturn = textToReturn.Remove(textToReturn.Length - Environment.NewLine.Length);
                }
                return textToReturn;
            }
        }

        public Object ActiveRegion
        {
            // ActiveItem is cast to UIElement before wrapping, so an item that is not a UIElement
            // is passed on as null.
            get { return ApiHelper.GetApiWrapper(_control.ActiveItem as UIElement, _control); }
        }

        public IList<Object> EmbeddedObjects
        {
            get
            {
                IList<Object> applicationObjects = new List<object>();

                foreach (Object obj in _control.EmbeddedObjects)
                {
                    if (obj is IWhiteboardItemInText)
                    {
                        applicationObjects.Add(ApiHelper.GetApiWrapper(obj as UIElement, _control));
                    }
                    else
                    {
                        applicationObjects.Add(obj);
                    }
                }
                return applicationObjects;
            }
        }
        /// <summary>
        /// Unlike EmbeddedObjects, keeps only IWhiteboardItemInText items, so plain embedded
        /// objects are left out.
        /// </summary>
        [SerializableMember]
        public IList<object> EmbeddedRegions
        {
            get
            {
                return _control.EmbeddedObjects.OfType<IWhiteboardItemInText>()
                    .Select(obj => ApiHelper.GetApiWrapper(obj as UIElement, _control)).ToList();
            }
        }

        public TextFormatApi ContentTextFormat
        {
            get
            {
                // A new TextFormatApi is built on each read from the control's current text
                // format.
                return new TextFormatApi(_control.CurrentTextFormat, _control);
            }
        }

        [SerializableMember]
        public TextFormatPropertiesApi RegionContentTextFormat
        {
            get
            {
                // Built from the control's TextRange; the next property uses the FlowDocument
                // itself, and RegionTextFormat uses GetTextFormatForWholeDocument.
                return new TextFormatPropertiesApi(new TextFormat(_control.TextRange));
            }
        }

        [SerializableMember]
        public TextFormatPropertiesApi RegionFlowDocumentFormat
        {
            get
            {
                return new TextFormatPropertiesApi(new TextFormat(_control.Document));
            }
        }

        public TextFormatPropertiesApi RegionTextFormat
        {
            get
            {
                return new TextFormatPropertiesApi(_control.GetTextFormatForWholeDocument());
            }
        }

        /// <summary>
        /// Returns "NoLanguage" for an element without ICurrentProofingLanguageProperty or with an
        /// empty language, and "MixedLanguages" when the property yields null. Otherwise it returns
        /// the culture name from ProofingLanguageDataItem.
        /// </summary>
        internal static String GetElementProofingLanguage(DependencyObject obj)
        {
            // XmlLanguage.Empty is derived XmlLanguage.GetLanguage(String.Empty) according to MSDN
            XmlLanguage language = obj is ICurrentProofingLanguageProperty currentProofingLanguageProperty
                ? currentProofingLanguageProperty.CurrentProofingLanguage
                : XmlLanguage.Empty;

            if (language != null)
            {
                return !language.Equals(XmlLanguage.Empty)
                    ? ProofingLanguageDataItem.GetCultureName(language.ConvertXmlLanguageToCultureInfo())
                    : "NoLanguage";
            }

            return "MixedLanguages";
        }

        [SerializableMember]
        public String CommonProofingLanguageTag
        {
            get
            {
                // Yields null when ComputeProofingLanguage returns null; otherwise the tag is
                // lowercased with the invariant culture.
                return _control.ComputeProofingLanguage(_control.TextRange)?.ToString().ToLowerInvariant();
            }
        }

        public String ProofingLanguage
        {
            get
            {
                return GetElementProofingLanguage(_control);
            }
        }

        /// <summary>
        /// Returns false for names that IsNullOrEmpty rejects and for any exception, including an
        /// unknown name rejected by the CultureInfo constructor. True only means the command ran
        /// without throwing.
        /// </summary>
        public Boolean SetProofingLanguage(String cultureName)
        {
            if (cultureName.IsNullOrEmpty())
            {
                return false;
            }

            try
            {
                InputBindingFunctionalityCommandWrapper commandWrapper =
                    new InputBindingFunctionalityCommandWrapper(RichTextBase.SetCurrentProofingLanguageCommand);
                commandWrapper.Execute(new CultureInfo(cultureName), _control);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void EnterNewLine()
        {
            // Uses the standard WPF line-break command, not the paragraph-break one.
            EditingCommands.EnterLineBreak.Execute(null, _control);
        }

        public bool IsChildRegionActive(RegionApi childRegion)
        {
            // Reference comparison between the control's active item and the child's wrapped
            // object.
            return _control.ActiveItem == childRegion.WrappedObject;
        }

        public int GetEmbeddedObjectOffset(Object embeddedObject)
        {
            RegionApi regionObject = embeddedObject as RegionApi;
            // RegionApi arguments are unwrapped to their WhiteboardItemInstance before the lookup;
            // anything else is passed as given.
            return _control.GetEmbeddedObjectCaretOffset(regionObject != null ? regionObject.WhiteboardItemInstance : embeddedObject);
        }

        public void SetCaretOffset(int offset)
        {
            _control.CaretOffset = offset;
        }

        public void SetSelection(int fromOffset, int toOffset)
        {
            _control.SetSelection(fromOffset, toOffset);
        }

        public void SelectTo(int toOffset)
        {
            _control.SelectTo(toOffset);
        }

        public EquationControlApi CreateEquationControl(String sExpression = "")
        {
            // After the math-region command runs, DoEvents pumps the dispatcher down to Loaded
            // priority so that the new region can be read through ActiveRegion.
            WorksheetCommands.NewMathRegion.Execute(sExpression, _control);
            WpfUtils.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Loaded);
            EquationControlApi equationControl = ActiveRegion as EquationControlApi;
            // Returns null when the active region is not an EquationControlApi; otherwise
            // NavigateRegionEnd is called on its equation control first.
            if (equationControl != null && equationControl.WhiteboardItemInstance is IEquationControl)
            {
                (equationControl.WhiteboardItemInstance as IEquationControl).NavigateRegionEnd();
            }
            return equationControl;
        }

        [SerializableMember]
        public IList<HyperlinkApi> HyperlinksFromWholeText
        {
            get
            {
                // Returns null, not an empty list, when the document has no hyperlinks; each link
                // found is wrapped with this control as its owner.
                List<Hyperlink> hyperlinks = _control.GetHyperlinksFromWholeDocument();
                if(!hyperlinks.IsNullOrEmpty())
                {
                    return hyperlinks.Select((Hyperlink link) => new HyperlinkApi(link, _control)).ToList();
                }
                return null;
            }
        }

        public HyperlinkApi ModifyHyperlink()
        {
            return ModifyHyperlink(null, null);
        }

        public HyperlinkApi ModifyHyperlink(string address)
        {
            return ModifyHyperlink(address, null);
        }

        /// <summary>
        /// Returns null without running the command when CanModifyHyperlink is false. The command
        /// writes its link into parameters.ResultHyperlink, and null there also yields null. A null
        /// address or text goes into the parameter unchanged.
        /// </summary>
        public HyperlinkApi ModifyHyperlink(string address, string textToInsert)
        {
            if(!CanModifyHyperlink())
            {
                return null;
            }
            ModifyHyperlinkCommandParameter parameters = new ModifyHyperlinkCommandParameter(false, textToInsert, address);
            new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.ModifyHyperlink).Execute(parameters, _control);
            if(parameters.ResultHyperlink != null)
            {
                return new HyperlinkApi(parameters.ResultHyperlink, _control);
            }
            return null;
        }

        public bool CanModifyHyperlink()
        {
            // Each check and action builds a new command wrapper and passes null as the command
            // parameter.
            return new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.ModifyHyperlink).CanExecute(null, _control);
        }

        public bool CanRemoveHyperlinks
        {
            get
            {
                return new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.RemoveHyperlinks).
                    CanExecute(null, _control);
            }
        }

        public void RemoveHyperlinks()
        {
            new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.RemoveHyperlinks).Execute(null, _control);
        }

        public bool CanCopyHyperlink
        {
            get
            {
                return new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.CopyHyperlink).
                    CanExecute(null, _control);
            }
        }

        public void CopyHyperlink()
        {
            new InputBindingFunctionalityCommandWrapper(HyperlinkCommands.CopyHyperlink).Execute(null, _control);
        }

        public IList<HyperlinkApi> GetHyperlinksFromSelection
        {
            get
            {
                // Only links within the current selection; null, not an empty list, when there are
                // none.
                List<Hyperlink> hyperlinks = _control.GetHyperlinksInRange(_control.Selection);
                if (!hyperlinks.IsNullOrEmpty())
                {
                    return hyperlinks.Select((Hyperlink link) => new HyperlinkApi(link, _control)).ToList();
                }
                return null;
            }
        }

        public HyperlinkApi GetHyperlinkAtCurrentPosition()
        {
            // Null when no hyperlink is found at the caret.
            Hyperlink hyperlink = _control.GetHyperlinkAtCaretPosition();
            if(hyperlink == null)
            {
                return null;
            }
            return new HyperlinkApi(hyperlink, _control);
        }

        public HyperlinkApi GetHyperlinkAtCaretPositionIncludingEdges()
        {
            Hyperlink hyperlink = _control.GetHyperlinkAtCaretPositionIncludingEdges();
            if (hyperlink == null)
            {
                return null;
            }
            return new HyperlinkApi(hyperlink, _control);
        }

        /// <summary>
        /// Recomputed from the caret on every read; a local copy is needed because the lookup takes
        /// the pointer by ref.
        /// </summary>
        private SpellingError SpellingError
        {
            get
            {
                TextPointer caretPosition = _control.CaretPosition;
                return _control.GetSpellingErrorInPosition(ref caretPosition);
            }
        }

        public bool IsSpellingErrorAtCaretPosition
        {
            get { return SpellingError != null; }
        }

        public List<String> SpellingErrorSuggestionsForCaretPosition
        {
            get
            {
                SpellingError spellingError = SpellingError;
                if (spellingError == null)
                {
                    return null;
                }
                // Copies the suggestions into a new list; null, not empty, when the caret is not
                // on an error.
                return spellingError.Suggestions.ToList();
            }
        }

        public void CorrectSpellingErrorAtCaretPosition(string correctedString)
        {
            // Does nothing when no error is at the caret. SpellingError is read again after the
            // check, so the error is looked up twice. After the correction, the caret moves to the
            // word-break boundary found backward from it.
            if (IsSpellingErrorAtCaretPosition)
            {
                SpellingError.Correct(correctedString);
                string correctedText;
                _control.CaretPosition = _control.GetTextBoundary(LogicalDirection.Backward, out correctedText, TextFromRunsStops.WordBreaks);
            }
        }

        public void GoToNextSpellingError(LogicalDirection direction)
        {
            // The caret stays where it is when no further error exists in that direction.
            TextPointer nextErrorPosition = _control.GetNextSpellingErrorPosition(_control.CaretPosition, direction);
            if (nextErrorPosition != null)
            {
                _control.CaretPosition = nextErrorPosition;
            }
        }

        public String GetWordAtCaretPosition()
        {
            string wordAtCaretPosition;
            // The word comes back through the out parameter; the returned range is discarded.
            _control.GetWordRangeAtCaretPosition(out wordAtCaretPosition, DictionaryHelper.DictionaryWordStopFlags, true);
            return wordAtCaretPosition;
        }

        /// <summary>
        /// Static and set once when the type is initialized, converting the dictionary URI into a
        /// local file path.
        /// </summary>
        public static String WpfSpellerCustomDictionaryPath { get; } = DictionaryHelper.WpfSpellerCustomDictionaryUri.LocalPath;
    }
}
