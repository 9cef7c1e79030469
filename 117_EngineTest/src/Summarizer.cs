/*
 * Writes a single HTML report summarizing test-script results, then prints the report's full path
 * to the given console. ShowOverview collects each script's document status, splits the statuses
 * found into required and optional groups, and builds one table: a header, one row per script, and
 * then per-status totals, subtotals and an optional grand total. After the table it writes a
 * metadata table and a list of disabled scripts. Every helper writes straight into the same
 * StreamWriter, so the calls must run in the order ShowOverview makes them. All counts come from
 * the Statistics object given to the constructor. Both the column order and the required/optional
 * split come from the same status lists, so every row lines up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Engine.Command;
using Engine.Misc;

namespace Engine.Test
{
	/// <summary>
	/// Holds no state besides the Statistics it was built with and the settings used to split file
	/// names, so one instance can write the report again after the statistics change.
	/// </summary>
	public class Summarizer
	{
		/// <summary>
		/// Source of the script list and of the per-status CategorizedStatistics; assigned only by
		/// the constructor.
		/// </summary>
		private Statistics      m_Statistics;

		/// <summary>
		/// The three GetStats overloads pass straight through to the shared Statistics, so the
		/// report reads the same per-status objects that were filled in during the run.
		/// </summary>
		public CategorizedStatistics GetStats(DocumentStatusName status, bool required, bool create)
		{
			return m_Statistics.GetStats(status, required, create);
		}
		
		public CategorizedStatistics GetStats(DocumentStatusName status)
		{
			return m_Statistics.GetStats(status);
		}

		public CategorizedStatistics GetStats(TestScript script, bool required)
		{
			return m_Statistics.GetStats(script, required);
		}

		/// <summary>
		/// Names shorter than this many characters are not split; longer ones are cut into pieces
		/// stepped back from the end (see FindFilenameBreakForHTML).
		/// </summary>
		private int      FilenameBreakMaxThreshold = 40;
		/// <summary>
		/// A split that would leave fewer than this many characters before it is dropped, so the
		/// first piece is never tiny.
		/// </summary>
		private int      FilenameBreakMinThreshold = 10;
		private char[]   FilenameBreakChars        = new char[] { '-', ' ', '.' };

		public Summarizer(Statistics statistics)
		{
			m_Statistics = statistics;
		}

		/// <summary>
		/// Builds the whole report in one pass: it gathers statuses, sorts them into groups, works
		/// out the output path, writes the head and CSS, then the results table, metadata and
		/// disabled list, and closes the file. The version string appears in the heading and in the
		/// metadata.
		/// </summary>
		public void ShowOverview(string version, TextWriter console)
		{
			HashSet<DocumentStatusName> statuses = new HashSet<DocumentStatusName>();
			List<TestScript>            disabled = new List<TestScript>();

			// Gather document status names
			foreach (TestScript script in m_Statistics.TestScripts)
			{
				// A status becomes a column only if some script with that status reported at least
				// one command error, assertion failure or assertion pass; statuses whose scripts
				// all reported zero get no column.
				if (script.CommandsFailed    !=0 ||
					script.AssertionsFailed  !=0 ||
					script.AssertionsPassed  !=0)
				{
					statuses.Add(script.DocumentStatus);
				}
				// Disabled scripts are collected whether or not they reported counts, for the
				// separate disabled table written after the metadata.
				if (script.Disabled)
				{
					disabled.Add(script);
				}
			}

			// Build labels (based on statuses found), and sort the legal DocumentStatusNames based on what we found
			List<DocumentStatusName> required = new List<DocumentStatusName>();
			List<DocumentStatusName> optional = new List<DocumentStatusName>();

			List<DocumentStatusName> all_status_values = new List<DocumentStatusName>();

			List<string>             required_status_names = new List<string>();
			List<string>             optional_status_names = new List<string>();
			List<string>             all_status_names      = new List<string>();

			// The columns list every enum value once, in descending order of the enum's
			// comparison, filtered to the statuses actually seen.
			Type enumtype = typeof(DocumentStatusName);
			List<DocumentStatusName> sortedValues  = new List<DocumentStatusName>();
			foreach (DocumentStatusName val in Enum.GetValues(enumtype))
			{
				sortedValues.Add(val);
			}
			// The negated CompareTo reverses the default ascending order; for example, values 0,
			// 1, 2 become 2, 1, 0.
			sortedValues.Sort(delegate(DocumentStatusName status1, DocumentStatusName status2) { return -status1.CompareTo(status2); });

			foreach (DocumentStatusName val in sortedValues)
			{
				string name = val.ToString();
				if (statuses.Contains(val))
				{
					// The group comes from each status's own Required flag. A status lands in
					// exactly one of the two lists, and its name and value are added at the same
					// index so the two lists stay paired.
					if (GetStats(val).Required)
					{
						required_status_names.Add(name);
						required.Add(val);
					}
					else
					{
						optional_status_names.Add(name);
						optional.Add(val);
					}
				}
			}

			// Compute grand totals, and concatenate sorted values together
			CategorizedStatistics req_tests = new CategorizedStatistics("Required", true);
			CategorizedStatistics opt_tests = new CategorizedStatistics("Optional", false);

			// req_tests and opt_tests add up every category in their group; they feed the
			// pass/fail verdict, the subtotals and the grand total.
			required.ForEach (delegate(DocumentStatusName val) { req_tests.Add(GetStats(val)); }  );
			optional.ForEach (delegate(DocumentStatusName val) { opt_tests.Add(GetStats(val)); }  );

			// Required entries are added first, then optional. Columns 0..required.Count-1 are
			// therefore required, which the per-script loop relies on when it compares against
			// tally.
			required_status_names.ForEach(delegate(string name) { all_status_names.Add(name);  } );
			optional_status_names.ForEach(delegate(string name) { all_status_names.Add(name);  } );
			required             .ForEach(delegate(DocumentStatusName val) { all_status_values.Add(val); } );
			optional             .ForEach(delegate(DocumentStatusName val) { all_status_values.Add(val); } );

			// Produce HTML document

			bool   require_optional      = required_status_names.Count > 0;
			bool   allow_optional        = optional_status_names.Count > 0;
			// A grand total is written only when both groups exist; with one group, that group's
			// subtotal already is the total.
			bool   show_grand_total      = require_optional && allow_optional;

			string overview_filename     = CommandKernel.OverviewName;
			string overview_filepath     = CommandKernel.OverviewPath;
			string overview_extension    = "html";

			// The extension is split at the last dot: "results.v2.htm" gives name "results.v2" and
			// extension "htm". A name with no dot keeps the whole name and gets "html".
			int    i                     = overview_filename.LastIndexOf('.');
			if (i>=0)
			{
				 overview_extension     = overview_filename.Substring(i+1);
				 overview_filename      = overview_filename.Substring(0,i);
			}

			// With subdirectories the name stays plain. Otherwise a non-empty ExecutionUID goes
			// between name and extension ("overview.UID.html"), so separate runs do not overwrite
			// each other's report.
			if (CommandKernel.OverviewSubdirs)
			{
				 overview_filename      = String.Format("{0}.{1}"      , overview_filename, overview_extension);
			}
			else if (CommandKernel.ExecutionUID!="")
			{
				 overview_filename      = String.Format("{0}.{1}.{2}"  , overview_filename, CommandKernel.ExecutionUID, overview_extension);
			}
			else
			{
				 overview_filename      = String.Format("{0}.{1}"      , overview_filename     , overview_extension);
			}

			// An empty path means the current directory, so a directory is created only for a
			// non-empty path that does not exist yet.
			if (overview_filepath!="" && ! Directory.Exists(overview_filepath))
			{
				Directory.CreateDirectory(overview_filepath);
			}

			// Path.Combine with an empty directory gives just the file name, and GetFullPath then
			// resolves it against the current directory; the full path is what the console message
			// prints.
			string      overview_fullpath  = Path.GetFullPath(Path.Combine(overview_filepath,overview_filename));
			// FileMode.Create replaces any existing report at this path. Only Close at the end
			// releases the file, so an exception in between leaves it open.
			StreamWriter overview          = new StreamWriter(File.Open(overview_fullpath, FileMode.Create, FileAccess.Write, FileShare.Write));

			overview.WriteLine("<html>");
			overview.WriteLine("<head>");
			overview.WriteLine(" <title>mcengtest overview</title>");
			overview.WriteLine(" <style language=\"css\" content=\"text/css\"><!--");
			// The class names in this stylesheet are the ones the table code below writes:
			// req/opt/plain prefixes on err/fail/pass cells, tally0/tally1 row banding, and the
			// *_filename status classes for script links.
			overview.WriteLine(@"

   /* Position independent, mostly used with span */

   .tests_passed { color: green; }
   .tests_failed { color: red; }

   .subtotal, 
   .total     { font-weight: bold; }

   /* General settings */
   
   table,tr,th { border: 1pt solid black; }

   /* Headings */

   th.totals       { font-style: italic; font-weight: normal; background: white;   color: black; vertical-align: top;    text-align: right; padding-right: 0.25in;   }
   th.name_heading { font-style: italic; font-weight: bold;   background: #dddddd; color: black; vertical-align: bottom; text-align: left;  padding-left: 4pt; padding-bottom: 4pt;  }
   th.required     { color: blue; }
   th.optional     { color: gray; }
   th.req_total    { color: white; background: blue;  }
   th.opt_total    { color: white; background: gray;  }
   th.all_total    { color: white; background: black; }

   th.req_total a { color: white; text-decoration: none; }
   th.opt_total a { color: white; text-decoration: none; }
   th.all_total a { color: white; text-decoration: none; }

   th.req_filler { background: blue;  }
   th.opt_filler { background: gray;  }
   th.all_filler { background: black; }

   th.reqerr,  th.opterr,  th.err, 
   th.reqfail, th.optfail, th.fail, 
   th.reqpass, th.optpass, th.pass  { min-width: 3em; text-align: center; }

   th.opterr, th.optfail, th.optpass { color: black; } /* Err, Fail, Pass headings (optional) */
   th.reqerr, th.reqfail, th.reqpass { color: blue;  } /* Err, Fail, Pass headings (required) */
 
   /* Data cells, some taken from containing rows. */

   tr.total_tally td { border-top: 1pt solid black; font-family: courier new,courier,monospace,fixed; }
   tr.tally       td { font-family: courier new,courier,monospace,fixed; }
   tr.tally0      td { font-family: courier new,courier,monospace,fixed; }
   tr.tally1      td { font-family: courier new,courier,monospace,fixed; background: #eeeeee; } /* lighter gray */

   td.reqerr,  td.opterr,  td.err   { background: #ffeeee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }
   td.reqfail, td.optfail, td.fail  { background: #ffeeee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }
   td.reqpass, td.optpass, td.pass  { background: #eeffee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }

   tr.tally1 td.reqerr,  tr.tally1 td.opterr,  tr.tally1 td.err  { background: #eedddd; } /* darker pink  */
   tr.tally1 td.reqfail, tr.tally1 td.optfail, tr.tally1 td.fail { background: #eedddd; } /* darker pink  */
   tr.tally1 td.reqpass, tr.tally1 td.optpass, tr.tally1 td.pass { background: #ddeedd; } /* darker green */

   tr.tally0 td.disabled_passed_filename, 
   tr.tally0 td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0 td.passed_filename            { background: #a7efa3; } /* lighter green     */
   tr.tally0 td.hurried_filename           { background: #ecedda; } /* lighter goldenrod */
   tr.tally0 td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0 td.failed_opt_filename        { background: #f5e3f3; } /* very light rose   */

   tr.tally1 td.disabled_passed_filename, 
   tr.tally1 td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1 td.passed_filename            { background: #95d692; } /* darker green     */
   tr.tally1 td.hurried_filename           { background: #ecedca; } /* darker goldenrod */
   tr.tally1 td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1 td.failed_opt_filename        { background: #f5e3f3; } /* very light rose  */

   tr.tally0c td.disabled_passed_filename, 
   tr.tally0c td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0c td.passed_filename            { background: #a7efa3; } /* lighter green     */
   tr.tally0c td.hurried_filename           { background: #e1d2b7; } /* lighter tan       */
   tr.tally0c td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0c td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1c td.disabled_passed_filename, 
   tr.tally1c td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1c td.passed_filename            { background: #95d692; } /* darker green     */
   tr.tally1c td.hurried_filename           { background: #c8baa2; } /* darker tan       */
   tr.tally1c td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1c td.failed_opt_filename        { background: #dddddd; } /* darker gray      */

   tr.tally0b td.disabled_passed_filename, 
   tr.tally0b td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0b td.passed_filename            { background: #98d926; } /* lighter green     */
   tr.tally0b td.hurried_filename           { background: #d6c623; } /* lighter mustard   */
   tr.tally0b td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0b td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1b td.disabled_passed_filename, 
   tr.tally1b td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1b td.passed_filename            { background: #8ac623; } /* darker green     */
   tr.tally1b td.hurried_filename           { background: #c8ba21; } /* darker mustard   */
   tr.tally1b td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1b td.failed_opt_filename        { background: #dddddd; } /* darker gray      */

   tr.tally0a td.disabled_passed_filename, 
   tr.tally0a td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0a td.passed_filename            { background: #ddffdd; } /* lighter green     */
   tr.tally0a td.hurried_filename           { background: #bff0dd; } /* lighter sea green */
   tr.tally0a td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0a td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1a td.disabled_passed_filename, 
   tr.tally1a td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1a td.passed_filename            { background: #cceecc; } /* darker green     */
   tr.tally1a td.hurried_filename           { background: #9ee9cb; } /* darker sea green */
   tr.tally1a td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1a td.failed_opt_filename        { background: #dddddd; } /* darker gray      */


   tr td.filename, 
   tr td.disabled_passed_filename,
   tr td.disabled_failed_filename, 
   tr td.passed_filename, 
   tr td.hurried_filename,
   tr td.failed_req_filename, 
   tr td.failed_opt_filename       { padding-left: 0.30in; text-indent: -0.25in; padding-right: 4pt; padding-bottom: 2pt; padding-top: 2pt; }

   td.opterr, td.optfail, td.optpass { color: black; } /* Err, Fail, Pass data (optional) */
   td.reqerr, td.reqfail, td.reqpass { color: blue;  } /* Err, Fail, Pass data (required) */

   /* Anchors */

   a.disabled_passed { color: black;   }
   a.disabled_failed { color: #aa0000; } /* dark red */

   td.disabled_passed_filename  a { color: black;  }
   td.disabled_failed_filename  a { color: #aa0000; } /* dark red */
   td.passed_filename           a { color: green;   }
   td.hurried_filename          a { color: black;   }
   td.failed_req_filename       a { color: red;     }
   td.failed_opt_filename       a { color: black;   }
   
   /* Metadata */

   table.metatable { margin-top: 0.25in; margin-bottom: 0.25in; }
   th.metatitle { background: #dddddd; padding: 6pt; font-size: 14pt; }
   th.metahead  { background: #ddddbb; padding: 6pt; color: black; border: 1pt solid black; text-align: right; }
   td.metadata  { background: #ffffdd; padding: 6pt; color: black; border: 1pt solid black; }

   /* Special Data */

   table.spectable { margin-top: 0.25in; margin-bottom: 0.25in; }

   th.spectitle    { background: #dddddd; padding: 6pt; font-size: 14pt; }
   th.specsubtitle { background: #eeeeee; padding: 6pt; font-size: 14pt; }
   th.spechead     { background: #ddddbb; padding: 6pt; border: 1pt solid black; color: black; text-align: right; }
   td.specdata     { background: #ffffdd; padding: 6pt; border: 1pt solid black; color: black; }
   td.specfile     { background: #ddddff; border: 1pt solid black; padding-left: 0.30in; text-indent: -0.25in; padding-right: 4pt; font-family: courier new,courier,monospace,fixed; }

   td.specerr, 
   td.specfail, 
   td.specpass     { border: 1pt solid black; padding: 6pt; color: black; text-align: right; font-family: courier new,courier,monospace,fixed; }

   th.spectitle a,
   th.specsubtitle a,
   th.spechead a      { color: black; text-decoration: none; }

   td.specerr  { background: #ffeeee; } /* pinkish  */
   td.specfail { background: #ffeeee; } /* pinkish  */
   td.specpass { background: #eeffee; } /* greenish */

   /* Footnotes */

   td.footnote_def      { background: #ffffdd; padding: 4pt; }

   ");
			overview.WriteLine("   -->");
			overview.WriteLine(" </style>");
			overview.WriteLine("</head>");
			overview.WriteLine("<body>");

			// Only required results decide PASSED: optional errors or failures never turn the
			// heading red, while a crash always does.
			bool success_level = !m_Statistics.Crashed && req_tests.CommandsFailed+req_tests.AssertionsFailed==0;

			overview.WriteLine("<h1>IEngine {0} test results: <span class=\"{1}\">{2}</span></h1>", version, success_level?"tests_passed":"tests_failed", success_level?"PASSED":"FAILED");

			// With zero scripts the results table and the disabled list are skipped, but the
			// heading, the crash notice and the metadata are still written.
			bool any_tests = true;

			if (m_Statistics.TestScripts.Count==0)
			{
				overview.WriteLine("<p>No test scripts.</p>");
				any_tests = false;
			}

			// The crash notice is independent of any_tests, so it appears even when no scripts
			// were recorded.
			if (m_Statistics.Crashed)
			{
				overview.WriteLine("<table style=\"width: 5.0in; margin: 0.5in; border: 3pt solid red; \"><tr><td style=\"font-size: 14pt; font-weight: bold; color: red; background: #ffdddd; \">");
				overview.WriteLine("<p>A serious problem ocurred that stopped testing prematurely, so this report may be incomplete, ill-formed, or otherwise misleading.</p>");
				overview.WriteLine("</td></tr></table>");
			}

			if (any_tests)
			{
				overview.WriteLine("<table style=\"border: 1pt solid black;\">");
				overview.WriteLine(" <tr>");
				// TEST NAME spans the three header rows: group headings, status names, and
				// Err/Fail/Pass labels.
				overview.WriteLine("  <th class=\"name_heading\" rowspan=\"3\">TEST NAME</th>");

				// bFootnote is true only here, so the hurrying reference mark is attached in the
				// top header row and not in the subtotal block.
				ShowScriptRequiredOptional(overview, true, 1,
					require_optional, required_status_names,
					allow_optional, optional_status_names);

				overview.WriteLine(" </tr>");
				overview.WriteLine(" <tr>");
				ShowScriptTableCategories(overview, required_status_names, required, req_tests, optional_status_names, optional, opt_tests);
				overview.WriteLine(" </tr>");
				overview.WriteLine(" <tr class=\"tally\">");
				// Each status column is a group of three cells. Labels are written for the
				// required count first and then the optional count, matching the order of
				// all_status_values.
				ShowCategoryBreakdownLabels(overview, "req", required.Count);
				ShowCategoryBreakdownLabels(overview, "opt", optional.Count);
				overview.WriteLine(" </tr>");

				// tally is the number of leading columns that belong to the required group.
				int counter = 0;
				int tally   = required_status_names.Count;
				foreach (TestScript script in m_Statistics.TestScripts)
				{
					// (counter/2)%2 bands rows in pairs: scripts 0 and 1 get tally0, 2 and 3 get
					// tally1, 4 and 5 get tally0 again.
					overview.WriteLine(" <tr class=\"tally{0}\">", (counter/2)%2);

					// The index is -1 when the script's status has no column (all its counts were
					// zero), and then every cell in its row shows "-".
					int script_status_index       = all_status_values.IndexOf(script.DocumentStatus);
					bool script_status_is_required = required.IndexOf(script.DocumentStatus)>=0;

					// Checks go in order: hurried before disabled, disabled before passed, and a
					// failure is coloured by whether its status is in the required group.
					string script_status_catetory  = script.Hurried   ? "hurried_filename" :
													 script.Disabled  ? (script.Passed ? "disabled_passed_filename" : "disabled_failed_filename") :
													 script.Passed    ? "passed_filename" :
													 script_status_is_required ? "failed_req_filename" : "failed_opt_filename";

					overview.WriteLine("  <td class=\"{0}\"><a href=\"{1}\">{2}</a></td>", script_status_catetory, CommandKernel.ToVirtualFilename(script.FileName), PrettyTestFile(script.FileName));

					// A script's counts go only in the three cells of its own status column; every
					// other column gets 0, which intOrHyphen shows as "-".
					for (int j = 0;j<all_status_values.Count;j++)
					{
						overview.WriteLine("  <td class=\"{0}err\">{1}</td><td class=\"{2}fail\">{3}</td><td class=\"{4}pass\">{5}</td>", 
							j<tally?"req":"opt",
							intOrHyphen((j==script_status_index)?script.CommandsFailed:0),
							j<tally?"req":"opt",
							intOrHyphen((j==script_status_index)?script.AssertionsFailed:0),
							j<tally?"req":"opt",
							intOrHyphen((j==script_status_index)?script.AssertionsPassed:0)
							);
					}
					overview.WriteLine(" </tr>");
					
					counter ++;
				}

				overview.WriteLine(" <tr class=\"total_tally\">");
				// With a grand total the rowspan of 9 covers one value row, one label row, one
				// status-name row, three subtotal rows and three grand-total rows.
				overview.WriteLine("  <th class=\"totals\" rowspan=\"{0}\">TOTALS</td>", show_grand_total ? 9 : 7);

				// Per-status totals are read from Statistics rather than summed from the rows
				// above, in the same required-then-optional order as the header.
				ShowCategoryBreakdownValues(overview, required, optional);

				overview.WriteLine(" </tr>");
				overview.WriteLine(" <tr class=\"tally\">");
				ShowCategoryBreakdownLabels(overview, "req", required.Count);
				ShowCategoryBreakdownLabels(overview, "opt", optional.Count);
				overview.WriteLine(" </tr>");

				overview.WriteLine(" <tr>");
				ShowScriptTableCategories(overview, required_status_names, required, req_tests, optional_status_names, optional, opt_tests);
				overview.WriteLine(" </tr>");

				ShowScriptTableSubTotals(overview,
					require_optional, required_status_names, req_tests,
					allow_optional,   optional_status_names, opt_tests);

				if (show_grand_total)
				{
					ShowScriptTableGrandTotal(overview,
						required_status_names, req_tests,
						optional_status_names, opt_tests);
				}

				// The definition row is written only when hurrying was seen, which is also when
				// the header call above created the "hurrying" footnote that is looked up here by
				// the same name. Its colspan of three cells per status plus one spans the full
				// table width.
				if (m_Statistics.HurryingSeen)
				{
					overview.WriteLine("<tr>");
					overview.WriteLine(" <td class=\"footnote_def\" colspan=\"{0}\">", all_status_names.Count*3+1);
					overview.WriteLine("  {0}",Footnote.LookupFootnote("hurrying").Def);
					overview.WriteLine(" </td>");
					overview.WriteLine("</tr>");
				}

				overview.WriteLine("</table>");
			}

			// Metadata is always written, even with no test scripts, using the run time string
			// from CommandKernel.
			ShowTestMetaData(overview, version, CommandKernel.ExecutionTimeString);

			if (any_tests)
			{
				ShowDisabledFiles(overview, disabled);
			}

			overview.WriteLine("</body>");
			overview.WriteLine("</html>");
			overview.Close();

			// The console only gets the path; the report content goes to the file alone.
			console.WriteLine("Overview written to {0}.", overview_fullpath);
		}

		/// <summary>
		/// Puts a delimiter in front of every item and then drops the leading one: ["a","b"] spaced
		/// builds ", a, b" and returns "a, b". An empty list leaves the builder shorter than the
		/// delimiter and returns "".
		/// </summary>
		private string StringList(List<string> strings, bool bSpaced)
		{
			System.Text.StringBuilder list_builder = new System.Text.StringBuilder();
			string                    delim        = bSpaced ? ", " : ",";

			foreach (string val in strings)
			{
				list_builder.AppendFormat("{0}{1}", delim, val);
			}
			if (list_builder.Length < delim.Length)
			{
				return "";
			}
			return list_builder.ToString(delim.Length, list_builder.Length-delim.Length);
		}

		/// <summary>
		/// Only the file's own name is shown: the directory is removed here and the extension in
		/// BreakFilenameForHTML.
		/// </summary>
		private string PrettyTestFile(string filename)
		{
			return BreakFilenameForHTML(Path.GetFileName(filename));
		}

		/// <summary>
		/// Writes nothing for an empty list. Otherwise it writes a seven-column table: script, how
		/// and why it was disabled, the tags that enable it, and its three counts.
		/// </summary>
		private void ShowDisabledFiles(StreamWriter writer, List<TestScript> disabledScripts)
		{
			if (disabledScripts.Count>0)
			{
				// The second argument ties this footnote's visibility to DisabledScriptAction
				// being Optional, and its Ref is added to the title; the definition row below is
				// written only when it is visible.
				Footnote disabled_optional = new Footnote("disabledOptional", CommandKernel.DisabledScriptAction==IgnorableActionName.Optional, "Treated as Optional because DisabledAction was Optional." );

				writer.WriteLine("<table class=\"spectable\">");
				// The title adds "s" unless there is exactly one disabled script.
				writer.WriteLine("<tr><th colspan=\"7\" class=\"spectitle\">Disabled Script{0}{1}</th></tr>", disabledScripts.Count==1?"":"s", disabled_optional.Ref);
				writer.WriteLine("<tr>");
				writer.WriteLine(" <th class=\"specsubtitle\">Script</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Disabled How</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Reason Disabled</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Tags To Enable</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Err</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Fail</th>");
				writer.WriteLine(" <th class=\"specsubtitle\">Pass</th>");
				writer.WriteLine("</tr>");

				foreach (TestScript script in disabledScripts)
				{
					writer.WriteLine(" <tr>");
					// The link class reflects only Passed, giving black for disabled-but-passing
					// scripts and dark red otherwise; the href uses the same virtual-file mapping
					// as the main table.
					writer.WriteLine("  <td class=\"specfile\"><a class=\"{0}\" href=\"{1}\">{2}</a></td>", script.Passed ? "disabled_passed" : "disabled_failed", CommandKernel.ToVirtualFilename(script.FileName), PrettyTestFile(script.FileName));
					writer.WriteLine("  <td class=\"specdata\">{0}</td>", StringUtils.Capitalize(script.DisabledKind));
					writer.WriteLine("  <td class=\"specdata\">{0}</td>", StringUtils.Capitalize(script.DisabledReason));
					// Tags are joined with ", "; a script with no tags gets an empty cell.
					writer.WriteLine("  <td class=\"specdata\">{0}</td>", StringList(script.DisabledTags,true));
					writer.WriteLine("  <td class=\"specerr\">{0}</td>", intOrHyphen(script.CommandsFailed));
					writer.WriteLine("  <td class=\"specfail\">{0}</td>", intOrHyphen(script.AssertionsFailed));
					writer.WriteLine("  <td class=\"specpass\">{0}</td>", intOrHyphen(script.AssertionsPassed));
					writer.WriteLine(" </tr>");
				}

				if (disabled_optional.Visible)
				{
					writer.WriteLine("<tr><td class=\"footnote_def\" colspan=\"3\">{0} </td></tr>", disabled_optional.Def);
				}
				writer.WriteLine("</table>");
			}
		}

		/// <summary>
		/// A two-column key/value table. The host, user, architecture and OS values come from
		/// CommandUtils at the moment the report is written, and "Launched From" is the process's
		/// current directory at that time.
		/// </summary>
		private void ShowTestMetaData(StreamWriter writer, string version, string sPrettyTime)
		{
			writer.WriteLine("<table class=\"metatable\">");
			writer.WriteLine("<tr><th colspan=\"2\" class=\"metatitle\">Test Metadata</th></tr>");
			writer.WriteLine("<tr><th class=\"metahead\">IEngine</th>       <td class=\"metadata\">{0}</td></tr>", version);
			writer.WriteLine("<tr><th class=\"metahead\">Required Tests</th><td class=\"metadata\">{0}</td></tr>", VirtualEditor.DefaultLevel);
			writer.WriteLine("<tr><th class=\"metahead\">Date</th>          <td class=\"metadata\">{0}</td></tr>", sPrettyTime);
			writer.WriteLine("<tr><th class=\"metahead\">Host</th>          <td class=\"metadata\"><tt>{0}</tt></td></tr>", CommandUtils.ComputerHostName);
			writer.WriteLine("<tr><th class=\"metahead\">User</th>          <td class=\"metadata\"><tt>{0}</tt></td></tr>", CommandUtils.ComputerUserName);
			writer.WriteLine("<tr><th class=\"metahead\">Architecture</th>  <td class=\"metadata\"><tt>{0}</tt></td></tr>", CommandUtils.ProcessorArchitecture);
			writer.WriteLine("<tr><th class=\"metahead\">OS Version</th>    <td class=\"metadata\">{0}</td></tr>", CommandUtils.OperatingSystemVersionName);
			writer.WriteLine("<tr><th class=\"metahead\">OS Addressing</th> <td class=\"metadata\">{0}</td></tr>", CommandUtils.OperatingSystemAddressType);
			writer.WriteLine("<tr><th class=\"metahead\">Launched As</th>   <td class=\"metadata\">{0}</td></tr>", CommandUtils.OperatingSystemProcessType);
			writer.WriteLine("<tr><th class=\"metahead\">Launched From</th> <td class=\"metadata\"><tt>{0}</tt></td></tr>", Directory.GetCurrentDirectory());
			writer.WriteLine("</table>");
		}

		// Show category breakdown values.

		private void ShowCategoryBreakdownValues(StreamWriter writer, List<DocumentStatusName> req_status_values, List<DocumentStatusName> opt_status_values)
		{
			for (int i = 0;i<req_status_values.Count;i++)
			{
				writer.WriteLine("  <td class=\"reqerr\">{0}</td><td class=\"reqfail\">{1}</td><td class=\"reqpass\">{2}</td>",
					intOrHyphen(GetStats(req_status_values[i]).CommandsFailed),
					intOrHyphen(GetStats(req_status_values[i]).AssertionsFailed),
					intOrHyphen(GetStats(req_status_values[i]).AssertionsPassed));
			}
			for (int i = 0;i<opt_status_values.Count;i++)
			{
				writer.WriteLine("  <td class=\"opterr\">{0}</td><td class=\"optfail\">{1}</td><td class=\"optpass\">{2}</td>",
					intOrHyphen(GetStats(opt_status_values[i]).CommandsFailed),
					intOrHyphen(GetStats(opt_status_values[i]).AssertionsFailed),
					intOrHyphen(GetStats(opt_status_values[i]).AssertionsPassed));
			}
		}

		// Show category breakdown labels.

		private void ShowCategoryBreakdownLabels(StreamWriter writer, string tag, int count)
		{
			// count is a number of status columns, not of cells: a count of 2 writes six th cells.
			// An empty tag gives plain err/fail/pass classes, which the grand total uses.
			for (int i = 0;i<count;i++)
			{

				writer.WriteLine("  <th class=\"{0}err\">Err</th><th class=\"{0}fail\">Fail</th><th class=\"{0}pass\">Pass</th>", tag);
			}
		}

		/// <summary>
		/// Writes one three-column heading per status name. Names and values are indexed together,
		/// which works because ShowOverview filled both lists in the same loop.
		/// </summary>
		private void ShowScriptTableCategories(StreamWriter writer,
			List <string> req_status_names, List <DocumentStatusName> req_status_values, CategorizedStatistics req_tests,
			List <string> opt_status_names, List <DocumentStatusName> opt_status_values, CategorizedStatistics opt_tests)
		{
			for (int i = 0;i<req_status_names.Count;i++)
			{
				CategorizedStatistics stats = GetStats(req_status_values[i]);
				writer.WriteLine("  <th class=\"{0}\" colspan=\"3\">{1}</th>", "required", req_status_names[i]);
			}
			for (int i = 0;i<opt_status_names.Count;i++)
			{
				CategorizedStatistics stats = GetStats(opt_status_values[i]);
				writer.WriteLine("  <th class=\"{0}\" colspan=\"3\">{1}</th>", "optional", opt_status_names[i]);
			}
		}

		/// <summary>
		/// Writes a three-column group heading and a filler that covers the rest of that group's
		/// columns: with 3 required statuses the filler spans (3-1)*3 = 6 columns. A group of one
		/// status needs no filler.
		/// </summary>
		private void ShowScriptRequiredOptional(StreamWriter writer, bool bFootnote, int nRows, bool bShowRequireds, List <string> req_status_names, bool bShowOptionals, List <string> opt_status_names)
		{
			int    req_filler = (req_status_names.Count-1)*3;
			int    opt_filler = (opt_status_names.Count-1)*3;

			string footnote   = "";

			// The hurrying reference is placed on the Optional heading when optional columns
			// exist, and on the Required heading otherwise, so it shows once.
			if (bFootnote && m_Statistics.HurryingSeen)
			{
				footnote   = new Footnote("hurrying","These tests were &ldquo;hurried,&rdquo; so most optional tests were skipped.").Ref;
			}

			if (bShowRequireds)
			{
				writer.WriteLine("  <th class=\"req_total\" colspan=\"3\">Required{0}</th>", bShowOptionals?"":footnote);
				if (req_filler>0)
				{
					// nRows is 1 in the top header and 3 in the subtotal block, so the filler
					// reaches down past the label and value rows below the heading.
					writer.WriteLine("  <th class=\"req_filler\" colspan=\"{0}\" rowspan=\"{1}\">&nbsp;</td>", req_filler, nRows);
				}
			}
			if (bShowOptionals)
			{
				writer.WriteLine("  <th class=\"opt_total\" colspan=\"3\">Optional{0}</th>", footnote);
				if (opt_filler>0)
				{
					writer.WriteLine("  <th class=\"opt_filler\" colspan=\"{0}\" rowspan=\"{1}\">&nbsp;</td>", opt_filler,nRows);
				}
			}
		}

		/// <summary>
		/// Writes exactly one Err/Fail/Pass label group per group shown, lining up under the
		/// three-column Required/Optional headings from ShowScriptRequiredOptional.
		/// </summary>
		private void ShowScriptRequiredOptionalLabels(StreamWriter writer, bool bShowRequireds, List <string> req_status_names, bool bShowOptionals, List <string> opt_status_names)
		{
			int req_filler = (req_status_names.Count-1)*3;
			int opt_filler = (opt_status_names.Count-1)*3;

			if (bShowRequireds)
			{
				ShowCategoryBreakdownLabels(writer,"req",1);
			}
			if (bShowOptionals)
			{
				ShowCategoryBreakdownLabels(writer,"opt",1);
			}
		}

		/// <summary>
		/// Writes three rows: group headings with fillers spanning three rows, labels, then the
		/// summed values in bold. The fillers keep these rows aligned with the per-status columns
		/// above.
		/// </summary>
		private void ShowScriptTableSubTotals(StreamWriter writer,
			bool bShowRequireds, List <string> req_status_names, CategorizedStatistics req_tests,
			bool bShowOptionals, List <string> opt_status_names, CategorizedStatistics opt_tests)
		{
			int req_filler = (req_status_names.Count-1)*3;
			int opt_filler = (opt_status_names.Count-1)*3;

			writer.WriteLine(" <tr>");
			ShowScriptRequiredOptional(writer, false, 3,
				bShowRequireds, req_status_names,
				bShowOptionals, opt_status_names);
			writer.WriteLine(" </tr>");
			writer.WriteLine(" <tr>");

			ShowScriptRequiredOptionalLabels(writer, bShowRequireds, req_status_names,
				bShowOptionals, opt_status_names);

			writer.WriteLine(" </tr>");
			writer.WriteLine(" <tr class=\"tally\">");

			if (bShowRequireds)
			{
				// The subtotal reads the Required* counters of req_tests, the aggregate built in
				// ShowOverview from every required status.
				writer.WriteLine("  <td class=\"reqerr\" ><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredCommandsFailed));
				writer.WriteLine("  <td class=\"reqfail\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredAssertionsFailed));
				writer.WriteLine("  <td class=\"reqpass\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredAssertionsPassed));
			}
			if (bShowOptionals)
			{
				// The optional subtotal reads the Optional* counters of opt_tests in the same way.
				writer.WriteLine("  <td class=\"opterr\" ><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalCommandsFailed));
				writer.WriteLine("  <td class=\"optfail\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalAssertionsFailed));
				writer.WriteLine("  <td class=\"optpass\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalAssertionsPassed));
			}

			writer.WriteLine(" </tr>");
		}

		/// <summary>
		/// Called only when both groups exist. It writes a three-column Grand Total block whose
		/// filler spans every remaining status column: for 2 required and 1 optional, (2+1-1)*3 = 6
		/// columns across its three rows.
		/// </summary>
		private void ShowScriptTableGrandTotal(StreamWriter writer,
			List <string> req_status_names, CategorizedStatistics req_tests,
			List <string> opt_status_names, CategorizedStatistics opt_tests)
		{
			int filler = (req_status_names.Count + opt_status_names.Count - 1)*3;
			writer.WriteLine(" <tr>");
			writer.WriteLine("  <th class=\"all_total\" colspan=\"3\">Grand Total</td>");
			if (filler > 0)
			{
				writer.WriteLine("  <th class=\"all_filler\" colspan=\"{0}\" rowspan=\"3\">&nbsp;</td>", filler);
			}
			writer.WriteLine(" </tr>");
			writer.WriteLine(" <tr class=\"tally\">");
			ShowCategoryBreakdownLabels(writer,"",1);

			writer.WriteLine(" </tr>");
			writer.WriteLine(" <tr class=\"tally\">");
			// Each grand-total cell adds the required and optional aggregates, for example 2
			// required errors + 1 optional error shows 3.
			writer.WriteLine("  <td class=\"err\" ><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.CommandsFailed+opt_tests.CommandsFailed));
			writer.WriteLine("  <td class=\"fail\"><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.AssertionsFailed+opt_tests.AssertionsFailed));
			writer.WriteLine("  <td class=\"pass\"><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.AssertionsPassed+opt_tests.AssertionsPassed));
			writer.WriteLine(" </tr>");
		}

		/// <summary>
		/// Zero shows as "-" so non-zero cells stand out; any other value, negative included, is
		/// printed as a number.
		/// </summary>
		private string intOrHyphen(int n)
		{
			return n==0 ? "-" : n.ToString();
		}

		/// <summary>
		/// Drops the extension and inserts "&lt;br /&gt;" after each piece found by walking back
		/// from the end. For a 50-character name the positions are 50 and then 25; they are popped
		/// as 25, 50, giving name[0..25]&lt;br /&gt;name[25..50]&lt;br /&gt; and an empty tail. An
		/// empty name returns "".
		/// </summary>
		private string BreakFilenameForHTML(string filename)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			Stack<int> stack = new Stack<int>();

			string name = Path.GetFileNameWithoutExtension(filename);

			// Positions are found from the end backward but pushed on a stack, so they pop in
			// ascending order for the left-to-right build.
			int pos = name.Length;
			while (pos>0)
			{
				stack.Push(pos);
				pos = FindFilenameBreakForHTML(name, pos);
			}

			int currpos = 0;
			while (stack.Count>0)
			{
				int breakpos = stack.Pop();
				builder.Append(name.Substring(currpos,breakpos-currpos));
				builder.Append("<br />");
				currpos = breakpos;
			}
			builder.Append(name.Substring(currpos, name.Length - currpos));
			return builder.ToString();
		}

		/// <summary>
		/// Returns 0 to stop when fewer than 40 characters remain; otherwise it steps back
		/// floor((10+40)/2.0) = 25. For 70 characters this gives 70, 45 and 20, then 0, because 20
		/// is below the maximum threshold.
		/// </summary>
		private int FindFilenameBreakForHTML(string filename, int pos)
		{
			if (pos<FilenameBreakMaxThreshold)
			{
				return 0;
			}
			else
			{
				pos -= (int) Math.Floor((FilenameBreakMinThreshold+FilenameBreakMaxThreshold) / 2.0);
			}

			// A step that lands under the minimum threshold gives no break, so the leading piece
			// is never shorter than 10 characters.
			return pos<FilenameBreakMinThreshold ? 0 : pos;
		}
	}
}
