/*
 * Keeps an ordered list of search directories without duplicates and resolves relative file names
 * against them. AddPaths splits a separator-joined list. FindFile returns the first existing match
 * in insertion order, and a rooted name adds its own directory to the list.
 */
using System;
using System.Collections;
using System.IO;

[Serializable]
public class PathCache
{
	private ArrayList m_paths = new ArrayList();

	/// <summary>
	/// Used only as a set of paths already in m_paths; the string keys are compared
	/// case-sensitively.
	/// </summary>
	private Hashtable m_pathset = new Hashtable();

	private string AddPath(string path)
	{
		if (!m_pathset.ContainsKey(path))
		{
			m_paths.Add(path);
			m_pathset[path] = true;
		}
		GC.KeepAlive(this);
		return path;
	}

	private string AddParentDir(string path)
	{
		// Parent is null for a root directory, so a rooted name naming a drive or share root
		// throws here.
		AddPath(new DirectoryInfo(path).Parent.FullName);
		GC.KeepAlive(this);
		return path;
	}

	/// <summary>
	/// With ';' as the separator, "a;b;;c" adds "a", "b", "" and "c"; a trailing separator adds "".
	/// The cache itself is returned so calls can be chained.
	/// </summary>
	public PathCache AddPaths(string s)
	{
		int num = s.IndexOf(Path.PathSeparator);
		if (num != -1)
		{
			do
			{
				AddPath(s.Substring(0, num));
				s = s.Substring(num + 1);
				num = s.IndexOf(Path.PathSeparator);
			}
			while (num != -1);
		}
		AddPath(s);
		return this;
	}

	public string FindFile(string name)
	{
		// A rooted name is returned without checking that it exists, and its directory joins the
		// list for later relative lookups.
		if (Path.IsPathRooted(name))
		{
			GC.KeepAlive(this);
			return AddParentDir(name);
		}
		IEnumerator enumerator = m_paths.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string text = Path.Combine((string)enumerator.Current, name);
				if (File.Exists(text))
				{
					GC.KeepAlive(this);
					return text;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		GC.KeepAlive(this);
		return null;
	}

	public override string ToString()
	{
		// ArrayList.ToString gives the type name, not the stored paths.
		string result = m_paths.ToString();
		GC.KeepAlive(this);
		return result;
	}
}
