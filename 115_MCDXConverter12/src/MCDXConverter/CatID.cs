/*
 * Declares the COM-facing contract of the converter: GUID and name string constants, the
 * DrawAspect enum, and dual interfaces that unmanaged callers use to describe regions and their
 * settings. A caller starts from IMcdxConverter, which hands out regions and embedded-region
 * objects. Several interfaces also act as factories for child objects: a 2D plot region creates
 * axes, an axis creates traces, a 3D back plane creates grids, and 3D lighting creates lights.
 * Strings cross the boundary as BSTRs, string arrays as SAFEARRAYs, and colors as separate byte
 * channels. Nothing here holds behavior; everything is an interop declaration.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter
{
	/// <summary>
	/// Holds compile-time string constants so they can be passed to the Guid attributes below,
	/// which accept only constant expressions. Each GUID string uses the brace-less form that
	/// GuidAttribute parses. Changing one changes the COM identity of the type it is applied to, so
	/// clients built against the old identity would no longer find that type. Because the class is
	/// internal, it is not itself exposed to COM.
	/// </summary>
	internal static class Constants
	{
		// Component CatIDs
		public const string GuidIMcdxConverter = "AC1D15B4-989B-463d-8710-130209BE6785";
		public const string GuidIRegion = "A5DE619E-DB62-492f-AD64-99BA0A0BCE49";
		public const string GuidIMathRegion = "AD650CE2-41AB-4d5e-ABB7-8AA00454E695";
		public const string GuidIPlot2DRegion = "A6080D61-3A78-48ac-A869-65AD14A9471F";
		public const string GuidIPlot2DAxis = "A22FD514-3BDC-463e-B282-9D29D6AEB9AF";
		public const string GuidIPlot2DTrace = "ABE88068-5EE3-4181-B934-4D1C102C938E";
		public const string GuidINumberFormat = "A42E4B90-2294-48bc-802D-42ACA2709E9E";
		public const string GuidIPictureRegion = "AEFE45C1-B775-4b9b-B084-2D63F7DC48F1";
		public const string GuidITextRegion = "AB5B7744-941D-492a-B8D9-00D99A783257";
		public const string GuidIEmbeddedRegions = "A25FBC9D-625B-4d43-929A-2DB87618810B";
		public const string GuidIPageBreakRegion = "A9F6DC8A-8EAC-487f-B299-AC3C82C65528";
		public const string GuidIIncludeRegion = "A008C2E1-B82F-4a84-97A8-075E7B28F97D";
		public const string GuidIAreaRegion = "A98DE76A-2B81-40f8-8B38-8DC4C836A8C3";
		public const string GuidIPlot3DRegion = "A17D3C3B-620A-40f2-BCFB-2324F1466DFA";
		public const string GuidIPlot3DModel = "A103CD48-C0C1-4691-B7A5-6430071C8877";
		public const string GuidIPlot3DAxis = "A214EED6-58AA-44c5-A51A-A18436852EE6";
		public const string GuidIPictureOperator = "A9BDC03C-3D22-41ec-A8EF-F8791053590C";
		public const string GuidIInputTable = "AB003663-3EA6-4bb7-A03A-EBF3F2780A7F";
		public const string GuidIFileInput = "A6CFC2BF-E1DA-4430-9BC5-2F18280A3994";
		/// <summary>
		/// Applied to the IImportWizard interface below; the constant's name is used as it stands.
		/// </summary>
		public const string GuidIImpotWizard = "A22B9ED1-962C-468f-BF7C-E39498C8409C";
		public const string GuidIFileOutput = "A1DEB12D-EAA5-4011-BD95-845264F86E57";
		public const string GuidIOleObject = "AD0904CD-E532-4df5-8E53-C1E21029BE6C";
		public const string GuidIUnsupportedComponent = "A9F36D47-DC83-4ed9-93C4-A343A96C4CB3";
		public const string GuidIRegion2 = "AEF9634D-9D69-4E4C-B69C-BAC4EA7C1AED";
		public const string GuidIExcelComponent = "A57AE5D6-8F11-4d63-A57C-C3FEEAEF0ECF";
		/// <summary>
		/// Applied to IOleObjectRegion2 below. That interface declares no base interface, so it
		/// carries its own identity and vtable rather than extending another.
		/// </summary>
		public const string GuidIOleObject2 = "A9F9312A-8B0B-495C-A2ED-9C42DBB52E30";
		public const string GuidIPlot3DRegion2 = "A679B87F-2EE0-4822-BE64-CD00124943B0";
		public const string GuidIPlot3DModel2 = "A78425B5-C376-449D-A6D9-807915D467A0";
		public const string GuidIPlot3DBackPlane = "A160C4E8-D216-48CC-A847-D6270C591468";
		public const string GuidIPlot3DBackPlaneGrid = "A710DD8A-617D-4410-83C7-68A2F2A1E734";
		public const string GuidIPlot3DLighting = "A06A8B2E-F385-42D7-91B9-4B3583D24B7F";
		public const string GuidIPlot3DLight = "A5F5974C-97D0-456B-958D-EC4D13C81B68";
		public const string GuidCMcdxConverter = "AC2BE91D-4115-4e96-9E2C-62F03E66CC5A";
		public const string GuidMathRegion = "AEB8684E-52B8-40db-ABB2-8E0B9861DA3C";
		public const string GuidPlot2DRegion = "AFD99F54-E736-48d9-AFD2-EF034D88DB79";
		public const string GuidPlot2DAxis = "A3BD6E15-922D-4ebe-887D-15AE069B9D06";
		public const string GuidPlot2DTrace = "A483CA3A-CB2E-4afe-BBD0-9939FCC4F72B";
		public const string GuidNumberFormat = "AABBB0FB-B8FE-4eca-B63D-9102A1AF4C59";
		public const string GuidPictureRegion = "A1471ABF-452B-4aac-A7A5-CB11FDAD6E2B";
		public const string GuidTextRegion = "AE0AC7D8-3F3F-4a35-8C91-AA93030157BA";
		public const string GuidEmbeddedRegions = "A2824831-C487-4a09-9D3B-7F22F702E8F5";
		public const string GuidPageBreakRegion = "AA8CF64A-2F1E-415a-9F25-4F8E6E93061C";
		public const string GuidIncludeRegion = "A5FA8913-A4D4-4bf5-AFA6-701AA3437A66";
		public const string GuidAreaRegion = "A54FD647-7F61-4cd5-B0B0-313192B0E5F6";
		public const string GuidPlot3DRegion = "A715DC6B-3BBC-41bc-97E3-68EDCD018D49";
		public const string GuidPlot3DModel = "A87A1349-84BD-44e8-85D5-F26C1B8D8C9E";
		public const string GuidPlot3DAxis = "AD684030-8840-4a28-B996-1BF2B9B3CAE8";
		public const string GuidPictureOperator = "A350342A-DC45-4c21-ACAE-CDBF0A04FC29";
		public const string GuidInputTable = "ADE85EC3-AEB3-4173-9412-289E33F0AF7B";
		public const string GuidFileInput = "A75F3DE4-AB0B-41cf-A2DA-BF2C82EA5950";
		public const string GuidImpotWizard = "AEA73F38-EF55-45d7-B0E3-2244BEC48AD6";
		public const string GuidFileOutput = "A28CE835-43DF-48a5-95D7-F32FF54C7B18";
		public const string GuidOleObject = "A804CFC4-B6FE-4bac-B6E1-079469CD3EF9";
		public const string GuidUnsupportedComponent = "A9CDE947-2CAF-4bb3-AFB1-8BF38F6698B4";
		public const string GuidExcelComponent = "A2228107-6878-42cf-81E2-C71F593C4518";
		public const string GuidPlot3DBackPlane = "A45A8E3F-FC52-4013-9C54-E724E8091731";
		public const string GuidPlot3DBackPlaneGrid = "A6410471-91BB-4258-A43E-E3276F865662";
		public const string GuidPlot3DLighting = "A87A2F1F-DA09-488C-8D8C-66CB59C3F81C";
		public const string GuidPlot3DLight = "A3E7B50B-CC49-43E8-9590-414A66449AE2";

		// Enum CatIDs
		public const string GuidRegionType = "A39E62D8-8812-45d7-81A4-B5BCE440FC21";
		public const string GuidAxisType = "A943145D-E9D5-47ca-9CAE-DC323536AB41";
		public const string GuidImageType = "A5772961-EFCB-4242-A677-900F2E8124DB";
		public const string GuidShowLegend = "AA991853-37CA-448b-AA62-7AF63E3A4B25";
		public const string GuidShowTitle = "A463342F-A952-4366-BEE5-EA94B0F890CE";
		public const string GuidNumberFormatNotation = "ACDDE9E4-4BF1-40f4-869F-01191B449D61";
		/// <summary>
		/// Applied to the DrawAspect enum below, so an exported type library gives that enum this
		/// fixed identity.
		/// </summary>
		public const string GuidDrawAspect = "AB8FCA92-721D-4592-890A-77E728FE8B7E";
		public const string GuidBackPlaneType = "AC7D0F04-E76C-4176-94BC-1F48A06CA32B";

		// Struct CatIDs
		public const string GuidBaseRegion = "A04ADDB6-BCB9-4fa2-BB5F-377C7A45BD19";
		public const string GuidFileIOBaseRegion = "A0C37BE5-571B-4a95-B763-A06DD72037AB";

		// Attributes
		public const string AttAlignYName = "align-y";
		/// <summary>
		/// These are plain name strings rather than GUIDs, kept as constants so each name is
		/// spelled in one place.
		/// </summary>
		public const string AttLeftName = "left";
		public const string AttTopName = "top";
		public const string AttWidth = "width";
		public const string AttHeight = "height";
		public const string AttDisplayWidth = "display-width";
		public const string AttDisplayHeight = "display-height";
		public const string AttPicture = "picture";
		public const string AttLink = "link";
		public const string AttHref = "href";
		public const string AttArea = "area";
		public const string AttName = "name";
		public const string AttIsLocked = "is-locked";
		public const string AttIsCollapsed = "is-collapsed";
		public const string AttRegionID = "region-id";
	}

	/// <summary>
	/// Each value is a distinct bit (1, 2, 4, 8), matching the numbering of the OLE DVASPECT values
	/// with the same names. The int base type keeps the value 32 bits wide across COM. It is the
	/// parameter type of SetDrawAspect on both IExcelComponent and IOleObjectRegion2.
	/// </summary>
	[Guid(Constants.GuidDrawAspect), ComVisible(true)]
	public enum DrawAspect : int
	{
		Content = 1,
		Thumbnail = 2,
		Icon = 4,
		DocPrint = 8
	}

	/// <summary>
	/// Dual interface: callers may bind late through IDispatch or early through the vtable. Vtable
	/// slots follow declaration order, and every interface in this file is dual. Reordering
	/// members, or inserting one between existing members, would shift slots and break early-bound
	/// clients, so new members belong at the end. Region IDs here are unsigned 32-bit values.
	/// </summary>
	[Guid(Constants.GuidIAreaRegion), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAreaRegion
	{
		void AddIncludedRegionID(uint regionID);
	}

	[Guid(Constants.GuidIEmbeddedRegions), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IEmbeddedRegions
	{
		/// <summary>
		/// This is the only readable property in the file; every other property is set-only. It
		/// exposes an owner region ID, the same kind of value that
		/// IMcdxConverter.CreateEmbeddedRegions takes.
		/// </summary>
		uint OwnerRegionID { get; }
		/// <summary>
		/// Pairs an unsigned region ID with an image path passed as a BSTR.
		/// </summary>
		void AddEmbeddedRegion(uint regionID, [MarshalAs(UnmanagedType.BStr)] string imagePath);
	}

	[Guid(Constants.GuidIExcelComponent), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IExcelComponent
	{
		void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);
		/// <summary>
		/// A managed string[] marshaled as a SAFEARRAY of BSTRs, so the caller supplies a
		/// one-dimensional string array rather than a delimited string.
		/// </summary>
		void SetInputRanges([MarshalAs(UnmanagedType.SafeArray)] string[] inputRanges);
		void SetOutputRanges([MarshalAs(UnmanagedType.SafeArray)] string[] outputRanges);		
		void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath);
		void SetExcelComponentSize(double width, double height);
		/// <summary>
		/// The enum crosses COM as its underlying int, so a caller may pass a number that is not
		/// one of the four named values.
		/// </summary>
		void SetDrawAspect(DrawAspect drawAspect);	
	}

	/// <summary>
	/// Configures a file-input component through Set methods and write-only properties. Write-only
	/// properties surface in COM as put accessors with no get, so callers cannot read values back
	/// through this interface. Row and column bounds are signed ints, while the file format is an
	/// unsigned code whose values are not defined here.
	/// </summary>
	[Guid(Constants.GuidIFileInput), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileInput
	{
		void SetOutputExpression(
			[MarshalAs(UnmanagedType.BStr)] string output);

		void SetFileFormat(uint format);

		void SetFileName(
			[MarshalAs(UnmanagedType.BStr)] string fileName);

		bool UseCommaAsDecimal { set; }

		bool UseRelativePath { set; }

		void SetDataRangeAsString(
			[MarshalAs(UnmanagedType.BStr)] string dataRange);

		void SetWorksheetName(
			[MarshalAs(UnmanagedType.BStr)] string worksheetName);

		int StartAtRow { set; }

		int StopAtRow { set;  }

		int StartAtColumn { set; }

		int StopAtColumn { set; }
	}

	/// <summary>
	/// Repeats IFileInput's members in the same order, with SetInputExpression added first. Because
	/// it does not derive from IFileInput, each interface keeps its own vtable layout, and a change
	/// to one does not carry over to the other.
	/// </summary>
	[Guid(Constants.GuidIFileOutput), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileOutput
	{
		void SetInputExpression(
			[MarshalAs(UnmanagedType.BStr)] string input);

		void SetOutputExpression(
			[MarshalAs(UnmanagedType.BStr)] string output);

		void SetFileFormat(uint format);

		void SetFileName(
			[MarshalAs(UnmanagedType.BStr)] string fileName);

		bool UseCommaAsDecimal { set; }

		bool UseRelativePath { set; }

		void SetDataRangeAsString(
			[MarshalAs(UnmanagedType.BStr)] string dataRange);

		void SetWorksheetName(
			[MarshalAs(UnmanagedType.BStr)] string worksheetName);

		int StartAtRow { set; }

		int StopAtRow { set;  }

		int StartAtColumn { set; }

		int StopAtColumn { set; }
	}

	/// <summary>
	/// Mixes unsigned codes (delimiter, text qualifier, decimal symbol, thousands separator,
	/// missing value, binary type, endian) with BSTR strings for the custom delimiter, column
	/// widths and ranges. Only WorksheetNumber is a signed int.
	/// </summary>
	[Guid(Constants.GuidIImpotWizard), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IImportWizard
	{
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression);
		void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);
		void SetFileFormat(uint format);
		bool UseRelativePath { set; }
		bool DisplayAsIcon { set; }
		void SetDelimiter(uint delimiter);
		void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter);
		uint StartingRow { set; }
		uint FooterRows { set; }
		void SetBlankRows(uint blankRows);
		void SetBlankColumns(uint blankColumns);
		void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths);
		void SetTextQualifier(uint qualifier);
		void SetDecimalSymbol(uint symbol);
		void SetThousandsSeparator(uint separator);
		void SetMissingValue(uint value);
		void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data);
		int WorksheetNumber { set; }
		void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name);
		void SetBinaryDataType(uint type);
		void SetEndian(uint value);
		uint Columns { set; }
		uint Skip { set; }
		/// <summary>
		/// Rows and columns are passed as two separate strings rather than numeric bounds.
		/// </summary>
		void SetDataRange([MarshalAs(UnmanagedType.BStr)] string rows,
			[MarshalAs(UnmanagedType.BStr)] string columns);

		/// <summary>
		/// Returns an INumberFormat, the same interface that IPlot2DRegion.CreateNumberFormat hands
		/// out, so number settings are configured the same way in both places.
		/// </summary>
		INumberFormat CreateNumberFormat();
	}

	[Guid(Constants.GuidIInputTable), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IInputTable
	{
      /// <summary>
      /// The two object parameters carry no MarshalAs, so COM sees them as VARIANTs; whatever array
      /// or value a caller packs into them passes through without a typed signature. The expression
      /// is a BSTR.
      /// </summary>
      void SetData([MarshalAs(UnmanagedType.BStr)] string expression, object rsArray, object iArray);
	}

	/// <summary>
	/// Entry interface. CreateRegion builds an IRegion from a RegionType and a data string, and
	/// CreateEmbeddedRegions builds an IEmbeddedRegions for an owner ID. AddRegion and
	/// AddRegionAsImage accept an IRegion, such as one from CreateRegion, and each reports a bool.
	/// CreateMcdxFile takes a new and an old file name.
	/// </summary>
	[Guid(Constants.GuidIMcdxConverter), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IMcdxConverter
	{
		/// <summary>
		/// Takes the settings as one BSTR plus a SAFEARRAY of path strings.
		/// </summary>
		void AddSettings([MarshalAs(UnmanagedType.BStr)] string settings, [MarshalAs(UnmanagedType.SafeArray)] string[] paths);
		IRegion CreateRegion(RegionType regionType, [MarshalAs(UnmanagedType.BStr)] string regionData);
		IEmbeddedRegions CreateEmbeddedRegions(uint ownerRegionID);
		/// <summary>
		/// The bool return crosses COM as VARIANT_BOOL, the default for bool in COM interface
		/// signatures.
		/// </summary>
		bool AddRegion(IRegion region);
		bool AddRegionAsImage(IRegion region, [MarshalAs(UnmanagedType.BStr)] string imagePath);
		void CreateMcdxFile([MarshalAs(UnmanagedType.BStr)] string newFileName, [MarshalAs(UnmanagedType.BStr)] string oldFileName);
	}

	/// <summary>
	/// Most switches here are uint rather than bool, so callers pass numeric values. ZeroThreshold
	/// and ComplexThreshold are the only set-only properties; everything else is a Set method.
	/// Radix, imaginary unit and display style are passed as BSTRs.
	/// </summary>
	[Guid(Constants.GuidINumberFormat), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface INumberFormat
	{
		void SetNumberFormatNotation(NumberFormatNotation notation);
		void SetShowTrailingZeros(uint value);
		void SetShowExponentsInEngineeringFormat(uint value);
		void SetPrecision(uint precision);
		void SetExponentialThreshold(uint threshold);
		void SetShowExponentsAsE(uint value);
		void SetFractionPrecision(uint precision);
		void SetUseMixedNumbers(uint value);
		void SetIsNumericOnly(uint value);
		void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix);
		void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary);
		uint ZeroThreshold { set; }
		uint ComplexThreshold { set; }
		void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style);
		void SetIsExpandedNestedArrays(uint value);
		void SetIsFormatUnits(uint value);
		void SetIsSimplifyUnits(uint value);
		void SetIsFractionalUnitExponent(uint value);
	}

	[Guid(Constants.GuidIOleObject2), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IOleObjectRegion2
	{
		/// <summary>
		/// The class ID is passed as a string rather than a Guid, so its textual format is left to
		/// the caller and the implementation.
		/// </summary>
		void AddOleObjectData([MarshalAs(UnmanagedType.BStr)] string clsid, [MarshalAs(UnmanagedType.BStr)] string storagePath);
		void SetDrawAspect(DrawAspect drawAspect);
	}

	[Guid(Constants.GuidIPictureRegion), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPictureRegion
	{
		/// <summary>
		/// The image type uses the ImageType enum, while quality is a plain signed int with no
		/// range declared here.
		/// </summary>
		void AddPicture([MarshalAs(UnmanagedType.BStr)] string imagePath, ImageType imageType, int imageQuality);
	}

	/// <summary>
	/// Flags are passed as ints, and colors as three bytes (0 to 255 per channel, with no alpha).
	/// The 3D interfaces add a fourth alpha byte. Limits are passed as strings, each paired with a
	/// separate IsDefault flag.
	/// </summary>
	[Guid(Constants.GuidIPlot2DAxis), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot2DAxis
	{
		void SetHasLogScale(int hasLogScale);
		void SetHasGridLines(int hasGridLines);
		void SetIsNumbered(int isNumbered);
		void SetIsAutoScaled(int isAutoScaled);
		void SetShowNegativeRadii(int setShowNegativeRadii);
		void SetShowMarkers(int showMarker);
		void SetIsAutoGridded(int isAutoGridded);
		void SetGridsNumber(int gridsNumber);
		void SetShowTitle(uint showTitle);
		void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
		void SetGridColor(byte red, byte green, byte blue);
		void SetMarkerColor(byte red, byte green, byte blue);
		void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] string lowerLimit);
		bool IsDefaultLowerLimit {set;}
		void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] string upperLimit);
		bool IsDefaultUpperLimit {set;}
		void SetMarker1([MarshalAs(UnmanagedType.BStr)] string marker1);
		void SetMarker2([MarshalAs(UnmanagedType.BStr)] string marker2);
		/// <summary>
		/// Returns a trace that can be configured through IPlot2DTrace and then passed with an
		/// expression to AddAxisExpressionWithTrace. AddAxisExpression takes an expression with no
		/// trace.
		/// </summary>
		IPlot2DTrace CreateTrace();
		void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] string expression);
		void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)] string expression, IPlot2DTrace trace);
	}

	[Guid(Constants.GuidIPlot2DRegion), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot2DRegion
	{
		/// <summary>
		/// Width and height are doubles, unlike the integer flags on this interface.
		/// </summary>
		void SetPlotSize(double xSize, double ySize); 
		void SetShowExpressions(int showExpressions);
		void SetShowLegend(ShowLegend showLegend);
		void SetShowY2(int showY2);
		void SetIsPolar(int isPolar);
		void SetShowTitle(ShowTitle showTitle);
		void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
		void SetAxesStyle(int axesStyle);
		void SetSquareAxes(int squareAxes);
		/// <summary>
		/// Factory for axes. The AxisType argument selects which axis the returned IPlot2DAxis
		/// represents, and the caller then configures it through that interface.
		/// </summary>
		IPlot2DAxis CreatePlot2DAxis(AxisType axisType);
		INumberFormat CreateNumberFormat();
	}

	[Guid(Constants.GuidIPlot2DTrace), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot2DTrace
	{
		void SetLegendLabel([MarshalAs(UnmanagedType.BStr)] string label);
		void SetSymbolFrequency(uint symbolFrequency);
		void SetTraceSymbol(int traceSymbol);
		void SetSymbolWeight(uint symbolWeight);
		void SetLineStyle(int lineStyle);
		void SetLineWeight(uint lineWeight);
		void SetTraceColor(byte red, byte green, byte blue);
		void SetTraceStyle(int traceStyle);
	}

	/// <summary>
	/// Configured entirely through set-only properties plus one color method. NumberGrids is a
	/// 16-bit short, so values above 32767 cannot be passed.
	/// </summary>
	[Guid(Constants.GuidIPlot3DAxis), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DAxis
	{
		bool ShowLabel {set;}
		void SetLabel([MarshalAs(UnmanagedType.BStr)] string label);
		bool AutoGrid {set;}
		short NumberGrids {set;}
		float GridsLineWeight {set;}
		bool ShowNumbers {set;}
		/// <summary>
		/// Takes four bytes, red, green, blue and alpha, each from 0 to 255.
		/// </summary>
		void SetAxisColor(byte red, byte green, byte blue, byte alpha);
		float AxisWeight {set;}
		bool AutoScale {set;}
		double MinimumValue {set;}
		double MaximumValue {set;}
	}

	/// <summary>
	/// Each of the four Create methods returns an IPlot3DBackPlaneGrid, so horizontal, vertical and
	/// sub grids share one configuration interface.
	/// </summary>
	[Guid(Constants.GuidIPlot3DBackPlane), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DBackPlane
	{
		/// <summary>
		/// Explicitly marshals the bool as VARIANT_BOOL, a 16-bit value with 0 for false and -1 for
		/// true.
		/// </summary>
		void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)]bool fillBackPlane);
		void SetFillColor(byte red, byte green, byte blue, byte alpha);
		void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)]bool backPlaneBorder);
		IPlot3DBackPlaneGrid CreateHorizontalGrid();
		IPlot3DBackPlaneGrid CreateVerticalGrid();
		IPlot3DBackPlaneGrid CreateHorizontalSubGrid();
		IPlot3DBackPlaneGrid CreateVerticalSubGrid();
	}

	[Guid(Constants.GuidIPlot3DBackPlaneGrid), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DBackPlaneGrid
	{
		void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)]bool drawLines);
		void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)]bool drawTicks);
		void SetLineColor(byte red, byte green, byte blue, byte alpha);
		/// <summary>
		/// The weight here is a short, while IPlot3DModel.LineWeight and IPlot3DAxis.AxisWeight are
		/// floats, so callers must convert accordingly.
		/// </summary>
		void SetLineWeight(short lineWeight);
	}

	[Guid(Constants.GuidIPlot3DLight), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DLight
	{
		void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)]bool enableLight);
		void SetDiffuseColor(byte red, byte green, byte blue, byte alpha);
		void SetSpecularColor(byte red, byte green, byte blue, byte alpha);
		/// <summary>
		/// Direction components are passed one axis at a time as 32-bit floats.
		/// </summary>
		void SetDirectionX(float value);
		void SetDirectionY(float value);
		void SetDirectionZ(float value);
		void SetInfiniteSource(float value);
	}

	[Guid(Constants.GuidIPlot3DLighting), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DLighting
	{
		/// <summary>
		/// Returns an IPlot3DLight for the given 16-bit light index. Lighting-wide switches and the
		/// ambient color are set on this interface, not on each light.
		/// </summary>
		IPlot3DLight CreatePlot3DLight(short lightIndex);
		void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)]bool enableLighting);
		void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha);
	}

	/// <summary>
	/// A large set-only interface for one 3D model. Plot type, line style, color scheme and
	/// coordinate system are passed as 16-bit short codes whose values are not defined here, and
	/// the remaining switches are bools.
	/// </summary>
	[Guid(Constants.GuidIPlot3DModel), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlot3DModel
	{
		void SetPlotType(short plotType);
		bool IsFillSurface {set;}
		bool IsFillContours {set;}
		bool IsFillArrows {set;}
		bool IsFillBars {set;}
		bool IsFillPatches {set;}
		bool IsAlternateMeshSurface {set;}
		bool IsAlternateMeshBar {set;}
		bool IsAlternateMeshPatch {set;}
		bool IsSmoothShading {set;}
		bool IsWireFrame {set;}
		bool IsScatterLines {set;}
		bool IsWireArrows {set;}
		bool IsWireBars {set;}
		bool IsWirePatches {set;}
		bool ShowContours {set;}
		bool HideLines {set;}
		float LineWeight {set;}
		bool UseLineColorMap {set;}
		void SetLineColor(byte red, byte green, byte blue, byte alpha);
		bool IsFillContoursX {set;}
		bool IsFillContoursY {set;}
		bool IsFillContoursZ {set;}
		bool IsDrawLinesX {set;}
		bool IsDrawLinesY {set;}
		bool IsDrawLinesZ {set;}
		bool IsContourNumbered {set;}
		/// <summary>
		/// Contour counts are 16-bit shorts, with one overall count plus separate counts for X, Y
		/// and Z.
		/// </summary>
		short NumberOfContours {set;}
		short NumberOfContoursX {set;}
		short NumberOfContoursY {set;}
		short NumberOfContoursZ {set;}
		void SetLineStyle(short lineStyle);
		void SetColorScheme(short colorScheme);
		bool QuickPlotEnable {set;}
		/// <summary>
		/// Range bounds are doubles, and the interface itself imposes no ordering between each
		/// minimum and maximum.
		/// </summary>
		double XMin {set;}
		double XMax {set;}
		double YMin {set;}
		double YMax {set;}
		/// <summary>
		/// Grid counts per direction are 16-bit shorts, so values above 32767 cannot be passed.
		/// </summary>
		short NumberOfGridsX {set;}
		short NumberOfGridsY {set;}
		void SetCoordinateSystem(short value);
	}
}
