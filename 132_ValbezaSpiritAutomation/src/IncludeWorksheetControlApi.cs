using System.Windows.Controls;
using Valbeza.Controls.Include;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that contains the properties of a Worksheet Include as seen by Background Workers. 
	/// E.g. that the include is in view mode, what file is included, error messages, etc.
	/// </summary>
	public class IncludeWorksheetControlApi : RegionApi
	{
		private readonly IncludeWorksheetControl _control;

		public IncludeWorksheetControlApi(IncludeWorksheetControl includeControl) : base(includeControl, null)
		{
			_control = includeControl;
		}		

		/// <summary>
		/// Returns the file path (e.g., "Include External Worksheet.xmcdz") relative to the worksheet.
		/// </summary>
		public string FilePath
		{
			get { return _control.FilePath;}
		}

		/// <summary>
		/// Returns the full file path.
		/// </summary>
		public string FullFilePath
		{
			get { return _control.FullFilePath; }
		}

		/// <summary>
		/// Returns the region count calculatable.
		/// </summary>
		public int RegionCountCalculatable
		{
			get { return _control.RegionCountCalculatable; }
		}

		/// <summary>
		/// Returns the caret position.
		/// </summary>
		public int CaretPosition
		{
			get { return _control.CaretIndex; }
		}

		/// <summary>
		/// Returns the error code.
		/// </summary>
		public string RegionErrorCode
		{
			get { return _control.ErrorCode; }
		}

		/// <summary>
		/// Returns the error text.
		/// </summary>
		public string RegionErrorText
		{
			get { return _control.Error; }
		}

		/// <summary>
		/// Returns the error count.
		/// </summary>
		public int RegionErrorCount
		{
			get { return _control.ErrorCount; }
		}

		/// <summary>
		/// Returns the warning code.
		/// </summary>
		public string RegionWarningCode
		{
			get { return _control.WarningCode; }
		}

		/// <summary>
		/// Returns the warning text.
		/// </summary>
		public string RegionWarningText
		{
			get { return _control.WarningText; }
		}

		/// <summary>
		/// Returns the warning count.
		/// </summary>
		public int RegionWarningCount
		{
			get { return _control.WarningCount; }
		}

		/// <summary>
		/// Returns if this region is enabled.
		/// </summary>
		/// <value><c>true</c> if this region is enabled; otherwise, <c>false</c>.</value>
		public bool IsEnabled
		{
			get
			{
				// Enabled is the inverse of being hidden from the calculation context.
				return !_control.HideFromCalculationContext;
			}
		}

		/// <summary>
		/// Enables the worksheet control from the calculation context.
		/// </summary>		
		public void SetIsEnabled(bool enable)
		{
			_control.HideFromCalculationContext = !enable;
		}

		/// <summary>
		/// Replaces the file that this Include model refers to. Also refreshes the worksheet.
		/// </summary>
		/// <param name="filePath"></param>
		public void SetFile(string filePath)
		{
			// Replaces only the included path; the relative FilePath and the full path are read
			// back from the control.
			_control.IncludedFilePath = filePath;
		}

		/// <summary>
		/// Get the calculation options for the included file.
		/// </summary>
		public CalculationOptionsApi CalculationOptions
		{
			get
			{				
				// A new wrapper is built on each read, so settings are reached through the control
				// each time rather than cached.
				return new CalculationOptionsApi(_control.IncludedFileCalculationOptions, null);
			}
		}

		/// <summary>
		/// Get the calculation variables for the included file.
		/// </summary>
		public CalculationVariablesApi CalculationVariables
		{
			get
			{
				return new CalculationVariablesApi(_control.IncludedFileCalculationVariables);
			}
		}

		/// <summary>
		/// Waits for the load.
		/// </summary>
		/// <param name="seconds">The seconds.</param>
		public void WaitForLoad(int seconds)
		{
			_control.WaitForLoad(seconds);
			// The UI wait follows the load wait so that rendering of the loaded content is also
			// awaited.
			WaitForUIReady();
		}

		/// <summary>
		/// Returns an array of error text.
		/// </summary>
		public string[] RegionErrorTextList
		{
			get { return _control.RegionErrorTextList; }
		}

		/// <summary>
		/// Returns an array of the error code.
		/// </summary>
		public string[] RegionErrorCodeList
		{
			get { return _control.RegionErrorCodeList; }
		}

		/// <summary>
		/// Returns an array of warning count.
		/// </summary>
		public string[] RegionWarningCountList
		{
			get { return _control.RegionWarningCountList; }
		}

		/// <summary>
		/// Returns the total warning count.
		/// </summary>
		public int RegionWarningCountTotal
		{
			get { return _control.RegionWarningCountTotal; }
		}

		/// <summary>
		/// Returns an array of warning text.
		/// </summary>
		public string[] RegionWarningTextList
		{
			get { return _control.RegionWarningTextList; }
		}

		/// <summary>
		/// Returns an array of warning code.
		/// </summary>
		public string[] RegionWarningCodeList
		{
			get { return _control.RegionWarningCodeList; }
		}
		
	}
}
