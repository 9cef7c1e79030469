/*
 * Collects the settings of a single scriptable form control (such as a button, list box, slider or
 * text box) through COM-facing setters, then turns them into a converted region on request. Each
 * public Set method hands its arguments to MCDXConverterComHelper.Invoke along with a private Try
 * method, and that Try method writes the property. Exceptions are swallowed at both levels, so a
 * failed set leaves the earlier value in place. GetAdaptedRegion reads the stored control type,
 * properties, font, script and expressions. It passes them to
 * ScriptableControlTypeDataObjectCreator and returns NewRegion, or null when no item could be
 * built.
 */
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using static MCDXConverter12.McdxConverterHelper;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace MCDXConverter12
{
    #region IMathControlRegion Interface 

    /// <summary>
    /// A form-control region built from the region XML text plus a document hash; the setters must
    /// all run before GetAdaptedRegion, which reads whatever state they have left.
    /// </summary>
    [Guid("BAC0C015-3D19-4876-9430-8D31625CDD3F")]
    [ComVisible(false)]
    internal class MathControlRegion : BaseRegion, IMathControlRegion
    {
        /// <summary>
        /// Hash supplied by the constructor; it is passed unchanged to the data object creator in
        /// GetAdaptedRegion.
        /// </summary>
        private int _documentHashCode;

        public MathControlRegion(string regionData, int hashCode)
            : base(regionData)
        {
            _documentHashCode = hashCode;
        }

        /// <summary>
        /// Adds the RadioButtonInOutputForm annotation name to AnnotationsCollection.
        /// GetAdaptedRegion passes whether the control is a radio button and whether creating its
        /// item failed.
        /// </summary>
        private void SetAnnotationRadioButtonsAggregator(bool isRadioButton, bool isAggregateRadioButton)
        {
            // Both flags must hold. A radio button that converted successfully, or a failed
            // control of any other type, adds nothing.
            if (isRadioButton && isAggregateRadioButton)
                AnnotationsCollection.Add(MC14ConversionAnnotationType.RadioButtonInOutputForm.ToString());
        }

        /// <summary>
        /// Parsed XML of the output expression; it stays null until a call to SetOutputExpression
        /// parses successfully.
        /// </summary>
        public XmlElement OutputExpression { get; private set; }
        public XmlElement InputExpression { get; private set; }
        /// <summary>
        /// Private, so it can only be changed through SetMathControlType; the switch in
        /// GetAdaptedRegion uses it to choose the target control kind.
        /// </summary>
        private MathControlType MathControlType { get; set; }
        public string StoragePath { get; private set; }
        public string ScriptName { get; private set; }
        public string ScriptData { get; private set; }
        public Guid ScriptLanguage { get; private set; }
        /// <summary>
        /// Each of the four property setters replaces this single value, so whichever button, text
        /// box, list box or slider setter runs last decides what GetAdaptedRegion receives.
        /// </summary>
        public IMathcad14SelnozoControlProperties ControlProperties { get; private set; }
        public Mathcad14SelnozoControlFont ControlFont { get; private set; }

        /// <summary>
        /// This is the pattern every public setter here follows. The public method passes a private
        /// Try method and its argument to MCDXConverterComHelper.Invoke, and both layers discard
        /// any exception.
        /// </summary>
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)]string output)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetOutputExpression, output);
            }
            catch
            {
            }
        }

        private void TrySetOutputExpression(string output)
        {
            try
            {
                // If LoadStringToXml throws, the catch leaves OutputExpression as it was, which on
                // a first call means null.
                OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
            }
            catch
            {
            }
        }

        public void SetInputExpression([MarshalAs(UnmanagedType.BStr)]string input)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetInputExpression, input);
            }
            catch
            {
            }
        }

        private void TrySetInputExpression(string input)
        {
            try
            {
                // This works like TrySetOutputExpression, but the parsed XML goes to
                // InputExpression instead.
                InputExpression = McdxConverterUtilities.LoadStringToXml(input);
            }
            catch
            {
            }
        }

        public void SetMathControlType(MathControlType mathControlType)
        {
            try
            {
                MCDXConverterComHelper.Invoke<MathControlType>(TrySetMathControlType, mathControlType);
            }
            catch
            {
            }
        }

        private void TrySetMathControlType(MathControlType mathControlType)
        {
            try
            {
                MathControlType = mathControlType;
            }
            catch
            {
            }
        }

        public void SetStoragePath([MarshalAs(UnmanagedType.BStr)]string storagePath)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetStoragePath, storagePath);
            }
            catch
            {
            }
        }

        private void TrySetStoragePath(string storagePath)
        {
            try
            {
                // The path is registered with TemporaryFileCollector before it is stored. If
                // registration throws, StoragePath is not updated.
                TemporaryFileCollector.AddTemporaryFilePath(storagePath);
                StoragePath = storagePath;
            }
            catch
            {
            }
        }

        public void SetScriptName([MarshalAs(UnmanagedType.BStr)]string scriptName)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetScriptName, scriptName);
            }
            catch
            {
            }
        }

        private void TrySetScriptName(string scriptName)
        {
            try
            {
                ScriptName = scriptName;
            }
            catch
            {
            }
        }

        public void SetScriptData([MarshalAs(UnmanagedType.BStr)]string scriptData)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetScriptData, scriptData);
            }
            catch
            {
            }
        }

        private void TrySetScriptData(string scriptData)
        {
            try
            {
                ScriptData = scriptData;
            }
            catch
            {
            }
        }

        public void SetScriptLanguage([MarshalAs(UnmanagedType.BStr)]string guid)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetScriptLanguage, guid);
            }
            catch
            {
            }
        }
        private void TrySetScriptLanguage(string guid)
        {
            try
            {
                // Null or "" gives Guid.Empty. A string the Guid constructor cannot parse throws,
                // and the catch leaves ScriptLanguage unchanged (Guid.Empty if it was never set).
                ScriptLanguage = string.IsNullOrEmpty(guid) ? Guid.Empty : new Guid(guid);
            }
            catch
            {
            }
        }

        public void SetMathButtonProperties([MarshalAs(UnmanagedType.BStr)]string caption, [MarshalAs(UnmanagedType.VariantBool)]bool autoSize, [MarshalAs(UnmanagedType.VariantBool)]bool leftText, [MarshalAs(UnmanagedType.VariantBool)]bool multiline, [MarshalAs(UnmanagedType.VariantBool)]bool pushLike, [MarshalAs(UnmanagedType.VariantBool)]bool bitmap, [MarshalAs(UnmanagedType.VariantBool)]bool icon, [MarshalAs(UnmanagedType.VariantBool)]bool flat, short groupID, short buttonID, [MarshalAs(UnmanagedType.BStr)]string hAlignment, [MarshalAs(UnmanagedType.BStr)]string vAlignment, [MarshalAs(UnmanagedType.BStr)]string bitmapPath, [MarshalAs(UnmanagedType.BStr)]string iconPath)
        {
            try
            {
                // Fourteen arguments are passed through an explicitly typed Action, with types in
                // the same order as the parameters of TrySetMathButtonProperties.
                MCDXConverterComHelper.Invoke(new
                    Action<string, bool, bool, bool, bool, bool, bool, bool, short, short, string, string, string, string>(TrySetMathButtonProperties),
                    caption, autoSize, leftText, multiline, pushLike, bitmap, icon, flat, groupID, buttonID, hAlignment, vAlignment, bitmapPath, iconPath);
            }
            catch
            {
            }
        }

        private void TrySetMathButtonProperties(string caption, bool autoSize, bool leftText, bool multiline, bool pushLike, bool bitmap, bool icon, bool flat, short groupID, short buttonID, string hAlignment, string vAlignment, string bitmapPath, string iconPath)
        {
            try
            {
                // The button properties take caption, layout flags, group and button IDs, and
                // alignment strings, and they replace any properties stored earlier.
                ControlProperties = new Mathcad14SelnozoControlButtonProperties(caption, autoSize,
                                                                                leftText, multiline, pushLike,
                                                                                bitmap, icon, flat, groupID, buttonID,
                                                                                hAlignment, vAlignment);
            }
            catch
            {
            }
        }

        public void SetMathTexBoxProperties([MarshalAs(UnmanagedType.BStr)]string text, [MarshalAs(UnmanagedType.VariantBool)]bool multiline, [MarshalAs(UnmanagedType.VariantBool)]bool number, [MarshalAs(UnmanagedType.VariantBool)]bool hScroll, [MarshalAs(UnmanagedType.VariantBool)]bool autoHScroll, [MarshalAs(UnmanagedType.VariantBool)]bool vScroll, [MarshalAs(UnmanagedType.VariantBool)]bool autoVScroll, [MarshalAs(UnmanagedType.VariantBool)]bool password, [MarshalAs(UnmanagedType.VariantBool)]bool noHideSelect, [MarshalAs(UnmanagedType.VariantBool)]bool oemConvert, [MarshalAs(UnmanagedType.VariantBool)]bool wantsReturn, [MarshalAs(UnmanagedType.VariantBool)]bool border, [MarshalAs(UnmanagedType.VariantBool)]bool uppercase, [MarshalAs(UnmanagedType.VariantBool)]bool lowercase, [MarshalAs(UnmanagedType.VariantBool)]bool readOnly, [MarshalAs(UnmanagedType.VariantBool)]bool clientEdge, [MarshalAs(UnmanagedType.VariantBool)]bool rightToLeft, [MarshalAs(UnmanagedType.VariantBool)]bool leftScrollBar)
        {
            try
            {
                MCDXConverterComHelper.Invoke(TrySetMathTexBoxProperties,
                    text, multiline, number, hScroll, autoHScroll, vScroll, autoVScroll, password, noHideSelect, oemConvert, wantsReturn, border, uppercase, lowercase, readOnly,
                    clientEdge, rightToLeft, leftScrollBar);
            }
            catch
            {
            }
        }

        private void TrySetMathTexBoxProperties(string text, bool multiline, bool number, bool hScroll, bool autoHScroll, bool vScroll, bool autoVScroll, bool password, bool noHideSelect, bool oemConvert, bool wantsReturn, bool border, bool uppercase, bool lowercase, bool readOnly, bool clientEdge, bool rightToLeft, bool leftScrollBar)
        {
            try
            {
                ControlProperties = new Mathcad14SelnozoControlTextBoxProperties(text, multiline, number, hScroll, autoHScroll, vScroll, autoVScroll, password, noHideSelect,
                                                                    oemConvert, wantsReturn, border, uppercase, lowercase, readOnly, clientEdge, rightToLeft, leftScrollBar);
            }
            catch
            {
            }
        }

        public void SetMathListBoxProperties(int curSel, int count, [MarshalAs(UnmanagedType.VariantBool)]bool sort, [MarshalAs(UnmanagedType.VariantBool)]bool hScroll, [MarshalAs(UnmanagedType.VariantBool)]bool vScroll, [MarshalAs(UnmanagedType.VariantBool)]bool disableNoScroll, [MarshalAs(UnmanagedType.VariantBool)]bool noIntegralHeight, [MarshalAs(UnmanagedType.VariantBool)]bool clientEdge, [MarshalAs(UnmanagedType.VariantBool)]bool staticEdge, [MarshalAs(UnmanagedType.VariantBool)]bool modalFrame, [MarshalAs(UnmanagedType.VariantBool)]bool transparent, [MarshalAs(UnmanagedType.VariantBool)]bool acceptFiles, [MarshalAs(UnmanagedType.VariantBool)]bool rightAlignedText, [MarshalAs(UnmanagedType.VariantBool)]bool rightToLeft)
        {
            try
            {
                // An explicit Action with fourteen type arguments that match
                // TrySetMathListBoxProperties one for one.
                MCDXConverterComHelper.Invoke(new
                    Action<int, int, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool>(TrySetMathListBoxProperties),
                    curSel, count, sort, hScroll, vScroll, disableNoScroll, noIntegralHeight, clientEdge, staticEdge, modalFrame, transparent, acceptFiles, rightAlignedText,
                    rightToLeft);
            }
            catch
            {
            }
        }

        private void TrySetMathListBoxProperties(int curSel, int count, bool sort, bool hScroll, bool vScroll, bool disableNoScroll, bool noIntegralHeight, bool clientEdge, bool staticEdge, bool modalFrame, bool transparent, bool acceptFiles, bool rightAlignedText, bool rightToLeft)
        {
            try
            {
                // curSel and count are given to the list box properties as received, without any
                // check here.
                ControlProperties = new Mathcad14SelnozoControlListBoxProperties(curSel, count, sort, hScroll, vScroll, disableNoScroll,
                                                                noIntegralHeight, clientEdge, staticEdge, modalFrame, transparent, acceptFiles,
                                                                rightAlignedText, rightToLeft);
            }
            catch
            {
            }
        }

        public void SetMathSliderProperties(int position, int orientation, int point, [MarshalAs(UnmanagedType.VariantBool)]bool tickMarks, [MarshalAs(UnmanagedType.VariantBool)]bool autoTicks, [MarshalAs(UnmanagedType.VariantBool)]bool border, int tickFrequency, [MarshalAs(UnmanagedType.VariantBool)]bool enableSelection, int minimum, int maximum, [MarshalAs(UnmanagedType.VariantBool)]bool clientEdge, [MarshalAs(UnmanagedType.VariantBool)]bool staticEdge, [MarshalAs(UnmanagedType.VariantBool)]bool modalFrame, [MarshalAs(UnmanagedType.VariantBool)]bool transparent, [MarshalAs(UnmanagedType.VariantBool)]bool acceptFiles)
        {
            try
            {
                MCDXConverterComHelper.Invoke(new
                Action<int, int, int, bool, bool, bool, int, bool, int, int, bool, bool, bool, bool, bool>(TrySetMathSliderProperties),
                position, orientation, point, tickMarks, autoTicks, border, tickFrequency, enableSelection, minimum, maximum, clientEdge, staticEdge,
                modalFrame, transparent, acceptFiles);
            }
            catch
            {
            }
        }

        private void TrySetMathSliderProperties(int position, int orientation, int point, bool tickMarks, bool autoTicks, bool border, int tickFrequency, bool enableSelection, int minimum, int maximum, bool clientEdge, bool staticEdge, bool modalFrame, bool transparent, bool acceptFiles)
        {
            try
            {
                // position, minimum, maximum and tickFrequency are passed through as received; no
                // check relates position to the minimum–maximum range.
                ControlProperties = new Mathcad14SelnozoControlSliderProperties(position, orientation, point, tickMarks, autoTicks, border,
                                                                tickFrequency, enableSelection, minimum, maximum, clientEdge, staticEdge, modalFrame,
                                                                transparent, acceptFiles);
            }
            catch
            {
            }
        }

        public void SetFont([MarshalAs(UnmanagedType.BStr)]string name, [MarshalAs(UnmanagedType.BStr)]string size, [MarshalAs(UnmanagedType.VariantBool)]bool isBold, [MarshalAs(UnmanagedType.VariantBool)]bool isItalic, [MarshalAs(UnmanagedType.VariantBool)]bool isStrikeout, [MarshalAs(UnmanagedType.VariantBool)]bool isUnderline)
        {
            try
            {
                MCDXConverterComHelper.Invoke(new Action<string, string, bool, bool, bool, bool>(TrySetFont), name, size, isBold, isItalic, isStrikeout, isUnderline);
            }
            catch
            {
            }
        }

        private void TrySetFont(string name, string size, bool isBold, bool isItalic, bool isStrikeout, bool isUnderline)
        {
            try
            {
                // Regular is used when neither bold nor italic is set.
                Mathcad14SelnozoControlFontStyle fontStyle = Mathcad14SelnozoControlFontStyle.Regular;

                // Bold and italic together are checked first. For example, isBold=true with
                // isItalic=false gives Bold, and isBold=false with isItalic=true gives Italic.
                if (isBold && isItalic)
                    fontStyle = Mathcad14SelnozoControlFontStyle.BoldItalic;
                else if (isBold)
                    fontStyle = Mathcad14SelnozoControlFontStyle.Bold;
                else if (isItalic)
                    fontStyle = Mathcad14SelnozoControlFontStyle.Italic;

                // Strikeout and underline are passed as separate flags because the style value
                // only encodes bold and italic.
                ControlFont = new Mathcad14SelnozoControlFont(name, size, fontStyle, isStrikeout, isUnderline);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps the stored control type to an InputControlTypes value, builds the region item from
        /// everything the setters stored, and records a radio-button annotation when that build
        /// fails.
        /// </summary>
        public override object GetAdaptedRegion(object settings)
        {          
            InputControlTypes inputControlTypes;
            switch (MathControlType)
            {
                case MathControlType.ListBox:
                    inputControlTypes = InputControlTypes.ListBoxScriptableControl;
                    break;
                case MathControlType.CheckBox:
                    inputControlTypes = InputControlTypes.CheckBoxScriptableControl;
                    break;
                case MathControlType.PushBtn:
                    inputControlTypes = InputControlTypes.ButtonScriptableControl;    
                    break;
                case MathControlType.RadioBtn:
                    inputControlTypes = InputControlTypes.RadioButtonScriptableControl;
                    break;
                case MathControlType.TextBox:
                    inputControlTypes = InputControlTypes.TextBoxScriptableControl;
                    break;
                case MathControlType.Slider:
                    inputControlTypes = InputControlTypes.SliderScriptableControl;
                    break;
                // Any type outside the six listed returns null before NewRegion is touched and
                // before any annotation is added.
                default:
                    return null;
            }
           

            // settings is cast with "as", so an object that is not a DataObjectHelper reaches the
            // creator as null instead of throwing.
            NewRegion.Item = ScriptableControlTypeDataObjectCreator.CreateScriptControlRegionTypeDataObject(inputControlTypes, ControlProperties, ScriptData, ControlFont, InputExpression, OutputExpression, ScriptLanguage, ScriptName, XmlRegionData, settings as DataObjectHelper, _documentHashCode);
            // The member type is set even when the creator returned null, but in that case the
            // method returns null anyway.
            NewRegion.InputControlMemberType = Valbeza.PersistentDataObjects.InputControlMemberType.InputMember;
            // The second argument is true only when the creator produced no item, so the
            // annotation marks radio buttons that failed to convert.
            SetAnnotationRadioButtonsAggregator(inputControlTypes == InputControlTypes.RadioButtonScriptableControl, NewRegion.Item == null);
            // When Item is null the caller gets null instead of a region that has no item.
            return NewRegion.Item != null ? NewRegion : null;
        }
    }

    #endregion
}
