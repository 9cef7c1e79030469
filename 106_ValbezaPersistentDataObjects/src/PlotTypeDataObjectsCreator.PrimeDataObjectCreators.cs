/*
 * Small builders for 3D and contour axes. Numeric limits become real math elements written in
 * invariant culture, and a NaN limit becomes an empty placeholder. FillAxisBaseType gives a new
 * axis the default grid, a hidden label, a centred axis line, and empty marker and equation
 * arrays.
 */
using Valbeza.Xml;
using System;
using System.Globalization;
using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    public static partial class PlotTypeDataObjectsCreator
    {
        /// <summary>
        /// With a null secondTickValue the domain has no second tick. NaN limits become
        /// placeholders, which FillAxesData uses for autoscaled axes and the contour Z axis.
        /// </summary>
        private static xyDomainType CreateAxisDomain(double min, double max, Double? secondTickValue, IDataObjectHelper helper)
        {
            var domain = new xyDomainType()
            {
                startValue = CreateValueType(min, helper),
                endValue = CreateValueType(max, helper),
            };

            if (secondTickValue != null)
            {
                domain.secondTickValue = CreateValueType((double)secondTickValue, helper);
            }

            return domain;
        }

        private static valueType CreateValueType(double value, IDataObjectHelper helper)
        {
            XmlElement xmlValueType;
            // Example: -2.5 becomes a real element with text "-2.5" in any culture, while NaN
            // becomes a placeholder.
            if (Double.IsNaN(value))
            {
                xmlValueType = GetEmptyEquationXml();
            }
            else
            {
                xmlValueType = XmlWorksheetData.CreateMLElement(new XmlDocument(), "real", "http://schemas.selnozo.com/math50");
                xmlValueType.InnerText = value.ToString(CultureInfo.InvariantCulture);
            }
            return ValueTypeCreator.CreateFromMathXml(xmlValueType, helper);
        }

        private static XmlElement GetEmptyEquationXml()
        {
            return XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.selnozo.com/math50");
        }

        /// <summary>
        /// Unlike the overload used for 2D axes, this one turns grid labels on and sets empty
        /// arrays instead of null for markers and equations. The axis line crosses at the middle
        /// tick, which is 5 for the default 11 ticks.
        /// </summary>
        private static void FillAxisBaseType(axisBaseType axisBaseType, Mathcad14AxesTypes axisType)
        {
            var axisGrid = new axisGridType();

            var ticks = GetTickMarksDefault(axisType);
            axisGrid.gridFrequency = new axisGridTypeGridFrequency() { Value = ticks.ToString(CultureInfo.InvariantCulture) };
            axisGrid.gridLabels = new axisGridTypeGridLabels() { display = true };
            axisGrid.gridLines = new axisGridTypeGridLines();
            axisGrid.tickMarks = new axisGridTypeTickMarks() { display = true };
            axisBaseType.axisGrid = axisGrid;

            axisBaseType.axisLabel = new plotTitleType() { display = false };

            axisBaseType.axisLine = new axisBaseTypeAxisLine() { position = axisBaseTypeAxisLinePosition.OnBothAxes, positionticmark = ((ticks - 1) / 2).ToString(CultureInfo.InvariantCulture) };

            axisBaseType.markers = new axisBaseTypeMarker[0];
            axisBaseType.numberFormat = new resultFormatType();

            var plotEquations = new axisBaseTypePlotEquations();
            plotEquations.plotEquation = new plotEquation[0];
            axisBaseType.plotEquations = plotEquations;

            axisBaseType.rank = "1";
        }
    }
}
