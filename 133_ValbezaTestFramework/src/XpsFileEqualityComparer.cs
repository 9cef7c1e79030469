using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Xps.Packaging;
using System.Xml.Linq;

namespace Valbeza.TestFramework
{
	/// <summary>
	/// This class compares two XPS file paths by their cleaned page XML. The paths themselves are
	/// not compared.
	/// </summary>
	public class XpsFileEqualityComparer : EqualityComparer<string>
	{
		private readonly string _leftArtifactsDir;
		private readonly string _rightArtifactsDir;

		public XpsFileEqualityComparer(string leftArtifactsDir, string rightArtifactsDir)
		{
			_leftArtifactsDir = leftArtifactsDir;
			_rightArtifactsDir = rightArtifactsDir;

			if (DebugTools.DevAssert(Directory.Exists(leftArtifactsDir)).Failed)
			{
				Directory.CreateDirectory(leftArtifactsDir);
			}

			if (DebugTools.DevAssert(Directory.Exists(rightArtifactsDir)).Failed)
			{
				Directory.CreateDirectory(rightArtifactsDir);
			}
		}

		/// <summary>
		///     Determines whether the specified objects are equal.
		/// </summary>
		/// <returns>
		///     true if the specified objects are equal; otherwise, false.
		/// </returns>
		/// <param name="left">The first object of type T to compare.</param>
		/// <param name="right">The second object of type T to compare.</param>
		public override bool Equals(string left, string right)
		{
			// Identical path strings count as equal without opening either package. Otherwise the
			// XPS contents decide.
			return Default.Equals(left, right) || CompareXpsDocuments(left, right);
		}

		/// <summary>
		///     Returns a hash code for the specified object.
		/// </summary>
		/// <returns>
		///     A hash code for the specified object.
		/// </returns>
		/// <param name="obj">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///     The type of <paramref name="obj" /> is a reference type and <paramref name="obj" /> is null.
		/// </exception>
		public override int GetHashCode(string obj)
		{
			return base.GetHashCode();
		}

		private bool CompareXpsDocuments(string leftPath, string rightPath)
		{
			bool areEqual = true;

			using (var lhs = XpsDocHelper.Create(leftPath, _leftArtifactsDir))
			{
				using (var rhs = XpsDocHelper.Create(rightPath, _rightArtifactsDir))
				{
					// This return sits inside both using blocks, so a helper that was created is
					// still disposed.
					if (lhs == null || rhs == null)
					{
						return false;
					}

					ReadOnlyCollection<IXpsFixedDocumentReader> leftDocuments = lhs.FixedDocuments;
					ReadOnlyCollection<IXpsFixedDocumentReader> rightDocuments = rhs.FixedDocuments;
					var docCount = Math.Min(leftDocuments.Count, rightDocuments.Count);

					// A count mismatch already makes the result unequal. The shared prefix is
					// still compared so that artifacts exist for inspection.
					if (leftDocuments.Count != rightDocuments.Count)
					{
						areEqual = false; // can only compare up to the smallest of the two
					}

					var areEqualExceptWhitespace = new XElementEqualityComparer();

					for (int i = 0; i < docCount; ++i)
					{
						// The document number is set before any page of this document is
						// processed, because page processors read it for artifact names.
						lhs.CurrentDocNum = leftDocuments[i].DocumentNumber;
						rhs.CurrentDocNum = rightDocuments[i].DocumentNumber;
						ReadOnlyCollection<IXpsFixedPageReader> leftPages = leftDocuments[i].FixedPages;
						ReadOnlyCollection<IXpsFixedPageReader> rightPages = rightDocuments[i].FixedPages;
						var pageCount = Math.Min(leftPages.Count, rightPages.Count);

						if (leftPages.Count != rightPages.Count)
						{
							areEqual = false; // can only compare up to the smallest of the two
						}

						for (int j = 0; j < pageCount; ++j)
						{
							XDocument leftTransformer = lhs.GetPageProcessedDocument(leftPages[j]);
							XDocument rightTransformer = rhs.GetPageProcessedDocument(rightPages[j]);

							// The result is AND-ed so that one differing page makes the file
							// unequal, yet every remaining page is still processed and its
							// artifacts saved.
							areEqual &= areEqualExceptWhitespace.Equals(leftTransformer.Root, rightTransformer.Root);
						}

						// handle extra left document pages
						if (leftPages.Count > pageCount)
						{
							lhs.CreateArtifactsForPages(leftPages, pageCount);
						}

						// handle extra right document pages
						if (rightPages.Count > pageCount)
						{
							rhs.CreateArtifactsForPages(rightPages, pageCount);
						}

					}

					// handle extra left documents
					if (leftDocuments.Count > docCount)
					{
						lhs.CreateArtifactsForDocuments(leftDocuments, docCount);
					}

					// handle extra right documents
					if (rightDocuments.Count > docCount)
					{
						rhs.CreateArtifactsForDocuments(rightDocuments, docCount);
					}

					return areEqual;
				}
			}
		}

		/// <summary>
		/// Compares files in two directories 
		/// </summary>
		/// <param name="leftDirectory"> baseline files directory</param>
		/// <param name="rightDirectory">target files direcotry</param>
		/// <param name="leftArtifactsRoot"> optional staging location for problem files from leftDirectory</param>
		/// <param name="rightArtifactsRoot">optional staging location for problem file rigthDirectory</param>
		/// <param name="outputFile">diff file</param>
		/// <param name="append"></param>
		/// <returns>number of differences found; -1 for failure</returns>
		public static int CompareXpsInFolders(string leftDirectory, string rightDirectory, string leftArtifactsRoot,
			string rightArtifactsRoot, string outputFile = "CompareXps.log", bool append = false)
		{
			var diffFolder = Path.GetDirectoryName(outputFile);
			// A bare file name has an empty directory part and is written to the working
			// directory.
			if (diffFolder.IsNotEmpty() && !Directory.Exists(diffFolder))
			{
				Directory.CreateDirectory(diffFolder);
			}

			using (var writer = new StreamWriter(outputFile, append))
			{
				return CompareXpsInFolders(leftDirectory, rightDirectory, leftArtifactsRoot, rightArtifactsRoot, writer);
			}
		}

		/// <summary>
		/// Compares files in two directories 
		/// </summary>
		/// <param name="leftDirectory"> baseline files direcotry</param>
		/// <param name="rightDirectory">target files direcotry</param>
		/// <param name="leftArtifactsRoot"> optional staging location for problem files from leftDirectory</param>
		/// <param name="rightArtifactsRoot">optional staging location for problem file rigthDirectory</param>
		/// <param name="output">diff output</param>
		/// <returns>number of differences found; -1 for failure</returns>
		/// <remarks>TextWriter is internal to allow unit tests to pass in a StringWriter.</remarks>
		internal static int CompareXpsInFolders(string leftDirectory, string rightDirectory, string leftArtifactsRoot,
			string rightArtifactsRoot, TextWriter output)
		{
			// Trailing separators are trimmed so that SubtractPaths can always skip exactly one
			// separator after the root.
			string originsFolderPath = leftDirectory.TrimEnd(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
			string baselineFolderPath = rightDirectory.TrimEnd(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

			// A missing input folder is reported as -1, not as a count.
			if (DebugTools.DevAssert(Directory.Exists(originsFolderPath) && Directory.Exists(baselineFolderPath)).Failed)
			{
				return -1;
			}

			var diffCount = 0;
			var leftFileSet = new HashSet<string>(EnumerateXpsFiles(originsFolderPath).ToList(),
				StringComparer.InvariantCultureIgnoreCase);

			foreach (var rightPath in EnumerateXpsFiles(baselineFolderPath))
			{
				var relativeName = SubtractPaths(rightPath, baselineFolderPath);
				var leftPath = Path.Combine(originsFolderPath, relativeName);

				// Removing matched paths leaves only left-only files in the set, which are
				// reported as "-" after this loop. The set ignores case, so "A.xps" and "a.xps"
				// pair up.
				if (leftFileSet.Remove(leftPath))
				{
					// Each pair gets artifact folders that mirror its relative subfolder, so
					// same-named files in different subfolders go to separate folders.
					var leftArtifactsDir = CreateArtifactsSubDirForFolders(leftArtifactsRoot, relativeName);
					var rightArtifactsDir = CreateArtifactsSubDirForFolders(rightArtifactsRoot, relativeName);

					var xpsFileComparer = new XpsFileEqualityComparer(leftArtifactsDir, rightArtifactsDir);

					if (xpsFileComparer.Equals(leftPath, rightPath))
					{
						// Log prefixes: space means equal, "!" means different, "+" means
						// right-only, and "-" means left-only. Every prefix except the space adds
						// one to the count.
						output.WriteLine(@" {0}", relativeName);
					}
					else
					{
						output.WriteLine(@"!{0}", relativeName);
						++diffCount;
					}
				}
				else
				{
					output.WriteLine(@"+{0}", relativeName);
					++diffCount;
				}
			}

			foreach (var leftPath in leftFileSet)
			{
				output.WriteLine(@"-{0}", SubtractPaths(leftPath, originsFolderPath));
				++diffCount;
			}

			return diffCount;
		}

		private static string CreateArtifactsSubDirForFolders(string rootArtifactsDir, string relativeName)
		{
			var relSubDir = Path.GetDirectoryName(relativeName);
			// A name with no directory part maps to the artifacts root itself.
			var artifactsSubDir = Path.Combine(rootArtifactsDir, relSubDir ?? "");
			if (!Directory.Exists(artifactsSubDir))
			{
				Directory.CreateDirectory(artifactsSubDir);
			}

			return artifactsSubDir;
		}

		private static string SubtractPaths(string filePath, string rootDirPath)
		{
			DebugTools.DevAssert(filePath.StartsWith(rootDirPath));
			// The +1 skips the separator after the root. For example, root "C:\out" and file
			// "C:\out\sub\a.xps" give "sub\a.xps".
			return filePath.Substring(rootDirPath.Length + 1);
		}

		private static IEnumerable<string> EnumerateXpsFiles(string leftDirectory)
		{
			return Directory.EnumerateFiles(leftDirectory, "*.xps",
				SearchOption.AllDirectories);
		}
	}
}
