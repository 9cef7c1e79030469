/*
 * Writes a line-based test script for a worksheet session, made of navigation commands, cursor
 * assertions and value assertions, to a numbered log file. A DocumentLogger reserves its file when
 * it is constructed. OpenLog and CloseLog then bracket each batch of writes, and the instance
 * mutex and the writer are held while the outermost open lasts. NavigateTo and VerifyPosition turn
 * node paths from NodeNavigation into go and assert commands, and m_position tracks the current
 * node. OutputValueAssertion reads an evaluation result dictionary and either asserts an error or
 * passes the result to EmitAssertions, which recurses into matrices and builds element locations
 * through AssertionContext.
 */
using Mathcad;
using Mathcad.Automation;
using Lorrevex;
using Mpl.Run;
using MathcadAutomationPrivate;
using utl_mgd;
using Engine;
using Engine.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Engine{
	/// <summary>
	/// Pairs a direction with a repeat count; NavigateTo writes one go command for each entry whose
	/// count is nonzero.
	/// </summary>
	struct DCount {
	    public Direction direction;
	    public int count;
	    public DCount(Direction d, int c) {
		direction = d;
		count = c;
	    }
	}

	public partial class DocumentLogger {
		public DocumentLogger(object nds) {
			m_nodes = nds;
			m_position = -1;
			m_assertion_count = 0;
			m_last_logged_output = -1;
			m_initialized = false;
			m_mutex = new SafeMutex("doclog mutex");

			// The log file name is reserved, and the file is created empty, as soon as the logger
			// exists and before any OpenLog.
			m_file = NewLogfileName();
			GC.KeepAlive(this);
		}

                private static string NewLogfileName() {
		    FileStream s = null;
		    string stat_dir = new string(Module1.mo());
		    string file;

		    s_global_mutex.WaitOne();
		    try {
			do {
			    // The counter is static and is read under the global mutex, so two loggers in one
			    // process never try the same number.
			    int i = s_logfile_count++;
			    string name = "DocumentLog" + i + ".test";

			    file = Path.Combine(stat_dir, name);
			    // When Module1.df is nonzero, an existing file is skipped; otherwise File.Create
			    // below truncates it and the name is reused.
			    if (Module1.df != 0 && File.Exists(file))
				continue;
			    try {
				s = File.Create(file);
				if (s != null) {
				    s.Close();
				    break;
				}
			    }
			    catch (System.Exception) {
				// A name that fails without an existing file points at the directory itself,
				// so no later number can succeed either.
				if (!File.Exists(file))
				    throw;
			    }
			} while (true);
		    }
		    finally {
			s_global_mutex.ReleaseMutex();
		    }
		    return file;
		}

		public void OpenLog() {
			m_mutex.WaitOne();
			// Only the outermost open creates the writer. The mutex taken here stays held until
			// the matching CloseLog brings the count back to zero, while nested opens release
			// their own wait at once.
			if (m_open_count++ > 0) {
				// We were already open - nothing more to do.
  			        m_mutex.ReleaseMutex();
				GC.KeepAlive(this);
				return;
			}
			StreamWriter writer = TryAppend(m_file);
			m_writer = writer;
			// The header is written once per logger, on the first open only, even if the log is
			// closed and reopened later.
			if (!m_initialized) {
				writer.Write("mode auto-eval False\r\n\r\n");
				m_initialized = true;
			}
		}

		public void CloseLog() {
			if (--m_open_count <= 0) {
				if (m_initialized && m_writer != null) {
					m_writer.Close();
				}
				m_writer = null;
				m_mutex.ReleaseMutex();
				GC.KeepAlive(this);
			}
		}

		private static int s_logfile_count = 0;
		private static SafeMutex s_global_mutex = new SafeMutex("doclog global mutex", false);

		public string FixupForOutput(string s) {
			int len = s.Length;
			for (int i = 0; i < len; ++i) {
				// ContractUnicode runs only when some character is above 127; an all-ASCII string
				// comes back as the same instance.
				if (s[i] > 127) {
					string result = FileUtils.ContractUnicode(s);
					GC.KeepAlive(this);
					return result;
				}
			}
			GC.KeepAlive(this);
			return s;
		}

		public void Output(string s) {
		        // Every write clears the duplicate marker, so SetLastLogged suppresses a repeat
		        // only when nothing has been written after it.
		        m_last_logged_output = -1;
			m_writer.Write(FixupForOutput(s));
			GC.KeepAlive(this);
		}

		public void OutputLine(string s) {
		        m_last_logged_output = -1;
			m_writer.Write(FixupForOutput(s));
			m_writer.Write("\r\n");
			GC.KeepAlive(this);
		}

		public void VerifyPosition(int h) {
			if (h == -1) {
				return;
			    }

			// For a list [root with parent -1 and child_no 0, node with child_no 2], the two
			// passes write assert cursor = 2, go up, assert cursor = 0, then go child, go next 2,
			// which leaves the cursor where it began.
			List<PathComponent> l = NodeNavigation.NodePath(m_nodes, h);

			l.Reverse();
			foreach (PathComponent i in l) {
			    Output("assert cursor = " + i.child_no + "\r\n");
			    if (i.parent != -1) {
				Output("go up\r\n");
			    }
			}

			l.Reverse();
			foreach (PathComponent i in l) {
			    if (i.parent != -1) {
				Output("go child\r\n");
				int child_no = i.child_no;
				if (child_no != 0) {
				    Output("go next " + child_no + "\r\n");
				}
			    }
			}
			GC.KeepAlive(this);
		}

		public void NavigateTo(int h) {
		    foreach (DCount dc in NodeNavigation.NavigateTo(m_nodes, m_position, h)) {
			int count = dc.count;
			if (count > 0) {
			    switch (dc.direction) {
			    case Direction.up:
				Output("go up");
				break;
			    case Direction.child:
				Output("go child");
				break;
			    case Direction.next:
				Output("go next");
				break;
			    case Direction.back:
				Output("go back");
				break;
			    }
			    // Counts above one are appended, so DCount(next, 3) gives "go next 3" while a
			    // count of 1 gives just "go next".
			    if (count > 1) Output(" " + count);
			    Output("\r\n");
			}
		    }
		    // m_position changes only here and in SetPosition, and SetPosition updates it without
		    // writing anything.
		    m_position = h;
		}

		public int SetPosition(int h) {
		    m_position = h;
		    return h;
		}

	        public int GetPosition() {
		    return m_position;
		}

		// Keeping track of outputs for the benefit of OutputValueAssertion
		// suppressing excess output.
		
		public void SetLastLogged(int fnode) {
		    m_last_logged_output = fnode;
		}

		public bool OutputValueAssertion(int fnode, Object v) {
		    // Check for duplicate output.
		    if (m_last_logged_output == fnode) {
			return false;
		    }

		    if (Module1.di != 1)
			OutputLine("wait .");

		    if (v is IDictionary) {
			    IDictionary dict = v as IDictionary;
			    Object e = dict["%errors"];
			    if (e != null) {
				IList errors = e as IList;
				// Only an AppException at index 0 of a nonempty list counts as an error; anything
				// else under %errors is noted as an unknown format.
				if (errors != null && errors.Count > 0) {
				    var error = errors[0] as AppException;
				    if (error != null) {
					if (Module1.di == 2) {
					    OutputLine("assert errmsg . != \"NO_ERROR\"");
					} else if (Module1.di == 0) {
					    LogErrMsg(error.Message);
					    OutputLine("assert errloc . = " + error.Argument);
					}
					GC.KeepAlive(this);
					return true;
				    }
				}
				OutputLine("# LOG NOTE: unknown error format");
				return true;
			    }
			    Object result = dict["%result"];
			    if (result == null) {
				OutputLine("# LOG NOTE: no %errors or %result found");
				return true;
			    }
			    if (Module1.di == 2) {
				OutputLine("assert errmsg . = \"NO_ERROR\"");
			    } else if (Module1.di == 0) {
				// The result is walked from the root context, whose location is ".".
				AssertionContext c = new AssertionContext(0);
				EmitAssertions(c, result);
			    }
			    GC.KeepAlive(this);
			    return true;
		    }

		    OutputLine("# LOG NOTE: bad value: " + (v == null ? "null" : v.ToString()));
		    GC.KeepAlive(this);
		    return true;
		}

		public void LogErrMsg(String msg) {
		    // Text from the first tab onward is dropped from the key. For "Bad unit\tmore", the
		    // full message is logged as a note and the assertion uses key= "Bad unit".
		    int i = msg.IndexOf('\t');
		    if (i != -1) {
			OutputLine(string.Format("# LOG NOTE: original message: {0}", msg));
			msg = msg.Substring(0, i);
		    }
		    OutputLine(string.Format("assert errmsg . key= \"{0}\"", msg));
		    GC.KeepAlive(this);
		}

		public void LogSetVariable(String name, Object v) {
		    try {
			// A value that cannot be converted to a double is skipped silently, and nothing is
			// written.
			double val = System.Convert.ToDouble(v);
			OutputLine(string.Format("init-for-worksheet {0} {1}", name, val));
			return;
		    }
		    catch (System.Exception) {}
		    GC.KeepAlive(this);
		}

	        public struct AssertionContext {
		    public string loc;
		    public uint level;

		    /// <summary>
		    /// The parent arrives boxed and is cast back, so it must be an AssertionContext. From
		    /// root ".", element (1,2) gets ".@1,2" at level 1, and its element (0,0) gets
		    /// ".@1,2|0,0" at level 2.
		    /// </summary>
		    public AssertionContext(ValueType parent, int i, int j) {
			level = ((AssertionContext)parent).level + 1;
			loc = string.Format("{0}{1}{2},{3}",
					    ((AssertionContext)parent).loc,
					    level == 1 ? "@" : "|",
					    i, j);
		    }

		    /// <summary>
		    /// The argument is unused; this constructor builds the root context at level 0.
		    /// </summary>
		    public AssertionContext(int _ignored) {
			loc = ".";
			level = 0;
		    }

		}

		public void EmitAssertions(ValueType c, Object obj) {
			IValuePrivate v = obj as IValuePrivate;
			if (v == null) {
				OutputLine(String.Format("## LOG NOTE: unknown value: {0}", obj.ToString()));
				GC.KeepAlive(this);
				return;
			}

			Mathcad.Automation.Value value = v as Value;

			// A value whose core is both a UnitSystem and a UnitSystemGroup gets a note instead of
			// an XML assertion.
			if (value != null && (value.Core is UnitSystem)
			    && (value.Core is UnitSystemGroup)) {
				Output(String.Format("## LOG NOTE: {0}: ", ((AssertionContext)c).loc));
				OutputLine(String.Format("No XML for value: {0}", v.ToString()));
				GC.KeepAlive(this);
				return;
			}

			IMatrixValue m = v as IMatrixValue;

			if (m != null) {
			    // The level limit is checked against the matrix's own context. With Module1.dr =
			    // 1, a matrix at level 2 writes the note and none of its elements.
			    if (Module1.dr != 0 && ((AssertionContext)c).level > Module1.dr) {
				OutputLine(string.Format("## {0} {1} exceeded", "DocumentLoggingMaxLevel", Module1.dr));
				return;
			    }
			    // max counts the elements of this matrix only. With Module1.dp = 5 on a 3x3
			    // matrix, elements up to (1,1) are emitted, and the sixth, (1,2), writes the note
			    // and ends the whole matrix.
			    uint max = 0;
			    for (int i = 0; i < m.Rows; ++i) {
				    if (Module1.dm != 0 && (uint)(i + 1) > Module1.dm) {
						OutputLine(String.Format("## {0} {1} exceeded", "DocumentLoggingMaxRows", Module1.dm));
					    break;
				    }
				    for (int j = 0; j < m.Cols; ++j) {
					    if (Module1.dk != 0 && (uint)(j + 1) > Module1.dk) {
							OutputLine(String.Format("## {0} {1} exceeded", "DocumentLoggingMaxCols", Module1.dk));
						    // The column note is written once for each row that reaches the limit.
						    break;
					    }
						if  (Module1.dp != 0 && ++max > Module1.dp) {
							OutputLine(String.Format("## {0} {1} exceeded", "DocumentLoggingMaxElements", Module1.dp));
							return;
						}
					    ValueType context = new AssertionContext(c, i, j);
						Object element = m.GetElement(i, j);
						EmitAssertions(context, element);
					}
				}
				GC.KeepAlive(this);
				return;
			}

			try {
				// The assertion number belongs to the logger and is never reset; if XML throws,
				// the numbered line stays without its assert.
				int i = ++m_assertion_count;
				OutputLine(String.Format("## assertion {0}", i));
				String xml = v.XML(true);
				String loc = ((AssertionContext)c).loc;
				const String pattern = "assert value {0} xml= {1}";
				OutputLine(String.Format(pattern, loc, xml));
			}
			catch (System.Exception) {}
			GC.KeepAlive(this);
		}

		private object m_nodes;

		private string m_file;
		private StreamWriter m_writer = null;
		/// <summary>
		/// -1 means no known node; NavigateTo plans its moves from this value.
		/// </summary>
		private int m_position;
		private int m_assertion_count;
		/// <summary>
		/// -1 means no node is recorded for duplicate suppression.
		/// </summary>
		private int m_last_logged_output;
		/// <summary>
		/// Nesting depth of OpenLog calls; the writer exists only while this is above zero.
		/// </summary>
		private int m_open_count = 0;
		private bool m_initialized = false;
		private SafeMutex m_mutex;
	}
}
