namespace Engine.Test
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    using Engine.Misc;
    using Engine.Command;
    using SelveBex;
#if MCAD
	using SelnoZo.Engineering.EfiCollabService;
#endif

    internal class Parameters
    {
        static readonly string s_DateTimePlacementMarker = "+";

        static string GetArg(string[] args, int n, string context, string argname)
        {
            if(n >= args.Length)
            {
                Console.WriteLine("Missing argument: --{0} <?{1}?>", context, argname);
                throw new DoneQuietlyException();
            }
            return args[n];
        }

        static int GetIntArg(string[] args, int n, string context, string argname)
        {
            string arg = GetArg(args, n, context, argname);
            int i = 0;
            if(int.TryParse(arg, out i))
                return i;

            Console.WriteLine("Not integer: --{0} <?{1}?>", context, argname);
            throw new DoneQuietlyException();
        }

        static DateTime GetDateTimeArg(string[] args, int n, string context, string argname)
        {
            string arg = GetArg(args, n, context, argname);
            if(arg == "now")
                return DateTime.Now;

            DateTime dt = DateTime.Now;
            if(!DateTime.TryParse(arg, out dt))
                Exit("Bad time format \"{0} {1}\".\nTry using \"yyyy-mm-dd hh:mm:ss\".", args[n-1], arg);

            return dt;
        }

        static bool GetBoolArg(string[] args, int n, string context, string argname)
        {
            bool retb = false;
            string arg = GetArg(args, n, context, argname).ToLower();
            if(arg == "true" || arg == "t" || arg == "yes" || arg == "y")
                retb = true;
            else if(arg == "false" || arg == "f" || arg == "no" || arg=="n")
                retb = false;
            else
            {
                Console.WriteLine("Not boolean: --{0} <?{1}?>", context, argname);
                throw new DoneQuietlyException();
            }

            return retb;
        }

        public static string Process(CommandKernel kernel, string[] args, ref bool param_AutoLog, ref bool param_ShowSummary, ref string param_Culture, ref string param_Filter, ref int param_FilesNamed, ref Queue<TestScript> param_TestScripts, ref Queue<string> param_ScriptCreationFailures)
        {
            bool bExitImmediately = false;
            PetRock petRock = new PetRock();

            for(int i=0; i<args.Length; ++i)
            {
                string arg = args[i];

                // vvv OPTIONS vvv
                if(arg.Equals("--Level") || arg.Equals("--level") || arg.Equals("-lv"))
                {
                    // ALSO in engine
                    try
                    {
                        VirtualEditor.DefaultLevel = 
                            (DocumentStatusName)System.Enum.Parse(
                                typeof(DocumentStatusName), 
                                GetArg(args, ++i, "level", "supported level flags").ToLowerInvariant());
                        kernel.Level = VirtualEditor.DefaultLevel;                                
                    }
                    catch(Exception e)
                    {
                        System.Text.StringBuilder supported = new System.Text.StringBuilder();
                        supported.Append("Currently supported flags are:");
                        foreach(object flag in System.Enum.GetValues(typeof(DocumentStatusName)))
                            if(((DocumentStatusName)flag) != DocumentStatusName.none)
                                supported.AppendFormat("\n  {0}", flag);

                        return string.Format("{0}\n{1}", e.Message, supported);
                    }
                }
                else if(arg.Equals("--enable") || arg.Equals("-enb"))
                {
                    bool gotAllTag = false;
                    List<string> tags = CommandUtils.ParseTags(GetArg(args, ++i, "enable", "tags"));
                    foreach(string tag in tags)
                    {
                        if(tag == "ALL")
                        {
                            gotAllTag = true;
                            CommandKernel.EnabledTags.Add(tag);
                        }
                        else if(tag.ToUpper() == "ALL")
                            Exit("Special syntax '{0} {1}' is disallowed to avoid confusion because tags are case-sensitive. Please use '{0} ALL' instead.", arg, tag);
                        else
                            CommandKernel.EnabledTags.Add(tag);
                    }

                    if(gotAllTag && tags.Count != 1)
                        Exit("Special syntax '{0} ALL' may not occur with other tags.", arg);
                }
                else if(arg.Equals("--disabledAction") || arg.Equals("--disabledaction") || arg.Equals("-da"))
                {
                    string disabledAction = GetArg(args, ++i, "disabledAction", "action");
                    string action = disabledAction.ToLower();
                    if(action == "hurry")
                        CommandKernel.DisabledScriptAction = IgnorableActionName.Hurry;
                    else if(action == "optional")
                        CommandKernel.DisabledScriptAction = IgnorableActionName.Optional;
                    else
                        Exit("{0}: The value of the {1} argument must be Hurry or Optional.", CommandKernel.CommandName, disabledAction);
                }
                else if(arg.Equals("--outPath") || arg.Equals("--outpath") || arg.Equals("-op"))
                {
                    string outPath = GetArg(args, ++i, "outpath", "foldername");
                    outPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), outPath);
                    bool outPathIsReal = true;
                    if(outPath.Contains(s_DateTimePlacementMarker))
                    {
                        // new FEATURE: when "+" appears in the outPath it's replaced with a date/time row
                        DateTime nowtime = DateTime.Now;
                        string datetime = string.Format("{0}{1:00}{2:00}{3:00}{4:00}{5:00}", nowtime.Year, nowtime.Month, nowtime.Day, nowtime.Hour, nowtime.Minute, nowtime.Second);
                        outPath = outPath.Replace(s_DateTimePlacementMarker, datetime);
                        Console.WriteLine("Creating output directory {0} ...\n", outPath);
                        outPath = System.IO.Directory.CreateDirectory(outPath).FullName;
                    }
                    if(!System.IO.Directory.Exists(outPath))
                    {
                        Console.WriteLine("Directory {0} doesn't exist.", outPath);
                        Console.WriteLine("Press 'y' to create directory,");
                        Console.WriteLine("      'i' to ignore the outPath flag,");
                        Console.WriteLine("      or any other key to abort:");
                        char ch = Console.ReadKey().KeyChar;
                        Console.WriteLine();
                        if(ch == 'i')
                        {
                            outPath = null;
                            outPathIsReal = false;
                        }
                        else if(ch == 'y')
                        {
                            outPath = System.IO.Directory.CreateDirectory(outPath).FullName;
                            Console.WriteLine("Creating output directory {0} ...\n", outPath);
                        }
                        else
                            Exit("{0}: Aborting...", CommandKernel.CommandName);
                    }
                    if(outPathIsReal)
                    {
                        VirtualEditor.DefaultOutPath = outPath;
                        kernel.OutPath = VirtualEditor.DefaultOutPath;
                    }
                }
                else if(arg.Equals("--copyRoot") || arg.Equals("--copyroot") || arg.Equals("-cr"))
                {
                    CommandKernel.CopyRoot = GetArg(args, ++i, "copyRoot", "path");
                }
                else if(arg.Equals("--sourceRoot") || arg.Equals("--sourceroot") || arg.Equals("-sr"))
                {
                    CommandKernel.SourceRoot = GetArg(args, ++i, "sourceRoot", "path");
                }
                else if(arg.Equals("--symbolics"))
                {
                    // ALSO in engine, but default varies based on engine
                    CommandKernel.SymbolicEngine = GetArg(args, ++i, "symbolics", "symbolic engine");
                }
                else if(arg.Equals("--assemblyPath") || arg.Equals("--assemblypath") || arg.Equals("-ap"))
                {
                    CommandKernel.DefaultAssemblyPath = GetArg(args, ++i, "assemblypath", "foldername");
                    kernel.AssemblyPath = CommandKernel.DefaultAssemblyPath;
                }
                else if(arg.Equals("--appData") || arg.Equals("--appdata") || arg.Equals("-ad"))
                {
                    CommandKernel.DefaultAppData = GetArg(args, ++i, "appdata", "foldername");
                    kernel.AppData = CommandKernel.DefaultAppData;
                }
                else if(arg.Equals("--batch") || arg.Equals("-b"))
                {
                    // ALSO in engine
                    CommandKernel.DefaultBatchMode = true;
                    kernel.BatchMode = CommandKernel.DefaultBatchMode;
                }
                else if(arg.Equals("--dateTime") || arg.Equals("--datetime") || arg.Equals("-dt"))
                {
                    // new FEATURE: the datetime param is used to specify when the tests are to be recorded versus played back.
                    // this method allows time to be used as a proxy for real randomness, since scripts are executed serially.
                    CommandKernel.ExecutionTime = GetDateTimeArg(args, ++i, "dateTime", "yyyy-mm-dd hh:mm:ss");
                    CommandKernel.ExecutionUID = CommandKernel.ExecutionTime.ToString("yyyyMMddHHmmss");
                }
                else if(arg.Equals("--UserEfi") || arg.Equals("--userefi") || arg.Equals("-ue"))
                {
                    // ALSO in engine
                    CommandKernel.DisableUserEfisByDefault = !(GetBoolArg(args, ++i, "userEfi", "true/false"));
                    kernel.CurrentDocument.SetOption("disable_user_efis", CommandKernel.DisableUserEfisByDefault);
                }
                else if(arg.Equals("--overviewName") || arg.Equals("--overviewname") || arg.Equals("-ovn"))
                {
                    CommandKernel.OverviewName = GetArg(args, ++i, "overviewName", "namepart");
                }
                else if(arg.Equals("--overviewPath") || arg.Equals("--overviewpath") || arg.Equals("-ovp"))
                {
                    CommandKernel.OverviewPath = GetArg(args, ++i, "overviewPath", "foldername");
                }
                else if(arg.Equals("--overviewSubdirs") || arg.Equals("--overviewsubdirs") || arg.Equals("-ovs"))
                {
                    CommandKernel.OverviewSubdirs = true;
                }
                else if(arg.Equals("--overview") || arg.Equals("-ov"))
                {
                    CommandKernel.WriteOverview = GetBoolArg(args, ++i, "writeOverview", "true/false");
                }
                else if(arg.Equals("--resetAssumptions") || arg.Equals("--resetassumptions") || arg.Equals("-ra"))
                {
                    CommandKernel.ResetSymbolicAssumptionsAfterScript = GetBoolArg(args, ++i, "resetAssumptions", "true/false");
                }
                // everything below here does not appear in the backends
                // it's mostly for the frontend
                else if(arg.Equals("--interactive") || arg.Equals("-i"))
                {
                    // ALSO in engine and means 'interactive mode'
                    CommandKernel.DefaultBatchMode = false;
                    kernel.BatchMode = CommandKernel.DefaultBatchMode;
                }
                else if(arg.Equals("--recursive") || arg.Equals("-r"))
                {
                    VirtualEditor.DefaultRecursive = true;
                    kernel.Recursive = VirtualEditor.DefaultRecursive;
                }
                else if(arg.Equals("--debug"))
                {
                    // ALSO in engine
                    VirtualEditor.DefaultDebugMode = true;
                    kernel.DebugMode = VirtualEditor.DefaultDebugMode;
                }
                else if(arg.Equals("--hurry"))
                {
                    CommandKernel.OptionalScriptAction = IgnorableActionName.Hurry;
                }
                else if(arg.Equals("--callbacks") || arg.Equals("-cb"))
                {
                    // ALSO in engine
                    VirtualEditor.DefaultTraceCallbacks = true;
                    kernel.TraceCallbacks = VirtualEditor.DefaultTraceCallbacks;
                }
                else if(arg.Equals("--culture") || arg.Equals("-cu"))
                {
                    // ALSO in engine, but default value varies per engine
                    param_Culture = GetArg(args, ++i, "culture", "spec");
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(param_Culture);
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                }
                else if(arg.Equals("--filter"))
                {
                    param_Filter = GetArg(args, ++i, "filter", "suffix");
                }
                else if(arg.Equals("--xml") || arg.Equals("--XML") || arg.Equals("--Xml"))
                {
                    // ALSO in engine (used to be '--disp')
                    VirtualEditor.DefaultDisplayMode = DisplayModeName.SimplifiedXML;
                    kernel.DisplayMode = VirtualEditor.DefaultDisplayMode;
                }
                else if(arg.Equals("--eval") || arg.Equals("-e"))
                {
                    // ALSO in engine
                    kernel.EnqueueRequest(GetArg(args, ++i, "eval", "exp"), kernel.InputMode);
                }
                else if(arg.Equals("--nolog") || arg.Equals("-nl"))
                {
                    param_AutoLog = false;
                }
                else if(arg.Equals("--log") || arg.Equals("-l"))
                {
                    param_AutoLog = true;
                }
                else if(arg.Equals("--RLeval") || arg.Equals("--rleval") || arg.Equals("-rle"))
                {
                    // ALSO in engine
                    kernel.EnqueueRequest(GetArg(args, ++i, "RLeval", "RL_exp"), InputModeName.RL);
                }
                else if(arg.Equals("--RL") || arg.Equals("--rl") || arg.Equals("-rl"))
                {
                    // ALSO in engine
                    VirtualEditor.DefaultInputMode = InputModeName.RL;
                    kernel.InputMode = VirtualEditor.DefaultInputMode;
                }
                else if(arg.Equals("--mathcad") || arg.Equals("--Mathcad") || arg.Equals("-mc"))
                {
                    // ALSO in engine
                    Console.WriteLine("Experimental/unsupported Mathcad mode enabled.");
                    VirtualEditor.DefaultInputMode = InputModeName.Mathcad;
                    kernel.InputMode = VirtualEditor.DefaultInputMode;
                }
                else if(arg.Equals("--mcEval") || arg.Equals("--mceval") || arg.Equals("-mce"))
                {
                    // ALSO in engine
                    kernel.EnqueueRequest(GetArg(args, ++i, "mcEval", "mc_exp"), InputModeName.Mathcad);
                }
                else if(arg.Equals("--mcRL") || arg.Equals("--mcrl") || arg.Equals("-mcr"))
                {
                    // ALSO in engine
                    Console.WriteLine(SelveBex.values.mcshowRL(GetArg(args, ++i, "mcRL", "mc_exp")));
                }
                else if(arg.Equals("--mcXML") || arg.Equals("--mcxml") || arg.Equals("-mcx"))
                {
                    // ALSO in engine
                    Console.WriteLine(SelveBex.values.mcshowXML(GetArg(args, ++i, "mcXML", "mc_exp")));
                }
                else if(arg.Equals("--muEval") || arg.Equals("--mueval") || arg.Equals("-mue"))
                {
                    // ALSO in engine
                    kernel.EnqueueRequest(GetArg(args, ++i, "muEval", "mu_exp"), InputModeName.MuPad);
                }
                else if(arg.Equals("--muRL") || arg.Equals("--murl") || arg.Equals("-mur"))
                {
                    // ALSO in engine
                    Console.WriteLine(SelveBex.values.showRL(GetArg(args, ++i, "muRL", "mu_exp")));
                }
                else if(arg.Equals("--muXML") || arg.Equals("--muxml") || arg.Equals("-mux"))
                {
                    // ALSO in engine
                    Console.WriteLine(SelveBex.values.showXML(GetArg(args, ++i, "muXML", "mu_exp")));
                }
                else if(arg.Equals("--name") || arg.Equals("-n"))
                {
                    // ALSO in engine
                    CommandKernel.CommandName = GetArg(args, ++i, "name", "cmd_name");
                    CommandKernel.CommandPrompt = CommandKernel.CommandName + "> ";
                }
                else if(arg.Equals("--pprint") || arg.Equals("-pp"))
                {
                    // ALSO in engine
                    string expr = GetArg(args, ++i, "pprint", "exp");
                    try
                    {
                        Console.WriteLine(LispUtils.PrettyString(expr));
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine("Error: {0}", e.Message);
                    }
                    bExitImmediately = true;
                }
                else if(arg.Equals("--prompt") || arg.Equals("-p"))
                {
                    // ALSO in engine
                    CommandKernel.CommandPrompt = GetArg(args, ++i, "prompt", "cmd_prompt");
                }
                else if(arg.Equals("--quiet"))
                {
                    // ALSO in engine - for now used to hide changes in results and final results, but not callbacks
                    VirtualEditor.DefaultVerbose = false;
                    kernel.Verbose = VirtualEditor.DefaultVerbose;
                }
                else if(arg.Equals("--verbose") || arg.Equals("-vb"))
                {
                    // ALSO in engine - for now used to show changes in results and final results
                    VirtualEditor.DefaultVerbose = true;
                    kernel.Verbose = VirtualEditor.DefaultVerbose;
                }
                else if(arg.Equals("--nonumbers") || arg.Equals("-nn"))
                {
                    // ALSO in engine
                    VirtualEditor.DefaultShowLineNumbers = false;
                    kernel.ShowLineNumbers = VirtualEditor.DefaultShowLineNumbers;
                }
                else if(arg.Equals("--workers") || arg.Equals("-wk"))
                {
                    // ALSO in engine, but customized whether default value differs
                    int n = GetIntArg(args, ++i, "workers", "num");
                    if(n < 1)
                        Exit("{0}: Number of workers must be a positive integer.", CommandKernel.CommandName, n);
                    VirtualDocument.DefaultWorkerThreads = n;
                }
                else if(arg.Equals("--version") || arg.Equals("-vn"))
                {
                    // ALSO in engine, but bails differently
                    Exit("IEngine {0}", kernel.GetEngineVersion());
                }
                else if(arg.Equals("--metadata") || arg.Equals("-md"))
                {
                    // ALSO in engine, but explained differently
                    Exit("{0} (IEngine {1}) runtime metadata:\n{2}", CommandKernel.CommandName, kernel.GetEngineVersion(), CommandUtils.EnvironmentMetadata(" "));
                }
                else if(arg.Equals("--timeout") || arg.Equals("-t"))
                {
                    // ALSO in engine, but default differs
                    string timeoutmode = GetArg(args, ++i, "timeout", "action").ToLower();
                    if(timeoutmode == "announce")
                        VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Announce;
                    else if(timeoutmode == "debug")
                        VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Debug;
                    else if(timeoutmode == "error")
                        VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Error;
                    else if(timeoutmode == "ignore")
                        VirtualEditor.DefaultTimeoutMode = TimeoutModeName.Ignore;
                    else
                        Exit("{0}: Timeout action must be one of Announce, Debug, Error, or Ignore.", CommandKernel.CommandName);
                    kernel.TimeoutMode = VirtualEditor.DefaultTimeoutMode;
                }
                else if(arg.Equals("--MD5") || arg.Equals("--md5"))
                {
                    // used in engine, but dynamically
                    Exit(CommandUtils.AssemblyMD5(petRock));
                }
                else if(arg.Equals("--release"))
                {
                    // used in engine, but dynamically
                    Exit(CommandUtils.NewAssemblyRelease(petRock));
                }
                else if(arg.Equals("--help") || arg.Equals("-h") || arg.Equals("-?") || arg.Equals("--xhelp"))
                {
                    // ALSO in engine, but explained differently
                    bool including_unrecommended = arg.Equals("--xhelp");
                    Say(CommandKernel.CommandName + " command-line arguments are filenames of scripts,");
                    Say("or else they are options controlling the " + CommandKernel.CommandName + " program:");
                    Say("");
                    
                    Say(" { -ad  | --appData      } data    Specifies application data.");
                    Say(" { -ap  | --assemblyPath } path    Specifies location of assemblies.");
                    if(including_unrecommended)
                        Say(" { -cb  | --callbacks    }         Show debug trace of engine callback events.");
                    Say(" { -cr  | --copyRoot     } path    Sets the base path copied snapshots.");
                    Say(" { -cu  | --culture      } spec    Sets the culture for this session.");
                    if(including_unrecommended)
                        Say(" { -b   | --batch        }         Batch mode (not interactive). Use with -e.");
                    Say(" { -dt  | --dateTime     } spec    Record test at indicated time.");
                    Say("                                   e.g., 'now' or 'yyyy-mm-dd hh:mm:ss'");
                    Say(" { -e   | --eval         } expr    Evaluates expr (in default input mode).");
                    Say(" { -enb | --enable       } tags    Enables disabled tests with indicated tags.");
                    Say(" {        --filter       } suffix  Sets suffix to filter wildcard filenames by.");
                    if(including_unrecommended)
                        Say(" { -h   | --help    | -? }         Shows the information you're reading.");
                    Say(" {        --hurry        }         Stops early if doc status less than --level.");
                    Say(" { -i   | --interactive  }         Interactive mode (default when no files).");
                    Say(" { -l   | --log          }         Create an html log (no longer the default).");
                    Say(" { -lv  | --level        } flags   Specifies tests required to pass.");
                    Say("                                   Separate flags with commas (but no spaces).");
                    Say("                                   Default: {0}", StringUtils.StringSubstitute(kernel.Level.ToString(), ", ", ","));
                    Say(" { -mc  | --Mathcad      }         Sets default input mode to Mathcad.");
                    Say("                                   (This mode is presently UNSUPPORTED.)");
                    if(including_unrecommended)
                        Say(" { -mce | --mcEval       } mcExpr  Like --eval, but expr is in MRL syntax.");
                    if(including_unrecommended)
                        Say(" { -mcr | --mcRL         } mcExpr  Show RL for an expr in MRL syntax.");
                    if(including_unrecommended)
                        Say(" { -mcx | --mcXML        } mcExpr  Show XML for an expr in MRL syntax.");
                    Say(" { -md  | --metadata     }         Show version & environmental info, then exit.");
                    Say(" {        --md5          }         Show md5 signature only, then exit.");
                    if(including_unrecommended)
                        Say(" { -mue | --muEval       } muExpr  Like --eval, but expr is in MuPAD syntax.");
                    if(including_unrecommended)
                        Say(" { -mur | --muRL         } muExpr  Show RL for an expr in MuPAD syntax.");
                    if(including_unrecommended)
                        Say(" { -mux | --muXML        } muExpr  Show XML for an expr in MuPAD syntax.");
                    if(including_unrecommended)
                        Say(" { -n   | --name         } name    Names this engine app.");
                    Say(" { -nl  | --nolog        }         Don't create an html log (now the default).");
                    Say(" { -nn  | --nonumbers    }         Don't show line numbers with error messages.");
                    Say(" { -op  | --outPath      } path    Output to path (relative to working dir),");
                    Say("                                   with '{0}' replaced by 'YYYYMMDDHHMMSS'.", s_DateTimePlacementMarker);
                    Say(" { -ov  | --overview } bool        Controls whether an overview gets written at all.");
                    Say(" { -ovn | --overviewName } name    Output overview to file with given name.");
                    Say(" { -ovp | --overviewPath } path    Output overview to path.");
                    Say(" { -ovs | --overviewSubdirs }      Enables subdir-style output using dateTime.");
                    Say("                                   if --dateTime given.");
                    if(including_unrecommended)
                        Say(" { -pp  | --pprint       } exp     Specifies pretty-print the given expression.");
                    if(including_unrecommended)
                        Say(" { -p   | --prompt       } text    Specifies prompt for this engine app.");
                    if(including_unrecommended)
                        Say(" {      | --quiet        }         Suppresses prompting, greetings, etc.");
                    Say(" { -r   | --recursive    }         Search recursively for input scripts.");
                    if(including_unrecommended)
                        Say(" { -ra  | --resetAssumptions } bool Causes assumptions to be reset at end of every script");
                    Say(" { -rl  | --RL           }         Sets default input mode to RL.");
                    if(including_unrecommended)
                        Say(" { -rle | --RLeval       } rlExpr  Like --eval, but expr is in RL syntax.");
                    Say(" { -sr  | --sourceRoot   } path    Sets the base path for test sources.");
                    Say(" { --symbolics } symbolic_engine   Sets the symbolic engine.");
                    Say(" { -t   | --timeout      } action  Sets timeout action to Ignore or Error.");
                    Say(" { -ue  | --userEfi      } bool    Enables or disable user efis.");
                    Say(" { -vb  | --verbose      }         Verbose mode (normally off for scripts).");
                    Say(" { -vn  | --version      }         Show release version info only, then exit.");
                    Say(" { -wk  | --workers      } num     Use num threads per document (default 1).");

                    Say("");
                    Say("If there are no scripts, or if interactive mode is selected,");
                    Say(CommandKernel.CommandName + " enters an interactive read-eval-print loop");
                    Say("after processing command line arguments.");
                    Say("");
                    Say("Good luck!");
                    Exit();
                }
                else
                {
                    // anything else is a script filename or wildcard
                    if((arg.Length == 0) || arg[0].Equals('-'))
                        return CommandKernel.CommandName + ": Unknown command line argument: " + arg;

                    string baseDir;
                    string[] candidates = CommandUtils.MatchFiles(arg, out baseDir, kernel.Recursive);
                    VirtualEditor.DefaultBaseDir = baseDir;
                    kernel.BaseDir = baseDir;
                    
                    ++param_FilesNamed;

                    if(candidates.Length == 0)
                    {
                        if(arg.IndexOf("*") < 0)
                            Say("Warning: No such file: {0}", arg);
                        else
                            Say("Note: No wildcard files matched: {0}", arg);
                    }
                    else if(kernel.Verbose)
                        Console.WriteLine("Requiring: {0}", kernel.Level);

                    foreach(string candidatefile in candidates)
                    {
                        if(candidatefile.EndsWith(param_Filter) || candidatefile.Equals(arg))
                        {
                            string message;
                            TestScript scr = TestScript.TryCreateFromFile(out message, kernel, candidatefile);
                            if(scr != null)
                                param_TestScripts.Enqueue(scr);
                            else
                                param_ScriptCreationFailures.Enqueue(message);
                        }
                    }
                }
            }

            if(param_FilesNamed > 0 && param_TestScripts.Count == 0)
                Say("Warning: No files matched the file name{0} given.", (param_FilesNamed == 1 ? "" : "s"));

            // Exit now if no files were named but an option asked to exit immediately,
            // because we don't want to jump into interactive tester mode   11/17/2005
            if(param_FilesNamed == 0 && bExitImmediately)
                throw new DoneQuietlyException();

            // Enter the interacive loop if either there were no files named,
            // or --interactive was present (which cleared BatchMode).    11/17/2005
            if(param_FilesNamed == 0 || !(kernel.BatchMode))
            {
                if(param_TestScripts.Count == 0)
                    param_ShowSummary = false;

                string message;
                TestScript scr = TestScript.TryCreateInteractively(out message, kernel);
                if(scr != null)
                    param_TestScripts.Enqueue(scr);                
                else
                    return string.Format("{0}: {1}", CommandKernel.CommandName, message);
            }
            return "";
        }


        static void Say(string s)
        {
            Console.WriteLine(s);
        }

        static void Say(string fmt, params object[] objs)
        {
            Console.WriteLine(string.Format(fmt, objs));
        }

        static void Exit()
        {
            throw new DoneQuietlyException();
        }

        static void Exit(string s)
        {
            Console.WriteLine(s);
            Exit();
        }

        static void Exit(string fmt, params object[] objs)
        {
            Console.WriteLine(string.Format(fmt, objs));
            Exit();
        }
    }

}
