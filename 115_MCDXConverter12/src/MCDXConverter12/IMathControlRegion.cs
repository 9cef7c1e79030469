/*
 * Lets a COM client describe a math control region. It binds input and output expressions, picks
 * the control kind from MathControlType, and points to a storage path. It supplies a script by
 * name, data and language, and sets fonts. For each control kind there is one long Set…Properties
 * method whose name matches a MathControlType member (button, text box, list box, slider). These
 * methods take many positional arguments, so a client must pass them in exactly the declared
 * order. Swapping two adjacent flags still compiles but silently sets the wrong options.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [System.Runtime.InteropServices.Guid("B6F4AE91-35B2-4FC9-8027-73B99B0C64DB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IMathControlRegion
    {
        void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);

        void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);

        /// <summary>
        /// MathControlType values are not contiguous (0, 1, 3, 5), so a client must send the enum's
        /// numeric values, not a list index.
        /// </summary>
        void SetMathControlType(MathControlType mathControlType);

        void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath);

        void SetScriptName([MarshalAs(UnmanagedType.BStr)] string scriptName);

        void SetScriptData([MarshalAs(UnmanagedType.BStr)] string scriptData);

        /// <summary>
        /// The script language arrives as a GUID written as a BSTR string, not as a System.Guid.
        /// </summary>
        void SetScriptLanguage([MarshalAs(UnmanagedType.BStr)] string guid);

        /// <summary>
        /// Every flag here is marshalled as VARIANT_BOOL, 2 bytes with true as -1, and groupID and
        /// buttonID are 16-bit. Alignments and the bitmap and icon paths come last as strings.
        /// </summary>
        void SetMathButtonProperties(
            [MarshalAs(UnmanagedType.BStr)] string caption,
            [MarshalAs(UnmanagedType.VariantBool)] bool autoSize,
            [MarshalAs(UnmanagedType.VariantBool)] bool leftText,
            [MarshalAs(UnmanagedType.VariantBool)] bool multiline,
            [MarshalAs(UnmanagedType.VariantBool)] bool pushLike,
            [MarshalAs(UnmanagedType.VariantBool)] bool bitmap,
            [MarshalAs(UnmanagedType.VariantBool)] bool icon,
            [MarshalAs(UnmanagedType.VariantBool)] bool flat,
            Int16 groupID,
            Int16 buttonID,

            [MarshalAs(UnmanagedType.BStr)] string hAlignment,
            [MarshalAs(UnmanagedType.BStr)] string vAlignment,
            [MarshalAs(UnmanagedType.BStr)] string bitmapPath,
            [MarshalAs(UnmanagedType.BStr)] string iconPath
        );

        /// <summary>
        /// Eighteen VARIANT_BOOL flags in a fixed order. The parameter p1 sits between autoVScroll
        /// and noHideSelect and must be passed in that slot.
        /// </summary>
        void SetMathTexBoxProperties(
            [MarshalAs(UnmanagedType.BStr)] string text,
            [MarshalAs(UnmanagedType.VariantBool)] bool multiline,
            [MarshalAs(UnmanagedType.VariantBool)] bool number,
            [MarshalAs(UnmanagedType.VariantBool)] bool hScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool autoHScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool vScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool autoVScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool p1,
            [MarshalAs(UnmanagedType.VariantBool)] bool noHideSelect,
            [MarshalAs(UnmanagedType.VariantBool)] bool oemConvert,
            [MarshalAs(UnmanagedType.VariantBool)] bool wantsReturn,
            [MarshalAs(UnmanagedType.VariantBool)] bool border,
            [MarshalAs(UnmanagedType.VariantBool)] bool uppercase,
            [MarshalAs(UnmanagedType.VariantBool)] bool lowercase,
            [MarshalAs(UnmanagedType.VariantBool)] bool readOnly,
            [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
            [MarshalAs(UnmanagedType.VariantBool)] bool rightToLeft,
            [MarshalAs(UnmanagedType.VariantBool)] bool leftScrollBar
        );

        /// <summary>
        /// curSel and count are 32-bit signed values, followed by twelve VARIANT_BOOL style flags.
        /// </summary>
        void SetMathListBoxProperties(
            Int32 curSel,
            Int32 count,
            [MarshalAs(UnmanagedType.VariantBool)] bool sort,
            [MarshalAs(UnmanagedType.VariantBool)] bool hScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool vScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool disableNoScroll,
            [MarshalAs(UnmanagedType.VariantBool)] bool noIntegralHeight,
            [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
            [MarshalAs(UnmanagedType.VariantBool)] bool staticEdge,
            [MarshalAs(UnmanagedType.VariantBool)] bool modalFrame,
            [MarshalAs(UnmanagedType.VariantBool)] bool transparent,
            [MarshalAs(UnmanagedType.VariantBool)] bool acceptFiles,
            [MarshalAs(UnmanagedType.VariantBool)] bool rightAlignedText,
            [MarshalAs(UnmanagedType.VariantBool)] bool rightToLeft
        );

        /// <summary>
        /// Numeric settings (position, orientation, point, tickFrequency, minimum, maximum) are
        /// interleaved with flags rather than grouped. Argument order matters more than usual here.
        /// </summary>
        void SetMathSliderProperties(
            Int32 position,
            Int32 orientation,
            Int32 point,
            [MarshalAs(UnmanagedType.VariantBool)] bool tickMarks,
            [MarshalAs(UnmanagedType.VariantBool)] bool autoTicks,
            [MarshalAs(UnmanagedType.VariantBool)] bool border,
            Int32 tickFrequency,
            [MarshalAs(UnmanagedType.VariantBool)] bool enableSelection,
            Int32 minimum,
            Int32 maximum,
            [MarshalAs(UnmanagedType.VariantBool)] bool clientEdge,
            [MarshalAs(UnmanagedType.VariantBool)] bool staticEdge,
            [MarshalAs(UnmanagedType.VariantBool)] bool modalFrame,
            [MarshalAs(UnmanagedType.VariantBool)] bool transparent,
            [MarshalAs(UnmanagedType.VariantBool)] bool acceptFiles
        );

        /// <summary>
        /// The font size is a BSTR string, not a number, so any unit or format in it is left to the
        /// implementation.
        /// </summary>
        void SetFont(
            [MarshalAs(UnmanagedType.BStr)] string name,
            [MarshalAs(UnmanagedType.BStr)] string size,
            [MarshalAs(UnmanagedType.VariantBool)] bool isBold,
            [MarshalAs(UnmanagedType.VariantBool)] bool isItalic,
            [MarshalAs(UnmanagedType.VariantBool)] bool isStrikeout,
            [MarshalAs(UnmanagedType.VariantBool)] bool isUnderline
        );
    }
}
