/*
 * Maps each kind of region persistent data back to the control object it already holds, as a
 * visitor, instead of building a new one. The base IRegionPersistentData overload returns null,
 * and templated text box data throws NotSupportedException. A single shared Instance serves all
 * callers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Valbeza.Controls.Plots;
using Valbeza.Serialization;
using Valbeza.Controls.Core;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Controls.Include;

namespace Valbeza.Controls.Worksheet
{
    public class InitializedRegionFactory : IVisitorFuncOfRegionPersistentData
    {
        /// <summary>
        /// Shared instance; the class has no fields, so one object serves every caller.
        /// </summary>
        public static InitializedRegionFactory Instance = new InitializedRegionFactory();

        /// <summary>
        /// Fallback for data types without a dedicated overload: no control is produced.
        /// </summary>
        public object Visit(IRegionPersistentData data)
        {
            return null;
        }

        public object Visit(MathRegionPersistentData equationData)
        {
            return equationData.Control;
        }

        public object Visit(PlotRegionPersistentData plotData)
        {
            return plotData.Control;
        }

        public object Visit(SpecTableRegionPersistentData specTableData)
        {
            return specTableData.Control;
        }

        public object Visit(ImageRegionPersistentData imageData)
        {
            return imageData.Control;
        }

        public object Visit(RichTextBaseRegionPersistentData richTextData)
        {
            return richTextData.Control;
        }

        public object Visit(ContainerRegionPersistentData containerData)
        {
            return containerData.Control;
        }

        public object Visit(IncludeRegionPersistentData includeData)
        {
            return includeData.Control;
        }

        public object Visit(TemplatedTextBoxPersistentData data)
        {
            // Templated text box data has no control to return here, so callers must not route it
            // through this factory.
            throw new NotSupportedException();
        }

        public object Visit(WorksheetPageBreakPersistentData pageBreakData)
        {
            return pageBreakData.Control;
        }

        public object Visit(ExcelContainerRegionPersistentData excelContainerData)
        {
            return excelContainerData.Control;
        }

        public object Visit(OleObjectPersistentData oleObjectData)
        {
            return oleObjectData.Control;
        }        
        
        public object Visit(ChartContainerRegionPersistentData chartContainerData)
        {
            return chartContainerData.Control;
        }
    }
}
