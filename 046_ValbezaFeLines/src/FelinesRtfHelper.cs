using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Net.Sgoliver.NRtfTree.Core;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
	/// <summary>
	/// Output files are named after originalFileName inside directory, with a fixed suffix for each
	/// kind.
	/// </summary>
	public static class FelinesRtfHelper
	{
		private const string FileWithRemovedImagesSuffix = "_imageRemoved.rtf";

		private const string FileWithRemovedSizesSuffix = "_sizesRemoved.rtf";

		private const string SizesFromRtfSuffix = "_sizes.txt";

		/// <summary>
		/// Remove image data from and serializes RTF file
		/// </summary>
		/// <param name="inputFile">input RTF file containing text and images in RTF format</param>
		/// <param name="directory">
		/// if not null images will be saved as separate image files named after the original file name and
		/// the image index.
		/// </param>
		/// <param name="originalFileName">
		/// if directory is not null original file name will be used to create an output image files
		/// </param>
		/// <returns>file name including path of the modified RTF file</returns>
		public static string StripImageData(string inputFile, string directory, string originalFileName)
		{
			RtfTree rtfTree = new RtfTree();
			rtfTree.LoadRtfFile(inputFile);
			// If the tree is empty, nothing is stripped, but the RTF file is still saved.
			if (rtfTree.RootNode != null && rtfTree.RootNode.FirstChild != null)
			{
				List<RtfTreeNode> list = new List<RtfTreeNode>();
				Queue<RtfTreeNode> queue = new Queue<RtfTreeNode>();
				// Breadth-first walk. Picture groups are collected and not descended into.
				queue.Enqueue(rtfTree.RootNode.FirstChild);
				while (queue.Count > 0)
				{
					RtfTreeNode rtfTreeNode = queue.Dequeue();
					if (rtfTreeNode.ChildNodes == null || rtfTreeNode.ChildNodes.Count == 0)
					{
						continue;
					}

					foreach (RtfTreeNode item in rtfTreeNode.ChildNodes.Cast<RtfTreeNode>())
					{
						// A picture group is a group whose first child is the \pict keyword.
						if (item.NodeType == RtfNodeType.Group && item.ChildNodes != null &&
						    item.ChildNodes.Count > 0 && item.ChildNodes[0].NodeType == RtfNodeType.Keyword &&
						    item.ChildNodes[0].NodeKey == "pict")
						{
							list.Add(item);
						}
						else
						{
							queue.Enqueue(item);
						}
					}
				}

				List<string> list2 = new List<string>();
				foreach (RtfTreeNode item2 in list)
				{
					for (int i = 0; i < item2.ChildNodes.Count; i++)
					{
						if (item2.ChildNodes[i].NodeType == RtfNodeType.Text)
						{
							// The position of each picture's text in list2 becomes the number of
							// its image file.
							list2.Add(item2.ChildNodes[i].Text);
							item2.RemoveChild(i);
						}
					}
				}

				// Images are exported only when both names are given.
				if (originalFileName != null && directory != null)
				{
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}

					string path = Path.Combine(directory, originalFileName) + "_";
					for (int num = 0; num < list2.Count; num++)
					{
						// For directory "out" and name "t1", this writes out\t1_0.png,
						// out\t1_1.png and so on.
						File.WriteAllBytes(path + num + ".png", ImageUtils.B16StringToBytes(list2[num]));
					}
				}
			}

			// A null name is replaced by the input file's folder or base name, because Path.Combine
			// rejects null. The output is out\t1_imageRemoved.rtf.
			string text = Path.Combine(directory ?? Path.GetDirectoryName(Path.GetFullPath(inputFile)),
				originalFileName ?? Path.GetFileNameWithoutExtension(inputFile)) + FileWithRemovedImagesSuffix;
			rtfTree.SaveRtf(text);
			return text;
		}

		/// <summary>
		/// Returns the removed size keywords with their parameters in document order. If either
		/// name is null, nothing is written and the list is empty.
		/// </summary>
		public static List<Pair<string, int>> StripSizes(string inputFile, string directory, string originalFileName)
		{
			List<Pair<string, int>> list = new List<Pair<string, int>>();
			if (originalFileName == null || directory == null)
			{
				return list;
			}

			string path = Path.Combine(directory, originalFileName);
			RtfTree rtfTree = new RtfTree();
			rtfTree.LoadRtfFile(inputFile);
			if (rtfTree.RootNode != null && rtfTree.RootNode.FirstChild != null)
			{
				List<RtfTreeNode> list2 = new List<RtfTreeNode>();
				Stack<RtfTreeNode> stack = new Stack<RtfTreeNode>();
				stack.Push(rtfTree.RootNode.FirstChild);
				while (stack.Count > 0)
				{
					RtfTreeNode rtfTreeNode = stack.Pop();
					if (rtfTreeNode.NodeType == RtfNodeType.Keyword && rtfTreeNode.NodeKey == "pich" ||
					    rtfTreeNode.NodeKey == "picw" || rtfTreeNode.NodeKey == "absh" ||
					    rtfTreeNode.NodeKey == "absw" || rtfTreeNode.NodeKey == "posx" ||
					    rtfTreeNode.NodeKey == "posy" || rtfTreeNode.NodeKey == "picwgoal" ||
					    rtfTreeNode.NodeKey == "pichgoal")
					{
						list2.Add(rtfTreeNode);
					}

					if (rtfTreeNode.ChildNodes == null || rtfTreeNode.ChildNodes.Count == 0)
					{
						continue;
					}

					// Children are pushed in reverse, so they are popped in document order.
					foreach (RtfTreeNode item in rtfTreeNode.ChildNodes.Cast<RtfTreeNode>().Reverse())
					{
						stack.Push(item);
					}
				}

				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				// Each line has the form "key: value", for example "picwgoal: 1440".
				using (TextWriter textWriter = File.CreateText(path + "_sizes.txt"))
				{
					foreach (RtfTreeNode item2 in list2)
					{
						list.Add(new Pair<string, int>(item2.NodeKey, item2.Parameter));
						textWriter.WriteLine($"{item2.NodeKey}: {item2.Parameter}");
						// Nodes are removed only after the walk, so the traversal is not
						// disturbed.
						item2.ParentNode.RemoveChild(item2);
					}
				}
			}

			// Written as out\t1_sizesRemoved.rtf even when no sizes were found.
			rtfTree.SaveRtf(Path.Combine(directory, originalFileName + "_sizesRemoved.rtf"));
			return list;
		}
	}
}
