using System;

namespace Valbeza.Controls.Plots.Presenter
{
	/// <summary>
	/// A trace result the plot cannot show; the message is a resource key (PlotErrorCodes).
	/// </summary>
	public class PlotInvalidResultException : Exception
	{
		public PlotInvalidResultException(string errorCode) : base(errorCode)
		{
		}
	}
}
