/*
 * Accumulates results across test scripts that are run one after another. ExecuteAndSummarize
 * records each script, may copy its file, and runs it, turning skip and error exceptions into
 * console messages. It then calls ShowScriptSummary, which prints a per-script report.
 * ShowScriptSummary adds the script's counts to the overall totals, the required-only totals, a
 * per-status CategorizedStatistics and the lists of problem file names. ShowFinalSummary reads
 * that shared state after the scripts have run and derives optional figures as total minus
 * required. ResultCode reduces the same state to 0 or 1.
 */
using System;
using System.Collections.Generic;
using Engine.Command;
using System.IO;
using Environment = System.Environment;

namespace Engine.Test {
	 // Statistics for testing a specific type of document (e.g., mcengtest).
	 // This handles aggregation of totals, as well as knowing which messages to present
	 // for summaries of various categories of tests
    public class Statistics {
        /// <summary>
        /// total… fields count every summarized script plus script creation failures. required…
        /// fields count only scripts treated as required after the disabled-script downgrade. No
        /// optional fields exist; ShowFinalSummary derives those figures by subtraction.
        /// </summary>
        private int totalScriptsRun = 0;
        private int totalScriptsFailed = 0;
        private int totalAssertionsTested = 0;
        private int totalAssertionsFailed = 0;
        private int totalCommandsExecuted = 0;
        private int totalCommandsFailed = 0;
        private int requiredScriptsRun = 0;
        private int requiredScriptsFailed = 0;
        private int requiredAssertionsTested = 0;
        private int requiredAssertionsFailed = 0;
        private int requiredCommandsExecuted = 0;
        private int requiredCommandsFailed = 0;
        /// <summary>
        /// One entry per document status, created lazily by GetStats when a script of that status
        /// is summarized.
        /// </summary>
        private Dictionary<DocumentStatusName, CategorizedStatistics> m_CategoryData = new Dictionary<DocumentStatusName, CategorizedStatistics>();
        private List<TestScript> m_TestScripts = new List<TestScript>();
        #region mcengtest's categories
        /// <summary>
        /// File names of scripts that had any failure or were aborted, filled at the end of
        /// ShowScriptSummary and printed by ShowFinalSummary.
        /// </summary>
        private List<String> optionalProblemScriptNames = new List<String>();
        private List<String> requiredProblemScriptNames = new List<String>();

        /// <summary>
        /// Set only by NoticeCrash; read by ResultCode and both crash messages in ShowFinalSummary.
        /// </summary>
        private bool m_Crashed;
        /// <summary>
        /// Set when any script signals NotRequiredException; adds a "hurried" line to the final
        /// summary.
        /// </summary>
        private bool m_HurryingSeen = false;

        /// <summary>
        /// Returns the existing entry for status if there is one. Otherwise it creates an entry
        /// only when create is true, named by the enum member's name. The required argument is used
        /// only at creation, so a later call with a different value returns the first instance
        /// unchanged.
        /// </summary>
        public CategorizedStatistics GetStats(DocumentStatusName status, bool required, bool create) {
            CategorizedStatistics stats = m_CategoryData.ContainsKey(status) ? m_CategoryData[status] : null;
            if (stats == null && create) {
                stats = new CategorizedStatistics(Enum.GetName(typeof(DocumentStatusName), status), required);
                m_CategoryData[status] = stats;
            }
            return stats;
        }
        /// <summary>
        /// Lookup only: returns null for a status that no summarized script has had.
        /// </summary>
        public CategorizedStatistics GetStats(DocumentStatusName status) {
            return GetStats(status, false, false);
        }
        /// <summary>
        /// Always creates on first use, taking the required flag from the first script of that
        /// status.
        /// </summary>
        public CategorizedStatistics GetStats(TestScript script, bool required) {
            return GetStats(script.DocumentStatus, required, true);
        }

        /// <summary>
        /// Reads the running command total, so it is 0 until at least one script has been
        /// summarized.
        /// </summary>
        public int MaxItems {
            get { // use # of commands as a measure of workload size.
                return totalCommandsExecuted;
            }
        }

        public bool Crashed {
            get {
                return m_Crashed;
            }
        }

        public bool HurryingSeen {
            get {
                return m_HurryingSeen;
            }
        }
        public List<TestScript> TestScripts {
            get {
                return m_TestScripts;
            }
        }
        #endregion
        /// <summary>
        /// Counts one extra required command failure without a matching executed command. As a
        /// result, ResultCode becomes 1 and the final summary's required command success count
        /// drops by one.
        /// </summary>
        public void NoticeCrash() {
            ++requiredCommandsFailed;
            m_Crashed = true;
        }
        /// <summary>
        /// Each message counts as one run and one failed script in the totals only. Since the
        /// required counters are untouched, ShowFinalSummary counts these scripts as optional
        /// (total minus required). They appear in no category and in no problem list.
        /// </summary>
        public void NoticeScriptCreationFailures(Queue<String> creationFailureMessages, TextWriter console) {
            foreach (String message in creationFailureMessages) {
                DrawSeparator(console);
                console.WriteLine("{0}\nUNABLE TO PROPERLY PROCESS THIS SCRIPT", message);
                ++totalScriptsRun;
                ++totalScriptsFailed;
            }
        }
        /// <summary>
        /// Optional failures never affect the code; for example, 3 failed optional assertions with
        /// no required failure and no crash still give 0.
        /// </summary>
        public int ResultCode {
            get {
                return (requiredCommandsFailed == 0 && requiredAssertionsFailed == 0 && !Crashed) ? 0 : 1;
            }
        }


		/// <summary>
		/// Returns false without side effects unless overview subdirectories are enabled. Otherwise
		/// the destination is the converted file name under OverviewPath, and its directory is
		/// created first. File.Copy is called with overwrite false, so it throws if the destination
		/// already exists; ExecuteAndSummarize catches that and prints it.
		/// </summary>
		public bool MaybeWriteCopy(TestScript script) {
			if (CommandKernel.OverviewSubdirs) {
				String srcName = script.FileName;

				String destName = CommandKernel.ToCopyFilename(srcName);
				destName = Path.Combine(CommandKernel.OverviewPath, destName);

				String destDir = Path.GetDirectoryName(destName);
				if (!Directory.Exists(destDir)) {
					Directory.CreateDirectory(destDir);
				}
				if (VirtualEditor.DefaultDebugMode) {
					script.Kernel.Announce("Copying {0} to {1}", srcName, destName);
				}
				File.Copy(srcName, destName, false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Order matters: the script is recorded in TestScripts before anything can throw, so even
		/// a script whose run or summary throws stays listed.
		/// </summary>
		public void ExecuteAndSummarize(TestScript script, CommandKernel kernel, TextWriter console) {
			// Statistics state tracking
			m_TestScripts.Add(script);

			// Save copy
			String filename = script.FileName;
			// With a null file name there is no copy and no header separator; later messages then
			// print an empty name.
			if (filename != null) {
				try {
					MaybeWriteCopy(script);
				} catch (Exception e) {
					console.WriteLine("ERROR copying file {0}:\n{1}", filename, e);
				}
			
				// Start script
				DrawSeparator(console);
				console.WriteLine("{0}: Performing tests...", filename);
			}

			// Do the script
			try {
				// Each caught exception falls through to the summary, so counts the script
				// recorded before stopping are still added to the statistics.
				script.Execute();
			} catch (DisabledException e) {
				console.WriteLine("{0}: Skipping specially-disabled script because {1}", filename, e.Message);
			} catch (NotRequiredException) {
				console.WriteLine("{0}: Skipping optional tests to save time.", filename);
				// Marks the script and the run so ShowFinalSummary can say that optional scripts
				// were hurried.
				script.Hurried = true;
				m_HurryingSeen = true;
			} catch (Exception e) {
				console.WriteLine("Uncaught error in script {0}:\n{1}", filename, e);
				// Aborted makes ShowScriptSummary count the script as failed even when its failed
				// counters are zero.
				script.Aborted = true;
			}

			// Thrown after execution but before ShowScriptSummary, so the script is in TestScripts
			// yet none of its counts reach the totals.
			if (script.SimulateMcengtestBug) {
				throw new Exception("SIMULATED MCENGTEST BUG");
			}

			ShowScriptSummary(kernel, script, console);
		}
		public void ShowScriptSummary(CommandKernel kernel, TestScript script, TextWriter console) {
			// Grab dang stuff:
			String filename = script.FileName;
			// The four counts are read once here and the same values feed the report and every
			// accumulator below.
			int nAssertionsTested = script.AssertionsTested;
			int nAssertionsFailed = script.AssertionsFailed;
			int nCommandsExecuted = script.CommandsExecuted;
			int nCommandsFailed = script.CommandsFailed;

			// Sanity test

			if (nAssertionsFailed > nAssertionsTested) {
				// Rejecting failed > tested here keeps every succeeded figure printed later
				// non-negative.
				throw new Exception(String.Format("Internal consistency error.  nAssertionsFailed={0} nAssertionsTested={1}",
                    nAssertionsFailed, nAssertionsTested));
			}
			if (nCommandsFailed > nCommandsExecuted) {
				throw new Exception(String.Format("Internal consistency error.  nCommandsFailed={0} nCommandsExecuted={1}",
                    nCommandsFailed, nCommandsExecuted));
			}

			// Get results
			bool isRequired = script.Required;
			// A required script is treated as optional only when it is both disabled and
			// DisabledScriptAction is Optional. From here on, isRequired decides the report
			// wording and which counters receive the counts.
			if (isRequired
				&& script.Disabled
				&& CommandKernel.DisabledScriptAction == IgnorableActionName.Optional) {
				isRequired = false;
				kernel.Announce("\nNOTE: Script was marked Required ({0}) but will be treated as\n Optional because it is disabled and the DisabledAction is 'Optional'.",
					script.DocumentStatus);
			}
			if (kernel.Verbose) {
				console.WriteLine("Document status was {0} ({1})", script.DocumentStatus, isRequired ? "REQUIRED" : "OPTIONAL");
			}

			{ // Local report
				// Success counts are derived, for example 10 commands with 2 failed gives 8 of 10;
				// percentage is applied to the same pair.
				int nCommandsSucceeded = nCommandsExecuted - nCommandsFailed;
				int nAssertionsSucceeded = nAssertionsTested - nAssertionsFailed;
				if (filename != null) {
					console.WriteLine();

					if (nAssertionsFailed == 0 && nCommandsFailed == 0) {
						console.WriteLine("{0}: PASSED", filename);
					} else if (isRequired) {
						console.WriteLine("{0}: Some required tests FAILED.", filename);
					} else {
						console.WriteLine("{0}: Some optional tests failed.", filename);
					}
					console.WriteLine(" Commands:   {0} of {1} ({2}) succeeded.",
						nCommandsSucceeded, nCommandsExecuted, CommandUtils.percentage(nCommandsSucceeded, nCommandsExecuted));
					console.WriteLine(" Assertions: {0} of {1} ({2}) succeeded.",
						nAssertionsSucceeded, nAssertionsTested, CommandUtils.percentage(nAssertionsSucceeded, nAssertionsTested));
				}
			}


			// True when the script had any failed assertion, any failed command, or was aborted.
			// For example, 0 failed assertions, 1 failed command and no abort gives true, so the
			// script counts once as failed.
			bool hasNoFails = nAssertionsFailed > 0 || nCommandsFailed > 0 || script.Aborted;
			totalScriptsRun++;
			totalScriptsFailed += hasNoFails ? 1 : 0;
			totalAssertionsTested += nAssertionsTested;
			totalAssertionsFailed += nAssertionsFailed;
			totalCommandsExecuted += nCommandsExecuted;
			totalCommandsFailed += nCommandsFailed;

			// The category's required flag comes from the first script of that status; this
			// script's isRequired is ignored if the category already exists.
			CategorizedStatistics cs = GetStats(script, isRequired);
			cs.ScriptsRun++;
			cs.ScriptsFailed += hasNoFails ? 1 : 0;
			cs.AssertionsTested += nAssertionsTested;
			cs.AssertionsFailed += nAssertionsFailed;
			cs.CommandsExecuted += nCommandsExecuted;
			cs.CommandsFailed += nCommandsFailed;

			// Only scripts still required after the downgrade above feed these counters, which
			// drive ResultCode and the required half of the final summary.
			if (isRequired) {
				requiredScriptsRun++;
				requiredScriptsFailed += hasNoFails ? 1 : 0;
				requiredAssertionsTested += nAssertionsTested;
				requiredAssertionsFailed += nAssertionsFailed;
				requiredCommandsExecuted += nCommandsExecuted;
				requiredCommandsFailed += nCommandsFailed;
			}

			// Info for global summary
			if (hasNoFails) {
				// Adds the file name as is, including null when the script had none.
				if (script.Required) {
					requiredProblemScriptNames.Add(filename);
				} else {
					optionalProblemScriptNames.Add(filename);
				}
			}
		}

		/// <summary>
		/// Optional figures are total minus required. For example, 10 scripts run with 6 required
		/// gives 4 optional. If 7 scripts succeeded overall and 5 required scripts succeeded, 2
		/// optional scripts succeeded.
		/// </summary>
		public void ShowFinalSummary(String version, TextWriter console) {
            #region Arithmetic
            int totalScriptsSucceeded = totalScriptsRun - totalScriptsFailed;
            int totalCommandsSucceeded = totalCommandsExecuted - totalCommandsFailed;
            int totalAssertionsSucceeded = totalAssertionsTested - totalAssertionsFailed;

            int requiredScriptsSucceeded = requiredScriptsRun - requiredScriptsFailed;
            int requiredCommandsSucceeded = requiredCommandsExecuted - requiredCommandsFailed;
            int requiredAssertionsSucceeded = requiredAssertionsTested - requiredAssertionsFailed;

            int optionalScriptsRun = totalScriptsRun - requiredScriptsRun;
            int optionalScriptsSucceeded = totalScriptsSucceeded - requiredScriptsSucceeded;
            int optionalCommandsRun = totalCommandsExecuted - requiredCommandsExecuted;
            int optionalCommandsSucceeded = totalCommandsSucceeded - requiredCommandsSucceeded;
            int optionalAssertionsRun = totalAssertionsTested - requiredAssertionsTested;
            int optionalAssertionsSucceeded = totalAssertionsSucceeded - requiredAssertionsSucceeded;
            #endregion

            console.WriteLine("==============================================================================");
            #region Big summary

            console.WriteLine("Overall Summary:");
			// Classifies the run by command counts only, so scripts that executed no commands do
			// not affect this message.
			if (totalCommandsExecuted == 0) {
                console.WriteLine(" No tests attempted.");
            } else if (requiredCommandsExecuted == 0) {
                console.WriteLine(" All tests were optional.");
				if (m_HurryingSeen) {
					console.WriteLine(" Optional test scripts were hurried.");
				}
            } else if (optionalCommandsRun == 0) {
                console.WriteLine(" All tests were required.");
            } else {
                console.WriteLine(" Some tests were required and some tests were optional.");
				if (m_HurryingSeen) {
					console.WriteLine(" Optional test scripts were hurried.");
				}
			}

            // Msg: Overall outcome
            if (Crashed) {
                // Outcome checks run in order and the first match wins, so a crash overrides every
                // other outcome.
                console.WriteLine(" An mcengtest bug has occurred, impeding further correct execution.");
                console.WriteLine(" The tests in question will be classified as FAILED.");
            } else if (totalScriptsRun > 0 && totalScriptsFailed == 0 && totalCommandsExecuted==0) {
                // Reached when scripts ran, none failed and no command ran at all, for example 2
                // scripts with 0 commands.
                console.WriteLine(" Neutral outcome.");
            } else if (totalScriptsFailed==0) {
                console.WriteLine(" All tests PASSED.");
            } else if (requiredScriptsFailed > 0) {
                console.WriteLine(" Some required tests FAILED.");
            } else if (totalScriptsFailed > 0 && requiredScriptsRun > 0) {
                // Reached only when no required script failed, so every failed script was
                // optional.
                console.WriteLine(" Required tests PASSED, some optional tests failed.");
            } else {
                console.WriteLine(" No required tests attempted, some optional tests failed.");
            }

            // Msg: List of files with problems

            if (optionalProblemScriptNames.Count > 0) {
                // Wording switches between singular and plural on the list count.
                console.WriteLine(" {0} had problems:", optionalProblemScriptNames.Count == 1 ? "This optional file" : "These optional files");
                foreach (String istr in optionalProblemScriptNames) {
                    console.WriteLine("   {0}", istr);
                }
            }

            if (requiredProblemScriptNames.Count > 0) {
                console.WriteLine(" {0} had problems:", requiredProblemScriptNames.Count == 1 ? "This required file" : "These required files");
                foreach (String istr in requiredProblemScriptNames) {
                    console.WriteLine("   {0}", istr);
                }
            } else {
                if (optionalProblemScriptNames.Count > 0) {
                    // Printed only when optional problems exist and the required list is empty.
                    console.WriteLine(" No required files had problems.");
                }
            }
            #endregion
            // The extended figures are skipped entirely when no command ran, which also skips the
            // batch metadata and the crash note below.
            if (totalCommandsExecuted > 0) {
                #region Extended summary
                if (requiredCommandsExecuted > 0) {
                    // Msg: Scripts Run (Good, Out of, Percentage)
                    console.WriteLine(" Required Scripts:    {0} of {1} ({2}) succeeded.",
                        requiredScriptsSucceeded, requiredScriptsRun,
                        CommandUtils.percentage(requiredScriptsSucceeded, requiredScriptsRun));

                    // Msg: Commands Executed (Good, Out of, Percentage)
                    console.WriteLine(" Required Commands:   {0} of {1} ({2}) succeeded.",
                        requiredCommandsSucceeded, requiredCommandsExecuted,
                        CommandUtils.percentage(requiredCommandsSucceeded, requiredCommandsExecuted));

                    // Msg: Assertions Tested (Good, Out of, Percentage)
                    console.WriteLine(" Required Assertions: {0} of {1} ({2}) succeeded.",
                        requiredAssertionsSucceeded, requiredAssertionsTested,
                        CommandUtils.percentage(requiredAssertionsSucceeded, requiredAssertionsTested));
                }

                // Uses the derived optional command count, so creation failures alone (no
                // commands) do not print this block.
                if (optionalCommandsRun > 0) {
                    // Msg: Scripts Run (Good, Out of, Percentage)
                    console.WriteLine(" Optional Scripts:    {0} of {1} ({2}) succeeded.",
                        optionalScriptsSucceeded, optionalScriptsRun,
                        CommandUtils.percentage(optionalScriptsSucceeded, optionalScriptsRun));

                    // Msg: Commands Executed (Good, Out of, Percentage)
                    console.WriteLine(" Optional Commands:   {0} of {1} ({2}) succeeded.",
                        optionalCommandsSucceeded, optionalCommandsRun,
                        CommandUtils.percentage(optionalCommandsSucceeded, optionalCommandsRun));

                    // Msg: Assertions Tested (Good, Out of, Percentage)
                    console.WriteLine(" Optional Assertions: {0} of {1} ({2}) succeeded.",
                        optionalAssertionsSucceeded, optionalAssertionsRun,
                        CommandUtils.percentage(optionalAssertionsSucceeded, optionalAssertionsRun));
                }

                // Totals are printed only when both required and optional commands ran; otherwise
                // they would repeat one of the blocks above.
                if (requiredCommandsExecuted > 0 && optionalCommandsRun > 0) {
                    // Msg: Scripts Run (Good, Out of, Percentage)
                    console.WriteLine(" Total Scripts:       {0} of {1} ({2}) succeeded.",
                        totalScriptsSucceeded, totalScriptsRun,
                        CommandUtils.percentage(totalScriptsSucceeded, totalScriptsRun));

                    // Msg: Commands Executed (Good, Out of, Percentage)
                    console.WriteLine(" Total Commands:      {0} of {1} ({2}) succeeded.",
                        totalCommandsSucceeded, totalCommandsExecuted,
                        CommandUtils.percentage(totalCommandsSucceeded, totalCommandsExecuted));

                    // Msg: Assertions Tested (Good, Out of, Percentage)
                    console.WriteLine(" Total Assertions:    {0} of {1} ({2}) succeeded.",
                        totalAssertionsSucceeded, totalAssertionsTested,
                        CommandUtils.percentage(totalAssertionsSucceeded, totalAssertionsTested));

                }

                // Environment metadata is added only in batch mode with more than one summarized
                // or failed script.
                if (CommandKernel.DefaultBatchMode && totalScriptsRun > 1) {
                    console.WriteLine();
                    console.WriteLine("Environmental Metadata:");
                    console.WriteLine(CommandUtils.EnvironmentMetadata(" "));
                }


                if (Crashed) {
                    console.WriteLine(" (Because an mcengtest bug occurred, the summary above may be incomplete.)");
                }
                #endregion
            }
        }

        #region Private helper functions
        #region output formatting

        /// <summary>
        /// Prints the same rule line that opens ShowFinalSummary, separating each script's output.
        /// </summary>
        private void DrawSeparator(TextWriter console) {
            console.WriteLine("==============================================================================");
        }
        #endregion
        #endregion
    }
}
