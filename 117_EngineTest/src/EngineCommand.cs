/*
 * Runs one parsed line of a test script against the script's current virtual document. The
 * constructor turns the command word into its canonical form and caches up to six arguments.
 * ExecuteCommand then maps the word to an On… handler and calls it by reflection, and each handler
 * checks its arguments and drives the document through TestScript and its Supervisor. The static
 * constructor scans the class's public members once for HandlerFor, UsesInterface, AssertionTest
 * and TestComponent attributes. From them it builds the command, abbreviation, predicate,
 * component and documentation tables that dispatch and help read. Assertions build an actual
 * string from the document and compare it with the expected text through a predicate looked up the
 * same way, and failed value or error assertions get explanatory hints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Collections;

using System.Collections.Generic;
using System.Reflection;

using System.Text;
using System.Threading;
using System.Xml.XPath;
using Engine.Command;
using Engine.Misc;

using Mcd = Lorrevex;

using System.Globalization;

namespace Engine.Test 
{
  /// <summary>
  /// Each instance holds one command line and its arguments. All lasting state lives in the
  /// TestScript, its Supervisor and the static tables below, which every instance shares.
  /// </summary>
  class EngineCommand : ScriptCommand
  {
    /// <summary>
    /// The raw command word is kept because ProcessAlias reports the name exactly as the user typed
    /// it. m_Arg1 through m_Arg6 hold the s_Missing sentinel when absent, so handlers can compare
    /// or pass them without checking the length first. Arguments beyond the sixth are reachable
    /// only through the partition, as CommandArgsFrom does.
    /// </summary>
    public EngineCommand(TestScript script, string command, string[] args, 
      Engine.Misc.LispUtils.LinePartition partition)
    {
      m_Script = script;
      m_CommandRaw = command;
      // Canonicalizing here, before dispatch, means an accepted abbreviation becomes the full
      // command name. An ambiguous or too-short abbreviation becomes the s_ProcessAlias marker,
      // which ExecuteCommand then dispatches to ProcessAlias.
      m_Command = CanonicalizeCommand(command);
      m_Args = args;
      m_Partition = partition;
      m_Nargs = args.Length;
      // Example: args {"here"} gives m_Nargs 1, m_Arg1 "here", and m_Arg2 through m_Arg6 all equal
      // to the missing sentinel.
      m_Arg1 = m_Nargs > 0 ? args[0] : s_Missing;
      m_Arg2 = m_Nargs > 1 ? args[1] : s_Missing;
      m_Arg3 = m_Nargs > 2 ? args[2] : s_Missing;
      m_Arg4 = m_Nargs > 3 ? args[3] : s_Missing;
      m_Arg5 = m_Nargs > 4 ? args[4] : s_Missing;
      m_Arg6 = m_Nargs > 5 ? args[5] : s_Missing;
    }

    /// <summary>
    /// Handlers number arguments from 1, so m_Arg1 is args[0], and this passes n-1 to the
    /// partition. It is used where a value may span several tokens, as in 'assert name', 'create',
    /// 'select', 'section' and the reason text of 'disable'.
    /// </summary>
    private string CommandArgsFrom(int n)
    { 
      return StringUtils.StringUnquote(m_Partition.JoinedTextFrom(n-1));
    }

    private string CommandText()
    {
      return StringUtils.StringUnquote(m_Partition.JoinedText());
    }

    public string GetCommandMethodName()
    {
      return GetCommandMethodName(m_Command);
    }

    /// <summary>
    /// The ambiguity marker is passed through unchanged, so ExecuteCommand invokes the ProcessAlias
    /// method, which explains the problem to the user. Any other name is looked up in lowercase in
    /// m_CommandTable, and null means no handler is registered under that name.
    /// </summary>
    public static string GetCommandMethodName(string command_name)
    {
      if (command_name == s_ProcessAlias)
      {
        return command_name;
      }

      string lower = command_name.ToLowerInvariant();
      if (!m_CommandTable.Contains(lower))
      {
        return null;
      }
      return (string)m_CommandTable[lower];        
    }

    /// <summary>
    /// Lookup lowercases the input, and every predicate name registered below is already lowercase,
    /// so any capitalization of a predicate name works. Null tells ExecuteTest that the predicate
    /// is unknown.
    /// </summary>
    public static string GetAssertionTestMethodName(string test_name)
    {
      string lower = test_name.ToLowerInvariant();
      if (!s_AssertionTestTable.Contains(lower))
      {
        return null;
      }
      return (string)s_AssertionTestTable[lower];        
    }


    /// <summary>
    /// Convenience overload for callers such as OnTest that do not need to know whether the
    /// predicate name carried a leading '!'.
    /// </summary>
    public bool ExecuteTest(string raw_test_name, string actualStr, string expectedStr)
    {
      bool ignored;
      return ExecuteTest(raw_test_name, actualStr, expectedStr, out ignored);
    }

    /// <summary>
    /// A leading '!' negates any predicate: '!=' runs '=' and inverts its answer, and invert
    /// reports this so DoAssertPredicate can interpret the raw result. raw_test_name must be
    /// non-empty because its first character is read without a guard.
    /// </summary>
    public bool ExecuteTest(string raw_test_name, string actualStr, string expectedStr, out bool invert)
    {
      invert = false;
      string test_name;
      if (raw_test_name[0] == '!')
      {
        test_name = raw_test_name.Substring(1);
        invert = true;
      }
      else
      {
        test_name = raw_test_name;
      }
      string method_name = GetAssertionTestMethodName(test_name);
      if (method_name == null)
      {
        Fail("Unknown test: {0}", test_name);
      }
      try
      {
        // Every predicate is a public static method taking (TestScript, actual, expected) and
        // returning bool. The method name comes from s_AssertionTestTable, which the static
        // constructor fills from AssertionTestAttribute, and the cast to bool relies on that
        // signature.
        bool result = (bool)GetType().InvokeMember(
          method_name,
          BindingFlags.InvokeMethod  
          | BindingFlags.Static
          | BindingFlags.Public,
          null,
          null,
          new object[] { m_Script, actualStr, expectedStr });

        return invert ? !result : result;
      }
      catch (System.Reflection.TargetInvocationException tiEx)
      {
        // Reflection wraps anything thrown inside the predicate in TargetInvocationException.
        // Rethrowing the inner exception lets callers catch the predicate's own exception type
        // instead of the wrapper.
        throw tiEx.InnerException;
      }
    }


    /// <summary>
    /// Example: 'del' maps through s_CommandAliases to 'delete'. 'de' is shorter than the three
    /// characters set by 'del*ete' and maps to s_ProcessAlias. The full word 'delete' is never an
    /// alias key, so it falls through and is returned in lowercase.
    /// </summary>
    public string CanonicalizeCommand(string command_name)
    {
      string lower = command_name.ToLowerInvariant();
      if (s_CommandAliases.Contains(lower))
      {
        return (string)s_CommandAliases[lower];        
      }
      return lower;
    }


    public void ExecuteCommand()
    {
      string command_name = m_Command;
      // Null means the canonical word matched neither the ambiguity marker nor any full command
      // name in m_CommandTable.
      string command_method_name = GetCommandMethodName(command_name);
      if (command_method_name == null)
      {
        Fail("Unknown command: {0}", command_name);
      }

      try
      {
        // Handlers are public instance methods with no parameters. Arguments reach them only
        // through the fields the constructor set, so a new handler must read m_Arg1 and the rest
        // rather than declaring parameters.
        GetType().InvokeMember(
          command_method_name,
          BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
          null,
          this,
          null);
        
      }
      catch (System.Reflection.TargetInvocationException tiEx)
      {
        // Unwrapping here lets assertion failures and the disable or not-required exceptions
        // thrown by handlers reach the caller with their own types.
        throw tiEx.InnerException;
      }
    }

    /// <summary>
    /// Reached only through the s_ProcessAlias marker, meaning the typed word was an ambiguous or
    /// too-short abbreviation. It hands the raw word to AmbiguousNameError for the explanation.
    /// </summary>
    public void ProcessAlias()
    {
      AmbiguousNameError(m_CommandRaw, s_CommandNames);
    }

    /// <summary>
    /// True only when two or more names start with the given text. The description out value lists
    /// the matches, or holds the single name when there is exactly one.
    /// </summary>
    public bool findAmbiguity(string given, List<string> names, out string description)
    {
      string found;
      return findAmbiguity(given, names, out found, out description) > 1;
    }

    /// <summary>
    /// Counts the names that start with given, ignoring case. found is the single match when the
    /// count is exactly one and null otherwise. description lists every match joined by ' or ' in
    /// list order, or is 'nothing' when none match. Example: 'add-r' against the sorted command
    /// names yields 2, found null and description 'add-region-after or add-region-before'.
    /// </summary>
    public int findAmbiguity(string given, List<string> names, out string found, out string description)
    {
      StringBuilder sb = new StringBuilder();
      found = null;
      int n = 0;
      foreach (string name in names)
      {
        if (name.StartsWith(given, StringComparison.InvariantCultureIgnoreCase))
        {
          ++n;
          if (sb.Length == 0)
          {
            found = name;
            sb.AppendFormat("{0}", name);
          }
          else
          {
            // A second match cancels the earlier candidate, so found survives only for a prefix
            // that is unique.
            found = null;
            sb.AppendFormat(" or {0}", name);
          }
        }
      }
      if (n == 0)
      {
        sb.Append("nothing");
      }
      description = sb.ToString();
      return n;
    }

    /// <summary>
    /// With two or more matches this reports the ambiguity. Otherwise the word is a prefix of
    /// exactly one command but shorter than that command's minimum, and the hint and minimum length
    /// recorded by the static constructor build the message. Example: 'de' gives 'The shortest
    /// permissible name for the delete command is del.' 'ali' gives 'There is no short form of the
    /// alias command.', because 'alias' has no '*'.
    /// </summary>
    public void AmbiguousNameError(string given, List<string> names)
    {
      string description;
      if (findAmbiguity(given, names, out description))
      {
        SyntaxError("Ambiguous. The name {0} could mean {1}.", given, description);
        return;
      }
      // s_CommandHints holds whichever command registered this prefix last. The lookup is reliable
      // here only because the ambiguity check above has left a prefix that matches a single
      // command.
      string hint = (string)s_CommandHints[given];
      int minchars = (int)s_CommandMinCharsTable[given];
      if (minchars == hint.Length)
      {
        SyntaxError("There is no short form of the {0} command.", hint);
        return;
      }
      SyntaxError("The shortest permissible name for the {0} command is {1}.", hint, hint.Substring(0, minchars));
    }

    /// <summary>
    /// The name 'add-a*fter' registers add-after with 'add-a' as its shortest accepted form. With
    /// two or more arguments the only accepted shape is '&lt;request&gt; and set &lt;value&gt;',
    /// and its keywords are checked word by word. A single argument is a plain AddAfter of that
    /// request.
    /// </summary>
    [HandlerFor(
      "add-a*fter",
      @"
  add-after <request>
    Insert a new request at the current cursor position using AddAfter.
  add-after <request> and set <value>
    Insert a new request at the current cursor position using AddAfterAndSet.")]
    [UsesInterface(
      "add-after",
      "AddAfter,AddAfterAndSet")]
    public void OnAddAfter()
    {
      if (m_Nargs == 0)
      {
        SyntaxError(s_add_syntax, m_Command);
        return;
      }
      if (m_Nargs > 1)
      {
        if (m_Arg2 != "and" || m_Arg3 != "set")
        {
          SyntaxError(s_add_syntax, m_Command);
        }
        // The set form is exactly four tokens: request, 'and', 'set', value. m_Arg4 becomes the
        // value_spec that DoEdit passes to StartRequest.
        ArgCheck(4);
        DoEdit(EditingModeName.AddAfterAndSet, m_Arg1, m_Arg4);
      }
      else
      {
        ArgCheck(1);
        DoEdit(EditingModeName.AddAfter, m_Arg1);
      }
    }

    /// <summary>
    /// Same argument shapes as OnAddAfter, mapped to AddBefore and AddBeforeAndSet, with 'add-b' as
    /// the shortest accepted form.
    /// </summary>
    [HandlerFor(
      "add-b*efore",
      @"
  add-before <request>
    Insert a new request at the current cursor position using AddBefore.
  add-before <request> and set <value>
    Insert a new request at the current cursor position using AddBeforeAndSet.")]
    [UsesInterface(
      "add-before",
      "AddBefore,AddBeforeAndSet")]
    public void OnAddBefore()
    {
      if (m_Nargs == 0)
      {
        SyntaxError(s_add_syntax, m_Command);
        return;
      }
      if (m_Nargs > 1)
      {
        if (m_Arg2 != "and" || m_Arg3 != "set")
        {
          SyntaxError(s_add_syntax, m_Command);
        }
        ArgCheck(4);
        DoEdit(EditingModeName.AddBeforeAndSet, m_Arg1, m_Arg4);
      }
      else
      {
        ArgCheck(1);
        DoEdit(EditingModeName.AddBefore, m_Arg1);
      }
    }

    /// <summary>
    /// The name has no '*', so every shorter prefix maps to the ambiguity handler. The command
    /// takes no arguments and passes an empty request string to DoEdit.
    /// </summary>
    [HandlerFor(
      "add-region-before",
      @"
    add-region-before
      Insert a new region using AddRegionBefore.")]
    [UsesInterface(
      "add-region-before",
      "AddRegionBefore")]
    public void OnAddRegionBefore()
    {
      if (m_Nargs != 0)
      {
        SyntaxError("AddRegionBefore takes no arguments");
        return;
      }
      DoEdit(EditingModeName.AddRegionBefore, "");
    }

    /// <summary>
    /// Mirror of OnAddRegionBefore that uses the AddRegionAfter editing mode.
    /// </summary>
    [HandlerFor(
      "add-region-after",
      @"
    add-region-after
      Insert a new region using AddRegionAfter.")]
    [UsesInterface(
      "add-region-after",
      "AddRegionAfter")]
    public void OnAddRegionAfter()
    {
      if (m_Nargs != 0)
      {
        SyntaxError("AddRegionAfter takes no arguments");
        return;
      }
      DoEdit(EditingModeName.AddRegionAfter, "");
    }

    /// <summary>
    /// Same shapes as OnAddAfter, inserting under the region at the cursor through AddChild or
    /// AddChildAndSet. 'add-ch' is the shortest accepted form.
    /// </summary>
    [HandlerFor(
      "add-ch*ild",
      @"
  add-child <request>
    Insert a new request at the current cursor position using AddChild.
  add-child <request> and set <value>
    Insert a new request at the current cursor position using AddChildAndSet.")]
    [UsesInterface(
      "add-child",
      "AddChild,AddChildAndSet")]
    public void OnAddChild()
    {
      if (m_Nargs == 0)
      {
        SyntaxError(s_add_syntax, m_Command);
        return;
      }
      if (m_Nargs > 1)
      {
        if (m_Arg2 != "and" || m_Arg3 != "set")
        {
          SyntaxError(s_add_syntax, m_Command);
        }
        ArgCheck(4);
        DoEdit(EditingModeName.AddChildAndSet, m_Arg1, m_Arg4);
      }
      else
      {
        ArgCheck(1);
        DoEdit(EditingModeName.AddChild, m_Arg1);
      }
    }

    /// <summary>
    /// With one argument this reads the alias of the region at &lt;pos&gt;, and with two it sets
    /// it. In both cases the final message reports the alias for the position.
    /// </summary>
    [HandlerFor(
      "alias",
      @"
  alias <pos> <name>
    Assign an alias <name> to the region at position <pos>.
    NOTE: There is presently not a use for such an alias,
          but later there will be.")]
    [UsesInterface(
      "alias",
      "")]
    public void OnAlias()
    {
      ArgCheck(1, 2);
      string what = m_Arg1;
      string name = m_Arg2;
      // allow_end is false, so the position must name an existing region, below the active size.
      int position = ToLocation(what, false);
      if (m_Nargs == 2)
      {
        try
        {
          m_Script.Supervisor.CurrentDocument.SetUserAlias(position, name);
        }
        catch (Exception ex)
        {
          // Any exception from SetUserAlias is reported as a syntax error carrying the document's
          // own message.
          SyntaxError(ex.Message);
        }
      }
      else
      {
        // Read path: name is replaced by the stored alias, so the message below reports whichever
        // of the two cases ran.
        name = m_Script.Supervisor.CurrentDocument.GetUserAlias(position);
      }
      ShowInfo("Alias for {0} is: {1}", what, name);
    }

    /// <summary>
    /// Same checks as 'assert', but passes bBreak true, which reaches AssertionFailed and asks for
    /// a debugger break on failure.
    /// </summary>
    [HandlerFor(
      "insist",
      @"
  insist <arg1> <arg2>...
    Like 'assert <arg1> <arg2>...' but does a debugger break upon failures.")]
    [UsesInterface(
      "insist",
      "")]
    public void OnInsist()
    {
      OnAssertInternal(true);
    }

    /// <summary>
    /// All assertion kinds go through OnAssertInternal with bBreak false. This help text is what
    /// 'help assert' prints after PrepareDocumentation strips its leading line break.
    /// </summary>
    [HandlerFor(
      "assert",
      @"
  assert auto-calc = {True|False}
    Assert that Mathcad's AutoCalc functionality is on or off.
  assert builtins = <names>
    Assert that the set of builtins established are <names>.
    The names are comma-separated.
  assert busy = {True|False}
    Assert that the engine's IsBusy propery is True or False.
  assert component-value <place> in <n> = <val>
    Assert that the value of location <place> in component <n> is <val>.
  assert culture = <name>
    Assert that the CurrentCulture is <name>.
  assert cursor = <n>
    Assert that the document cursor is at position <n>.
  assert errloc <pos>[@<index>,<depth>] = <n>
    Assert that the locus of the error in the express is <n>.
  assert errmsg <pos>[@<index>,<depth>] = <msg>
    Assert that the last result was an error of the indicated kind.
  assert errors <pos> = <nestings>
    Assert that the region at position <pos> has errors described by <nestings>,
    a comma-separated list of nesting depths of each error for the region.
  assert errreg <pos>[@<index>,<depth>] = <region>
    Assert that the region associated with the offending operator is <region>.
  assert errtag <pos>[@<index>,<depth>] = <tag>
    Assert that the tag associated with the offending operator is <tag>.
    Testing this is meaningful only if you've hard-coded a tag into your script.
  assert imagpart <pos> <predicate> <text>
    Assert that imag part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert input <pos> <predicate> <text>
    Assert that input at position <pos> is <text>.
    according to <predicate> (usually '=', but see 'help predicates').
  assert labels <pos> <predicate> <text>
    Assert that the resolved labels at <pos> are <text>
    according to <predicate> (often '=' or 'line=' or 'labels=', but
    see 'help predicates').
  assert math-schema = {Classic|Prime2|<n>}
    Assert that the current math schema is equal to the given schema.
  assert message-queue-size = <n>
    Assert that the document cursor is at position <n>.
  assert name = <name>
    Assert that the document name is <name>.
  assert option <name> = <value>
    Assert that the current setting of option <name> is <value>.
  assert ready <pos> = {True|False}
    Assert that the indicated value is done computing.
  assert realpart <pos> <predicate> <text>
    Assert that real part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert size = <n>
    Assert that the document size is <n>.
  assert synchronous-callbacks = {True|False}
    Assert that synchronous callbacks are on or off.
  assert time <pos> <predicate> <time> {calibrated|raw}
    Assert that the raw or calibrated time is a certain value.
    A calibrated value is the only value likely to have any meaning on another machine,
    although this entire feature is experimental.
  assert unitpart <pos> <predicate> <text>
    Assert that unit part at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert unit-system = <name>
    Assert that the document unit system is <name>.
  assert up-to-date = {True|False}
    Assert that the engine's IsUpToDate property is True or False.
  assert value <pos> <predicate> <text>
    Assert that value at position <pos> is <text>
    according to <predicate> (usually '=', but see 'help predicates').
  assert variable-dependencies <pos> <predicate> <varlist>
    Assert that variable-dependencies at position <pos> is <varlist>
    according to <predicate> (usually '=', but see 'help predicates').
    NOTE: Shows only dependencies involving variables prefixed by 'mc_'.")]
    [UsesInterface(
      "assert",
      "Automation")]
    public void OnAssert()
    {
      OnAssertInternal(false);
    }

    // Implementation of both "assert" and "insist".
    public void OnAssertInternal(bool bBreak)
    {
      // The first argument picks the assertion kind and is lowercased so 'Value' and 'value'
      // match. Each case builds an actual string from the current document and calls
      // DoAssertPredicate with the user's predicate and expected text. Argument positions differ
      // by case: 'assert value here = 3' reads m_Arg2 as location, m_Arg3 as predicate and m_Arg4
      // as expected.
      string what = m_Arg1.ToLowerInvariant();
      // These flags are read only in the realpart, imagpart and unitpart case, to choose which
      // part of the scalar to extract.
      bool bRealPart = what.Equals("realpart");
      bool bImagPart = what.Equals("imagpart");
      bool bUnitPart = what.Equals("unitpart");
      switch (what)
      {
        // A plain '=' is upgraded to the case-insensitive predicate, so 'assert unit-system = si'
        // passes whatever capitalization the enum's ToString produces. Any other predicate is used
        // exactly as given.
        case "unit-system":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              (m_Arg2 == "=") ? "=case-insensitive" : m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.UnitSystem.ToString());
          }
          break;
        // The boolean cases compare against bool.ToString(), so with '=' the expected text must
        // read 'True' or 'False' with that capitalization.
        case "auto-calc":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.AutoCalcEnabled().ToString());

          }
          break;
        case "synchronous-callbacks":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.GetSynchronousCallbacks().ToString());

          }
          break;
        // Both sides are normalized to version numbers. The expected word goes through
        // parseMathSchemaVersion, so 'assert math-schema = Prime2' compares '50' with the version
        // derived from the current namespace URI.
        case "math-schema":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              parseMathSchemaVersion(m_Arg3).ToString(),
              Mathcad.Automation.Value.MathNamespaceUriVersion.ToString());
          }
          break;
        case "message-queue-size":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.GetMessageQueueSize().ToString());
          }
          break;
        case "busy":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.IsBusy().ToString());
          }
          break;
        case "up-to-date":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.IsUpToDate().ToString());
          }
          break;
        case "cursor":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.Cursor.ToString());
          }
          break;
        case "builtins":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.BuiltinVariablesString());
          }
          break;
        // CultureInfo formats as its culture name, so the expected text is a name in the same form
        // the 'culture' command accepts.
        case "culture":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              String.Format("{0}", Thread.CurrentThread.CurrentCulture));
          }
          break;
        // The expected name is the text from the third argument on, so a document name containing
        // spaces can be asserted. MinArgCheck allows the extra tokens this needs.
        case "name":
          {
            MinArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              CommandArgsFrom(3),
              m_Script.CurrentDocument.Name);
          }
          break;
        case "size":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.ActiveSize.ToString());
          }
          break;
        // Compares the document's worker thread count, the same number the 'workers' command sets
        // and reports.
        case "workers":
          {
            ArgCheck(3);
            DoAssertPredicate(
              bBreak,
              what,
              null,
              m_Arg2,
              m_Arg3,
              m_Script.CurrentDocument.WorkerThreads.ToString());
          } break;
        // Shape: assert option <name> <predicate> <value>. A null from GetOption means the
        // document does not know the name, and the assertion fails before any comparison. The
        // option name becomes the locator in failure messages.
        case "option":
          {
            ArgCheck(4);
            string optionName = m_Arg2;
            object optionValue = m_Script.CurrentDocument.GetOption(optionName);
            if (optionValue == null)
            {
              Fail("Unable to get option value named {0}", optionName);
            }
            DoAssertPredicate(
              bBreak,
              what,
              optionName,
              m_Arg3,
              m_Arg4,
              optionValue.ToString());
          }
          break;
        // Shape: assert component-value <place> in <n> <predicate> <value>. The 'in' keyword is
        // checked but not otherwise used. The component is locked only for the read and unlocked
        // in finally, so a read that throws does not leave it locked for later commands.
        case "component-value":
          {
            ArgCheck(6);
            string place = m_Arg2;
            string ignored1 = m_Arg3;
            string component = m_Arg4;
            string predicate = m_Arg5;
            string expected = m_Arg6;
            if (ignored1 != "in")
            {
              SyntaxError("Syntax is: assert component-value <place> in <n> = <val>");
            }
            int component_num;
            // Resolves a positive registration number given earlier to register-component, or
            // stops with a syntax error.
            IMathcadComponent component_interface = FindRegisteredComponent(component, out component_num);

            string answer;
            try
            {
              component_interface.LockComponent();
              answer = component_interface.GetValue(place).ToString();
            }
            finally
            {
              component_interface.UnlockComponent();
            }
            DoAssertPredicate(
              bBreak,
              what,
              String.Format("{0} in {1}", place, component),
              predicate,
              expected,
              answer);
          }
          break;
        // The expected text runs from the fourth argument on. IsReady reports whether the result
        // at the position has finished computing, rendered as True or False.
        case "ready":
          {
            MinArgCheck(4);
            int location = ToLocation(m_Arg2, false);
            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              CommandArgsFrom(4),
              m_Script.CurrentDocument.IsReady(location).ToString());
          }
          break;
        // Same shape as 'ready', comparing the variable dependency list the document renders for
        // the position.
        case "variable-dependencies":
          {
            MinArgCheck(4);
            int location = ToLocation(m_Arg2, false);
            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              CommandArgsFrom(4),
              m_Script.CurrentDocument.VariableDependenciesString(location));
            break;
          }
        case "dependencies":
          {
            MinArgCheck(4);
            int location = ToLocation(m_Arg2, false);
            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              CommandArgsFrom(4),
              m_Script.CurrentDocument.DependenciesString(location));
            break;
          }
        // Shape: assert variable-dependents <pos> <deps> <predicate> <expected...>. The third
        // argument goes to VariableDependentsString together with the parsed location.
        case "variable-dependents":
          {
            MinArgCheck(5);
            string where1 = m_Arg2;
            string deps = m_Arg3;
            string predicate = m_Arg4;
            string expected = CommandArgsFrom(5);
            DoAssertPredicate(
              bBreak,
              what,
              where1,
              predicate,
              expected,
              m_Script.CurrentDocument.VariableDependentsString(ToLocation(where1, false), deps));
            break;
          }
        // The third argument is handed to DependentsString and the fourth is used as the
        // predicate. So this case reads 'assert dependents <pos> <x> <predicate> <expected...>',
        // the same token order as variable-dependents.
        case "dependents":
          {
            MinArgCheck(5);
            string where1 = m_Arg2;
            string predicate = m_Arg3;
            string deps= m_Arg4;
            string expected = CommandArgsFrom(5);
            DoAssertPredicate(
              bBreak,
              what,
              where1,
              deps,
              expected,
              m_Script.CurrentDocument.DependentsString(ToLocation(where1, false), predicate));
            break;
          }
        // 'time' turns the execution time into text with a factor of 1. 'calibrated-time' uses the
        // factor stored by 'calibrate' and fails if no calibration was recorded. ArgCheck(4, 5)
        // also accepts a fifth token.
        case "time":
        case "calibrated-time":
          {
            ArgCheck(4, 5);
            string where1 = m_Arg2;
            string predicate = m_Arg3;
            string expected = m_Arg4;
            String whichTime = m_Arg5;
            bool calibrated = (what != "time");
            double calibration = 1;      // no change unless calibrating
            if (calibrated)
            {
              if (m_Script.SpeedCalibrated)
              {
                calibration = m_Script.SpeedCalibration;
              }
              else
              {
                Fail("No calibration has been done.");
              }
            }
            // PeekValue reads the stored result without waiting. ToExecutionTimeString combines
            // its timing with the calibration factor into the compared text.
            string actual = m_Script.ToExecutionTimeString(
                m_Script.CurrentDocument.PeekValue(ToLocation(where1, false)),
                calibration);
            DoAssertPredicate(
              bBreak,
              what,
              where1,
              predicate,
              expected,
              actual);
            break;
          }
        // Compares the request text stored at the position, not its computed value. The expected
        // text may span several tokens.
        case "input":
          {
            MinArgCheck(4);
            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              CommandArgsFrom(4),
              m_Script.CurrentDocument.RegionRequestStringAt(ToLocation(m_Arg2, false)));
            break;
          }
        // The value case first reads any primary error at the location. For a non-symbolic request
        // that carries an error, it raises an implied errmsg assertion expecting NO_ERROR, so the
        // failure shows the error text instead of a value comparison. The one exception is 'assert
        // value <pos> = <null/>', which checks that nothing is defined.
        case "value":
          {
            ArgCheck(4);
            string where1 = m_Arg2;
            string predicate = m_Arg3;
            string expected = m_Arg4;
            List<Pair> indexList;
            // A location with '@' indices, such as '4@1,2', fills indexList, and below that
            // selects one matrix element instead of the whole value.
            int location = ToLocation(where1, out indexList, false);
            IDictionary resultSoFar = m_Script.CurrentDocument.PeekValue(location);
            string errmsg = CommandUtils.ToErrMsgString(CommandUtils.SelectPrimaryErrorFromDictionary(resultSoFar), true);
            // Placeholder kept when no display string is produced. ConsiderHinting treats it like
            // a missing value.
            string actual = "<uninitialized/>";
            try
            {
              if (!m_Script.CurrentDocument.IsSymbolicRequest(location) &&
                  !errmsg.Equals("NO_ERROR"))
              {
                if (predicate != "=" ||
                    expected != "<null/>")
                { // catch testing the value in case it isn't even defined
                  // A message recorded for this location elsewhere, such as a wait timeout from
                  // OnWait, replaces the engine's error text when one exists.
                  string onemessage = OtherErrorMessageAt(location);
                  if (onemessage != null)
                  {
                    errmsg = onemessage;
                  }
                  // bExplicit false marks the failure as '(implied) assert' in its message, which
                  // also steers the hints ConsiderHinting adds.
                  DoAssertPredicate(
                    bBreak,
                    "errmsg",
                    where1,
                    "=",
                    "NO_ERROR",
                    errmsg,
                    false);
                }
              }
              // Element path: the '%result' entry of the result dictionary must be a matrix. The
              // chosen element is rendered simplified unless the display mode is UnsimplifiedXML.
              if (indexList.Count > 0)
              {
                IDictionary dict = m_Script.CurrentDocument.PeekValue(location);
                if (dict == null)
                {
                  Fail(s_msg_PrematureMatrixDestructuring);
                }
                Mathcad.Automation.MatrixValue matrix = dict["%result"] as Mathcad.Automation.MatrixValue;
                if (matrix == null)
                {
                  Fail(s_msg_InappropriateMatrixDestructuring);
                }
                actual = CommandUtils.ToDisplayMatrixElement(
                  matrix,
                  indexList,
                  m_Script.DisplayMode != DisplayModeName.UnsimplifiedXML);
                DoAssertPredicate(
                  bBreak,
                  what,
                  where1,
                  predicate,
                  expected,
                  actual);
              }
              else
              {
                // Whole-value path: the peeked result is rendered with the script's current
                // display mode, as 'show' would print it.
                actual = m_Script.ToDisplayString(m_Script.CurrentDocument.PeekValue(location));
                DoAssertPredicate(
                  bBreak,
                  what,
                  where1,
                  predicate,
                  expected,
                  actual);
              }
            }
            catch (AssertionFailure ex)
            {
              // Hints are attached to the same failure object, which is then rethrown, so the
              // assertion still fails and now carries the extra explanation.
              ConsiderHinting(AssertionType.Value, ex, location,resultSoFar,errmsg, actual);
              throw ex;
            }
          }
          break;
        // Extracts one part of a scalar result. An error at the location first raises an implied
        // errmsg assertion expecting NO_ERROR. The scalar comes from a matrix element when '@'
        // indices are given and from the value proxy otherwise, and a missing or non-scalar value
        // fails.
        case "realpart":
        case "imagpart":
        case "unitpart":
          {
            ArgCheck(4);
            string where1 = m_Arg2;
            List<Pair> indexList;
            int location = ToLocation(where1, out indexList, false);
            string errmsg = CommandUtils.ToErrMsgString(CommandUtils.SelectPrimaryErrorFromDictionary(m_Script.CurrentDocument.PeekValue(location)), true);
            if (!errmsg.Equals("NO_ERROR"))
            {
              DoAssertPredicate(
                bBreak,
                "errmsg",
                where1,
                "=",
                "NO_ERROR",
                errmsg,
                false);
            }

            Mathcad.Automation.IScalarValueProxy scalar;
            if (indexList.Count > 0)
            {
              IDictionary dict = m_Script.CurrentDocument.PeekValue(location);
              if (dict == null)
              {
                Fail(s_msg_PrematureMatrixDestructuring);
              }
              Mathcad.Automation.MatrixValue matrix = dict["%result"] as Mathcad.Automation.MatrixValue;
              if (matrix == null)
              {
                Fail(s_msg_InappropriateMatrixDestructuring);
              }
              scalar = CommandUtils.ToValueProxyMatrixElement(
                matrix,
                indexList,
                m_Script.DisplayMode != DisplayModeName.UnsimplifiedXML).AsScalar;
            }
            else
            {
              // indexList is empty on this branch, so m_Arg2 contains no '@' and parsing it again
              // yields the same location as before.
              Mathcad.Automation.IValueProxy proxy = m_Script.CurrentDocument.PeekValueProxy(
                  ToLocation(m_Arg2, false),
                  m_Script.DisplayMode != DisplayModeName.UnsimplifiedXML);
              scalar = (proxy == null) ? null : proxy.AsScalar;
            }
            if (scalar == null)
            {
              Fail("invalid target for realpart, imagpart, and unitpart asserts");
            }

            // bRealPart true selects the real part and false the imaginary part. unitpart takes
            // the other branch and compares the unit XML.
            if (bRealPart || bImagPart)
            {
              DoAssertPredicate(
                  bBreak,
                  what,
                  m_Arg2,
                  m_Arg3,
                  m_Arg4,
                  CommandUtils.scalarPartXML(scalar, bRealPart));
            }
            else
            {
              DoAssertPredicate(
                  bBreak,
                  what,
                  m_Arg2,
                  m_Arg3,
                  m_Arg4,
                  CommandUtils.unitPartXML(scalar));
            }
          }
          break;
        // The location syntax '<pos>@<depth>,<index>' picks one error among nested or multiple
        // errors; see ToErrorLocation. bNew comes from EnoughStringEqual against 'errmsg-new' and
        // is passed to both PeekValue and SelectErrorFromDictionary.
        case "errmsg":
        case "errmsg-new":
          {
            MinArgCheck(4);
            bool bNew = EnoughStringEqual(what, "errmsg-new", 8);
            int depth, index;
            int location = ToErrorLocation(m_Arg2, out depth, out index);
            IDictionary resultSoFar = m_Script.CurrentDocument.PeekValue(location, bNew);
            string errmsg = CommandUtils.ToErrMsgString(CommandUtils.SelectErrorFromDictionary(resultSoFar, depth, index, bNew), true);
            try
            {
              DoAssertPredicate(
                bBreak,
                what,
                m_Arg2,
                m_Arg3,
                CommandArgsFrom(4),
                errmsg);
            }
            catch (AssertionFailure ex)
            {
              // On failure the current display value is computed, so the hints can mention a value
              // that exists where an error was expected.
              string actual_value = m_Script.ToDisplayString(m_Script.CurrentDocument.PeekValue(location));
              ConsiderHinting(AssertionType.Error, ex, location, resultSoFar, errmsg, actual_value);
              throw ex;
            }
          }
          break;
        // Compares the error locus that ToErrLocString formats from the selected error.
        case "errloc":
          {
            ArgCheck(4);
            int depth, index;
            int location = ToErrorLocation(m_Arg2, out depth, out index);
            Exception ex = CommandUtils.SelectErrorFromDictionary(
              m_Script.CurrentDocument.PeekValue(location),
              depth, index,
              false);
            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              m_Arg4,
              CommandUtils.ToErrLocString(ex));
          }
          break;
        // Valid only while the document option 16_bit_tags is set. GetOption's result is cast to
        // bool, so that option must exist and hold a boolean.
        case "errreg":
          {
            ArgCheck(4);
            if ((bool)m_Script.CurrentDocument.GetOption("16_bit_tags"))
            {
              int depth, index;
              int location = ToErrorLocation(m_Arg2, out depth, out index);
              Exception ex = CommandUtils.SelectErrorFromDictionary(
                m_Script.CurrentDocument.PeekValue(location),
                depth, index,
                false);
              string errreg = CommandUtils.ToErrRegionNameString(ex, m_Script.CurrentDocument);
              DoAssertPredicate(
                bBreak,
                what,
                m_Arg2,
                m_Arg3,
                m_Arg4,
                errreg);
            }
            else
            {
              SyntaxError("You can only use \"assert errreg\" in option 16_bit_tags.");
            }
          }
          break;
        // The tag text comes from ToErrRegionTagString under 16_bit_tags and from ToErrTagString
        // otherwise. The error is selected before the option is checked.
        case "errtag":
          {
            ArgCheck(4);
            int depth, index;
            int location = ToErrorLocation(m_Arg2, out depth, out index);
            Exception ex = CommandUtils.SelectErrorFromDictionary(
              m_Script.CurrentDocument.PeekValue(location),
              depth, index,
              false);
            if ((bool)m_Script.CurrentDocument.GetOption("16_bit_tags"))
            {
              DoAssertPredicate(
                bBreak,
                what,
                m_Arg2,
                m_Arg3,
                m_Arg4,
                CommandUtils.ToErrRegionTagString(ex));
            }
            else
            {
              DoAssertPredicate(
                bBreak,
                what,
                m_Arg2,
                m_Arg3,
                m_Arg4,
                CommandUtils.ToErrTagString(ex));
            }
          }
          break;
        // Summarizes every error at the location as nesting depths, matching the comma-separated
        // form described in the help text.
        case "errors":
          {
            ArgCheck(4);

            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              m_Arg4,
              CommandUtils.ErrorsInfoStringFromDictionary(m_Script.CurrentDocument.PeekValue(ToLocation(m_Arg2, false))));
          }
          break;
        // Compares the resolved label mapping at the position. It is usually paired with the
        // labels= predicate, which treats tag fields specially.
        case "labels":
          {
            ArgCheck(4);

            DoAssertPredicate(
              bBreak,
              what,
              m_Arg2,
              m_Arg3,
              m_Arg4,
              m_Script.ToLabelsMappingString(m_Script.CurrentDocument.PeekValue(ToLocation(m_Arg2, false))));
          }
          break;
      // Unrecognized kinds end as syntax errors naming the lowercased kind.
      default:
          SyntaxError("Invalid assertion '{0}'.", what);
          break;
      }
    }


    /// <summary>
    /// Adds hints to a failed value or errmsg assertion. The region may be inert or a fragment, or
    /// its result may not be ready, with worker, busy and up-to-date details. An unexpected error
    /// or value may exist, or a recent message may be recorded for the location. Exceptions while
    /// gathering hints are swallowed, so the original failure is what propagates.
    /// </summary>
    private void ConsiderHinting(AssertionType type, AssertionFailure e, int location, IDictionary resultSoFar, string errmsg, string actual_value)
    {
      // Hints apply only when no error was found or the actual value is one of the two
      // placeholders. Any other failure is rethrown by the caller without hints.
      if (errmsg == CommandUtils.NoError || actual_value == "<null/>"
        || actual_value == "<uninitialized/>")
      {
        try
        {
          string more_problems = OtherErrorMessageAt(location);
          RegionClassification region_classification = m_Script.CurrentDocument.ClassifyRegionRequestAt(location);
          if (region_classification == RegionClassification.Inert)
          {
            e.AddHint("The specified region is not evaluable.");
            // Inert regions are not evaluated automatically once auto-eval mode is off, which
            // 'mode auto-eval' controls.
            if (!m_Script.AutoEvalMode)
            {
              e.AddHint("You are in 'mode auto-eval False' and need to use (eval ...) explicitly.");
            }
          }
          if (region_classification == RegionClassification.Fragment)
          {
            e.AddHint("This specified region is just a fragment.");
          }
          // An unready result leads to checks on workers, busy state and up-to-date state, because
          // each can explain the missing value.
          if (!m_Script.CurrentDocument.IsReady(location))
          {
            e.AddHint("The location being tested doesn't have a result ready.  Maybe a missing or timed-out 'wait'?");
            if (!m_Script.CurrentDocument.UsingWorkers)
            {
              e.AddHint("Workers are stopped and won't produce values until you do 'start'.");
            }
            if (m_Script.CurrentDocument.IsBusy())
            {
              e.AddHint("Workers for the current document are still busy.");
            }
            if (!m_Script.CurrentDocument.IsUpToDate())
            {
              e.AddHint("The current document is not up-to-date.");
            }
          }
          // For an explicit value assertion, an error found at the location is reported. For an
          // explicit errmsg assertion that found no error but had a result, a shortened form of
          // that value is reported.
          if (type == AssertionType.Value)
          {
            if (e.Explicit && errmsg != CommandUtils.NoError)
            {
              e.AddHint("An error was reported at this location: {0}", FileUtils.ContractUnicode(errmsg));
            }
          }
          else if (type == AssertionType.Error)
          {
            if (e.Explicit && errmsg == CommandUtils.NoError
              && resultSoFar != null)
            {
              e.AddHint("There was a value at this location: {0}", FileUtils.ContractUnicode(SummarizeValue(actual_value)));
            }
          }
          // The recorded message is offered only when no value exists at all. This is where 'Wait
          // timed out' strings set by OnWait appear.
          if (CommandUtils.HasNoValue(resultSoFar)
            && more_problems != null)
          {
            e.AddHint("A recent problem that may be relevant: {0}", FileUtils.ContractUnicode(more_problems));
          }
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Shortens a display string for use in a hint. Self-closing elements and unrecognized shapes
    /// pass through unchanged, and a matrix keeps only its opening tag. An apply keeps its opening
    /// tag, plus the next tag when that one is self-closing. Example:
    /// '&lt;ml:apply&gt;&lt;ml:plus/&gt;&lt;ml:id&gt;a&lt;/ml:id&gt;&lt;/ml:apply&gt;' becomes
    /// '&lt;ml:apply&gt;&lt;ml:plus/&gt;...&lt;/apply&gt;'.
    /// </summary>
    private string SummarizeValue(string xml)
    {
      if (xml == null)
      {
        return "null";
      }
      if (xml.EndsWith("/>"))
      {
        return xml;
      }
      else if (xml.EndsWith("</ml:matrix>"))
      {
        // Example: a matrix string beginning '<ml:matrix rows='2' cols='1'>' is cut after its
        // first '>' and closed with '...</ml:matrix>'.
        return String.Format("{0}...</ml:matrix>", xml.Substring(0,xml.IndexOf('>')+1));
      }
      else if (xml.EndsWith("</ml:apply>"))
      {
        int firstGT = xml.IndexOf('>');
        int nextGT = xml.IndexOf('>',firstGT+1);
        return String.Format("{0}...</apply>", (xml[nextGT-1] == '/') ? xml.Substring(0,nextGT+1) : xml.Substring(0,firstGT+1));
      }
      else
      {
        return xml;
      }
    }

    /// <summary>
    /// Returns the message stored by SetOtherErrorMessageAt for the location. Callers treat null as
    /// no message.
    /// </summary>
    private string OtherErrorMessageAt(int location)
    {
      return m_Script.CurrentDocument.GetOtherErrorMessageAt(location);
    }


    /// <summary>
    /// Stores the '%time' entry of the result at the position as the script's speed calibration.
    /// 'assert calibrated-time' later passes that factor to ToExecutionTimeString. The entry is
    /// unboxed as a double, so it must be stored as one.
    /// </summary>
    [HandlerFor(
      "calibrate",
      @"
  calibrate <position>
    Use the region at the indicated position as a speed baseline.")]
    [UsesInterface(
      "calibrate",
      "")]
    public void OnCalibrate()
    {
      ArgCheck(1);
      string position = m_Nargs == 0 ? "here" : m_Arg1;
      int loc;
      // The end position is not accepted, and the last argument makes bad positions raise their
      // own syntax errors.
      if (ParseLocation(position, false, out loc, true))
      {
        IDictionary resultValue = m_Script.CurrentDocument.PeekValue(loc);
        if (resultValue == null)
        {
          Fail("No result information available.");
        }
        object execTime = resultValue["%time"];
        if (execTime == null)
        {
          Fail("No execution time available.");
        }
        ShowInfo("Calibration = {0}",execTime);
        m_Script.SpeedCalibration = (double)execTime;
      }
      else
      {
        SyntaxError("Invalid location.");
      }
    }

    /// <summary>
    /// The name is the text from the first argument to the end of the line, so document names may
    /// contain spaces.
    /// </summary>
    [HandlerFor(
      "create",
      @"
  create <name>
    Create a document named name.")]
    [UsesInterface(
      "create",
      "")]
    public void OnCreate()
    {
      MinArgCheck(1);
      string name = CommandArgsFrom(1);
      if (!m_Script.Supervisor.CreateDocument(name))
      {
        Fail("Unable to create virtual document named '{0}'.", name);
      }
    }

    /// <summary>
    /// With no argument the request at the cursor is deleted. 'here', 'this' and '.' are synonyms,
    /// the same words ParseLocation accepts for the cursor.
    /// </summary>
    [HandlerFor(
      "del*ete",
      @"
  delete {here|this|.}
    Delete the node here (at cursor) or all nodes.
  delete all
    Delete all nodes.")]
    [UsesInterface(
      "delete",
      "remove")]
    public void OnDelete()
    {
      ArgCheck(0, 1);
      string what = m_Nargs == 0 ? "here" : m_Arg1;
      if (StringEqual(what, "here") || StringEqual(what, "this") || StringEqual(what, "."))
      {
        m_Script.CurrentDocument.DeleteRequest();
      }
      else if (StringEqual(what, "all"))
      {
        m_Script.CurrentDocument.DeleteAllRequests();
      }
      else
      {
        SyntaxError("The only valid delete options are 'here' and 'all'.");
      }
    }

    /// <summary>
    /// Registered with an empty body, so 'dbg' lines parse and run without any effect.
    /// </summary>
    [HandlerFor(
      "dbg",
      @"
  dbg
    Debug")]
    [UsesInterface(
      "dbg",
      "")]

    public void OnDbg()
    {
    }

    /// <summary>
    /// Sets both the formatting culture and the UI culture of the current thread. That changes
    /// later number parsing on this thread, such as Double.TryParse in mode and option commands and
    /// double.Parse in the numeric predicates. An invalid culture name fails with the framework's
    /// message.
    /// </summary>
    [HandlerFor(
      "culture",
      @"
  culture
    Show the current culture.
  culture <spec>
    Set the current culture to the culture specified by <spec>.")]
    public void OnCulture()
    {
      ArgCheck(0, 1);
      string culture_spec = m_Arg1;
      if (m_Nargs == 0)
      {
        ShowInfo("Current culture is: {0}",Thread.CurrentThread.CurrentCulture);
        ShowInfo("Current UI culture is: {0}",Thread.CurrentThread.CurrentUICulture);
      }
      else
      {
        try
        {
          CultureInfo new_culture = new CultureInfo(culture_spec);
          Thread.CurrentThread.CurrentCulture = new_culture;
          Thread.CurrentThread.CurrentUICulture = new_culture;
        }
        catch (Exception ex)
        {
          Fail("{0}", ex.Message);
        }
      }
    }


    /// <summary>
    /// With no argument this discards the current document by its name. Otherwise the rest of the
    /// line is the name.
    /// </summary>
    [HandlerFor(
      "discard",
      @"
  discard
    Discard the current virtual document.
  discard <name>
    Discard the existing virtual document named <name>.")]
    [UsesInterface(
      "discard",
      "")]
    public void OnDiscard()
    {
      string name = m_Nargs == 0 ? m_Script.CurrentDocument.Name : CommandArgsFrom(1);
      if (!m_Script.Supervisor.DiscardDocument(name))
      {
        Fail("Unable to discard virtual document named '{0}'.", name);
      }
    }

    /// <summary>
    /// Shares DisableScript with 'disable' and differs only in the action passed. The kind word
    /// becomes 'injured'.
    /// </summary>
    [HandlerFor(
      "injure",
      @"
  injure unless <tags> because <reason>
    Make the script optional notwithstanding its criticality because it 
    is known to be injured. This is done unless one or more of the 
    indicated tags was specified to mcengtest. The <tags> should be 
    separated by commas with no embedded spaces.  The <reason> should
    be a phrase suitable to follow 'because' in a sentence, and should 
    explain why the test is injured.")]
    public void OnInjured()
    {
      DisableScript(CommandKernel.OptionalScriptAction);
    }

    /// <summary>
    /// Uses the disabled action, and the kind word becomes 'disabled'.
    /// </summary>
    [HandlerFor(
      "disable",
      @"
  disable unless <qualities> because <reason>
    Disable this script unless one or more of the indicated tags was
    specified to mcengtest. The <tags> should be separated by commas 
    with no embedded spaces.  The <reason> should be a phrase suitable
    to follow 'because' in a sentence, and should explain why the 
    test is normally disabled.")]
    public void OnDisable()
    {
      DisableScript(CommandKernel.DisabledScriptAction);
    }

    /// <summary>
    /// Accepts '&lt;cmd&gt; because &lt;reason...&gt;' or '&lt;cmd&gt; unless &lt;tags&gt; because
    /// &lt;reason...&gt;'. If any listed tag, or the special ALL, is among the enabled tags, it
    /// only announces that and returns. Otherwise it records the reason, tags and kind on the
    /// script and marks its status disabled. A period is appended to the reason when missing.
    /// </summary>
    public void DisableScript(IgnorableActionName action)
    {
      // Example: 'disable' gives kind 'disabled' and 'injure' gives 'injured'. The kind appears in
      // announcements and is stored as DisabledKind.
      string kind = m_Command + "d";
      string syntax = String.Format("Syntax is: {0} [ unless <qualities> ] because <reason>", m_Command);
      string tags = "";
      string because = "MISSING";
      string why = "UNKNOWN";
      if (m_Arg1 == "unless")
      {
        tags = m_Arg2;
        because = m_Arg3;
        why = CommandArgsFrom(4);
      }
      else if (m_Arg1 == "because")
      {
        // In this form m_Arg1 is the keyword itself, so the check below passes and the reason
        // starts at the second argument.
        because = m_Arg1;
        why = CommandArgsFrom(2);
      }
      else
      {
        SyntaxError(syntax);
      }
      
      if (because != "because")
      {
        SyntaxError(syntax);
      }
      // Tags are the comma-separated third token. Without 'unless' the list is parsed from an
      // empty string.
      List<string> tagList = CommandUtils.ParseTags(tags);
      {
        bool enabled = false;
        tagList.ForEach(delegate(string tag)
        {
          // The lowercase word 'all' may not be listed as a tag. The enabled set is checked for
          // 'ALL' separately after the loop.
          if (StringEqual(tag, "all"))
          {
            SyntaxError("The special tag '{0}' may not be used with '{1} unless'.", tag, m_Command);
          }
          // Every listed tag is checked, so each enabled one is announced and not just the first.
          if (CommandKernel.EnabledTags.Contains(tag))
          {
            m_Script.Supervisor.Announce("Script will NOT be treated as {0} because tag {1} was enabled.", kind, tag);
            enabled = true;
          }
        });
        if (CommandKernel.EnabledTags.Contains("ALL"))
        {
          m_Script.Supervisor.Announce("Script will NOT be treated as {0} because ALL tags were enabled.", kind);
          enabled = true;
        }
        if (enabled)
        {
          return;
        }
      }
      if (!why.EndsWith("."))
      {
        why += ".";
      }
      // This state is recorded even in interactive sessions, where the script then keeps running.
      m_Script.DisabledReason = why;
      m_Script.DisabledTags = tagList;
      m_Script.DisabledKind = kind;
      m_Script.DocumentStatus = DocumentStatusName.disabled;
      // Only the Hurry action stops the script. Interactive sessions keep running and only print a
      // notice, so the user is not cut off mid-session.
      if (action == IgnorableActionName.Hurry)
      {
        if (!m_Script.Interactive)
        {
          throw new DisabledException(why);
        }
        else
        {
          ShowInfo("If this were not an interactive session, this script would have terminated.");
        }
      }
    }

    /// <summary>
    /// Handles 'document &lt;quality&gt; = &lt;value...&gt;'. 'title' prints a level-1 heading.
    /// 'status' must name a DocumentStatusName member other than disabled and may not change once
    /// set, and declaring it on an optional script while hurrying stops the script. Each quality is
    /// also written as a property into the supervisor's XML report when one exists.
    /// </summary>
    [HandlerFor(
      "doc*ument",
      @"
  document <quality> = <value>
    Declare that the indicated quality for the document has the indicated value.")]
    [UsesInterface(
      "document",
      "")]
    public void OnDocument()
    {
      String title = VirtualEditor.s_xmlTitle;
      string name = m_Arg1;
      // Read before the argument count is checked. CommandArgsFrom(3) is all the text after the
      // '='.
      string value = this.CommandArgsFrom(3);
      string syntax = @"Syntax is: document <quality> = <value>";
      if (m_Nargs < 2)
        SyntaxError(syntax);    //No Return
      if (!m_Arg2.Equals("="))
        SyntaxError(syntax);    //No Return
      string lname = name.ToLowerInvariant();
      if (lname.Equals("title"))
      {
        // Treat "document title" specially.
        m_Script.Supervisor.ShowHeading(1, value);
      }
      else
      {
        if (lname.Equals("status"))
        {
          DocumentStatusName status = DocumentStatusName.none;
          try
          {
            // The value is lowercased before a case-sensitive Enum.Parse, so only members with
            // lowercase names, such as none and disabled, can match.
            status = (DocumentStatusName)Enum.Parse(typeof(DocumentStatusName), value.ToLowerInvariant());
          }
          catch (Exception ex)
          {
            SyntaxError("Invalid document status. {0}", ex.Message);      //No Return
          }
          if (status == DocumentStatusName.disabled)
          {
            SyntaxError("A document status may not be explicitly set to Disabled. Use the disable-unless command.");
          }
          // Repeating the same status is allowed; only a change away from an already set status is
          // rejected.
          if (m_Script.DocumentStatus != DocumentStatusName.none && m_Script.DocumentStatus != status)
          {
            SyntaxError("Attempted to redefine document status (from {0} to {1}).", m_Script.DocumentStatus, status);
          }
          m_Script.DocumentStatus = status;
          // An optional script stops here as soon as its status is declared, when the run is
          // configured to hurry optional scripts.
          if (m_Script.Optional && CommandKernel.Hurrying)
          {
            throw new NotRequiredException();
          }
        }
        // Other qualities use the capitalized quality name as the printed label and as the XML
        // property name. The title branch keeps the title element name constant as its property
        // name.
        title = StringUtils.Capitalize(name);
        m_Script.Supervisor.ShowLabeledText(title, value);
      }

      // Report XML: the properties element is found, or created as the first child of the test
      // element. A property element is then appended and the navigator walks to the last property
      // in document order before the name and value attributes are added.
      if (m_Script.Supervisor.m_XmlDocument != null)
      {
        XPathNavigator nav = m_Script.Supervisor.m_XmlDocument.CreateNavigator();
        nav.MoveToRoot();
        if (!nav.MoveToFollowing(VirtualEditor.s_xmlProperties, ""))
        {
          nav.MoveToFollowing(VirtualEditor.s_xmlTest, "");
          nav.PrependChildElement("", VirtualEditor.s_xmlProperties, "", "");
          nav.MoveToFirstChild();
        }
        nav.AppendChildElement("", VirtualEditor.s_xmlProperty, "", "");
        nav.MoveToChild(VirtualEditor.s_xmlProperty, "");
        while (nav.MoveToFollowing(VirtualEditor.s_xmlProperty, "")) ;
        nav.CreateAttribute("", VirtualEditor.s_xmlName, "", title);
        nav.CreateAttribute("", VirtualEditor.s_xmlValue, "", value);
      }
    }

    /// <summary>
    /// File operations are confined to plain names in the script's directory; see ExternalPath.
    /// Deleting a missing file only reports it, copy refuses to overwrite an existing target, and
    /// exceptions from either operation are reported instead of failing the script.
    /// </summary>
    [HandlerFor(
      "ext*ernal",
      @"
  external delete <file>
    Delete the file <file>.
  external copy <source> <target>
    Copy the contents of file <source> to file <target>.")]
    public void OnExternal()
    {
      ArgCheck(2, 3);
      string command = m_Arg1;
      string source = ExternalPath(m_Arg2);
      switch (command)
      {
        case "delete":
          {
            ArgCheck(2);
            if (!File.Exists(source))
            {
              ShowInfo("File does not exist: {0}", source);
              break;
            }
            try
            {
              File.Delete(source);
              ShowInfo("Deleted \"{0}\".", source);
            }
            catch (Exception ex)
            {
              ShowInfo("Failed to delete \"{0}\": {1}", source, ex.Message);
            }
          }
          break;
        case "copy":
          {
            ArgCheck(3);
            string target = ExternalPath(m_Arg3);
            if (!File.Exists(source))
            {
              SyntaxError("File does not exist: {0}", source);
            }
            if (File.Exists(target))
            {
              SyntaxError("File already exists: {0}", target);
            }
            try
            {
              File.Copy(source, target);
              ShowInfo("Copied \"{0}\" to \"{1}\".", source, target);
            }
            catch (Exception ex)
            {
              ShowInfo("Failed to copy \"{0}\" to \"{1}\": {2}", source, target, ex.Message);
            }
          }
          break;
        default:
          SyntaxError("Unknown external command '{0}'.", command);
          break;
      }
    }

    /// <summary>
    /// Rejects '/', '\' and ':' so the name cannot carry a directory or drive, then joins it to the
    /// script file's directory. It uses the current directory when the script has no file name.
    /// Example: with the script saved in directory D, 'out.txt' resolves to D joined with out.txt,
    /// and 'sub/out.txt' is rejected. OnSave changes FileName and so changes D.
    /// </summary>
    private string ExternalPath(string name)
    {
      if (name.IndexOfAny(s_DirChars) >= 0)
      {
        SyntaxError("Filename may not contain a directory part.");
      }
      string scriptFile = m_Script.FileName;
      return Path.Combine(scriptFile == null ? Directory.GetCurrentDirectory() : Path.GetDirectoryName(scriptFile),name);
    }

    [HandlerFor(
      "go",
      @"
  go <n>
    Go to cursor position <n> (at the current level).
  go first|last|end
    Go to the indicated position (at the current level).
  go back [<count>]
    Go backward <count> regions (at the current level).
    If <count> is omitted, it defaults to 1.
  go next [<count>]
    Go forward <count> regions (at the current level).
    If <count> is omitted, it defaults to 1.
  go up [<count>]
    Go up <count> levels (of parents of this aggregate).
    If <count> is omitted, it defaults to 1.
  go child [<n>]
    Go to child <n> (in the aggregate at the cursor).
    If <n> is omitted, it defaults to 0.")]
    [UsesInterface(
      "go",
      "Parent,Children")]
    public void OnGo()
    {
      ArgCheck(1, 2);
      string somewhere = m_Arg1;
      // Defaults to '1', so one-argument forms such as 'go back' move one step. It is parsed as a
      // number before the keyword is known, so 'go 3' parses the harmless default and then reads
      // '3' as a position.
      string n = (m_Nargs == 2) ? m_Arg2 : "1";
      if (m_Nargs == 1 && somewhere.Length > 0 && somewhere[0] == '@')
      {
        string name = somewhere.Substring(1);
        if (!m_Script.CurrentDocument.GoTo(name))
        {
          SyntaxError("Unable to go {0}.", somewhere);
        }
        return;
      }
      else if (StringEqual(somewhere, "alias"))
      {
        if (!m_Script.CurrentDocument.GoTo(n))
        {
          SyntaxError("No such alias: {0}", n);
        }
        return;
      }
      int num = 0;
      try
      {
        num = Convert.ToInt32(n);
      }
      catch (Exception)
      {
        SyntaxError("Not a number: {0}", n);
      }
      if (StringEqual(somewhere, "back"))
      {
        if (!m_Script.CurrentDocument.GoBack(num))
        {
          // Example: a failing 'go back 2' prints 'Unable to go back 2.', and a count of 1 leaves
          // the number out.
          SyntaxError("Unable to go back{0}.", num == 1 ? "" : " " + num.ToString());
        }
      }
      else if (StringEqual(somewhere, "next"))
      {
        if (!m_Script.CurrentDocument.GoNext(num))
        {
          SyntaxError("Unable to go next{0}.", num == 1 ? "" : " " + num.ToString());
        }
      }
      else if (StringEqual(somewhere, "up"))
      {
        if (!m_Script.CurrentDocument.GoUp(num))
        {
          SyntaxError("Unable to go up{0}.", num == 1 ? "" : " " + num.ToString());
        }
      }
      else if (StringEqual(somewhere, "child"))
      {
        if (m_Nargs == 1)
        {
          if (!m_Script.CurrentDocument.GoChild())
          {
            SyntaxError("Unable to go child.");
          }
        }
        else
        {
          if (!m_Script.CurrentDocument.GoChild(num))
          {
            SyntaxError("Unable to go child {0}.", num);
          }
        }
      }
      else
      {
        // allow_end true lets 'go end' reach the position just past the last region, where new
        // requests can be added.
        if (!ParseLocation(somewhere, true, out num, true))
        {
          SyntaxError("Syntax is 'go first/last/end/<n>' or 'go back/next/up/child [<n>]'.");
        }
        m_Script.CurrentDocument.GoTo(num);
      }
    }

    /// <summary>
    /// Topics are tried in order: no argument, 'all', the fixed topics, an exact documentation key,
    /// a command abbreviation, singular slips of the plural topics, and last a unique prefix of a
    /// component or predicate name.
    /// </summary>
    [HandlerFor(
      "h*elp",
      @"
  help all
    Show help information for all commands.
  help assertions
    Show a list of possible assertions. (See also 'help assert'.)
  help commands
    Show a list of commands.
  help predicates
    Show a list of predicates for use with 'assert'.
  help <command>
    Show help information for a given <command>.")]
    [UsesInterface(
      "help",
      "")]
    public void OnHelp()
    {
      ArgCheck(0, 1);
      string topic = m_Arg1;
      if (m_Nargs == 1)
      {
        // topic is lowercased for matching, but the missing and 'all' checks below read m_Arg1
        // directly.
        topic = m_Arg1.ToLowerInvariant();
      }
      if (m_Arg1 == s_Missing)
      {
        ShowInfo("Try 'help commands', 'help <command>', or 'help all'.");
        return;
      }
      if (m_Arg1 == "all")
      {
        ShowInfo("Commands are:");
        foreach (string name in s_CommandNames)
        {
          ShowInfo(DocumentationForTopic(name));
        }
        return;
      }
      if (topic == "assertions")
      {
        ShowInfo(s_Assertions);
        return;
      }
      if (topic == "commands")
      {
        ShowInfo("Command names are:");
        foreach (string name in s_CommandNames)
        {
          ShowInfo("  {0}", name);
        }
        return;
      }
      if (topic == "durations")
      {
        ShowInfo(s_Durations);
        return;
      }
      if (topic == "timeouts")
      {
        ShowInfo(s_Timeouts);
        return;
      }
      if (topic == "predicates")
      {
        ShowInfo("Predicates are:");
        foreach (string name in s_AssertionTestNames)
        {
          ShowInfo("  {0}", name);
        }
        ShowInfo("Use 'help <predicate>' for more specific info.");
        ShowInfo("See also 'help assert'.");
        return;
      }
      if (topic == "components")
      {
        ShowInfo("These pre-defined components are available for testing:");
        foreach (string name in s_TestComponentNames)
        {
          ShowInfo("  {0}", name);
        }
        ShowInfo("Use 'help <component>' for more specific info.");
        ShowInfo("See also 'help register-component'.");
        return;
      }
      if (s_DocumentationTable.Contains(topic))
      {
        ShowInfo(DocumentationForTopic(topic));
        return;
      }
      // The bool overload's out value is the match description. With several matches it lists them
      // and the user is pointed there. With exactly one it is that command's full name, which the
      // rest of this branch uses.
      if (s_CommandAliases.Contains(topic))
      {
        string realName;
        if (findAmbiguity(topic, s_CommandNames, out realName))
        {
          ShowInfo("You probably want to ask about {0}.", realName);
          return;
        }
        if ((string)s_CommandAliases[topic] == s_ProcessAlias)
        {
          // A minimum equal to the full length means the command has no '*' and so has no
          // abbreviation.
          int minchars = (int)s_CommandMinCharsTable[topic];
          if (minchars == realName.Length)
          {
            ShowInfo("\n  *** NOTE: There is no short name for \"{0}\". ***\n", realName);
          }
          else
          {
            ShowInfo("\n  *** NOTE: The minimum abbreviation for \"{0}\" is \"{1}\". ***\n", realName, realName.Substring(0, minchars));
          }
        }
        ShowInfo(DocumentationForTopic(realName));
        return;
      }
      if (topic == "assertion" || topic == "command" || topic == "component" || topic == "duration" || topic == "predicate" || topic == "timeout")
      {
        ShowInfo("There is no such topic. You probably want 'help {0}s'.", topic);
        return;
      }
      {
        // Component names are tried before predicate names. A unique case-insensitive prefix shows
        // that entry's documentation under its registered name.
        string realName, description;
        if (findAmbiguity(topic, s_TestComponentNames, out realName, out description) == 1
          || findAmbiguity(topic, s_AssertionTestNames, out realName, out description) == 1)
        {
          ShowInfo("Showing documentation for: {0}", realName);
          ShowInfo(DocumentationForTopic(realName));
          return;
        }
        ShowInfo("Try 'help commands' for a list of commands.");
      }
    }

    /// <summary>
    /// Prints the assembly file name, release and MD5 signature that CommandUtils computes for the
    /// assembly containing this class.
    /// </summary>
    [HandlerFor(
      "id*entify",
      @"
  identify
    Show an identifying hash code for this version of the system.")]
    public void OnIdentify()
    {
      ShowInfo(String.Format("{0}, release {1}\n MD5 signature = {2}",
              CommandUtils.AssemblyFileName(this), CommandUtils.AssemblyRelease(this), CommandUtils.AssemblyMD5(this)));
    }



    /// <summary>
    /// A value that parses as a double is stored as a number and anything else as the raw string.
    /// Parsing follows the thread culture set by 'culture'.
    /// </summary>
    [HandlerFor(
      "init-for-worksheet",
      @"
  init-for-worksheet <var> <n>
    Initialize the given variable to the given numeric value.")]
    public void OnInitForWorksheet()
    {
      ArgCheck(2);
      string name = m_Arg1;
      double value;
      if (Double.TryParse(m_Arg2, out value))
      {
        m_Script.CurrentDocument.SetVariable(name, value);
      }
      else
      {
        m_Script.CurrentDocument.SetVariable(name, m_Arg2);
      }
    }

    /// <summary>
    /// Uses DoEdit's one-argument overload, which requires exactly one token as the request.
    /// </summary>
    [HandlerFor(
      "ins*ert",
      @"
  insert <request>
    Insert a new request at the current cursor position.")]
    [UsesInterface(
      "insert",
      "AddAfter")]
    public void OnInsert()
    {
      DoEdit(EditingModeName.Insert);
    }


    [HandlerFor(
      "list",
      @"
  list
    List the current virtual documents.")]
    [UsesInterface(
      "list",
      "")]
    public void OnList()
    {
      m_Script.ClearCommandsToSave();

      ArgCheck(0);
      // Documents are numbered from 0 in GetDocuments order, and '*' marks the current one.
      int index = 0;
      foreach (VirtualDocument doc in m_Script.Supervisor.GetDocuments())
      {
        ShowInfo("{0} [{1}] {2}",
            doc == m_Script.Supervisor.CurrentDocument ? "*" : " ",
            index++,
            doc.Name);
      }
    }

    /// <summary>
    /// Produces a hard failure of the chosen kind on purpose: unbounded recursion, an uncaught
    /// Exception, or setting the script's simulated-bug flag.
    /// </summary>
    [HandlerFor(
      "lossage",
      @"
  lossage [ Stack-Overflow|Exception|Bug ]
    Causes a hard error for the purpose of testing that mcengtest can catch such a thing.")]
    public void OnLossage()
    {
      ArgCheck(1);
      string mode = m_Arg1;
      if (EnoughStringEqual(mode, "stack-overflow", 5))
      {
        stack_overflow();
      }
      else if (EnoughStringEqual(mode, "exception", 6))
      {
        throw new Exception("Lossage");
      }
      else if (StringEqual(mode, "bug"))
      {
        Script.SimulateMcengtestBug = true;
      }
      else
      {
        SyntaxError("Syntax is:  lossage [ Stack-Overflow|Exception ]");
      }
    }

    /// <summary>
    /// Calls itself with no base case. A stack overflow in .NET cannot be caught by exception
    /// handlers, so it ends the process.
    /// </summary>
    private void stack_overflow()
    {
      stack_overflow();
    }



    /// <summary>
    /// With an argument, sets the static namespace URI on the automation Value type from the parsed
    /// version number. Because it is static, it affects every document and every later command,
    /// including 'assert math-schema'. It then prints the URI and the version the Value type
    /// derives from it.
    /// </summary>
    [HandlerFor(
      "math*-schema",
      @"
  math-schema [ Classic|Prime2|<n> ]
    Selects a schema.  If the schema is omitted, then it just shows it.")]
    public void OnMathSchema()
    {
      ArgCheck(0, 1);
      if (m_Nargs > 0)
      {
        string schemaName = m_Arg1;
        int schemaVersion = parseMathSchemaVersion(schemaName);
        Mathcad.Automation.Value.MathNamespaceUri = string.Format("http://schemas.mathsoft.com/math{0}", schemaVersion);
      }
      ShowInfo("Using math schema {0} with apparent version {1}.", Mathcad.Automation.Value.MathNamespaceUri, Mathcad.Automation.Value.MathNamespaceUriVersion);
    }

    /// <summary>
    /// 'Prime2' maps to 50 and 'Classic' to 40. Any other input must be a positive integer and is
    /// returned as is. Example: '7' returns 7, while '0' or 'x' is a syntax error.
    /// </summary>
    private int parseMathSchemaVersion(string schemaName)
    {
      if (EnoughStringEqual(schemaName,"Prime2",6))
      {
        return 50;
      }
      else if (EnoughStringEqual(schemaName,"Classic",7))
      {
        return 40;
      }
      else
      {
        int result;
        if (!Int32.TryParse(schemaName,out result) ||
            result < 1)
        {
          SyntaxError("Please specify Classic, Prime2, or a positive integer.");
        }
        return result;
      }
    }


    /// <summary>
    /// Each mode name routes to a setter that takes the optional second argument. When that
    /// argument is the missing sentinel the setter only reports the current setting, so 'mode fuzz'
    /// shows the value and 'mode fuzz 0.01' sets it and then shows it.
    /// </summary>
    [HandlerFor(
      "mode",
      @"
  mode auto-calc [ True|False ]
    Shows or sets Mathcad's AutoCalc mode.
  mode auto-eval [ True|False ]
    Shows or sets the auto-eval mode.
    Only true is supported at this time.
  mode check-unboxed [ True|False ]
    Control whether check is done for suspicious unboxed values.
  mode display [ String|SimplifiedXML|UnsimplifiedXML ]
    Shows or sets the display mode.
  mode exact-equality [ True|False ]
    Shows or sets Mathcad's exact-equality mode.
  mode fuzz [ <float> ]
    Shows or sets fuzzy precision (=~ is +/- the indicated value).
  mode input [ Mathcad|RL ]
    Shows or sets the input mode.
    Only RL is supported at this time.
  mode legacy [ <int> ]
    Enable compatibility for a given major release number.
    In practice, only the numbers 15 and 16 make sense.
    15 = Mathcad 15 (or 'Classic'), 16 = Mathcad Prime (in effect, Mathcad 16)
  mode matrix-direction [ RowMajor | ColumnMajor ]
    Select which direction elements in a matrix are shown.
    ColumnMajor, the default, is how they are stored.
    RowMajor is how many people view them visually.
    There is no semantic effect of this option.  It only controls presentation order.
  mode near [ <float> ]
    Shows or sets threshold for comparison with 'near' predicate.
  mode show-assert-predicate [ <predicate> ]
    Shows or sets the predicate 'show' will use when printing assertions.
    Presently only = (the default) and =~ are permitted.
  mode show-matrix [ Multiple|Single ]
    Shows or sets whether to show matrices as a single value or
    as multiple separated element values.
  mode show-scalar [ Multiple|Single ]
    Shows or sets whether to show scalars as single value or
    as multiple separated realpart, imagpart, and unitpart values.
  mode show-time [ True|False ]
    Shows or sets whether timing assertions are shown.
    By default they are not shown.
  mode synchronous-callbacks [ True|False ]
    Shows or sets SynchronousCallbacks mode.
    For testing mcengtest itself only.  Do not use in normal scripts
    since mcengtest ordinarily relies on this value to be set to True.
    Set back to True at end of any script that uses this.
  mode timeout [ Error|Ignore|Default ]
    Shows or sets the behavior of wait timeouts.
    Specifying 'Default' means to revert to prevailing default,
    (which is affected by the --timeout command line argument).
  mode unit-system [ <unit-system-name> ]
    Shows or sets the current unit system to <unit-system-name>.
  mode verbose [ True|False ]
    Shows or sets verbose mode.
  mode wait [ <msecs>|forever ]
    Shows or sets default 'wait' timeout.")]
    [UsesInterface(
      "mode",
      "")]
    public void OnMode()
    {
      ArgCheck(1, 2);
      string mode = m_Arg1;

      if (StringEqual(mode, "auto-calc"))
      {
        SetAutoCalcMode(m_Arg2);
      }
      else if (StringEqual(mode, "auto-eval"))
      {
        SetAutoEvalMode(m_Arg2);
      }
      else if (StringEqual(mode, "check-unboxed"))
      {
        SetCheckUnboxed(m_Arg2);
      }
      else if (StringEqual(mode, "display"))
      {
        SetDisplayMode(m_Arg2);
      }
      else if (StringEqual(mode, "exact-equality"))
      {
        SetExactEqualityMode(m_Arg2);
      }
      else if (StringEqual(mode, "fuzz"))
      {
        SetFuzzMode(m_Arg2);
      }
      else if (StringEqual(mode, "input"))
      {
        SetInputMode(m_Arg2);
      }
      else if (StringEqual(mode, "legacy"))
      {
        SetLegacyMode(m_Arg2);
      }
      else if (StringEqual(mode, "matrix-direction"))
      {
        SetMatrixDirection(m_Arg2);
      }
      else if (StringEqual(mode, "near"))
      {
        SetNearMode(m_Arg2);
      }
      else if (StringEqual(mode, "prec"))
      {
        SyntaxError("Please use 'mode fuzz' instead of 'mode prec'.  Thanks.");
      }
      else if (StringEqual(mode, "show-assert-predicate"))
      {
        SetShowAssertPredicateMode(m_Arg2);
      }
      else if (StringEqual(mode, "show-scalar"))
      {
        SetShowScalarMode(m_Arg2);
      }
      else if (StringEqual(mode, "show-matrix"))
      {
        SetShowMatrixMode(m_Arg2);
      }
      else if (StringEqual(mode, "show-time"))
      {
        SetShowExecutionTime(m_Arg2);
      }
      else if (StringEqual(mode, "synchronous-callbacks"))
      {
        SetSynchronousCallbacksMode(m_Arg2);
      }
      else if (StringEqual(mode, "timeout"))
      {
        SetTimeoutMode(m_Arg2);
      }
      else if (StringEqual(mode, "unit-system"))
      {
        SetUnitSystemMode(m_Arg2);
      }
      else if (StringEqual(mode, "verbose"))
      {
        SetVerboseMode(m_Arg2);
      }
      else if (StringEqual(mode, "wait"))
      {
        SetDefaultWaitMode(m_Arg2);
      }
      else
      {
        SyntaxError("Valid modes are auto-calc, auto-eval, check-unboxed,\r\n   display, exact-equality, fuzz, input, legacy, matrix-direction, near, \r\n   show-assert-predicate, show-matrix, show-scalar, synchronous-callbacks,\r\n   timeout, unit-system, verbose, and wait.");
      }
    }

    /// <summary>
    /// Moves the region at the cursor relative to a target. The target is looked up first as a user
    /// alias and only then as an existing position. The cursor must sit on a region, not on the end
    /// position.
    /// </summary>
    [HandlerFor(
      "move",
      @"
  move {this|here|.} before <region> {
    Move the region at the cursor before <position>.
  move {this|here|.} after <region>
    Move the region at the cursor after <position>.")]
    [UsesInterface(
      "move",
      "MoveBefore,MoveAfter")]
    public void OnMove()
    {
      ArgCheck(3, 3);
      if (!StringEqual(m_Arg1, "here") && !StringEqual(m_Arg1, "this") && !StringEqual(m_Arg1, "."))
      {
        SyntaxError("'this' or 'here' or '.' expected after 'move'.");
      }
      bool bBefore = true;
      if (StringEqual(m_Arg2, "before"))
      {
        bBefore = true;
      }
      else if (StringEqual(m_Arg2, "after"))
      {
        bBefore = false;
      }
      else
      {
        SyntaxError("'before' or 'after' expected after '{0}'.", m_Arg1);
      }
      int position;
      int cursor = m_Script.CurrentDocument.Cursor;
      CheckExistingLocation(cursor);
      // LookupUserAlias returns null when no alias matches, and only then is the argument parsed
      // as a position.
      IRegion region = m_Script.Supervisor.CurrentDocument.LookupUserAlias(m_Arg3);
      if (region != null)
      {
        if (bBefore)
        {
          m_Script.CurrentDocument.MoveBefore(region);
        }
        else
        {
          m_Script.CurrentDocument.MoveAfter(region);
        }
        return;
      }
      ParseExistingRegion(m_Arg3, out position);
      if (bBefore)
      {
        m_Script.CurrentDocument.MoveBefore(position);
      }
      else
      {
        m_Script.CurrentDocument.MoveAfter(position);
      }
    }
    
    /// <summary>
    /// Starts an assertion group of the given kind, defaulting to Any, with the rest of the line as
    /// its description. The group receives s_TryMultiple_CommandSubset, the commands listed for use
    /// until end-try.
    /// </summary>
    [HandlerFor(
      "try-multi*ple",
      @"
  try-multiple mode description
     Tries multiple assertions, ended by an end-try.")]
    public void OnTryMultiple()
    {
      // The kind is lowercased here and then parsed ignoring case, so any casing of an
      // AssertionGroupType member works.
      string kind = m_Nargs < 1 ? "any" : m_Arg1.ToLowerInvariant();
      string desc = m_Nargs < 2 ? null : this.CommandArgsFrom(2);
      AssertionGroupType groupType = AssertionGroupType.Any;
      if (m_Nargs >= 1)
      {
        try
        {
          groupType = (AssertionGroupType) Enum.Parse(typeof(AssertionGroupType), kind, true);
        }
        catch (Exception ex)
        {
          SyntaxError(ex.Message);
        }
      }
      m_Script.StartAssertionGroup(groupType, desc, s_TryMultiple_CommandSubset);
    }

    /// <summary>
    /// Closes the group opened by try-multiple. The script tracks the open group, not this class.
    /// </summary>
    [HandlerFor(
      "end-try",
      @"
  end-try
     Completes multiple assertions begun with try-multiple.")]
    public void OnEndTry()
    {
      m_Script.EndAssertionGroup();
    }

    /// <summary>
    /// Option names are checked against a fixed list before any document call, and the_unit_system
    /// may only be read. A new value is typed by trying bool, then int, then double, then string.
    /// Example: 'True' sets boolean true, '3' integer 3, '2.5' double 2.5, and 'Fast' the string
    /// 'fast'. Document exceptions are printed, not rethrown.
    /// </summary>
    [HandlerFor(
      "opt*ion",
      @"
  option <option-name>
    Shows the value of the option named by <option-name>.
  option <option-name> <value>
    Sets the value of the option named by <option-name>.")]
    [UsesInterface(
      "GetOption",
      "SetOption")]
    public void OnOption()
    {
      ArgCheck(1, 2);
      string name = m_Arg1;
      switch (name)
      {
        case "the_unit_system":
          {
            if (m_Nargs > 1)
            {
              Fail(
                "The unit system can be set by 'mode unit-system'.\n"
                + "You can only inquire about it here.");
            }
          }
          break;

        // These cases only mark the name as valid. Setting and reading are shared in the block
        // below.
        case "16_bit_tags":
          break;
        case "auto_eval_range_loops":
          break;
        case "cache_deps":
          break;
        case "constants_in_symbolics":
          break;
        case "debugging_enabled":
          break;
        case "disable_messages":
          break;
        case "disable_user_efis":
          break;
        case "labels_in_symbolics":
          break;
        case "legacy_mode":
          break;
        case "live_regions":
          break;
        case "local_assignment":
          break;
        case "multiple_assignment":
          break;
        case "restricted_mode":
          break;
        case "strict_comparisons":
          break;
        case "strict_singularity_checking":
          break;
        case "strings_indexed_from_origin":
          break;
        case "symbolic_result_maximum_size":
          break;
        case "units_in_symbolics":
          break;
        case "zero_over_zero_is_zero":
          break;

        case "mangled_identifiers":
          break;

        default:
          Fail("Undefined option: {0}", name);
          break;
      }

      try
      {
        if (m_Nargs == 2)
        {
          // Lowercasing happens before typing, which is why boolean words match in any case and
          // string values are stored in lowercase.
          string value = m_Arg2.ToLowerInvariant();
          int ignored1;
          double ignored2;
          if (value == "true" || value == "false")
          {
            bool valueb = value == "true";
            m_Script.CurrentDocument.SetOption(name, valueb);
            ShowInfo("Value of option {0} set to boolean {1}", name, valueb);
          }
          else if (Int32.TryParse(value, out ignored1))
          {
            int valuei = ignored1;
            m_Script.CurrentDocument.SetOption(name, valuei);
            ShowInfo("Value of option {0} set to integer {1}", name, valuei);
          }
          else if (Double.TryParse(value, out ignored2))
          {
            double valuea = (double)ignored2;
            m_Script.CurrentDocument.SetOption(name, valuea);
            ShowInfo("Value of option {0} set to double {1}", name, valuea);
          }
          else
          {
            string values = value;
            m_Script.CurrentDocument.SetOption(name, values);
            ShowInfo("Value of option {0} set to string {1}", name, values);
          }
        }
        else
        {
          // Read path: unit-system values print their type and name, and everything else prints
          // its ToString.
          object value = m_Script.CurrentDocument.GetOption(name);
          if (value == null)
          {
            ShowInfo("Cannot get value of option {0}.", name);
          }
          else if (value is Mcd.UnitSystem)
          {
            Mcd.UnitSystem unitSystem = (Mcd.UnitSystem)value;
            ShowInfo("Value of option {0} is {1} {2}", name, unitSystem.GetType().ToString(), unitSystem.Name);
          }
          else
          {
            ShowInfo("Value of option {0} is {1}", name, value.ToString());
          }
        }
      }
      catch (Exception ex)
      {
        ShowInfo("Request Failed:\n{0}", ex);
      }
    }

    /// <summary>
    /// View without waiting. DoView(false) turns the noted state of the target into the lines
    /// queued for saving.
    /// </summary>
    [HandlerFor(
      "peek",
      @"
  peek
    Same as 'peek here'.
  peek all|near|prev|here|next|<n>
    Peek at specified values without waiting or queueing.")]
    public void OnPeek()
    {
      DoView(false);
    }

    /// <summary>
    /// The region must exist. ParseExistingRegion refuses the end position and out-of-range
    /// numbers.
    /// </summary>
    [HandlerFor(
      "protect",
      @"
  protect <region>
    Protects a region from recomputation.")]
    public void OnProtect()
    {
      ArgCheck(1);
      string somewhere = m_Arg1;
      int locN;
      ParseExistingRegion(somewhere, out locN);
      m_Script.CurrentDocument.ProtectRegionValue(locN);
    }

    /// <summary>
    /// Takes a component name, matched as a unique case-insensitive prefix of the test component
    /// names, and an integer index. The component is built through its parameterless constructor
    /// and registered with the current document under that index. 'assert component-value' and
    /// 'set-component-value' later use the same index.
    /// </summary>
    [HandlerFor(
      "reg*ister-component",
      @"
  register-component <component> <n>
    Registers a <component> for use in testing. See 'help components'.")]
    public void OnRegister()
    {
      ArgCheck(2);
      string name = m_Arg1;
      string numArg = m_Arg2;
      int which = 0;
      try
      {
        // InvariantCulture keeps the index parse independent of the culture chosen with 'culture'.
        which = int.Parse(numArg, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        SyntaxError("Bad component_id.  Expected an integer.");
      }
      string realName, description;
      // Exactly one prefix match is required. Zero or several matches give a message listing the
      // candidates, or 'nothing'.
      if (findAmbiguity(name, s_TestComponentNames, out realName, out description) != 1)
      {
        SyntaxError("The name {0} could mean {1}.", name, description);
      }
      IMathcadComponent cc = CreateComponent((Type)s_TestComponentTypeTable[realName]);
      ShowInfo("Registered <{0}> with index {1}.", cc.GetType(), which);
      m_Script.Supervisor.CurrentDocument.RegisterComponent(cc, which);
    }

    /// <summary>
    /// Delegates the whole reset to the script and confirms it on the output.
    /// </summary>
    [HandlerFor(
      "reset",
      @"
  reset 
    Reset the current document, clearing it out.")]
    [UsesInterface(
      "reset",
      "")]
    public void OnReset()
    {
      ArgCheck(0);
      m_Script.Reset();
      ShowInfo("Reset complete.");
    }


    /// <summary>
    /// Restarts the current document's workers through the document.
    /// </summary>
    [HandlerFor(
      "restart",
      @"
  restart 
    Stop worker thread (clearing it) and then start it anew.")]
    [UsesInterface(
      "restart",
      "StopWorkers,StartWorkers")]
    public void OnRestart()
    {
      ArgCheck(0);
      m_Script.CurrentDocument.RestartWorkers();
    }


    /// <summary>
    /// Sets the script file name before saving, which also moves the directory that ExternalPath
    /// resolves against, even if the save then fails.
    /// </summary>
    [HandlerFor(
      "save",
      @"
  save <filename>
    Save session to the given filename.")]
    [UsesInterface(
      "save",
      "")]
    public void OnSave()
    {
      ArgCheck(1);
      string name = m_Arg1;
      m_Script.FileName = name;
      if (m_Script.Save(name))
      {
        ShowInfo("Saved to: {0}", name);
      }
      else
      {
        Fail("Save failed.");
      }
    }

    /// <summary>
    /// The rest of the line becomes the section name. When a report document exists, a section
    /// element is appended under the test element, and the title attribute is set on the last
    /// section in document order.
    /// </summary>
    [HandlerFor(
      "sec*tion",
      @"
  section <name>
    Starts a new section of tests.")]
    [UsesInterface(
      "section",
      "")]
    public void OnSection()
    {
      MinArgCheck(1);
      string name = CommandArgsFrom(1);
      m_Script.SectionName = name;
      if (m_Script.Supervisor.m_XmlDocument != null)
      {
        XPathNavigator nav = m_Script.Supervisor.m_XmlDocument.CreateNavigator();
        nav.MoveToFollowing(VirtualEditor.s_xmlTest, "");
        nav.AppendChildElement("", VirtualEditor.s_xmlSection, "", "");
        while (nav.MoveToFollowing(VirtualEditor.s_xmlSection, "")) ;
        nav.CreateAttribute("", VirtualEditor.s_xmlTitle, "", name);
      }
    }

    /// <summary>
    /// The name is the rest of the line, matching how 'create' and 'discard' take names.
    /// </summary>
    [HandlerFor(
      "sel*ect",
      @"
  select <name>
    Select the existing virtual document named <name>.")]
    [UsesInterface(
      "select",
      "")]
    public void OnSelect()
    {
      MinArgCheck(1);
      string name = CommandArgsFrom(1);
      if (!m_Script.Supervisor.SelectDocument(name))
      {
        Fail("Unable to select virtual document named '{0}'.", name);
      }
    }

    /// <summary>
    /// The request must be a single token, as DoEdit's one-argument overload requires.
    /// </summary>
    [HandlerFor(
      "setv*alue",
      @"
  setvalue <request>
    SetValue (i.e., set the result value) at the current cursor position
    to the value returned by request, which must not reference free variables.")]
    public void OnSetvalue()
    {
      ArgCheck(1);
      DoEdit(EditingModeName.SetValue);
    }

    /// <summary>
    /// Accepts two word orders, '&lt;place&gt; = &lt;x&gt; in &lt;y&gt;' and '&lt;place&gt; in
    /// &lt;x&gt; = &lt;y&gt;', with the keywords checked at fixed positions. The component is
    /// locked around SetValue and unlocked in finally.
    /// </summary>
    [HandlerFor(
      "set-comp*onent-value",
      @"
  set-component-value <place> = <value> in <component>
  set-component-value <place> in <component> = <value>
    For a given registered <component>, assign a <value> to <place>.
    The <place> should be a location like ""A1"".
    The <value> is treated as a NumericValue if it parses as a number,
      and otherwise as a StringValue.
    The <component> should the integer number of a component previously 
      registered with register-component.")]
    public void OnSetComponentValue()
    {
      ArgCheck(5);
      string place = m_Arg1;
      string keyword1 = m_Arg2;
      string keyword2 = m_Arg4;
      string where;
      string value;
      if (keyword1 == "=" && keyword2 == "in")
      {
        where = m_Arg3;
        value = m_Arg5;
      }
      else if (keyword1 == "in" && keyword2 == "=")
      {
        value = m_Arg3;
        where = m_Arg5;
      }
      else
      {
        where = null;
        value = null;
        SyntaxError("Syntax is: set-component <place> = <value> in <component>");
      }
      int component_num;
      // After the branch, value holds the token following 'in' in the first form and following '='
      // in the second, and it is resolved as the component reference. where holds the other token
      // and is stored at place, as a NumericValue when it parses as a double and as a StringValue
      // otherwise.
      IMathcadComponent target = FindRegisteredComponent(value, out component_num);
      bool numeric_value = false;
      double number;
      if (Double.TryParse(where, out number))
      {
        numeric_value = true;
      }
      // Failures inside SetValue and failures to lock are both reported through Fail with the
      // component number.
      try
      {
        target.LockComponent();
        try
        {
          if (numeric_value)
          {
            target.SetValue(place, new Mathcad.Automation.NumericValue(number));
          }
          else
          {
            target.SetValue(place, new Mathcad.Automation.StringValue(where));
          }
        }
        catch (Exception ex)
        {
          Fail("Unable to SetValue for Component {0}:\n{1}", component_num, ex.Message);
        }
        finally
        {
          target.UnlockComponent();
        }
      }
      catch (Exception ex)
      {
        Fail("Unable to LockComponent for Component {0}:\n{1}", component_num, ex.Message);
      }
    }


    /// <summary>
    /// Prints the import request text the document currently holds. SetUnitSystemMode changes it
    /// through UpdateImportRequest.
    /// </summary>
    [HandlerFor(
      "imp*orts",
      @"
  imports
    Shows what we're importing")]
    public void OnShowImports()
    {
      ShowInfo(Script.CurrentDocument.ImportRequest);
    }

    /// <summary>
    /// Like peek but waits for results. Any exception escaping DoView is turned into a Fail that
    /// includes the exception text.
    /// </summary>
    [HandlerFor(
      "sh*ow",
      @"
  show
    Same as 'show here'.
  show all|near|prev|here|next|<n>
    Show specified values, waiting for a result.")]
    [UsesInterface(
      "show",
      "")]
    public void OnShow()
    {
      try
      {
        DoView(true);
      }
      catch (Exception ex)
      {
        Fail("Unexpected problem:\n{0}", ex);
      }
    }

    /// <summary>
    /// Blocks the script's thread for the parsed duration. TryParseMilliseconds decides which
    /// duration forms are accepted.
    /// </summary>
    [HandlerFor(
      "sl*eep",
      @"
  sleep <msec>
    Sleep n seconds.")]
    [UsesInterface(
      "sleep",
      "")]
    public void OnSleep()
    {
      ArgCheck(1);
      string milliseconds = m_Arg1;
      int msec;
      if (!CommandUtils.TryParseMilliseconds(milliseconds, out msec))
      {
        SyntaxError("Expected number of milliseconds: {0}", milliseconds);
      }
      Thread.Sleep(msec);
    }

    /// <summary>
    /// Same effect as the one-argument form of add-child, through DoEdit with AddChild.
    /// </summary>
    [HandlerFor(
      "sp*awn",
      @"
  spawn <request>
    Add a new child request to the region at the current cursor position.")]
    [UsesInterface(
      "spawn",
      "AddChild")]
    public void OnSpawn()
    {
      DoEdit(EditingModeName.AddChild);
    }

    /// <summary>
    /// Starts worker threads on the current document so queued values can compute.
    /// </summary>
    [HandlerFor(
      "start",
      @"
  start
    Start the worker thread.")]
    [UsesInterface(
      "start",
      "StartWorkers")]
    public void OnStart()
    {
      ArgCheck(0);
      m_Script.CurrentDocument.StartWorkers();
    }

    /// <summary>
    /// Stops the current document's workers, after which results stay unready until 'start' or
    /// 'restart'.
    /// </summary>
    [HandlerFor(
      "stop",
      @"
  stop
    Stop the worker thread.")]
    [UsesInterface(
      "stop",
      "StopWorkers")]
    public void OnStop()
    {
      ArgCheck(0);
      m_Script.CurrentDocument.StopWorkers();
    }

    /// <summary>
    /// Runs any predicate directly on two literal strings and prints True or False. A leading '!'
    /// on the predicate inverts it, as in assertions.
    /// </summary>
    [HandlerFor(
      "test",
      @"
  test <predicate> <actual> <expected>
    Call <predicate> on <actual> and <expected>.  See 'help predicates'.")]
    [UsesInterface(
      "test",
      "")]
    public void OnTest()
    {
      ArgCheck(3);
      string pred = m_Arg1;
      string actual = m_Arg2;
      string expected = m_Arg3;
      if (ExecuteTest(pred, actual, expected))
      {
        ShowInfo("True");
      }
      else
      {
        ShowInfo("False");
      }
    }

    /// <summary>
    /// 'all' queues every value. Any other argument must parse as an existing position, and 'end'
    /// is not accepted.
    /// </summary>
    [HandlerFor(
      "touch",
      @"
  touch <n>
    Queue the item at the given cursor position for computation.
  touch all|near|prev|here|next
    Queue indicated items for computation.")]
    public void OnTouch()
    {
      ArgCheck(1, 1);
      string what = m_Arg1;
      if (StringEqual(what, "all"))
      {
        m_Script.CurrentDocument.TouchAllValues();
      }
      else
      {
        int loc = -1;
        if (!ParseLocation(what, false, out loc, true))
        {
          SyntaxError("Argument must be 'all' or {0}.", s_PositionSpecifierDescription);
        }
        m_Script.CurrentDocument.TouchValue(loc);
      }
    }

    /// <summary>
    /// With no argument this uses the cursor position without validating it. An explicit region
    /// must exist.
    /// </summary>
    [HandlerFor(
      "treat*-as-ready",
      @"
  treat-as-ready
    TreatAsReady (i.e., defer computing until value needed) for current region.
  treat-as-ready <region>
    TreatAsReady (i.e., defer computing until value needed) for the indicated region.")]
    public void OnTreatAsReady()
    {
      ArgCheck(0, 1);
      string what = m_Arg1;

      int loc = -1;
      if (m_Nargs == 0)
      {
        loc = m_Script.CurrentDocument.Cursor;
      }
      else
      {
        ParseExistingRegion(what, out loc);
      }
      m_Script.CurrentDocument.TreatAsReady(loc);
    }

    /// <summary>
    /// Replaces the request at the cursor using the Replace editing mode, with a single-token
    /// request.
    /// </summary>
    [HandlerFor(
      "upd*ate",
      @"
  update <request>
    Update (i.e., replace) request at the current cursor position.")]
    public void OnUpdate()
    {
      DoEdit(EditingModeName.Replace);
    }

    /// <summary>
    /// Accepts 'at' as well as the documented before and after, choosing PeekValueAt,
    /// PeekValueAfter or PeekValueBefore. The result is rendered with the script's display mode.
    /// </summary>
    [HandlerFor(
      "value",
      @"
  value <variable> {before|after} <region>
    Shows the value of a given variable before or after a given position.
    NOTE: This is intended for debugging, not use in scripts.
          An assertion will be created for scripting.")]
    public void OnValue()
    {
      ArgCheck(3);
      string what = m_Arg1;
      string relation = m_Arg2.ToLowerInvariant();
      string region = m_Arg3;
      if (relation != "at" && relation != "after" && relation != "before")
      {
        SyntaxError("Relation must be 'before' or 'after' or 'at': {0}", relation);
      }
      int loc;
      ParseExistingRegion(region, out loc);
      ShowInfo(
        "The value of {0} {1} {2} is:\n  {3}", 
        what, 
        relation,
        loc, 
        CommandUtils.ToDisplayString(
          relation.Equals("at") ? m_Script.CurrentDocument.PeekValueAt(loc, what) :
          relation.Equals("after") ? m_Script.CurrentDocument.PeekValueAfter(loc, what) :
            m_Script.CurrentDocument.PeekValueBefore(loc, what),
          m_Script.DisplayMode));
    }

    /// <summary>
    /// Arguments are a target, an optional duration and an optional timeout mode. A mode word in
    /// the duration slot is recognized, so 'wait here error' uses the default duration with mode
    /// error. A missing mode comes from the script's TimeoutMode and a missing duration from
    /// DefaultWait.
    /// </summary>
    [HandlerFor(
      "wait",
      @"
  wait all|near|prev|here|next|<n> [<duration>] [<mode>]
    Wait <m> msecs for indicated items to compute.
  wait up-to-date [<duration>] [<mode>]
    Wait for the engine to enter an up-to-date state.
  A <duration> specifies a wait time. See 'help durations'.
  A <mode> specifies a timeout mode. See 'help timeouts'.")]
    public void OnWait()
    {
      ArgCheck(1, 3);
      string what = m_Arg1;
      string timeout = m_Arg2;
      string timeoutMode = m_Arg3;
      // Only when no third argument was given can the second one be a mode word instead of a
      // duration.
      if (timeoutMode == s_Missing)
      {
        if
          (
          StringEqual(timeout, "debug")
          || StringEqual(timeout, "announce")
          || StringEqual(timeout, "error")
          || StringEqual(timeout, "ignore")
          )
        {
          timeoutMode = timeout;
          timeout = s_Missing;
        }
      }

      if (timeoutMode == s_Missing)
      {
        TimeoutModeName timeoutModeName = m_Script.TimeoutMode;
        timeoutMode = timeoutModeName.ToString();
      }

      int msec = -1;
      if (timeout != s_Missing)
      {
        try
        {
          msec = CommandUtils.ParseMilliseconds(timeout);
        }
        catch (Exception ex)
        {
          SyntaxError(ex.Message);
        }
      }
      else
      {
        msec = m_Script.DefaultWait;
      }

      // 'all' and 'up-to-date' return here, without the per-location timeout handling below.
      if (StringEqual(what, "all"))
      {
        m_Script.CurrentDocument.WaitAllWithTimeout(false, msec);
        return;
      }

      if (StringEqual(what, "up-to-date"))
      {
        m_Script.CurrentDocument.WaitUpToDateWithTimeout(msec);
        return;
      }

      int loc = -1;
      if (!ParseLocation(what, false, out loc, true))
      {
        SyntaxError("Argument must be 'all' or {0}.", s_PositionSpecifierDescription);
      }
      // On timeout the message is stored against the location, where value and errmsg hints can
      // later report it. The mode then decides whether to ignore it, announce it, break into the
      // debugger or throw a request failure.
      if (!m_Script.CurrentDocument.WaitWithTimeoutAt(loc, false, msec))
      {
        var num = m_Script.CurrentLineNumber;
        var linenum = num == 0 ? "" : string.Format(" (on line {0})", num);
        string theMessage = String.Format("Wait timed out{0}.",linenum);
        m_Script.CurrentDocument.SetOtherErrorMessageAt(loc, theMessage);
        // timeoutMode is either a word the user typed or TimeoutModeName.ToString(). Lowercasing
        // lets both forms match these cases.
        switch (timeoutMode.ToLower())
        {
          case "ignore":
            /* Ignore */
            break;
          case "announce":
            {
              m_Script.Supervisor.Announce(theMessage);
            }
            break;
          case "debug":
            {
              Debugger.Break();
            }
            break;
          case "error":
            {
              RequestFailure.Throw(theMessage);
            }
            break;
          default:
            {
              SyntaxError("Unknown timeout mode: {0}.", timeoutMode);
            }
            break;
        }
      }
    }

    /// <summary>
    /// Any argument that parses as an integer sets the worker count. A missing or non-numeric
    /// argument only reports the current count.
    /// </summary>
    [HandlerFor(
      "work*ers",
      @"
  workers [ <n> ]
    If an argument is given, sets the number of worker threads.
    Otherwise, responds with the number of worker threads.")]
    public void OnWorkers()
    {
      ArgCheck(0, 1);
      string ns = m_Arg1;
      int n = -1;
      if (Int32.TryParse(ns, out n))
      {
        m_Script.CurrentDocument.WorkerThreads = n;
      }
      else
      {
        n = m_Script.CurrentDocument.WorkerThreads;
      }
      ShowInfo("Using {0} worker thread{1}.", n, (n == 1 ? "" : "s"));
    }

    /// <summary>
    /// Component references are 1-based integers. Zero, negative numbers, non-numbers and
    /// unregistered indices are all syntax errors.
    /// </summary>
    public IMathcadComponent FindRegisteredComponent(string component_ref, out int component_num)
    {
      if (!Int32.TryParse(component_ref, out component_num)
        || component_num < 1)
      {
        SyntaxError("Component reference must be an integer.");
      }
      IMathcadComponent target = m_Script.Supervisor.CurrentDocument.LookupComponent(component_num);
      if (target == null)
      {
        SyntaxError("There is no component {0}.", component_ref);
      }
      return target;
    }

    /// <summary>
    /// Accepts whatever TryParseMilliseconds accepts, which the message describes as 'forever' or a
    /// non-negative integer. The stored value is echoed back through CommandUtils.Milliseconds.
    /// </summary>
    public void SetDefaultWaitMode(string timeout)
    {
      if (!StringEqual(timeout, s_Missing))
      {
        int msec;
        if (!CommandUtils.TryParseMilliseconds(timeout, out msec))
        {
          SyntaxError("The only valid 'mode wait' values are 'forever' or a non-negative integer.");
        }
        m_Script.DefaultWait = msec;
      }
      ShowInfo("Using wait mode {0}.", CommandUtils.Milliseconds(m_Script.DefaultWait));
    }


    /// <summary>
    /// The boolean setters below share one pattern. Recognized words set the state, the missing
    /// sentinel skips setting, anything else is a syntax error, and then the current state is
    /// printed.
    /// </summary>
    public void SetAutoCalcMode(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.CurrentDocument.SetAutoCalcEnabled(true);

      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.CurrentDocument.SetAutoCalcEnabled(false);
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid auto-calc mode values are 'true' or 'false'.");
      }
      ShowInfo("Using auto-calc mode {0}.", m_Script.CurrentDocument.AutoCalcEnabled().ToString());
    }

    /// <summary>
    /// 'Default' restores VirtualEditor.DefaultTimeoutMode. OnWait reads the chosen mode whenever a
    /// wait has no explicit mode.
    /// </summary>
    public void SetTimeoutMode(string mode)
    {
      if (EnoughStringEqual(mode, "error"))
      {
        m_Script.TimeoutMode = TimeoutModeName.Error;
      }
      else if (EnoughStringEqual(mode, "announce"))
      {
        m_Script.TimeoutMode = TimeoutModeName.Announce;
      }
      else if (EnoughStringEqual(mode, "ignore"))
      {
        m_Script.TimeoutMode = TimeoutModeName.Ignore;
      }
      else if (EnoughStringEqual(mode, "default"))
      {
        m_Script.TimeoutMode = VirtualEditor.DefaultTimeoutMode;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid timeout mode values are Error, Announce, Ignore, or Default.");
      }
      ShowInfo("Using timeout mode {0}.", m_Script.TimeoutMode);
    }

    /// <summary>
    /// Changes the document's synchronous-callback setting, which 'assert synchronous-callbacks'
    /// reads back.
    /// </summary>
    public void SetSynchronousCallbacksMode(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.CurrentDocument.SetSynchronousCallbacks(true);

      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.CurrentDocument.SetSynchronousCallbacks(false);
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid synchronous-callback mode values are 'true' or 'false'.");
      }
      ShowInfo("Using synchronous-callback mode {0}.", m_Script.CurrentDocument.GetSynchronousCallbacks().ToString());
    }

    /// <summary>
    /// Stores the flag on the script, where the checks that read it take effect.
    /// </summary>
    public void SetCheckUnboxed(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.CheckUnboxedMode = true;

      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.CheckUnboxedMode = false;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid check-unboxed mode values are 'true' or 'false'.");
      }
      ShowInfo("Using check-unboxed mode {0}.", m_Script.CheckUnboxedMode.ToString());
    }

    /// <summary>
    /// ConsiderHinting reads this flag when explaining why an inert region has no value.
    /// </summary>
    public void SetAutoEvalMode(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.AutoEvalMode = true;

      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.AutoEvalMode = false;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid auto-eval mode values are 'true' or 'false'.");
      }
      ShowInfo("Using auto-eval mode {0}.", m_Script.AutoEvalMode.ToString());
    }

    /// <summary>
    /// Verbose output is a script-level flag that this only sets and reports.
    /// </summary>
    public void SetVerboseMode(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.Verbose = true;

      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.Verbose = false;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid verbose mode values are 'true' or 'false'.");
      }
      ShowInfo("Using verbose mode {0}.", m_Script.Verbose.ToString());
    }

    /// <summary>
    /// Threshold for the 'near' predicate, which compares the absolute difference. Any non-negative
    /// value is allowed, unlike fuzz.
    /// </summary>
    public void SetNearMode(string mode)
    {
      double fuzz;
      if (Double.TryParse(mode, out fuzz))
      {
        if (fuzz < 0)
        {
          SyntaxError("The near mode value must be a non-negative real number.");
        }
        m_Script.NearMode = fuzz;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The near mode value must be a non-negative real number.");
      }
      ShowInfo("Using near mode {0}.", m_Script.NearMode.ToString());
    }

    /// <summary>
    /// Fuzz must lie in [0,1). The approximate predicates pass half of it to NearlyEqual, so fuzz
    /// 0.002 becomes a tolerance of 0.001.
    /// </summary>
    public void SetFuzzMode(string mode)
    {
      double fuzz;
      if (Double.TryParse(mode, out fuzz))
      {
        if (fuzz < 0 || fuzz >= 1)
        {
          SyntaxError("The only valid fuzz mode values are numbers in the interval [0,1).");
        }
        m_Script.FuzzMode = fuzz;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid fuzz mode values are numbers in the interval [0,1).");
      }
      ShowInfo("Using fuzz mode {0}.", m_Script.FuzzMode.ToString());
    }


    /// <summary>
    /// Thin wrapper over the strict_comparisons document option, which 'option strict_comparisons'
    /// also reaches.
    /// </summary>
    public void SetExactEqualityMode(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.CurrentDocument.SetOption("strict_comparisons", true);
      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.CurrentDocument.SetOption("strict_comparisons", false);
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid exact-equality mode values are 'true' or 'false'.");
      }
      ShowInfo("Using exact-equality mode {0}.", m_Script.CurrentDocument.GetOption("strict_comparisons").ToString());
    }

    /// <summary>
    /// Stores any integer in the legacy_mode option. The help text notes which values are
    /// meaningful.
    /// </summary>
    public void SetLegacyMode(string mode)
    {
      int legacy_mode;
      if (Int32.TryParse(mode, out legacy_mode))
      {
        m_Script.CurrentDocument.SetOption("legacy_mode", legacy_mode);
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("Legacy mode must be an integer.");
      }
      ShowInfo("Using legacy mode {0}.", m_Script.CurrentDocument.GetOption("legacy_mode").ToString());
    }


    /// <summary>
    /// Chooses how values are rendered by show and by assert value. UnsimplifiedXML also turns off
    /// simplification when OnAssertInternal extracts matrix elements and scalar parts.
    /// </summary>
    public void SetDisplayMode(string mode)
    {
      if (EnoughStringEqual(mode, "String",2))
      {
        m_Script.DisplayMode = DisplayModeName.String;
      }
      else if (EnoughStringEqual(mode, "SimplifiedXML",2))
      {
        m_Script.DisplayMode = DisplayModeName.SimplifiedXML;
      }
      else if (EnoughStringEqual(mode, "UnsimplifiedXML"))
      {
        m_Script.DisplayMode = DisplayModeName.UnsimplifiedXML;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid display mode values are 'String', 'SimplifiedXML', 'UnsimplifiedXML'.");
      }
      ShowInfo("Using display mode {0}.", m_Script.DisplayMode.ToString());
    }


    /// <summary>
    /// Enum.Parse ignoring case selects the UnitSystem member. On failure the message lists every
    /// member name in enum order. The chosen system is applied through UpdateImportRequest.
    /// </summary>
    public void SetUnitSystemMode(string mode)
    {
      if (StringEqual(mode, s_Missing))
      {
        ShowInfo("Using unit-system mode {0}.", m_Script.CurrentDocument.UnitSystem.ToString());
      }
      else
      {
        UnitSystem unitSystem = UnitSystem.cgs;
        try
        {
          unitSystem = (UnitSystem)System.Enum.Parse(typeof(UnitSystem), mode, true);
        }
        catch (System.ArgumentException)
        {
          StringBuilder sb = new StringBuilder();
          foreach (UnitSystem possible in System.Enum.GetValues(typeof(UnitSystem)))
          {
            if (sb.Length != 0)
            {
              sb.Append(", ");
            }
            sb.AppendFormat("'{0}'", possible.ToString());
          }
          SyntaxError("The only valid unit-system values are {0}.", sb.ToString());
        }
        m_Script.CurrentDocument.UpdateImportRequest(unitSystem);
      }
    }

    /// <summary>
    /// Only '=' and '=~' are allowed. Per the mode help, 'show' uses this predicate when it prints
    /// assertions.
    /// </summary>
    public void SetShowAssertPredicateMode(string pred)
    {
      if (!StringEqual(pred, s_Missing))
      {
        if (pred == "=~" || pred == "=")
        {
          m_Script.ShowAssertPredicate = pred;
        }
        else
        {
          SyntaxError("That predicate cannot be used here.");
        }
      }
      ShowInfo("Using show-assert-predicate mode: {0}", m_Script.ShowAssertPredicate);
    }

    /// <summary>
    /// Per the mode help, this affects only the order in which matrix elements are presented.
    /// </summary>
    public void SetMatrixDirection(string mode)
    {
      if (EnoughStringEqual(mode, "RowMajor"))
      {
        m_Script.MatrixDirection = MatrixDirectionName.RowMajor;
      }
      else if (EnoughStringEqual(mode, "ColumnMajor"))
      {
        m_Script.MatrixDirection = MatrixDirectionName.ColumnMajor;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid matrix-direction modes are 'RowMajor' and 'ColumnMajor'.");
      }
      ShowInfo("Using matrix-direction mode {0}.", m_Script.MatrixDirection.ToString());
    }

    /// <summary>
    /// Controls whether scalars print as one value or as separate realpart, imagpart and unitpart
    /// values.
    /// </summary>
    public void SetShowScalarMode(string mode)
    {
      if (EnoughStringEqual(mode, "multiple"))
      {
        m_Script.ShowScalarMode = ShowScalarModeName.Multiple;
      }
      else if (EnoughStringEqual(mode, "single"))
      {
        m_Script.ShowScalarMode = ShowScalarModeName.Single;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid show-scalar modes are 'Multiple' and 'Single'.");
      }
      ShowInfo("Using show-scalar mode {0}.", m_Script.ShowScalarMode.ToString());
    }

    /// <summary>
    /// Controls whether matrices print as one value or as separate element values.
    /// </summary>
    public void SetShowMatrixMode(string mode)
    {
      if (EnoughStringEqual(mode, "multiple"))
      {
        m_Script.ShowMatrixMode = ShowMatrixModeName.Multiple;
      }
      else if (EnoughStringEqual(mode, "single"))
      {
        m_Script.ShowMatrixMode = ShowMatrixModeName.Single;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid show-matrix modes are 'Multiple' and 'Single'.");
      }
      ShowInfo("Using show-matrix mode {0}.", m_Script.ShowMatrixMode.ToString());
    }

    /// <summary>
    /// Timing assertions are printed only when this flag is on.
    /// </summary>
    public void SetShowExecutionTime(string mode)
    {
      if (EnoughStringEqual(mode, "true"))
      {
        m_Script.ShowExecutionTime = true;
      }
      else if (EnoughStringEqual(mode, "false"))
      {
        m_Script.ShowExecutionTime = false;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid show-time mode values are 'true' or 'false'.");
      }
      ShowInfo("Using show-time mode {0}.", m_Script.ShowExecutionTime.ToString());
    }

    /// <summary>
    /// Sets the script's input mode. The mode help says only RL is supported.
    /// </summary>
    public void SetInputMode(string mode)
    {
      if (EnoughStringEqual(mode, "Mathcad"))
      {
        m_Script.InputMode = InputModeName.Mathcad;
      }
      else if (EnoughStringEqual(mode, "RL"))
      {
        m_Script.InputMode = InputModeName.RL;
      }
      else if (!StringEqual(mode, s_Missing))
      {
        SyntaxError("The only valid input modes are 'Mathcad' and 'RL'.");
      }
      ShowInfo("Using input mode {0}.", m_Script.InputMode.ToString());
    }

    /// <summary>
    /// Explicit assertion by default. The seven-argument form lets implied checks mark themselves.
    /// </summary>
    public void DoAssertPredicate(bool bBreak, string quality, string locator, string test_name, string expected, string actual)
    {
      DoAssertPredicate(bBreak, quality, locator, test_name, expected, actual, true);
    }

    /// <summary>
    /// Runs the predicate on (actual, expected). A failure reports the quality, optional locator,
    /// predicate and both values, with Unicode contracted for display, while success calls
    /// AssertionSucceeded. It also warns when the underlying predicate returned false for two
    /// identical strings, which would make an equal-value assertion fail or an inverted one pass.
    /// </summary>
    public void DoAssertPredicate(bool bBreak, string quality, string locator, string test_name, string expected, string actual, bool bExplicit)
    {
      bool bInverted;
      bool result = ExecuteTest(test_name, actual, expected, out bInverted);
      // result equals bInverted exactly when the underlying predicate returned false: an
      // un-inverted false stays false and an inverted false becomes true. Example: '=' on 'a' and
      // 'a' returns true and prints no warning.
      bool check = bInverted;
      if (result == check && actual.Equals(expected))
      {
        ShowInfo("Strange {0}predicate ({1}) returned {2} for two equal strings.", (bInverted) ? "inverted " : "", test_name, check);
      }
      if (!result)
      {
        string test = (bExplicit ? "assert" : "(implied) assert");
        if (locator == null)
        {
          AssertionFailed(
            bBreak,
            bExplicit,
            "Failing {0} {1} {2}\n Expected = {3}\n Actual =   {4}",
            test, quality, test_name, FileUtils.ContractUnicode(expected), FileUtils.ContractUnicode(actual));
        }
        else
        {
          AssertionFailed(
            bBreak,
            bExplicit,
            "Failing {0} {1} {2} {3}\n Expected = {4}\n Actual =   {5}",
            test, quality, locator, test_name, FileUtils.ContractUnicode(expected), FileUtils.ContractUnicode(actual));
        }
      }
      else
      {
        AssertionSucceeded();
      }
    }

    /// <summary>
    /// Single-token form used by insert, setvalue, spawn and update.
    /// </summary>
    public void DoEdit(EditingModeName mode)
    {
      ArgCheck(1);
      DoEdit(mode, m_Arg1, null);
    }

    public void DoEdit(EditingModeName mode, string request)
    {
      DoEdit(mode, request, null);
    }

    /// <summary>
    /// StartRequest may rewrite the request through ref. When it does, the queued save text is
    /// cleared and replaced by a comment showing the rewritten request, followed by a line of the
    /// mode name and the original request.
    /// </summary>
    public void DoEdit(EditingModeName mode, string request, string value_spec)
    {
      string orig = request;
      m_Script.CurrentDocument.StartRequest(ref request, mode, value_spec);
      if (!request.Equals(orig))
      {
        m_Script.ClearCommandsToSave();
        m_Script.QueueToSave(String.Format("// RL = {0}", request));
        string modeName = mode.ToString();
        m_Script.QueueToSave(String.Format("{0} {1}", modeName, orig));
      }
    }

    /// <summary>
    /// The target is 'all', 'near' or a position. A position that does not start with a digit, such
    /// as 'here' or '+1', asks for relative naming in the noted output. The argument must be
    /// non-empty because its first character is read.
    /// </summary>
    public void DoView(bool wait)
    {
      ArgCheck(0, 1);
      string mod = m_Nargs == 0 ? "here" : m_Arg1;
      int cursorPos = m_Script.CurrentDocument.Cursor;
      int size = m_Script.CurrentDocument.ActiveSize;
      int locN = -1;
      bool prefer_relative = !Char.IsDigit(mod[0]);
      if (StringEqual(mod, "all"))
      {
        DoViewAll(wait);
      }
      else if (StringEqual(mod, "near"))
      {
        DoViewNear(wait);
      }
      else if (ParseLocation(mod, false, out locN, true))
      {
        DoViewAt(wait, locN, prefer_relative);
      }
      else
      {
        SyntaxError("Command '{0}' expected 'near', 'all' or {1}.", m_Command, s_PositionSpecifierDescription);
      }
    }

    /// <summary>
    /// Collects the lines the document emits through the StringNoticer delegate into a queue and
    /// hands them to ProcessAssertions. wait is passed for both of the document's waiting flags.
    /// </summary>
    public void DoViewAt(bool wait, int n, bool prefer_relative)
    {
      Queue<string> assertions = new Queue<string>();
      StringNoticer noticer = new StringNoticer(assertions.Enqueue);
      m_Script.CurrentDocument.NoteDocumentStateForTestingAt(noticer, n, wait, wait, prefer_relative);
      ProcessAssertions(assertions);
    }

    public void DoViewNear(bool wait)
    {
      // bMustBeSame is passed as true to the document's nearby-state noting.
      bool bMustBeSame = true;
      Queue<string> assertions = new Queue<string>();
      StringNoticer noticer = new StringNoticer(assertions.Enqueue);
      m_Script.CurrentDocument.NoteDocumentStateNearbyForTesting(noticer, wait, wait,bMustBeSame);
      ProcessAssertions(assertions);
    }

    /// <summary>
    /// Same collection as DoViewAt, over every region of the document.
    /// </summary>
    public void DoViewAll(bool wait)
    {
      Queue<string> assertions = new Queue<string>();
      StringNoticer noticer = new StringNoticer(assertions.Enqueue);
      m_Script.CurrentDocument.NoteDocumentStateForTesting(noticer, wait, wait);
      ProcessAssertions(assertions);
    }

    /// <summary>
    /// Clears the queued save text and queues each noted line in order, so the save queue holds the
    /// generated lines rather than the show or peek command.
    /// </summary>
    public void ProcessAssertions(Queue<string> assertions)
    {
      m_Script.ClearCommandsToSave();
      foreach (string assertion in assertions)
      {
        m_Script.QueueToSave(assertion);
      }
    }


    /// <summary>
    /// Splits '&lt;pos&gt;@&lt;depth&gt;[,&lt;index&gt;]' into a position and two integers that
    /// default to 0. Example: 'here@1,2' gives the cursor position, depth 1 and index 2, and '5@2'
    /// gives 5, depth 2 and index 0. More than one '@' or more than two comma parts is a syntax
    /// error.
    /// </summary>
    private int ToErrorLocation(string loc, out int depth, out int index)
    {
      string location = loc;
      index = 0;
      depth = 0;

      if (location.IndexOf('@') >= 0)
      {
        string[] x = location.Split('@');
        location = x[0];
        if (x.Length != 2)
        {
          SyntaxError("Bad error location: {0}", loc);
        }
        string[] y = x[1].Split(',');
        if (y.Length == 0 || y.Length > 2)
        {
          SyntaxError("Bad error location: {0}", loc);
        }
        if (!Int32.TryParse(y[0], out depth))
        {
          SyntaxError("Bad error location: {0}", loc);
        }
        if (y.Length == 2)
        {
          if (!Int32.TryParse(y[1], out index))
          {
            SyntaxError("Bad error location: {0}", loc);
          }
        }
      }
      return ToLocation(location, false);
    }

    /// <summary>
    /// Parses an existing position or raises a syntax error. allow_end controls whether the end
    /// position is accepted.
    /// </summary>
    private int ToLocation(string what, bool allow_end)
    {
      int loc = -1;
      if (!ParseLocation(what, allow_end, out loc, true))
      {
        SyntaxError("Position must be {0}.", s_PositionSpecifierDescription);
      }
      return loc;
    }

    /// <summary>
    /// Same as the overload above, also returning any matrix indices given after '@'.
    /// </summary>
    private int ToLocation(string what, out List<Pair> indexList, bool allow_end)
    {
      int loc = -1;
      if (!ParseLocation(what, allow_end, out loc, out indexList, true))
      {
        SyntaxError("Position must be {0}.", s_PositionSpecifierDescription);
      }
      return loc;
    }

    /// <summary>
    /// Splits off an optional '@' suffix of matrix indices: groups separated by '|', each one or
    /// two comma-separated integers, with the second defaulting to 0. Example: '3@1,2|0' gives
    /// position 3 and the pairs (1,2) and (0,0). throw_errors chooses between a syntax error and a
    /// false return.
    /// </summary>
    private bool ParseLocation(string what, bool allow_end, out int n, out List<Pair> indexList, bool throw_errors)
    {
      string[] indexParts = (what.Split("@".ToCharArray()));
      n = -1;
      indexList = new List<Pair>();
      if (indexParts.Length > 2)
      {
        if (throw_errors)
        {
          SyntaxError("Too many '@'s");
        }
        else
        {
          return false;
        }
      }
      if (!ParseLocation(indexParts[0], allow_end, out n, throw_errors))
      {
        return false;
      }
      if (indexParts.Length >= 2)
      {
        string[] indices = (indexParts[1].Split("|".ToCharArray()));
        foreach (string index in indices)
        {
          string[] parts = (index.Split(",".ToCharArray()));
          if (parts.Length > 2)
          {
            if (throw_errors)
            {
              SyntaxError("Too many ','s");
            }
            else
            {
              return false;
            }
          }
          Pair indexPair = new Pair(0, 0);
          indexPair.First = Convert.ToInt32(parts[0]);
          if (parts.Length > 1)
          {
            indexPair.Second = Convert.ToInt32(parts[1]);
          }
          indexList.Add(indexPair);
        }
      }
      return true;
    }

    /// <summary>
    /// Keywords resolve against the cursor and active size: prev, here, this, '.', next, first,
    /// last, and end when allow_end is set. Keyword results return true without the range check
    /// below. Numbers are absolute unless they start with '+', '-', '.+' or '.-', which add them to
    /// the cursor. A numeric result must lie in [0, size), or [0, size] with allow_end.
    /// </summary>
    private bool ParseLocation(string loc, bool allow_end, out int n, bool throw_errors)
    {
      string location = loc;
      n = -1;
      int cursorPos = m_Script.CurrentDocument.Cursor;

      int size = m_Script.CurrentDocument.ActiveSize;
      if (StringEqual(location, "prev"))
      {
        n = cursorPos - 1;
        return true;
      }
      else if (StringEqual(location, "here") || StringEqual(location, "this") || StringEqual(location, "."))
      {
        n = cursorPos;
        return true;
      }
      else if (StringEqual(location, "next"))
      {
        n = cursorPos + 1;
        return true;
      }
      else if (StringEqual(location, "first"))
      {
        n = 0;
        return true;
      }
      else if (StringEqual(location, "last"))
      {
        // Example: size 4 gives 3, and size 0 leaves 0.
        n = size;
        if (n > 0)
        {
          n = n - 1;
        }
        return true;
      }
      else if (allow_end && StringEqual(location, "end"))
      {
        n = size;
        return true;
      }
      else
      {
        bool relative = false;
        bool ok = true;
        // '.+2' is reduced to '+2'. With the cursor at 3 either form gives 5, and '-1' gives 2.
        if (location.StartsWith(".+") || location.StartsWith(".-"))
        {
          location = location.Substring(1);
          relative = true;
        }
        if (location.StartsWith("+") || location.StartsWith("-"))
        {
          relative = true;
        }
        try
        {
          n = Convert.ToInt32(location);
          if (relative)
          {
            n = cursorPos + n;
          }
        }
        catch (Exception)
        {
          ok = false;
        }
        // Example: with size 4 and allow_end false, '4' fails, while with allow_end true it is the
        // end position. A failure sets n to -1, so the final return is false.
        if ((allow_end && ((n < 0) || (n > size))) || (!allow_end && ((n < 0) || (n >= size))))
        {
          if (throw_errors)
          {
            // The message depends on why parsing failed. Unparsable text gets a hint based on its
            // form, an empty document is named outright, and then negative and too-large positions
            // are reported.
            if (!ok)
            {
              if (!allow_end && StringEqual(location, "end"))
              {
                SyntaxError("'end' is a position name, but not a region name.");
              }
              else if (location.Length > 0 && Char.IsLetter(location[0]))
              {
                if (allow_end)
                {
                  SyntaxError("Invalid relative position.  Try 'first', 'prev', 'here', 'next', 'last', or 'end'.");
                }
                else
                {
                  SyntaxError("Invalid region name.  Try 'first', 'prev', 'this', 'next', or 'last'.");
                }
              }
              else
              {
                SyntaxError("Invalid position \"{0}\".  Use (absolute) <n> or (relative) +<n> or -<n>.", location);
              }
            }
            else if (!allow_end && size == 0)
            {
              SyntaxError("Invalid position \"{0}\". (Currently there are no valid numeric positions.)", location);
            }
            else if (n < 0)
            {
              SyntaxError("Invalid {0}position \"{1}\". (Designated position was negative.)", relative ? "relative " : "", location);
            }
            else
            {
              SyntaxError("Invalid {0}position \"{1}\". (Designated position must be {2} {3}.)",
                relative ? "relative " : "", location, allow_end ? "less than or equal to" : "less than", size);
            }
          }
          n = -1;
        }
      }
      return n >= 0;
    }

    /// <summary>
    /// A cursor equal to the active size sits at the end position after the last region, where
    /// nothing exists to act on.
    /// </summary>
    private void CheckExistingLocation(int cursor)
    {
      int size = m_Script.CurrentDocument.ActiveSize;
      if (cursor == size)
      {
        SyntaxError("No region at position {0}.", cursor);
      }
    }

    /// <summary>
    /// The boolean result is not used. throw_errors true sends bad input to SyntaxError.
    /// </summary>
    private void ParseExistingRegion(string what, out int n)
    {
      ParseLocation(what, false, out n, true);
    }

    /// <summary>
    /// Keys are command, predicate and component names. An unknown key yields null.
    /// </summary>
    private static string DocumentationForTopic(string topic)
    {
      return (string)s_DocumentationTable[topic];
    }


    /// <summary>
    /// Read-only access to the static tables for other code in the assembly.
    /// </summary>
    internal static Hashtable TestComponentTypeTable
    {
      get { return s_TestComponentTypeTable; }
    }

    internal static List<string> TestComponentNames
    {
      get { return s_TestComponentNames; }
    }

    internal static Hashtable DocumentationTable
    {
      get { return s_DocumentationTable; }
    }

    /// <summary>
    /// Unknown interfaces all receive the same shared empty list, so callers must not add to the
    /// result.
    /// </summary>
    static private List<string> InterfaceCrossRefs(string interface_name)
    {
      if (s_InterfaceCrossRefsTable.Contains(interface_name))
      {
        return (List<string>)s_InterfaceCrossRefsTable[interface_name];
      }
      return s_NoInterfaceCrossRefs;
    }

    /// <summary>
    /// Text printed by 'help assertions'.
    /// </summary>
    string s_Assertions = @"Possible assertions are:

    auto-calc   builtins  busy      calibrated-time   culture
    cursor      errloc    errmsg    errors            errtag
    imagpart    input     labels    message-queue-size
    name        option    ready     realpart          size     
    synchronous-callbacks time      unitpart          unit-system
    up-to-date  value     variable-dependencies       workers

   (This list is manually maintained and slightly out of date. 
    Send a bug report if you notice problems.)
";

    /// <summary>
    /// Text printed by 'help durations'. It describes the forms the duration parsers in
    /// CommandUtils are meant to accept.
    /// </summary>
    string s_Durations = @"A duration is an interval of time, usually a time to wait.
    For legacy reasons, if no units are supplied, milliseconds are assumed. 
    '3' means '3msec', for example.  Specifying units is preferred for 
    clarity, as in:
      '3ms' or '3msec' means 3 milliseconds.
      '3s'  or '3sec'  means 3 seconds.
      '3m'  or '3min'  means 3 minutes.
    There must be no intervening space. '3 s' is not allowed.
    Only the units shown above are allowed.  These are not Mathcad units.
";

    /// <summary>
    /// Text printed by 'help timeouts'. The modes match the cases OnWait handles.
    /// </summary>
    string s_Timeouts = @"A timeout mode specifies how to treat a wait timeout:
    Mode       Explanation of Action
    ----       ---------------------
    announce   Announce timeout, then continue.
    debug      Enter a debugger break.
    error      Record timeout as an error.
    ignore     Ignore timeout.
";

    /// <summary>
    /// Marker stored in s_CommandAliases for ambiguous or too-short abbreviations. It is also the
    /// name of the handler method ExecuteCommand invokes for them.
    /// </summary>
    static string s_ProcessAlias = "ProcessAlias";

    /// <summary>
    /// Format used by the add commands, with the command name filled in.
    /// </summary>
    static string s_add_syntax = "Syntax: {0} <request> [ and set <value> ]";

    /// <summary>
    /// Characters ExternalPath treats as directory or drive parts.
    /// </summary>
    static char[] s_DirChars = "/\\:".ToCharArray();

    /// <summary>
    /// Sentinel for an absent argument. Handlers and setters compare against it to mean 'not
    /// given'.
    /// </summary>
    const string s_Missing = "MISSING ARGUMENT";

    /// <summary>
    /// One table for every documentation key: command names, predicate names, and component names
    /// in both registered and lowercase form.
    /// </summary>
    static Hashtable s_DocumentationTable = new Hashtable();
    /// <summary>
    /// Maps an interface name to the command names that declare it in UsesInterface.
    /// </summary>
    static Hashtable s_InterfaceCrossRefsTable = new Hashtable();
    /// <summary>
    /// Maps a full lowercase command name to its handler method name.
    /// </summary>
    static Hashtable m_CommandTable = new Hashtable();
    static List<string> s_CommandNames = new List<string>();

    /// <summary>
    /// Maps a predicate name to the static method that implements it.
    /// </summary>
    static Hashtable s_AssertionTestTable = new Hashtable();
    static List<string> s_AssertionTestNames = new List<string>();

    /// <summary>
    /// Maps a component name to the Type that register-component instantiates.
    /// </summary>
    static Hashtable s_TestComponentTypeTable = new Hashtable();
    static List<string> s_TestComponentNames = new List<string>();

    /// <summary>
    /// Every proper prefix of every command name maps here to either the full name or
    /// s_ProcessAlias.
    /// </summary>
    static Hashtable s_CommandAliases = new Hashtable();
    /// <summary>
    /// Maps a prefix to the command that registered it last. It is read only for prefixes that
    /// match a single command.
    /// </summary>
    static Hashtable s_CommandHints = new Hashtable();
    /// <summary>
    /// Maps a prefix to its command's minimum abbreviation length: the index of '*' in the
    /// HandlerFor name, or the full length when there is none.
    /// </summary>
    static Hashtable s_CommandMinCharsTable = new Hashtable();

    static List<string> s_NoInterfaceCrossRefs = new List<string>();

    static char s_CommandMinCharsMarker = '*';

    /// <summary>
    /// Commands passed to StartAssertionGroup by try-multiple.
    /// </summary>
    static string[] s_TryMultiple_CommandSubset = {"assert", "insist", "try-multiple", "end-try"};

    /// <summary>
    /// Number of argument tokens after the command word.
    /// </summary>
    int m_Nargs = 0;

    string m_Arg1;

    string m_Arg2;

    string m_Arg3;
    string m_Arg4;
    string m_Arg5;
    string m_Arg6;

    /// <summary>
    /// Shared wording for position errors in location parsing and the commands that use it.
    /// </summary>
    static string s_PositionSpecifierDescription = "a position specifier ('prev', 'here', 'next', or an integer)";

    /// <summary>
    /// Failure messages for '@' indices, one for when there is no result yet and one for when the
    /// result is not a matrix.
    /// </summary>
    static string s_msg_PrematureMatrixDestructuring = "The '@' syntax in 'assert' only works on a matrix, but there is no result at all yet.";

    static string s_msg_InappropriateMatrixDestructuring = "The '@' syntax in 'assert' only works on a matrix, but there was not a matrix result.";

    static object[] s_NoArgs = new object[0];

    /// <summary>
    /// Runs once per AppDomain and scans public members. For each HandlerFor it strips the '*' and
    /// records the name, method and documentation. It then registers every proper prefix: prefixes
    /// shorter than the star position, or shared with another command, map to s_ProcessAlias, and
    /// the rest map to the command. Example: 'del*ete' makes 'del', 'dele' and 'delet' resolve to
    /// delete, while 'd' and 'de' do not.
    /// </summary>
    static EngineCommand()
    {
      foreach (MemberInfo m in typeof(EngineCommand).GetMembers())
      {
        object[] xs1 = m.GetCustomAttributes(typeof(HandlerForAttribute), false);
        if (xs1.Length > 0)
        {
          HandlerForAttribute attr = (HandlerForAttribute)xs1[0];
          string rawName = attr.CommandName;
          // starIdx is the minimum abbreviation length: 'add-a*fter' gives 5, so 'add-a' is the
          // shortest accepted form. Without a '*' it is the full length, so no abbreviation is
          // accepted.
          int starIdx = rawName.IndexOf(s_CommandMinCharsMarker);
          if (starIdx < 0)
          {
            starIdx = rawName.Length;
          }
          else
          {
            string[] xs2 = rawName.Split(s_CommandMinCharsMarker);
            rawName = String.Join("", xs2);
          }
          string documentation = attr.Documentation;
          PrepareDocumentation(ref documentation);
          s_CommandNames.Add(rawName);
          m_CommandTable[rawName] = m.Name;
          s_DocumentationTable[rawName] = documentation;
          // j stops before the full length, so the full name is never an alias key and
          // CanonicalizeCommand passes it through.
          for (int j = 1; j < rawName.Length; ++j)
          {
            string abbrev = rawName.Substring(0, j);
            s_CommandHints[abbrev] = rawName;
            s_CommandMinCharsTable[abbrev] = starIdx;
            // A prefix already claimed by another command becomes ambiguous, whichever command was
            // processed first.
            if (s_CommandAliases.Contains(abbrev))
            {
              s_CommandAliases[abbrev] = s_ProcessAlias;
            }
            else if (j < starIdx)
            {
              s_CommandAliases[abbrev] = s_ProcessAlias;
            }
            else
            {
              s_CommandAliases[abbrev] = rawName;
            }
          }
        }
        // Each interface named by a UsesInterface attribute collects the command names that use
        // it, keyed by interface.
        foreach (UsesInterfaceAttribute attr in m.GetCustomAttributes(typeof(UsesInterfaceAttribute), false))
        {
          string commandName = attr.CommandName;
          foreach (string interfaceCrossRef in attr.InterfaceCrossRefs)
          {
            if (!s_InterfaceCrossRefsTable.Contains(interfaceCrossRef))
            {
              s_InterfaceCrossRefsTable[interfaceCrossRef] = new List<string>();
            }
            ((List<string>)s_InterfaceCrossRefsTable[interfaceCrossRef]).Add(commandName);
          }

        }
        // Predicate methods register their name, method and documentation here. That is how
        // ExecuteTest and 'help predicates' find them.
        object[] xs3 = m.GetCustomAttributes(typeof(AssertionTestAttribute), false);
        if (xs3.Length > 0)
        {
          AssertionTestAttribute attr = (AssertionTestAttribute)xs3[0];
          string name = attr.Name;
          string documentation = attr.Documentation;
          PrepareDocumentation(ref documentation);
          s_AssertionTestNames.Add(name);
          s_AssertionTestTable[name] = m.Name;
          s_DocumentationTable[name] = documentation;
        }
        // The nested public component classes carry this attribute, and GetMembers returns them as
        // members. The lowercase documentation key lets 'help' find a component by its lowercased
        // topic.
        object[] xs5 = m.GetCustomAttributes(typeof(TestComponentAttribute), false);
        if (xs5.Length > 0)
        {
          TestComponentAttribute attr = (TestComponentAttribute)xs5[0];
          string name = attr.Name;
          Type type = attr.Type;
          string documentation = attr.Documentation;
          PrepareDocumentation(ref documentation);
          s_TestComponentNames.Add(name);
          s_TestComponentTypeTable[name] = type;
          s_DocumentationTable[name] = documentation;
          s_DocumentationTable[name.ToLowerInvariant()] = documentation;
        }
      }
      // Sorting fixes the order of help listings and of the names in ambiguity descriptions.
      s_CommandNames.Sort();
      s_AssertionTestNames.Sort();
      s_TestComponentNames.Sort();
    }

    /// <summary>
    /// Ordinal, case-sensitive equality of the two strings.
    /// </summary>
    [AssertionTestAttribute("=",
@"
  Tests that actual and expected quantities are textually equal.")]
    public static bool SameText(TestScript ignored, string actual, string expected)
    {
      return String.Equals(actual, expected);
    }

    /// <summary>
    /// Both sides are parsed as real or imaginary numbers by GetReal. A parse failure, or a real
    /// paired with an imaginary, gives false. The test passes when the absolute difference is at
    /// most the script's NearMode. Example: with near 0.01, actual '1.004' and expected '1' pass.
    /// </summary>
    [AssertionTestAttribute("near",
@"
  Tests that two purely real or purely imaginary dimensionless numbers
  are within a certain distance of one another.")]
    public static bool NearlyEqualText(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      Mcd.NumVal Actual = new Mcd.NumVal(xActual);
      Mcd.NumVal Expected = new Mcd.NumVal(xExpected);
      Mathcad.Automation.NumericValue actualValue = new Mathcad.Automation.NumericValue(Actual);
      Mathcad.Automation.NumericValue expectedValue = new Mathcad.Automation.NumericValue(Expected);
      double near = script.NearMode;
      double diff = Math.Abs(xActual - xExpected);
      return diff <= near;
    }

    /// <summary>
    /// A non-hex actual passes only when both sides are the no-error string. Otherwise both must
    /// start with '0x' and are compared as unsigned hex numbers, so leading zeros and letter case
    /// do not matter: '0x000b0001' equals '0xB0001'. Unparsable hex gives false.
    /// </summary>
    [AssertionTestAttribute("tag=",
@"
  Tests that two token tags are equal.")]
    public static bool TagEqual(TestScript script, string actual, string expected)
    {
      if (!actual.StartsWith("0x"))
      {
        if (actual == CommandUtils.NoError && expected == CommandUtils.NoError)
        {
          return true;
        }
        return false;
      }
      if (!expected.StartsWith("0x"))
      {
        return false;
      }

      try
      {
        // Like "0x000B0001"
        string actualValue = actual.Substring(2);
        string expectedValue = expected.Substring(2);

        uint uActual = UInt32.Parse(
          actualValue,
          System.Globalization.NumberStyles.HexNumber);
        uint uExpected = UInt32.Parse(
          expectedValue,
          System.Globalization.NumberStyles.HexNumber);

        return uActual == uExpected;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Same parsing rules as near, then compares through Value.NearlyEqual with half of FuzzMode as
    /// the tolerance.
    /// </summary>
    [AssertionTestAttribute("=~",
@"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal.")]
    public static bool ApproximatelyEqualText(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      Mcd.NumVal Actual = new Mcd.NumVal(xActual);
      Mcd.NumVal Expected = new Mcd.NumVal(xExpected);
      Mathcad.Automation.NumericValue actualValue = new Mathcad.Automation.NumericValue(Actual);
      Mathcad.Automation.Value expectedValue = new Mathcad.Automation.NumericValue(Expected);
      double fuzz = script.FuzzMode * 0.5;
      return Mathcad.Automation.Value.NearlyEqual(actualValue, expectedValue, fuzz);
    }

    /// <summary>
    /// Returns true at once when actual is strictly below expected. Otherwise it falls back to the
    /// same approximate comparison as '=~'.
    /// </summary>
    [AssertionTestAttribute("below~",
@"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal or strictly less.")]
    public static bool IsApproximatelyEqualOrLess(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      if (xActual < xExpected)
      {
        return true;
      }
      Mcd.NumVal Actual = new Mcd.NumVal(xActual);
      Mcd.NumVal Expected = new Mcd.NumVal(xExpected);
      Mathcad.Automation.NumericValue actualValue = new Mathcad.Automation.NumericValue(Actual);
      Mathcad.Automation.Value expectedValue = new Mathcad.Automation.NumericValue(Expected);
      double fuzz = script.FuzzMode * 0.5;
      return Mathcad.Automation.Value.NearlyEqual(actualValue, expectedValue, fuzz);
    }

    /// <summary>
    /// Strict less-than after the shared parsing. A parse failure or mismatched real and imaginary
    /// kinds give false.
    /// </summary>
    [AssertionTestAttribute("below",
@"
  Tests that two purely real or purely imaginary dimensionless numbers, x1 and x2,
  satisfy x1 < x2.")]
    public static bool IsLessThan(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      return (xActual < xExpected);
    }

    /// <summary>
    /// Returns true at once when actual is strictly above expected. Otherwise it falls back to the
    /// approximate comparison used by '=~'.
    /// </summary>
    [AssertionTestAttribute("above~",
@"
  Tests that two purely real or purely imaginary dimensionless numbers
  are approximately equal or strictly greater.")]
    public static bool IsApproximatelyEqualOrGreater(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      if (xActual > xExpected)
      {
        return true;
      }
      Mcd.NumVal Actual = new Mcd.NumVal(xActual);
      Mcd.NumVal Expected = new Mcd.NumVal(xExpected);
      Mathcad.Automation.NumericValue actualValue = new Mathcad.Automation.NumericValue(Actual);
      Mathcad.Automation.Value expectedValue = new Mathcad.Automation.NumericValue(Expected);
      double fuzz = script.FuzzMode * 0.5;
      return Mathcad.Automation.Value.NearlyEqual(actualValue, expectedValue, fuzz);
    }

    /// <summary>
    /// Strict greater-than after the shared parsing, with the same false results for bad or
    /// mismatched input.
    /// </summary>
    [AssertionTestAttribute("above",
@"
  Tests that two purely real or purely imaginary dimensionless numbers, x1 and x2,
  satisfy x1 > x2.")]
    public static bool IsGreaterThan(TestScript script, string actual, string expected)
    {
      double xActual;
      double xExpected;
      bool ignored1, ignored2;
      try
      {
        xActual = GetReal(actual, out ignored1);
        xExpected = GetReal(expected, out ignored2);
      }
      catch (Exception)
      {
        return false;
      }
      if ((ignored1 && !ignored2) || (!ignored1 && ignored2))
      {
        return false;
      }
      return (xActual > xExpected);
    }

    /// <summary>
    /// Strips a '&lt;ml:real&gt;' or '&lt;ml:imag&gt;' wrapper, 9 and 10 characters and 19 in
    /// total, or a trailing 'i'. Example: '&lt;ml:imag&gt;2.5&lt;/ml:imag&gt;' returns '2.5' with
    /// is_imaginary true, and '3i' returns '3' with is_imaginary true. '7' is returned unchanged as
    /// real.
    /// </summary>
    private static string GetRealString(string s, out bool is_imaginary)
    {
      int index = 0;
      int length = s.Length;
      is_imaginary = false;
      if (s.StartsWith("<ml:real>") && s.EndsWith("</ml:real>"))
      {
        index += 9;
        length -= 19;
      }
      else if (s.StartsWith("<ml:imag>") && s.EndsWith("</ml:imag>"))
      {
        index += 9;
        length -= 19;
        is_imaginary = true;
      }
      else if (s.EndsWith("i"))
      {
        length -= 1;
        is_imaginary = true;
      }
      return s.Substring(index, length);
    }

    /// <summary>
    /// double.Parse uses the thread culture, so 'culture' affects how numbers in assertions parse.
    /// Bad text throws, and each predicate turns that into false.
    /// </summary>
    private static double GetReal(string s, out bool is_imaginary)
    {
      return double.Parse(GetRealString(s, out is_imaginary));
    }

    /// <summary>
    /// Compares non-blank lines pairwise and requires equal line counts. In each line, the expected
    /// tag field from the first ':' to the next space is compared case-insensitively, with '*'
    /// matching any one character. Every other character must match exactly, and the line lengths
    /// must match too.
    /// </summary>
    private static bool SameLabels(string actualStr, string expectedStr)
    {
      List<string> actualList = new List<string>();
      List<string> expectedList = new List<string>();
      // Each line loses only its leading whitespace and a trailing carriage return before being
      // kept.
      foreach (string line in actualStr.Split('\n'))
      {
        // trim the whitespace
        string trimmed = line.TrimStart().TrimEnd('\r');
        if (trimmed != "")
        {
          actualList.Add(trimmed);
        }
      }
      foreach (string line in expectedStr.Split('\n'))
      {
        // trim the whitespace
        string trimmed = line.TrimStart().TrimEnd('\r');
        if (trimmed != "")
        {
          expectedList.Add(trimmed);
        }
      }
      if (actualList.Count != expectedList.Count)
      {
        return false;
      }
      int nLines = actualList.Count;
      for (int i = 0; i < nLines; ++i)
      {
        bool foundSig = false;
        bool foundTags = false;
        string actualLine = actualList[i];
        string expectedLine = expectedList[i];
        // Only the shared prefix is walked. The length check after the loop catches a line that is
        // longer or shorter.
        int lineLength = Math.Min(expectedLine.Length, actualLine.Length);
        for (int j = 0; j < lineLength; ++j)
        {
          // The first ':' must be followed by '0x', eight tag characters and a space. With ':' at
          // j, positions j+1 and j+2 hold '0x' and j+11 holds the space, so at least twelve
          // characters from j are needed. Example: 'mc_m:0x****001A UNIT' passes these checks.
          if (expectedLine[j] == ':' && !foundSig)
          {
            foundSig = true;
            if (j + 12 > lineLength)
            {
              SyntaxError(
                  "Expected value given to \"labels=\" predicate expected more characters after ':'.\n"
                  + " Expected={0}",
                  expectedLine
                  );
            }
            if (expectedLine[j + 1] != '0' || expectedLine[j + 2] != 'x')
            {
              SyntaxError(
                  "Expected value given to \"labels=\" predicate expected '0x' after ':'.\n"
                  + " Expected={0}",
                  expectedLine
                  );
            }
            if (expectedLine[j + 11] != ' ')
            {
              SyntaxError(
                  "Expected value given to \"labels=\" predicate expected '0xNNNNMMMMM tags' after ':'.\n"
                  + " Expected={0}",
                  expectedLine
                  );
            }
          }
          else if (expectedLine[j] == ' ' && foundSig && !foundTags)
          {
            // The space after the tag characters ends the case-insensitive wildcard zone, and
            // exact matching resumes.
            foundTags = true;
          }
          // Inside the tag field, '*' in the expected text skips the comparison for that
          // character.
          if (foundSig && !foundTags)
          {
            if (expectedLine[j] != '*')
            {
              if (!Char.ToLowerInvariant(expectedLine[j]).Equals(Char.ToLowerInvariant(actualLine[j])))
              {
                return false;
              }
            }
          }
          else
          {
            if (expectedLine[j] != actualLine[j])
            {
              return false;
            }
          }
        }
        if (expectedLine.Length != actualLine.Length)
        {
          return false;
        }
      }
      return true;
    }

    [AssertionTestAttribute("labels=",
@"
  Intended for use with the 'labels' assertion.  This tests that all
  labels lines are equal subject to the following restrictions:
   * ignores blank lines
   * ignores leading/trailing whitespace on each line
   * is case-sensitive, except in tag info, which is case-insensitive
   * allows '*' in tag info as a wildcard matching any one character
  So testing a line like: mc_m:0x****001A UNIT 
  will match:             mc_m:0x0005001A UNIT
  or:                     mc_m:0x0005001a UNIT
  but will NOT match:     mc_m:0x0005001A unit
  nor:                    mc_m:0x0005001a unit
  nor:                    mc_M:0x0005001A UNIT
  nor:                    mc_M:0x0005001a UNIT
  And test a line like:   mc_m:0x******** UNIT
  will match:             mc_m:0x12345678 UNIT
  or:                     mc_m:0x87654321 UNIT
  but will NOT match:     mc_m:0x12345678 unit
  nor:                    mc_M:0x12345678 UNIT")]
    public static bool SameLabels(TestScript ignored, string actual, string expected)
    {
      return SameLabels(actual, expected);
    }

    /// <summary>
    /// Delegates to StringUtils.SameLines for the line-wise comparison described in the help text.
    /// </summary>
    [AssertionTestAttribute("line=",
@"
  Tests that all lines are textually equal, ignoring blank lines,
  and ignoring leading/trailing whitespace on each line.")]
    public static bool SameLines(TestScript ignored, string actual, string expected)
    {
      return StringUtils.SameLines(actual, expected);
    }

    /// <summary>
    /// Delegates to XmlUtils.EquivalentXml for the whitespace rules described in the help text.
    /// </summary>
    [AssertionTestAttribute("xml=",
@"
  Tests that XML fragments are equal, ignoring whitespace (except any
  whitespace in elements marked by xml:space=""preserve"").")]
    public static bool SameXMLText(TestScript ignored, string actual, string expected)
    {
      return XmlUtils.EquivalentXml(actual, expected);
    }

    /// <summary>
    /// String.Compare with ignoreCase true applies the current culture's casing rules.
    /// </summary>
    [AssertionTestAttribute("=case-insensitive",
@"
  Tests that actual and expected quantities are textually case-insensitively equal.")]
    public static bool SameTextIgnoreCase(TestScript ignored, string actual, string expected)
    {
      return String.Compare(actual, expected, true) == 0;
    }

    /// <summary>
    /// The expected text must be tab-free. The actual is cut at its first tab, and that prefix must
    /// equal expected. Example: actual 'E_SYNTAX' followed by a tab and details matches expected
    /// 'E_SYNTAX'. An actual with no tab must equal expected entirely.
    /// </summary>
    [AssertionTestAttribute("key=",
@"
  Tests that actual and expected quantities are textually equal up to the first tab
  of the actual.  The actual is expected to be an error message string and the part
  up to the first tab is called the 'key' of the error message.
  
  This function supersedes the |= operation, since once we added ! as a way of 
  complementing predicates, |= and != were too visually similar.")]
    public static bool SameKeyText(TestScript ignored, string actual, string expected)
    {
      int tabPosInExpected = expected.IndexOf('\t');
      if (tabPosInExpected >= 0)
      {
        SyntaxError(
          "Expected value given to \"key=\" predicate must not contain a TAB character.\n"
          + "  Probably you want:  |= \"{0}\"\n  Rather than:        |= \"{1}\"",
          expected.Substring(0, tabPosInExpected),
          expected);
      }
      int tabPosInActual = actual.IndexOf('\t');
      if (tabPosInActual >= 0)
      {
        return String.Equals(actual.Substring(0, tabPosInActual), expected);
      }
      return String.Equals(actual, expected);
    }

    [AssertionTestAttribute("unordered-xml=",
@"
  Tests that actual and expected quantities are xml elements of the same type
  with elements that are equal.")]
    public static bool SameUnorderedXml(TestScript ignored, string actual, string expected)
    {
      return XmlUtils.UnorderedEqual(actual, expected);
    }

    /// <summary>
    /// Uses the same unordered XML comparison as unordered-xml=.
    /// </summary>
    [AssertionTestAttribute("unit=",
@"
  Tests that actual and expected quantities are equivalent unit monomials.")]
    public static bool SameUnitMonomial(TestScript ignored, string actual, string expected)
    {
      return XmlUtils.UnorderedEqual(actual, expected);
    }

    /// <summary>
    /// Same logic as key=, including the rejection of a tab in the expected text.
    /// </summary>
    [AssertionTestAttribute("|=",
@"
  Tests that actual and expected quantities are textually equal up to the first tab 
  of the actual.
  
  This function is DEPRECATED.  Please prefer to use key=.")]
    public static bool SameBaseText(TestScript ignored, string actual, string expected)
    {
      int tabPosInExpected = expected.IndexOf('\t');
      if (tabPosInExpected >= 0)
      {
        SyntaxError(
          "Expected value given to \"|=\" predicate must not contain a TAB character.\n"
          + "  Probably you want:  |= \"{0}\"\n  Rather than:        |= \"{1}\"",
          expected.Substring(0, tabPosInExpected),
          expected);
      }
      int tabPosInActual = actual.IndexOf('\t');
      if (tabPosInActual >= 0)
      {
        return String.Equals(actual.Substring(0, tabPosInActual), expected);
      }
      return String.Equals(actual, expected);
    }

    /// <summary>
    /// In-memory table component for tests. Locking is a plain flag, not a thread lock:
    /// LockComponent succeeds only when unlocked, and SetValue and GetValue throw unless locked.
    /// Places never set read as the shared 'UNBOUND' string value. With checking on, places must be
    /// exactly a letter followed by a digit, and values must be numeric or string values.
    /// </summary>
    [TestComponentAttribute("DummyComponent1", typeof(DummyComponent1),
@"
  Simple component implementing a storage table.
  Store values in any cell by name and retrieve those values later.")]
    public class DummyComponent1 : IMathcadComponent
    {
      public DummyComponent1()
      {
      }

      public DummyComponent1(bool checking)
      {
        m_Checking = checking;
      }

      protected bool m_Locked = false;

      protected bool m_Checking = false;

      /// <summary>
      /// Example with checking on: 'A1' passes, while 'AB' and 'A10' throw.
      /// </summary>
      private void CheckPlace(string place)
      {
        if (!m_Checking)
        {
          return;
        }
        if (place.Length != 2 || !char.IsLetter(place[0]) || !char.IsDigit(place[1]))
        {
          throw new Mpl.Run.AppException("Bad place.", null, 1U, 0U);
        }
      }

      private void CheckValue(Mathcad.IValue value)
      {
        if (!m_Checking)
        {
          return;
        }
        bool ok = (value is Mathcad.Automation.NumericValue || value is Mathcad.Automation.StringValue);
        if (!ok)
        {
          throw new Mpl.Run.AppException("Bad value.", null, 2U, 0U);
        }
      }

      protected IDictionary<string, Mathcad.IValue> m_Values = new Dictionary<string, Mathcad.IValue>();

      protected static Mathcad.Automation.StringValue s_Unbound = new Mathcad.Automation.StringValue("UNBOUND");

      public bool LockComponent()
      {
        if (m_Locked)
        {
          return false;
        }
        m_Locked = true;
        return true;
      }

      /// <summary>
      /// Waiting is not supported: asking for the lock while already locked throws instead of
      /// waiting.
      /// </summary>
      public bool LockComponent(bool wait)
      {
        if (m_Locked)
        {
          throw new Exception("Situation not handled.");
        }
        return LockComponent();
      }

      public void UnlockComponent()
      {
        m_Locked = false;
      }

      public void SetValue(string place, Mathcad.IValue value)
      {
        if (!m_Locked)
        {
          throw new Exception("SetValue when not locked.");
        }
        CheckPlace(place);
        CheckValue(value);
        m_Values[place] = value;
      }

      public Mathcad.IValue GetValue(string place)
      {
        if (!m_Locked)
        {
          throw new Exception("GetValue when not locked.");
        }
        CheckPlace(place);
        Mathcad.IValue value;
        if (m_Values.ContainsKey(place))
        {
          value = m_Values[place];
        }
        else
        {
          value = s_Unbound;
        }
        return value;
      }

      public bool ShouldSkipUnchangedValue(string place)
      {
        return false;
      }

      public void Commit()
      {
      }
    }

    /// <summary>
    /// Same storage as DummyComponent1, with checking turned on through the base constructor.
    /// </summary>
    [TestComponentAttribute("PickyComponent1", typeof(PickyComponent1),
@"
  Like DummyComponent1 but picky about its places (start with a letter, then 
  alphanumerics) and its values (must be numbers or strings).")]
    public class PickyComponent1 : DummyComponent1
    {
      public PickyComponent1() : base(true) { }
    }

    /// <summary>
    /// Counts every LockComponent call, including calls made while already locked, and refuses the
    /// lock whenever the count is a multiple of m_BusyFrequency. With the default of 2, calls 1 and
    /// 3 succeed and calls 2 and 4 fail. No place or value checks are made.
    /// </summary>
    [TestComponentAttribute("HalfBusyComponent1", typeof(HalfBusyComponent1),
@"
  Simple component implementing storage table that's 'busy'
  and so fails to allow locking on alternating uses,
  That is, the second, fourth, sixth, etc. attempts to lock will fail.
  Otherwise, store values in any cell by name and retrieve those values later.")]
    public class HalfBusyComponent1 : IMathcadComponent
    {
      public HalfBusyComponent1()
      {
      }

      public HalfBusyComponent1(int frequency)
      {
        m_BusyFrequency = frequency;
      }

      protected bool m_Locked = false;

      protected int m_BusyFrequency = 2;

      protected int m_BusyState = 0;

      protected IDictionary<string, Mathcad.IValue> m_Values = new Dictionary<string, Mathcad.IValue>();

      protected static Mathcad.Automation.StringValue s_Unbound = new Mathcad.Automation.StringValue("UNBOUND");

      public bool LockComponent()
      {
        // The counter advances before the locked check, so refused calls still move the cycle
        // forward.
        m_BusyState++;
        if (m_Locked)
        {
          return false;
        }
        bool nowBusy = 0 == (m_BusyState % m_BusyFrequency);
        if (nowBusy)
        {
          return false;
        }
        m_Locked = true;
        return true;
      }

      public bool LockComponent(bool wait)
      {
        if (m_Locked)
        {
          throw new Exception("Situation not handled.");
        }
        return LockComponent();
      }

      public void UnlockComponent()
      {
        m_Locked = false;
      }

      public void SetValue(string place, Mathcad.IValue value)
      {
        if (!m_Locked)
        {
          throw new Exception("GetValue when not locked.");
        }
        m_Values[place] = value;
      }

      public Mathcad.IValue GetValue(string place)
      {
        if (!m_Locked)
        {
          throw new Exception("SetValue when not locked.");
        }
        Mathcad.IValue value;
        if (m_Values.ContainsKey(place))
        {
          value = m_Values[place];
        }
        else
        {
          value = s_Unbound;
        }
        return value;
      }

      public bool ShouldSkipUnchangedValue(string place)
      {
        return false;
      }

      public void Commit()
      {
      }
    }

    /// <summary>
    /// A frequency of 1 makes every count a multiple, so every lock attempt fails, and a later
    /// SetValue or GetValue throws because the component is unlocked.
    /// </summary>
    [TestComponentAttribute("BusyComponent1", typeof(BusyComponent1),
@"
  Simple component implementing storage table that's 'busy'
  and so fails to allow locking every time.
  This might be like, for example, a component that is being edited.")]
    public class BusyComponent1 : HalfBusyComponent1
    {
      public BusyComponent1() : base(1) { }
    }


    /// <summary>
    /// Requires a public parameterless constructor, which each of the four test component classes
    /// has.
    /// </summary>
    static private IMathcadComponent CreateComponent(Type component_type)
    {
      return (IMathcadComponent)component_type.GetConstructor(System.Type.EmptyTypes).Invoke(new object[] { });
    }

    /// <summary>
    /// Removes leading '\n' and '\r' characters, so verbatim help strings that begin with a line
    /// break print without a blank first line.
    /// </summary>
    internal static void PrepareDocumentation(ref string documentation)
    {
      while (documentation.StartsWith("\n") || documentation.StartsWith("\r"))
      {
        documentation = documentation.Substring(1);
      }
    }

  }
}
