/*
 * Holds one shared KeyGesture for each key combination the editor's commands and key bindings use,
 * so every binding refers to the same named instance instead of building its own. The type's
 * initializer makes each field once, through the helper G and the modifier constants below it, and
 * the field names spell the modifiers first and then the key.
 */
using System.Windows.Input;

namespace Valbeza.Wpf
{
    /// <summary>
    /// The key gestures the editor's commands and key bindings use.
    /// </summary>
    public static class Gestures
    {
        /// <summary>
        /// Builds a gesture from a key and its modifiers; leaving the modifiers out gives a gesture
        /// for the bare key, which is how the first group below is made.
        /// </summary>
        private static KeyGesture G(Key key, ModifierKeys modifiers = ModifierKeys.None) => new KeyGesture(key, modifiers);

        /// <summary>
        /// Short names for the modifier flags; CtrlShift joins the two flags with a bitwise or, so
        /// a gesture built with it needs both keys held.
        /// </summary>
        private const ModifierKeys Ctrl = ModifierKeys.Control;
        private const ModifierKeys Shift = ModifierKeys.Shift;
        private const ModifierKeys CtrlShift = ModifierKeys.Control | ModifierKeys.Shift;

        public static readonly KeyGesture Backspace = G(Key.Back);
        public static readonly KeyGesture Delete = G(Key.Delete);
        public static readonly KeyGesture Enter = G(Key.Enter);
        public static readonly KeyGesture Escape = G(Key.Escape);
        public static readonly KeyGesture Tab = G(Key.Tab);
        public static readonly KeyGesture Home = G(Key.Home);
        public static readonly KeyGesture End = G(Key.End);
        public static readonly KeyGesture PageUp = G(Key.PageUp);
        public static readonly KeyGesture PageDown = G(Key.PageDown);
        public static readonly KeyGesture UpArrow = G(Key.Up);
        public static readonly KeyGesture DownArrow = G(Key.Down);
        public static readonly KeyGesture LeftArrow = G(Key.Left);
        public static readonly KeyGesture RightArrow = G(Key.Right);
        public static readonly KeyGesture F5 = G(Key.F5);
        public static readonly KeyGesture F9 = G(Key.F9);

        /// <summary>
        /// The same keys as the plain group with Shift held, so ShiftTab and Tab are separate
        /// gestures for one key.
        /// </summary>
        public static readonly KeyGesture ShiftBackspace = G(Key.Back, Shift);
        public static readonly KeyGesture ShiftEnter = G(Key.Enter, Shift);
        public static readonly KeyGesture ShiftSpace = G(Key.Space, Shift);
        public static readonly KeyGesture ShiftTab = G(Key.Tab, Shift);
        public static readonly KeyGesture ShiftHome = G(Key.Home, Shift);
        public static readonly KeyGesture ShiftEnd = G(Key.End, Shift);
        public static readonly KeyGesture ShiftUp = G(Key.Up, Shift);
        public static readonly KeyGesture ShiftDown = G(Key.Down, Shift);
        public static readonly KeyGesture ShiftLeft = G(Key.Left, Shift);
        public static readonly KeyGesture ShiftRight = G(Key.Right, Shift);

        /// <summary>
        /// D1 to D7 are the digit keys of the main row, so these gestures do not answer to the
        /// digits of the numeric keypad.
        /// </summary>
        public static readonly KeyGesture Ctrl1 = G(Key.D1, Ctrl);
        public static readonly KeyGesture Ctrl2 = G(Key.D2, Ctrl);
        public static readonly KeyGesture Ctrl3 = G(Key.D3, Ctrl);
        public static readonly KeyGesture Ctrl4 = G(Key.D4, Ctrl);
        public static readonly KeyGesture Ctrl5 = G(Key.D5, Ctrl);
        public static readonly KeyGesture Ctrl6 = G(Key.D6, Ctrl);
        public static readonly KeyGesture Ctrl7 = G(Key.D7, Ctrl);
        public static readonly KeyGesture CtrlA = G(Key.A, Ctrl);
        public static readonly KeyGesture CtrlG = G(Key.G, Ctrl);
        public static readonly KeyGesture CtrlH = G(Key.H, Ctrl);
        public static readonly KeyGesture CtrlJ = G(Key.J, Ctrl);
        public static readonly KeyGesture CtrlK = G(Key.K, Ctrl);
        public static readonly KeyGesture CtrlM = G(Key.M, Ctrl);
        public static readonly KeyGesture CtrlQ = G(Key.Q, Ctrl);
        public static readonly KeyGesture CtrlT = G(Key.T, Ctrl);
        public static readonly KeyGesture CtrlU = G(Key.U, Ctrl);
        public static readonly KeyGesture CtrlEnter = G(Key.Enter, Ctrl);
        public static readonly KeyGesture CtrlSpace = G(Key.Space, Ctrl);
        /// <summary>
        /// OemMinus is the minus key of the main keyboard and Subtract is the minus of the numeric
        /// keypad; one gesture holds a single key, so Ctrl with each minus key needs its own field.
        /// </summary>
        public static readonly KeyGesture CtrlMinus = G(Key.OemMinus, Ctrl);
        public static readonly KeyGesture CtrlNumpadMinus = G(Key.Subtract, Ctrl);
        public static readonly KeyGesture CtrlDown = G(Key.Down, Ctrl);
        public static readonly KeyGesture CtrlLeft = G(Key.Left, Ctrl);
        public static readonly KeyGesture CtrlRight = G(Key.Right, Ctrl);
        public static readonly KeyGesture CtrlF5 = G(Key.F5, Ctrl);
        public static readonly KeyGesture CtrlF9 = G(Key.F9, Ctrl);
        /// <summary>
        /// Alt has no constant here, so it is joined to Ctrl inline; with Alt also held, G gives a
        /// different gesture from CtrlG.
        /// </summary>
        public static readonly KeyGesture CtrlAltG = G(Key.G, Ctrl | ModifierKeys.Alt);
        /// <summary>
        /// Three modifiers at once, CtrlShift with Alt added, so Q with only Ctrl and Shift held is
        /// not this gesture.
        /// </summary>
        public static readonly KeyGesture CtrlAltShiftQ = G(Key.Q, CtrlShift | ModifierKeys.Alt);

        /// <summary>
        /// Ctrl and Shift held together; these are separate from the Ctrl group, so CtrlShiftT and
        /// CtrlT are distinct gestures for the same letter.
        /// </summary>
        public static readonly KeyGesture CtrlShiftA = G(Key.A, CtrlShift);
        public static readonly KeyGesture CtrlShiftE = G(Key.E, CtrlShift);
        public static readonly KeyGesture CtrlShiftM = G(Key.M, CtrlShift);
        public static readonly KeyGesture CtrlShiftO = G(Key.O, CtrlShift);
        public static readonly KeyGesture CtrlShiftP = G(Key.P, CtrlShift);
        public static readonly KeyGesture CtrlShiftT = G(Key.T, CtrlShift);
        public static readonly KeyGesture CtrlShiftW = G(Key.W, CtrlShift);
        public static readonly KeyGesture CtrlShiftZ = G(Key.Z, CtrlShift);
        public static readonly KeyGesture CtrlShiftEnter = G(Key.Enter, CtrlShift);
        public static readonly KeyGesture CtrlShiftSpace = G(Key.Space, CtrlShift);
    }
}
