/*
 * Rewrites the handle markers in an Rl string into small sequential handles. For each new handle
 * it records the equation and the original handle, so a generated handle can later be traced back
 * to its source. Generated handles are one-based positions in a single list that grows across all
 * calls until Clear. Each Map call appends an entry, even for a pair it has already seen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core
{
    public class NodeHandleMapper
    {
        private List<Pair<ICalculatable, uint>> _nodeHandleList;

        const string HandlePrefix = @":0x";

        public NodeHandleMapper()
        {
            Clear();
        }

        public void Clear()
        {
            _nodeHandleList = new List<Pair<ICalculatable, uint>>();
        }

        public string GetReplacedRl(ICalculatable equationControl)
        {
            return GetReplacedRl(equationControl, equationControl.Rl);
        }

        public static Pair<string[], uint[]> GetNodesAndHandles(string rl)
        {
            if (DebugTools.AssertNotNull(rl).Failed)
            {
                return new Pair<string[], uint[]>(new string[0], new uint[0]);
            }

            // Every piece after the first starts with the eight hex digits of a handle. For
            // example, "a:0x0000001Fb" splits to ["a","0000001Fb"], which yields handle 0x1F and
            // nodes ["a","b"].
            string[] nodes = rl.Split(new[] { HandlePrefix }, StringSplitOptions.None);
            // A string without the prefix gives one piece and zero handles, so it passes through
            // unchanged.
            uint[] handles = new uint[nodes.Length - 1];
            for (int i = 0; i < handles.Length; ++i)
            {
                int index = i + 1;
                handles[i] = UInt32.Parse(nodes[index].Substring(0, 8), NumberStyles.HexNumber);
                nodes[index] = nodes[index].Substring(8);
            }
            return new Pair<string[], uint[]>(nodes, handles);
        }


        public string GetReplacedRl(ICalculatable equationControl, string rl)
        {
            Pair<string[], uint[]> nodesAndHandles = GetNodesAndHandles(rl);

            string[] nodes = nodesAndHandles.First;
            uint[] handles = nodesAndHandles.Second;

            for (int i = 0; i < handles.Length; ++i)
            {
                // Handle i sits between nodes[i] and nodes[i+1], so its new marker is appended to
                // nodes[i]. With an empty list, ["a","b"] and 0x1F become "a:0x00000001b".
                nodes[i] += String.Format("{0}{1:x8}", HandlePrefix, Map(equationControl, handles[i]));
            }

            return String.Join(String.Empty, nodes);
        }

        public uint Map(ICalculatable equationControl, uint originalNodeHandle)
        {
            _nodeHandleList.Add(new Pair<ICalculatable, uint>(equationControl, originalNodeHandle));
            // The new handle is the new count, that is, the list index plus one, so the first
            // handle is 1 and 0 is never issued.
            return (uint)_nodeHandleList.Count;
        }

        public uint GetMappedNodeNandle(uint generatedNodeHandle)
        {
            // Indexes directly, so a handle of 0 or one above the count raises
            // ArgumentOutOfRangeException, while GetMappedEquation returns null for such a handle.
            return _nodeHandleList[GetIndexFromHandle(generatedNodeHandle)].Second;
        }

        public ICalculatable GetMappedEquation(uint generatedNodeHandle)
        {
            int index = GetIndexFromHandle(generatedNodeHandle);

            if (index >= 0 && index < _nodeHandleList.Count)
            {
                return _nodeHandleList[index].First;
            }
            else
            {
                return null;
            }
        }

        static int GetIndexFromHandle(uint generatedNodeHandle)
        {
            return (int)generatedNodeHandle - 1;
        }
    }
}
