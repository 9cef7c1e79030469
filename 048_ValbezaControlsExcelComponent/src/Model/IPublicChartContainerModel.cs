namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Controls.Core.Ole;
    using Valbeza.PersistentData;
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Windows;
    using Valbeza.Calculation.Core;
    using Valbeza.Calculation;

    /// <summary>
    /// Interface for model of the container of a ChartComponent
    /// </summary>
    public interface IPublicChartContainerModel : IPublicOleContainerModel<chartContainerType>,
        ICalculationComponent, IDataExchangeIValueModel, IDataExchangeModel
    {
        #region Events

        ///<summary>
        ///Event for processing deserialized MinMax data
        ///</summary>
        event Func<IResultNode, double[,], StringBuilder, double[,]> OnProcessMinMax;

        #endregion

        #region Properties

        /// <summary>
        /// The IDs of traces currently found in the chart. Could be added via getter, since the equality operator for IEnumerables compares references (Not relevant now becuase of
        /// of the way equality is acess in CloseTraceTool (done by reference))
        /// </summary>
        IEnumerable<uint> CurrentTraceIds { get; set; }

        /// <summary>
        /// Double[,] of maximum and minimum values in the build coordinates space along X,Y and Y2 axis of the server chart
        /// </summary>
        double[,] DataLimits { get; }

        #endregion

        #region Methods
        /// <summary>
        /// Clears all the traces and limits from the chart.
        /// </summary>
        void ClearTracesAndLimits();

        /// <summary>
        /// Updates the top-left point of the image display and the size (in pixels) of the image with
        /// the current state (supposed to be modified due to resizing or scrolling actions).
        /// </summary>
        void SetRect(Int32Rect rectInPixels);

        /// <summary>
        /// Remove a trace from the chart
        /// </summary>
        /// <param name="traceId"> the id of the trace to remove </param>
        /// <returns>The reason of the error if something had gone wrong, otherwise null.</returns>
        Exception RemoveTrace(uint traceId);

        /// <summary>
        /// Indicates if the image is ready, i.e., not null and not empty
        /// </summary>
        bool IsImageReady { get; }

        /// <summary>
        /// Indicates if any image freeze source is present
        /// </summary>
        bool IsImageFrozen { get; }

        /// <summary>
        /// Adds a source which can freeze (do not update) the image
        /// We use this to, i.e. freeze the image until a synchronous update is done
        /// </summary>
        void AddImageFreezeSource(ImageFreezeSources source, bool forceRun = false);
        
        /// <summary>
        /// Removes a source which can freeze the image
        /// </summary>
        void RemoveImageFreezeSource(ImageFreezeSources source);

        /// <summary>
        /// By default if an image source has happened, next source will not flush the old image
        /// If we need to force a flush, there is an extension point to execute
        /// </summary>
        void ForceUnfreezeImage(bool force);
        #endregion
    }

    /// <summary>
    /// The intent of these different sources is not to block forever the display of an image;
    /// there is an option of excecuting without the source logic. If we'd only use a boolean
    /// flag, if two things wrote on it one point in time, the image would be frozen even if only one
    /// of those operations ended
    /// </summary>
    [System.Flags]
    public enum ImageFreezeSources
    {
        /// <summary>
        /// A combinable set of freeze reasons; the image stays frozen while any bit is set, and
        /// None means it updates.
        /// </summary>
        None = 0
       ,
        /// <summary>
        /// Values are distinct bits, 1, 16 and 256, so each source can be added and removed without
        /// clearing the others.
        /// </summary>
        SynchronousUpdate = 0x1,
        AsynchronousResize = 0x10,
        AsynchronousCalculation = 0x0100
    }

}
