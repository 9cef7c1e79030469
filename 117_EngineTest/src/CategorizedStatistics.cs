/*
 * Keeps six running counters for one category of test documents: scripts run and failed,
 * assertions tested and failed, and commands executed and failed. It also keeps a Required flag.
 * Add folds another instance's counters into this one. The Required… and Optional… getters split
 * the same counters by that flag, so one family returns the real counts and the other returns
 * zero. Summing both families across all categories therefore gives the plain totals. The …Passed
 * getters subtract the failed count from the matching run count.
 */
using System;
using Engine.Command;
using Environment = System.Environment;

namespace Engine.Test {
    // Statistics in a given category.
public class CategorizedStatistics {
    private string m_Name;
    /// <summary>
    /// The flag is read on every Required…/Optional… getter call, so changing it through the setter
    /// moves all six counts from one family to the other at once.
    /// </summary>
    private bool m_Required;


    // Constructor

    public CategorizedStatistics(string categoryName, bool required) {
        m_Name = categoryName;
        m_Required = required;
    }

    public string Name {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public bool Required {
        get { return m_Required; }
        set { m_Required = value; }
    }

    /// <summary>
    /// Adds only the six counters; this instance keeps its own Name and Required flag even when
    /// stats belongs to a category with the other flag.
    /// </summary>
    public void Add(CategorizedStatistics stats) {
        ScriptsRun += stats.ScriptsRun;
        ScriptsFailed += stats.ScriptsFailed;
        AssertionsTested += stats.AssertionsTested;
        AssertionsFailed += stats.AssertionsFailed;
        CommandsExecuted += stats.CommandsExecuted;
        CommandsFailed += stats.CommandsFailed;
    }

    private int m_ScriptsRun;
    public int ScriptsRun {
        get { return m_ScriptsRun; }
        set { m_ScriptsRun = value; }
    }
    private int m_ScriptsFailed;
    public int ScriptsFailed {
        get { return m_ScriptsFailed; }
        set { m_ScriptsFailed = value; }
    }
    private int m_AssertionsTested;
    public int AssertionsTested {
        get { return m_AssertionsTested; }
        set { m_AssertionsTested = value; }
    }
    private int m_AssertionsFailed;
    public int AssertionsFailed {
        get { return m_AssertionsFailed; }
        set { m_AssertionsFailed = value; }
    }
    private int m_CommandsExecuted;
    public int CommandsExecuted {
        get { return m_CommandsExecuted; }
        set { m_CommandsExecuted = value; }
    }
    private int m_CommandsFailed;
    public int CommandsFailed {
        get { return m_CommandsFailed; }
        set { m_CommandsFailed = value; }
    }
    /// <summary>
    /// Mirrors ScriptsRun when the category is required and reports 0 otherwise; the other
    /// Required… getters below follow the same pattern for their counters.
    /// </summary>
    public int RequiredScriptsRun {
        get { return m_Required ? m_ScriptsRun : 0; }
    }
    public int RequiredScriptsFailed {
        get { return m_Required ? m_ScriptsFailed : 0; }
    }
    public int RequiredAssertionsTested {
        get { return m_Required ? m_AssertionsTested : 0; }
    }
    public int RequiredAssertionsFailed {
        get { return m_Required ? m_AssertionsFailed : 0; }
    }
    public int RequiredCommandsExecuted {
        get { return m_Required ? m_CommandsExecuted : 0; }
    }
    public int RequiredCommandsFailed {
        get { return m_Required ? m_CommandsFailed : 0; }
    }
    /// <summary>
    /// Exact complement of the Required… getters: for any counter, Required plus Optional equals
    /// the plain value.
    /// </summary>
    public int OptionalScriptsRun {
        get { return !m_Required ? m_ScriptsRun : 0; }
    }
    public int OptionalScriptsFailed {
        get { return !m_Required ? m_ScriptsFailed : 0; }
    }
    public int OptionalAssertionsTested {
        get { return !m_Required ? m_AssertionsTested : 0; }
    }
    public int OptionalAssertionsFailed {
        get { return !m_Required ? m_AssertionsFailed : 0; }
    }
    public int OptionalCommandsExecuted {
        get { return !m_Required ? m_CommandsExecuted : 0; }
    }
    public int OptionalCommandsFailed {
        get { return !m_Required ? m_CommandsFailed : 0; }
    }
    /// <summary>
    /// For example, ScriptsRun 5 and ScriptsFailed 2 give 3. Nothing in this class keeps a failed
    /// count at or below its run count, since the setters accept any value.
    /// </summary>
    public int ScriptsPassed {
        get { return ScriptsRun - ScriptsFailed; }
    }
    public int AssertionsPassed {
        get { return AssertionsTested - AssertionsFailed; }
    }
    public int CommandsPassed {
        get { return CommandsExecuted - CommandsFailed; }
    }
    /// <summary>
    /// Built from the filtered getters, so a non-required category yields 0 - 0 = 0 here whatever
    /// its raw counts are.
    /// </summary>
    public int RequiredScriptsPassed {
        get { return RequiredScriptsRun - RequiredScriptsFailed; }
    }
    public int RequiredAssertionsPassed {
        get { return RequiredAssertionsTested - RequiredAssertionsFailed; }
    }
    public int RequiredCommandsPassed {
        get { return RequiredCommandsExecuted - RequiredCommandsFailed; }
    }
    /// <summary>
    /// For a required category both operands are 0, so every Optional…Passed getter returns 0.
    /// </summary>
    public int OptionalScriptsPassed {
        get { return OptionalScriptsRun - OptionalScriptsFailed; }
    }
    public int OptionalAssertionsPassed {
        get { return OptionalAssertionsTested - OptionalAssertionsFailed; }
    }
    public int OptionalCommandsPassed {
        get { return OptionalCommandsExecuted - OptionalCommandsFailed; }
    }
}
}
