/*
 * Holds the GUID strings and attribute names the converter shares, as compile-time constants so
 * that COM attributes such as [Guid(...)] can take them as arguments, which only constants allow.
 * The GUIDs fall into groups: interface identities, a parallel set of same-named identities
 * without the I, identities for value types such as the DrawAspect enum, and two base-region
 * identities. A final group holds lowercase hyphenated names rather than GUIDs. Nothing here runs
 * code; other types read these values when they are compiled.
 */
namespace MCDXConverter7
{
	/// <summary>
	/// Static and internal, so it cannot be instantiated and is visible only inside this assembly.
	/// Every member is const, so the compiler copies each value into the code that uses it, and a
	/// change here takes effect wherever the constant is compiled in.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Each GUID is written as 32 hex digits in 8-4-4-4-12 groups without braces, which is the
		/// form GuidAttribute accepts. IMcdxConverter takes this one as its interface identity.
		/// </summary>
		public const string GuidIMcdxConverter = "A251CBD0-CA5E-47FF-BF15-63E7950D24FF";

		/// <summary>
		/// Identities for the region interfaces; for example, IMathControlRegion, INumberFormat and
		/// IPictureRegion carry GuidIMathControlRegion, GuidINumberFormat and GuidIPictureRegion.
		/// Each value must stay distinct from every other GUID here, because COM tells types apart
		/// only by these identities.
		/// </summary>
		public const string GuidIRegion = "A54DBE02-0E60-4023-B9AE-A2BA3EB07CF7";
		public const string GuidIMathRegion = "AD22D345-AB0C-458E-929D-853EF1C1E484";
		public const string GuidIPlot2DRegion = "A19653D8-BBD3-4912-8353-4C26EFCFF493";
		public const string GuidIPlot2DAxis = "A007D61C-51A2-4B4A-8E90-856B586DAD5F";
		public const string GuidIPlot2DTrace = "ABBBCB11-E075-4402-BE9F-5D94B40F2C49";
		public const string GuidINumberFormat = "AB2B9597-D1F2-4349-B92C-8DBFA639A9FF";
		public const string GuidIPictureRegion = "A7778023-2C20-487A-89A2-CF9CB8D36302";
		public const string GuidITextRegion = "A88B76C7-1C18-49A2-9618-C9E6ACA128A6";
		public const string GuidIEmbeddedRegions = "A2D9CF48-5611-455E-A416-A5509B92E6A3";
		public const string GuidIPageBreakRegion = "AF65B1D0-F0B1-41C8-B525-164780A16E93";
		public const string GuidIIncludeRegion = "AA234A23-C12C-4C48-BA81-3EF2E1087AE0";
		public const string GuidIAreaRegion = "A7DCD9CB-560B-4176-915D-655733993E8A";

		public const string GuidIPlot3DRegion = "A5203883-A7F5-4235-8880-284727E3A068";
		public const string GuidIPlot3DModel = "A2B061E7-6675-41BD-A7B8-92D6845F7F8E";
		public const string GuidIPlot3DAxis = "ACC0F93C-3162-447A-A783-B209C82DC190";

		public const string GuidIPictureOperator = "A25BF28E-B498-4E2B-9343-0A5ACD4E3E3A";
		public const string GuidIInputTable = "AAEC7B44-522F-44E9-8E16-B269AB7B246A";
		public const string GuidIFileInput = "AC1DABBF-415D-4B2F-9E09-FD337D67AC25";
		/// <summary>
		/// IImportWizard carries this constant under the name spelled as it stands. Renaming the
		/// constant also means changing the attribute that refers to it.
		/// </summary>
		public const string GuidIImpotWizard = "AFBB8CB5-932B-495A-B240-89131D2A1221";
		public const string GuidIFileOutput = "A6DD2B9F-B7D8-41FC-BBD3-E09463022A83";

		/// <summary>
		/// There are two OLE object identities; IOleObjectRegion2 carries GuidIOleObject2 below,
		/// not this one.
		/// </summary>
		public const string GuidIOleObject="A8FE29A6-7FE7-4934-9EE7-4BE129F4E461";
		public const string GuidIUnsupportedComponent="A241CD50-593E-4F5B-B79F-815E79CA214B";

		/// <summary>
		/// Entries ending in 2 are separate identities, not aliases. An interface bound to one of
		/// them is a different COM type from one bound to its counterpart without the suffix.
		/// </summary>
		public const string GuidIRegion2 = "A96FDA15-AE53-4423-90F9-5B4F40535C26";
		public const string GuidIExcelComponent="A3CA7207-9C2C-4F12-9FD9-039F30747CAB";
		public const string GuidIOleObject2="A97F841E-94AD-478B-BE29-307554097B3C";

		public const string GuidIPlot3DRegion2 = "AE50F85C-8D8E-492F-9DFA-4669424563F8";
		public const string GuidIPlot3DModel2 = "A5B14422-B008-41EB-BB48-085314047E28";
		public const string GuidIPlot3DBackPlane = "A89DDDB7-5330-48C5-96F9-2BFFEBEC2E4F";
		public const string GuidIPlot3DBackPlaneGrid = "A25A0AC1-1DEA-42AE-A835-FC27E83569E0";
		public const string GuidIPlot3DLighting = "A7387C87-2F96-4DBF-81FD-CBCFA09DB347";
		public const string GuidIPlot3DLight = "AC07A55C-E76D-41D1-A707-C21C9F526EC1";

		public const string GuidIWebControlRegion="A91075F8-AA88-4321-BC15-9FDA382B5A3E";
		public const string GuidIMathControlRegion="AADAB16C-E640-4C22-86E5-4E6503FCD5CE";


		public const string GuidCMcdxConverter = "AF200EAD-13F2-400C-9704-2E83E6A6CBE4";

		public const string GuidMathRegion = "A56FDABF-FB21-49B9-A9BD-2337961B2889";
		public const string GuidPlot2DRegion = "AD977E67-4D4F-4C28-82E9-69B2E750F826";
		public const string GuidPlot2DAxis = "AEB0D17E-7FB3-4740-AF80-1C8EA1F7DCC5";
		public const string GuidPlot2DTrace = "A1423DCC-39B1-4762-8F35-3BC44CA60BD4";
		public const string GuidNumberFormat = "A6C072E3-6196-4022-B083-A71426A64123";
		public const string GuidPictureRegion = "A267CB93-CC80-4AA1-B49C-B15D318EFECF";
		public const string GuidTextRegion = "A1768C45-EA0C-4891-94BF-35B2DBD3E686";
		public const string GuidEmbeddedRegions = "A4975EAA-400C-469A-9336-9D199C76353B";
		public const string GuidPageBreakRegion = "AAEA9D49-1483-41FA-A479-ABACD6C97346";
		public const string GuidIncludeRegion = "AEA7B9C1-E5AB-4F37-90DC-952EA58343B6";
		public const string GuidAreaRegion = "A0713CBE-D4A0-4C35-B22A-F9A46BCF20C2";

		public const string GuidPlot3DRegion = "AA386B31-BFF3-4B2C-B58C-95C9800AAC51";
		public const string GuidPlot3DModel = "A7C498B6-BBF1-4F09-A40A-BAA62A013B06";
		public const string GuidPlot3DAxis = "A0E7FC6E-ED0F-4219-9D54-B1B11D2BE345";

		public const string GuidPictureOperator = "AB681B8D-7ADD-4BBB-916B-5341ADA8022C";
		public const string GuidInputTable = "ACE5E585-9942-4ADA-A998-C5DE4514A3C2";
		public const string GuidFileInput = "A01197DA-EDB4-430D-8DDB-EDC769416E2F";
		public const string GuidImpotWizard = "AF2DA0CF-C886-4F94-8616-4B9E4FA724E2";
		public const string GuidFileOutput = "AFD99682-5FE9-48CF-900F-CE06DB59EBE9";

		public const string GuidOleObject="AC027399-CCAE-4E25-A1FD-9AF4C80DAF68";
		public const string GuidUnsupportedComponent="AE00F50A-3DFA-4683-84F1-9E3655B42916";
		public const string GuidExcelComponent="AF681F08-874F-49B2-95D4-DFD64E0F5791";

		public const string GuidPlot3DBackPlane="A25A2DD4-9745-46DF-81B4-6E3FFFF80003";
		public const string GuidPlot3DBackPlaneGrid="AB5DEFE8-BDE0-404B-A3E2-FADC341395BE";
		public const string GuidPlot3DLighting="AF348B70-8764-4FAA-AB8E-9CE09831243E";
		public const string GuidPlot3DLight="A07986EE-CFDA-46C0-B9CB-FB0A3272968F";

		public const string GuidWebControlRegion="A167DACD-01C1-4AC3-B05B-1BE4FF2F18E9";
		public const string GuidMathControlRegion="AB5DB1A9-9107-4C21-993A-311F380349B3";


		/// <summary>
		/// Identities for value types rather than interfaces; GuidDrawAspect is the one carried by
		/// the DrawAspect enum.
		/// </summary>
		public const string GuidRegionType = "A21EF94F-67FA-46B7-8FDE-0634AC0EFBA6";
		public const string GuidAxisType = "AD51E455-8325-49BE-83EF-C7C248A14270";
		public const string GuidImageType = "A3884AF2-D106-46BB-95D3-3D0594598AD8";

		public const string GuidShowLegend = "AA9D5B49-A176-405E-852B-D93266D9E897";
		public const string GuidShowTitle = "A6E6A4EC-B464-4E06-8B2D-028A26C16FFF";
		public const string GuidNumberFormatNotation = "AC7E211D-7F71-4DEB-A8BC-533D39098CED";
		public const string GuidDrawAspect="AB545FED-C806-450D-BF9D-C3319D893A0B";

		public const string GuidBackPlaneType="AFBCC753-05F0-4BE0-9A37-BEC1E80C12E0";

		public const string GuidWebControlType="A72B4767-3485-4CDC-80B4-85FE2B479143";
		public const string GuidMathControlType="A165AE4B-DEB0-4BF7-A647-8DA0122FC14F";
		
		public const string GuidBaseRegion = "A2FF9316-B653-4436-BC2A-D9288AC92C67";
		public const string GuidFileIOBaseRegion = "A0887910-8B0C-4509-BF67-D4FED44C80AF";

		/// <summary>
		/// Plain names rather than GUIDs, written in lowercase with hyphens. A field name and its
		/// text can differ, as with AttIsBorderVisible holding "show-border", so search by value as
		/// well as by name when tracing where a name is used.
		/// </summary>
		public const string AttAlignYName = "align-y";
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
		public const string AttIsBorderVisible="show-border";
		public const string AttRegionID = "region-id";
		public const string AttTag = "tag";
	}
}
