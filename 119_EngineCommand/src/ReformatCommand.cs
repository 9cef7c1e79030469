/*
 * Pipes an XML source file through one or more transform files and turns the output into an engine
 * command script that begins with "start". Arguments are parsed first into static flags, a source
 * path and a transform list. Main then sets the reformatter and kernel defaults from the assembly
 * path before running the pipe. The script is then run as a test that reports an error count, fed
 * to the engine expression by expression, or printed.
 */
#region Using Directives

using FileName=System.String;
using FolderPath=System.String;

using System;
using System.Collections.Generic;
using System.IO;

using Engine.Misc;
using Engine.Test;

#endregion Using Directives

namespace Engine.Command {

  class ReformatCommand {

    #region Private Fields

    private static FolderPath s_AssemblyPath = CommandUtils.AssemblyFileFolder();
    /// <summary>
    /// Relative path that parseParameters merges with the assembly path only after every argument
    /// is read, so --assemblyPath changes it wherever it appears on the command line.
    /// </summary>
    private static FileName s_DefaultTransform = @"transform\xmcdtorl.xslt";
    private static bool s_DebugMode = false; 
    private static bool s_EvalMode = false; 
    private static bool s_TestMode = false; 
    private static bool s_Verbose = false; 

    #endregion Private Fields

    /// <summary>
    /// Returns 1 when the test script cannot be created or an exception other than DoneException
    /// escapes. Help output and a missing source end through DoneException and return 0, as does a
    /// test run that finds errors.
    /// </summary>
    static int Main(string[] args) {
      TestScript testScript = null;
      try {
        FileName source;
        FileName[] transforms;
        parseParameters(args, out source, out transforms);
      
        // Reformat:
        Reformatter reformatter = new Reformatter();
        reformatter.AssemblyPath = s_AssemblyPath;
        CommandKernel.DefaultAssemblyPath = s_AssemblyPath;
        CommandKernel.DefaultBatchMode = true;
        VirtualEditor.DefaultDisplayMode = DisplayModeName.String;

        // reformat(source, transform(transform[0], transform1[...], ...)):
        StringWriter stringWriter = new StringWriter();
        reformatter.XmlPipe(new StreamReader(source), transforms, stringWriter);
        // The piped output is prefixed with a start command and stripped of xmlns attributes
        // before being used as script text.
        string commands = "start\n";
        string reformatted = stringWriter.ToString();
        commands += XmlUtils.StripXmlnsAttrs(reformatted);
        
        // Test mode takes precedence when both --test and --eval are given.
        if (s_TestMode) {
          if (s_Verbose) Console.WriteLine("Script from {0} ...\n{1}\n", source, commands);
          string message;
          testScript = TestScript.TryCreateFromVirtualFile(out message, commands, source);
          if (testScript == null) {
            Console.WriteLine(message);
            return 1;
          } else {
            int errorCount = testScript.Execute();
            if (errorCount == 0) Console.WriteLine("File {0} executed correctly.", source);
            else Console.WriteLine("File {0} got {1} error{2}.", source, errorCount, errorCount == 1 ? "" : "s");
          }
        } else if (s_EvalMode) {
          testScript = TestScript.TryCreateMinimal();
          // Each scanned expression is queued as its own command-mode request, and the whole queue
          // is processed in one pass.
          Queue<string> expressions = LispUtils.scanExpressions(commands);
          while (expressions.Count > 0) {
            testScript.EnqueueRequest(new CommandPair(expressions.Dequeue(), InputModeName.Command));
          }
          testScript.ProcessRequests();
        } else {
          // Feedback:
          Console.WriteLine(commands);
        }
        // Only the test and eval branches create a script, so the print-only branch has nothing to
        // unload.
        if (testScript != null) testScript.Unload(true);
      }
      catch (DoneException) {} 
      catch (Exception exception) {
        Console.WriteLine("!!!ERROR!!!");
        Console.WriteLine(exception);
        return 1;
      }
      return 0;
    }

    private static void Complain(string msg) {
      Console.WriteLine(msg);
      throw new DoneException();
    }

    /// <summary>
    /// The first argument not starting with '-' becomes the source and each later one a transform,
    /// with options allowed anywhere. transformArray fits because at most args.Length-1 transforms
    /// follow the source, and the default is added only when none do. Example: "a.xml t1.xslt
    /// t2.xslt" gives source a.xml and two transforms, while "a.xml" alone gets the default
    /// transform.
    /// </summary>
    private static void parseParameters(string[] args, out FileName source, out FileName[] transforms) {
      // Parse parameters:
      int iArg = 0;
      // Parameter index.
      int iTransform = -1;
      // Transform index.
      FileName[] transformArray = new FileName[args.Length];
      // ... hopefully long enough.
      int iSource = -1;
      // Filename index.  Since --eval may follow the source file, this will differ from iArg.
      while (iArg < args.Length) {
        string s = args[iArg];
        if (s.Equals("--assemblyPath") || s.Equals("--assemblypath") || s.Equals("-ap")) {
          s_AssemblyPath = args[++iArg];
        } else if (s.Equals("--debug") || s.Equals("-d")) {
          s_DebugMode = true;
        } else if (s.Equals("--eval") || s.Equals("-e")) {
          s_EvalMode = true;
        } else if (s.Equals("--test") || s.Equals("-t")) {
          s_TestMode = true;
        } else if (s.Equals("--verbose") || s.Equals("-v")) {
          s_Verbose = true;
        } else if (s.Equals("--help") || s.Equals("-h") || s.Equals("-?")) {
          Console.WriteLine("Options:");
          Console.WriteLine(" --assemblyPath path   Specifies the path containing this assembly.");
          Console.WriteLine(" --debug               Shows debugging data.");
          Console.WriteLine(" --help                Shows this message.");
          throw new DoneException();
        } else if (s[0].Equals('-')) {
          throw new Exception("Unknown argument: " + s);
        } else {
          // Parse source and [transforms].
          if (iTransform < 0) {
            iSource = iArg;
          } else {
            transformArray[iTransform] = s;
          }
          iTransform++;
        }
        iArg++;
      }
      // Complain throws DoneException, so nothing below runs without a source.
      if (iSource < 0) Complain("No filenames specified.");
      if (iTransform == 0) {
        transformArray[iTransform] = CommandUtils.MergeFilenames(s_DefaultTransform, s_AssemblyPath);
        iTransform++;
      }
      source = args[iSource];
      transforms = new FileName[iTransform];
      Array.Copy(transformArray, 0, transforms, 0, iTransform);
      if (s_DebugMode) {
        Console.WriteLine("assemblyPath=" + s_AssemblyPath);
        Console.WriteLine("source=" + source);
        Console.WriteLine("transforms(" + transforms.Length + "):");
        for (iArg = 0; iArg < transforms.Length; iArg++)
          Console.WriteLine(" transform" + iArg + ": " + transforms[iArg]);
      }
    }

  } // ReformatCommand class.

} // Engine.Command namespace.
