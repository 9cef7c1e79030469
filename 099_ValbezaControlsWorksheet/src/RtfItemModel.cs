/*
 * RTF piece for rich text: it keeps an RTF tree with its size, background and optional border, and
 * writes them as a rich text box clipped to the given rect, passing the merger along.
 */
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;
using System.Windows;
using System.Windows.Media;
using RtfHelper = Valbeza.Controls.Core.RtfHelper;

namespace Valbeza.Controls.Worksheet
{
    public class RtfItemModel : RtfItemBase
    {
        readonly RtfTree _model;
        readonly Brush _background;
        readonly bool _hasBorder;
        readonly Brush _borderColor;

        public string Rtf => _model.Rtf;

        /// <summary>
        /// size is taken as given rather than measured from the model, and it becomes FullSize.
        /// </summary>
        public RtfItemModel(RtfTree model, Size size, Brush background, bool hasBorder, Brush borderColor, bool noLeftOffset = false)
        {
            _model = model;
            _background = background;
            FullSize = size;
            NoLeftOffset = noLeftOffset;
            _hasBorder = hasBorder;
            _borderColor = borderColor;
        }
        protected override void AddItemToDocumentInternal(RtfTreeNode node, Rect clippingRect, bool relativeToCaret, RtfMerger merger)
        {
            // Unlike the image piece, this write also receives the merger, the border settings and
            // the background.
            RtfHelper.AddRichTextbox(node, _model, _background, clippingRect, GetLocationFlags(relativeToCaret), merger, _hasBorder, _borderColor);
        }
    }
}
