// Part of the stand-in for Net.Sgoliver.NRtfTree (see RtfTree.cs): the merger that puts RTF
// documents in place of placeholder texts of another one.
using System.Collections.Generic;
using Net.Sgoliver.NRtfTree.Core;

namespace Net.Sgoliver.NRtfTree.Util
{
    /// <summary>
    /// Collects placeholder texts with the documents that stand for them, and merges them into a
    /// destination document: each text node holding a placeholder is replaced by the main group of
    /// its document.
    /// </summary>
    public class RtfMerger
    {
        private readonly RtfTree _destination;
        private readonly Dictionary<string, RtfTree> _placeHolders = new Dictionary<string, RtfTree>();

        public RtfMerger(RtfTree destination)
        {
            _destination = destination;
        }

        public void AddPlaceHolder(string placeHolder, RtfTree docToInsert)
        {
            _placeHolders[placeHolder] = docToInsert;
        }

        /// <summary>
        /// Replaces the placeholders of the destination document and returns it.
        /// </summary>
        public RtfTree Merge()
        {
            var textNodes = new List<RtfTreeNode>();
            for (var node = _destination.RootNode; node != null; node = node.NextNode)
            {
                if (node.NodeType == RtfNodeType.Text && _placeHolders.ContainsKey(node.NodeKey))
                {
                    textNodes.Add(node);
                }
            }
            foreach (var textNode in textNodes)
            {
                var copy = new RtfTree();
                copy.LoadRtfText(_placeHolders[textNode.NodeKey].Rtf);
                var parent = textNode.ParentNode;
                var index = textNode.Index;
                parent.RemoveChild(index);
                parent.InsertChild(index, copy.MainGroup);
            }
            return _destination;
        }
    }
}
