using System;
using System.Runtime.InteropServices;
using System.Windows;
using Valbeza.Controls;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Mouse actions on the nodes of one equation, a node being found by its label (the same label
    /// EditNode takes). Clicks go through the equation's own click simulation at the point; moves,
    /// presses and drags move the system cursor and press its button, so they need the window on
    /// screen (Windows).
    /// </summary>
    public class MouseTestingApi : IMouseTestingApi
    {
        private const double Center = 50;

        private readonly EquationControl _control;

        public MouseTestingApi(EquationControl control)
        {
            _control = control;
        }

        public void ClickOnNode(string label, double xPercent, double yPercent)
        {
            Click(GetScreenPointOnNode(label, xPercent, yPercent), 1);
        }

        public void ClickOnNode(string label)
        {
            ClickOnNode(label, Center, Center);
        }

        public void DoubleClickOnNode(string label, double xPercent, double yPercent)
        {
            Click(GetScreenPointOnNode(label, xPercent, yPercent), 2);
        }

        public void DoubleClickOnNode(string label)
        {
            DoubleClickOnNode(label, Center, Center);
        }

        /// <summary>
        /// Puts the cursor on the node.
        /// </summary>
        public void MoveToNode(string label, double xPercent, double yPercent)
        {
            var point = GetScreenPointOnNode(label, xPercent, yPercent);
            SetCursorPos((int)Math.Round(point.X), (int)Math.Round(point.Y));
            WpfUtils.DoEvents();
        }

        public void MoveToNode(string label)
        {
            MoveToNode(label, Center, Center);
        }

        /// <summary>
        /// Moves the mouse onto the node as a mouse move (with the buttons as they are, so after
        /// MouseDown it drags).
        /// </summary>
        public void MouseMoveToNode(string label, double xPercent, double yPercent)
        {
            MoveToNode(label, xPercent, yPercent);
            mouse_event(MouseEventMove, 0, 0, 0, UIntPtr.Zero);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Releases the left button where the cursor is.
        /// </summary>
        public void MouseUp()
        {
            mouse_event(MouseEventLeftUp, 0, 0, 0, UIntPtr.Zero);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Presses the left button where the cursor is.
        /// </summary>
        public void MouseDown()
        {
            mouse_event(MouseEventLeftDown, 0, 0, 0, UIntPtr.Zero);
            WpfUtils.DoEvents();
        }

        public void ClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
        {
            Click(GetScreenPointBetweenNodes(firstLabel, secondLabel, percentBetween), 1);
        }

        public void DoubleClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
        {
            Click(GetScreenPointBetweenNodes(firstLabel, secondLabel, percentBetween), 2);
        }

        /// <summary>
        /// Presses on the first node, moves to the second and releases there.
        /// </summary>
        public void DragBetweenNodes(string firstLabel, double x1Percent, double y1Percent, string secondLabel, double x2Percent, double y2Percent)
        {
            MoveToNode(firstLabel, x1Percent, y1Percent);
            MouseDown();
            MouseMoveToNode(secondLabel, x2Percent, y2Percent);
            MouseUp();
        }

        private void Click(Point screenPoint, int numberOfClicks)
        {
            _control.SimulateMouseClick(_control.PointFromScreen(screenPoint), numberOfClicks);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// The point at the percentages of the node's ink bounds, on the screen; (0, 0) is its top
        /// left, (100, 100) its bottom right.
        /// </summary>
        private Point GetScreenPointOnNode(string label, double xPercent, double yPercent)
        {
            var bounds = GetNodeBounds(label);
            return new Point(bounds.X + bounds.Width * xPercent / 100, bounds.Y + bounds.Height * yPercent / 100);
        }

        /// <summary>
        /// The point at the percentage of the way from the centre of the first node to the centre
        /// of the second.
        /// </summary>
        private Point GetScreenPointBetweenNodes(string firstLabel, string secondLabel, double percentBetween)
        {
            var first = GetScreenPointOnNode(firstLabel, Center, Center);
            var second = GetScreenPointOnNode(secondLabel, Center, Center);
            return first + (second - first) * percentBetween / 100;
        }

        private Rect GetNodeBounds(string label)
        {
            var bounds = _control.GetLabeledScreenInkBounds(label);
            if (bounds.IsEmpty)
            {
                throw new ArgumentException($"No node labeled \"{label}\" is shown in the equation.", nameof(label));
            }

            return bounds;
        }

        private const uint MouseEventMove = 0x0001;
        private const uint MouseEventLeftDown = 0x0002;
        private const uint MouseEventLeftUp = 0x0004;

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint flags, int dx, int dy, uint data, UIntPtr extraInfo);
    }
}
