/*
 * Command-line entry point for an engine console. Main either runs self-tests or builds a
 * CommandKernel, gives it default settings, applies the arguments from left to right through
 * processParameters, and then hands control to ProcessRequests. Options that queue an expression
 * use the input mode in force when they are read, so their order matters. An unknown argument ends
 * startup with a message, and help ends it with a DoneException. After the kernel is created,
 * every path unloads it in the finally block.
 */
using System;

using Engine.Misc;

namespace Engine.Command {

    
    class McEngCmd {

        static void Main(string[] args) {
            String msgs;

            // Self-test runs only when it is the first argument. The XML self-test runs only if
            // the Lisp self-test returns an empty string. No kernel is created on this path.
            if ((args.Length > 0) && args[0].Equals("--selftest")) {
                msgs = LispUtils.SelfTest(args);
                if (msgs.Length != 0) {
                    Console.WriteLine(msgs);
                } else {
                    XmlUtils.SelfTest(args);
                }
                return;
            }

            // The show options run the language modules on this thread: give it the runtime's
            // options (unit system) before they first touch a value, as the engine does on its threads.
            new Lorrevex.RuntimeOptions().SyncToThread();

            // These defaults are set before parsing so that options can override them. For
            // example, -b turns BatchMode back to true.
            CommandKernel kernel = new CommandKernel();

            kernel.BatchMode            = false;
            kernel.Verbose              = true;  
            kernel.AutoAdvanceAtEnd     = true;

            // Parsing sits inside the try along with request processing. This lets DoneException
            // from --help, and any exception thrown by the show options or a missing option value,
            // reach these handlers and the finally block.
            try {

                msgs = processParameters(kernel, args);
                // A non-empty result means an unknown argument was found. Returning here still
                // passes through finally, so the kernel is unloaded and no queued request is run.
                if (msgs.Length > 0) {
                    Console.WriteLine(msgs);
                    return;
                }

                kernel.ProcessRequests();

            } catch (DoneException done) {
                // DoneException only signals that the run should end after help text. It adds no
                // further output.
                String s = done.ToString();
            } catch (Exception e) {
                Console.WriteLine("!!!ERROR!!!");
                Console.WriteLine(e);
                // Debugging:
                Console.WriteLine(CommandKernel.CommandName + " Debug Info:");
                Console.WriteLine(" AssemblyPath: \"" + kernel.AssemblyPath + "\"");
                Console.WriteLine(" AppData:      \"" + kernel.AppData + "\"");
            } finally {
                // Unload runs on normal completion, on early return, and after either catch.
                kernel.Unload();
            }
            kernel = null;
        }

        /// <summary>
        /// Options that take a value read it with args[++i], which also skips that value in the
        /// loop. If such an option is last, the index passes the end and throws
        /// IndexOutOfRangeException into Main's general handler. The method returns "" on success.
        /// On the first unknown argument it returns a message and parses nothing after it.
        /// </summary>
        static String processParameters(CommandKernel kernel, string[] args) {
            for (int i = 0; i < args.Length; i++) {
                String arg = args[i];

                // Matching uses exact, case-sensitive Equals, so only the spellings listed are
                // accepted. For example, "--ASSEMBLYPATH" falls through to the unknown-argument
                // branch.
                if        (arg.Equals("--assemblyPath")         || arg.Equals("--assemblypath")        || arg.Equals("-ap")) {
                    kernel.AssemblyPath = args[++i];
                } else if (arg.Equals("--appData")              || arg.Equals("--appdata")             || arg.Equals("-ad")) {
                    kernel.AppData = args[++i];
                } else if (arg.Equals("--interactive")          || arg.Equals("-i")) {
                    kernel.BatchMode = false;
                } else if (arg.Equals("--batch")                || arg.Equals("-b")) {
                    kernel.BatchMode = true;
                } else if (arg.Equals("--debug")) {
                    kernel.DebugMode = true;
                } else if (arg.Equals("--xml")                  || arg.Equals("--XML")                 || arg.Equals("--Xml")) {
                    kernel.DisplayMode = DisplayModeName.SimplifiedXML;
                } else if (arg.Equals("--eval")                 || arg.Equals("-e")) {
                    // The request takes the InputMode current at this point. So "-rl -e x" queues
                    // x as RL, while "-e x -rl" queues it in the earlier mode.
                    kernel.EnqueueRequest(args[++i], kernel.InputMode);
                } else if (arg.Equals("--RLeval")               || arg.Equals("--rleval")              || arg.Equals("-rle")) {
                    kernel.EnqueueRequest(args[++i], InputModeName.RL);
                } else if (arg.Equals("--RL")                   || arg.Equals("--rl")                  || arg.Equals("-rl")) {
                    kernel.InputMode = InputModeName.RL;
                } else if (arg.Equals("--mathcad")              || arg.Equals("--Mathcad")             || arg.Equals("-mc")) {
                    Console.WriteLine("Experimental/unsupported Mathcad mode enabled.");
                    kernel.InputMode = InputModeName.Mathcad;
                } else if (arg.Equals("--mcEval")               || arg.Equals("--mceval")              || arg.Equals("-mce")) {
                    kernel.EnqueueRequest(args[++i], InputModeName.Mathcad);
                } else if (arg.Equals("--mcRL")                 || arg.Equals("--mcrl")                || arg.Equals("-mcr")) {
                    // The show options print at once, during parsing and before any queued request
                    // runs. They queue nothing themselves.
                    String rl = (String)SelveBex.values.mcshowRL(args[++i]);
                    Console.WriteLine(rl);
                } else if (arg.Equals("--mcXML")                || arg.Equals("--mcxml")               || arg.Equals("-mcx")) {
                    String xml = (String)SelveBex.values.mcshowXML(args[++i]);
                    Console.WriteLine(xml);
                } else if (arg.Equals("--muEval")               || arg.Equals("--mueval")              || arg.Equals("-mue")) {
                    kernel.EnqueueRequest(args[++i], InputModeName.MuPad);
                } else if (arg.Equals("--muRL")                 || arg.Equals("--murl")                || arg.Equals("-mur")) {
                    String rl = (String)SelveBex.values.showRL(args[++i]);
                    Console.WriteLine(rl);
                } else if (arg.Equals("--muXML")                || arg.Equals("--muxml")               || arg.Equals("-mux")) {
                    String xml = (String)SelveBex.values.showXML(args[++i]);
                    Console.WriteLine(xml);
                } else if (arg.Equals("--name")                 || arg.Equals("-n")) {
                    // Setting the name also resets the prompt. With "-p x -n y" the prompt ends up
                    // "y> ", but with "-n y -p x" it stays "x".
                    CommandKernel.CommandName = args[++i];
                    CommandKernel.CommandPrompt = CommandKernel.CommandName + "> ";
                } else if (arg.Equals("--prompt")               || arg.Equals("-p")) {
                    CommandKernel.CommandPrompt = args[++i];
                } else if (arg.Equals("--quiet")                || arg.Equals("-q")) {
                    kernel.Verbose = false;
                } else if (arg.Equals("--help") || arg.Equals("-h") || arg.Equals("-?")) {
                    // The help text uses CommandName as it stands now, so a -n placed before -h
                    // changes it.
                    Say(CommandKernel.CommandName + " command-line arguments:");
                    Say("");
                    Say(" { -ap  | --assemblyPath } path    Specifies location of assemblies.");
                    Say(" { -ad  | --appData      } data    Specifies application data.");
                    Say(" { -b   | --batch        }         Batch mode (no interative loop). Use with -e.");
                    Say(" { -e   | --eval         } expr    Evaluates given expr (in default input mode).");
                    Say(" { -h   | --help    | -? }         Shows the information you're reading.");
                    Say(" { -i   | --interactive  }         Interactive mode (default when no files).");
                    Say(" { -mc  | --Mathcad      }         Sets default input mode to Mathcad.");
                    Say(" { -mce | --mcEval       } mcExpr  Like --eval, but expr is in MRL syntax.");
                    Say(" { -mcr | --mcRL         } mcExpr  Show RL for an expr in MRL syntax.");
                    Say(" { -mcx | --mcXML        } mcExpr  Show XML for an expr in MRL syntax.");
                    Say(" { -mue | --muEval       } muExpr  Like --eval, but expr is in MuPAD syntax.");
                    Say(" { -mur | --muRL         } muExpr  Show RL for an expr in MuPAD syntax.");
                    Say(" { -mux | --muXML        } muExpr  Show XML for an expr in MuPAD syntax.");
                    Say(" { -n   | --name         } name    Names this engine app.");
                    Say(" { -p   | --prompt       } text    Specifies prompt for this engine app.");
                    Say(" { -q   | --quiet        }         Suppresses prompting, greetings, etc.");
                    Say(" { -rl  | --RL           }         Sets default input mode to RL.");
                    Say(" { -rle | --RLeval       } rlExpr  Like --eval, but expr is in RL syntax.");
                    Say("");
                    Say("By default, after executing any command line evaluation requests,");
                    Say(CommandKernel.CommandName + " enters an interactive read-eval-print loop.");
                    Say("Use batch mode to avoid entering that loop.");
                    Say("");
                    Say("Good luck!");
                    // Throwing stops parsing of any later arguments and skips ProcessRequests.
                    // Main catches this exception without printing anything further.
                    throw new DoneException();
                } else {
                    return CommandKernel.CommandName + ": Unknown command line argument: " + arg;
                }

            }
            // Main treats only a zero-length result as success.
            return ""; // everything's ok.
        }
        static void Say(string s) { Console.WriteLine(s); }

    }

}
