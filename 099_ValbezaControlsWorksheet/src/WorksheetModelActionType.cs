using System;

namespace Valbeza.Controls.Worksheet
{
	/// <summary>
	/// <para>How to choose:</para>
	/// <para>1. If you want the content to be interactive then choose <see cref="DisableScriptableRegions"/>.</para>
	/// </summary>
	public enum WorksheetModelActionType
	{
		/// <summary>
		/// The default value of the enum, meaning the worksheet model is left unchanged.
		/// </summary>
		NoAction,

		/// <summary>
		/// <para>What it does: Disables scriptable area for inner widgets. Also disables auto-evaluation by
		/// setting <see cref="IWorksheetModel.IsAutoEvaluationEnabled"/> to <see langword="false"/>.</para>
		/// 
		/// <para>Effects: Buttons like Run, Range Plot, Contour Plot, etc don't work. Widget can't be moved or resized either, even if they
		/// are in non-pinned regions. Text widget is not affected.</para>
		/// </summary>
		DisableScriptableRegions,
	}
}
