/*
 * Lists drag directions: four sides, four diagonals, a plain move and axis combinations.
 */
namespace Valbeza.Controls.Core;

public enum DraggingDirection
{
    Left,
    Right,
    Up,
    Down,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
    Move,
    LeftRight,
    UpDown,
    Both
}
