/*
 * Declares the COM-visible contract of the converter: the IMcdxConverter entry point, interfaces
 * for individual kinds of region and component, and the DrawAspect enum. A COM client uses
 * IMcdxConverter to create regions from a RegionType and a data string, gets back an IRegion or
 * IEmbeddedRegions, adds them with AddRegion or AddRegionAsImage, and writes the result with
 * CreateMcdxFile. Each interface takes its identity from a Constants GUID and is dual, so it can
 * be called by name through IDispatch and through its vtable. The MarshalAs attributes fix how
 * each .NET argument crosses into COM.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.Controls.RegionPersistence.MCDX;
using Ptc.Serialization.Unsupported;
using Ptc.Serialization.WebPage;

namespace MCDXConverter7
{
	/// <summary>
	/// The values are 1, 2, 4 and 8, each a single bit. IOleObjectRegion2 and IExcelComponent both
	/// take one through SetDrawAspect.
	/// </summary>
	[Guid(Constants.GuidDrawAspect)]
	[ComVisible(true)]
	public enum DrawAspect
	{
		Content = 1,
		Thumbnail = 2,
		Icon = 4,
		DocPrint = 8
	}

	/// <summary>
	/// Receives a math control's settings one setter at a time. Strings cross as BSTRs and booleans
	/// as VARIANT_BOOL, where true is -1 and false is 0.
	/// </summary>
	[Guid(Constants.GuidIMathControlRegion)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IMathControlRegion
	{
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);

		void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);

		void SetMathControlType(MathControlType mathControlType);

		void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath);

		void SetScriptName([MarshalAs(UnmanagedType.BStr)] string scriptName);

		void SetScriptData([MarshalAs(UnmanagedType.BStr)] string scriptData);

		/// <summary>
		/// The parameter is named guid but is typed as a BSTR, so the caller passes the GUID as
		/// text.
		/// </summary>
		void SetScriptLanguage([MarshalAs(UnmanagedType.BStr)] string guid);

		/// <summary>
		/// Sets all button options in one call, so for vtable callers the argument order must match
		/// exactly. The two IDs are Int16 and cross as 16-bit COM shorts, while alignments and
		/// image paths are strings.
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
			[MarshalAs(UnmanagedType.BStr)] string iconPath);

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
			[MarshalAs(UnmanagedType.VariantBool)] bool leftScrollBar);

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
			[MarshalAs(UnmanagedType.VariantBool)] bool rightToLeft);

		/// <summary>
		/// Orientation, point and tick frequency are plain Int32 values. This declaration gives
		/// their numbers no meaning, so keep whatever encoding the caller sends.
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
			[MarshalAs(UnmanagedType.VariantBool)] bool acceptFiles);

		void SetFont(
			[MarshalAs(UnmanagedType.BStr)] string name,
			[MarshalAs(UnmanagedType.BStr)] string size,
			[MarshalAs(UnmanagedType.VariantBool)] bool isBold,
			[MarshalAs(UnmanagedType.VariantBool)] bool isItalic,
			[MarshalAs(UnmanagedType.VariantBool)] bool isStrikeout,
			[MarshalAs(UnmanagedType.VariantBool)] bool isUnderline);
	}

	[Guid(Constants.GuidIMcdxConverter)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IMcdxConverter
	{
		/// <summary>
		/// Paths crosses as a SAFEARRAY of strings, the COM array form a native or script caller
		/// builds.
		/// </summary>
		void AddSettings(
			[MarshalAs(UnmanagedType.BStr)] string settings,
			[MarshalAs(UnmanagedType.SafeArray)] string[] paths);

		/// <summary>
		/// Returns an IRegion that the caller later passes back to AddRegion or AddRegionAsImage.
		/// That object is the link between creating a region and adding it.
		/// </summary>
		IRegion CreateRegion(RegionType regionType, [MarshalAs(UnmanagedType.BStr)] string regionData);

		/// <summary>
		/// The owner ID is a UInt32 that IEmbeddedRegions reads back through OwnerRegionID.
		/// AddEmbeddedRegion then attaches further region IDs, each with an image path, to that
		/// owner.
		/// </summary>
		IEmbeddedRegions CreateEmbeddedRegions(UInt32 ownerRegionID);

		/// <summary>
		/// The bool result carries no MarshalAs attribute, so COM interop's default for bool,
		/// VARIANT_BOOL, applies.
		/// </summary>
		bool AddRegion(IRegion region);

		bool AddRegionAsImage(IRegion region, [MarshalAs(UnmanagedType.BStr)] string imagePath);

		void CreateMcdxFile(
			[MarshalAs(UnmanagedType.BStr)] string newFileName,
			[MarshalAs(UnmanagedType.BStr)] string oldFileName);
	}

	[Guid(Constants.GuidINumberFormat)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface INumberFormat
	{
		void SetNumberFormatNotation(NumberFormatNotation notation);

		/// <summary>
		/// Switches here are UInt32 rather than bool, so the caller passes a number. The
		/// declaration does not restrict it to 0 or 1.
		/// </summary>
		void SetShowTrailingZeros(UInt32 value);

		void SetShowExponentsInEngineeringFormat(UInt32 value);

		void SetPrecision(UInt32 precision);

		void SetExponentialThreshold(UInt32 threshold);

		void SetShowExponentsAsE(UInt32 value);

		void SetFractionPrecision(UInt32 precision);

		void SetUseMixedNumbers(UInt32 value);

		void SetIsNumericOnly(UInt32 value);

		void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix);

		void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary);

		/// <summary>
		/// Write-only properties, which COM exposes as property-put accessors with no matching get.
		/// </summary>
		UInt32 ZeroThreshold { set; }

		UInt32 ComplexThreshold { set; }

		void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style);
		
		void SetIsExpandedNestedArrays(UInt32 value);
		
		void SetIsFormatUnits(UInt32 value);
		
		void SetIsSimplifyUnits(UInt32 value);
		
		void SetIsFractionalUnitExponent(UInt32 value);
	}

	[Guid(Constants.GuidIPictureRegion)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPictureRegion
	{
		void AddPicture(
			[MarshalAs(UnmanagedType.BStr)] string imagePath,
			ImageType imageType,
			int imageQuality);
	}

	[Guid(Constants.GuidIEmbeddedRegions)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IEmbeddedRegions
	{
		UInt32 OwnerRegionID { get; }

		void AddEmbeddedRegion(UInt32 regionID, [MarshalAs(UnmanagedType.BStr)] string imagePath);
	}

	[Guid(Constants.GuidIAreaRegion)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAreaRegion
	{
		/// <summary>
		/// Region IDs are UInt32, the same type used for the IDs given to CreateEmbeddedRegions and
		/// IEmbeddedRegions.
		/// </summary>
		void AddIncludedRegionID(UInt32 regionID);

		void SendData([MarshalAs(UnmanagedType.BStr)] string data);

		void SetShowTimeStamp([MarshalAs(UnmanagedType.VariantBool)] bool value);

		void SetAllowExpandCollapse([MarshalAs(UnmanagedType.VariantBool)] bool value);

		/// <summary>
		/// Unlike the two setters above, which take VARIANT_BOOL, the lock time stamp is passed as
		/// a string.
		/// </summary>
		void SetLockTimeStamp([MarshalAs(UnmanagedType.BStr)] string value);
	}

	[Guid(Constants.GuidIInputTable)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IInputTable
	{
		/// <summary>
		/// Both arrays are typed object, which COM interop marshals as VARIANTs. The caller may
		/// therefore send any array, and this declaration fixes no element type.
		/// </summary>
		void SetData(
			[MarshalAs(UnmanagedType.BStr)] string expression,
			object rsArray,
			object iArray);
	}

	[Guid(Constants.GuidIFileInput)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileInput
	{
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);

		void SetFileFormat(UInt32 format);

		void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);

		/// <summary>
		/// The row and column bounds below are signed int write-only properties, so nothing in this
		/// declaration stops a negative value.
		/// </summary>
		bool UseCommaAsDecimal { set; }

		bool UseRelativePath { set; }

		void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange);

		void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName);

		int StartAtRow { set; }

		int StopAtRow { set; }

		int StartAtColumn { set; }

		int StopAtColumn { set; }
	}

	/// <summary>
	/// COM identity comes from the GUID value, not from the constant's name or the interface's
	/// name, so renaming either leaves COM callers unaffected.
	/// </summary>
	[Guid(Constants.GuidIImpotWizard)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IImportWizard
	{
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression);

		void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);

		void SetFileFormat(UInt32 format);

		bool UseRelativePath { set; }

		bool DisplayAsIcon { set; }

		void SetDelimiter(UInt32 delimiter);

		void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter);

		UInt32 StartingRow { set; }

		UInt32 FooterRows { set; }

		void SetBlankRows(UInt32 blankRows);

		void SetBlankColumns(UInt32 blankColumns);

		void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths);

		void SetTextQualifier(UInt32 qualifier);

		void SetDecimalSymbol(UInt32 symbol);

		void SetThousandsSeparator(UInt32 separator);

		void SetMissingValue(UInt32 value);

		void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data);

		int WorksheetNumber { set; }

		void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name);

		void SetBinaryDataType(UInt32 type);

		void SetEndian(UInt32 value);

		UInt32 Columns { set; }

		UInt32 Skip { set; }

		void SetDataRange(
			[MarshalAs(UnmanagedType.BStr)] string rows,
			[MarshalAs(UnmanagedType.BStr)] string columns);

		/// <summary>
		/// The only factory on this interface; it returns an INumberFormat that the caller
		/// configures through that interface's setters.
		/// </summary>
		INumberFormat CreateNumberFormat();
	}

	[Guid(Constants.GuidIFileOutput)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileOutput
	{
		/// <summary>
		/// Has the same members as IFileInput plus SetInputExpression. The two are separate COM
		/// interfaces with their own GUIDs, so a change to one is not seen through the other.
		/// </summary>
		void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);

		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);

		void SetFileFormat(UInt32 format);

		void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);

		bool UseCommaAsDecimal { set; }

		bool UseRelativePath { set; }

		void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange);

		void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName);

		int StartAtRow { set; }

		int StopAtRow { set; }

		int StartAtColumn { set; }

		int StopAtColumn { set; }
	}
	
	/// <summary>
	/// Bound to GuidIOleObject2, so its identity differs from the other OLE object GUID in
	/// Constants.
	/// </summary>
	[Guid(Constants.GuidIOleObject2)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IOleObjectRegion2
	{
		/// <summary>
		/// The CLSID arrives as text, not as a Guid struct.
		/// </summary>
		void AddOleObjectData(
			[MarshalAs(UnmanagedType.BStr)] string clsid,
			[MarshalAs(UnmanagedType.BStr)] string storagePath);

		void SetDrawAspect(DrawAspect drawAspect);
	}
	
	[Guid(Constants.GuidIExcelComponent)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IExcelComponent
	{
		void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);

		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);

		/// <summary>
		/// Input and output ranges cross as SAFEARRAYs of strings, one string per range.
		/// </summary>
		void SetInputRanges(
			[MarshalAs(UnmanagedType.SafeArray)] string[] inputRanges);

		void SetOutputRanges(
			[MarshalAs(UnmanagedType.SafeArray)] string[] outputRanges);

		void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath);

		void SetExcelComponentSize(double width, double height);

		void SetDrawAspect(DrawAspect drawAspect);
	}
}
