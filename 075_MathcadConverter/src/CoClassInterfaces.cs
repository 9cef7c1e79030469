using System.Runtime.InteropServices;

namespace MathcadConverter
{
    // The coclass interfaces that the type-library import puts beside each ...Class: each carries the
    // id of its class's default interface and derives from it, so a created object is used through them.

    [ComImport, Guid("562717B4-91AA-4A4B-B735-A4012217B9BD"), CoClass(typeof(ApplicationClass))]
    public interface Application : IMathcadApplication, _IApplicationEvents_Event { }

    [ComImport, Guid("0D36C201-3802-4E1D-8457-B62534DD6C2F"), CoClass(typeof(WorksheetClass))]
    public interface Worksheet : IMathcadWorksheet, _IWorksheetEvents_Event { }

    [ComImport, Guid("2E586821-5107-4A97-A894-E3D437B041E7"), CoClass(typeof(WorksheetsClass))]
    public interface Worksheets : IMathcadWorksheets, _IWorksheetEvents_Event { }

    [ComImport, Guid("5AEF6FF3-640B-4B40-804A-841FCF8410B9"), CoClass(typeof(WindowClass))]
    public interface Window : IMathcadWindow { }

    [ComImport, Guid("1930573C-4DB8-4EA3-83F8-F1E965C6529C"), CoClass(typeof(WindowsClass))]
    public interface Windows : IMathcadWindows { }

    [ComImport, Guid("257BAE08-854F-4149-B61B-13712BA6DBA9"), CoClass(typeof(RegionsClass))]
    public interface Regions : IMathcadRegions { }

    [ComImport, Guid("6725BF58-90F8-4246-86C7-DC1D1B8268C6"), CoClass(typeof(RegionMetadataClass))]
    public interface RegionMetadata : IRegionMetadata { }

    [ComImport, Guid("E078CA15-9D30-407C-9265-DB25F0A244A2"), CoClass(typeof(WorksheetMetadataClass))]
    public interface WorksheetMetadata : IWorksheetMetadata { }

    [ComImport, Guid("4EA1217B-6F9F-4B9D-A023-64277C31BD9D"), CoClass(typeof(CustomMetadataCollectionClass))]
    public interface CustomMetadataCollection : ICustomMetadataCollection { }

    [ComImport, Guid("7F4B01F7-3F69-43E2-B249-2AD72416EEC4"), CoClass(typeof(MathcadOldClass))]
    public interface MathcadOld : IMathcad { }

    [ComImport, Guid("14513192-8B32-49B1-902B-289E5BCFD4F0"), CoClass(typeof(MatrixValueClass))]
    public interface MatrixValue : IMatrixValue { }

    // The interface ids of these are not in the tree, so they are declared without one; nothing here
    // calls their members.
    public interface Region { }

    public interface IMathcadRegion { }

    public interface MathInterface { }

    public interface CustomMetadataItem { }

    public interface IValue { }

    // Event interfaces that the ...Class types and the event providers implement; the providers add
    // the handlers.
    [ComVisible(false)]
    public interface _IApplicationEvents_Event { }

    [ComVisible(false)]
    public interface _IWorksheetEvents_Event { }
}
