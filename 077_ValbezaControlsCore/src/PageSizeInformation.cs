using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.Core
{
	/// <summary>
	///    A struct used to pass page size information between objects in the UI and Core
	/// </summary>
	public struct PageSizeInformation
	{
		#region Public Properties

		/// <summary>
		///    Represents the size of the whiteboard
		/// </summary>
		public Size Size;

		/// <summary>
		///    Represents the margins of the whiteboard, outside of which regions
		///    usually overlap the whiteboard
		/// </summary>
		public Dictionary<PageMarginType, Thickness> PageMargins;

		/// <summary>
		/// The margin of the header text
		/// </summary>
		public Thickness HeaderMargin;

		/// <summary>
		/// The margin of the footer text
		/// </summary>
		public Thickness FooterMargin;

		/// <summary>
		/// This is stored so that it can be passed into SnapBehavior precisely
		/// </summary>
		public Size GridCellSize;

		/// <summary>
		/// This is the fine grid size, this is used when small adjustments are made
		/// </summary>
		public Size FineGridCellSize;

		/// <summary>
		/// This is the header and footer grid size, this is used when snapping a new control to the gridSize
		/// </summary>
		public Size HeaderFooterGridCellSize;

		/// <summary>
		///    The number of gridSize size through which the grid repeats
		/// </summary>
		public double MajorGridLines;

		/// <summary>
		/// This is the initial starting point used when no region is present
		/// </summary>
		public Point InitialInsertionPoint;
		#endregion

		#region Constructors

		/// <summary>
		/// The page margins dictionary is stored as given, not copied, so later changes made by the
		/// caller show up here.
		/// </summary>
		public PageSizeInformation(Size size, Dictionary<PageMarginType, Thickness> pageMargins,
			Thickness headerMargin, Thickness footerMargin, Size gridCellSize, Size fineGridCellSize,
			Size headerFooterGridCellSize, double majorGridLines, Point initialInsertionPoint)
		{
			Size = size;
			HeaderMargin = headerMargin;
			FooterMargin = footerMargin;
			GridCellSize = gridCellSize;
			FineGridCellSize = fineGridCellSize;
			HeaderFooterGridCellSize = headerFooterGridCellSize;
			MajorGridLines = majorGridLines;
			InitialInsertionPoint = initialInsertionPoint;

			PageMargins = pageMargins;
		}
		#endregion
	}
}
