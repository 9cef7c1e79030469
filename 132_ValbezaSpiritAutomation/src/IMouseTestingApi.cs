/*
 * Mouse actions on equation nodes named by label: click, double-click, move and drag. A point
 * inside a node is given as x and y percentages, and a point between two nodes as one percentage.
 * Overloads without percentages leave the point to the implementation. MouseDown and MouseUp let a
 * press and a release be sent separately.
 */
namespace Valbeza.SpiritAutomation
{
    public interface IMouseTestingApi
    {
        void ClickOnNode(string label, double xPercent, double yPercent);
        void ClickOnNode(string label);
        void DoubleClickOnNode(string label, double xPercent, double yPercent);
        void DoubleClickOnNode(string label);
        void MoveToNode(string label, double xPercent, double yPercent);
        void MoveToNode(string label);
        void MouseMoveToNode(string label, double xPercent, double yPercent);
        void MouseUp();
        void MouseDown();
        void ClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween);
        void DoubleClickBetweenNodes(string firstLabel, string secondLabel, double percentBetween);
        void DragBetweenNodes(string firstLabel, double x1Percent, double y1Percent, string secondLabel, double x2Percent, double y2Percent);
    }
}
