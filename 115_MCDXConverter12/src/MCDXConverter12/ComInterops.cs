using System;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Interop;
using System.Security.Permissions;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace MCDXConverter12
{
    /// <summary>
    /// ComInterop specific definitions of CoClass and Interface identifiers
    /// </summary>
    [ComVisible(false)]
    static class ComInteropIds
    {
        #region Nested Interface Classes
        /// <summary>
        /// These are the standard COM interface IDs and must match them exactly for QueryInterface
        /// and the ComImport below to work.
        /// </summary>
        internal const string IID_IClassFactory = "00000001-0000-0000-C000-000000000046";
        internal const string IID_IUnknown = "00000000-0000-0000-C000-000000000046";
        internal const string IID_IDispatch = "00020400-0000-0000-C000-000000000046";
        #endregion
    }

    /// <summary>
    /// Library local constants
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// Identifier of the LIBID of this TLB library.
        /// </summary>
        /// <remarks>This value is set also in the SetupH.vh file.</remarks>
        internal const String TlbGuid = "B0A04780-EB19-4E76-B13C-2BAC91F4514C";

        /// <summary>
        /// GUID for IMcdxConverter
        /// </summary>
        public const string GuidIMcdxConverter = "B99EC59F-0307-4AAC-A686-63673632CE91";
        /// <summary>
        /// GUID for IRegion
        /// </summary>
        public const string GuidIRegion = "B7B45F57-916D-45AB-A095-02C6DFA81E23";
        /// <summary>
        /// GUID for IMathRegion
        /// </summary>
        public const string GuidIMathRegion = "B9BAD700-7454-4B62-8D16-A8B6C7AAF838";
        /// <summary>
        /// GUID for IPlot2DRegion
        /// </summary>
        public const string GuidIPlot2DRegion = "B16B4B22-F60F-478A-8E24-5BB9F1A71C77";
        /// <summary>
        /// GUID for IPlot2DAxis
        /// </summary>
        public const string GuidIPlot2DAxis = "B966D5C9-4A57-4225-A213-542DE5041958";
        /// <summary>
        /// GUID for IPlot2DTrace
        /// </summary>
        public const string GuidIPlot2DTrace = "B67AFA3F-AD7C-41AC-826C-55C09227A2F8";
        /// <summary>
        /// GUID for INumberFormat
        /// </summary>
        public const string GuidINumberFormat = "B793C311-1361-469F-8EAC-1B3F9401C618";
        /// <summary>
        /// GUID for IPictureRegion
        /// </summary>
        public const string GuidIPictureRegion = "BDF32727-7BC8-4067-915A-31CF5016D6FB";
        /// <summary>
        /// GUID for ITextRegion
        /// </summary>
        public const string GuidITextRegion = "B2CD9736-0168-4994-AD66-316B134FAD4F";
        /// <summary>
        /// GUID for IEmbeddedRegions
        /// </summary>
        public const string GuidIEmbeddedRegions = "B4C712BC-BA74-4A75-913B-44DB87EA9C00";
        /// <summary>
        /// GUID for IPageBreakRegion
        /// </summary>
        public const string GuidIPageBreakRegion = "BDEB3915-07A5-4B4B-AA5A-164432DD4CE2";
        /// <summary>
        /// GUID for IIncludeRegion
        /// </summary>
        public const string GuidIIncludeRegion = "B139AC95-667E-459D-986B-3215B39D0DB3";
        /// <summary>
        /// GUID for IAreaRegion
        /// </summary>
        public const string GuidIAreaRegion = "B1FCB469-6A1E-4044-BC72-113F64E1DC1A";
        /// <summary>
        /// GUID for IPlot3DRegion
        /// </summary>
        public const string GuidIPlot3DRegion = "BA6DD8DD-E549-48A9-9F55-045FFEDD2EC2";
        /// <summary>
        /// GUID for IPlot3DModel
        /// </summary>
        public const string GuidIPlot3DModel = "B9097543-9C14-4779-A395-F971C5C6589D";
        /// <summary>
        /// GUID for IPlot3DAxis
        /// </summary>
        public const string GuidIPlot3DAxis = "B281EB37-6627-4789-8C89-70E34F6FFDC6";
        /// <summary>
        /// GUID for IPictureOperator
        /// </summary>
        public const string GuidIPictureOperator = "BE93A09E-58AB-4884-8E8D-3F3F0A913F51";
        /// <summary>
        /// GUID for IInputTable
        /// </summary>
        public const string GuidIInputTable = "B4C8504D-9962-4D57-89CB-62B8FC1A1F99";
        /// <summary>
        /// GUID for IFileInput
        /// </summary>
        public const string GuidIFileInput = "B21F1AF0-5299-40A9-9E64-220183C308A8";
        /// <summary>
        /// GUID for IImportWizard
        /// </summary>
        public const string GuidIImpotWizard = "B183511A-6365-44F3-93D6-3AC54014C9AA";
        /// <summary>
        /// GUID for IFileOutput
        /// </summary>
        public const string GuidIFileOutput = "B20C0FBA-20EA-4E6B-A4B8-6D14E277EA40";
        /// <summary>
        /// GUID for IOleObject
        /// </summary>
        public const string GuidIOleObject = "B872F54D-B5BB-4AD5-A589-A5C8EC3D5C2F";
        /// <summary>
        /// GUID for IUnsupportedComponent
        /// </summary>
        public const string GuidIUnsupportedComponent = "B93CFB06-5930-4895-8A52-BFF2B20300AC";
        /// <summary>
        /// GUID for IRegion2
        /// </summary>
        public const string GuidIRegion2 = "BB423C4C-BEBA-4648-AF44-5897B27A8449";
        /// <summary>
        /// GUID for IExcelComponent
        /// </summary>
        public const string GuidIExcelComponent = "B37C05E7-A379-43C2-8DB0-0BE2077AC733";
        /// <summary>
        /// GUID for IOleObject2
        /// </summary>
        public const string GuidIOleObject2 = "BF1D905E-E756-4FA4-8CB7-1F836DC437EA";
        /// <summary>
        /// GUID for IPlot3DRegion2
        /// </summary>
        public const string GuidIPlot3DRegion2 = "BA6176AB-0F96-4762-893E-BE6718F699D1";
        /// <summary>
        /// GUID for IPlot3DModel2
        /// </summary>
        public const string GuidIPlot3DModel2 = "B41A80FE-2C56-4437-BB3E-365D90A58ECF";
        /// <summary>
        /// GUID for IPlot3DBackPlane
        /// </summary>
        public const string GuidIPlot3DBackPlane = "B5D33343-5C7E-4333-B35C-13851F5CDE60";
        /// <summary>
        /// GUID for IPlot3DBackPlaneGrid
        /// </summary>
        public const string GuidIPlot3DBackPlaneGrid = "B3FE6CA9-3050-4DD6-B8F7-61EE9C3F810D";
        /// <summary>
        /// GUID for IPlot3DLighting
        /// </summary>
        public const string GuidIPlot3DLighting = "B75E4514-9AB5-44D5-87C9-9E5FC74CFAB6";
        /// <summary>
        /// GUID for IPlot3DLight
        /// </summary>
        public const string GuidIPlot3DLight = "B6BDF897-88C1-4916-974B-D244F80358D4";
        /// <summary>
        /// GUID for IWebControlRegion
        /// </summary>
        public const string GuidIWebControlRegion = "BECCB95B-84FE-4A36-BD2D-55C199A20102";
        /// <summary>
        /// GUID for IMathControlRegion
        /// </summary>
        public const string GuidIMathControlRegion = "B6F4AE91-35B2-4FC9-8027-73B99B0C64DB";


        /// <summary>
        /// GUID for McdxConverter
        /// </summary>
        public const string GuidCMcdxConverter = "B595640E-357A-44DF-8EEC-54755248EEEE";

        /// <summary>
        /// GUID for MathRegion
        /// </summary>
        public const string GuidMathRegion = "BB3EA3C1-9AB1-4205-A064-4B15891DCCA8";

        /// <summary>
        /// GUID for Plot2DRegion
        /// </summary>
        public const string GuidPlot2DRegion = "B06A3A91-202F-43B7-8D2A-D23DF9E30366";

        /// <summary>
        /// GUID for Plot2DAxis
        /// </summary>
        public const string GuidPlot2DAxis = "B2870C22-2A01-430E-B1C3-CCB1EED5901D";

        /// <summary>
        /// GUID for Plot2DTrace
        /// </summary>
        public const string GuidPlot2DTrace = "B5BA6B1D-E199-4D52-B02C-48C47F827F7B";

        /// <summary>
        /// GUID for NumberFormat
        /// </summary>
        public const string GuidNumberFormat = "B714BA59-ACC8-4023-B25D-9F702074EE67";

        /// <summary>
        /// GUID for PictureRegion
        /// </summary>
        public const string GuidPictureRegion = "B003C00A-4E57-42AB-993E-676104A1E4A2";

        /// <summary>
        /// GUID for TextRegion
        /// </summary>
        public const string GuidTextRegion = "B929C0C8-A6A9-47E5-AB63-6CA2B7173B55";

        /// <summary>
        /// GUID for EmbeddedRegions
        /// </summary>
        public const string GuidEmbeddedRegions = "B1145704-877A-4520-9BAA-9112E63B86E4";

        /// <summary>
        /// GUID for PageBreakRegion
        /// </summary>
        public const string GuidPageBreakRegion = "B58707B4-960C-4449-A1F2-22FBE6632B56";

        /// <summary>
        /// GUID for IncludeRegion
        /// </summary>
        public const string GuidIncludeRegion = "BB8E08AB-4B74-498A-B90E-7E8C92F049F7";

        /// <summary>
        /// GUID for AreaRegion
        /// </summary>
        public const string GuidAreaRegion = "B8B00CEC-6B3E-4163-B26A-9189B7B0BE6A";

        /// <summary>
        /// GUID for Plot3DRegion
        /// </summary>
        public const string GuidPlot3DRegion = "B875120D-C6CF-468A-B3A0-D7EF40A14C72";

        /// <summary>
        /// GUID for Plot3DModel
        /// </summary>
        public const string GuidPlot3DModel = "BA8E277E-8C1C-4CC9-96DD-0A646F6A8E73";

        /// <summary>
        /// GUID for Plot3DAxis
        /// </summary>
        public const string GuidPlot3DAxis = "B2BED9FB-A883-4B9C-9E29-F180362662FB";

        /// <summary>
        /// GUID for PictureOperator
        /// </summary>
        public const string GuidPictureOperator = "B4140B71-D162-4A34-83AC-54B1E12ECB14";

        /// <summary>
        /// GUID for InputTable
        /// </summary>
        public const string GuidInputTable = "BB01D5A1-C9D6-4071-9D27-1BDE3BD7B9B8";

        /// <summary>
        /// GUID for FileInput
        /// </summary>
        public const string GuidFileInput = "B67B37F6-EFDC-46AC-8522-9A59A4A0A924";

        /// <summary>
        /// GUID for ImportWizard
        /// </summary>
        public const string GuidImpotWizard = "B7FB7073-676C-4107-A7B4-73229C4CD8B7";

        /// <summary>
        /// GUID for FileOutput
        /// </summary>
        public const string GuidFileOutput = "B84ACB09-98BE-4AE3-A35F-9300461B4B96";

        /// <summary>
        /// GUID for OleObject
        /// </summary>
        public const string GuidOleObject = "BD1B9A66-2647-4C71-A9B0-26FC9E6BDEDF";

        /// <summary>
        /// GUID for UnsupportedComponent
        /// </summary>
        public const string GuidUnsupportedComponent = "B4EEEF93-A6BD-4CA9-93F9-4A6D3BC9DB6E";

        /// <summary>
        /// GUID for ExcelComponent
        /// </summary>
        public const string GuidExcelComponent = "BBC894D4-F0FA-4128-9884-CE5A1D0AE92E";

        /// <summary>
        /// GUID for Plot3DBackPlane
        /// </summary>
        public const string GuidPlot3DBackPlane = "B922CFBB-9EE1-43CB-966C-C20C4018F048";

        /// <summary>
        /// GUID for Plot3DBackPlaneGrid
        /// </summary>
        public const string GuidPlot3DBackPlaneGrid = "B27D3F3E-E0FF-4225-9246-AD8DBCF6AC5B";

        /// <summary>
        /// GUID for Plot3DLighting
        /// </summary>
        public const string GuidPlot3DLighting = "BEF6C147-ADA6-4D9E-B5F1-44D8263224AC";

        /// <summary>
        /// GUID for Plot3DLight
        /// </summary>
        public const string GuidPlot3DLight = "B4F858D0-1391-48EC-B2AE-58B074628883";

        /// <summary>
        /// GUID for WebControlRegion
        /// </summary>
        public const string GuidWebControlRegion = "B7282A86-3309-4F76-A17B-9B11F6B31680";
        /// <summary>
        /// GUID for MathControlRegion
        /// </summary>
        public const string GuidMathControlRegion = "BAC0C015-3D19-4876-9430-8D31625CDD3F";

        /// <summary>
        /// GUID for Ping
        /// </summary>
        public const string GuidPing = "BE664C5B-56D4-4CE9-85B7-4526C86BBE28";

        /// <summary>
        /// GUID for RegionType
        /// </summary>
        public const string GuidRegionType = "BBC38F71-35A7-4375-8C3C-D3849CE040DE";

        /// <summary>
        /// GUID for AxisType
        /// </summary>
        public const string GuidAxisType = "B845EF68-061C-4C16-A2C9-AD2DB871C744";

        /// <summary>
        /// GUID for ImageType
        /// </summary>
        public const string GuidImageType = "B90D5AA1-3E8E-428B-90EC-9FE629389B7E";

        /// <summary>
        /// GUID for ShowLegend
        /// </summary>
        public const string GuidShowLegend = "B12E2D16-F775-4883-B49E-E75A03BDC3FE";

        /// <summary>
        /// GUID for ShowTitle
        /// </summary>
        public const string GuidShowTitle = "BA5C35F4-6474-4019-B597-D31C2BAC2A26";

        /// <summary>
        /// GUID for NumberFormatNotation
        /// </summary>
        public const string GuidNumberFormatNotation = "B6118515-E090-451C-B087-72E65B4E008D";

        /// <summary>
        /// GUID for DrawAspect
        /// </summary>
        public const string GuidDrawAspect = "B5BB29B0-CAF3-4493-A01A-7CBB38A52723";

        /// <summary>
        /// GUID for BackPlaneType
        /// </summary>
        public const string GuidBackPlaneType = "B8AF7779-22CA-4628-88BD-3B26275D0F50";

        /// <summary>
        /// GUID for WebControlType
        /// </summary>
        public const string GuidWebControlType = "BDCD08F0-F393-40DD-9F7E-C795BD13A212";
        /// <summary>
        /// GUID for MathControlType
        /// </summary>
        public const string GuidMathControlType = "B8D29C75-35A6-4614-8BF9-3BFB51A6075E";

        /// <summary>
        /// GUID for BaseRegion
        /// </summary>
        public const string GuidBaseRegion = "B7EA59A2-5C68-4115-AC74-41A330B1A5E6";

        /// <summary>
        /// GUID for FileIOBaseRegion
        /// </summary>
        public const string GuidFileIOBaseRegion = "B3DF8EBE-9C31-41E0-A1B9-CAC17945EE84";

        #region XML Attribute Constants
        /// <summary>
        /// MatchCAD XML attribute name 'align-y'.
        /// </summary>
        public const string AttAlignYName = "align-y";
        /// <summary>
        /// MatchCAD XML attribute name 'left'.
        /// </summary>
        public const string AttLeftName = "left";
        /// <summary>
        /// MatchCAD XML attribute name 'top'.
        /// </summary>
        public const string AttTopName = "top";
        /// <summary>
        /// MatchCAD XML attribute name 'width'.
        /// </summary>
        public const string AttWidth = "width";
        /// <summary>
        /// MatchCAD XML attribute name 'height'.
        /// </summary>
        public const string AttHeight = "height";
        /// <summary>
        /// MatchCAD XML attribute name 'display-width'.
        /// </summary>
        public const string AttDisplayWidth = "display-width";
        /// <summary>
        /// MatchCAD XML attribute name 'display-height'.
        /// </summary>
        public const string AttDisplayHeight = "display-height";
        /// <summary>
        /// MatchCAD XML attribute name 'picture'.
        /// </summary>
        public const string AttPicture = "picture";
        /// <summary>
        /// MatchCAD XML attribute name 'link'.
        /// </summary>
        public const string AttLink = "link";
        /// <summary>
        /// MatchCAD XML attribute name 'href'.
        /// </summary>
        public const string AttHref = "href";
        /// <summary>
        /// MatchCAD XML attribute name 'area'.
        /// </summary>
        public const string AttArea = "area";
        /// <summary>
        /// MatchCAD XML attribute name 'name'.
        /// </summary>
        public const string AttName = "name";
        /// <summary>
        /// MatchCAD XML attribute name 'is-locked'.
        /// </summary>
        public const string AttIsLocked = "is-locked";
        /// <summary>
        /// MatchCAD XML attribute name 'is-collapsed'.
        /// </summary>
        public const string AttIsCollapsed = "is-collapsed";
        /// <summary>
        /// MatchCAD XML attribute name 'show-border'.
        /// </summary>
        public const string AttIsBorderVisible = "show-border";
        /// <summary>
        /// MatchCAD XML attribute name 'region-id'.
        /// </summary>
        public const string AttRegionID = "region-id";
        /// <summary>
        /// MatchCAD XML attribute name 'tag'.
        /// </summary>
        public const string AttTag = "tag";
        #endregion
    }

    /// <summary>
    /// DrawAspect
    /// </summary>
    [Guid("B5BB29B0-CAF3-4493-A01A-7CBB38A52723"), ComVisible(true)]
    public enum DrawAspect : int
    {
        /// <summary>
        /// Content
        /// </summary>
        Content = 1,
        /// <summary>
        /// Thumbnail
        /// </summary>
        Thumbnail = 2,
        /// <summary>
        /// Icon
        /// </summary>
        Icon = 4,
        /// <summary>
        /// DocPrint
        /// </summary>
        DocPrint = 8
    }

    /// <summary>
    /// A set of HRESULT values used by dynamic group definitions
    /// </summary>
    [ComVisible(false)]
    static class HRESULT
    {
        /// <summary>
        /// S_OK
        /// </summary>
        [global::System.ComponentModel.Description("Operation successful")]
        internal const Int32 S_OK = 0;
        /// <summary>
        /// S_FALSE
        /// </summary>
        [global::System.ComponentModel.Description("Unspecified failure")]
        internal const Int32 S_FALSE = 1;
        /// <summary>
        /// E_ABORT
        /// </summary>
        [global::System.ComponentModel.Description("Operation aborted")]
        internal const Int32 E_ABORT = unchecked((int)0x80004004);
        /// <summary>
        /// E_NOINTERFACE
        /// </summary>
        [global::System.ComponentModel.Description("No such interface supported")]
        internal const Int32 E_NOINTERFACE = unchecked((int)0x80004002);
        /// <summary>
        /// CLASS_E_NOAGGREGATION
        /// </summary>
        [global::System.ComponentModel.Description("Class does not support aggregation (or class object is remote)")]
        internal const Int32 CLASS_E_NOAGGREGATION = unchecked((int)0x80040110);
        /// <summary>
        /// E_CONNECTIONFAILED
        /// </summary>
        [global::System.ComponentModel.Description("The RPC server is unavailable")]
        internal const Int32 E_CONNECTIONFAILED = unchecked((int)0x800706BA);
        /// <summary>
        /// E_FAIL
        /// </summary>
        [global::System.ComponentModel.Description("Unspecified error")]
        internal const Int32 E_FAIL = unchecked((int)0x80004005);
        /// <summary>
        /// E_NOTIMPL
        /// </summary>
        [global::System.ComponentModel.Description("Not implemented")]
        internal const Int32 E_NOTIMPL = unchecked((int)0x80004001);
        /// <summary>
        /// E_INVALIDARG
        /// </summary>
        [global::System.ComponentModel.Description("One or more arguments are invalid")]
        public const Int32 E_INVALIDARG = unchecked((int)0x80070057);
        /// <summary>
        /// CLASS_E_NOTLICENSED
        /// </summary>
        [global::System.ComponentModel.Description("Class is not licensed for use")]
        public const Int32 CLASS_E_NOTLICENSED = unchecked((Int32)0x80040112);
    }

    /// <summary>
    /// Namespace class for ComInterop colsctx creation flags
    /// </summary>
    [ComVisible(false)]
    static class ComInteropEnums
    {
        #region InnerType - CLSCTX
        /// <summary>
        /// Class Context
        /// </summary>
        [Flags]
        internal enum CLSCTX : uint
        {
            /// <summary>
            /// in-process server (DLL pointed to by CLSID)
            /// </summary>
            CLSCTX_INPROC_SERVER = 1,
            /// <summary>
            /// either default handler or in process apartment handler (DLL pointed to by CLSID)
            /// </summary>
            CLSCTX_INPROC_HANDLER = 2,
            /// <summary>
            /// local server (EXE)
            /// </summary>
            CLSCTX_LOCAL_SERVER = 4,
            /// <summary>
            /// 16Bit in-proc server
            /// </summary>
            CLSCTX_INPROC_SERVER16 = 8,
            /// <summary>
            /// remote server (EXE)
            /// </summary>
            CLSCTX_REMOTE_SERVER = 16,
            /// <summary>
            /// 16 bit in-proc handler
            /// </summary>
            CLSCTX_INPROC_HANDLER16 = 32,
            /// <summary>
            /// RESERVED1
            /// </summary>
            CLSCTX_RESERVED1 = 64,
            /// <summary>
            /// RESERVED2
            /// </summary>
            CLSCTX_RESERVED2 = 128,
            /// <summary>
            /// RESERVED3
            /// </summary>
            CLSCTX_RESERVED3 = 256,
            /// <summary>
            /// RESERVED4
            /// </summary>
            CLSCTX_RESERVED4 = 512,
            /// <summary>
            /// Disables the downloading of code from the directory service or the Internet.
            /// </summary>
            CLSCTX_NO_CODE_DOWNLOAD = 0x400,
            /// <summary>
            /// RESERVED5
            /// </summary>
            CLSCTX_RESERVED5 = 0x800,
            /// <summary>
            /// Specifies whether activation should fail if it uses custom marshalling.
            /// </summary>
            CLSCTX_NO_CUSTOM_MARSHAL = 0x1000,
            /// <summary>
            /// Enables the downloading of code from the directory service or the Internet.
            /// </summary>
            CLSCTX_ENABLE_CODE_DOWNLOAD = 0x2000,
            /// <summary>
            /// Don't do FaultLogging
            /// </summary>
            CLSCTX_NO_FAILURE_LOG = 0x4000,
            /// <summary>
            /// Disables invocation of any AAA related policy
            /// When set, will use current access token rather than create a new one
            /// </summary>
            CLSCTX_DISABLE_AAA = 0x8000,
            /// <summary>
            /// Enables invocation of AAA policy for this class activation
            /// </summary>
            CLSCTX_ENABLE_AAA = 0x10000,
            /// <summary>
            /// Use the constructor and permission information stored in DefaultContext
            /// to enhance the constructor info for this activation.
            /// NOTE: This cannot be used with CLSCTX_NO_DEFAULT_CONTEXT.
            /// </summary>
            CLSCTX_FROM_DEFAULT_CONTEXT = 0x20000,
            /// <summary>
            /// Activate or bind to a x86 bitness object
            /// </summary>
            CLSCTX_ACTIVATE_32_BIT_SERVER = 0x40000,
            /// <summary>
            /// Activate or bind to a x64 bitness object
            /// </summary>
            CLSCTX_ACTIVATE_64_BIT_SERVER = 0x80000,
            /// <summary>
            /// Uses the thread token for the activation (cloaking).
            /// </summary>
            CLSCTX_ENABLE_CLOAKING = 0x100000,
            /// <summary>
            /// Used for loading proxy/stub DLLs.
            /// </summary>
            CLSCTX_PS_DLL = 0x80000000,
        }
        #endregion

        /// <summary>
        /// RegCls
        /// specifies values that are used with the REGCLS enumeration and that are used as port of the dwClsContext parameter.
        /// This values indicate how an EXE class object is registered. That is, whether a single object or multiple objects
        /// use the registered class.
        /// </summary>
        /// <remarks>Caution Only objects inside a given server object known as a SURROGATE (it is a standard Win32 EXE),
        /// may be safely registered as REGCLS_SURROGATE.</remarks>
        [Flags]
        internal enum REGCLS : uint
        {
            /// <summary>
            /// The class object will be registered. A new instance of the executable will be run
            /// for each CoGetClassObject call on the class object (resulting in multiple class objects
            /// being in use at once).
            /// </summary>
            REGCLS_SINGLEUSE = 0,
            /// <summary>
            /// The class object will be registered.
            /// CoGetClassObject calls for the class object will return a reference to the
            /// same class object as long as the client is on the same machine. Only one instance
            /// of the executable can run at a time. Therefore, the first call to CoGetClassObject
            /// results in the executable being run, and subsequent calls on that machine will use
            /// the same class object returned by the first call.
            /// </summary>
            REGCLS_MULTIPLEUSE = 1,
            /// <summary>
            /// Initial connection on each machine will result in an instance of the EXE being run on that machine.
            /// A class object will be created for each CoCreateInstance call and passed back to the client on
            /// that machine.This class object is valid only for duration of the CoCreateInstance call.
            /// </summary>
            REGCLS_MULTI_SEPARATE = 2,
            /// <summary>
            /// Suspend the class so no other instances can connect to it.
            /// </summary>
            REGCLS_SUSPENDED = 4,
            /// <summary>
            /// Surrogate server
            /// </summary>
            REGCLS_SURROGATE = 8,
        }
    }
    #region SuppressUnmanagedCode interfaces

    /// <summary>
    /// IClassFactory
    /// </summary>
    [ComImport, ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid(ComInteropIds.IID_IClassFactory)]
    interface IClassFactory
    {
        /// <summary>
        /// CreateInstance
        /// </summary>
        /// <param name="pUnkOuter"></param>
        /// <param name="riid"></param>
        /// <param name="ppvObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int32 CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        /// <summary>
        /// LockServer
        /// </summary>
        /// <param name="fLock"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int32 LockServer(bool fLock);
    }
    #endregion
}
