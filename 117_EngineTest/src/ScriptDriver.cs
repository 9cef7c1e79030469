/*
 * Runs a batch of test scripts against a command kernel and reports the outcome as an exit code.
 * Main first installs a handler that exits with code 1 on a terminating unhandled exception. A
 * leading --subprocess flag sends it down a relaunch path that never returns. Otherwise
 * Parameters.Process fills the static settings and the script queue by ref. Each queued script
 * then runs through Statistics, after which the culture is reset and the kernel unloaded, and a
 * final summary and overview follow unless turned off. DoMain redirects console output and takes
 * the same path, so the static fields are shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Diagnostics;

using Engine.Command;
using Engine.Misc;

namespace Engine.Test
{
    public class ScriptDriver : MarshalByRefObject
    {
        /// <summary>
        /// Filled by Parameters.Process and run in queue order; being static, it is shared by every
        /// call to Main or DoMain in one process.
        /// </summary>
        private static Queue<TestScript> s_TestScripts = new Queue<TestScript>();

        /// <summary>
        /// These defaults are overwritten by ref in Parameters.Process; s_Culture is reapplied to
        /// the thread after each script, and s_ShowSummary decides whether the final report is
        /// printed.
        /// </summary>
        private static bool s_AutoLog = false;
        private static string s_Culture = "en-US";
        private static string s_Filter = ".test";
        private static bool s_ShowSummary = true;
        private static int s_FilesNamed = 0;

        /// <summary>
        /// Messages for scripts that could not be created, handed to Statistics so they are
        /// reported before any script runs.
        /// </summary>
        private static Queue<string> s_ScriptCreationFailures = new Queue<string>();

        // Used by Domain-level method unhandled exceptions handler, below
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs eventArgs)
        {
            // Non-terminating notifications are ignored; only when the runtime is about to end the
            // process does this print a report and exit with code 1 itself.
            if (eventArgs.IsTerminating)
            {
                string name = "null";
                string summary = "(no message available)";

                if (eventArgs.ExceptionObject != null)
                {
                    name = eventArgs.ExceptionObject.GetType().ToString();
                    // ExceptionObject is typed object and need not derive from Exception, so the
                    // cast is guarded and a failed cast leaves the placeholder summary.
                    try
                    {
                        summary = ((Exception)(eventArgs.ExceptionObject)).ToString();
                    }
                    catch { }
                }

                Console.WriteLine("EXITING WITH CODE 1 DUE TO UNHANDLED EXCEPTION OF CLASS {0}:\n{1}", name, summary);
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Maps a requested assembly name to a file in the application base directory and loads it,
        /// e.g. "Tools, Version=1.0" becomes "Tools" and then Tools.dll in that directory.
        /// </summary>
        static System.Reflection.Assembly AssemblyLoadFailedHandler(Object sender, ResolveEventArgs e)
        {
            // Assembly names might have subassembly info, but here we want to trim this stuff down
            // to file names.  Remove the subassembly stuff:
            string AssemblyName = e.Name;
            int FirstCommaIndex = AssemblyName.IndexOf(',');
            
            // Remove subassembly stuff (e.g. "Fully.Visible.Assembly.Name,Version=0.3.1,Locale=root")
            string AssemblyNameWithoutSubassembly =
                FirstCommaIndex >= 0 ? AssemblyName.Substring(0, FirstCommaIndex) : AssemblyName;

            // Extract out the file name (e.g. "Dir1\Dir2\file" results in "file")
            AssemblyName = Path.GetFileName(AssemblyNameWithoutSubassembly);

            // Unless it is ".exe", change the file extension to ".dll"
            if (!AssemblyName.EndsWith(".exe"))
            {
                AssemblyName = Path.GetFileNameWithoutExtension(AssemblyName) + ".dll";
            }

            // Check the "AppDomain" directory
            AssemblyName = Path.Combine(
                new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName,
                AssemblyName);
            // Assembly.LoadFile throws when no file exists at the path, so a missing file surfaces
            // as an exception from this resolve handler.
            return System.Reflection.Assembly.LoadFile(AssemblyName);
        }

        [HandleProcessCorruptedStateExceptions]
        public int DoMain(string[] args, TextWriter stdout)
        {
            // Console is redirected before Main, so every report, including the final summary,
            // goes to the caller's writer.
            Console.SetOut(stdout);
            return Main(args);
        }

        [HandleProcessCorruptedStateExceptions]
        public static int Main(string[] args)
        {
            // Registered first, so anything thrown afterwards, even during argument handling, ends
            // with the code 1 report.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);

            // With a leading --subprocess this relaunches the program and calls Environment.Exit,
            // so nothing below runs.
            manageSubprocess(args);
            Statistics stats = new Statistics();
            Summarizer summarizer = new Summarizer(stats);
            CommandKernel.CommandName = "mcengtest";
            CommandKernel kernel = new CommandKernel();
            string EngineVersion = "UNKNOWN";
            kernel.BatchMode = true;
            kernel.Verbose = false;
            // Looked up in the raw arguments because the flag is needed at the very end, after the
            // kernel is released and the result code is final.
            bool verbose_set = (-1 != Array.IndexOf(args, "--verbose"));
            try
            {
                string errorText = Parameters.Process(
                    kernel, args,
                    ref s_AutoLog, ref s_ShowSummary, ref s_Culture, 
                    ref s_Filter, ref s_FilesNamed,
                    ref s_TestScripts, ref s_ScriptCreationFailures);

                // Read right after parameter processing, so the summary has a version even if a
                // later script throws; it stays UNKNOWN if Parameters.Process throws.
                EngineVersion = kernel.GetEngineVersion();

                // Creation failures are reported before the syntax check, so they appear even when
                // the run stops with code 1 below.
                stats.NoticeScriptCreationFailures(s_ScriptCreationFailures, Console.Out);

                if (0 < errorText.Length)
                {
                    Console.WriteLine(errorText);
                    Console.WriteLine("Exiting because of syntax error. No tests performed.");
                    // Returning here still runs the finally block, so the kernel is unloaded, but
                    // no summary is shown.
                    return 1;
                }

                TextWriter stdout = Console.Out;
                foreach (TestScript currentScript in s_TestScripts)
                {
                    // Log mathcad errors to the same file as the script
                    if (s_AutoLog)
                    {
                        // With auto-logging, kernel errors go to the script's own file while it
                        // runs, and the setting is cleared right after so the next script does not
                        // inherit it.
                        kernel.LogFile = currentScript.FileName;
                    }

                    // Run the current test, and output results
                    stats.ExecuteAndSummarize(currentScript, kernel, stdout);

                    // Stop logging errors to this file.
                    if (s_AutoLog)
                    {
                        kernel.LogFile = null;
                    }

                    // restore the configured culture
                    CultureInfo englishUSA = new CultureInfo(s_Culture);
                    Thread.CurrentThread.CurrentCulture = englishUSA;
                    Thread.CurrentThread.CurrentUICulture = englishUSA;

                    // Restart the command kernel.
                    kernel.Unload();
                }
            }
            catch (DoneQuietlyException)
            {
                // A quiet stop returns the current result code at once and skips the summary; the
                // finally block still unloads the kernel.
                return stats.ResultCode;
            }
            catch (DoneException de)
            {
                // A DoneException ends the script loop but falls through to the normal summary and
                // result code.
                de.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("!!!ERROR!!!");
                Console.WriteLine(e);
                Console.WriteLine(CommandKernel.CommandName + " Debug Info:");
                Console.WriteLine(" AssemblyPath: \"" + kernel.AssemblyPath + "\"");
                Console.WriteLine(" AppData:      \"" + kernel.AppData + "\"");
                // The crash is recorded and the summary forced on, so the report appears even if
                // summaries were turned off, and the code below cannot stay 0.
                stats.NoticeCrash();
                s_ShowSummary = true;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns above.
                kernel.Unload();
                CommandUtils.OnExitInstance();
            }

            kernel = null;
            if (s_ShowSummary)
            {
                stats.ShowFinalSummary(EngineVersion, Console.Out);

                // show final report
                try
                {
                    // Overview failures are caught here, so they cannot change the result code
                    // computed below.
                    if (CommandKernel.WriteOverview)
                    {
                        summarizer.ShowOverview(EngineVersion, Console.Out);
                    }
                    else
                    {
                        Console.WriteLine("No overview was requested.");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Problem writing overview:\n{0}\n", e.Message);
                }
            }

            int result_code = stats.ResultCode;
            // For example, a crash that left ResultCode at 0 still exits with 1; a non-zero code
            // is kept as is.
            if (0 == result_code && stats.Crashed)
            {
                result_code = 1;
            }
            if (verbose_set)
            {
                Console.WriteLine("EXITING WITH {0}", result_code);
            }
            return result_code;
        }

        [HandleProcessCorruptedStateExceptions]
        private static void LaunchSubprocess (string[] args, out int code, out string output)
        {
            // Starts at 1, so any failure before the child's exit code is read reports an error.
            code = 1;
            try
            {
                Process subproc = new Process();
                subproc.StartInfo.CreateNoWindow = true;
                subproc.StartInfo.FileName = "mcengtest.exe";
                subproc.StartInfo.UseShellExecute = false;
                // StringUtils.ToCommandString joins the remaining arguments into one command line
                // for the mcengtest.exe child.
                subproc.StartInfo.Arguments = StringUtils.ToCommandString(args);
                subproc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                subproc.StartInfo.RedirectStandardOutput = true;
                subproc.StartInfo.RedirectStandardError = true;
                subproc.Start();
                StreamPipe pipes = new StreamPipe(subproc.StandardOutput, subproc.StandardError);
                // Both redirected streams are drained on their own threads before waiting for
                // exit; reading only one while the child fills the other's pipe buffer could block
                // both processes.
                pipes.EncacheStandardErrorToEnd();
                pipes.EncacheStandardOutputToEnd();
                // The Get calls join the reader threads, so this waits until the child closes both
                // streams; output text comes first, then error text, then a closing marker.
                output = string.Format ("{0}{1}\nTHAT'S ALL",
                    pipes.GetStandardOutputToEnd(),
                    pipes.GetStandardErrorToEnd());

                subproc.WaitForExit();
                code = subproc.ExitCode;
            }
            catch (Exception e)
            {
                // If starting or reading fails, output holds only the message and code stays 1,
                // since the exit code is assigned last.
                output = string.Format("Error while managing subprocess:\n{0}", e.Message);
            }
        }

        /// <summary>
        /// Collects a child's standard output and error on separate threads; each text stays "NEVER
        /// SET" until its reader thread has read the stream to the end.
        /// </summary>
        class StreamPipe : MarshalByRefObject
        {
            StreamReader m_StandardOutput;
            StreamReader m_StandardError;
            Thread m_OutputThread;
            Thread m_ErrorThread;

            string m_OutputText = "NEVER SET";
            string m_ErrorText = "NEVER SET";

            public StreamPipe(StreamReader stdout, StreamReader stderr)
            {
                m_StandardOutput = stdout;
                m_StandardError = stderr;
            }

            public void ConsumeStandardOutputToEnd()
            {
                m_OutputText = string.Format("STANDARD OUTPUT:\n{0}", m_StandardOutput.ReadToEnd());
            }

            public void ConsumeStandardErrorToEnd()
            {
                m_ErrorText = string.Format("ERROR OUTPUT:\n{0}", m_StandardError.ReadToEnd());
            }

            public void EncacheStandardOutputToEnd()
            {
                m_OutputThread = new Thread(new ThreadStart(ConsumeStandardOutputToEnd));
                m_OutputThread.Start();
            }

            public void EncacheStandardErrorToEnd()
            {
                m_ErrorThread = new Thread(new ThreadStart(ConsumeStandardErrorToEnd));
                m_ErrorThread.Start();
            }

            /// <summary>
            /// Starts the reader if it was never started and then blocks on Join, so the returned
            /// text is complete once the stream ends.
            /// </summary>
            public string GetStandardOutputToEnd()
            {
                if (null == m_OutputThread)
                {
                    EncacheStandardOutputToEnd();
                }
                m_OutputThread.Join();
                return m_OutputText;
            }

            public string GetStandardErrorToEnd()
            {
                if (null == m_ErrorThread)
                {
                    EncacheStandardErrorToEnd();
                }
                m_ErrorThread.Join();
                return m_ErrorText;
            }
        }

        /// <summary>
        /// Only a first argument of exactly --subprocess triggers this; the flag is stripped and
        /// the rest is passed on, e.g. "--subprocess a.test --verbose" runs the child with "a.test
        /// --verbose".
        /// </summary>
        private static void manageSubprocess(string[] args)
        {
            if (args.Length != 0 && args[0] == "--subprocess")
            {
                int code;
                string output;

                string[] subargs = new string[args.Length - 1];
                Array.Copy(args, 1, subargs, 0, args.Length - 1);

                ScriptDriver.LaunchSubprocess(subargs, out code, out output);
                Console.WriteLine("{0} exit from subprocess was detected:\n{1}",
                    (0 == code) ? "Normal" : "Error",
                    output);
                // The child's exit code becomes this process's exit code and is also printed in
                // hexadecimal, e.g. 1 prints as 0x1.
                Console.WriteLine("Exiting with HRRESULT 0x{0:x}.", code);
                Environment.Exit(code);
            }
        }
    }

    /// <summary>
    /// Holds no state; its only member is an empty parameterless constructor.
    /// </summary>
    class PetRock {
        public PetRock () {}
    }

}
