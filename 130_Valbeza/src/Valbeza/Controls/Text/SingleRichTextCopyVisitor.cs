using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// When a text copy holds one embedded item and nothing else, the item adds its own clipboard
    /// formats, so pasting it into a worksheet gives the item itself (an equation its
    /// s-expression). Other kinds add nothing beyond the worksheet-item XAML already there.
    /// </summary>
    internal class SingleRichTextCopyVisitor : ISpecialCopyVisitor
    {
        readonly IDataObject _dataObject;

        public SingleRichTextCopyVisitor(IDataObject dataObject)
        {
            _dataObject = dataObject;
        }

        public void Visit(IEquationControl equationControl)
        {
            equationControl.AddToDataObject(_dataObject);
        }

        public void Visit(IRichTextWithEmbeddedItem textBox)
        {
        }

        public void Visit(ICollapsibleAreaControl collapsibleArea)
        {
        }
    }
}
