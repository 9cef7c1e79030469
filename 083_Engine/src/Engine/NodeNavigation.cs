/*
 * Builds the list of moves (a direction and a count) that walks from one node to another in a
 * NodeMap tree, using each node's path of components. The route goes up to the point where the two
 * paths diverge, then sideways by the difference in child numbers, then down one level at a time
 * to the target. The other methods cast the object argument to NodeMap and pass the call through.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    class NodeNavigation
    {
        public static List<DCount> NavigateTo(object nodes, int from, int to)
        {
            // The nodes argument must be a NodeMap; any other type gives null here, and the next
            // member access throws.
            NodeMap nodeMap = nodes as NodeMap;

            List<PathComponent> path_list_from, path_list_to;

            List<DCount> rec = new List<DCount>();

            int i, jmax, comp_num;
            int from_child_no, to_child_no;


            path_list_from = nodeMap.NodePath(from);
            path_list_to = nodeMap.NodePath(to);
            int to_path_count = path_list_to.Count;
            jmax = Math.Min(path_list_from.Count, to_path_count);

            i = 0;
            //compare path
            // i points the first different component
            if (0 < jmax)
            {
                do
                {
                    PathComponent a, b;
                    a = path_list_from[i];
                    b = path_list_to[i];
                    if (a.parent != b.parent) break;
                    i = i + 1;
                } while (i < jmax);
            }
            DCount move;
            move.direction = Direction.dup;
            // For example, a source path of 4 components whose parents first differ at index 2
            // gives one dup move with count 2.
            move.count = path_list_from.Count - i;
            rec.Add(move);

            // The sideways step compares child numbers at the component just before the divergence
            // point.
            comp_num = i - 1;

            //  飛ぶ
            {
                DCount move1, move2;
                {
                    PathComponent p_com;
                    p_com = path_list_from[comp_num];
                    from_child_no = p_com.child_no;
                }
                {
                    PathComponent p_com;
                    p_com = path_list_to[comp_num];
                    to_child_no = p_com.child_no;
                }
                // Equal child numbers add no sideways move.
                if (to_child_no > from_child_no)
                {
                    move1.direction = Direction.dnext;
                    move1.count = to_child_no - from_child_no;
                    rec.Add(move1);
                }
                else if (to_child_no < from_child_no)
                {
                    move2.direction = Direction.dprev;
                    move2.count = from_child_no - to_child_no;
                    rec.Add(move2);
                }
            }

            int j;
            j = i;
            // Each remaining target component adds a dchild move with count 1, then a dnext move
            // by its child_no, so the child number is counted from the first child. A child_no of
            // 0 still adds a dnext with count 0.
            if (i < path_list_to.Count)
            {
                do
                {
                    PathComponent to_comp;
                    DCount move1, move2;
                    move1.direction = Direction.dchild;
                    move1.count = 1;
                    rec.Add(move1);
                    to_comp = path_list_to[j];
                    move2.direction = Direction.dnext;
                    move2.count = to_comp.child_no;
                    rec.Add(move2);
                    j = j + 1;
                } while (j < path_list_to.Count);
            }
            return rec;
        }

        public static List<PathComponent> NodePath(object nodes, int h)
        {
            NodeMap nodeMap = nodes as NodeMap;
            return nodeMap.NodePath(h);
        }

        public static int GetParent(object nodes, int h)
        {
            NodeMap nodeMap = nodes as NodeMap;
            return nodeMap.GetParent(h);
        }

        /// <summary>
        /// The children are collected into a fresh list, which NodeMap fills.
        /// </summary>
        public static List<int> GetChildren(object nodes, int h)
        {
            NodeMap nodeMap = nodes as NodeMap;
            List<int> list_children = new List<int>();
            nodeMap.GetChildren(h, list_children);
            return list_children;
        }
    }
}
