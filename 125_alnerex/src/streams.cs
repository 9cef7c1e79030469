/*
 * Output sinks that each return the string they write: to the console, to trace listeners, or
 * appended to a file. FileStream picks its file when constructed: it deletes the given path, or,
 * if that fails and the file still exists, tries path.1, path.2 and so on. Each path string maps
 * to one mutex in a shared table guarded by s_map_mutex. Each write takes that mutex, opens the
 * file for appending, writes and closes it.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.IO;
namespace alnerex {

[Serializable]

  public class ConsoleStream : Stream {
    
    public ConsoleStream() { }

    public override string Write(string s) {
      Console.Write(s);
      return s;
    }

    public override string WriteLine(string s) {
      Console.WriteLine(s);
      return s;
    }
  }

[Serializable]

  public class DebugStream : Stream {

    public DebugStream() { }

    public override string Write(string s) {
      Trace.Write(s);
      return s;
    }

    public override string WriteLine(string s) {
      Trace.WriteLine(s);
      return s;
    }
  }

[Serializable]

  public class FileStream : Stream {

    private string m_file;
    /// <summary>
    /// Keyed by the exact path string, so two spellings of the same file get different mutexes.
    /// </summary>
    private static Dictionary<string,utl_mgd.SafeMutex> s_mutex_map=new Dictionary<string,utl_mgd.SafeMutex>();
    private static utl_mgd.SafeMutex s_map_mutex = new utl_mgd.SafeMutex("FileStream");
    private utl_mgd.SafeMutex m_mutex;

    private static utl_mgd.SafeMutex GetMutex(string path) {
      s_map_mutex.WaitOne();
      try {
	if (s_mutex_map.ContainsKey(path)) { return s_mutex_map[path]; }
	utl_mgd.SafeMutex mutex = new utl_mgd.SafeMutex(path, 1);
	s_mutex_map[path] = mutex;
	return mutex;
      } finally {
	s_map_mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Any exception from the delete gives false; deleting a file that does not exist succeeds, so
    /// a new path is used as it is.
    /// </summary>
    static bool TryDelete(string f) {
      utl_mgd.SafeMutex mutex = GetMutex(f);
      mutex.WaitOne();
      try {
	File.Delete(f);
	return true;
      } catch (System.Exception) {
      } finally {
	mutex.ReleaseMutex();
      }
      return false;
    }
	
    public FileStream(string f) {
      string n = f;
      int i = 0;
      // Example: if "out" cannot be deleted, "out.1" is tried next, then "out.2", until one is
      // deleted or does not exist.
      if (!TryDelete(f) && File.Exists(f)) {
	do {
	  i += 1;
	  n = f + "." + i;
	} while (!TryDelete(n) && File.Exists(n));
      }
      m_file = n;
      m_mutex = GetMutex(n);
    }

    public override string Write(string s) {
      try {
	m_mutex.WaitOne();
	StreamWriter sw = File.AppendText(m_file);
	sw.Write(s);
	sw.Close();
	return s;
      } finally {
	m_mutex.ReleaseMutex();
      }
    }

    public override string WriteLine(string s) {
      try {
	m_mutex.WaitOne();
	StreamWriter sw = File.AppendText(m_file);
	sw.WriteLine(s);
	sw.Close();
	return s;
      } finally {
	m_mutex.ReleaseMutex();
      }
    }
  }
}
