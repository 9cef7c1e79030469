namespace Valbeza
{
    /// <summary>
    /// A direction or side: of a move, a caret, a hit on a node or a region. Some members go by
    /// two spellings (None/NONE, Left/LEFT/ToTheStart, Right/RIGHT/ToTheEnd, Up/up, Down/down).
    /// </summary>
    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down,
        Above,
        Below,
        Top,
        Bottom,
        Forward,
        Backward,
        Reverse,
        Previous,
        Leading,
        Trailing,
        Contains,
        ArtificialStart,
        NoneForward,
        ToRight,
        ToBottom,
        Remove,
        NONE = None,
        LEFT = Left,
        RIGHT = Right,
        up = Up,
        down = Down,
        ToTheStart = Left,
        ToTheEnd = Right
    }

    public static class DirectionExtensions
    {
        /// <summary>
        /// True for the directions along the vertical axis.
        /// </summary>
        public static bool IsVertical(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                case Direction.Down:
                case Direction.Above:
                case Direction.Below:
                case Direction.Top:
                case Direction.Bottom:
                case Direction.ToBottom:
                    return true;
                default:
                    return false;
            }
        }
    }
}
