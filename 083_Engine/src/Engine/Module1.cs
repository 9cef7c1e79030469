using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using alnerex;
using depman;
using Mpl.Run;

/// <summary>
/// The module globals of the engine front end: how Lisp results and errors become action results,
/// the document-logging settings, and the window-message calls of the notifications.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>
    /// A Lisp function's value as an action result: an action goes on to run next, anything else
    /// is the result.
    /// </summary>
    internal static ActionResult jp(object v, object state)
    {
        depman.Action a = v as depman.Action;
        if (a != null)
            return new ActionResult(a, state);
        return new ActionResult(v, state);
    }

    /// <summary>
    /// A Lisp condition as an error result.
    /// </summary>
    internal static object js(Condition c)
    {
        return mak_impl_set_to_dict1(c);
    }

    /// <summary>
    /// An exception as an error result.
    /// </summary>
    internal static object jt(Exception e)
    {
        return mak_impl_set_to_dict1(e);
    }

    /// <summary>
    /// Whether the result is an error: a dictionary that holds "%errors".
    /// </summary>
    internal static bool ju(ActionResult r)
    {
        IDictionary d = r.GetResult() as IDictionary;
        return d != null && d.Contains("%errors");
    }

    /// <summary>
    /// An error dictionary ("%errors" holding one AppException) made from a condition (its first
    /// argument is the message, or already a dictionary), an exception, or any other object as
    /// the message.
    /// </summary>
    internal static object mak_impl_set_to_dict1(object o)
    {
        IDictionary d = o as IDictionary;
        if (d != null)
            return d;
        Exception e;
        Condition c = o as Condition;
        if (c != null)
        {
            if (c.args.Length > 0 && c.args[0] is IDictionary)
                return c.args[0];
            e = new AppException(c.args.Length > 0 ? Convert.ToString(c.args[0]) : "error");
        }
        else
            e = o as Exception ?? new AppException(Convert.ToString(o));
        ArrayList errors = new ArrayList(1);
        errors.Add(AppException.asAppException(e));
        Hashtable h = new Hashtable(1);
        h["%errors"] = errors;
        return h;
    }

    /// <summary>
    /// The number a tag names: "0x0000001A" gives 26, as do ":0x0000001A" and the tag bound to
    /// a region, "5/0x0000001A"; text that is not a tag gives 0.
    /// </summary>
    internal static uint Tag_Value_Tag(string tag)
    {
        tag = tag.Substring(tag.LastIndexOf('/') + 1).TrimStart(':');
        uint v;
        if (tag.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
            && uint.TryParse(tag.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out v))
            return v;
        return 0;
    }

    // Document logging settings: the detail of value assertions (0 values, 1 none, 2 only whether
    // there is an error), the limits on matrix levels, columns, rows and elements (0: none), and
    // whether a log file that exists is kept (nonzero) or overwritten.
    internal static uint di = 0;
    internal static uint dk = 0;
    internal static uint dm = 0;
    internal static uint dp = 0;
    internal static uint dr = 0;
    internal static uint df = 1;

    /// <summary>
    /// The folder document logs are written to: the current folder.
    /// </summary>
    internal static char[] mo()
    {
        return Directory.GetCurrentDirectory().ToCharArray();
    }

    [DllImport("user32.dll")]
    internal static extern int PostMessageW(HWND__* hwnd, uint msg, ulong wparam, long lparam);

    [DllImport("user32.dll")]
    internal static extern int PostThreadMessageW(uint thread, uint msg, ulong wparam, long lparam);

    [DllImport("kernel32.dll")]
    internal static extern uint GetCurrentThreadId();
}
