namespace ChartAppLib
{
    /// <summary>
    /// The chart server's object (ProgId "VALBEZA.ChartAppOLE"): it takes the traces and axis
    /// limits that the chart component sends and draws them. Only the members the chart container
    /// model calls.
    /// </summary>
    public interface ChartAppOLE
    {
        void setHelpPath(string helpPath);

        void setChartMinMax(ref ChartMinMax minMax);

        void setTraceData(ref TraceData traceData);

        void setRect(int width, int height);

        void setFreezeImage();

        void setUnFreezeImage();

        /// <summary>
        /// Non-zero once the chart has finished drawing.
        /// </summary>
        int isImageReady();

        void deleteTraceByTraceId(int traceId);
    }
}
