/*
 * Computes a rectangle centred on the whiteboard's insertion point that reaches one grid cell in
 * each direction, or Rect.Empty for a null board.
 */
namespace Valbeza.Controls.Core
{
	using System.Windows;
	using Valbeza.Wpf;

	public static class WhiteboardControlExtensions
	{
		public static Rect GetInsertionPointRect(
			this IWhiteboardControl whiteboard
		)
		{
			if (whiteboard == null) return Rect.Empty;
			var insertionPoint = whiteboard.InsertionPoint;
			var rightOffset = whiteboard.GridCellSize;
			// For example, point (100,50) with a 20x10 cell gives (80,40)-(120,60).
			return new Rect(
				new Point(insertionPoint.X - rightOffset.Width, insertionPoint.Y - rightOffset.Height),
				new Point(insertionPoint.X + rightOffset.Width, insertionPoint.Y + rightOffset.Height)
			);
		}
	}
}
