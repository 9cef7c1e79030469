/*
 * Declares a visitor over region persistent-data types, one Visit overload per concrete kind, each
 * returning an object result to the caller.
 */
using Valbeza.Serialization;

namespace Valbeza.Controls.Worksheet
{
    public interface IVisitorFuncOfRegionPersistentData : IVisitor
    {
        /// <summary>
        /// C# chooses an overload by the argument's compile-time type, so an argument typed only as
        /// IRegionPersistentData resolves here rather than to a concrete overload.
        /// </summary>
        object Visit(IRegionPersistentData data);

        object Visit(MathRegionPersistentData equationData);

        object Visit(PlotRegionPersistentData plotData);

        object Visit(SpecTableRegionPersistentData specTableData);

        object Visit(ImageRegionPersistentData imageData);

        object Visit(RichTextBaseRegionPersistentData richTextData);

        object Visit(ContainerRegionPersistentData containerData);

        object Visit(IncludeRegionPersistentData includeData);

        object Visit(TemplatedTextBoxPersistentData data);

        object Visit(WorksheetPageBreakPersistentData pageBreakData);

        object Visit(ExcelContainerRegionPersistentData excelContainerData);

        object Visit(OleObjectPersistentData oleObjectData);

        object Visit(ChartContainerRegionPersistentData chartContainerData);
    }
}
