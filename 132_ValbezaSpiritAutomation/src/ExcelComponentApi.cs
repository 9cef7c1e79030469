using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Controls.Core.Ole;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;
using Valbeza.PersistentData;
using Valbeza.Controls.Worksheet;
using Valbeza.Controls.ExcelComponent.Model;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// A class that contains the properties of a ExcelComponent as seen by Background Workers. E.g. that it is in view mode, has a certain width, etc.
	/// </summary>	
	public class ExcelComponentApi : BaseOleComponentApi
	{
		/// <summary>
		/// The excel component.
		/// </summary>
		private ExcelComponentControl ExcelControl 
		{
			get
			{
				return (ExcelComponentControl)Control;
			}
		}

		public ExcelComponentApi(ExcelComponentControl excelComponent)
			: base(excelComponent)
		{
			
		}

		/// <summary>
		/// Sets the output section limbo grid position.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		[UsedImplicitly]
		public void SetOutputSectionLimboGridPosition(int x, int y)
		{
			// Grid columns start at the left edge, while grid rows count from the top of the
			// output section. With 10 by 20 cells and OutputsIndicatorTop 100, (2, 3) places limbo
			// at (20, 160).
			SetLimbo(x * GridCellSize.Width, OutputsIndicatorTop + (y * GridCellSize.Height));
		}

		/// <summary>
		/// Gets the output section limbo grid position.
		/// In case of excel component, the up/down arrow present below first row in output section works differently than the other commands
		/// as the insertion Point returned from unmanaged rendering wouldn't be of excel component's output section.
		/// So this custom method is written to find the insertion point in excel component's output section.
		/// </summary>
		[UsedImplicitly]
		public Point OutputSectionLimboGridPosition
		{
			get
			{
				// (-1, -1) is returned when the insertion point lies outside the output section.
				Point gridPos = new Point(-1, -1);

				Point insertionPoint = WhiteboardControlApi.InsertionPoint;

				//The OutputsIndicatorTop depends on the Microsoft Excel version and it can different for different users.
				Rect outputsIndicatorAbsRect = new Rect(0, OutputsIndicatorTop, RegionWidth, OutputsIndicatorBottom - OutputsIndicatorTop);

				//Excel Component output section insertion point is wrong here. The below check is done to find the insertion point within excel outputs boundary
				if (outputsIndicatorAbsRect.Contains(insertionPoint))
				{
					// Rounds to the nearest cell, measuring Y from the output section's top. With
					// 10 by 20 cells, top 100 and insertion point (24, 165), the result is (2, 3).
					gridPos = new Point(Math.Round(insertionPoint.X / GridCellSize.Width), Math.Round((insertionPoint.Y - OutputsIndicatorTop) / GridCellSize.Height));
				}

				return gridPos;
			}
		}

		/// <summary>
		/// This property indicates where the output indicator is at.
		/// </summary>
		[SerializableMember]
		[UsedImplicitly]
		public double OutputsIndicatorTop
		{
			get
			{				
				return ExcelControl.OutputsIndicatorTop;
			}
		}

		/// <summary>
		/// The output's indicator bottom value.
		/// </summary>
		[SerializableMember]
		[UsedImplicitly]				
		public double OutputsIndicatorBottom
		{
			get
			{				
				return ExcelControl.OutputsIndicatorBottom;
			}
		}
		
		/// <summary>
		/// Lists the inputs that flow into this excel.
		/// </summary>
		[UsedImplicitly]
		public List<ExcelComponentEquationApi> Inputs
		{
			get
			{
				// Each read builds fresh wrapper objects, so results from two reads are never the
				// same instances.
				return ExcelControl.Inputs.Select(equation => new ExcelComponentEquationApi(ExcelControl, equation)).ToList();
			}
		}

		/// <summary>
		/// Lists the outputs that flow out of this excel.
		/// </summary>
		[UsedImplicitly]
		public IEnumerable<ExcelComponentEquationApi> Outputs
		{
			get
			{
				return ExcelControl.Outputs.Select(equation => new ExcelComponentEquationApi(ExcelControl, equation)).ToList();
			}
		}

		/// <summary>
		/// Lists all the equation regions of this excel.
		/// </summary>
		[UsedImplicitly]
		public IEnumerable<ExcelComponentEquationApi> ExcelComponentRegions
		{
			get
			{
				var mathComponentRegions = new List<ExcelComponentEquationApi>();

				// An empty list is returned when the control has no items.
				if (ExcelControl.Items != null)
				{
					mathComponentRegions.AddRange(ExcelControl.Items.Select(equation => new ExcelComponentEquationApi(ExcelControl, equation)));
				}

				return mathComponentRegions;
			}
		}

		/// <summary>
		/// Height of the excel table.
		/// </summary>
		[UsedImplicitly]
		public double ExcelTableHeight
		{
			get
			{
				return OleContainerItemHeight;
			}
		}

		/// <summary>
		/// Width of the excel table.
		/// </summary>
		[UsedImplicitly]
		public double ExcelTableWidth
		{
			get
			{
				return OleContainerItemWidth;
			}
		}

		/// <summary>
		/// Returns true if the excel is in the active state; otherwise, false.
		/// </summary>
		[UsedImplicitly]
		public bool IsExcelActive
		{
			get { return ExcelControl.IsOleOpen; }
		}

		/// <summary>
		/// Returns the currently selected excel cell row and column address index.
		/// </summary>
		[UsedImplicitly]
		public string Selection
		{
			get
			{
				return ExcelControl.ExcelContainer.ViewModel.Selection;
			}
		}

		/// <summary>
		/// Returns true if the excel version, installed alongside the worksheet automation, is visible (e.g. ExcelMode); otherwise, false.
		/// </summary>
		[UsedImplicitly]
		public bool IsExcelComponentVersionInstalled
		{
			get
			{
				// The comparison with true treats both a false result and a null result as not
				// installed.
				return ExcelControl.ExcelContainer.ViewModel.GetExcelVersionInstalled(true) == true;
			}
		}

		/// <summary>
		/// Get if the output is expanded.
		/// </summary>
		[UsedImplicitly]
		public bool IsOutputSectionVisible
		{
			get { return ExcelControl.IsOutputSectionVisible; }
		}

		/// <summary>
		/// Returns the name of the worksheet currently active in the excel spreadsheet.
		/// </summary>
		[UsedImplicitly]
		public string WorksheetName
		{
			get { return ExcelControl.ExcelContainer.ViewModel.WorksheetName; }
		}

		/// <summary>
		/// Activates the excel component's native UI inside Prime whiteboard (a.k.a. Excel Mode). 
		/// If the excel is already in the Excel mode, then this method has no effect.
		/// </summary>
		[UsedImplicitly]
		public void ActivateExcel()
		{
			var worksheetControl = WpfUtils.TryFindVisualAncestor<WorksheetControl>(ExcelControl, false);
			// Waits for pending worksheet calculation before activating. The wait is skipped when
			// no WorksheetControl ancestor is found.
			worksheetControl?.WaitForCalculation();

			// The state is checked because the command toggles; calling it unconditionally would
			// close an already open spreadsheet.
			if (!ExcelControl.ExcelContainer.ViewModel.IsOutOfPlaceActive)
			{
				OleContainerViewModelBase.ToggleActiveState.Execute(null, ExcelControl.ExcelContainer);
			}
		}

		/// <summary>
		/// Closes the excel component's native UI (`Excel Mode`) and switches back to the Prime UI.
		/// </summary>
		[UsedImplicitly]
		public void CloseExcel()
		{
			// Guarded for the same reason as ActivateExcel: the toggle would reopen an already
			// closed spreadsheet.
			if (ExcelControl.ExcelContainer.ViewModel.IsOutOfPlaceActive)
			{
				OleContainerViewModelBase.ToggleActiveState.Execute(null, ExcelControl.ExcelContainer);
			}
		}


		/// <summary>
		/// Sets the values into excel table. The "excel range cell index" (e.g. "A4" in C5 := "A4") must be the first param.
		/// The excel table will be calculated after the new values are set.
		/// </summary>
		[UsedImplicitly]
		public bool SetValuesIntoExcelTable(object[] cellValues)
		{
			int numberOfParams = cellValues.Length;
			// Arguments are cell address and value pairs, for example {"A1", 5, "B2", "x"}; an odd
			// count cannot form pairs.
			if (numberOfParams % 2 != 0)
			{
				throw new ArgumentException("number of parameters must be even number");
			}

			var cellValuesMap = new List<Pair<string, object>>();

			for (int i = 0; i < numberOfParams; i += 2)
			{
				// Addresses must be strings and values int, double or string; any other pair,
				// including a null value, rejects the whole call before anything is written.
				if ((cellValues[i] is string) && IsValidType(cellValues[i+1]))
				{
					cellValuesMap.Add(new Pair<string, object>((string)cellValues[i], cellValues[i+1]));
				}
				else
				{
					throw new ArgumentException("wrong value type");
				}
			}

			// An empty array writes nothing and returns false without waiting for calculation.
			if (cellValuesMap.Count > 0)
			{
				(Application.Current.MainWindow as Spirit.SpiritMainWindow).ActiveDocument.FireWaitForCalculationIdle();

				return ExcelControl.SetValuesIntoExcelTable(cellValuesMap, true);
			}

			return false;
		}

		/// <summary>
		/// Gets the values from excel table. The "excel range cell indices" (e.g. "A4" in C5 := "A4") must be the first param.
		/// The excel table will be calculated before the values are read.
		/// </summary>
		[UsedImplicitly]
		public object[] GetValuesFromExcelTable(string[] cellIndices)
		{
			(Application.Current.MainWindow as Spirit.SpiritMainWindow).ActiveDocument.FireWaitForCalculationIdle();

			// The wait for calculation idle runs first, so the values read are taken after any
			// pending calculation finishes.
			return ExcelControl.GetValuesFromExcelTable(cellIndices, true);
		}

		/// <summary>
		/// Gets the values from excel table. The "excel range cell index" (e.g. "A4" in C5 := "A4") must be the first param.		
		/// </summary>
		[UsedImplicitly]
		public object[] GetValuesFromExcelTable(string cellIdx)
		{
			// A single address is wrapped in a one-element array and takes the same path as the
			// array overload, including the calculation wait.
			return GetValuesFromExcelTable(new[] {cellIdx});
		}

		/// <summary>
		/// Selects the specified range.
		/// </summary>
		/// <param name="rangeAddress">The range address.</param>
		/// <returns></returns>
		[UsedImplicitly]
		public bool Select(string rangeAddress)
		{
			return ExcelControl.ExcelContainer.ViewModel.Select(rangeAddress, true);
		}

		private static bool IsValidType(object cellValue)
		{
			return (cellValue is int) || (cellValue is double) || (cellValue is string);
		}

		/// <summary>
		/// This function toggles the view state of the Output area of the OBC.
		/// </summary>
		[UsedImplicitly]
		public void ToggleOutputSectionVisibility()
		{
			OleBaseComponentViewModel.ToggleOutputSectionVisibility.Execute(null, Control);
		}

		
		/// <summary>
		/// Exercutes the default input expression.
		/// </summary>
		[UsedImplicitly]
		public void InsertDefaultInputExpression()
		{
			new InputBindingFunctionalityCommandWrapper(ExcelComponentCommands.InsertExcelInputExpression).Execute(null, ExcelControl);
		}

		/// <summary>
		/// Checks if can execute the task - insert default input expression.
		/// </summary>
		[UsedImplicitly]
		public bool CanInsertDefaultInputExpression
		{
			get
			{
				// The CanExecute check is made on the command without a target control, so the
				// result does not take this component into account.
				return new InputBindingFunctionalityCommandWrapper(ExcelComponentCommands.InsertExcelInputExpression).CanExecute(null);
			}
		}
		
		/// <summary>
		/// Exercutes the default output expression.
		/// </summary>
		[UsedImplicitly]
		public void InsertDefaultOutputExpression()
		{
			new InputBindingFunctionalityCommandWrapper(ExcelComponentCommands.InsertExcelOutputExpression).Execute(null, ExcelControl);
		}

		/// <summary>
		/// Checks if can execute the task - insert default output expression.
		/// </summary>
		[UsedImplicitly]
		public bool CanInsertDefaultOutputExpression
		{
			get
			{
				return new InputBindingFunctionalityCommandWrapper(ExcelComponentCommands.InsertExcelOutputExpression).CanExecute(null);
			}
		}
		
	}
}
