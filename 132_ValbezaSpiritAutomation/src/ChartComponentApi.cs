using JetBrains.Annotations;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.FunctionalitiesLimitation;
using ChartComponentControl = Valbeza.Controls.ExcelComponent.View.ChartComponentControl;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that contains the properties of a Chart Component as seen by Background Workers. E.g. that it is in view mode, has a certain width, etc.
	/// </summary>
	public class ChartComponentApi : BaseOleComponentApi
	{
		/// <summary>
		/// Get the chart control.
		/// </summary>
		private ChartComponentControl ChartControl
		{
			get
			{
				// The cast throws if this wrapper was built around a control that is not a
				// ChartComponentControl.
				return (ChartComponentControl)Control;
			}
		}

		public ChartComponentApi(OleBaseComponentControl component)
			: base(component)
		{
			
		}

		/// <summary>
		/// Inserts the x-axis expression into the wrapper.
		/// </summary>
		[UsedImplicitly]
		public void InsertXaxisExpression()
		{
			// The wrapper type passed as the command parameter selects which axis the expression
			// is inserted for.
			new InputBindingFunctionalityCommandWrapper(ChartComponentCommands.InsertAxisExpression).Execute(ChartWrapperType.XTrace, ChartControl);
		}

		/// <summary>
		/// Inserts the y-axis expression into the wrapper.
		/// </summary>
		[UsedImplicitly]
		public void InsertYaxisExpression()
		{
			new InputBindingFunctionalityCommandWrapper(ChartComponentCommands.InsertAxisExpression).Execute(ChartWrapperType.YTrace, ChartControl);
		}
		

		/// <summary>
		/// Waits for image ready.
		/// </summary>
		[UsedImplicitly]
		public void WaitForImageReady()
		{
			// Chart images are waited for first, and the UI wait follows, so a layout pass
			// triggered by the new images is also awaited.
			ChartComponentUtils.WaitForChartImagesReady(new[] { ChartControl });
			WaitForUIReady();
		}

	}

}
